// Stand-in for Aspose.Email (its package needs a paid licence): the members the library calls.
// MailMessage loads .eml through MimeKit and saves .msg through the Mapi stand-in; the licence
// class always refuses.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using Aspose.Email.Mapi;
using Aspose.Email.Mime;
using MimeKit;

namespace Aspose.Email
{
    /// <summary>The licence check: no file, key or date is accepted.</summary>
    public class License
    {
        public void SetLicense(string p_strLicensePath)
        {
            // Every path is refused with an InvalidOperationException, so no licence is ever
            // applied; the Aspose.Email License class instead accepts a valid licence file and
            // lifts the evaluation limits.
            throw new InvalidOperationException("The Aspose.Email licence is not available: " + p_strLicensePath);
        }
    }

    public enum MailPriority
    {
        Normal,
        Low,
        High
    }

    public class EmlLoadOptions
    {
    }

    public class SaveOptions
    {
        public static SaveOptions DefaultMsgUnicode { get; } = new SaveOptions();
    }

    /// <summary>An address, parsed from "Name &lt;address&gt;" or a bare address.</summary>
    public class MailAddress
    {
        public MailAddress(string p_strAddress) : this(p_strAddress, null, false)
        {
        }

        public MailAddress(string p_strAddress, bool p_bIgnoreSmtpCheck) : this(p_strAddress, null, p_bIgnoreSmtpCheck)
        {
        }

        public MailAddress(string p_strAddress, string p_strDisplayName) : this(p_strAddress, p_strDisplayName, false)
        {
        }

        public MailAddress(string p_strAddress, string p_strDisplayName, bool p_bIgnoreSmtpCheck)
        {
            MailboxAddress objParsed;
            if (MailboxAddress.TryParse(p_strAddress ?? string.Empty, out objParsed))
            {
                Address = objParsed.Address;
                DisplayName = (p_strDisplayName ?? objParsed.Name ?? string.Empty).Trim();
            }
            else if (p_bIgnoreSmtpCheck)
            {
                Address = (p_strAddress ?? string.Empty).Trim();
                DisplayName = (p_strDisplayName ?? string.Empty).Trim();
            }
            else
                throw new FormatException("Not a mail address: " + p_strAddress);
        }

        internal string Address { get; private set; }
        internal string DisplayName { get; private set; }
    }

    public class MailAddressCollection : List<MailAddress>
    {
        /// <summary>Adds each address of a comma-separated list; throws on one that does not parse.</summary>
        public void Add(string p_strAddresses)
        {
            InternetAddressList objList;
            if (!InternetAddressList.TryParse(p_strAddresses, out objList))
                throw new FormatException("Not a mail address list: " + p_strAddresses);
            foreach (MailboxAddress objMailbox in objList.Mailboxes)
                Add(new MailAddress(objMailbox.Address, objMailbox.Name ?? string.Empty));
        }
    }

    public class ContentDisposition
    {
        public string FileName { get; set; }
        public bool Inline { get; set; }
        public DateTime CreationDate { get; set; }
        public long Size { get; set; }
    }

    /// <summary>A file attachment; its bytes are read when it is made.</summary>
    public class Attachment : IDisposable
    {
        public Attachment(string p_strPath)
        {
            Data = File.ReadAllBytes(p_strPath);
            Name = Path.GetFileName(p_strPath);
        }

        internal Attachment(string p_strName, byte[] p_arData)
        {
            Data = p_arData;
            Name = p_strName;
        }

        public string Name { get; set; }
        public string ContentId { get; set; }
        public ContentDisposition ContentDisposition { get; } = new ContentDisposition();
        internal byte[] Data { get; private set; }

        public void Dispose()
        {
        }
    }

    public class AttachmentCollection : List<Attachment>
    {
    }

    public class MailMessage : IDisposable
    {
        public MailMessage()
        {
            Headers.Add("MIME-Version", "1.0");
        }

        public string MessageId { get; set; }
        public DateTime Date { get; set; } = DateTime.Now;
        public HeaderCollection Headers { get; } = new HeaderCollection();
        public Encoding BodyEncoding { get; set; }
        public MailAddress From { get; set; }
        public MailAddressCollection To { get; } = new MailAddressCollection();
        public MailAddressCollection CC { get; } = new MailAddressCollection();
        public MailAddressCollection Bcc { get; } = new MailAddressCollection();
        public string Subject { get; set; }
        /// <summary>
        /// Internal here, while Aspose.Email exposes Body and HtmlBody as public properties that
        /// callers can read and set.
        /// </summary>
        internal string Body { get; set; }
        internal string HtmlBody { get; set; }
        public MailPriority Priority { get; set; }
        public AttachmentCollection Attachments { get; } = new AttachmentCollection();

        /// <summary>Reads an .eml file.</summary>
        public static MailMessage Load(string p_strPath, EmlLoadOptions p_objOptions)
        {
            // The load options are ignored and the file is always parsed as MIME by MimeKit,
            // whereas Aspose.Email's MailMessage.Load also reads other formats, such as Outlook
            // .msg, according to the options passed.
            MimeMessage objMime = MimeMessage.Load(p_strPath);
            MailMessage objMessage = new MailMessage
            {
                MessageId = objMime.MessageId,
                Date = StubSupport.MimeParts.LocalDate(objMime),
                Subject = objMime.Subject,
                Body = objMime.TextBody,
                HtmlBody = objMime.HtmlBody
            };
            MailboxAddress objFrom = objMime.From.Mailboxes.FirstOrDefault();
            if (objFrom != null)
                objMessage.From = new MailAddress(objFrom.Address, objFrom.Name ?? string.Empty, true);
            objMessage.To.AddRange(objMime.To.Mailboxes.Select(objMailbox => new MailAddress(objMailbox.Address, objMailbox.Name ?? string.Empty, true)));
            objMessage.CC.AddRange(objMime.Cc.Mailboxes.Select(objMailbox => new MailAddress(objMailbox.Address, objMailbox.Name ?? string.Empty, true)));
            objMessage.Bcc.AddRange(objMime.Bcc.Mailboxes.Select(objMailbox => new MailAddress(objMailbox.Address, objMailbox.Name ?? string.Empty, true)));
            foreach (MimeEntity objPart in objMime.Attachments)
                objMessage.Attachments.Add(new Attachment(StubSupport.MimeParts.FileName(objPart) ?? "attachment", StubSupport.MimeParts.Data(objPart)) { ContentId = objPart.ContentId });
            return objMessage;
        }

        /// <summary>Saves the message as an Outlook .msg file.</summary>
        public void Save(string p_strPath, SaveOptions p_objOptions)
        {
            // The save options are ignored and the output is always a Unicode .msg, whereas
            // Aspose.Email writes the format the options name, such as .eml or .mhtml.
            using (MapiMessage objMapi = MapiMessage.FromMailMessage(this, MapiConversionOptions.UnicodeFormat))
            {
                if (!string.IsNullOrEmpty(HtmlBody))
                    objMapi.SetBodyContent(HtmlBody, BodyContentType.Html);
                else if (!string.IsNullOrEmpty(Body))
                    objMapi.SetBodyContent(Body, BodyContentType.PlainText);
                objMapi.Save(p_strPath);
            }
        }

        public void Dispose()
        {
        }
    }
}

namespace Aspose.Email.Mime
{
    /// <summary>Header fields by name; a name may repeat.</summary>
    public class HeaderCollection : System.Collections.Specialized.NameValueCollection
    {
        /// <summary>The fields as header lines.</summary>
        public override string ToString()
        {
            StringBuilder objText = new StringBuilder();
            foreach (string strName in AllKeys)
                foreach (string strValue in GetValues(strName))
                    objText.Append(strName).Append(": ").Append(strValue).Append("\r\n");
            return objText.ToString();
        }
    }
}
