/*
 * Converts a MailBee MIME message into the program's SysMessagingItems.Mail model. It copies the
 * dates, size, sender, subject, bodies and code page, and joins the To, Cc, Bcc and Reply-To
 * addresses into comma-separated strings. Each MIME attachment becomes an Attachment record whose
 * path sits under a given output directory. An attached message is converted by calling the same
 * method on the encapsulated message, wrapped through GetAttachmentInfoFromEmbededMail and linked
 * by EmbeddedMessage, so nesting of any depth becomes a tree. Each finished attachment is passed
 * to the eGetAttachment handler, when one is set, right after it is listed, and errors are logged
 * through m_objLogFile and reported as false instead of thrown.
 */
using System;
using System.Text;
using System.Security.Cryptography;
using Logger ;
using System.IO;


namespace TORTEZA.MessagingHelper
{
    #region MailManipulator
    public partial class MailManipulator
    {
        #region ConvertMailToItemRecursive
        /// <summary>
        /// Returns true once every field and attachment has been copied; an exception that escapes
        /// the per-attachment handlers is logged and yields false. Attachments collect in a local
        /// list that is assigned to email only after the loop, so a failure part way leaves
        /// email.Attachments at the new Mail's default. Nested messages recurse with the same
        /// sMailOutPutDir and objMailID, so every level shares one output directory and one item
        /// ID.
        /// </summary>
        private bool ConvertMailToItemRecursive(MailBee.Mime.MailMessage mailMsg,
            out SysMessagingItems.Mail email, string sTempDirPath, string sMailOutPutDir,
            ref System.Collections.ArrayList parentAttachmentList, string sMailId_emlPath,
            SysMessagingItems.MailID objMailID, bool fill_byte_array)
        {
          
            // Created before the try so the out parameter is always assigned; when false is
            // returned the caller still receives this partly filled object.
            email = new SysMessagingItems.Mail();
            
            try
            {
                #region "converting MailMessage object to my mail objet by filling all fileds of mail object"

                #region Email_related_properties

                #region "Filling Email item and attachments"

                #region Email_related_propertiies
                email.Size = mailMsg.Size;
                // The message carries one Date, so creation, sent and last-modification times all
                // get the same value.
                email.CreationTime = mailMsg.Date;
                email.SentOn = mailMsg.Date;
                email.LastModificationTime = mailMsg.Date;

                string emailIdList = string.Empty;
                string email_id = string.Empty;


                #region To_CC_BCC_REPLYTO

                #region TO
                emailIdList = email_id = string.Empty;
                if (mailMsg.To != null)
                {
                    for (int i = 0; i < mailMsg.To.Count; i++)
                    {
                     
                        email_id = mailMsg.To[i].Email;
                        if (!string.IsNullOrEmpty(email_id))
                        {
                            emailIdList += email_id;
                            if (i + 1 < mailMsg.To.Count)
                                emailIdList += ",";
                        }
                    }
                    email.To = emailIdList;
                }
                #endregion

                #region CC
                // Both accumulators are reset first so no To addresses carry over into the CC
                // string; the same reset guards BCC and Reply-To below.
                emailIdList = email_id = string.Empty;
                if (mailMsg.Cc != null)
                {
                    for (int i = 0; i < mailMsg.Cc.Count; i++)
                    {
                    
                        email_id = mailMsg.Cc[i].Email;
                        if (!string.IsNullOrEmpty(email_id))
                        {
                            emailIdList += email_id;
                            if (i + 1 < mailMsg.Cc.Count)
                                emailIdList += ",";
                        }
                    }
                    email.CC = emailIdList;
                }
                #endregion

                #region BCC
                emailIdList = email_id = string.Empty;
                if (mailMsg.Bcc != null)
                {
                    for (int i = 0; i < mailMsg.Bcc.Count; i++)
                    {
                        email_id = mailMsg.Bcc[i].Email;
                        if (!string.IsNullOrEmpty(email_id))
                        {
                            emailIdList += email_id;
                            if (i + 1 < mailMsg.Bcc.Count)
                                emailIdList += ",";
                        }
                    }
                    email.BCC = emailIdList;
                }
                #endregion

                #region REPLY_TO
                emailIdList = email_id = string.Empty;
                if (mailMsg.ReplyTo != null)
                {
                    for (int i = 0; i < mailMsg.ReplyTo.Count; i++)
                    {

                        email_id = mailMsg.ReplyTo[i].Email;
                        if (!string.IsNullOrEmpty(email_id))
                        {
                            emailIdList += email_id;
                            if (i + 1 < mailMsg.ReplyTo.Count)
                                emailIdList += ",";
                        }
                    }
                    email.ReplyTo = emailIdList;
                }
                #endregion

                #endregion

                email.Body = mailMsg.BodyPlainText; 
                email.HTMLBody = mailMsg.BodyHtmlText;
                #region CODEPAGE
                System.Text.Encoding coding = null;
                // An unknown or unsupported charset name makes GetEncoding throw; that is logged
                // and InternetCodepage is simply left unset, without failing the conversion.
                if (!string.IsNullOrEmpty(mailMsg.Charset))
                {
                    try
                    {
                        coding = System.Text.Encoding.GetEncoding(mailMsg.Charset);
                        email.InternetCodepage = coding .CodePage ;
                    }
                    catch (Exception ex)
                    {
                        coding = null;
                        m_objLogFile.Error(ex.Message + ": " + ex.StackTrace);
                    }
                }
                #endregion

                // Without a From header the sender name and address keep their defaults.
                if (mailMsg.From != null)
                {
                    email.SenderName = mailMsg.From.DisplayName;
                    email.SenderEmailAddress = mailMsg.From.Email; 
                }
                email.Subject = mailMsg.Subject;
                email.ReceivedDateTime = mailMsg.DateReceived;
                #endregion
                #endregion

                #region Attachment_related_properties
                SysMessagingItems.Attachment attachment = null;
                System.Collections.ArrayList attachmentList = null;

                attachmentList = new System.Collections.ArrayList();


                // The index i drives both AttachmentNo and the attachment ID, so IDs follow the
                // order of the MIME parts, embedded messages included.
                for (int i = 0; i < mailMsg.Attachments.Count; i++)
                {
                    try
                    {
                        // A fresh record per part; its ID points at objMailID, has m_strGenericID
                        // set to that ID's m_strMailID, and gets its own part from
                        // ConcatWithSeparator with "_Attach_" and the index.
                        attachment = new SysMessagingItems.Attachment();
                    attachment.Attachment_ID = new SysMessagingItems.AttachmentID(); 
 
                               
                        attachment.Attachment_ID.m_objItemID = objMailID;
                        attachment.Attachment_ID.m_objItemID.m_strGenericID = objMailID.m_strMailID;
                        attachment.Attachment_ID.m_strAttachmentID = ConcatWithSeparator("_Attach_", i.ToString());
                    }
                    catch (Exception exb) { }
                    MailBee.Mime.Attachment someAttachment = mailMsg.Attachments[i];
                    if (someAttachment != null)
                    {
                        // Ordinary file parts are copied directly; a part holding a whole message
                        // takes the else branch and is converted recursively.
                        if (!someAttachment.IsMessageInside)
                        {
                            attachment.AttachmentNo = i;
                            attachment.FileName = someAttachment.Filename;
                            attachment.ContentID = someAttachment.ContentID;
                            attachment.FileSize = someAttachment.Size;

                            // Raw bytes are read only when fill_byte_array is true; otherwise
                            // AsArray is not filled. GetData is outside any inner try, so a
                            // failure here ends the whole conversion with false.
                            if (fill_byte_array )
                                attachment.AsArray = someAttachment.GetData ();

                                // Despite its indentation this line is not governed by the if
                                // above; it runs for every file attachment.
                                attachment.DisplayName = attachment.FileName;

                            attachment.IsEmbeded = false;
                            someAttachment = null;

                            try
                            {
                                // Path.GetExtension keeps the dot, so "report.pdf" gives ".pdf",
                                // and a name without a dot gives an empty string.
                                if (!string.IsNullOrEmpty(attachment.FileName))
                                    attachment.Extension = System.IO.Path.GetExtension(attachment.FileName);
                                else
                                    attachment.Extension = string.Empty;
                            }
                            catch (Exception e)
                            {
                                m_objLogFile.Error(e.Message + ": " + e.StackTrace);
                            }
                            // The cleaned name only shapes the path; FileName and DisplayName keep
                            // the raw header value. Example: "a/b.txt" becomes "a b.txt" and the
                            // path sMailOutPutDir + "\a b.txt"; a null name, or one of only dots
                            // and spaces such as "..", leaves the path as the directory itself.
                            string outputFileName = RemoveInvalidFileNameChars(attachment.FileName);
                            if (string.IsNullOrEmpty(outputFileName) || outputFileName.Trim('.', ' ').Length == 0)
                                attachment.Attachment_Path = sMailOutPutDir;
                            else
                                attachment.Attachment_Path = sMailOutPutDir + "\\" + outputFileName;

                            // The record is listed before the handler sees it, so a handler never
                            // receives an attachment that is missing from the list.
                            attachmentList.Add(attachment);
                            if (eGetAttachment != null)
                                eGetAttachment(attachment);
                            attachment = null;
                        }
                        else
                        {
                            // The name is cleaned by RemoveInvalidCharsFromFileName rather than
                            // the helper used for plain files; if nothing is left, the embedded
                            // subject plus ".eml" is tried, e.g. subject "Q3 plan" gives "Q3
                            // plan.eml", cleaned again. With no subject either, fileName stays
                            // empty.
                            string fileName = someAttachment.Filename;
                            fileName = RemoveInvalidCharsFromFileName(fileName);
                            
                            try
                            {
                               
                                    MailBee.Mime.MailMessage objEncappMsg = someAttachment.GetEncapsulatedMessage();
                                    if (string.IsNullOrEmpty(fileName))
                                    {
                                        if (!string.IsNullOrEmpty(objEncappMsg.Subject))
                                        {
                                            fileName = objEncappMsg.Subject + ".eml";
                                            fileName = RemoveInvalidCharsFromFileName(fileName);
                                        }
                                    }
                                    SysMessagingItems.Mail nestedMail = null;
                                    // The nested call fills its own Mail with its own attachment
                                    // list; if it returns false, this embedded message is left out
                                    // of the list and no handler is raised for it.
                                    if (ConvertMailToItemRecursive(objEncappMsg, out nestedMail, ConcatWithSeparator("_Attach_", i.ToString()), sMailOutPutDir, ref attachmentList, sMailId_emlPath, objMailID, fill_byte_array))
                                    {
                                        // The size is taken again from the encapsulated message
                                        // once the nested conversion has finished.
                                        nestedMail.Size  = objEncappMsg.Size  ;
                                        try
                                        {
                                            // The index-based ID is put on the nested Mail itself,
                                            // because the record built at the top of the loop is
                                            // replaced by the one GetAttachmentInfoFromEmbededMail
                                            // returns.
                                            nestedMail.Attachment_ID = new SysMessagingItems.AttachmentID(); 
 
                                               
                                            nestedMail.Attachment_ID.m_objItemID = objMailID;
                                            nestedMail.Attachment_ID.m_objItemID.m_strGenericID = objMailID.m_strMailID;
                                            nestedMail.Attachment_ID.m_strAttachmentID = ConcatWithSeparator("_Attach_", i.ToString());
                                        }
                                        catch (Exception exb) { }
                                        // EmbededFileName is set before
                                        // GetAttachmentInfoFromEmbededMail is called, so that call
                                        // can read the derived name from the Mail it is given.
                                        nestedMail.EmbededFileName = fileName;
                                        

                                        attachment = GetAttachmentInfoFromEmbededMail(ref nestedMail);
                                        // The emptiness check reads the returned attachment's
                                        // FileName, but the path is joined with the locally
                                        // derived fileName.
                                        if (string.IsNullOrEmpty(attachment.FileName))
                                            attachment.Attachment_Path = sMailOutPutDir;
                                        else
                                            attachment.Attachment_Path = sMailOutPutDir + "\\" +fileName;
                                        // EmbeddedMessage links the wrapper to the converted Mail,
                                        // so the nested tree can be walked from the parent's
                                        // attachment list.
                                        attachment.EmbeddedMessage = nestedMail;
                                        attachmentList.Add(attachment);
                                        if (eGetAttachment != null)
                                            eGetAttachment(attachment);
                                     
                                       
                                    }
                               
                            }
                            catch (Exception  e)
                            {
                                // A failure in one embedded message is logged and the loop moves
                                // on to the next part; the parent conversion still returns true.
                                m_objLogFile.Error(e.Message + ": " + e.StackTrace);
                                continue;
                            }
                        
                        }

                    }
                }//end of for


                // Assigned only after the loop, so handlers raised during it run before this Mail
                // holds its list.
                email.Attachments = attachmentList;
                #endregion
                #endregion
                #endregion
                return true;
            }

            catch (Exception e)
            {
                // Reached by any exception not caught inside the loop, such as a failing GetData
                // or a null Attachments collection; the conversion then returns false.
                m_objLogFile.Error(e.Message + ": " + e.StackTrace);
            }
          
           
            return false;
        }
        #endregion

        #region ConvertMailToItem
        /// <summary>
        /// Same conversion as ConvertMailToItemRecursive, but attachments go straight into
        /// email.Attachments and embedded messages recurse into this method. Because the list is
        /// assigned before the loop, a failure part way leaves email holding the attachments added
        /// so far.
        /// </summary>
        private bool ConvertMailToItem(MailBee.Mime.MailMessage mailMsg,
            out SysMessagingItems.Mail email, string sTempDirPath, string sMailOutPutDir,
            string sMailId_emlPath, SysMessagingItems.MailID objMailID, bool fill_byte_array)
        {

            // Created before the try so the out parameter is assigned even when false is returned.
            email = new SysMessagingItems.Mail();

            try
            {
             
                #region "converting MailMessage object to my mail objet by filling all fileds of mail object"

                #region Email_related_properties

                #region "Filling Email item and attachments"

                #region Email_related_propertiies
                email.Size = mailMsg.Size;
                // One Date feeds creation, sent and last-modification times alike.
                email.CreationTime = mailMsg.Date;
                email.SentOn = mailMsg.Date;
                email.LastModificationTime = mailMsg.Date;

                string emailIdList = string.Empty;
                string email_id = string.Empty;

                #region To_CC_BCC_REPLYTO

                #region TO
                // Addresses are joined with commas, skipping null or empty ones; a null collection
                // leaves the property unassigned.
                emailIdList = email_id = string.Empty;
                if (mailMsg.To != null)
                {
                    for (int i = 0; i < mailMsg.To.Count; i++)
                    {
                        email_id = mailMsg.To[i].Email;
                        if (!string.IsNullOrEmpty(email_id))
                        {
                            emailIdList += email_id;
                            if (i + 1 < mailMsg.To.Count)
                                emailIdList += ",";
                        }
                    }
                    email.To = emailIdList;
                }
                #endregion

                #region CC
                emailIdList = email_id = string.Empty;
                if (mailMsg.Cc != null)
                {
                    for (int i = 0; i < mailMsg.Cc.Count; i++)
                    {
                        email_id = mailMsg.Cc[i].Email;
                        if (!string.IsNullOrEmpty(email_id))
                        {
                            emailIdList += email_id;
                            if (i + 1 < mailMsg.Cc.Count)
                                emailIdList += ",";
                        }
                    }
                    email.CC = emailIdList;
                }
                #endregion

                #region BCC
                emailIdList = email_id = string.Empty;
                if (mailMsg.Bcc != null)
                {
                    for (int i = 0; i < mailMsg.Bcc.Count; i++)
                    {
                        email_id = mailMsg.Bcc[i].Email;
                        if (!string.IsNullOrEmpty(email_id))
                        {
                            emailIdList += email_id;
                            if (i + 1 < mailMsg.Bcc.Count)
                                emailIdList += ",";
                        }
                    }
                    email.BCC = emailIdList;
                }
                #endregion

                #region REPLY_TO
                emailIdList = email_id = string.Empty;
                if (mailMsg.ReplyTo != null)
                {
                    for (int i = 0; i < mailMsg.ReplyTo.Count; i++)
                    {
                        email_id = mailMsg.ReplyTo[i].Email;
                        if (!string.IsNullOrEmpty(email_id))
                        {
                            emailIdList += email_id;
                            if (i + 1 < mailMsg.ReplyTo.Count)
                                emailIdList += ",";
                        }
                    }
                    email.ReplyTo = emailIdList;
                }
                #endregion

                #endregion

                email.Body = mailMsg.BodyPlainText;
                email.HTMLBody = mailMsg.BodyHtmlText;
                #region CODEPAGE
                System.Text.Encoding coding = null;
                // A bad charset is logged and only InternetCodepage is skipped; the rest of the
                // conversion continues.
                if (!string.IsNullOrEmpty(mailMsg.Charset))
                {
                    try
                    {
                        coding = System.Text.Encoding.GetEncoding(mailMsg.Charset);
                        email.InternetCodepage = coding.CodePage;
                    }
                    catch (Exception ex)
                    {
                        coding = null;
                        m_objLogFile.Error(ex.Message + ": " + ex.StackTrace);
                    }
                }
                #endregion

                if (mailMsg.From != null)
                {
                    email.SenderName = mailMsg.From.DisplayName;
                    email.SenderEmailAddress = mailMsg.From.Email;
                }
                email.Subject = mailMsg.Subject;
                email.ReceivedDateTime = mailMsg.DateReceived;
                #endregion
                #endregion

                #region Attachment_related_properties
                SysMessagingItems.Attachment attachment = null;
                // Created up front so handlers and a partial failure both see the list as it
                // grows.
                email.Attachments = new System.Collections.ArrayList();

                for (int i = 0; i < mailMsg.Attachments.Count; i++)
                {
                    try
                    {
                        // Each part gets a new record whose ID combines objMailID with a part
                        // built from "_Attach_" and the index.
                        attachment = new SysMessagingItems.Attachment();
                        attachment.Attachment_ID = new SysMessagingItems.AttachmentID();
                        attachment.Attachment_ID.m_objItemID = objMailID;
                        attachment.Attachment_ID.m_objItemID.m_strGenericID = objMailID.m_strMailID;
                        attachment.Attachment_ID.m_strAttachmentID = ConcatWithSeparator("_Attach_", i.ToString());
                    }
                    catch (Exception exb) { }
                    MailBee.Mime.Attachment someAttachment = mailMsg.Attachments[i];
                    if (someAttachment != null)
                    {
                        if (!someAttachment.IsMessageInside)
                        {
                            // AttachmentNo keeps the MIME index, so a skipped embedded message
                            // leaves a gap in the numbers.
                            attachment.AttachmentNo = i;
                            attachment.FileName = someAttachment.Filename;
                            attachment.ContentID = someAttachment.ContentID;
                            attachment.FileSize = someAttachment.Size;

                            // Bytes are loaded only on request; an exception from GetData is not
                            // caught inside the loop and ends the conversion with false.
                            if (fill_byte_array)
                                attachment.AsArray = someAttachment.GetData();

                            attachment.DisplayName = attachment.FileName;

                            attachment.IsEmbeded = false;
                            someAttachment = null;

                            try
                            {
                                if (!string.IsNullOrEmpty(attachment.FileName))
                                    attachment.Extension = System.IO.Path.GetExtension(attachment.FileName);
                                else
                                    attachment.Extension = string.Empty;
                            }
                            catch (Exception e)
                            {
                                m_objLogFile.Error(e.Message + ": " + e.StackTrace);
                            }
                            // Invalid characters become spaces; a null result or one of only dots
                            // and spaces makes the path just sMailOutPutDir.
                            string outputFileName = RemoveInvalidFileNameChars(attachment.FileName);
                            if (string.IsNullOrEmpty(outputFileName) || outputFileName.Trim('.', ' ').Length == 0)
                                attachment.Attachment_Path = sMailOutPutDir;
                            else
                                attachment.Attachment_Path = sMailOutPutDir + "\\" + outputFileName;

                            // Listed before the handler is raised, matching the order used for
                            // embedded messages.
                            email.Attachments.Add(attachment);
                            if (eGetAttachment != null)
                                eGetAttachment(attachment);
                            attachment = null;
                        }
                        else
                        {
                            // Same naming rule as the recursive version: cleaned header name
                            // first, else the embedded subject plus ".eml".
                            string fileName = someAttachment.Filename;
                            fileName = RemoveInvalidCharsFromFileName(fileName);

                            try
                            {
                                MailBee.Mime.MailMessage objEncappMsg = someAttachment.GetEncapsulatedMessage();
                                if (string.IsNullOrEmpty(fileName))
                                {
                                    if (!string.IsNullOrEmpty(objEncappMsg.Subject))
                                    {
                                        fileName = objEncappMsg.Subject + ".eml";
                                        fileName = RemoveInvalidCharsFromFileName(fileName);
                                    }
                                }
                                SysMessagingItems.Mail nestedMail = null;
                                // On false the embedded message is left out entirely; on true its
                                // own attachments stay inside nestedMail.
                                if (ConvertMailToItem(objEncappMsg, out nestedMail, ConcatWithSeparator("_Attach_", i.ToString()), sMailOutPutDir, sMailId_emlPath, objMailID, fill_byte_array))
                                {
                                    nestedMail.Size = objEncappMsg.Size;
                                    try
                                    {
                                        // The index-based ID goes on the nested Mail, since the
                                        // record from the top of the loop is replaced below.
                                        nestedMail.Attachment_ID = new SysMessagingItems.AttachmentID();
                                        nestedMail.Attachment_ID.m_objItemID = objMailID;
                                        nestedMail.Attachment_ID.m_objItemID.m_strGenericID = objMailID.m_strMailID;
                                        nestedMail.Attachment_ID.m_strAttachmentID = ConcatWithSeparator("_Attach_", i.ToString());
                                    }
                                    catch (Exception exb) { }
                                    nestedMail.EmbededFileName = fileName;

                                    // The path check uses the returned FileName while the path
                                    // itself uses the local fileName.
                                    attachment = GetAttachmentInfoFromEmbededMail(ref nestedMail);
                                    if (string.IsNullOrEmpty(attachment.FileName))
                                        attachment.Attachment_Path = sMailOutPutDir;
                                    else
                                        attachment.Attachment_Path = sMailOutPutDir + "\\" + fileName;
                                    attachment.EmbeddedMessage = nestedMail;
                                    email.Attachments.Add(attachment);
                                    if (eGetAttachment != null)
                                        eGetAttachment(attachment);
                                }
                            }
                            catch (Exception e)
                            {
                                // No continue is needed here because this is the last statement of
                                // the loop body, so the loop moves on just as in the recursive
                                // version.
                                m_objLogFile.Error(e.Message + ": " + e.StackTrace);
                            }
                        }
                    }
                }//end of for
                #endregion

                #endregion
                #endregion
                // True means the header fields are filled and every part was either listed or
                // logged as failed.
                return true;
            }
            catch (Exception e)
            {
                // Logged and turned into false; email keeps whatever fields and attachments were
                // filled before the exception.
                m_objLogFile.Error(e.Message + ": " + e.StackTrace);
            }

         

            return false;
        }
        #endregion

        #region Convert_email_item_to_Msg
        /// <summary>
        /// Forwards to the four-argument overload with 0 as the last argument; p_emailItem is
        /// passed by ref, so that overload may replace the caller's Mail.
        /// </summary>
        public bool convertEmailItemToMsg(ref SysMessagingItems.Mail p_emailItem, string p_msgFilePath, string p_tempFolderPath)
        {
         return    convertEmailItemToMsg(ref p_emailItem, p_msgFilePath, p_tempFolderPath,0);
        }
        #endregion

        #region RemoveInvalidChars
        /// <summary>
        /// Returns null for null or empty input and for any exception, which is logged at Fatal
        /// level; callers treat null as having no usable name. Otherwise each invalid character is
        /// replaced with a space, not removed, so the length is kept: where ':' and '?' are
        /// invalid, "a:b?.txt" becomes "a b .txt".
        /// </summary>
        private string RemoveInvalidFileNameChars(string pass_string)
        {
            try
            {
                // The invalid set comes from the platform, so the same name can be cleaned
                // differently on different operating systems.
                char[] iChars = System.IO.Path.GetInvalidFileNameChars();
                if (string.IsNullOrEmpty(pass_string))
                    return null;
                foreach (char c in iChars)
                {
                    pass_string = pass_string.Replace(c, ' ');
                }
                return pass_string;
            }
            catch (Exception e)
            {
                m_objLogFile.Fatal(e.Message);
                m_objLogFile.Fatal(e.StackTrace);
                return null;
            }
        }
        #endregion
    }//end of class MailManipulator

    #endregion
}
