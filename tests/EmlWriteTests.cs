/*
 * Writes Mail objects to .eml with convertEmailItemToEml and reads them back with
 * MailHeaderPropertiesMapping or MimeKit. The checks cover recipients, bodies, attachments, the
 * nested message, the Bcc line and carried-over transport headers. NewMail builds the shared
 * sample that MsgTests also starts from. Each write is given a second fresh folder, and one check
 * shows that only the .eml remains in the target folder.
 */
using System.Collections;
using System.IO;
using System.Linq;
using TORTEZA.MessagingHelper;
using TORTEZA.SysMessagingItems;
using Xunit;

public class EmlWriteTests
{
    /// <summary>
    /// The sample mixes separators: To uses "; " and CC uses ", ". The PNG is hidden and its
    /// ContentID matches the cid in HTMLBody. The third attachment carries a Mail as its embedded
    /// message instead of bytes.
    /// </summary>
    internal static Mail NewMail(string p_strSubject)
    {
        Mail objInner = new Mail { Subject = "Inner note", SenderEmailAddress = "carol@example.com", SenderName = "Carol", To = "alice@example.com", Body = "inner body" };
        return new Mail
        {
            Subject = p_strSubject,
            SenderName = "Alice",
            SenderEmailAddress = "alice@example.com",
            To = "bob@example.com; dan@example.com",
            CC = "eve@example.com, fay@example.com",
            HTMLBody = "<p>html body</p><img src=\"cid:logo@test\">",
            Categories = "Red; Blue",
            CreationTime = new System.DateTime(2026, 2, 3, 4, 5, 6),
            LastModificationTime = new System.DateTime(2026, 2, 3, 4, 5, 7),
            Attachments = new ArrayList
            {
                new Attachment { FileName = "report.pdf", Extension = ".pdf", AsArray = TestFiles.PdfBytes },
                new Attachment { FileName = "logo.png", Extension = ".png", ContentID = "logo@test", Hidden = true, AsArray = TestFiles.Png() },
                new Attachment { FileName = "inner.eml", Extension = ".eml", IsEmbeded = true, EmbeddedMessage = objInner }
            }
        };
    }

    /// <summary>
    /// The mapping's return value is ignored; callers only look at the resulting fields.
    /// </summary>
    private static Mail ReadBack(string p_strPath)
    {
        MailManipulator objReader = new MailManipulator();
        objReader.MailHeaderPropertiesMapping(p_strPath, "folder", TestFiles.NewFolder(), null);
        return objReader.m_objMail;
    }

    [Fact]
    public void WrittenEmlReadsBackWithRecipientsBodyAttachmentsAndNestedMessage()
    {
        Mail objMail = NewMail("Quarterly report");
        objMail.HTMLBody = "<p>html body Grüße</p><img src=\"cid:logo@test\">";
        string strPath = Path.Combine(TestFiles.NewFolder(), "out.eml");

        Assert.True(new MailManipulator().convertEmailItemToEml(ref objMail, strPath, TestFiles.NewFolder()));

        Mail objRead = ReadBack(strPath);
        Assert.Equal("Quarterly report", objRead.Subject);
        Assert.Equal("Alice", objRead.SenderName);
        Assert.Equal("alice@example.com", objRead.SenderEmailAddress);
        // Read back, both lists are joined with ", ", whichever separator the source used.
        Assert.Equal("bob@example.com, dan@example.com", objRead.To);
        Assert.Equal("eve@example.com, fay@example.com", objRead.CC);
        Assert.Contains("html body Grüße", objRead.HTMLBody);
        Attachment[] arRead = objRead.Attachments.Cast<Attachment>().ToArray();
        Assert.Equal(TestFiles.PdfBytes, arRead.Single(a => a.FileName == "report.pdf").AsArray);
        Attachment objLogo = arRead.Single(a => a.Hidden);
        Assert.Equal(TestFiles.Png(), objLogo.AsArray);
        // The logo's ContentID is taken from the parsed attachment, and the read-back HTML must
        // still point to it by cid.
        Assert.Contains("cid:" + objLogo.ContentID, objRead.HTMLBody);
        Assert.Equal("Inner note", ((Mail)arRead.Single(a => a.IsEmbeded).EmbeddedMessage).Subject);
        // Only the .eml itself is left in the target folder; no other file sits beside it.
        Assert.Single(Directory.GetFiles(Path.GetDirectoryName(strPath)));

        // This mail has only ByteArrHtmlBody, whose meta tag names an unknown charset; the written
        // file still reads back with the body text. It overwrites the same path.
        Mail objBytes = new Mail { Subject = "bytes", SenderEmailAddress = "alice@example.com", ByteArrHtmlBody = System.Text.Encoding.ASCII.GetBytes("<meta content=\"text/html;charset=x-unknown\"><p>byte body</p>") };
        Assert.True(new MailManipulator().convertEmailItemToEml(ref objBytes, strPath, TestFiles.NewFolder()));
        Assert.Contains("byte body", ReadBack(strPath).HTMLBody);
    }

    [Fact]
    public void BccLineStandsFirstInTheSavedFile()
    {
        Mail objMail = new Mail { Subject = "secret", SenderEmailAddress = "alice@example.com", To = "bob@example.com", BCC = "carl@example.com", Body = "text" };
        string strPath = Path.Combine(TestFiles.NewFolder(), "bcc.eml");

        Assert.True(new MailManipulator().convertEmailItemToEml(ref objMail, strPath, TestFiles.NewFolder()));

        // The BCC header must be the very first line and appear only once, ignoring case.
        Assert.Equal("BCC: carl@example.com", File.ReadAllLines(strPath)[0]);
        Assert.Single(File.ReadAllLines(strPath), strLine => strLine.StartsWith("BCC:", System.StringComparison.OrdinalIgnoreCase));
    }

    [Fact]
    public void TransportHeadersAreCarriedOverAndStandardOnesLeftToTheItem()
    {
        Mail objMail = new Mail
        {
            Subject = "new subject",
            SenderEmailAddress = "alice@example.com",
            Body = "text",
            TransportMessageHeader = "Subject: old subject\r\nX-Trace: one\r\nX-Trace: two\r\nX-Long: first\r\n second\r\nMessage-ID: <kept@example.com>\r\n\r\n"
        };
        string strPath = Path.Combine(TestFiles.NewFolder(), "headers.eml");

        Assert.True(new MailManipulator().convertEmailItemToEml(ref objMail, strPath, TestFiles.NewFolder()));

        MimeKit.MimeMessage objSaved = MimeKit.MimeMessage.Load(strPath);
        // Subject comes from the item, not from the old header. Repeated headers keep both values
        // in order, the folded line reads back unfolded, and the Message-ID is kept.
        Assert.Equal("new subject", objSaved.Subject);
        Assert.Equal(new[] { "one", "two" }, objSaved.Headers.Where(h => h.Field == "X-Trace").Select(h => h.Value));
        Assert.Equal("first second", objSaved.Headers["X-Long"]);
        Assert.Equal("kept@example.com", objSaved.MessageId);
    }

    [Fact]
    public void RtfOnlyMailGivesABodyWithTheRtfText()
    {
        // Only RTFBody is set; the read-back HTML must carry the RTF's text.
        Mail objMail = new Mail { Subject = "rtf", SenderEmailAddress = "alice@example.com", RTFBody = @"{\rtf1\ansi{\fonttbl{\f0 Arial;}}\f0 Rich \b words\b0 here.}" };
        string strPath = Path.Combine(TestFiles.NewFolder(), "rtf.eml");

        Assert.True(new MailManipulator().convertEmailItemToEml(ref objMail, strPath, TestFiles.NewFolder()));

        Assert.Contains("words", ReadBack(strPath).HTMLBody);
    }
}
