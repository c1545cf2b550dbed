/*
 * Writes Mail objects to .msg with convertEmailItemToMsg and reads them back with
 * MailHeaderPropertyMapping_MSG. The checks cover recipients, importance, body format,
 * attachments, nested .msg and .eml messages, and HTML charsets. It also tests the attachment
 * filter on nested messages, Aspose's RTF-to-HTML conversion and the licence check. ReleaseTests
 * checks that release_attachment_Data deletes what a conversion called with a trailing 1 leaves in
 * the target folder.
 */
using System.IO;
using System.Linq;
using TORTEZA.MailExaminerCommon;
using TORTEZA.MessagingHelper;
using TORTEZA.SysMessagingItems;
using Xunit;

public class MsgTests
{
    /// <summary>
    /// Starts from EmlWriteTests.NewMail and renames the embedded mail to inner.msg with extension
    /// .msg; the EmbeddedMessage itself is unchanged.
    /// </summary>
    internal static Mail NewMailWithNestedMsg(string p_strSubject)
    {
        Mail objMail = EmlWriteTests.NewMail(p_strSubject);
        Attachment objNested = objMail.Attachments.Cast<Attachment>().Single(a => a.IsEmbeded);
        objNested.FileName = "inner.msg";
        objNested.Extension = ".msg";
        return objMail;
    }

    [Fact]
    public void WrittenMsgReadsBackWithRecipientsBodyAttachmentAndNestedMessage()
    {
        Mail objMail = NewMailWithNestedMsg("Quarterly report");
        objMail.To = "Bob <bob@example.com>; Dan <dan@example.com>";
        objMail.Importance = EImportance.High;
        string strFolder = TestFiles.NewFolder();
        string strPath = Path.Combine(strFolder, "out.msg");

        Assert.True(new MailManipulator().convertEmailItemToMsg(ref objMail, strPath, TestFiles.NewFolder()));
        // Only the .msg is left in its folder after writing.
        Assert.Equal(new[] { strPath }, Directory.GetFiles(strFolder));
        using (MsgReader.Outlook.Storage.Message objStored = new MsgReader.Outlook.Storage.Message(strPath))
            Assert.Equal(MsgReader.Outlook.MessageImportance.High, objStored.Importance);

        Mail objRead = new Mail();
        Assert.True(new MailManipulator().MailHeaderPropertyMapping_MSG(strPath, "folder", TestFiles.NewFolder(), null, ref objRead));
        Assert.Equal("Quarterly report", objRead.Subject);
        Assert.Equal("Alice", objRead.SenderName);
        Assert.Equal("alice@example.com", objRead.SenderEmailAddress);
        // Read back, To keeps only the display names joined by "; ", while CC, written without
        // names, gives the addresses.
        Assert.Equal("Bob; Dan", objRead.To);
        Assert.Equal("eve@example.com; fay@example.com", objRead.CC);
        Assert.Contains("html body", objRead.HTMLBody);
        // BodyFormat comes back as 2 for this mail, which has an HTML body.
        Assert.Equal(2, objRead.BodyFormat);
        Attachment[] arRead = objRead.Attachments.Cast<Attachment>().ToArray();
        Assert.Equal(TestFiles.PdfBytes, arRead.Single(a => a.FileName == "report.pdf").AsArray);
        Mail objInner = (Mail)arRead.Single(a => a.IsEmbeded).EmbeddedMessage;
        Assert.Equal("Inner note", objInner.Subject);
        Assert.Equal("inner body", objInner.Body.Trim());
        // A mail read from .msg can be written to .msg again.
        Assert.True(new MailManipulator().convertEmailItemToMsg(ref objRead, Path.Combine(TestFiles.NewFolder(), "again.msg"), TestFiles.NewFolder()));

        Mail objWithEml = EmlWriteTests.NewMail("eml inside");
        new MailManipulator().convertEmailItemToMsg(ref objWithEml, strPath, TestFiles.NewFolder());
        // The outer mail's MailID is set before reading; the nested .eml must carry the same
        // folder id, folder-7.
        objRead = new Mail { m_objMailID = new MailID("reader", "mailbox", "folder-7", "mail-1") };
        new MailManipulator().MailHeaderPropertyMapping_MSG(strPath, "folder", TestFiles.NewFolder(), null, ref objRead);
        Mail objInnerEml = (Mail)objRead.Attachments.Cast<Attachment>().Single(a => a.IsEmbeded).EmbeddedMessage;
        Assert.Equal("Inner note", objInnerEml.Subject);
        Assert.Equal("folder-7", objInnerEml.m_objMailID.m_objFolderID.m_strFolderID);

        foreach (string strCharset in new[] { "iso-8859-5", "x-unknown" })
        {
            // The HTML bytes are always encoded as iso-8859-5; only the charset named in the meta
            // tag changes. With iso-8859-5 the Cyrillic text comes back; with x-unknown it does
            // not.
            Mail objBytes = new Mail { Subject = strCharset, SenderEmailAddress = "alice@example.com", ByteArrHtmlBody = System.Text.Encoding.GetEncoding("iso-8859-5").GetBytes("<meta content=\"text/html;charset=" + strCharset + "\"><p>Привет</p>") };
            Assert.True(new MailManipulator().convertEmailItemToMsg(ref objBytes, strPath, TestFiles.NewFolder()));
            objRead = new Mail();
            Assert.True(new MailManipulator().MailHeaderPropertyMapping_MSG(strPath, "folder", TestFiles.NewFolder(), null, ref objRead));
            Assert.Equal(strCharset == "x-unknown", !objRead.HTMLBody.Contains("Привет"));
        }
        // A path longer than 260 characters makes the mapping return false.
        Assert.False(new MailManipulator().MailHeaderPropertyMapping_MSG(Path.Combine(strFolder, new string('x', 260) + ".msg"), "folder", TestFiles.NewFolder(), null, ref objRead));
    }

    [Fact]
    public void FilterThatExcludesAllLeavesNestedMessagesUnparsed()
    {
        Mail objMail = NewMailWithNestedMsg("filtered");
        string strPath = Path.Combine(TestFiles.NewFolder(), "out.msg");
        new MailManipulator().convertEmailItemToMsg(ref objMail, strPath, TestFiles.NewFolder());

        Mail objRead = null;
        // objRead starts null and is filled through ref; ExcludeAll is passed as the filter.
        new MailManipulator().MailHeaderPropertyMapping_MSG(strPath, "folder", TestFiles.NewFolder(), new AttachFilterOptions { ExcludeAll = true }, ref objRead);

        Attachment objReadNested = objRead.Attachments.Cast<Attachment>().Single(a => a.IsEmbeded);
        // The nested message is left unparsed, but its attachment still reports a size above zero.
        Assert.Null(objReadNested.EmbeddedMessage);
        Assert.True(objReadNested.FileSize > 0);
    }

    [Fact]
    public void RtfConvertsToHtmlThroughAspose()
    {
        MailManipulator objManipulator = new MailManipulator();

        Assert.Contains("Hello", objManipulator.Convert_RTF_to_HTML_UsingAspose(@"{\rtf1\ansi Hello \b world\b0.}"));
        // Input that isn't RTF gives an empty string.
        Assert.Equal(string.Empty, objManipulator.Convert_RTF_to_HTML_UsingAspose("not rtf at all"));
    }

    [Fact]
    public void LicenceFileIsRefused()
    {
        string strLicence = Path.Combine(TestFiles.NewFolder(), "Aspose.Total.lic");
        // A licence file holding only a LicensedTo element is reported invalid.
        File.WriteAllText(strLicence, "<License><Data><LicensedTo>anyone</LicensedTo></Data></License>");

        Assert.False(new FileProtection().IsValidAsposeLicense(strLicence));
    }
}

public class ReleaseTests
{
    [Fact]
    public void ReleaseDeletesTheFilesANestedConversionLeft()
    {
        Mail objMail = EmlWriteTests.NewMail("nested");
        string strFolder = TestFiles.NewFolder();
        MailManipulator objManipulator = new MailManipulator();

        // With the extra argument 1, the conversion leaves four files in the target folder.
        Assert.True(objManipulator.convertEmailItemToMsg(ref objMail, Path.Combine(strFolder, "out.msg"), TestFiles.NewFolder(), 1));
        Assert.Equal(4, Directory.GetFiles(strFolder).Length);

        // Release deletes all four, so the folder ends up empty.
        objManipulator.release_attachment_Data();
        Assert.Empty(Directory.GetFiles(strFolder));

        Mail objNested = MsgTests.NewMailWithNestedMsg("after release");
        string strPath = Path.Combine(strFolder, "again.msg");
        // After release, the same manipulator converts a mail with a nested .msg using the default
        // argument; only again.msg is left, and the nested message still reads back.
        Assert.True(objManipulator.convertEmailItemToMsg(ref objNested, strPath, TestFiles.NewFolder()));
        Assert.Equal(new[] { strPath }, Directory.GetFiles(strFolder));
        Mail objRead = null;
        new MailManipulator().MailHeaderPropertyMapping_MSG(strPath, "folder", TestFiles.NewFolder(), null, ref objRead);
        Assert.Equal("Inner note", ((Mail)objRead.Attachments.Cast<Attachment>().Single(a => a.IsEmbeded).EmbeddedMessage).Subject);
    }
}
