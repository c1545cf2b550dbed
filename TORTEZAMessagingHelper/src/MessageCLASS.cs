/*
 * Holds fixed string constants for message details such as subject, sender, received time, bodies
 * and attachments, all compile-time values with no state.
 */
namespace TORTEZA.MessagingHelper
{
    public class MessageCLASS
    {
        /// <summary>
        /// Values mix casing, so a case-sensitive comparison must use each constant exactly as
        /// written.
        /// </summary>
        public const string Subject = "Subject";
        public const string SenderEmailAddress = "senderemailaddress";
        public const string ReceivedDateTime = "receiveddatetime";
        public const string AttachmentsFileName = "attachmentsfilename";
        public const string AttachmentCount = "attachmentcount";
        public const string RTFBody = "rtfbody";
        public const string Body = "body";
        public const string HTMLBody = "htmlbody";
        public const string STR_INLINE_ATTACHMENT = "InlineAttachment";
        public const string DateTimeDigitized = "DateTimeDigitized";
    }
}
