/*
 * Reads the mail built by TestFiles.FullMail, and a few hand-written header blocks, through
 * MailManipulator's two readers: MailHeaderPropertiesMapping and the Chilkat path. It checks the
 * fields, attachment order, filters and lookups that each reader gives. Most tests first write the
 * mail to a fresh temp folder, because several calls take a file path. The Read helper then sets a
 * MailID on the manipulator's mail, hooks eGetAttachment and runs the mapping. The two readers
 * list the same three attachments in different orders, so each test indexes attachments by
 * position for its own reader.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using TORTEZA.MailExaminerCommon;
using TORTEZA.MessagingHelper;
using TORTEZA.SysMessagingItems;
using Xunit;

public class EmlReadTests
{
    /// <summary>
    /// Mail.Attachments is untyped, so each element is cast to Attachment; the list keeps the
    /// reader's order, which the index-based asserts below rely on.
    /// </summary>
    private static List<Attachment> Attachments(Mail p_objMail) => p_objMail.Attachments.Cast<Attachment>().ToList();

    /// <summary>
    /// Checks shared by both readers of FullMail: To keeps each display name quoted and joins
    /// recipients with ", ", and Body is compared after Trim, so surrounding whitespace is not part
    /// of the check.
    /// </summary>
    private static void AssertFullMailFields(Mail p_objMail)
    {
        Assert.Equal("Quarterly report", p_objMail.Subject);
        Assert.Equal("alice@example.com", p_objMail.SenderEmailAddress);
        Assert.Equal("\"Bob\" <bob@example.com>, \"Dan\" <dan@example.com>", p_objMail.To);
        Assert.Equal("\"Eve\" <eve@example.com>", p_objMail.CC);
        Assert.Equal("plain body", p_objMail.Body.Trim());
        Assert.Contains("html body", p_objMail.HTMLBody);
    }

    /// <summary>
    /// Each attachment the mapping reports through eGetAttachment is appended to p_lstRaised, so a
    /// caller can compare what was raised with what ended up in the mail. The mapping must return
    /// true, or the test fails here.
    /// </summary>
    private static MailManipulator Read(string p_strPath, AttachFilterOptions p_objFilter, List<Attachment> p_lstRaised)
    {
        MailManipulator objManipulator = new MailManipulator();
        objManipulator.m_objMail.m_objMailID = new MailID("reader", "mailbox", "folder", "mail-1");
        objManipulator.eGetAttachment += a => p_lstRaised.Add(a);
        Assert.True(objManipulator.MailHeaderPropertiesMapping(p_strPath, "folder", TestFiles.NewFolder(), p_objFilter));
        return objManipulator;
    }

    [Fact]
    public void MappingFillsTheMailWithItsAttachmentsAndAttachedMessage()
    {
        string strPath = Path.Combine(TestFiles.NewFolder(), "full.eml");
        File.WriteAllBytes(strPath, TestFiles.FullMail());
        List<Attachment> lstRaised = new List<Attachment>();

        Mail objMail = Read(strPath, null, lstRaised).m_objMail;

        AssertFullMailFields(objMail);
        Assert.Equal("Alice", objMail.SenderName);
        List<Attachment> lstAttachments = Attachments(objMail);
        // This reader lists the inline logo first, then the PDF, then the attached message; the
        // Chilkat test below expects report.pdf first.
        Assert.Equal(new[] { "logo.png", "report.pdf", "inner.eml" }, lstAttachments.Select(a => a.FileName));
        Assert.True(lstAttachments[0].Hidden);
        Assert.Equal(TestFiles.PdfBytes, lstAttachments[1].AsArray);
        // Attachment_Path joins the folder name given to the mapping and the file name with a
        // backslash.
        Assert.Equal(@"folder\report.pdf", lstAttachments[1].Attachment_Path);
        Assert.Equal("Inner note", ((Mail)lstAttachments[2].EmbeddedMessage).Subject);
        // The raised list must hold the same attachments, in the same order, as the mail's list.
        Assert.Equal(lstAttachments, lstRaised);
        Assert.False(string.IsNullOrEmpty(objMail.MD5));
        // The attached message's bytes, read as ASCII, appear unchanged inside the source file.
        Assert.Contains(System.Text.Encoding.ASCII.GetString(lstAttachments[2].AsArray), System.Text.Encoding.ASCII.GetString(File.ReadAllBytes(strPath)));

        MailManipulator objManipulator = new MailManipulator();
        // A From header without an '@' gives an empty SenderEmailAddress rather than the raw text;
        // this uses the byte-array overload with no MailID set.
        byte[] arNoAt = System.Text.Encoding.ASCII.GetBytes("From: admin\r\nTo: bob@example.com\r\nMessage-ID: <no-at@example.com>\r\nDate: Mon, 14 Dec 2026 09:30:00 +0000\r\n\r\nbody\r\n");
        Assert.True(objManipulator.MailHeaderPropertiesMapping(arNoAt, "folder", TestFiles.NewFolder(), null));
        Assert.Equal(string.Empty, objManipulator.m_objMail.SenderEmailAddress);
    }

    [Fact]
    public void ChilkatMappingOfTheSameBytesFillsTheSameFields()
    {
        MailManipulator objManipulator = new MailManipulator();
        objManipulator.m_objMail.m_objMailID = new MailID("reader", "mailbox", "folder", "mail-1");
        string strPath = Path.Combine(TestFiles.NewFolder(), "full.eml");
        File.WriteAllBytes(strPath, TestFiles.FullMail());
        Assert.True(objManipulator.MailHeaderPropertiesMappingUsingChilkat(File.ReadAllBytes(strPath), "folder", TestFiles.NewFolder()));
        Mail objMail = objManipulator.m_objMail;

        AssertFullMailFields(objMail);
        Assert.Equal("Alice", objMail.SenderName);
        List<Attachment> lstAttachments = Attachments(objMail);
        // The Chilkat reader puts report.pdf before the inline logo, so indexes 0 and 1 swap
        // compared with the first test.
        Assert.Equal(new[] { "report.pdf", "logo.png", "inner.eml" }, lstAttachments.Select(a => a.FileName));
        Assert.Equal(TestFiles.PdfBytes, lstAttachments[0].AsArray);
        Assert.True(lstAttachments[1].Hidden);
        Assert.False(lstAttachments[0].Hidden);
        Assert.Equal("Inner note", ((Mail)lstAttachments[2].EmbeddedMessage).Subject);
        // Each attachment's own Attachment_ID must find the same file again when looked up in the
        // saved file.
        foreach (Attachment objAttachment in lstAttachments)
            Assert.Equal(objAttachment.FileName, objManipulator.GetAttachmentUsingChilkat(strPath, objAttachment.Attachment_ID, "folder", TestFiles.NewFolder()).FileName);

        MailManipulator objRaw = new MailManipulator();
        // The subject is raw UTF-8 without encoded-word wrapping and must come back as "Grüße";
        // with no display name in From, SenderName falls back to the address.
        Assert.True(objRaw.MailHeaderPropertiesMappingUsingChilkat(System.Text.Encoding.UTF8.GetBytes("From: zoe@example.com\r\nSubject: Grüße\r\n\r\nbody\r\n"), "folder", TestFiles.NewFolder()));
        Assert.Equal("Grüße", objRaw.m_objMail.Subject);
        Assert.Equal("zoe@example.com", objRaw.m_objMail.SenderName);
    }

    [Fact]
    public void BytesThatLackIdentityAndAddressesFallBackToChilkat()
    {
        MailManipulator objManipulator = new MailManipulator();
        // No From, To or Message-ID header: only Subject and Date.
        byte[] arMail = System.Text.Encoding.ASCII.GetBytes("Subject: bare\r\nDate: Mon, 14 Dec 2026 09:30:00 +0000\r\n\r\nbody\r\n");

        Assert.True(objManipulator.MailHeaderPropertiesMapping(arMail, "folder", TestFiles.NewFolder(), null));

        Assert.Equal("bare", objManipulator.m_objMail.Subject);
        // Only the subject and the IPM_NOTE_ATTACH class type are checked for this bare mail.
        Assert.Equal(IPMClassType.IPM_NOTE_ATTACH, objManipulator.m_objMail.m_objIPMClassType);
    }

    [Fact]
    public void FilterReadsOnlyTheExtensionsItDoesNotExclude()
    {
        string strPath = Path.Combine(TestFiles.NewFolder(), "full.eml");
        File.WriteAllBytes(strPath, TestFiles.FullMail());
        // ExcludeSpecific with ".pdf" drops the PDF's content but keeps its entry at index 1; the
        // PNG at index 0 still carries its bytes.
        AttachFilterOptions objFilter = new AttachFilterOptions { ExcludeSpecific = true, ExtToExclude = ".pdf" };

        List<Attachment> lstAttachments = Attachments(Read(strPath, objFilter, new List<Attachment>()).m_objMail);

        Assert.Null(lstAttachments[1].AsArray);
        Assert.Equal(TestFiles.Png(), lstAttachments[0].AsArray);
        // ExcludeAll leaves even the first attachment, the logo, without content.
        Assert.Null(Attachments(Read(strPath, new AttachFilterOptions { ExcludeAll = true }, new List<Attachment>()).m_objMail)[0].AsArray);
    }

    [Fact]
    public void AttachmentLookupByIdAndListing()
    {
        string strPath = Path.Combine(TestFiles.NewFolder(), "full.eml");
        File.WriteAllBytes(strPath, TestFiles.FullMail());
        MailManipulator objManipulator = Read(strPath, null, new List<Attachment>());
        Attachment objRead = Attachments(objManipulator.m_objMail)[1];

        Attachment objFound = objManipulator.GetAttachment(strPath, objRead.Attachment_ID, "folder", TestFiles.NewFolder());
        // Both "attachment_-0" and "-attachment_-0" find the PDF, the first attachment in Chilkat
        // order. With index 9, past the three attachments, the first form gives an attachment with
        // no content and the bare "-9" gives null.
        Attachment objFoundChilkat = objManipulator.GetAttachmentUsingChilkat(strPath, new AttachmentID("r", "m", "f", "mail-1", "attachment_-0"), "folder", TestFiles.NewFolder());

        Assert.Equal("report.pdf", objFound.FileName);
        Assert.Equal(TestFiles.PdfBytes, objFound.AsArray);
        Assert.Equal(TestFiles.PdfBytes, objFoundChilkat.AsArray);
        Assert.Equal(TestFiles.PdfBytes, objManipulator.GetAttachmentUsingChilkat(strPath, new AttachmentID("r", "m", "f", "mail-1", "-attachment_-0"), "folder", TestFiles.NewFolder()).AsArray);
        // GetAttachmentFromEml lists only report.pdf and inner.eml; the inline logo is not in this
        // list.
        Assert.Equal(new[] { "report.pdf", "inner.eml" }, objManipulator.GetAttachmentFromEml(strPath).Cast<Attachment>().Select(a => a.FileName));
        Assert.Null(objManipulator.GetAttachmentUsingChilkat(strPath, new AttachmentID("r", "m", "f", "mail-1", "attachment_-9"), "folder", TestFiles.NewFolder()).AsArray);
        Assert.Null(objManipulator.GetAttachmentUsingChilkat(strPath, new AttachmentID("r", "m", "f", "mail-1", "-9"), "folder", TestFiles.NewFolder()));
    }

    [Fact]
    public void MissingFileIsAcceptedAndLeavesTheMailUnfilled()
    {
        MailManipulator objManipulator = new MailManipulator();

        // A path to a missing file still returns true and a null path returns false; neither fills
        // Subject or Attachments.
        Assert.True(objManipulator.MailHeaderPropertiesMapping(Path.Combine(TestFiles.NewFolder(), "none.eml"), "folder", TestFiles.NewFolder(), null));
        Assert.False(objManipulator.MailHeaderPropertiesMapping((string)null, "folder", TestFiles.NewFolder(), null));

        Assert.Null(objManipulator.m_objMail.Subject);
        Assert.Null(objManipulator.m_objMail.Attachments);
    }
}
