// Stand-in for Aspose.Email.Mapi (its package needs a paid licence): the members the library
// calls. Outlook .msg files are read through MsgReader and written through MsgKit; RTF bodies are
// turned into HTML through RtfPipe.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using Aspose.Email.Mime;
using MsgKit;
using MsgKit.Enums;
using MsgReader.Outlook;
using AddressType = MsgKit.Enums.AddressType;
using MessageImportance = MsgKit.Enums.MessageImportance;
using RecipientType = MsgReader.Outlook.RecipientType;

namespace Aspose.Email.Mapi
{
    public enum BodyContentType
    {
        PlainText = 1,
        Html = 2,
        Rtf = 3
    }

    public enum OutlookMessageFormat
    {
        /// <summary>
        /// Only Unicode is defined in this stub; Aspose also offers an ASCII format.
        /// </summary>
        Unicode
    }

    public class MapiConversionOptions
    {
        public bool UseBodyCompression { get; set; }
        public OutlookMessageFormat Format { get; set; }
        public static MapiConversionOptions UnicodeFormat => new MapiConversionOptions { Format = OutlookMessageFormat.Unicode };
    }

    [Flags]
    public enum MapiMessageFlags
    {
        /// <summary>
        /// Only the unsent flag is defined here, while Aspose defines the full set of MAPI message
        /// flags.
        /// </summary>
        MSGFLAG_UNSENT = 1
    }

    /// <summary>MAPI property tags: the id in the high word, the type in the low word.</summary>
    public static class MapiPropertyTag
    {
        /// <summary>
        /// Only these eight tags exist in this stub; Aspose's MapiPropertyTag defines many more.
        /// </summary>
        public const long PR_TRANSPORT_MESSAGE_HEADERS = 0x007D001F;
        public const long PR_SENSITIVITY = 0x00360003;
        public const long PR_HTML = 0x10130102;
        public const long PR_CREATION_TIME = 0x30070040;
        public const long PR_LAST_MODIFICATION_TIME = 0x30080040;
        public const long PR_ATTACH_METHOD = 0x37050003;
        public const long PR_ATTACH_CONTENT_ID = 0x3712001E;
        public const long PR_ATTACH_CONTENT_ID_W = 0x3712001F;
    }

    public class MapiProperty
    {
        public MapiProperty(long p_lTag, byte[] p_arData)
        {
            Tag = p_lTag;
            Data = p_arData;
        }

        internal MapiProperty(long p_lTag, object p_objValue)
        {
            Tag = p_lTag;
            Value = p_objValue;
        }

        internal long Tag { get; private set; }
        internal byte[] Data { get; private set; }
        internal object Value { get; private set; }

        internal string AsString()
        {
            if (Value != null)
                return Convert.ToString(Value);
            return (Tag & 0xFFFF) == 0x001E ? Encoding.ASCII.GetString(Data) : Encoding.Unicode.GetString(Data);
        }

        internal long AsLong()
        {
            return Value != null ? Convert.ToInt64(Value) : BitConverter.ToInt32(Data, 0);
        }
    }

    public class MapiPropertyCollection : Dictionary<long, MapiProperty>
    {
    }

    public class MapiAttachment
    {
        /// <summary>The attachment properties kept from a read file, by MAPI id.</summary>
        private static readonly long[] s_arKeptTags = { 0x3712001F, 0x3713001F, 0x37140003, 0x3716001F, 0x37050003 };

        public string LongFileName { get; set; }
        public string FileName { get; set; }
        public string DisplayName { get; set; }
        public string Extension { get; set; }
        public byte[] BinaryData { get; set; }
        public MapiPropertyCollection Properties { get; } = new MapiPropertyCollection();

        public void Save(string p_strPath)
        {
            File.WriteAllBytes(p_strPath, BinaryData ?? new byte[0]);
        }

        public string GetPropertyString(long p_lTag)
        {
            MapiProperty objProperty;
            return Properties.TryGetValue(p_lTag, out objProperty) ? objProperty.AsString() : null;
        }

        public long? GetPropertyLong(long p_lTag)
        {
            MapiProperty objProperty;
            return Properties.TryGetValue(p_lTag, out objProperty) ? objProperty.AsLong() : (long?)null;
        }

        /// <summary>
        /// A read attachment keeps only the five tags in s_arKeptTags in its Properties, whereas
        /// Aspose exposes all of the attachment's MAPI properties.
        /// </summary>
        internal static MapiAttachment FromStorage(object p_objAttachment)
        {
            MapiAttachment objAttachment = new MapiAttachment();
            if (p_objAttachment is Storage.Message objEmbedded)
            {
                objAttachment.LongFileName = Path.ChangeExtension(objEmbedded.FileName ?? objEmbedded.Subject ?? "message", ".msg");
                objAttachment.Extension = ".msg";
                using (MemoryStream objStream = new MemoryStream())
                {
                    objEmbedded.Save(objStream);
                    objAttachment.BinaryData = objStream.ToArray();
                }
            }
            else
            {
                Storage.Attachment objStored = (Storage.Attachment)p_objAttachment;
                objAttachment.LongFileName = objStored.FileName;
                objAttachment.FileName = objStored.GetMapiProperty("3704") as string;
                objAttachment.DisplayName = objStored.GetMapiProperty("3001") as string;
                objAttachment.Extension = objStored.GetMapiProperty("3703") as string;
                objAttachment.BinaryData = objStored.Data;
                foreach (long lTag in s_arKeptTags)
                {
                    object objValue = objStored.GetMapiProperty(((lTag >> 16) & 0xFFFF).ToString("X4"));
                    if (objValue != null)
                        objAttachment.Properties[lTag] = new MapiProperty(lTag, objValue);
                }
            }
            objAttachment.DisplayName = objAttachment.DisplayName ?? objAttachment.LongFileName;
            return objAttachment;
        }
    }

    public class MapiAttachmentCollection : List<MapiAttachment>
    {
    }

    internal class MapiRecipient
    {
        internal string Address;
        internal string DisplayName;
        internal string Shown => string.IsNullOrEmpty(DisplayName) ? Address : DisplayName;
    }

    public class MapiMessage : IDisposable
    {
        private string m_strHtml;
        private MailPriority m_ePriority = MailPriority.Normal;
        private readonly List<MapiRecipient> m_lstTo = new List<MapiRecipient>();
        private readonly List<MapiRecipient> m_lstCc = new List<MapiRecipient>();
        private readonly List<MapiRecipient> m_lstBcc = new List<MapiRecipient>();

        public string Subject { get; set; }
        public string ConversationTopic { get; set; }
        public DateTime ClientSubmitTime { get; set; }
        public DateTime DeliveryTime { get; set; }
        public string SenderEmailAddress { get; set; }
        public string SenderName { get; set; }
        public string SenderAddressType { get; set; } = "SMTP";
        public string SentRepresentingEmailAddress { get; set; }
        public string SentRepresentingName { get; set; }
        public string InternetMessageId { get; set; }
        public string TransportMessageHeaders { get; set; }
        public HeaderCollection Headers { get; } = new HeaderCollection();
        public string[] Categories { get; set; }
        public MapiMessageFlags Flags { get; private set; } = MapiMessageFlags.MSGFLAG_UNSENT;
        public MapiAttachmentCollection Attachments { get; } = new MapiAttachmentCollection();
        public MapiPropertyCollection Properties { get; } = new MapiPropertyCollection();
        public BodyContentType BodyType { get; private set; } = BodyContentType.PlainText;
        public string Body { get; private set; }
        public string BodyRtf { get; private set; }

        public string DisplayTo => string.Join("; ", m_lstTo.Select(objRecipient => objRecipient.Shown));
        public string DisplayCc => string.Join("; ", m_lstCc.Select(objRecipient => objRecipient.Shown));
        public string DisplayBcc => string.Join("; ", m_lstBcc.Select(objRecipient => objRecipient.Shown));

        /// <summary>The HTML body; an RTF body is converted to HTML when first asked for.</summary>
        public string BodyHtml
        {
            get
            {
                if (m_strHtml == null && BodyType == BodyContentType.Rtf && BodyRtf != null)
                {
                    if (!BodyRtf.TrimStart().StartsWith("{\\rtf", StringComparison.Ordinal))
                        throw new FormatException("The body is not RTF.");
                    m_strHtml = RtfPipe.Rtf.ToHtml(BodyRtf, new RtfPipe.RtfHtmlSettings());
                }
                return m_strHtml;
            }
        }

        public void SetBodyContent(string p_strContent, BodyContentType p_eType)
        {
            BodyType = p_eType;
            m_strHtml = null;
            if (p_eType == BodyContentType.PlainText)
                Body = p_strContent;
            else if (p_eType == BodyContentType.Html)
                m_strHtml = p_strContent;
            else
                BodyRtf = p_strContent;
        }

        public void SetProperty(MapiProperty p_objProperty)
        {
            Properties[p_objProperty.Tag] = p_objProperty;
        }

        public void SetMessageFlags(MapiMessageFlags p_eFlags)
        {
            Flags = p_eFlags;
        }

        /// <summary>Reads an Outlook .msg file.</summary>
        public static MapiMessage FromFile(string p_strPath)
        {
            using (Storage.Message objStored = new Storage.Message(p_strPath, FileAccess.Read))
            {
                // In this stub, the Properties collection of a message read from a file stays
                // empty, whereas Aspose fills it from the file's MAPI properties.
                MapiMessage objMessage = new MapiMessage
                {
                    Subject = objStored.Subject,
                    ConversationTopic = objStored.ConversationTopic,
                    ClientSubmitTime = objStored.SentOn.HasValue ? objStored.SentOn.Value.UtcDateTime : DateTime.MinValue,
                    DeliveryTime = objStored.ReceivedOn.HasValue ? objStored.ReceivedOn.Value.UtcDateTime : DateTime.MinValue,
                    SenderEmailAddress = objStored.Sender?.Email,
                    SenderName = objStored.Sender?.DisplayName,
                    SenderAddressType = objStored.GetMapiProperty("0C1E") as string ?? "SMTP",
                    InternetMessageId = objStored.Id,
                    TransportMessageHeaders = objStored.TransportMessageHeaders,
                    Categories = objStored.Categories?.ToArray(),
                    Body = objStored.BodyText,
                    BodyRtf = objStored.BodyRtf,
                    m_strHtml = objStored.BodyHtml
                };
                objMessage.BodyType = !string.IsNullOrEmpty(objMessage.m_strHtml) ? BodyContentType.Html
                    : !string.IsNullOrEmpty(objMessage.BodyRtf) ? BodyContentType.Rtf : BodyContentType.PlainText;
                foreach (Storage.Recipient objRecipient in objStored.Recipients)
                {
                    MapiRecipient objEntry = new MapiRecipient { Address = objRecipient.Email, DisplayName = objRecipient.DisplayName };
                    if (objRecipient.Type == RecipientType.Cc)
                        objMessage.m_lstCc.Add(objEntry);
                    else if (objRecipient.Type == RecipientType.Bcc)
                        objMessage.m_lstBcc.Add(objEntry);
                    else
                        objMessage.m_lstTo.Add(objEntry);
                }
                if (!string.IsNullOrEmpty(objMessage.TransportMessageHeaders))
                    foreach (MimeKit.Header objHeader in MimeKit.HeaderList.Load(new MemoryStream(Encoding.UTF8.GetBytes(objMessage.TransportMessageHeaders.TrimEnd() + "\r\n\r\n"))))
                        objMessage.Headers.Add(objHeader.Field, objHeader.Value);
                foreach (object objAttachment in objStored.Attachments)
                    objMessage.Attachments.Add(MapiAttachment.FromStorage(objAttachment));
                return objMessage;
            }
        }

        /// <summary>Makes a MAPI message of a MailMessage: sender, recipients, subject, headers and attachments.</summary>
        public static MapiMessage FromMailMessage(MailMessage p_objMessage, MapiConversionOptions p_objOptions)
        {
            // In this stub the MailMessage body is not copied and p_objOptions is ignored, unlike
            // Aspose, which converts the body and applies the options.
            MapiMessage objMessage = new MapiMessage
            {
                Subject = p_objMessage.Subject,
                ConversationTopic = p_objMessage.Subject,
                SenderEmailAddress = p_objMessage.From?.Address,
                SenderName = p_objMessage.From?.DisplayName,
                InternetMessageId = p_objMessage.MessageId,
                ClientSubmitTime = p_objMessage.Date,
                m_ePriority = p_objMessage.Priority,
                TransportMessageHeaders = p_objMessage.Headers.ToString()
            };
            objMessage.Headers.Add(p_objMessage.Headers);
            objMessage.m_lstTo.AddRange(p_objMessage.To.Select(objAddress => new MapiRecipient { Address = objAddress.Address, DisplayName = objAddress.DisplayName }));
            objMessage.m_lstCc.AddRange(p_objMessage.CC.Select(objAddress => new MapiRecipient { Address = objAddress.Address, DisplayName = objAddress.DisplayName }));
            objMessage.m_lstBcc.AddRange(p_objMessage.Bcc.Select(objAddress => new MapiRecipient { Address = objAddress.Address, DisplayName = objAddress.DisplayName }));
            foreach (Attachment objSource in p_objMessage.Attachments)
            {
                MapiAttachment objAttachment = new MapiAttachment
                {
                    LongFileName = objSource.Name,
                    DisplayName = objSource.Name,
                    Extension = Path.GetExtension(objSource.Name),
                    BinaryData = objSource.Data
                };
                if (!string.IsNullOrEmpty(objSource.ContentId))
                    objAttachment.Properties[MapiPropertyTag.PR_ATTACH_CONTENT_ID_W] = new MapiProperty(MapiPropertyTag.PR_ATTACH_CONTENT_ID_W, (object)objSource.ContentId);
                if (objSource.ContentDisposition.Inline)
                    objAttachment.Properties[0x3716001F] = new MapiProperty(0x3716001F, (object)"inline");
                objMessage.Attachments.Add(objAttachment);
            }
            return objMessage;
        }

        /// <summary>Writes the message as an Outlook .msg file.</summary>
        public void Save(string p_strPath)
        {
            Sender objSender = new Sender(SenderEmailAddress ?? string.Empty, SenderName ?? string.Empty, AddressType.Smtp, MessageFormat.TextAndHtml, false, false);
            Representing objRepresenting = string.IsNullOrEmpty(SentRepresentingEmailAddress) && string.IsNullOrEmpty(SentRepresentingName) ? null
                : new Representing(SentRepresentingEmailAddress ?? string.Empty, SentRepresentingName ?? string.Empty, AddressType.Smtp);
            using (MsgKit.Email objEmail = new MsgKit.Email(objSender, objRepresenting, Subject ?? string.Empty, (Flags & MapiMessageFlags.MSGFLAG_UNSENT) != 0, false, false))
            {
                foreach (MapiRecipient objRecipient in m_lstTo)
                    objEmail.Recipients.AddTo(objRecipient.Address, objRecipient.DisplayName, AddressType.Smtp, MapiObjectType.MAPI_MAILUSER, RecipientRowDisplayType.MessagingUser);
                foreach (MapiRecipient objRecipient in m_lstCc)
                    objEmail.Recipients.AddCc(objRecipient.Address, objRecipient.DisplayName, AddressType.Smtp, MapiObjectType.MAPI_MAILUSER, RecipientRowDisplayType.MessagingUser);
                foreach (MapiRecipient objRecipient in m_lstBcc)
                    objEmail.Recipients.AddBcc(objRecipient.Address, objRecipient.DisplayName, AddressType.Smtp, MapiObjectType.MAPI_MAILUSER, RecipientRowDisplayType.MessagingUser);
                if (BodyType == BodyContentType.Rtf)
                    objEmail.BodyRtf = BodyRtf;
                else if (BodyType == BodyContentType.Html)
                    objEmail.BodyHtml = m_strHtml;
                else
                    objEmail.BodyText = Body;
                if (ClientSubmitTime != DateTime.MinValue)
                    objEmail.SentOn = ClientSubmitTime;
                if (DeliveryTime != DateTime.MinValue)
                    objEmail.ReceivedOn = DeliveryTime;
                objEmail.InternetMessageId = InternetMessageId;
                objEmail.Importance = m_ePriority == MailPriority.High ? MessageImportance.IMPORTANCE_HIGH
                    : m_ePriority == MailPriority.Low ? MessageImportance.IMPORTANCE_LOW : MessageImportance.IMPORTANCE_NORMAL;
                // Of the entries in Properties, only the transport headers, the sensitivity and
                // the two times are written here, whereas Aspose saves every property set on the
                // message.
                MapiProperty objProperty;
                objEmail.TransportMessageHeadersText = Properties.TryGetValue(MapiPropertyTag.PR_TRANSPORT_MESSAGE_HEADERS, out objProperty) ? objProperty.AsString() : TransportMessageHeaders;
                if (Properties.TryGetValue(MapiPropertyTag.PR_SENSITIVITY, out objProperty))
                    objEmail.AddProperty(PropertyTags.PR_SENSITIVITY, (int)objProperty.AsLong(), PropertyFlags.PROPATTR_READABLE | PropertyFlags.PROPATTR_WRITABLE);
                if (Properties.TryGetValue(MapiPropertyTag.PR_CREATION_TIME, out objProperty))
                    objEmail.AddProperty(PropertyTags.PR_CREATION_TIME, DateTime.FromFileTimeUtc(BitConverter.ToInt64(objProperty.Data, 0)), PropertyFlags.PROPATTR_READABLE);
                if (Properties.TryGetValue(MapiPropertyTag.PR_LAST_MODIFICATION_TIME, out objProperty))
                    objEmail.AddProperty(PropertyTags.PR_LAST_MODIFICATION_TIME, DateTime.FromFileTimeUtc(BitConverter.ToInt64(objProperty.Data, 0)), PropertyFlags.PROPATTR_READABLE);
                if (Categories != null && Categories.Length > 0)
                    objEmail.AddProperty(NamedPropertyTags.PidNameKeywords, Categories);
                foreach (MapiAttachment objAttachment in Attachments)
                {
                    string strContentId = objAttachment.GetPropertyString(MapiPropertyTag.PR_ATTACH_CONTENT_ID_W);
                    objEmail.Attachments.Add(new MemoryStream(objAttachment.BinaryData ?? new byte[0]), objAttachment.LongFileName ?? objAttachment.FileName,
                        -1, !string.IsNullOrEmpty(strContentId) && objAttachment.GetPropertyString(0x3716001F) == "inline", strContentId);
                }
                objEmail.Save(p_strPath);
            }
        }

        public void Dispose()
        {
        }
    }
}
