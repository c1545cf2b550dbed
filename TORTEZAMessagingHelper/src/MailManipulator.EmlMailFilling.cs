/*
 * Turns a parsed MailBee MailMessage into the shared m_objMail item that this partial class fills.
 * FillMailObject copies the dates, headers, recipients, bodies, code page, sender, subject and
 * importance, then walks the attachments. Plain attachments get their bytes through a temporary
 * file. Encapsulated messages are converted through ConvertMailToItem and wrapped by
 * GetAttachmentInfoFromEmbededMail. IsReadAttachMentData applies the attachment filter to decide
 * whether data is read, getCharSet pulls a charset name out of HTML or raw EML text when the
 * declared one is unknown, and ParseSentDateFromHeader recovers a date from the raw header when
 * MailBee gives none.
 */
namespace TORTEZA.MessagingHelper
{
    using System;
    using System.Collections;
    using System.IO;
    using System.Text;
    using TORTEZA.SysMessagingItems;
    using log4net;
    using MailBee.Mime;
    using TORTEZA.MailExaminerCommon;
    
    /// <summary>
    /// This class manipulates all mail object stuff
    /// </summary>
    public partial class MailManipulator
    {
        /// <summary>
        /// Get read attachment data value from the attachment filter option
        /// This function checks wheter we should read data of the attachment or not
        /// </summary>
        /// <param name="p_sExtension">Extension of the attachment</param>
        /// <param name="p_bReadData">Evaluated value to read the attachment data. reference type, returns the evaluated value</param>
        /// <param name="p_oAttachFilter">attachment filter object</param>
        public void IsReadAttachMentData(string p_sExtension, ref bool p_bReadData, AttachFilterOptions p_oAttachFilter)
        {
            // Rules: a null filter gives true, and neither exclusion flag gives true. ExcludeAll
            // alone gives false. ExcludeSpecific, with or without ExcludeAll, gives true only for
            // a non-empty extension absent from ExtToExclude, compared case-insensitively. For
            // example, with the list ".exe;.bat", ".EXE" gives false and ".pdf" gives true.
            try
            {
                // Reset first, so an exception below, such as a null ExtToExclude, leaves the
                // answer false rather than the caller's old value.
                p_bReadData = false;
                if (p_oAttachFilter != null)
                {
                    if ((!p_oAttachFilter.ExcludeAll) && (!p_oAttachFilter.ExcludeSpecific))
                        p_bReadData = true;

                    // This is a plain substring test on the list text, and a null or empty
                    // extension never passes it.
                    if (p_oAttachFilter.ExcludeSpecific)
                        if (!string.IsNullOrEmpty(p_sExtension) && !p_oAttachFilter.ExtToExclude.ToLower().Contains(p_sExtension.ToLower()))
                            p_bReadData = true;
                }
                else
                    p_bReadData = true;
            }
            catch (Exception p_oEx)
            {

            }
        }

        /// <summary>
        /// This functions is used to extract mail information and store into Mail Class
        /// </summary>
        /// <remarks>This function handles various attributes.</remarks>
        /// 
        private void FillMailObject(string p_strFolderPath, string p_strAttachmentPath, AttachFilterOptions p_oAttachFilter, MailMessage p_oMailMessage)
        {
            // These two buffers are reused for each address group, but only the ReplyTo loop
            // builds a value in them.
            string l_sTmpAddress = string.Empty;
            string l_sEmailAddress = string.Empty;
            Encoding l_oCodePage = null;

            // Any exception not caught by an inner block is logged at the end, leaving m_objMail
            // partly filled.
            try
            {
                // Import folder path
                m_objMail.m_strFolderPath = p_strFolderPath;

                // Import size value
                m_objMail.Size = p_oMailMessage.Size;

                // Import date value

                if (p_oMailMessage.Date == DateTime.MinValue)
                {
                    // With no Date header value, the sent date falls back to DateSent, then
                    // DateReceived, then a parse of the raw header text.
                    if (p_oMailMessage.DateSent != DateTime.MinValue)
                        m_objMail.SentOn = p_oMailMessage.DateSent;
                    else if (p_oMailMessage.DateReceived != DateTime.MinValue)
                    {
                        m_objMail.SentOn = p_oMailMessage.DateReceived;
                    }
                    // ParseSentDateFromHeader returns DateTime.MinValue when it cannot parse, so
                    // the item can end up with MinValue dates.
                    if (m_objMail.SentOn == DateTime.MinValue)
                        m_objMail.SentOn = ParseSentDateFromHeader(p_oMailMessage);
                    // All four timestamps take the same value, because an EML file carries no
                    // separate creation, modification or receipt time here.
                    m_objMail.CreationTime = m_objMail.SentOn;
                    m_objMail.LastModificationTime = m_objMail.SentOn;
                    m_objMail.ReceivedDateTime = m_objMail.SentOn;
                }
                else
                {
                    m_objMail.CreationTime = p_oMailMessage.Date;
                    m_objMail.SentOn = p_oMailMessage.Date;
                    m_objMail.LastModificationTime = p_oMailMessage.Date;
                    m_objMail.ReceivedDateTime = p_oMailMessage.Date;
                }

                if (p_oMailMessage.RawHeader != null)
                    m_objMail.TransportMessageHeader = p_oMailMessage.RawHeader;
                if (p_oMailMessage.MessageID != null)
                    m_objMail.InternetMessageID = p_oMailMessage.MessageID;
                //############################ RECEPIENTS START ###################################
                l_sTmpAddress = l_sEmailAddress = string.Empty;
                // MailBee's ToString of the address collection is stored as is, with no
                // rebuilding.
                if (p_oMailMessage.To != null)
                {
                    m_objMail.To = p_oMailMessage.To.ToString();
                }

                l_sTmpAddress = l_sEmailAddress = string.Empty;
                if (p_oMailMessage.Cc != null)
                {
                    m_objMail.CC = p_oMailMessage.Cc.ToString();
                }

                l_sTmpAddress = l_sEmailAddress = string.Empty;
                if (p_oMailMessage.Bcc != null)
                {
                    // When the Bcc collection renders empty and holds no entries, the value of the
                    // header with that name is used instead.
                    if (!string.IsNullOrEmpty(p_oMailMessage.Bcc.ToString()))
                        m_objMail.BCC = p_oMailMessage.Bcc.ToString();
                    else if (p_oMailMessage.Bcc.Count == 0)
                        m_objMail.BCC = p_oMailMessage.Headers["BedZ-Invso"];
                }

                //############################ RECEPIENTS END   ###################################

                l_sTmpAddress = l_sEmailAddress = string.Empty;
                if (p_oMailMessage.ReplyTo != null)
                {
                    // Non-empty addresses are joined with newlines. For example, a@x and b@y
                    // become "a@x" NewLine "b@y", and entries without an email are skipped.
                    for (int l_iIndex = 0; l_iIndex < p_oMailMessage.ReplyTo.Count; l_iIndex++)
                    {
                        l_sTmpAddress = p_oMailMessage.ReplyTo[l_iIndex].Email;
                        if (!string.IsNullOrEmpty(l_sTmpAddress))
                        {
                            l_sEmailAddress += l_sTmpAddress;
                            if (l_iIndex + 1 < p_oMailMessage.ReplyTo.Count)
                                l_sEmailAddress += Environment.NewLine;
                        }
                    }
                    m_objMail.ReplyTo = l_sEmailAddress;
                }

                m_objMail.Body = p_oMailMessage.BodyPlainText;
                m_objMail.HTMLBody = p_oMailMessage.BodyHtmlText;
                // With neither a plain nor an HTML body, the text body parts are scanned and the
                // last non-empty one wins.
                if (string.IsNullOrEmpty(m_objMail.Body) && string.IsNullOrEmpty(m_objMail.HTMLBody))
                {
                    foreach (TextBodyPart body in p_oMailMessage.BodyParts)
                        if (!string.IsNullOrEmpty(body.Text))
                            m_objMail.Body = body.Text;
                }

                //If charset found then try to set code page value in Mail object.
                if (!string.IsNullOrEmpty(p_oMailMessage.Charset))
                {
                    try
                    {
                        // Encoding.GetEncoding throws for a name it does not know, which sends
                        // control to the fallback below.
                        l_oCodePage = Encoding.GetEncoding(p_oMailMessage.Charset);
                        m_objMail.InternetCodepage = l_oCodePage.CodePage;
                    }
                    catch (Exception p_oEx)
                    {
                        l_oCodePage = null;
                        try
                        {
                            // An unknown charset name makes GetEncoding throw, so the charset is
                            // taken from a meta tag in the HTML body, or from the EML file text
                            // when the body has none (getCharSet then gives "us-ascii").
                            string l_sHTMLBody = getCharSet(m_objMail.HTMLBody);
                            if ((string.IsNullOrEmpty(l_sHTMLBody) || l_sHTMLBody == "us-ascii") && File.Exists(m_objMail.m_strEMLFilePath))
                            {
                                string l_sEMLFileHTMLData = File.ReadAllText(m_objMail.m_strEMLFilePath);
                                l_sHTMLBody = getCharSet(l_sEMLFileHTMLData);
                                // The name found in the raw file text is stripped of characters
                                // invalid in file names before the encoding lookup.
                                l_sHTMLBody = RemoveInvalidFileNameChars(l_sHTMLBody);
                            }
                            // getCharSet returns "us-ascii" for input without a charset, so this
                            // lookup always has a name to try.
                            l_oCodePage = Encoding.GetEncoding(l_sHTMLBody);
                            if (l_oCodePage != null)
                            {
                                m_objMail.InternetCodepage = l_oCodePage.CodePage;
                            }
                        }
                        catch (Exception ex)
                        {
                            // The code page is then left unset, but filling continues.
                            m_objLogFile.Error(ex.Message + " >> " + ex.StackTrace);
                        }
                    }
                }

                // A sender address without "@" is blanked, so SenderEmailAddress holds either an
                // address-like value or an empty string.
                if (!p_oMailMessage.From.Email.Contains("@"))
                    p_oMailMessage.From.Email = "";

                if (p_oMailMessage.From != null)
                {
                    m_objMail.SenderName = p_oMailMessage.From.DisplayName;
                    m_objMail.SenderEmailAddress = p_oMailMessage.From.Email;
                }

                m_objMail.Subject = p_oMailMessage.Subject;
                // Importance flag, Low Normal or High
                try
                {
                    // X-Priority matches only the two exact strings below. Any other non-empty
                    // value, such as "3" or a bare "1", maps to Normal.
                    if (p_oMailMessage.Headers != null && !string.IsNullOrEmpty(p_oMailMessage.Headers["X-Priority"]))
                    {
                        switch (p_oMailMessage.Headers["X-Priority"])
                        {
                            case "5 (Lowest)":
                                m_objMail.Importance = EImportance.Low;
                                break;
                            case "1 (Highest)":
                                m_objMail.Importance = EImportance.High;
                                break;
                            default:
                                m_objMail.Importance = EImportance.Normal;
                                break;
                        }
                    }
                    else
                    {
                        // Used only when X-Priority is missing or empty. If neither header is
                        // present, Importance keeps whatever value it already had.
                        if (!string.IsNullOrEmpty(p_oMailMessage.Headers["Priority"]))
                        {
                            // Lower-casing and removing semicolons lets "High;" and "HIGH" both
                            // match "high".
                            switch (p_oMailMessage.Headers["Priority"].ToLower().Replace(";", ""))
                            {
                                case "high":
                                case "urgent":
                                case "emergency":
                                case "immediate":
                                    m_objMail.Importance = EImportance.High;
                                    break;
                                case "very high":
                                case "very-high":
                                    m_objMail.Importance = EImportance.High;
                                    break;
                                case "medium":
                                    m_objMail.Importance = EImportance.Normal;
                                    break;
                                case "normal":
                                    m_objMail.Importance = EImportance.Normal;
                                    break;
                                case "very low":
                                case "very-low":
                                    m_objMail.Importance = EImportance.Low;
                                    break;
                                case "low":
                                case "non-urgent":
                                    m_objMail.Importance = EImportance.Low;
                                    break;
                                case "none":
                                    m_objMail.Importance = EImportance.Low;
                                    break;
                                default:
                                    m_objMail.Importance = EImportance.Normal;
                                    break;
                            }
                        }
                    }
                }
                catch (Exception p_oEx)
                {
                }

                //Set name to show which program was involved into sending the message.
                try
                {
                    // A missing header or an exception leaves XMailer as it was, and filling goes
                    // on.
                    m_objMail.XMailer = p_oMailMessage.Headers["X-Mailer"];
                }
                catch (Exception p_oEx)
                {
                }

                TORTEZA.SysMessagingItems.Attachment l_oAttachment = null;
                ArrayList l_oAttachmentArr = new ArrayList();
                String l_sDestinationPath = "";
                // Starts as the filter's answer for a null extension. Under ExcludeSpecific that
                // is false until each attachment re-evaluates it, and otherwise it holds for every
                // attachment.
                bool l_bFlag = false;

                //Check for file extention, if user has to read any particular file type.
                IsReadAttachMentData(null, ref l_bFlag, p_oAttachFilter);

                // Attachments are handled in index order, and that index is reused as AttachmentNo
                // and in each "attachment_" ID.
                for (int l_iAttachIndex = 0; l_iAttachIndex < p_oMailMessage.Attachments.Count; l_iAttachIndex++)
                {
                    try
                    {
                        // This ID setup is wrapped in its own try block, so a failure still lets
                        // the attachment be processed with whatever was set.
                        l_oAttachment = new TORTEZA.SysMessagingItems.Attachment();
                        //--------------------------------For Hashing
                        l_oAttachment.Attachment_ID = new AttachmentID();
                        // The attachment ID is tied to the parent mail's ID, with the generic ID
                        // copied from the mail ID string.
                        l_oAttachment.Attachment_ID.m_objItemID = m_objMail.m_objMailID;
                        l_oAttachment.Attachment_ID.m_objItemID.m_strGenericID = m_objMail.m_objMailID.m_strMailID;
                        // The ID string is built by ConcatWithSeparator from "attachment_" and the
                        // zero-based index.
                        l_oAttachment.Attachment_ID.m_strAttachmentID = ConcatWithSeparator("attachment_", l_iAttachIndex.ToString());
                        //--------------------------------
                    }
                    catch (Exception p_oEx)
                    {
                    }

                    MailBee.Mime.Attachment l_oMailAttachment = p_oMailMessage.Attachments[l_iAttachIndex];
                    if (l_oMailAttachment != null)
                    {
                        //Check attachment is Embeded Message or not.                  
                        if (!l_oMailAttachment.IsMessageInside)
                        {
                            l_oAttachment.AttachmentNo = l_iAttachIndex;
                            l_oAttachment.FileName = l_oMailAttachment.Filename;
                            l_oAttachment.ContentID = l_oMailAttachment.ContentID;
                            l_oAttachment.FileSize = l_oMailAttachment.Size;

                            l_oAttachment.DisplayName = l_oAttachment.FileName;
                            l_oAttachment.IsEmbeded = false;
                            // Inline parts, such as images referenced from the HTML body, are
                            // marked hidden but are still listed and read.
                            if(l_oMailAttachment.IsInline)
                            {
                                l_oAttachment.Hidden = true;
                            }
                            try
                            {
                                // to check whether filename contain any extension or not
                                if (!string.IsNullOrEmpty(l_oAttachment.FileName))
                                    l_oAttachment.Extension = Path.GetExtension(l_oAttachment.FileName);
                                else
                                    l_oAttachment.Extension = string.Empty;
                            }
                            catch (Exception p_oEx)
                            {
                                m_objLogFile.Error(p_oEx.Message + " >> " + p_oEx.StackTrace);
                            }

                            // Under ExcludeSpecific each attachment's own extension decides
                            // whether its data is read.
                            if (p_oAttachFilter != null && p_oAttachFilter.ExcludeSpecific)
                                IsReadAttachMentData(l_oAttachment.Extension, ref l_bFlag, p_oAttachFilter);

                            // Data is read only for attachments with a file name. Unnamed ones get
                            // metadata but no bytes.
                            if (l_bFlag)
                            {
                                if (!string.IsNullOrEmpty(l_oMailAttachment.Filename))
                                {
                                    // A GUID file name under the attachment folder keeps
                                    // concurrent saves from colliding. The file is read back into
                                    // AsArray and deleted, and a failed delete is ignored.
                                    l_sDestinationPath = p_strAttachmentPath.TrimEnd('\\') + "\\" + Guid.NewGuid().ToString();
                                    l_oMailAttachment.Save(l_sDestinationPath, false);
                                    l_oAttachment.AsArray = File.ReadAllBytes(l_sDestinationPath);
                                    try
                                    {
                                        File.Delete(l_sDestinationPath);
                                    }
                                    catch (Exception p_oEx)
                                    {
                                    }
                                }
                            }

                            // For example, an empty folder path with "a.pdf" gives "\a.pdf", which
                            // the trim turns into "a.pdf".
                            if (string.IsNullOrEmpty(l_oAttachment.FileName))
                                l_oAttachment.Attachment_Path = p_strFolderPath;
                            else
                            {
                                // Composed from the folder and the attachment's file name, and
                                // leading backslashes are trimmed.
                                l_oAttachment.Attachment_Path = p_strFolderPath + "\\" + l_oAttachment.FileName;
                                l_oAttachment.Attachment_Path = l_oAttachment.Attachment_Path.TrimStart('\\');
                            }
                            // Each attachment is collected and also raised to any eGetAttachment
                            // subscriber as soon as it is complete.
                            l_oAttachmentArr.Add(l_oAttachment);
                            if (eGetAttachment != null)
                                eGetAttachment(l_oAttachment);
                            // Cleared so the next iteration starts from a fresh object.
                            l_oAttachment = null;
                        }
                        else
                        {
                            // The cleaned file name is the display name of the embedded item, and
                            // the raw Filename only decides whether the part is saved to disk.
                            String l_sEmbededFileName = l_oMailAttachment.Filename;
                            String l_sEmbededFilePath = String.Empty;
                            l_sEmbededFileName = RemoveInvalidCharsFromFileName(l_sEmbededFileName);

                            if (!string.IsNullOrEmpty(l_oMailAttachment.Filename))
                            {
                                // The encapsulated message is written to a temporary GUID file so
                                // its raw bytes can be attached after conversion.
                                l_sEmbededFilePath = p_strAttachmentPath.TrimEnd('\\') + "\\" + Guid.NewGuid().ToString();
                                l_oMailAttachment.Save(l_sEmbededFilePath, false);
                            }

                            try
                            {
                                MailMessage l_oEmbMessage = l_oMailAttachment.GetEncapsulatedMessage();
                                // With no file name, the name becomes the subject plus ".eml",
                                // cleaned again because a subject may hold characters invalid in
                                // file names.
                                if (string.IsNullOrEmpty(l_sEmbededFileName))
                                {
                                    if (!string.IsNullOrEmpty(l_oEmbMessage.Subject))
                                    {
                                        l_sEmbededFileName = l_oEmbMessage.Subject + ".eml";
                                        l_sEmbededFileName = RemoveInvalidCharsFromFileName(l_sEmbededFileName);
                                    }
                                }
                                Mail l_MessageInside = null;

                                // Under ExcludeSpecific, an embedded message is filtered as if its
                                // extension were ".eml". Otherwise the flag from earlier applies.
                                if (p_oAttachFilter != null && p_oAttachFilter.ExcludeSpecific)
                                    IsReadAttachMentData(".eml", ref l_bFlag, p_oAttachFilter);

                                // ConvertMailToItem builds a Mail for the inner message under the
                                // same attachment ID and parent mail ID, passing on whether data
                                // is read. Only when it succeeds is an attachment added.
                                if (ConvertMailToItem(l_oEmbMessage, out l_MessageInside, ConcatWithSeparator("attachment_", l_iAttachIndex.ToString()), p_strFolderPath, p_strAttachmentPath, m_objMail.m_objMailID, l_bFlag))
                                {
                                    //--------------------------------For Hashing
                                    try
                                    {
                                        // The inner item carries the same parent-linked attachment
                                        // ID as a plain attachment at this index.
                                        l_MessageInside.Size = l_oEmbMessage.Size;
                                        l_MessageInside.Attachment_ID = new AttachmentID();
                                        l_MessageInside.Attachment_ID.m_objItemID = m_objMail.m_objMailID;
                                        l_MessageInside.Attachment_ID.m_objItemID.m_strGenericID = m_objMail.m_objMailID.m_strMailID;
                                        l_MessageInside.Attachment_ID.m_strAttachmentID = ConcatWithSeparator("attachment_", l_iAttachIndex.ToString());
                                    }
                                    catch (Exception p_oEx)
                                    {
                                    }
                                    //--------------------------------
                                    l_MessageInside.EmbededFileName = l_sEmbededFileName;

                                    // Returns the attachment wrapper for the converted inner mail,
                                    // which then gets the saved bytes and the message reference.
                                    l_oAttachment = GetAttachmentInfoFromEmbededMail(ref l_MessageInside);

                                    // The inner MailBee message is disposed once its data has been
                                    // copied into the converted item.
                                    if (l_oEmbMessage != null) l_oEmbMessage.Dispose();
                                    l_oEmbMessage = null;

                                    if (!string.IsNullOrEmpty(l_sEmbededFilePath))
                                    {
                                        if (File.Exists(l_sEmbededFilePath))
                                        {
                                            l_oAttachment.AsArray = File.ReadAllBytes(l_sEmbededFilePath);
                                            try
                                            {
                                                File.Delete(l_sEmbededFilePath);

                                            }
                                            catch (Exception p_oEx)
                                            {
                                            }
                                        }
                                    }

                                    // The converted item travels with the attachment, so consumers
                                    // can walk nested messages.
                                    l_oAttachment.EmbeddedMessage = l_MessageInside;
                                    l_oAttachmentArr.Add(l_oAttachment);
                                    if (eGetAttachment != null)
                                        eGetAttachment(l_oAttachment);
                                }
                            }
                            catch (Exception p_oEx)
                            {
                                m_objLogFile.Error(p_oEx.Message + " >> " + p_oEx.StackTrace);
                            }

                        }
                        l_oMailAttachment = null;
                    }
                }

                // Attachments are assigned before the hash, so GetMD5Value runs on the fully
                // filled item. Moving this below the hash would change what is hashed.
                m_objMail.Attachments = l_oAttachmentArr;
                m_objMail.MD5 = GetMD5Value(m_objMail);
                m_objMail.m_objIPMClassType = IPMClassType.ipmNote;
                //Release object from memory.
                if (p_oMailMessage != null)
                {
                    // The caller's message is disposed here on the success path, so callers must
                    // not use it after this method returns.
                    p_oMailMessage.Dispose();
                    p_oMailMessage = null;
                    l_oAttachmentArr = null;
                }
            }
            catch (Exception p_oEx)
            {
                m_objLogFile.Error(p_oEx.Message + " >> " + p_oEx.StackTrace);
            }
        }


        /// <summary>
        /// Returns the text between the marker "text/html;charset=" and the next closing character.
        /// For example, from meta content="text/html;charset=utf-8" the quote after utf-8 ends the
        /// name, giving "utf-8". Text with no marker, a blank result, or one containing us-ascii or
        /// utf-7 gives "us-ascii".
        /// </summary>
        protected string getCharSet(string p_strHtmlBody)
        {
            string contentType = string.Empty;
            string msCharset = "text/html;charset=";
            int msStartPos = 0;
            try
            {
                if (p_strHtmlBody != null)
                {
                    // The marker is searched case-insensitively, and msStartPos then moves to the
                    // first character after it.
                    msStartPos = p_strHtmlBody.IndexOf(msCharset, StringComparison.OrdinalIgnoreCase);
                    int startPos = -1, iLength = 0;
                    if (msStartPos != -1)
                    {
                        msStartPos = msStartPos + msCharset.Length;
                        // When the text holds any double quote, the closing quote after the name
                        // ends it. Otherwise the search for the exact-case marker and " >> " is
                        // tried.
                        if (p_strHtmlBody.Contains("\""))
                        {
                            startPos = p_strHtmlBody.IndexOf("\"", msStartPos + 1);
                        }
                        else if (p_strHtmlBody.Contains(msCharset))
                        {
                            startPos = p_strHtmlBody.IndexOf("\"", msStartPos + 1);
                        }
                        else
                            startPos = p_strHtmlBody.IndexOf(" >> ", msStartPos + 1);

                        // If no quote or separator is found, the next tag start or semicolon ends
                        // the name.
                        if (startPos == -1)
                            startPos = p_strHtmlBody.IndexOf("<", msStartPos + 1);

                        if (startPos == -1)
                            startPos = p_strHtmlBody.IndexOf(";", msStartPos + 1);

                        // The name is taken only when the end lies after its start. A zero length
                        // leaves contentType empty, which becomes "us-ascii".
                        if (startPos != -1 && startPos > msStartPos)
                        {
                            iLength = startPos - msStartPos;
                        }

                        if (iLength > 0)
                            contentType = p_strHtmlBody.Substring(msStartPos, iLength);
                    }
                }

                // utf-7 is treated like us-ascii, so callers never receive it as the charset name.
                if (contentType.Contains("us-ascii") || contentType.Contains("utf-7") || contentType.Trim() == "")
                    contentType = "us-ascii";
                else if (contentType.IndexOf("\"") != -1)
                {
                    contentType = contentType.Replace("\"", "").Trim();
                }
            }
            catch (Exception ex)
            {
                // Errors are logged as fatal, and whatever name had been collected so far is
                // returned.
                m_objLogFile.Fatal(ex.Message);
                m_objLogFile.Fatal(ex.StackTrace);
            }
            return contentType;
        }

        /// <summary>
        /// Reads the date as the 24 characters before the first "+" of the raw header, split on
        /// spaces: index 1 month, 2 day, 3 hh:mm:ss, 4 year. With "Www Mmm dd hh:mm:ss yyyy "
        /// ending before "+", the first letter of the weekday is cut, leaving it at index 0.
        /// </summary>
        private DateTime ParseSentDateFromHeader(MailMessage p_oMessage)
        {
            // A default DateTime is DateTime.MinValue, which FillMailObject treats as "no date".
            DateTime l_dReturnDate = new DateTime();

            int l_iMonth = 0;
            int l_iYear = 0;
            int l_iDay = 0;
            int l_iHr = 0;
            int l_iMin = 0;
            int l_iSec = 0;
            string l_sTime = "";
            string[] l_sArrTime;
            string[] l_sArrReceiveDate = null;
            string l_sReceiveDate = string.Empty;
            try
            {
                l_sReceiveDate = p_oMessage.RawHeader;
                // A header with no "+" makes IndexOf return -1 and Substring throw, so MinValue is
                // returned.
                l_sReceiveDate = l_sReceiveDate.Substring(0, l_sReceiveDate.IndexOf("+"));
                l_sReceiveDate = l_sReceiveDate.Substring(l_sReceiveDate.Length - 24);

                l_sArrReceiveDate = l_sReceiveDate.Split(' ');

                // An unknown month gives 0, and the DateTime constructor below then throws, which
                // also ends in MinValue.
                l_iMonth = ParseMonthNumber(l_sArrReceiveDate[1]);
                l_iDay = Convert.ToInt32(l_sArrReceiveDate[2]);
                l_iYear = Convert.ToInt32(l_sArrReceiveDate[4]);
                l_sTime = l_sArrReceiveDate[3];
                l_sArrTime = l_sTime.Split(':');
                l_iHr = Convert.ToInt32(l_sArrTime[0]);
                l_iMin = Convert.ToInt32(l_sArrTime[1]);
                l_iSec = Convert.ToInt32(l_sArrTime[2]);
                l_dReturnDate = new DateTime(l_iYear, l_iMonth, l_iDay, l_iHr, l_iMin, l_iSec);
            }
            catch (Exception ex)
            {
            }
            return l_dReturnDate;
        }
        /// <summary>
        /// Maps a three-letter English month abbreviation, in any case, to 1 through 12, and
        /// anything else to 0. A null input throws inside the try block and also yields 0.
        /// </summary>
        private int ParseMonthNumber(string p_sMonth)
        {
            int l_iReturnValue = 0;
            try
            {

                switch (p_sMonth.ToUpper())
                {
                    case "JAN":
                        l_iReturnValue = 1;
                        break;
                    case "FEB":
                        l_iReturnValue = 2;
                        break;
                    case "MAR":
                        l_iReturnValue = 3;
                        break;
                    case "APR":
                        l_iReturnValue = 4;
                        break;
                    case "MAY":
                        l_iReturnValue = 5;
                        break;
                    case "JUN":
                        l_iReturnValue = 6;
                        break;
                    case "JUL":
                        l_iReturnValue = 7;
                        break;
                    case "AUG":
                        l_iReturnValue = 8;
                        break;
                    case "SEP":
                        l_iReturnValue = 9;
                        break;
                    case "OCT":
                        l_iReturnValue = 10;
                        break;
                    case "NOV":
                        l_iReturnValue = 11;
                        break;
                    case "DEC":
                        l_iReturnValue = 12;
                        break;
                }
            }
            catch (Exception ex)
            {
            }
            return l_iReturnValue;
        }
        /// <summary>
        /// Maps a three-letter English weekday abbreviation, in any case, to 1 for Monday through 7
        /// for Sunday, and anything else or null to 0.
        /// </summary>
        private int ParseDayOfWeek(string p_sDay)
        {
            int l_iReturnValue = 0;
            try
            {
                switch (p_sDay.ToUpper())
                {
                    case "MON":
                        l_iReturnValue = 1;
                        break;
                    case "TUE":
                        l_iReturnValue = 2;
                        break;
                    case "WED":
                        l_iReturnValue = 3;
                        break;
                    case "THU":
                        l_iReturnValue = 4;
                        break;
                    case "FRI":
                        l_iReturnValue = 5;
                        break;
                    case "SAT":
                        l_iReturnValue = 6;
                        break;
                    case "SUN":
                        l_iReturnValue = 7;
                        break;

                }
            }
            catch (Exception ex)
            {
            }
            return l_iReturnValue;
        }
    }
}
