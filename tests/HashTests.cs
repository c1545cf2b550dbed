/*
 * Checks MailManipulator's hashing: file digests by path, and fingerprints of mails, appointments,
 * office metadata and arbitrary objects built from a list of property names. The constructor
 * argument is that list. With null, the mail hashes follow subject, sender and attachment name;
 * with { "Subject" } they follow the subject alone. Each fingerprint is taken with MD5, SHA1 and
 * SHA256, and the tests compare all three at once.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Security.Cryptography;
using TORTEZA.MailExaminerCommon;
using TORTEZA.MessagingHelper;
using TORTEZA.SysMessagingItems;
using Xunit;

public class HashTests
{
    /// <summary>
    /// Property list that restricts hashing to the Subject.
    /// </summary>
    private static readonly List<string> s_lstSubjectOnly = new List<string> { "Subject" };

    /// <summary>
    /// Reference digest: uppercase hex with BitConverter's dashes removed; manipulator results are
    /// compared after the same dash removal.
    /// </summary>
    private static string Hex(HashAlgorithm p_objAlgorithm, byte[] p_arData) => BitConverter.ToString(p_objAlgorithm.ComputeHash(p_arData)).Replace("-", "");

    /// <summary>
    /// Builds a mail with one attachment named p_strAttachment, so the attachment name is an input
    /// the tests can vary.
    /// </summary>
    private static Mail NewMail(string p_strSubject, string p_strSender, string p_strBody, string p_strAttachment)
    {
        return new Mail
        {
            Subject = p_strSubject,
            SenderEmailAddress = p_strSender,
            Body = p_strBody,
            Attachments = new ArrayList { new Attachment { FileName = p_strAttachment } },
            AttachmentCount = 1
        };
    }

    private static string[] AllHashes(MailManipulator p_objManipulator, Mail p_objMail) =>
        new[] { p_objManipulator.GetMD5Value(p_objMail), p_objManipulator.GetSHA1Value(p_objMail), p_objManipulator.GetSHA256Value(p_objMail) };

    [Fact]
    public void FileHashesCarryTheFileDigests()
    {
        string strPath = Path.Combine(TestFiles.NewFolder(), "data.bin");
        // 5000 bytes in which each value wraps to a byte: i = 37 gives 259, stored as 3.
        byte[] arData = Enumerable.Range(0, 5000).Select(i => (byte)(i * 7)).ToArray();
        File.WriteAllBytes(strPath, arData);
        MailManipulator objManipulator = new MailManipulator(null);

        // getHash output is stripped of dashes before comparison, so the check holds with or
        // without them.
        Assert.Equal(Hex(MD5.Create(), arData), objManipulator.getHash(strPath, enum_hash.MD5).Replace("-", ""));
        Assert.Equal(Hex(SHA1.Create(), arData), objManipulator.getHash(strPath, enum_hash.SHA1).Replace("-", ""));
        Assert.Equal(Hex(SHA256.Create(), arData), objManipulator.getHash(strPath, enum_hash.SHA256).Replace("-", ""));
        Dictionary<enum_hash, string> dictAll = objManipulator.GetAllHashOfGivenFile(strPath);
        Assert.Equal(Hex(MD5.Create(), arData), dictAll[enum_hash.MD5].Replace("-", ""));
        Assert.Equal(Hex(SHA1.Create(), arData), dictAll[enum_hash.SHA1].Replace("-", ""));
        Assert.Equal(Hex(SHA256.Create(), arData), dictAll[enum_hash.SHA256].Replace("-", ""));
        // GetFileSize gives the length in bytes.
        Assert.Equal(5000, objManipulator.GetFileSize(strPath));
    }

    [Fact]
    public void MissingFileGivesNoHashAndSizeMinusOne()
    {
        string strPath = Path.Combine(TestFiles.NewFolder(), "none.bin");
        MailManipulator objManipulator = new MailManipulator(null);

        // A missing file gives an empty hash string, an empty dictionary and size -1, without
        // throwing.
        Assert.Equal(string.Empty, objManipulator.getHash(strPath, enum_hash.MD5));
        Assert.Empty(objManipulator.GetAllHashOfGivenFile(strPath));
        Assert.Equal(-1, objManipulator.GetFileSize(strPath));
    }

    [Fact]
    public void MailFingerprintsFollowSubjectSenderAndAttachmentNames()
    {
        MailManipulator objManipulator = new MailManipulator(null);
        string[] arFirst = AllHashes(objManipulator, NewMail("Report", "a@example.com", "body", "a.pdf"));

        Assert.All(arFirst, h => Assert.False(string.IsNullOrEmpty(h)));
        // Hashing is repeatable: equal inputs give equal hashes for all three algorithms.
        Assert.Equal(arFirst, AllHashes(objManipulator, NewMail("Report", "a@example.com", "body", "a.pdf")));
        // Changing only the subject, the sender or the attachment name changes each of the three
        // hashes; the body is the same in all these mails.
        foreach (Mail objOther in new[] { NewMail("Other", "a@example.com", "body", "a.pdf"), NewMail("Report", "b@example.com", "body", "a.pdf"), NewMail("Report", "a@example.com", "body", "b.pdf") })
        {
            string[] arOther = AllHashes(objManipulator, objOther);
            Assert.All(Enumerable.Range(0, 3), i => Assert.NotEqual(arFirst[i], arOther[i]));
        }
        // "Grüße" and "Größe" must hash differently, so non-ASCII characters take part in the
        // hash.
        string[] arUmlaut = AllHashes(objManipulator, NewMail("Grüße", "a@example.com", "body", "a.pdf")), arOtherUmlaut = AllHashes(objManipulator, NewMail("Größe", "a@example.com", "body", "a.pdf"));
        Assert.All(Enumerable.Range(0, 3), i => Assert.NotEqual(arUmlaut[i], arOtherUmlaut[i]));
    }

    [Fact]
    public void PropertyListLimitsWhatIsHashed()
    {
        MailManipulator objManipulator = new MailManipulator(s_lstSubjectOnly);
        // With the subject-only list, a different sender, body and attachment give equal hashes,
        // while a different subject does not.
        Assert.Equal(AllHashes(objManipulator, NewMail("Report", "a@example.com", "one", "a.pdf")), AllHashes(objManipulator, NewMail("Report", "b@example.com", "two", "b.pdf")));
        Assert.NotEqual(AllHashes(objManipulator, NewMail("Report", "a@example.com", "one", "a.pdf")), AllHashes(objManipulator, NewMail("Other", "a@example.com", "one", "a.pdf")));

        // The same rule holds for AppointmentItem: the body is ignored.
        Func<string, string, string[]> Appointment = (s, b) =>
        {
            AppointmentItem objItem = new AppointmentItem { Subject = s, Body = b };
            return new[] { objManipulator.GetMD5Value(objItem), objManipulator.GetSHA1Value(objItem), objManipulator.GetSHA256Value(objItem) };
        };
        Assert.Equal(Appointment("Meet", "one"), Appointment("Meet", "two"));
        Assert.NotEqual(Appointment("Meet", "one"), Appointment("Other", "one"));

        // And for OfficeMetaData: Size is ignored.
        Func<string, long, string[]> Document = (s, l) =>
        {
            OfficeMetaData objItem = new OfficeMetaData { Subject = s, Size = l };
            return new[] { objManipulator.GetMD5Value(objItem), objManipulator.GetSHA1Value(objItem), objManipulator.GetSHA256Value(objItem) };
        };
        Assert.Equal(Document("Plan", 1), Document("Plan", 2));
        Assert.NotEqual(Document("Plan", 1), Document("Other", 1));
    }

    [Fact]
    public void DefaultConstructorTakesThePropertyListFromTheMd5ConfigSection()
    {
        // Built with no argument, the manipulator behaves like the subject-only list here: sender,
        // body and attachment don't change the MD5.
        MailManipulator objManipulator = new MailManipulator();

        Assert.Equal(objManipulator.GetMD5Value(NewMail("Report", "a@example.com", "one", "a.pdf")), objManipulator.GetMD5Value(NewMail("Report", "b@example.com", "two", "b.pdf")));
        Assert.NotEqual(objManipulator.GetMD5Value(NewMail("Report", "a@example.com", "one", "a.pdf")), objManipulator.GetMD5Value(NewMail("Other", "a@example.com", "one", "a.pdf")));
    }

    [Fact]
    public void GivenObjectsAreHashedByTheListedProperties()
    {
        MailManipulator objManipulator = new MailManipulator(null);
        List<string> lstName = new List<string> { "Name" };
        // Only Name is listed, so Other is ignored; the three algorithms give three different
        // strings.
        Func<object, string[]> Hashes = o => new[] { objManipulator.GetMD5ValueOfGivenObject(o, lstName), objManipulator.GetSHA1ValueOfGivenObject(o, lstName), objManipulator.GetSHA256ValueOfGivenObject(o, lstName) };

        Assert.Equal(Hashes(new { Name = "x", Other = 1 }), Hashes(new { Name = "x", Other = 2 }));
        Assert.NotEqual(Hashes(new { Name = "x", Other = 1 }), Hashes(new { Name = "y", Other = 1 }));
        Assert.Equal(3, Hashes(new { Name = "x" }).Distinct().Count());
    }
}
