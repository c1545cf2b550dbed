/*
 * Builds the inputs the tests read: fresh temp folders, a fixed PDF byte array, PNG and JPEG
 * images, a full MIME mail and a summary-information property set. Each builder returns bytes or a
 * path and keeps no state; the one shared value is the read-only PdfBytes, used both for writing
 * and in asserts. The JPEG and property-set builders lay out binary structures by hand with
 * BinaryWriter, which writes little-endian values.
 */
using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Text;
using MimeKit;

/// <summary>
/// Makes the files the tests read: mails, images and folders under a fresh temp folder.
/// </summary>
internal static class TestFiles
{
    /// <summary>
    /// Fixed bytes that the tests write as report.pdf and also compare read-back content against.
    /// </summary>
    internal static readonly byte[] PdfBytes = { 0x25, 0x50, 0x44, 0x46, 0x2D, 0x31, 0x2E, 0x34, 0x0A, 0x25, 0x25, 0x45, 0x4F, 0x46 };

    internal static string NewFolder()
    {
        // A GUID in "N" format, 32 hex digits, makes each folder name unique, so tests don't see
        // each other's files.
        string strFolder = Path.Combine(Path.GetTempPath(), "tests-" + Guid.NewGuid().ToString("N"));
        Directory.CreateDirectory(strFolder);
        return strFolder;
    }

    /// <summary>
    /// Defaults to 4 by 3 pixels; MetaDataTests asks for 5 by 7 and expects bit depth 32 from the
    /// ARGB format.
    /// </summary>
    internal static byte[] Png(int p_iWidth = 4, int p_iHeight = 3)
    {
        using (Bitmap objBitmap = new Bitmap(p_iWidth, p_iHeight, PixelFormat.Format32bppArgb))
        using (MemoryStream objStream = new MemoryStream())
        {
            objBitmap.Save(objStream, ImageFormat.Png);
            return objStream.ToArray();
        }
    }

    /// <summary>
    /// A mail to two recipients and one Cc with a plain and an HTML body, a PDF attachment, an inline
    /// PNG the HTML refers to by content id, and an attached message.
    /// </summary>
    internal static byte[] FullMail()
    {
        MimeMessage objInner = new MimeMessage();
        objInner.From.Add(new MailboxAddress("Carol", "carol@example.com"));
        objInner.To.Add(new MailboxAddress("Alice", "alice@example.com"));
        objInner.Subject = "Inner note";
        objInner.Date = new DateTimeOffset(2026, 1, 2, 3, 4, 5, TimeSpan.Zero);
        objInner.Body = new TextPart("plain") { Text = "inner body" };

        BodyBuilder objBuilder = new BodyBuilder { TextBody = "plain body" };
        // The logo is added as a linked resource with content id logo@test, which the HTML's cid
        // reference points to.
        MimeEntity objImage = objBuilder.LinkedResources.Add("logo.png", Png());
        objImage.ContentId = "logo@test";
        objBuilder.HtmlBody = "<p>html body</p><img src=\"cid:logo@test\">";
        objBuilder.Attachments.Add("report.pdf", PdfBytes);
        // The inner message goes in as a message part with attachment disposition and the file
        // name inner.eml.
        objBuilder.Attachments.Add(new MessagePart { Message = objInner, ContentDisposition = new ContentDisposition(ContentDisposition.Attachment) { FileName = "inner.eml" } });

        MimeMessage objMessage = new MimeMessage();
        objMessage.From.Add(new MailboxAddress("Alice", "alice@example.com"));
        objMessage.To.Add(new MailboxAddress("Bob", "bob@example.com"));
        objMessage.To.Add(new MailboxAddress("Dan", "dan@example.com"));
        objMessage.Cc.Add(new MailboxAddress("Eve", "eve@example.com"));
        objMessage.Subject = "Quarterly report";
        objMessage.MessageId = "full-1@example.com";
        objMessage.Date = new DateTimeOffset(2026, 3, 4, 5, 6, 7, TimeSpan.Zero);
        objMessage.Body = objBuilder.ToMessageBody();
        using (MemoryStream objStream = new MemoryStream())
        {
            // Written with CRLF line endings.
            objMessage.WriteTo(new FormatOptions { NewLineFormat = NewLineFormat.Dos }, objStream);
            return objStream.ToArray();
        }
    }

    /// <summary>A JPEG whose EXIF block (APP1) holds a Make, a Model and a Software.</summary>
    internal static byte[] JpegWithExif(string p_strMake, string p_strModel, string p_strSoftware)
    {
        byte[] arJpeg;
        using (Bitmap objBitmap = new Bitmap(8, 8))
        using (MemoryStream objStream = new MemoryStream())
        {
            objBitmap.Save(objStream, ImageFormat.Jpeg);
            arJpeg = objStream.ToArray();
        }
        // Each string is NUL-terminated, so its count includes the terminator: "Acme" gives 5
        // bytes.
        byte[] arMake = Encoding.ASCII.GetBytes(p_strMake + "\0"), arModel = Encoding.ASCII.GetBytes(p_strModel + "\0"), arSoftware = Encoding.ASCII.GetBytes(p_strSoftware + "\0");
        MemoryStream objTiff = new MemoryStream();
        BinaryWriter objWriter = new BinaryWriter(objTiff);
        // TIFF header: "II" for little-endian, then 42, then the offset 8 of the first IFD, right
        // after the header; BinaryWriter's little-endian output matches "II".
        objWriter.Write(Encoding.ASCII.GetBytes("II"));
        objWriter.Write((short)42);
        objWriter.Write(8);
        objWriter.Write((short)3);
        // Value data starts after the 8-byte header, the 2-byte entry count, three 12-byte entries
        // and the 4-byte next-IFD offset: 8 + 2 + 36 + 4 = 50.
        int iData = 8 + 2 + 3 * 12 + 4;
        // Each 12-byte entry holds a tag, type 2 for ASCII text, the byte count and the data
        // offset; with Acme, Cam 1 and Paint 2 the offsets are 50, 55 and 61.
        foreach (var objEntry in new[] { Tuple.Create((short)0x010F, arMake), Tuple.Create((short)0x0110, arModel), Tuple.Create((short)0x0131, arSoftware) })
        {
            objWriter.Write(objEntry.Item1);
            objWriter.Write((short)2);
            objWriter.Write(objEntry.Item2.Length);
            objWriter.Write(iData);
            iData += objEntry.Item2.Length;
        }
        // A zero next-IFD offset ends the chain; the three strings follow in entry order, matching
        // the offsets.
        objWriter.Write(0);
        objWriter.Write(arMake);
        objWriter.Write(arModel);
        objWriter.Write(arSoftware);
        byte[] arExif = Encoding.ASCII.GetBytes("Exif\0\0");
        // The APP1 length counts its own 2 bytes, the 6-byte Exif marker and the TIFF block, and
        // is written high byte first.
        int iLength = 2 + arExif.Length + (int)objTiff.Length;
        MemoryStream objResult = new MemoryStream();
        // The APP1 segment goes right after the JPEG's first 2 bytes, its start marker, and the
        // rest of the JPEG follows.
        objResult.Write(arJpeg, 0, 2);
        objResult.Write(new byte[] { 0xFF, 0xE1, (byte)(iLength >> 8), (byte)iLength }, 0, 4);
        objResult.Write(arExif, 0, arExif.Length);
        objTiff.WriteTo(objResult);
        objResult.Write(arJpeg, 2, arJpeg.Length - 2);
        return objResult.ToArray();
    }

    /// <summary>The bytes of a summary information property set with a title and an author.</summary>
    internal static byte[] SummaryInformation(string p_strTitle, string p_strAuthor)
    {
        MemoryStream objValues = new MemoryStream();
        BinaryWriter objValueWriter = new BinaryWriter(objValues);
        // Value offsets are relative to the section start. The section header is 32 bytes (size,
        // count and three id/offset pairs), so the first value sits at 32.
        int[] arOffsets = new int[3];
        arOffsets[0] = 32;
        // First value: type 2, padding, then 1252 and padding, 8 bytes in all.
        objValueWriter.Write((short)2);
        objValueWriter.Write((short)0);
        objValueWriter.Write((short)1252);
        objValueWriter.Write((short)0);
        string[] arTexts = { p_strTitle, p_strAuthor };
        for (int i = 0; i < 2; i++)
        {
            // Each text value is type 30, a byte count, the NUL-terminated text and padding to 4
            // bytes: "Scan title" is 11 bytes padded by 1, so the title sits at 40 and the author
            // at 60.
            arOffsets[i + 1] = 32 + (int)objValues.Length;
            byte[] arText = Encoding.ASCII.GetBytes(arTexts[i] + "\0");
            objValueWriter.Write(30);
            objValueWriter.Write(arText.Length);
            objValueWriter.Write(arText);
            objValueWriter.Write(new byte[(4 - arText.Length % 4) % 4]);
        }
        MemoryStream objResult = new MemoryStream();
        BinaryWriter objWriter = new BinaryWriter(objResult);
        // Stream header: byte-order mark, format 0, a fixed value, a 16-byte zero class id and a
        // section count of one.
        objWriter.Write((ushort)0xFFFE);
        objWriter.Write((short)0);
        objWriter.Write(0x00020105);
        objWriter.Write(new byte[16]);
        objWriter.Write(1);
        // The GUID identifies the section's format. The section starts at 48: the 28-byte header
        // plus this 16-byte id and the 4-byte offset.
        objWriter.Write(new Guid("F29F85E0-4FF9-1068-AB91-08002B27B3D9").ToByteArray());
        objWriter.Write(48);
        // Section size is its 32-byte header plus the values.
        objWriter.Write(32 + (int)objValues.Length);
        objWriter.Write(3);
        // Ids 1, 2 and 4 pair in order with the 1252 value, the title and the author.
        int[] arIds = { 1, 2, 4 };
        for (int i = 0; i < 3; i++)
        {
            objWriter.Write(arIds[i]);
            objWriter.Write(arOffsets[i]);
        }
        objValues.WriteTo(objResult);
        return objResult.ToArray();
    }
}
