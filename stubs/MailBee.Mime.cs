// Stand-in for the MailBee.Mime parser (not to be had here): the members the library calls,
// reading real messages by handing on to MimeKit.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using MimeKit;
using MimeKit.Utils;
using StubSupport;

namespace MailBee.Mime
{
    public class MailMessage : IDisposable
    {
        private MimeMessage m_objMessage;
        private int m_iSize;
        private MimeParts m_objParts = new MimeParts(null);
        private EmailAddress m_objFrom;

        /// <summary>Reads the message file; false when it cannot be read or parsed.</summary>
        public bool LoadMessage(string p_strPath)
        {
            try
            {
                return LoadMessage(File.ReadAllBytes(p_strPath));
            }
            catch (Exception)
            {
                return false;
            }
        }

        public bool LoadMessage(byte[] p_arData)
        {
            m_objFrom = null;
            try
            {
                m_objMessage = MimeMessage.Load(new MemoryStream(p_arData));
                m_iSize = p_arData.Length;
                m_objParts = new MimeParts(m_objMessage);
                return true;
            }
            catch (Exception)
            {
                m_objMessage = null;
                return false;
            }
        }

        public string MessageID => m_objMessage?.MessageId;
        public string RawHeader => m_objMessage == null ? null : MimeParts.HeaderText(m_objMessage);
        public string Subject => m_objMessage?.Subject;
        public int Size => m_iSize;
        public string Charset => m_objMessage == null ? null : MimeParts.Charset(m_objMessage);
        public string BodyPlainText => m_objMessage?.TextBody ?? string.Empty;
        public string BodyHtmlText => m_objMessage?.HtmlBody ?? string.Empty;

        public EmailAddressCollection To => new EmailAddressCollection(m_objMessage?.To);
        public EmailAddressCollection Cc => new EmailAddressCollection(m_objMessage?.Cc);
        public EmailAddressCollection Bcc => new EmailAddressCollection(m_objMessage?.Bcc);
        public EmailAddressCollection ReplyTo => new EmailAddressCollection(m_objMessage?.ReplyTo);

        /// <summary>The sender: one object per loaded message, so a change made to it stays.</summary>
        public EmailAddress From
        {
            get
            {
                if (m_objFrom == null)
                {
                    MailboxAddress objFrom = m_objMessage?.From.Mailboxes.FirstOrDefault();
                    m_objFrom = objFrom == null ? new EmailAddress() : new EmailAddress(objFrom);
                }
                return m_objFrom;
            }
        }

        /// <summary>The Date header, or DateTime.MinValue without one.</summary>
        public DateTime Date => DateSent;

        public DateTime DateSent => MimeParts.LocalDate(m_objMessage);

        /// <summary>The date of the newest Received header, or DateTime.MinValue.</summary>
        public DateTime DateReceived
        {
            get
            {
                string strReceived = m_objMessage?.Headers[HeaderId.Received];
                DateTimeOffset dtReceived;
                if (strReceived != null && strReceived.Contains(";")
                    && DateUtils.TryParse(strReceived.Substring(strReceived.LastIndexOf(';') + 1), out dtReceived))
                    return dtReceived.LocalDateTime;
                return DateTime.MinValue;
            }
        }

        public HeaderCollection Headers => new HeaderCollection(m_objMessage);

        public IEnumerable<TextBodyPart> BodyParts
        {
            get
            {
                if (m_objMessage == null)
                    return Enumerable.Empty<TextBodyPart>();
                return m_objMessage.BodyParts.OfType<TextPart>().Where(objPart => !objPart.IsAttachment).Select(objPart => new TextBodyPart(objPart.Text)).ToList();
            }
        }

        public AttachmentCollection Attachments => new AttachmentCollection(m_objParts);

        public void Dispose()
        {
            m_objMessage = null;
        }
    }

    public class EmailAddress
    {
        internal EmailAddress()
        {
            Email = string.Empty;
            DisplayName = string.Empty;
        }

        internal EmailAddress(MailboxAddress p_objAddress)
        {
            Email = p_objAddress.Address ?? string.Empty;
            DisplayName = p_objAddress.Name ?? string.Empty;
            AsString = p_objAddress.ToString();
        }

        public string Email { get; set; }
        public string DisplayName { get; private set; }
        public string AsString { get; private set; } = string.Empty;
    }

    public class EmailAddressCollection
    {
        private readonly List<EmailAddress> m_lstAddresses;

        internal EmailAddressCollection(InternetAddressList p_objList)
        {
            m_lstAddresses = p_objList == null ? new List<EmailAddress>() : p_objList.Mailboxes.Select(objMailbox => new EmailAddress(objMailbox)).ToList();
        }

        public int Count => m_lstAddresses.Count;
        public EmailAddress this[int p_iIndex] => m_lstAddresses[p_iIndex];

        /// <summary>The addresses as "Name &lt;address&gt;", joined with ", ".</summary>
        public override string ToString() => string.Join(", ", m_lstAddresses.Select(objAddress => objAddress.AsString));
    }

    public class HeaderCollection
    {
        private readonly MimeMessage m_objMessage;

        internal HeaderCollection(MimeMessage p_objMessage)
        {
            m_objMessage = p_objMessage;
        }

        /// <summary>The first header of that name, or null.</summary>
        public string this[string p_strName] => m_objMessage?.Headers[p_strName];
    }

    public class TextBodyPart
    {
        internal TextBodyPart(string p_strText)
        {
            Text = p_strText;
        }

        public string Text { get; private set; }
    }

    public class AttachmentCollection
    {
        private readonly MimeParts m_objParts;

        internal AttachmentCollection(MimeParts p_objParts)
        {
            m_objParts = p_objParts;
        }

        public int Count => m_objParts.All.Count;
        public Attachment this[int p_iIndex] => new Attachment(m_objParts.All[p_iIndex], m_objParts.Inline.Contains(m_objParts.All[p_iIndex]));
    }

    /// <summary>An attachment, inline part or attached message of a MailMessage.</summary>
    public class Attachment
    {
        private readonly MimeEntity m_objEntity;

        internal Attachment(MimeEntity p_objEntity, bool p_bInline)
        {
            m_objEntity = p_objEntity;
            IsInline = p_bInline;
        }

        public string Filename => MimeParts.FileName(m_objEntity);
        public string Name => m_objEntity.ContentType.Name ?? Filename;
        public string ContentID => m_objEntity.ContentId;
        public bool IsInline { get; private set; }
        public bool IsMessageInside => m_objEntity is MessagePart;
        public int Size => GetData().Length;

        public byte[] GetData() => MimeParts.Data(m_objEntity);

        public bool Save(string p_strPath, bool p_bOverwrite)
        {
            if (!p_bOverwrite && File.Exists(p_strPath))
                return false;
            File.WriteAllBytes(p_strPath, GetData());
            return true;
        }

        /// <summary>The attached message, or null when this part holds none.</summary>
        public MailMessage GetEncapsulatedMessage()
        {
            if (!IsMessageInside)
                return null;
            MailMessage objMessage = new MailMessage();
            objMessage.LoadMessage(GetData());
            return objMessage;
        }
    }
}
