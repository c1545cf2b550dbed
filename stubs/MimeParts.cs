// Shared by the MailBee, Chilkat and Aspose stand-ins: sorts the parts of a MimeKit message the way
// MailBee and Chilkat present them (attachments, related parts of multipart/related, attached
// messages), and reads names, bytes and dates of parts and messages.
using System.Collections.Generic;
using System.IO;
using System.Text;
using MimeKit;

namespace StubSupport
{
    internal class MimeParts
    {
        /// <summary>Writes messages with CRLF line ends, as they stand in a mail.</summary>
        internal static readonly FormatOptions Crlf = new FormatOptions { NewLineFormat = NewLineFormat.Dos };

        /// <summary>Regular attachments: leaf parts that are not the message's own text body.</summary>
        internal readonly List<MimePart> Attachments = new List<MimePart>();
        /// <summary>Parts of a multipart/related other than its root (inline images and the like).</summary>
        internal readonly List<MimePart> Related = new List<MimePart>();
        /// <summary>Attached messages (message/rfc822).</summary>
        internal readonly List<MessagePart> Messages = new List<MessagePart>();
        /// <summary>Every part above, in the order they stand in the message.</summary>
        internal readonly List<MimeEntity> All = new List<MimeEntity>();
        internal readonly HashSet<MimeEntity> Inline = new HashSet<MimeEntity>();

        internal MimeParts(MimeMessage p_objMessage)
        {
            if (p_objMessage != null && p_objMessage.Body != null)
                Walk(p_objMessage.Body, false);
        }

        private void Walk(MimeEntity p_objEntity, bool p_bRelated)
        {
            if (p_objEntity is Multipart objMultipart)
            {
                MultipartRelated objRelated = objMultipart as MultipartRelated;
                foreach (MimeEntity objChild in objMultipart)
                    Walk(objChild, objRelated != null && objChild != objRelated.Root);
                return;
            }
            if (p_objEntity is MessagePart objMessagePart)
            {
                Messages.Add(objMessagePart);
                All.Add(objMessagePart);
                return;
            }
            MimePart objPart = p_objEntity as MimePart;
            if (objPart == null || (objPart is TextPart && !objPart.IsAttachment && !p_bRelated))
                return;
            if (p_bRelated)
                Related.Add(objPart);
            else
                Attachments.Add(objPart);
            if (p_bRelated || (objPart.ContentDisposition != null && !objPart.IsAttachment))
                Inline.Add(objPart);
            All.Add(objPart);
        }

        /// <summary>The part's file name; null for no part.</summary>
        internal static string FileName(MimeEntity p_objEntity)
        {
            if (p_objEntity is MimePart objPart && objPart.FileName != null)
                return objPart.FileName;
            return p_objEntity?.ContentDisposition?.FileName ?? p_objEntity?.ContentType.Name;
        }

        /// <summary>The part's decoded bytes; null for no part.</summary>
        internal static byte[] Data(MimeEntity p_objEntity)
        {
            if (p_objEntity == null)
                return null;
            using (MemoryStream objStream = new MemoryStream())
            {
                if (p_objEntity is MessagePart objMessagePart)
                    objMessagePart.Message.WriteTo(Crlf, objStream);
                else
                    ((MimePart)p_objEntity).Content?.DecodeTo(objStream);
                return objStream.ToArray();
            }
        }

        internal static byte[] Bytes(MimeMessage p_objMessage)
        {
            using (MemoryStream objStream = new MemoryStream())
            {
                p_objMessage.WriteTo(Crlf, objStream);
                return objStream.ToArray();
            }
        }

        internal static string HeaderText(MimeMessage p_objMessage)
        {
            using (MemoryStream objStream = new MemoryStream())
            {
                p_objMessage.Headers.WriteTo(FormatOptions.Default, objStream);
                return Encoding.UTF8.GetString(objStream.ToArray());
            }
        }

        /// <summary>The Date header in local time, or DateTime.MinValue without one.</summary>
        internal static System.DateTime LocalDate(MimeMessage p_objMessage)
        {
            if (p_objMessage == null || p_objMessage.Headers[HeaderId.Date] == null)
                return System.DateTime.MinValue;
            return p_objMessage.Date.LocalDateTime;
        }

        /// <summary>The charset of the message's first text body part, or null.</summary>
        internal static string Charset(MimeMessage p_objMessage)
        {
            foreach (MimeEntity objEntity in p_objMessage.BodyParts)
                if (objEntity is TextPart objText && !objText.IsAttachment)
                    return objText.ContentType.Charset;
            return null;
        }
    }
}
