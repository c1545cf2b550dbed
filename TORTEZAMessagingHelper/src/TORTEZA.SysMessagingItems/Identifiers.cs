namespace TORTEZA.SysMessagingItems
{
    /// <summary>
    /// Identity of the mailbox an item was read from, as seen by one reader.
    /// </summary>
    public class MailboxID
    {
        public string m_strReaderID;
        public string m_strMailboxID;
    }

    /// <summary>
    /// Identity of a folder inside a mailbox.
    /// </summary>
    public class FolderID
    {
        public string m_strFolderID;
        public MailboxID m_objMailboxId = new MailboxID();
    }

    /// <summary>
    /// Identity of any item; m_strGenericID holds the id of the item an attachment belongs to.
    /// </summary>
    public class ItemID
    {
        public string m_strGenericID;
    }

    /// <summary>
    /// Identity of a mail: its own id and the folder and mailbox it carries.
    /// </summary>
    public class MailID : ItemID
    {
        public string m_strMailID;
        public FolderID m_objFolderID = new FolderID();

        public MailID()
        {
        }

        public MailID(string p_strReaderID, string p_strMailboxID, string p_strFolderID, string p_strMailID)
        {
            m_objFolderID.m_objMailboxId.m_strReaderID = p_strReaderID;
            m_objFolderID.m_objMailboxId.m_strMailboxID = p_strMailboxID;
            m_objFolderID.m_strFolderID = p_strFolderID;
            m_strMailID = p_strMailID;
            m_strGenericID = p_strMailID;
        }
    }

    /// <summary>
    /// Identity of an attachment: the item it belongs to and its dash-separated path inside it.
    /// </summary>
    public class AttachmentID
    {
        public ItemID m_objItemID;
        public string m_strAttachmentID;

        public AttachmentID()
        {
        }

        public AttachmentID(string p_strReaderID, string p_strMailboxID, string p_strFolderID, string p_strMailID, string p_strAttachmentID)
        {
            m_objItemID = new MailID(p_strReaderID, p_strMailboxID, p_strFolderID, p_strMailID);
            m_strAttachmentID = p_strAttachmentID;
        }
    }
}
