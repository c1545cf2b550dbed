/*
 * Reads an Outlook .msg file with Aspose.Email's MapiMessage and copies its subject, dates, body,
 * recipients, sender, header fields and attachments into a Mail object.
 * MailHeaderPropertyMapping_MSG loads the file and hands the message to PopulateMailFromMessage.
 * That method fills each group of fields in its own try block, so a failing group is logged and
 * the others still run. Each attachment is written to a GUID-named temp file, measured and then
 * deleted; IsInlineAttachment marks ordinary attachments that are inline content. Attached .msg
 * and .eml files are parsed into nested Mail objects, and .msg ones are read by calling back into
 * MailHeaderPropertyMapping_MSG.
 */
namespace TORTEZA.MessagingHelper
{
    #region Namespaces
    using System;
    using System.Collections;
    using System.IO;

    using Aspose.Email.Mapi;

    using TORTEZA.MailExaminerCommon;

    using Chilkat;
    using SysMessagingItems;
    #endregion
    /// <summary>
    /// Mail Manipulator Module.
    /// </summary>
    public partial class MailManipulator
    {
        /// <summary>
        /// MAPI tag of the attachment content id (unicode).
        /// </summary>
        private const long AttachContentIdTagW = 0x3712001F;

        /// <summary>
        /// MAPI tag of the attachment flags.
        /// </summary>
        private const long AttachFlagsTag = 0x37140003;

        /// <summary>
        /// MAPI tag of the attachment content location (ANSI).
        /// </summary>
        private const long AttachContentLocationTagA = 0x3713001E;

        /// <summary>
        /// MAPI tag of the attachment content location (unicode).
        /// </summary>
        private const long AttachContentLocationTagW = 0x3713001F;

        /// <summary>
        /// MAPI tag of the attachment content disposition (ANSI).
        /// </summary>
        private const long AttachContentDispositionTagA = 0x3716001E;

        /// <summary>
        /// MAPI tag of the attachment content disposition (unicode).
        /// </summary>
        private const long AttachContentDispositionTagW = 0x3716001F;

        /// <summary>
        /// Method to read msg file and convert attributes into Mail Object.
        /// </summary>
        /// <param name="Path">FilePath</param>
        /// <param name="p_strFolderPath">Folder name</param>
        /// <param name="p_strTempPath"></param>
        /// <param name="p_oAttachmentFilter"></param>
        /// <param name="pMail">Mail object to fill</param>
        /// <returns>
        /// True if Header Mapping of MSG file is done successfully, false otherwise
        /// </returns>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public bool MailHeaderPropertyMapping_MSG(
            string Path, 
            string p_strFolderPath, 
            string p_strTempPath, 
            AttachFilterOptions p_oAttachmentFilter, 
            ref Mail pMail)
        {
            bool returnValue = false;
            // Stays null if the long-path copy or load fails, and the null message is still passed
            // on to PopulateMailFromMessage.
            var oMessage = default(MapiMessage);
            try
            {
                // Paths longer than 259 characters are not loaded directly. The file is copied to
                // the temp folder under a GUID name and loaded from that copy, so the path that is
                // opened stays short. The copy is deleted once it is loaded.
                if (Path.Length > 259)
                {
                    //Copy the msg to a short temporary file path and load it from there.
                    try
                    {
                        // Trailing backslashes are trimmed before one is added, so "C:\Temp\" and
                        // "C:\Temp" both give "C:\Temp\<guid>.msg".
                        string strGuidFilePath = p_strTempPath.TrimEnd(new[] { '\\' }) + @"\" + Guid.NewGuid() + ".msg";
                        File.Copy(Path, strGuidFilePath);

                        oMessage = MapiMessage.FromFile(strGuidFilePath);
                        File.Delete(strGuidFilePath);
                    }
                    catch (Exception ex)
                    {
                        // The error is only logged, so oMessage stays null and the method goes on
                        // to return false.
                        this.m_objLogFile.Error(ex.Message + ":" + ex.StackTrace);
                    }
                }
                else
                {
                    oMessage = MapiMessage.FromFile(Path);
                }

                // PopulateMailFromMessage catches and logs its own errors. So once it returns,
                // this method reports true, unless no message could be loaded.
                this.PopulateMailFromMessage(oMessage, p_strFolderPath, p_strTempPath, p_oAttachmentFilter, ref pMail);
                // Disposed only after PopulateMailFromMessage returns, because attachment data and
                // properties are read from the open message during that call.
                if (oMessage != null)
                    oMessage.Dispose();

                returnValue = oMessage != null;
            }
            catch (Exception ex)
            {
                this.m_objLogFile.Error(ex.Message + ":" + ex.StackTrace);
            }

            return returnValue;
        }

        /// <summary>
        /// Fills pMail from an already loaded message. A null pMail is replaced by a new Mail that
        /// reaches the caller through ref; an existing one is filled in place, and fields this
        /// method does not set keep their earlier values. Any exception that escapes the inner
        /// blocks is logged under "Message Info" and the method returns normally, leaving pMail
        /// partly filled.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private void PopulateMailFromMessage(
            MapiMessage oMessage,
            string p_strFolderPath,
            string p_strTempPath,
            AttachFilterOptions p_oAttachmentFilter,
            ref Mail pMail)
        {
            // One variable is reused: each pass of the attachment loop gives it a new Attachment.
            var objAttachment = default(Attachment);

            try
            {
                //Mail
                if (pMail == null)
                {
                    pMail = new Mail();
                }

                // Folder
                pMail.m_strFolderPath = p_strFolderPath;

                //Subject,Topic
                try
                {
                    pMail.Subject = oMessage.Subject;
                    pMail.ConversationTopic = oMessage.ConversationTopic;
                }
                catch (Exception ex)
                {
                    this.m_objLogFile.Error("Subject,Topic :" + ex.Message + ":" + ex.StackTrace);
                }

                //Date
                try
                {
                    // Both timestamps are turned into local time before they are stored.
                    pMail.SentOn = oMessage.ClientSubmitTime.ToLocalTime();
                    pMail.ReceivedDateTime = oMessage.DeliveryTime.ToLocalTime();

                    // A year of 1 is treated as a missing value, and the other timestamp is used
                    // in its place.
                    if (pMail.ReceivedDateTime.Year == 1)
                    {
                        //As per microsoft documentation Deliverytime can be as below, and Client time can be Sent time. so swapping value.
                        //https://msdn.microsoft.com/en-us/library/microsoft.exchange.webservices.data.emailmessageschema.deliverytime(v=exchg.10).aspx	
                        pMail.ReceivedDateTime = oMessage.ClientSubmitTime.ToLocalTime();
                    }

                    // This check reads oMessage.DeliveryTime, not the ReceivedDateTime set above,
                    // so when both source times are missing both fields stay at year 1.
                    if (pMail.SentOn.Year == 1)
                    {
                        //As per microsoft documentation Deliverytime can be as below, and Client time can be Sent time. so swapping value.
                        //https://msdn.microsoft.com/en-us/library/microsoft.exchange.webservices.data.emailmessageschema.deliverytime(v=exchg.10).aspx	
                        pMail.SentOn = oMessage.DeliveryTime.ToLocalTime();
                    }
                }
                catch (Exception ex)
                {
                    this.m_objLogFile.Error("Date :" + ex.Message + ":" + ex.StackTrace);
                }

                //Message
                try
                {
                    // Stores the enum's underlying number. Only the body property that matches
                    // that type is set below; the other two are left as they were on pMail.
                    pMail.BodyFormat = Convert.ToInt32(oMessage.BodyType);
                    if (oMessage.BodyType == BodyContentType.PlainText)
                    {
                        pMail.Body = oMessage.Body;
                    }

                    if (oMessage.BodyType == BodyContentType.Html)
                    {
                        pMail.HTMLBody = oMessage.BodyHtml;
                    }

                    if (oMessage.BodyType == BodyContentType.Rtf)
                    {
                        pMail.RTFBody = oMessage.BodyRtf;
                    }
                }
                catch (Exception ex)
                {
                    this.m_objLogFile.Error("Message :" + ex.Message + ":" + ex.StackTrace);
                }

                //Recipients
                try
                {
                    pMail.To = oMessage.DisplayTo;
                    pMail.CC = oMessage.DisplayCc;
                    pMail.BCC = oMessage.DisplayBcc;
                }
                catch (Exception ex)
                {
                    this.m_objLogFile.Error("Recipients :" + ex.Message + ":" + ex.StackTrace);
                }

                //Sender
                try
                {
                    pMail.SenderEmailAddress = oMessage.SenderEmailAddress;
                    pMail.SenderName = oMessage.SenderName;
                    pMail.SenderEmailType = oMessage.SenderAddressType;
                }
                catch (Exception ex)
                {
                    this.m_objLogFile.Error("Sender :" + ex.Message + ":" + ex.StackTrace);
                }

                // Attach
                pMail.AttachmentCount = oMessage.Attachments.Count;

                if (oMessage.Attachments != null)
                {
                    int nIndex = 0;
                    // Replaces any list already on pMail, so a reused Mail holds only this
                    // message's attachments.
                    pMail.Attachments = new ArrayList();
                    // nIndex goes up only after an attachment has been added. IDs therefore match
                    // list positions: if the second of three attachments throws, the other two get
                    // the IDs "0" and "1".
                    foreach (MapiAttachment oattach in oMessage.Attachments)
                    {
                        try
                        {
                            objAttachment = new Attachment();
                            //Attachment Name
                            try
                            {
                                // The long file name is used first and the short name only when
                                // the long one is empty; if both are empty, FileName keeps its
                                // default.
                                if (!string.IsNullOrEmpty(oattach.LongFileName))
                                {
                                    objAttachment.FileName = oattach.LongFileName;
                                }
                                else if (!string.IsNullOrEmpty(oattach.FileName))
                                {
                                    objAttachment.FileName = oattach.FileName;
                                }

                                if (!string.IsNullOrEmpty(oattach.DisplayName)) objAttachment.DisplayName = oattach.DisplayName;
                            }
                            catch (Exception ex)
                            {
                                this.m_objLogFile.Error("File Name :" + ex.Message + ":" + ex.StackTrace);
                            }

                            //Attachment Extension
                            try
                            {
                                // The extension reported by the attachment wins. Only when it is
                                // empty is the extension taken from the chosen file name, for
                                // example ".msg" from "report.msg".
                                if (string.IsNullOrEmpty(oattach.Extension))
                                {
                                    if (!string.IsNullOrEmpty(objAttachment.FileName))
                                    {
                                        objAttachment.Extension = Path.GetExtension(objAttachment.FileName);
                                    }
                                }
                                else objAttachment.Extension = oattach.Extension;
                            }
                            catch (Exception ex)
                            {
                                this.m_objLogFile.Error("File Extension:" + ex.Message + ":" + ex.StackTrace);
                            }

                            // The match ignores case, so ".MSG" and ".Eml" also take the
                            // embedded-message path.
                            if (!string.IsNullOrEmpty(objAttachment.Extension)
                                && (objAttachment.Extension.ToLower().Equals(".eml")
                                    || objAttachment.Extension.ToLower().Equals(".msg")))
                            {
                                //Embedded Object
                                try
                                {
                                    objAttachment.Hidden = true;
                                    objAttachment.IsEmbeded = true;
                                    objAttachment.FileNameLong = oattach.LongFileName;
                                    objAttachment.Attachment_ID = new AttachmentID(
                                        pMail.m_objMailID.m_objFolderID.m_objMailboxId.m_strReaderID,
                                        pMail.m_objMailID.m_objFolderID.m_objMailboxId.m_strMailboxID,
                                        pMail.m_objMailID.m_objFolderID.m_strFolderID,
                                        pMail.m_objMailID.m_strMailID,
                                        nIndex.ToString());
                                    // The temp name takes its extension from oattach.Extension
                                    // only, not from the one worked out from the file name above.
                                    objAttachment.Attachment_Path = BuildAttachmentPath(
                                        p_strTempPath,
                                        oattach.Extension);

                                    oattach.Save(objAttachment.Attachment_Path);
                                    // The file length is cast from long to int.
                                    objAttachment.FileSize = (int)new FileInfo(objAttachment.Attachment_Path).Length;

                                    // With ExcludeAll set, the embedded file is still saved and
                                    // measured, but it is not parsed and EmbeddedMessage is left
                                    // null.
                                    if (p_oAttachmentFilter != null && p_oAttachmentFilter.ExcludeAll)
                                        objAttachment.EmbeddedMessage = null;
                                    else
                                    {

                                        if (objAttachment.Extension.ToLower().Equals(".eml"))
                                        {
                                            var objEmbeddedEML = new Email();
                                            var mailItem = new Mail();
                                            // The saved .eml file is loaded with Chilkat's Email
                                            // before it is converted, so this step must run before
                                            // the temp file is deleted further down.
                                            objEmbeddedEML.LoadEml(objAttachment.Attachment_Path);
                                            this.TryConvertEmail(
                                                objEmbeddedEML,
                                                out mailItem,
                                                null,
                                                p_strFolderPath,
                                                p_strTempPath);
                                            // The ID is set after TryConvertEmail, because that
                                            // method's out parameter replaces the Mail created
                                            // above. It reuses the parent's reader, mailbox and
                                            // folder IDs with a fresh GUID as the mail ID.
                                            mailItem.m_objMailID = new MailID(
                                                pMail.m_objMailID.m_objFolderID.m_objMailboxId.m_strReaderID,
                                                pMail.m_objMailID.m_objFolderID.m_objMailboxId.m_strMailboxID,
                                                pMail.m_objMailID.m_objFolderID.m_strFolderID,
                                                Guid.NewGuid().ToString());
                                            objAttachment.EmbeddedMessage = mailItem;
                                            objEmbeddedEML.Dispose();
                                            objEmbeddedEML = null;
                                            mailItem = null;
                                        }
                                        else if (objAttachment.Extension.ToLower().Equals(".msg"))
                                        {
                                            Mail objEmbeddedMSG = null;
                                            try
                                            {
                                                objEmbeddedMSG = new Mail();
                                                // The ID is set before the recursive call, because
                                                // the nested PopulateMailFromMessage builds its own
                                                // attachment IDs from this Mail's IDs.
                                                objEmbeddedMSG.m_objMailID = new MailID(
                                                    pMail.m_objMailID.m_objFolderID.m_objMailboxId.m_strReaderID,
                                                    pMail.m_objMailID.m_objFolderID.m_objMailboxId.m_strMailboxID,
                                                    pMail.m_objMailID.m_objFolderID.m_strFolderID,
                                                    Guid.NewGuid().ToString());
                                                // Recursion handles messages nested at any depth,
                                                // and each level deletes its own temp files. The
                                                // returned bool is ignored, so EmbeddedMessage is
                                                // set even when loading fails.
                                                this.MailHeaderPropertyMapping_MSG(
                                                    objAttachment.Attachment_Path,
                                                    p_strFolderPath,
                                                    p_strTempPath, p_oAttachmentFilter,
                                                    ref objEmbeddedMSG);
                                                objAttachment.EmbeddedMessage = objEmbeddedMSG;
                                            }
                                            catch (Exception ex)
                                            {
                                                this.m_objLogFile.Error(
                                                    "Embedd OBJ :" + ex.Message + ":" + ex.StackTrace);
                                            }
                                        }
                                    }
                                }
                                catch (Exception ex)
                                {
                                    this.m_objLogFile.Error(
                                        "Embedded Object :" + ex.Message + ":" + ex.StackTrace);
                                }
                            }
                            else
                            {
                                // Ordinary attachments keep their bytes in memory, so the temp
                                // file deleted after the list is updated is not needed to read
                                // their content later.
                                objAttachment.AsArray = oattach.BinaryData;
                                objAttachment.FileNameLong = oattach.LongFileName;
                                objAttachment.Attachment_ID = new AttachmentID(
                                    pMail.m_objMailID.m_objFolderID.m_objMailboxId.m_strReaderID,
                                    pMail.m_objMailID.m_objFolderID.m_objMailboxId.m_strMailboxID,
                                    pMail.m_objMailID.m_objFolderID.m_strFolderID,
                                    pMail.m_objMailID.m_strMailID,
                                    nIndex.ToString());
                                objAttachment.Attachment_Path = BuildAttachmentPath(
                                    p_strTempPath,
                                    oattach.Extension);

                                oattach.Save(objAttachment.Attachment_Path);
                                // Inline attachments are hidden and record their content id, read
                                // from the Unicode content-id tag. A body type that
                                // IsInlineAttachment does not handle makes it throw, and the
                                // per-attachment catch then logs the attachment and leaves it out
                                // of the list.
                                if (this.IsInlineAttachment(oattach, oMessage.BodyType))
                                {
                                    objAttachment.Hidden = true;
                                    objAttachment.ContentID =
                                        oattach.GetPropertyString(AttachContentIdTagW);
                                }

                                objAttachment.FileSize =
                                        (int)new FileInfo(objAttachment.Attachment_Path).Length;
                            }

                            pMail.Attachments.Add(objAttachment);
                            nIndex++;
                            // The temp file is removed once the attachment is recorded, whichever
                            // branch saved it. A failure inside the embedded-object block is
                            // caught there, so this step still runs.
                            if (File.Exists(objAttachment.Attachment_Path))
                                File.Delete(objAttachment.Attachment_Path);
                        }
                        catch (Exception ex)
                        {
                            this.m_objLogFile.Error("Loop :" + ex.Message + ":" + ex.StackTrace);
                        }
                    }
                }

                try
                {
                    pMail.InternetMessageID = oMessage.InternetMessageId;
                    // The class is set to IPM_NOTE for every message, whatever class the .msg file
                    // itself carries.
                    pMail.m_objIPMClassType = IPMClassType.IPM_NOTE;
                    pMail.TransportMessageHeader = oMessage.TransportMessageHeaders;
                    if (string.IsNullOrEmpty(pMail.InternetMessageID))
                    {
                        // Falls back to the parsed Message-ID header. Convert.ToString gives an
                        // empty string when that header is absent.
                        pMail.InternetMessageID = Convert.ToString(oMessage.Headers["Message-ID"]);
                    }
                }
                catch (Exception ex)
                {
                    this.m_objLogFile.Error( 
                        "Internet Message ID\\Message class\\Transport Message Headers :" + ex.Message + ":" + ex.StackTrace);
                }
            }
            catch (Exception ex)
            {
                this.m_objLogFile.Error("Message Info :" + ex.Message + ":" + ex.StackTrace);
            }
        }

        /// <summary>
        /// Builds a unique file path in the temp folder, keeping the extension when it is a plain file name part.
        /// </summary>
        private static string BuildAttachmentPath(string tempPath, string extension)
        {
            string fileName = Guid.NewGuid().ToString();
            if (!string.IsNullOrEmpty(extension)
                && extension.IndexOfAny(Path.GetInvalidFileNameChars()) < 0)
            {
                fileName += extension;
            }

            return Path.Combine(tempPath, fileName);
        }

        /// <summary>
        /// Decides whether an attachment is inline content, based on the message body type.
        /// Plain-text messages never have inline attachments. HTML messages check the attachment
        /// flags, content id, content location and content disposition. RTF messages check only the
        /// attach method. Any other body type throws.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private bool IsInlineAttachment(MapiAttachment attachment, BodyContentType bodyType)
        {
            long? attachFlags;
            long? attachMethod;

            switch (bodyType)
            {
                case BodyContentType.PlainText:
                    return false;

                case BodyContentType.Html:
                    // When the flags property exists, the disposition tag is read only if neither
                    // tested flag bit is set.
                    if (attachment.Properties.ContainsKey(AttachFlagsTag))
                    {
                        attachFlags = attachment.GetPropertyLong(AttachFlagsTag);

                        // Example: flags 5 passes both bit tests, while flags 2 passes neither and
                        // falls through to the disposition check. If a bit is set but the
                        // attachment has no content id and no content location, the method returns
                        // false without reading the disposition.
                        if (attachFlags != null && ((attachFlags & 4L) == 4L || (attachFlags & 1L) == 1L))
                        {
                            // Either the ANSI or the Unicode content-id property is enough; only
                            // its presence is checked, not its value.
                            if (attachment.Properties.ContainsKey(MapiPropertyTag.PR_ATTACH_CONTENT_ID)
                                || attachment.Properties.ContainsKey(MapiPropertyTag.PR_ATTACH_CONTENT_ID_W))
                            {
                                return true;
                            }

                            if (attachment.Properties.ContainsKey(AttachContentLocationTagA)
                                || attachment.Properties.ContainsKey(AttachContentLocationTagW))
                            {
                                return true;
                            }
                        }
                        else if ((attachment.Properties.ContainsKey(AttachContentDispositionTagW)
                                  && attachment.GetPropertyString(AttachContentDispositionTagW) == "inline")
                                 || (attachment.Properties.ContainsKey(AttachContentDispositionTagA)
                                     && attachment.GetPropertyString(AttachContentDispositionTagA) == "inline"))
                        {
                            return true;
                        }
                    }
                    else if ((attachment.Properties.ContainsKey(AttachContentDispositionTagW)
                              && attachment.GetPropertyString(AttachContentDispositionTagW) == "inline")
                             || (attachment.Properties.ContainsKey(AttachContentDispositionTagA)
                                 && attachment.GetPropertyString(AttachContentDispositionTagA) == "inline"))
                    {
                        return true;
                    }

                    return false;

                case BodyContentType.Rtf:
                    if (attachment.Properties.ContainsKey(MapiPropertyTag.PR_ATTACH_METHOD))
                    {
                        attachMethod = attachment.GetPropertyLong(MapiPropertyTag.PR_ATTACH_METHOD);

                        // An attach method of 6 counts as inline; any other value, or a missing
                        // value, gives false.
                        return attachMethod != null && attachMethod == 6L;
                    }

                    return false;

                default:
                    // The exception reaches the caller's per-attachment catch, and that attachment
                    // is left out of the list.
                    throw new ArgumentOutOfRangeException();
            }
        }
    }
}
