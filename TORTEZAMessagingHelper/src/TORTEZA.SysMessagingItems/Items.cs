using System;
using System.Collections;
using System.Collections.Generic;

namespace TORTEZA.SysMessagingItems
{
    /// <summary>
    /// Base of every messaging item: the attachments it holds.
    /// </summary>
    public class GenericMessageItem
    {
        public ArrayList Attachments { get; set; }
    }

    /// <summary>
    /// A mail item, read from or written to EML and MSG.
    /// </summary>
    public class Mail : GenericMessageItem
    {
        public MailID m_objMailID = new MailID();
        public string m_strFolderPath;
        public string m_strEMLFilePath;
        public Dictionary<string, ArrayList> m_dictInternetHeaderProps;
        public IPMClassType m_objIPMClassType;

        public string Subject { get; set; }
        public string ConversationTopic { get; set; }
        public string SenderName { get; set; }
        public string SenderEmailAddress { get; set; }
        public string SenderEmailType { get; set; }
        public string SentOnBehalfOfName { get; set; }
        public string SentOnBehalfOfEmailAddress { get; set; }
        public string To { get; set; }
        public string CC { get; set; }
        public string BCC { get; set; }
        public string ReplyTo { get; set; }
        public string Body { get; set; }
        public string HTMLBody { get; set; }
        public string RTFBody { get; set; }
        public string BodyPrefix { get; set; }
        public byte[] ByteArrHtmlBody { get; set; }
        /// <summary>Plain text 1, HTML 2, RTF 3; 0 lets the writer pick by what is filled.</summary>
        public int BodyFormat { get; set; }
        /// <summary>-1 means no code page is set.</summary>
        public int InternetCodepage { get; set; } = -1;
        /// <summary>Low 0, Normal 1, High 2 (see EImportance).</summary>
        public int Importance { get; set; } = EImportance.Normal;
        public int Sensitivity { get; set; }
        public string Categories { get; set; }
        public string XMailer { get; set; }
        public string TransportMessageHeader { get; set; }
        public string InternetMessageID { get; set; }
        public DateTime SentOn { get; set; }
        public DateTime ReceivedDateTime { get; set; }
        public DateTime CreationTime { get; set; }
        public DateTime LastModificationTime { get; set; }
        public int Size { get; set; }
        public int AttachmentCount { get; set; }
        public string MD5 { get; set; }
        public AttachmentID Attachment_ID { get; set; }
        public string Attachment_Path { get; set; }
        public string EmbededFileName { get; set; }
    }

    /// <summary>
    /// One attachment of an item; an attached message is carried in EmbeddedMessage.
    /// </summary>
    public class Attachment
    {
        public AttachmentID Attachment_ID { get; set; }
        public int AttachmentNo { get; set; }
        public string FileName { get; set; }
        public string FileNameLong { get; set; }
        public string DisplayName { get; set; }
        public string Extension { get; set; }
        public string ContentID { get; set; }
        public int FileSize { get; set; }
        public byte[] AsArray { get; set; }
        public string Attachment_Path { get; set; }
        public bool Hidden { get; set; }
        public bool IsEmbeded { get; set; }
        public GenericMessageItem EmbeddedMessage { get; set; }
        public DateTime CreationTime { get; set; }
        public DateTime LastModificationTime { get; set; }
    }

    /// <summary>
    /// A calendar item.
    /// </summary>
    public class AppointmentItem : GenericMessageItem
    {
        public string Subject { get; set; }
        public string Location { get; set; }
        public DateTime Start { get; set; }
        public DateTime End { get; set; }
        public string Body { get; set; }
        public string HTMLBody { get; set; }
        public string RTFBody { get; set; }
        public int AttachmentCount { get; set; }
        public Recurrence RecurrenceObject { get; set; }
        public string RecurrenceString { get; set; }
    }

    /// <summary>
    /// A task item; Recurrence holds the readable recurrence text.
    /// </summary>
    public class TaskItem : GenericMessageItem
    {
        public string Subject { get; set; }
        public string Categories { get; set; }
        public string Owner { get; set; }
        public DateTime StartDate { get; set; }
        public DateTime EndDate { get; set; }
        public Recurrence ObjectRecurrence { get; set; }
        public string Recurrence { get; set; }
    }

    public class NoteItem : GenericMessageItem
    {
        public string Subject { get; set; }
        public DateTime ReceivedTime { get; set; }
    }

    public class JournalItem : GenericMessageItem
    {
        public string Subject { get; set; }
        public string Type { get; set; }
        public DateTime Start { get; set; }
    }

    public class ContactItem : GenericMessageItem
    {
        public string FullName { get; set; }
        public string Email1Address { get; set; }
        public string FileAs { get; set; }
    }

    public enum IPMClassType
    {
        IPM_NOTE,
        ipmNote,
        IPM_NOTE_ATTACH
    }

    /// <summary>
    /// Importance values as Mail.Importance holds them.
    /// </summary>
    public static class EImportance
    {
        public const int Low = 0;
        public const int Normal = 1;
        public const int High = 2;
    }

    /// <summary>
    /// Aliases that begin each step of an attachment id path.
    /// </summary>
    public static class SysMessagingCommonDefinition
    {
        /// <summary>A regular attachment.</summary>
        public const string C_A = "attachment_";
        /// <summary>A related part of a multipart/related body.</summary>
        public const string C_B = "related_";
    }
}
