/*
 * Builds an Outlook .msg file from a TORTEZA Mail item with Aspose.Email. The item's dates,
 * headers, body, attachments, recipients, sender, subject, encoding and priority are first copied
 * into a MIME MailMessage. That message is converted to a MapiMessage, where MAPI-only properties
 * are set before saving. Attachments are written as files beside the target .msg, and embedded
 * Mail items become nested .msg or .eml files through recursive calls marked by a nonzero
 * isRecursive. Written files are collected in the shared attachmentFiles list, and only the
 * outermost call deletes them, in its finally block. Most steps catch and log their own
 * exceptions, so a partly filled message can still be saved.
 */
using System;
using System.IO;
using System.Text;
using System.Linq;

using log4net;

using Aspose.Email;
using Aspose.Email.Mime;
using Aspose.Email.Mapi;

using TORTEZA.SysMessagingItems;
using System.Collections.Generic;
using System.Collections;
using MessagingHelper.Utilities;

namespace TORTEZA.MessagingHelper
{
    public partial class MailManipulator
    {


        #region convertEmailItemToMsg

        /// <summary>
        /// Method to convert this TORTEZA Mail Object to MSG.
        /// Parameter 1 : ref TORTEZA.SysMessagingItems.Mail object containing the email item.
        /// Parameter 2 : p_msgFilePath - msg path where .msg will be elaborated
        /// paramater 3 : path of temp folder to utilise for generation. 
        /// Return type Boolean:
        /// True - successfully converted into MSG.
        /// False - error occurred.
        /// </summary>
        /// <param name="p_emailItem"></param>
        /// <param name="p_msgFilePath"></param>
        /// <returns></returns>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		public Boolean convertEmailItemToMsg(ref TORTEZA.SysMessagingItems.Mail p_emailItem, String p_msgFilePath, String p_tempFolderPath, int isRecursive = 0)
        
        {
            // Starts false and becomes true only after Save returns without throwing, so a caught
            // failure anywhere leaves the result false.
            Boolean blnStatus = false;
            // Holds the HTML chosen in the body region. It is used for the MAPI body when
            // BodyFormat is 2, or when BodyFormat is 0 and there is no RTF. It stays null when no
            // HTML source exists or RTF conversion fails.
            String m_HtmlBody = null;
            // An empty value means the Codepage region sets no BodyEncoding. A non-empty value is
            // looked up there with Encoding.GetEncoding.
            String m_charSet = String.Empty;
            MailMessage m_MessageToConvert = null;
            MapiMessage m_MapiMessageToSave = null;
            MapiProperty m_Property = null;
            // Reused for every attachment and overwritten on each one. Whatever instance is left
            // at the end is disposed after the save.
            Aspose.Email.Attachment m_AsposeEmailAttachment = null;
            MailAddress m_MailAddress = null;
            // Result of the recursive conversion of an embedded Mail item. A false value means the
            // nested file is not attached.
            Boolean m_bEmbeddedMessageSaved = false;

            try
            {

                m_MessageToConvert = new MailMessage();

                // A MessageId on the fresh MailMessage is cleared, so the output carries no id
                // except the source id, which is written under the X_ORIGINAL_MESSAGE_ID header
                // below.
                if (m_MessageToConvert.MessageId != null)
                    m_MessageToConvert.MessageId = null;

                // DateTime.MinValue means "not set", so Date comes from SentOn, then
                // ReceivedDateTime, and otherwise keeps the MailMessage default. SpecifyKind only
                // relabels the value as Local without shifting it: 10:00 Unspecified stays 10:00.
                // The Local kind also matters to the retry in the conversion catch, which looks
                // for year 1 or 9999 with Local kind.
                if (p_emailItem.SentOn != DateTime.MinValue)
                {
                    DateTime date = System.DateTime.SpecifyKind(p_emailItem.SentOn, DateTimeKind.Local);
                    m_MessageToConvert.Date = date;
                }
                else
                {
                    if (p_emailItem.ReceivedDateTime != DateTime.MinValue)
                    {
                        DateTime date = System.DateTime.SpecifyKind(p_emailItem.ReceivedDateTime, DateTimeKind.Local);
                        m_MessageToConvert.Date = date;
                    }
                }

                // Copies every stored internet header of the item into the MIME message before the
                // message-id header is handled.
                if (p_emailItem.m_dictInternetHeaderProps != null &&
               p_emailItem.m_dictInternetHeaderProps.Count > 0)
                {
                    addDictValuesToMsgHeader(p_emailItem.m_dictInternetHeaderProps, ref m_MessageToConvert, false);
                }

                // Creating the dictionary here makes the ContainsKey test below valid. Because the
                // item is the caller's object, the dictionary stays attached to it after this call
                // returns.
                if (p_emailItem.m_dictInternetHeaderProps == null)
                    p_emailItem.m_dictInternetHeaderProps = new Dictionary<string, ArrayList>();

                // When the headers lack X_ORIGINAL_MESSAGE_ID, it is added once to the MailMessage
                // and once to the item's own dictionary. A later conversion of the same item then
                // gets the header through the general header copy above, so it is still added only
                // once.
                String tagType = Constants.X_ORIGINAL_MESSAGE_ID;
                if (p_emailItem.m_dictInternetHeaderProps.ContainsKey(tagType) == false)
                {

                    Dictionary<string, ArrayList> dict = new Dictionary<string, ArrayList>();
                    ArrayList messageIds = new ArrayList();
                    // Without an InternetMessageID the header is still created, with a single
                    // empty-string value.
                    if(!String.IsNullOrEmpty(p_emailItem.InternetMessageID) )
                        messageIds.Add(p_emailItem.InternetMessageID);
                    else
                    {
                        messageIds.Add("");
                    }

                    // A one-entry dictionary is used so that only this header goes through
                    // addDictValuesToMsgHeader, not the whole set again.
                    dict.Add(tagType, messageIds);
                    addDictValuesToMsgHeader(dict, ref m_MessageToConvert, false);
                    p_emailItem.m_dictInternetHeaderProps.Add(tagType, messageIds);
                }

                #region Conversion of the Body to HTML format

                // Body source priority is HTMLBody, then ByteArrHtmlBody, then RTFBody, which is
                // converted to HTML. m_charSet is applied to BodyEncoding in the Codepage region.
                if (!(String.IsNullOrEmpty(p_emailItem.HTMLBody)))
                {
                    // The charset is whatever getCharSet finds in the HTML text. The HTML string
                    // itself is used unchanged.
                    m_charSet = getCharSet(p_emailItem.HTMLBody);
                    m_HtmlBody = p_emailItem.HTMLBody;
                }
                else if (p_emailItem.ByteArrHtmlBody != null && p_emailItem.ByteArrHtmlBody.Length > 0)
                {
                    //Convert the byte array into string using UTF8 encoding.
                    string sBody = new UTF8Encoding().GetString(p_emailItem.ByteArrHtmlBody);
                    // This UTF-8 text is only used to find the declared charset. The body bytes
                    // are decoded again, with the encoding chosen below.
                    m_charSet = getCharSet(sBody);

                    System.Text.Encoding encode = null;
                    // An InternetCodepage of -1 means no code page is set. A set code page wins
                    // over the declared charset. An ISO-8859-1 or empty charset is decoded as ANSI.
                    // Any other name, the other ISO-8859 parts among them, is passed to
                    // Encoding.GetEncoding; a name it does not know is decoded as ANSI too.
                    if (p_emailItem.InternetCodepage != -1)
                    {
                        // The code page's BodyName replaces the charset read from the HTML, so the
                        // Codepage region later applies this same encoding to BodyEncoding.
                        encode = System.Text.Encoding.GetEncoding(p_emailItem.InternetCodepage);
                        m_charSet = encode.BodyName;
                    }
                    else if ((m_charSet.Trim().Equals(Constants.ISO_8859 + "-1", StringComparison.OrdinalIgnoreCase) || m_charSet.Trim() == ""))
                        encode = System.Text.Encoding.GetEncoding(Constants.ANSI);
                    else
                    {
                        try
                        {
                            encode = System.Text.Encoding.GetEncoding(m_charSet);
                            // BodyEncoding is set here only in this branch. The Codepage region
                            // sets it again from m_charSet.
                            m_MessageToConvert.BodyEncoding = encode;
                        }
                        catch (ArgumentException)
                        {
                            // m_charSet keeps the unrecognized name, so the Codepage region's
                            // lookup fails again and its catch is taken.
                            encode = System.Text.Encoding.GetEncoding(Constants.ANSI);
                        }
                    }

                    // Decodes the raw bytes a second time, now with the chosen encoding, to
                    // produce the HTML used for the body.
                    m_HtmlBody = encode.GetString(p_emailItem.ByteArrHtmlBody);
                }
                else if (!(String.IsNullOrEmpty(p_emailItem.RTFBody)))
                {
                    // A failed RTF-to-HTML conversion is swallowed and leaves m_HtmlBody null. The
                    // RTF text itself can still become the body when BodyFormat is 3 or 0.
                    try
                    {
                        m_HtmlBody = convertRTF_To_HTML(p_emailItem.RTFBody);
                    }
                    catch (Exception ex)
                    {
                    }
                }
                #endregion

                #region Attachments
                // This try covers the whole attachment loop, and each attachment also has its own
                // try. A failing attachment is logged and skipped, while the rest of the message
                // is still built.
                try
                {
                    if (p_emailItem.Attachments != null && p_emailItem.Attachments.Count > 0)
                    {
                        // These names live outside the loop. m_extension is reset from each
                        // attachment, but m_Filename is only reassigned when the naming step or
                        // its fallback succeeds, so it can carry a value over from the previous
                        // attachment.
                        String m_fileName = String.Empty;
                        String m_Filename = String.Empty;
                        String m_extension = String.Empty;
                        String m_saveToPath = String.Empty;
                        String m_strFilePath = String.Empty;

                        // Null entries in the collection are skipped without logging.
                        foreach (TORTEZA.SysMessagingItems.Attachment currAttach in p_emailItem.Attachments)
                        {
                            if (currAttach != null)
                            {
                                // Starts from the Extension property. When it is empty, it is
                                // filled from the attachment path below.
                                m_extension = currAttach.Extension;
                                m_fileName = currAttach.FileName;
                                try
                                {

                                    string m_strPropertyValue = string.Empty;
                                    try
                                    {
                                        m_strPropertyValue = string.Empty;

                                        //Missing extension
                                        if (string.IsNullOrEmpty(m_extension) && !string.IsNullOrEmpty(currAttach.Attachment_Path))
                                        {
                                            // Path.GetExtension keeps the leading dot:
                                            // "C:\in\a.docx" gives ".docx". A path without an
                                            // extension gives "", which leaves m_extension empty.
                                            m_extension = Path.GetExtension(currAttach.Attachment_Path);
                                        }

                                        // A GUID-based name is built from the first extension
                                        // found, in this order: Extension, then the FileName
                                        // extension, then the DisplayName extension. The second
                                        // block can only add the DisplayName case, because the
                                        // Extension and FileName checks already ran. Example:
                                        // FileName "q.pdf" with no Extension gives "<guid>.pdf",
                                        // and m_Filename becomes "<guid>". With no extension
                                        // anywhere, m_Filename stays empty and the default name is
                                        // used later.
                                        if (!string.IsNullOrEmpty(currAttach.Extension))
                                        {
                                            // The extension is appended as is, so its dot must
                                            // already be part of it: Extension ".pdf" gives
                                            // "<guid>.pdf".
                                            m_strPropertyValue = Guid.NewGuid().ToString() + currAttach.Extension;
                                        }
                                        else if (!string.IsNullOrEmpty(Path.GetExtension(currAttach.FileName)))
                                        {
                                            m_strPropertyValue = Guid.NewGuid().ToString() + Path.GetExtension(currAttach.FileName);
                                        }

                                        if (string.IsNullOrEmpty(m_strPropertyValue))
                                        {
                                            if (!string.IsNullOrEmpty(currAttach.Extension))
                                            {
                                                m_strPropertyValue = Guid.NewGuid().ToString() + currAttach.Extension;
                                            }
                                            else if (!string.IsNullOrEmpty(Path.GetExtension(currAttach.DisplayName)))
                                            {
                                                m_strPropertyValue = Guid.NewGuid().ToString() + Path.GetExtension(currAttach.DisplayName);
                                            }
                                        }

                                        // Characters that are not valid in file names are removed
                                        // from the GUID name. m_Filename keeps everything before
                                        // the last dot: "<guid>.tar.gz" gives "<guid>.tar", and a
                                        // name without a dot is kept whole.
                                        m_strPropertyValue = RemoveInvalidFileNameChars(m_strPropertyValue);
                                        if (m_strPropertyValue != null)
                                        {
                                            if (m_strPropertyValue.Contains("."))
                                                m_Filename = m_strPropertyValue.Substring(0, m_strPropertyValue.LastIndexOf("."));
                                            else
                                                m_Filename = m_strPropertyValue;
                                        }
                                    }
                                    catch (Exception)
                                    {
                                        // Fallback naming takes FileName, then DisplayName, then
                                        // FileNameLong, and drops the text from the last dot. A
                                        // name without a dot gives LastIndexOf -1, so Substring
                                        // throws, the inner catch swallows it and m_Filename keeps
                                        // its earlier value.
                                        try
                                        {
                                            if (!string.IsNullOrEmpty(currAttach.FileName))
                                                m_Filename = currAttach.FileName.Substring(0, currAttach.FileName.LastIndexOf('.'));
                                            else if (!string.IsNullOrEmpty(currAttach.DisplayName))
                                                m_Filename = currAttach.DisplayName.Substring(0, currAttach.DisplayName.LastIndexOf('.'));
                                            else if (!string.IsNullOrEmpty(currAttach.FileNameLong))
                                                m_Filename = currAttach.FileNameLong.Substring(0, currAttach.FileNameLong.LastIndexOf('.'));
                                        }
                                        catch (Exception)
                                        {

                                        }

                                    }

                                    // Three cases follow. An embedded Mail item is converted
                                    // recursively, another embedded attachment is written from its
                                    // bytes, and a plain attachment is written from its bytes. The
                                    // two byte-based cases differ only in the EXTN_DAT default for
                                    // an empty extension.
                                    if (currAttach.IsEmbeded)
                                    {
                                        // The test compares the full runtime type name in lower
                                        // case. Only an object whose type is exactly
                                        // TORTEZA.SysMessagingItems.Mail is converted; any other
                                        // embedded object falls to the byte-based branch.
                                        if (currAttach.EmbeddedMessage != null && currAttach.EmbeddedMessage.GetType().ToString().ToLower().Equals("torteza.sysmessagingitems.mail"))
                                        {
                                            // Counter for the numeric suffix that keeps the output
                                            // name unique.
                                            int _count = 1;
                                            // Nested files are written in the folder of the target
                                            // .msg, not in p_tempFolderPath, which is only passed
                                            // on to the recursive call.
                                            String directoryPath = Path.GetDirectoryName(p_msgFilePath);
                                            // An empty extension becomes Constants.EXTN_DAT. Only
                                            // EXTN_MSG produces a nested .msg, so such an item is
                                            // written through the EML path.
                                            if (m_extension == "")
                                            {
                                                m_extension = Constants.EXTN_DAT;
                                            }
                                            if (String.IsNullOrEmpty(m_Filename))
                                                m_Filename = Constants.GEN_DEFAULT_FILENAME;

                                            // Example: folder "C:\out", name "abc" and extension
                                            // ".msg" give "C:\out\abc.msg". If that exists,
                                            // "C:\out\abc1.msg", then "abc2.msg". The
                                            // post-increment makes the first suffix 1.
                                            m_saveToPath = directoryPath + @"\" + m_Filename + m_extension;
                                            while (File.Exists(m_saveToPath))
                                            {
                                                m_saveToPath = directoryPath + @"\" + m_Filename + _count++ + m_extension;
                                            }

                                            // The type-name test above ensures the object is of
                                            // this type.
                                            TORTEZA.SysMessagingItems.Mail message = (TORTEZA.SysMessagingItems.Mail)currAttach.EmbeddedMessage;
                                            // The extension alone picks the format. isRecursive 1
                                            // keeps the nested call from deleting the shared
                                            // attachmentFiles entries, because the files must
                                            // remain until this outer message has been saved.
                                            if (m_extension == Constants.EXTN_MSG)
                                            {
                                                m_bEmbeddedMessageSaved = convertEmailItemToMsg(ref message, m_saveToPath, p_tempFolderPath, 1);
                                            }
                                            else
                                            {
                                                m_bEmbeddedMessageSaved = convertEmailItemToEml(ref message, m_saveToPath, p_tempFolderPath, 1);
                                            }


                                            // If the nested conversion failed, nothing is attached
                                            // for this item and the loop moves on.
                                            if (m_bEmbeddedMessageSaved)
                                            {
                                                // A Hidden attachment with a non-empty ContentID
                                                // becomes an inline part carrying that Content-ID,
                                                // so the HTML body can refer to it. Any other
                                                // attachment becomes a regular, non-inline part.
                                                if (currAttach.Hidden && currAttach.ContentID != "")
                                                {

                                                    // The attachment reads from the written file, so
                                                    // that file has to exist until Save. The top-level
                                                    // finally block deletes it only after the save.
                                                    m_AsposeEmailAttachment = new Aspose.Email.Attachment(m_saveToPath);
                                                    if (!String.IsNullOrEmpty(currAttach.FileName))
                                                    {
                                                        // The extension is appended only when FileName does
                                                        // not already end with it. FileName "Report" with
                                                        // ".msg" gives "Report.msg", while "Report.msg"
                                                        // stays as it is.
                                                        if (!String.IsNullOrEmpty(m_extension) && !currAttach.FileName.EndsWith(m_extension))
                                                        {
                                                            m_AsposeEmailAttachment.Name = currAttach.FileName + m_extension;
                                                        }
                                                        else
                                                            m_AsposeEmailAttachment.Name = currAttach.FileName;
                                                    }
                                                    else
                                                    {

                                                        // Without a FileName, the name is DisplayName plus
                                                        // the extension. An empty DisplayName leaves just
                                                        // the extension, such as ".msg".
                                                        m_AsposeEmailAttachment.Name = currAttach.DisplayName + m_extension;

                                                    }
                                                    m_AsposeEmailAttachment.ContentId = currAttach.ContentID;
                                                    // The disposition file name is filled with the full
                                                    // saved path only when Aspose left it empty.
                                                    if (String.IsNullOrEmpty(m_AsposeEmailAttachment.ContentDisposition.FileName))
                                                        m_AsposeEmailAttachment.ContentDisposition.FileName = m_saveToPath;
                                                    m_AsposeEmailAttachment.ContentDisposition.Inline = true;
                                                    // Creation date and size come from the source
                                                    // attachment's metadata, not from the written file.
                                                    m_AsposeEmailAttachment.ContentDisposition.CreationDate = currAttach.CreationTime;
                                                    m_AsposeEmailAttachment.ContentDisposition.Size = currAttach.FileSize;
                                                    m_MessageToConvert.Attachments.Add(m_AsposeEmailAttachment);
                                                    // Records the file so that the outermost call
                                                    // deletes it after saving.
                                                    attachmentFiles.Add(m_saveToPath);
                                                }
                                                else
                                                {
                                                    // The same naming rule as the inline case, but with
                                                    // no ContentId and with Inline set to false.
                                                    m_AsposeEmailAttachment = new Aspose.Email.Attachment(m_saveToPath);
                                                    if (!String.IsNullOrEmpty(currAttach.FileName))
                                                    {
                                                        if (!String.IsNullOrEmpty(m_extension) && !currAttach.FileName.EndsWith(m_extension))
                                                        {
                                                            m_AsposeEmailAttachment.Name = currAttach.FileName + m_extension;
                                                        }
                                                        else
                                                            m_AsposeEmailAttachment.Name = currAttach.FileName;
                                                    }
                                                    else
                                                    {

                                                        m_AsposeEmailAttachment.Name = currAttach.DisplayName + m_extension;

                                                    }
                                                    if (String.IsNullOrEmpty(m_AsposeEmailAttachment.ContentDisposition.FileName))
                                                        m_AsposeEmailAttachment.ContentDisposition.FileName = m_saveToPath;
                                                    m_AsposeEmailAttachment.ContentDisposition.Inline = false;
                                                    m_AsposeEmailAttachment.ContentDisposition.CreationDate = currAttach.CreationTime;
                                                    m_AsposeEmailAttachment.ContentDisposition.Size = currAttach.FileSize;
                                                    m_MessageToConvert.Attachments.Add(m_AsposeEmailAttachment);
                                                    attachmentFiles.Add(m_saveToPath);
                                                }
                                            }
                                        }
                                        else
                                        {
                                            // An embedded attachment that is not a Mail object is
                                            // handled like plain bytes. Failures are logged, and
                                            // the loop continues with the next attachment.
                                            try
                                            {
                                                // An attachment without bytes is skipped without a
                                                // log entry.
                                                if (currAttach.AsArray != null)
                                                {
                                                    int _count = 1;
                                                    String directoryPath = Path.GetDirectoryName(p_msgFilePath);
                                                    if (m_extension == "")
                                                    {
                                                        m_extension = Constants.EXTN_DAT;
                                                    }

                                                    // The name is cleaned again here because the
                                                    // fallback naming path can take it straight from
                                                    // FileName, DisplayName or FileNameLong.
                                                    m_Filename = RemoveInvalidFileNameChars(m_Filename);
                                                    if (String.IsNullOrEmpty(m_Filename))
                                                        m_Filename = Constants.GEN_DEFAULT_FILENAME;

                                                    m_saveToPath = directoryPath + @"\" + m_Filename + m_extension;
                                                    while (File.Exists(m_saveToPath))
                                                    {
                                                        m_saveToPath = directoryPath + @"\" + m_Filename + _count++ + m_extension;
                                                    }
                                                    m_strFilePath = m_saveToPath;
                                                    // The loop above has already picked a name that does
                                                    // not exist, so WriteAllBytes creates a new file
                                                    // instead of replacing an earlier attachment.
                                                    File.WriteAllBytes(m_strFilePath, currAttach.AsArray);

                                                    if (currAttach.Hidden && currAttach.ContentID != "")
                                                    {

                                                        m_AsposeEmailAttachment = new Aspose.Email.Attachment(m_strFilePath);
                                                        if (!String.IsNullOrEmpty(currAttach.FileName))
                                                        {
                                                            // The inline naming rule adds the extension only
                                                            // when FileName has none at all. "logo" with ".png"
                                                            // gives "logo.png", but "logo.jpg" stays "logo.jpg"
                                                            // even when m_extension is ".png".
                                                            if (String.IsNullOrEmpty(Path.GetExtension(currAttach.FileName)))
                                                            {
                                                                m_AsposeEmailAttachment.Name = currAttach.FileName + m_extension;
                                                            }
                                                            else
                                                                m_AsposeEmailAttachment.Name = currAttach.FileName;
                                                        }
                                                        else
                                                        {

                                                            m_AsposeEmailAttachment.Name = currAttach.DisplayName + m_extension;

                                                        }

                                                        m_AsposeEmailAttachment.ContentId = currAttach.ContentID;
                                                        if (String.IsNullOrEmpty(m_AsposeEmailAttachment.ContentDisposition.FileName))
                                                            m_AsposeEmailAttachment.ContentDisposition.FileName = m_strFilePath;
                                                        m_AsposeEmailAttachment.ContentDisposition.Inline = true;
                                                        m_AsposeEmailAttachment.ContentDisposition.CreationDate = currAttach.CreationTime;
                                                        m_AsposeEmailAttachment.ContentDisposition.Size = currAttach.FileSize;
                                                        m_MessageToConvert.Attachments.Add(m_AsposeEmailAttachment);
                                                        attachmentFiles.Add(m_strFilePath);
                                                    }
                                                    else
                                                    {
                                                        // The non-inline rule instead checks EndsWith.
                                                        // "logo.jpg" with m_extension ".png" gives
                                                        // "logo.jpg.png".
                                                        m_AsposeEmailAttachment = new Aspose.Email.Attachment(m_strFilePath);
                                                        if (!String.IsNullOrEmpty(currAttach.FileName))
                                                        {
                                                            if (!String.IsNullOrEmpty(m_extension) && !currAttach.FileName.EndsWith(m_extension))
                                                            {
                                                                m_AsposeEmailAttachment.Name = currAttach.FileName + m_extension;
                                                            }
                                                            else
                                                                m_AsposeEmailAttachment.Name = currAttach.FileName;
                                                        }
                                                        else
                                                        {

                                                            m_AsposeEmailAttachment.Name = currAttach.DisplayName + m_extension;

                                                        }
                                                        if (String.IsNullOrEmpty(m_AsposeEmailAttachment.ContentDisposition.FileName))
                                                            m_AsposeEmailAttachment.ContentDisposition.FileName = m_strFilePath;
                                                        m_AsposeEmailAttachment.ContentDisposition.Inline = false;
                                                        m_AsposeEmailAttachment.ContentDisposition.CreationDate = currAttach.CreationTime;
                                                        m_AsposeEmailAttachment.ContentDisposition.Size = currAttach.FileSize;
                                                        m_MessageToConvert.Attachments.Add(m_AsposeEmailAttachment);
                                                        attachmentFiles.Add(m_strFilePath);
                                                    }
                                                }
                                            }
                                            catch (Exception objException)
                                            {
                                                m_objLogFile.Error(objException.Message + " :: " + objException.StackTrace);
                                            }
                                        }
                                    }
                                    else
                                    {
                                        // Plain attachment. Unlike the embedded branches, an empty
                                        // extension is not replaced by EXTN_DAT, so the file is
                                        // written as "<folder>\<name>" with no extension.
                                        try
                                        {
                                            if (currAttach.AsArray != null)
                                            {
                                                int _count = 1;
                                                String directoryPath = Path.GetDirectoryName(p_msgFilePath);

                                                // The same cleaning and GEN_DEFAULT_FILENAME default
                                                // as the embedded byte case, followed by the same
                                                // unique-suffix search.
                                                m_Filename = RemoveInvalidFileNameChars(m_Filename);
                                                if (String.IsNullOrEmpty(m_Filename))
                                                    m_Filename = Constants.GEN_DEFAULT_FILENAME;

                                                m_saveToPath = directoryPath + @"\" + m_Filename + m_extension;
                                                while (File.Exists(m_saveToPath))
                                                {
                                                    m_saveToPath = directoryPath + @"\" + m_Filename + _count++ + m_extension;
                                                }
                                                m_strFilePath = m_saveToPath;
                                                File.WriteAllBytes(m_strFilePath, currAttach.AsArray);

                                                // The same inline and non-inline naming rules as in
                                                // the embedded byte case above.
                                                if (currAttach.Hidden && currAttach.ContentID != "")
                                                {

                                                    m_AsposeEmailAttachment = new Aspose.Email.Attachment(m_strFilePath);
                                                    if (!String.IsNullOrEmpty(currAttach.FileName))
                                                    {

                                                        if (String.IsNullOrEmpty(Path.GetExtension(currAttach.FileName)))
                                                        {
                                                            m_AsposeEmailAttachment.Name = currAttach.FileName + m_extension;
                                                        }
                                                        else
                                                            m_AsposeEmailAttachment.Name = currAttach.FileName;
                                                    }
                                                    else
                                                    {

                                                        m_AsposeEmailAttachment.Name = currAttach.DisplayName + m_extension;

                                                    }
                                                    m_AsposeEmailAttachment.ContentId = currAttach.ContentID;
                                                    if (String.IsNullOrEmpty(m_AsposeEmailAttachment.ContentDisposition.FileName))
                                                        m_AsposeEmailAttachment.ContentDisposition.FileName = m_strFilePath;
                                                    m_AsposeEmailAttachment.ContentDisposition.Inline = true;
                                                    m_AsposeEmailAttachment.ContentDisposition.CreationDate = currAttach.CreationTime;
                                                    m_AsposeEmailAttachment.ContentDisposition.Size = currAttach.FileSize;
                                                    m_MessageToConvert.Attachments.Add(m_AsposeEmailAttachment);
                                                    attachmentFiles.Add(m_strFilePath);
                                                }
                                                else
                                                {
                                                    m_AsposeEmailAttachment = new Aspose.Email.Attachment(m_strFilePath);
                                                    if (!String.IsNullOrEmpty(currAttach.FileName))
                                                    {
                                                        if (!String.IsNullOrEmpty(m_extension) && !currAttach.FileName.EndsWith(m_extension))
                                                        {
                                                            m_AsposeEmailAttachment.Name = currAttach.FileName + m_extension;
                                                        }
                                                        else
                                                            m_AsposeEmailAttachment.Name = currAttach.FileName;
                                                    }
                                                    else
                                                    {

                                                        m_AsposeEmailAttachment.Name = currAttach.DisplayName + m_extension;

                                                    }
                                                    if (String.IsNullOrEmpty(m_AsposeEmailAttachment.ContentDisposition.FileName))
                                                        m_AsposeEmailAttachment.ContentDisposition.FileName = m_strFilePath;
                                                    m_AsposeEmailAttachment.ContentDisposition.Inline = false;
                                                    m_AsposeEmailAttachment.ContentDisposition.CreationDate = currAttach.CreationTime;
                                                    m_AsposeEmailAttachment.ContentDisposition.Size = currAttach.FileSize;
                                                    m_MessageToConvert.Attachments.Add(m_AsposeEmailAttachment);
                                                    attachmentFiles.Add(m_strFilePath);
                                                }
                                            }
                                        }
                                        catch (Exception objException)
                                        {
                                            m_objLogFile.Error(objException.Message + " :: " + objException.StackTrace);
                                        }
                                    }
                                }
                                catch (Exception objException)
                                {
                                    // Catches anything the inner blocks did not, such as a failing
                                    // extension lookup, then continues with the next attachment.
                                    m_objLogFile.Error(objException.Message + " :: " + objException.StackTrace);
                                }
                            }
                        }
                    }
                }
                catch (Exception objException)
                {
                    m_objLogFile.Error(objException.Message + " :: " + objException.StackTrace);
                }
                #endregion

                // One address variable is shared by the Bcc, Cc and To regions and reset to null
                // between them.
                MailAddress objM_Address = null;
                #region Bcc

                // A recipient list with both ';' and ',' is split on ';' only, so the commas stay
                // inside the parts. Blank parts are dropped, and the kept parts are not trimmed.
                try
                {
                    if (!String.IsNullOrEmpty(p_emailItem.BCC))
                    {
                        if (p_emailItem.BCC.Contains(";") || p_emailItem.BCC.Contains(","))
                        {
                            string[] BCCRecipients = null;
                            List<string> arrStr = new List<string>();
                            if (p_emailItem.BCC.Contains(";"))
                                BCCRecipients = p_emailItem.BCC.Trim().Split(';');
                            else if (p_emailItem.BCC.Contains(","))
                                BCCRecipients = p_emailItem.BCC.Trim().Split(',');

                            if (BCCRecipients != null && BCCRecipients.Length > 0)
                            {
                                foreach (String recp in BCCRecipients)
                                {
                                    if (!String.IsNullOrEmpty(recp.Trim()))
                                    {
                                        arrStr.Add(recp);
                                    }
                                }
                            }

                            foreach (String recp in arrStr)
                            {
                                if (!String.IsNullOrEmpty(recp))
                                {
                                    if (recp.Contains("@"))
                                    {
                                        if (recp.Contains("<") && recp.Contains(">"))
                                        {
                                            try
                                            {
                                                m_MessageToConvert.Bcc.Add(recp);
                                                continue;
                                            }
                                            catch (Exception objException)
                                            {
                                                //Eat the exception.
                                            }
                                        }
                                        objM_Address = new MailAddress(recp, recp, true);
                                    }
                                    else
                                    {
                                        // Text without '@' goes in as the second argument, with an
                                        // empty first argument.
                                        objM_Address = new MailAddress("", recp, true);
                                    }
                                    m_MessageToConvert.Bcc.Add(objM_Address);
                                }
                            }
                        }
                        else
                        {
                            // A single recipient with '@' and no ':' uses the one-argument
                            // constructor. Anything else, such as "Team", uses the two-argument
                            // form with true.
                            if (p_emailItem.BCC.Contains("@") && !(p_emailItem.BCC.Contains(":")))
                            {
                                m_MessageToConvert.Bcc.Add(new MailAddress(p_emailItem.BCC));
                            }
                            else
                            {
                                m_MessageToConvert.Bcc.Add(new MailAddress(p_emailItem.BCC, true));
                            }
                        }
                        objM_Address = null;
                    }

                }
                catch (Exception objException)
                {
                    // A failure is logged at Debug level only. Recipients added before the failure
                    // stay on the message, and the later ones are lost.
                    m_objLogFile.Debug(objException + "\t..due to BCC issues.");
                }
                #endregion
                objM_Address = null;

                #region Cc

                // Cc follows exactly the same splitting and address rules as Bcc.
                try
                {
                    if (!String.IsNullOrEmpty(p_emailItem.CC))
                    {
                        if (p_emailItem.CC.Contains(";") || p_emailItem.CC.Contains(","))
                        {
                            string[] CCRecipients = null;
                            List<string> arrStr = new List<string>();
                            if (p_emailItem.CC.Contains(";"))
                                CCRecipients = p_emailItem.CC.Trim().Split(';');
                            else if (p_emailItem.CC.Contains(","))
                                CCRecipients = p_emailItem.CC.Trim().Split(',');

                            if (CCRecipients != null && CCRecipients.Length > 0)
                            {
                                foreach (String recp in CCRecipients)
                                {
                                    if (!String.IsNullOrEmpty(recp.Trim()))
                                    {
                                        arrStr.Add(recp);
                                    }
                                }
                            }

                            foreach (String recp in arrStr)
                            {
                                if (!String.IsNullOrEmpty(recp))
                                {
                                    if (recp.Contains("@"))
                                    {
                                        if (recp.Contains("<") && recp.Contains(">"))
                                        {
                                            try
                                            {
                                                m_MessageToConvert.CC.Add(recp);
                                                continue;
                                            }
                                            catch (Exception objException)
                                            {
                                                //Eat the exception.
                                            }
                                        }
                                        objM_Address = new MailAddress(recp, recp, true);
                                    }
                                    else
                                    {
                                        objM_Address = new MailAddress("", recp, true);
                                    }
                                    m_MessageToConvert.CC.Add(objM_Address);
                                }
                            }
                        }
                        else
                        {
                            if (p_emailItem.CC.Contains("@") && !(p_emailItem.CC.Contains(":")))
                            {
                                m_MessageToConvert.CC.Add(new MailAddress(p_emailItem.CC));
                            }
                            else
                            {
                                m_MessageToConvert.CC.Add(new MailAddress(p_emailItem.CC, true));

                            }
                        }
                        objM_Address = null;
                    }
                }
                catch (Exception objException)
                {
                    m_objLogFile.Debug(objException + "\t..due to CC issues.");
                }
                #endregion
                objM_Address = null;
                #region To
                // To follows exactly the same splitting and address rules as Bcc.
                try
                {
                    if (!String.IsNullOrEmpty(p_emailItem.To))
                    {
                        if (p_emailItem.To.Contains(";") || p_emailItem.To.Contains(","))
                        {
                            string[] ToRecipients = null;
                            List<string> arrStr = new List<string>();
                            if (p_emailItem.To.Contains(";"))
                                ToRecipients = p_emailItem.To.Trim().Split(';');
                            else if (p_emailItem.To.Contains(","))
                                ToRecipients = p_emailItem.To.Trim().Split(',');

                            if (ToRecipients != null && ToRecipients.Length > 0)
                            {
                                foreach (String recp in ToRecipients)
                                {
                                    if (!String.IsNullOrEmpty(recp.Trim()))
                                    {
                                        arrStr.Add(recp);
                                    }
                                }
                            }

                            foreach (String recp in arrStr)
                            {
                                if (!String.IsNullOrEmpty(recp))
                                {
                                    if (recp.Contains("@"))
                                    {
                                        if (recp.Contains("<") && recp.Contains(">"))
                                        {
                                            try
                                            {
                                                m_MessageToConvert.To.Add(recp);
                                                continue;
                                            }
                                            catch (Exception objException)
                                            {
                                                //Eat the exception.
                                            }
                                        }
                                        objM_Address = new MailAddress(recp, recp, true);
                                    }
                                    else
                                    {
                                        objM_Address = new MailAddress("", recp, true);
                                    }
                                    m_MessageToConvert.To.Add(objM_Address);
                                }
                            }
                        }
                        else
                        {
                            if (p_emailItem.To.Contains("@") && !(p_emailItem.To.Contains(":")))
                            {
                                m_MessageToConvert.To.Add(new MailAddress(p_emailItem.To));
                            }
                            else
                            {
                                m_MessageToConvert.To.Add(new MailAddress(p_emailItem.To, true));

                            }
                        }
                        objM_Address = null;
                    }
                }
                catch (Exception objException)
                {
                    m_objLogFile.Debug(objException + "\t..due to TO issues.");
                }
                #endregion

                #region  Sender Name

                try
                {
                    // With an address that contains '@', SenderName is used as the display name
                    // unless it is the empty string. Without such an address, SenderName alone
                    // goes to the two-argument constructor with true. With neither, From stays
                    // unset.
                    if (!String.IsNullOrEmpty(p_emailItem.SenderEmailAddress) && p_emailItem.SenderEmailAddress.Contains("@"))
                    {
                        if (p_emailItem.SenderName != "" && p_emailItem.SenderEmailAddress != "")
                        {
                            m_MailAddress = new MailAddress(p_emailItem.SenderEmailAddress, p_emailItem.SenderName);
                        }
                        else
                            m_MailAddress = new MailAddress(p_emailItem.SenderEmailAddress);
                    }
                    else
                    {
                        if (p_emailItem.SenderName != null)
                        {
                            m_MailAddress = new MailAddress(p_emailItem.SenderName, true);
                        }
                    }
                    if (m_MailAddress != null)
                    {
                        m_MessageToConvert.From = m_MailAddress;
                    }

                }
                catch (Exception objException)
                {
                    m_objLogFile.Debug(objException + "\t..due to FROM issues.");

                }

                #endregion

                // An empty subject leaves the MailMessage's default subject unchanged.
                if (!String.IsNullOrEmpty(p_emailItem.Subject))
                    m_MessageToConvert.Subject = p_emailItem.Subject;

                #region Codepage
                // An unknown charset name makes GetEncoding throw. The catch then only refreshes
                // m_charSet from InternetCodepage, so BodyEncoding keeps whatever value it had
                // before.
                try
                {
                    if (m_charSet != "")
                    {
                        System.Text.Encoding encode = System.Text.Encoding.GetEncoding(m_charSet);
                        m_MessageToConvert.BodyEncoding = encode;
                    }
                }
                catch (Exception)
                {
                    try
                    {
                        System.Text.Encoding encode = System.Text.Encoding.GetEncoding(p_emailItem.InternetCodepage);
                        m_charSet = encode.BodyName;
                    }
                    catch (Exception)
                    {

                    }

                }
                #endregion
                try
                {
                    // Only Low, Normal and High are mapped. Any other importance value leaves the
                    // default priority.
                    switch (p_emailItem.Importance)
                    {
                        case EImportance.Low:
                            m_MessageToConvert.Priority = MailPriority.Low;
                            break;
                        case EImportance.Normal:
                            m_MessageToConvert.Priority = MailPriority.Normal;
                            break;
                        case EImportance.High:
                            m_MessageToConvert.Priority = MailPriority.High;
                            break;
                    }

                }
                catch (Exception)
                {

                }

                try
                {
                    // Produces a Unicode .msg with compressed body storage.
                    MapiConversionOptions m_MapiConvOptionsToUse = new MapiConversionOptions();
                    m_MapiConvOptionsToUse.UseBodyCompression = true;
                    m_MapiConvOptionsToUse.Format = OutlookMessageFormat.Unicode;

                    m_MapiMessageToSave = MapiMessage.FromMailMessage(m_MessageToConvert, m_MapiConvOptionsToUse);
                    // The PR_HTML produced by the conversion is removed, and the body is set again
                    // from the item's fields below.
                    m_MapiMessageToSave.Properties.Remove(MapiPropertyTag.PR_HTML);
                    try
                    {
                        if (!String.IsNullOrEmpty(p_emailItem.TransportMessageHeader))
                        {
                            // The header text is stored as UTF-16 bytes (Encoding.Unicode). A
                            // failure here is ignored and the message is still saved.
                            m_Property = new MapiProperty(MapiPropertyTag.PR_TRANSPORT_MESSAGE_HEADERS, System.Text.Encoding.Unicode.GetBytes(p_emailItem.TransportMessageHeader));
                            m_MapiMessageToSave.SetProperty(m_Property);
                            m_Property = null;
                        }
                    }
                    catch (Exception)
                    {
                    }

                    #region Body
                    try
                    {
                        // Format 1 uses plain text (Body, else BodyPrefix), 2 uses m_HtmlBody and
                        // 3 uses RTFBody. Any other nonzero value sets no body. Format 0 picks the
                        // first non-empty of RTF, HTML, Body and BodyPrefix. On failure, the body
                        // from the conversion remains.
                        if (p_emailItem.BodyFormat != 0)
                        {

                            switch (p_emailItem.BodyFormat)
                            {
                                case 1:
                                    if (!String.IsNullOrEmpty(p_emailItem.Body))
                                    {
                                        m_MapiMessageToSave.SetBodyContent(p_emailItem.Body, BodyContentType.PlainText);
                                    }
                                    else if (!String.IsNullOrEmpty(p_emailItem.BodyPrefix))
                                    {

                                        m_MapiMessageToSave.SetBodyContent(p_emailItem.BodyPrefix, BodyContentType.PlainText);
                                    }
                                    break;
                                case 2:
                                    m_MapiMessageToSave.SetBodyContent(m_HtmlBody, BodyContentType.Html);
                                    break;
                                case 3:
                                    m_MapiMessageToSave.SetBodyContent(p_emailItem.RTFBody, BodyContentType.Rtf);
                                    break;
                            }
                        }
                        else
                        {
                            if (!String.IsNullOrEmpty(p_emailItem.RTFBody))
                            {
                                m_MapiMessageToSave.SetBodyContent(p_emailItem.RTFBody, BodyContentType.Rtf);
                            }
                            else if (!String.IsNullOrEmpty(m_HtmlBody))
                            {
                                m_MapiMessageToSave.SetBodyContent(m_HtmlBody, BodyContentType.Html);
                            }
                            else if (!String.IsNullOrEmpty(p_emailItem.Body))
                            {
                                m_MapiMessageToSave.SetBodyContent(p_emailItem.Body, BodyContentType.PlainText);
                            }
                            else if (!String.IsNullOrEmpty(p_emailItem.BodyPrefix))
                            {
                                m_MapiMessageToSave.SetBodyContent(p_emailItem.BodyPrefix, BodyContentType.PlainText);
                            }
                        }
                    }
                    catch (Exception)
                    {

                    }
                    #endregion

                    // The property holds the BitConverter bytes of the Sensitivity value, in the
                    // machine's byte order.
                    m_Property = new MapiProperty(MapiPropertyTag.PR_SENSITIVITY, BitConverter.GetBytes(p_emailItem.Sensitivity));
                    m_MapiMessageToSave.SetProperty(m_Property);
                    m_Property = null;
                    if (!String.IsNullOrEmpty(p_emailItem.Categories))
                    {
                        try
                        {
                            char[] separator = { ';' };
                            // Example: "Red; Blue;;Green " splits to "Red", " Blue", "Green "
                            // without the empty entry, and the trim gives "Red", "Blue", "Green".
                            List<string> arrCategories = new List<string>(p_emailItem.Categories.Split(separator, StringSplitOptions.RemoveEmptyEntries));

                            m_MapiMessageToSave.Categories = arrCategories.AsQueryable().Select(categoryValue => categoryValue.Trim()).ToArray();
                            arrCategories = null;
                        }
                        catch (Exception)
                        {

                        }

                    }

                    // Sent-on-behalf address and name are each set only when present,
                    // independently of each other.
                    if (!String.IsNullOrEmpty(p_emailItem.SentOnBehalfOfEmailAddress))
                    {
                        m_MapiMessageToSave.SentRepresentingEmailAddress = p_emailItem.SentOnBehalfOfEmailAddress;
                    }
                    if (!String.IsNullOrEmpty(p_emailItem.SentOnBehalfOfName))
                    {

                        m_MapiMessageToSave.SentRepresentingName = p_emailItem.SentOnBehalfOfName;
                    }

                    // These MAPI times use the raw values, without the Local relabelling that was
                    // applied to the MIME Date.
                    if (p_emailItem.SentOn != DateTime.MinValue)
                    {

                        m_MapiMessageToSave.ClientSubmitTime = p_emailItem.SentOn;
                    }
                    if (p_emailItem.ReceivedDateTime != DateTime.MinValue)
                    {

                        m_MapiMessageToSave.DeliveryTime = p_emailItem.ReceivedDateTime;
                    }
                    // The MinValue and MaxValue sentinels are skipped, so only real times are
                    // turned into file-time bytes.
                    if (p_emailItem.CreationTime != DateTime.MinValue && p_emailItem.CreationTime != DateTime.MaxValue)
                    {
                        m_Property = new MapiProperty(MapiPropertyTag.PR_CREATION_TIME, ToFileTimeBytes(p_emailItem.CreationTime));
                        m_MapiMessageToSave.SetProperty(m_Property);
                        m_Property = null;
                    }
                    if (p_emailItem.LastModificationTime != DateTime.MinValue && p_emailItem.LastModificationTime != DateTime.MaxValue)
                    {
                        m_Property = new MapiProperty(MapiPropertyTag.PR_LAST_MODIFICATION_TIME, ToFileTimeBytes(p_emailItem.LastModificationTime));
                        m_MapiMessageToSave.SetProperty(m_Property);
                        m_Property = null;
                    }
                }
                catch (Exception objException)
                {
                    // When the out-of-range message appears and Date is year 1 or 9999 with Local
                    // kind, the conversion is retried with Date set to MinValue and default
                    // Unicode options. The retried message lacks every property set after
                    // FromMailMessage. Example: SentOn equal to DateTime.MaxValue passes the
                    // MinValue test, is relabelled Local and is in year 9999.
                    m_objLogFile.Error(objException.Message + " :: " + objException.StackTrace);
                    if (objException.Message.Contains("Specified argument was out of the range of valid values. Parameter name:"))
                    {
                        if ((m_MessageToConvert.Date.Year == 1 || m_MessageToConvert.Date.Year == 9999) && m_MessageToConvert.Date.Kind == DateTimeKind.Local)
                        {
                            m_MessageToConvert.Date = DateTime.MinValue;
                            m_MapiMessageToSave = MapiMessage.FromMailMessage(m_MessageToConvert, MapiConversionOptions.UnicodeFormat);
                        }

                    }
                }

                // If the failure came after FromMailMessage, the partly filled message is still
                // saved here.
                if (m_MapiMessageToSave != null)
                {
                    try
                    {
                        // Clears only the unsent flag, so the saved item is not marked as an
                        // unsent draft, and keeps all other flags.
                        m_MapiMessageToSave.SetMessageFlags(m_MapiMessageToSave.Flags & ~MapiMessageFlags.MSGFLAG_UNSENT);
                        m_MapiMessageToSave.Save(p_msgFilePath);
                        //To delete the attachment in case of embedded message
                        if (isRecursive != 0)
                            attachmentFiles.Add(p_msgFilePath);
                        blnStatus = true;
                    }
                    catch (Exception _objException)
                    {
                        m_objLogFile.Error("MessagingHelper.convertEmailItemToMsg() : " + _objException.Message + " :: " + _objException.StackTrace);
                    }
                }
                else
                    blnStatus = false;

                if (m_MessageToConvert != null)
                {
                    m_MessageToConvert.Dispose();
                    m_MessageToConvert = null;
                }

                if (m_MapiMessageToSave != null)
                {
                    m_MapiMessageToSave.Dispose();
                    m_MapiMessageToSave = null;
                }
                if (m_AsposeEmailAttachment != null)
                {
                    m_AsposeEmailAttachment.Dispose();
                    m_AsposeEmailAttachment = null;
                }
            }
            catch (Exception objException)
            {
                m_objLogFile.Error(objException.Message + " :: " + objException.StackTrace);
            }
            finally
            {
                // Only the outermost call deletes the listed files, including those added by
                // nested calls. Each deletion failure is ignored, so a locked file is left on
                // disk.
                if (isRecursive == 0)
                {
                    if (attachmentFiles != null)
                    {
                        foreach (String currMsgFile in attachmentFiles)
                        {
                            try
                            {
                                System.IO.File.Delete(currMsgFile);
                            }
                            catch (Exception ex) { }
                        }
                    }
                }
            }
            // True only when Save succeeded. A failed attachment, recipient or body step does not
            // change it.
            return blnStatus;
        }
        #endregion
    }
}
