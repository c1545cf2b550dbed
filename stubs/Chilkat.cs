// Stand-in for Chilkat's Email class (not to be had here): the members the library calls, reading
// and composing real messages by handing on to MimeKit.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using MimeKit;
using MimeKit.Utils;
using StubSupport;

namespace Chilkat
{
    public class Email : IDisposable
    {
        private MimeMessage m_objMessage = new MimeMessage();
        private MimeParts m_objParts = new MimeParts(null);
        private int m_iSize;
        private string m_strCharset;
        private string m_strText;
        private string m_strHtml;
        private bool m_bComposed;
        private readonly List<MimeEntity> m_lstAttachments = new List<MimeEntity>();
        private readonly List<MimeEntity> m_lstRelated = new List<MimeEntity>();
        /// <summary>Bcc recipients added here: kept out of the headers that SaveEml writes.</summary>
        private readonly InternetAddressList m_objBcc = new InternetAddressList();

        /// <summary>A new message carries no Message-ID until one is added.</summary>
        public Email()
        {
            m_objMessage.Headers.Remove(HeaderId.MessageId);
        }

        private Email(MimeMessage p_objMessage)
        {
            Read(p_objMessage, MimeParts.Bytes(p_objMessage).Length);
        }

        /// <summary>
        /// Set only when a call here fails and kept unchanged by later successful calls, whereas
        /// Chilkat rewrites LastErrorText on every method call.
        /// </summary>
        public string LastErrorText { get; private set; } = string.Empty;

        public bool LoadEml(string p_strPath)
        {
            try
            {
                return Load(File.ReadAllBytes(p_strPath));
            }
            catch (Exception ex)
            {
                LastErrorText = ex.Message;
                return false;
            }
        }

        public bool SetFromMimeText(string p_strMime)
        {
            return Load(Encoding.UTF8.GetBytes(p_strMime ?? string.Empty));
        }

        private bool Load(byte[] p_arData)
        {
            try
            {
                Read(MimeMessage.Load(new MemoryStream(p_arData)), p_arData.Length);
                return true;
            }
            catch (Exception ex)
            {
                LastErrorText = ex.Message;
                return false;
            }
        }

        private void Read(MimeMessage p_objMessage, int p_iSize)
        {
            m_objMessage = p_objMessage;
            m_objParts = new MimeParts(p_objMessage);
            m_iSize = p_iSize;
        }

        #region Reading
        public int Size => m_iSize;
        public string Header => MimeParts.HeaderText(m_objMessage);
        public string Subject { get => m_objMessage.Subject; set => m_objMessage.Subject = value; }
        public string Mailer => m_objMessage.Headers["X-Mailer"];
        public string ReplyTo => m_objMessage.ReplyTo.ToString();
        public string FromAddress => m_objMessage.From.Mailboxes.FirstOrDefault()?.Address;

        /// <summary>The Date header in local time, or DateTime.MinValue without one.</summary>
        public DateTime LocalDate
        {
            get => MimeParts.LocalDate(m_objMessage);
            set => m_objMessage.Date = new DateTimeOffset(value);
        }

        public DateTime EmailDate => LocalDate;

        public string GetHeaderField(string p_strName) => m_objMessage.Headers[p_strName];
        public int NumHeaderFields => m_objMessage.Headers.Count;
        public string GetHeaderFieldName(int p_iIndex) => m_objMessage.Headers[p_iIndex].Field;

        public int NumTo => m_objMessage.To.Mailboxes.Count();
        public int NumCC => m_objMessage.Cc.Mailboxes.Count();
        public int NumBcc => Bcc.Count();
        public string GetTo(int p_iIndex) => m_objMessage.To.Mailboxes.ElementAt(p_iIndex).ToString();
        public string GetCC(int p_iIndex) => m_objMessage.Cc.Mailboxes.ElementAt(p_iIndex).ToString();
        public string GetBcc(int p_iIndex) => Bcc.ElementAt(p_iIndex).ToString();
        private IEnumerable<MailboxAddress> Bcc => m_objMessage.Bcc.Mailboxes.Concat(m_objBcc.Mailboxes);

        /// <summary>The plain text body, or the HTML body when there is no plain one.</summary>
        public string Body
        {
            // A body given to the setter is not read back here, because the getter still reads the
            // parsed message and SaveEml never reloads it, unlike Chilkat, where reading Body
            // after setting it returns the new text.
            get => m_objMessage.TextBody ?? m_objMessage.HtmlBody ?? string.Empty;
            set { m_strText = value; m_bComposed = true; }
        }

        public string Charset
        {
            get => m_strCharset ?? MimeParts.Charset(m_objMessage);
            set => m_strCharset = value;
        }

        public bool HasHtmlBody() => m_objMessage.HtmlBody != null;
        public bool HasPlainTextBody() => m_objMessage.TextBody != null;
        public string GetHtmlBody() => m_objMessage.HtmlBody;
        public string GetPlainTextBody() => m_objMessage.TextBody;
        public byte[] GetMbHtmlBody(string p_strCharset) => Encoding.GetEncoding(p_strCharset).GetBytes(m_objMessage.HtmlBody ?? string.Empty);
        public byte[] GetMbPlainTextBody(string p_strCharset) => Encoding.GetEncoding(p_strCharset).GetBytes(m_objMessage.TextBody ?? string.Empty);

        // Past the end of a list the getters give null, and sizes 0.
        public int NumAttachments => m_objParts.Attachments.Count;
        public string GetAttachmentFilename(int p_iIndex) => MimeParts.FileName(At(m_objParts.Attachments, p_iIndex));
        public string GetAttachmentContentID(int p_iIndex) => At(m_objParts.Attachments, p_iIndex)?.ContentId;
        public byte[] GetAttachmentData(int p_iIndex) => MimeParts.Data(At(m_objParts.Attachments, p_iIndex));
        public int GetAttachmentSize(int p_iIndex) => GetAttachmentData(p_iIndex)?.Length ?? 0;

        public int NumRelatedItems => m_objParts.Related.Count;
        public string GetRelatedFilename(int p_iIndex) => MimeParts.FileName(At(m_objParts.Related, p_iIndex));
        public string GetRelatedContentID(int p_iIndex) => At(m_objParts.Related, p_iIndex)?.ContentId;
        public byte[] GetRelatedData(int p_iIndex) => MimeParts.Data(At(m_objParts.Related, p_iIndex));

        public int NumAttachedMessages => m_objParts.Messages.Count;
        public string GetAttachedMessageFilename(int p_iIndex) => MimeParts.FileName(At(m_objParts.Messages, p_iIndex));
        public Email GetAttachedMessage(int p_iIndex) => At(m_objParts.Messages, p_iIndex) is MessagePart objPart ? new Email(objPart.Message) : null;

        private static T At<T>(List<T> p_lstParts, int p_iIndex) where T : MimeEntity => p_iIndex >= 0 && p_iIndex < p_lstParts.Count ? p_lstParts[p_iIndex] : null;
        #endregion

        #region Composing
        /// <summary>
        /// Only a setter here, whereas Chilkat's From can also be read back as the full sender
        /// string.
        /// </summary>
        public string From
        {
            set
            {
                MailboxAddress objAddress;
                m_objMessage.From.Clear();
                m_objMessage.From.Add(MailboxAddress.TryParse(value ?? string.Empty, out objAddress) ? objAddress : new MailboxAddress(value, string.Empty));
            }
        }

        public string FromName
        {
            get => m_objMessage.From.Mailboxes.FirstOrDefault()?.Name;
            set
            {
                foreach (MailboxAddress objAddress in m_objMessage.From.Mailboxes)
                    objAddress.Name = value;
            }
        }

        public bool AddTo(string p_strName, string p_strAddress) => AddAddress(m_objMessage.To, p_strName, p_strAddress);
        public bool AddCC(string p_strName, string p_strAddress) => AddAddress(m_objMessage.Cc, p_strName, p_strAddress);
        public bool AddBcc(string p_strName, string p_strAddress) => AddAddress(m_objBcc, p_strName, p_strAddress);
        public bool AddMultipleTo(string p_strList) => AddList(m_objMessage.To, p_strList);
        public bool AddMultipleCC(string p_strList) => AddList(m_objMessage.Cc, p_strList);
        public bool AddMultipleBcc(string p_strList) => AddList(m_objBcc, p_strList);

        private bool AddAddress(InternetAddressList p_objList, string p_strName, string p_strAddress)
        {
            try
            {
                p_objList.Add(new MailboxAddress(p_strName, p_strAddress));
                return true;
            }
            catch (Exception ex)
            {
                LastErrorText = ex.Message;
                return false;
            }
        }

        private bool AddList(InternetAddressList p_objList, string p_strList)
        {
            InternetAddressList objParsed;
            if (!InternetAddressList.TryParse(p_strList ?? string.Empty, out objParsed))
                return false;
            p_objList.AddRange(objParsed);
            return true;
        }

        public bool AddHeaderField(string p_strName, string p_strValue)
        {
            m_objMessage.Headers.Add(p_strName, p_strValue);
            return true;
        }

        public bool AddHtmlAlternativeBody(string p_strHtml)
        {
            m_strHtml = p_strHtml;
            m_bComposed = true;
            return true;
        }

        /// <summary>
        /// Attachments and related items composed here are kept apart from the parsed parts, so
        /// NumAttachments, GetAttachmentData and the related getters do not count them, even after
        /// SaveEml, unlike Chilkat, where an added attachment is counted at once.
        /// </summary>
        public bool AddDataAttachment(string p_strFileName, byte[] p_arData)
        {
            MimeEntity objEntity;
            ContentType objType = ContentType.Parse(MimeTypes.GetMimeType(p_strFileName));
            if (objType.IsMimeType("message", "rfc822"))
                objEntity = new MessagePart { Message = MimeMessage.Load(new MemoryStream(p_arData)) };
            else
                objEntity = new MimePart(objType) { Content = new MimeContent(new MemoryStream(p_arData)), ContentTransferEncoding = ContentEncoding.Base64 };
            objEntity.ContentDisposition = new ContentDisposition(ContentDisposition.Attachment) { FileName = p_strFileName };
            m_lstAttachments.Add(objEntity);
            m_bComposed = true;
            return true;
        }

        /// <summary>Adds an inline part of the HTML body and returns the content id it was given.</summary>
        public string AddRelatedData(string p_strFileName, byte[] p_arData)
        {
            MimePart objPart = new MimePart(MimeTypes.GetMimeType(p_strFileName ?? string.Empty))
            {
                Content = new MimeContent(new MemoryStream(p_arData ?? new byte[0])),
                ContentTransferEncoding = ContentEncoding.Base64,
                ContentDisposition = new ContentDisposition(ContentDisposition.Inline) { FileName = p_strFileName },
                ContentId = MimeUtils.GenerateMessageId()
            };
            m_lstRelated.Add(objPart);
            m_bComposed = true;
            return objPart.ContentId;
        }

        public bool SaveEml(string p_strPath)
        {
            try
            {
                if (m_bComposed)
                    BuildBody();
                m_objMessage.WriteTo(MimeParts.Crlf, p_strPath);
                return true;
            }
            catch (Exception ex)
            {
                LastErrorText = ex.Message;
                return false;
            }
        }

        private void BuildBody()
        {
            BodyBuilder objBuilder = new BodyBuilder { TextBody = m_strText, HtmlBody = m_strHtml };
            foreach (MimeEntity objPart in m_lstRelated)
                objBuilder.LinkedResources.Add(objPart);
            foreach (MimeEntity objPart in m_lstAttachments)
                objBuilder.Attachments.Add(objPart);
            m_objMessage.Body = objBuilder.ToMessageBody();
            if (!string.IsNullOrEmpty(m_strCharset))
            {
                // A body the set charset cannot hold is written in utf-8 instead.
                Encoding objEncoding = Encoding.GetEncoding(m_strCharset, EncoderFallback.ExceptionFallback, DecoderFallback.ReplacementFallback);
                foreach (TextPart objText in m_objMessage.BodyParts.OfType<TextPart>().Where(objPart => !objPart.IsAttachment))
                {
                    try
                    {
                        objText.SetText(objEncoding, objText.Text);
                    }
                    catch (EncoderFallbackException)
                    {
                        objText.SetText(Encoding.UTF8, objText.Text);
                    }
                }
            }
        }
        #endregion

        public void Dispose()
        {
        }
    }
}
