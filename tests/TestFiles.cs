using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using MimeKit;

/// <summary>
/// Makes the files the tests read: mails, images and folders under a fresh temp folder.
/// </summary>
internal static class TestFiles
{
    internal static readonly byte[] PdfBytes = { 0x25, 0x50, 0x44, 0x46, 0x2D, 0x31, 0x2E, 0x34, 0x0A, 0x25, 0x25, 0x45, 0x4F, 0x46 };

    internal static string NewFolder()
    {
        string strFolder = Path.Combine(Path.GetTempPath(), "tests-" + Guid.NewGuid().ToString("N"));
        Directory.CreateDirectory(strFolder);
        return strFolder;
    }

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
        MimeEntity objImage = objBuilder.LinkedResources.Add("logo.png", Png());
        objImage.ContentId = "logo@test";
        objBuilder.HtmlBody = "<p>html body</p><img src=\"cid:logo@test\">";
        objBuilder.Attachments.Add("report.pdf", PdfBytes);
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
            objMessage.WriteTo(objStream);
            return objStream.ToArray();
        }
    }
}
