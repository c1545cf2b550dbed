/*
 * Reads an email, from an EML file path or from raw MIME bytes, into the shared m_objMail object.
 * The MailBee parser is tried first, and the Chilkat parser takes over when MailBee yields no
 * usable header, no sender or recipient, or no date. The Chilkat mapping fills the recipients,
 * bodies, sender, importance and code page, then builds one attachment list from regular
 * attachments, related items and attached messages, raising eGetAttachment for each item. Attached
 * messages are written briefly to a temp folder so their raw bytes can be captured. Failures are
 * logged through m_objLogFile and reported as false or empty results rather than thrown, so
 * m_objMail must already exist before any mapping call.
 */
#region Namespaces
using System;
using System.Windows.Forms;
using System.IO;
using System.Collections;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using System.ComponentModel;
using Microsoft.Win32;
using log4net;
using DSOFile;
using System.Diagnostics;
using TORTEZA.SysMessagingItems;
using System.Text;
using TORTEZA.MailExaminerCommon;
using System.Net.Sockets;


#endregion

namespace TORTEZA.MessagingHelper
{
    public partial class MailManipulator
    {

        #region Functional Methods
        /// <summary>
        /// Gets the md5 value.
        /// </summary>
        /// <param name="p_objMetaDataProperties">The p_obj meta data properties.</param>
        /// <returns></returns>
        [MethodImplAttribute(MethodImplOptions.NoInlining)]
        public String GetMD5Value(MetaDataProperties p_objMetaDataProperties)
        {
            // The name is only used to prefix the log entry, so a failure can be traced back to
            // this method.
            const string functionName = "GetMD5Value";
            // Stays empty unless the calculator returns a value, so callers get an empty string,
            // not null, after any failure.
            var result = string.Empty;
            MailHashing.MailHashCalculator objHashCalculator = null;
            try
            {
                objHashCalculator = new MailHashing.MailHashCalculator();

                // A configured, non-empty HashPropertiesList limits the hash to those properties;
                // a null or empty list falls back to the calculator's default property set.
                if (HashPropertiesList != null && HashPropertiesList.Count > 0)
                    result = objHashCalculator.GetDocumentHashCode(p_objMetaDataProperties, HashPropertiesList);
                else
                    result = objHashCalculator.GetDocumentHashCode(p_objMetaDataProperties);

            }
            catch (Exception ex)
            {
                // The exception is logged and swallowed, so an empty string is the only sign that
                // hashing failed.
                m_objLogFile.Error(LogPrefix + functionName, ex);
            }
            return result;
        }


        /// <summary>
        /// Gets the size of the file.
        /// </summary>
        /// <param name="p_strSourceFilePath">The p_STR source file path.</param>
        /// <returns></returns>
        [MethodImplAttribute(MethodImplOptions.NoInlining)]
        public long GetFileSize(string p_strSourceFilePath)
        {
            // Only returned for an existing file; a zero-byte file gives 0, which stays distinct
            // from the -1 used for every failure case.
            long llFileSize = 0;
            try
            {
                // A null or empty path returns -1 without touching the file system.
                if (string.IsNullOrEmpty(p_strSourceFilePath))
                    return -1;
                // A missing file and an existing one that throws while being read both end in -1,
                // so callers cannot tell them apart.
                if (File.Exists(p_strSourceFilePath))
                {
                    FileInfo objFileInfo = new FileInfo(p_strSourceFilePath);
                    llFileSize = objFileInfo.Length;
                    return llFileSize;
                }
                return -1;
            }
            catch (Exception ex)
            {
                // Any IO or permission error is logged and mapped to -1 rather than rethrown.
                m_objLogFile.Error(ex.Message + "-" + ex.StackTrace);
                return -1;
            }

        }

        /// <summary>
        /// Removes the invalid chars from file name.
        /// </summary>
        /// <param name="filename">The filename.</param>
        /// <returns></returns>
        [MethodImplAttribute(MethodImplOptions.NoInlining)]
        public string RemoveInvalidCharsFromFileName(string filename)
        {
            // The input must be non-null, because Replace is called on it; callers in this class
            // check for empty names first or run the call inside a try.
            string result = filename;
            // Each character the platform rejects in a file name becomes an underscore; on
            // Windows, for example, "a/b:c" becomes "a_b_c".
            foreach (char invalidChar in Path.GetInvalidFileNameChars())
            {
                result = result.Replace(invalidChar, '_');
            }
            // Names are cut to their first 250 characters, which can drop the extension from a
            // very long name.
            if (result.Length > 250)
            {
                result = result.Substring(0, 250);
            }
            return result;
        }

        /// <summary>
        /// Sets the embedded message attachment.
        /// </summary>
        /// <param name="p_objAttachment">The p_obj attachment.</param>
        /// <param name="p_objEmailMessage">The p_obj email message.</param>
        /// <param name="p_strPersistFolder">The p_STR persist folder.</param>
        /// <returns></returns>
        [MethodImplAttribute(MethodImplOptions.NoInlining)]
        private bool SetEmbeddedMessageAttachment(Attachment p_objAttachment, Chilkat.Email p_objEmailMessage, string p_strPersistFolder)
        {
            // The three guards return false before anything is written, so a missing folder or
            // attachment leaves AsArray unchanged.
            if (string.IsNullOrEmpty(p_strPersistFolder))
                return false;
            if (!Directory.Exists(p_strPersistFolder))
                return false;
            if (p_objAttachment == null)
                return false;
            // An attachment with content but no name gets one from the message subject, such as
            // subject "Re: plan" giving "Re_ plan.eml".
            if (string.IsNullOrEmpty(p_objAttachment.FileName) && p_objAttachment.FileSize > 0)
            {
                p_objAttachment.FileName = RemoveInvalidCharsFromFileName(p_objEmailMessage.Subject) + ".eml";
            }
            // Still no name here means the attachment was empty and unnamed, so nothing is
            // written.
            if (string.IsNullOrEmpty(p_objAttachment.FileName))
                return false;
            // The name is sanitised again because a caller-supplied FileName may hold characters
            // that SaveEml could not use as a path.
            p_objAttachment.FileName = RemoveInvalidCharsFromFileName(p_objAttachment.FileName);
            if (p_objEmailMessage != null)
            {
                try
                {

                    // A leftover file with the same name is removed first, so the bytes read back
                    // are those of this message only.
                    if (File.Exists(p_strPersistFolder + "\\" + p_objAttachment.FileName))
                        File.Delete(p_strPersistFolder + "\\" + p_objAttachment.FileName);

                    // SaveEml reports failure by returning false, and in that case the method
                    // falls through to return false with no temp file to remove.
                    if (p_objEmailMessage.SaveEml(p_strPersistFolder + "\\" + p_objAttachment.FileName))
                    {
                        // The whole EML is held in memory as the attachment bytes, so the temp
                        // file is only needed between the save and this read.
                        p_objAttachment.AsArray = File.ReadAllBytes(p_strPersistFolder + "\\" + p_objAttachment.FileName);
                        // The temp copy is removed at once, so the persist folder serves only as
                        // scratch space and holds nothing afterwards.
                        File.Delete(p_strPersistFolder + "\\" + p_objAttachment.FileName);
                        return true;
                    }

                }
                catch (Exception ex)
                {
                    m_objLogFile.Error(ex.Message + "-" + ex.StackTrace);
                }
            }
            // Reached when the message is null, the save fails or an IO error was logged.
            return false;
        }

        /// <summary>
        /// Gets the attachment info from embeded mail.
        /// </summary>
        /// <param name="p_objEmbededMail">The p_obj embeded mail.</param>
        /// <returns></returns>
        [MethodImplAttribute(MethodImplOptions.NoInlining)]
        public Attachment GetAttachmentInfoFromEmbededMail(ref Mail p_objEmbededMail)
        {
            // A new Attachment is filled from the mail's own fields, so it describes the embedded
            // message as one item in its parent's attachment list.
            Attachment objAttachment = new Attachment();
            objAttachment.IsEmbeded = true;
            // The ID, path and timestamps come from the mail as they stand; MapEmailToMail sets
            // the ID and EmbededFileName before calling here.
            objAttachment.Attachment_ID = p_objEmbededMail.Attachment_ID;
            objAttachment.FileName = p_objEmbededMail.EmbededFileName;
            objAttachment.FileSize = p_objEmbededMail.Size;
            objAttachment.Attachment_Path = p_objEmbededMail.Attachment_Path;
            // The display name is the file name without any sanitising, and may be null when the
            // mail had no name.
            objAttachment.DisplayName = objAttachment.FileName;
            objAttachment.CreationTime = p_objEmbededMail.CreationTime;
            objAttachment.LastModificationTime = p_objEmbededMail.LastModificationTime;


            // An empty name gives an empty extension instead of letting Path.GetExtension run on
            // null.
            if (!string.IsNullOrEmpty(objAttachment.FileName))
                objAttachment.Extension = Path.GetExtension(objAttachment.FileName);
            else
                objAttachment.Extension = string.Empty;

            return objAttachment;
        }

        /// <summary>
        /// Joins two values with a separator.
        /// </summary>
        /// <param name="p_strFirst">The first value.</param>
        /// <param name="p_strSecond">The second value.</param>
        /// <returns></returns>
        [MethodImplAttribute(MethodImplOptions.NoInlining)]
        private string ConcatWithSeparator(string p_strFirst, string p_strSecond)
        {
            // The first value is an alias or empty, for example "attachment_-3" or "-3".
            return p_strFirst + "-" + p_strSecond;
        }

        /// <summary>
        /// Mails the header properties mapping using chilkat.
        /// </summary>
        /// <param name="p_strEMLFilePath">The p_STR EML file path.</param>
        /// <param name="p_strFolderPath">The p_STR folder path.</param>
        /// <returns></returns>
        [MethodImplAttribute(MethodImplOptions.NoInlining)]
        public bool MailHeaderPropertiesMappingUsingChilkat(string p_strEMLFilePath, string p_strFolderPath, string p_strTempPath)
        {
            // The Chilkat object is created inside the try, so the finally only disposes it when
            // construction got that far.
            Chilkat.Email objEmailMessage = null;
            if (string.IsNullOrEmpty(p_strEMLFilePath))
                return false;
            if (File.Exists(p_strEMLFilePath))
            {
                try
                {
                    objEmailMessage = new Chilkat.Email();
                    // LoadEml signals a parse failure by returning false instead of throwing.
                    bool blnMessageLoaded = objEmailMessage.LoadEml(p_strEMLFilePath);
                    if (!blnMessageLoaded)
                    {
                        // Throwing here routes load failures into the shared catch, which logs
                        // them and returns false.
                        throw new Exception(objEmailMessage.LastErrorText);
                    }
                    // The returned Email is the same instance that was passed in, so ignoring it
                    // here loses nothing.
                    MapEmailToMail(p_strFolderPath, p_strTempPath, objEmailMessage);
                }
                catch (Exception ex)
                {
                    m_objLogFile.Error(ex.Message + "-" + ex.StackTrace);
                    return false;
                }
                finally
                {
                    // Disposal runs after both success and failure, releasing the Chilkat object
                    // before the method returns.
                    if (objEmailMessage != null)
                        objEmailMessage.Dispose();
                    objEmailMessage = null;
                }
            }
            else
            {
                // A missing file does not reach the catch, so it ends in the true return below.
                m_objLogFile.Info("EML File Does not Exist");
            }
            // Load failures are raised as exceptions so they are logged with Chilkat's
            // LastErrorText, and the method returns false. A missing file is only logged at
            // Info level and gives true.
            return true;
        }

        /// <summary>
        /// Mails the header properties mapping using chilkat.
        /// </summary>
        /// <param name="p_mimeContent">Content of the p_MIME.</param>
        /// <param name="p_strFolderPath">The p_STR folder path.</param>
        /// <returns></returns>
        [MethodImplAttribute(MethodImplOptions.NoInlining)]
        public bool MailHeaderPropertiesMappingUsingChilkat(byte[] p_mimeContent, string p_strFolderPath, string p_strTempPath)
        {
            string strMimeContent = null;
            Chilkat.Email objEmailMessage = null;
            if (p_mimeContent == null)
                return false;
            try
            {
                // Each call uses a fresh Chilkat object, so nothing parsed by an earlier call
                // carries into this one.
                objEmailMessage = new Chilkat.Email();
                // The bytes are decoded as UTF-8, so raw 8-bit UTF-8 headers and bodies keep their
                // characters; encoded-word and base64 content is pure ASCII and reads the same.
                strMimeContent = System.Text.Encoding.UTF8.GetString(p_mimeContent);
                bool blnMessageLoaded = objEmailMessage.SetFromMimeText(strMimeContent);
                if (!blnMessageLoaded)
                {
                    throw new Exception(objEmailMessage.LastErrorText);
                }
                // The same instance comes back, so the finally still disposes the object that was
                // loaded.
                objEmailMessage = MapEmailToMail(p_strFolderPath, p_strTempPath, objEmailMessage);
            }
            catch (Exception ex)
            {
                m_objLogFile.Error("EML File Does not Exist" + ex.Message + "-" + ex.StackTrace);
                return false;
            }
            finally
            {
                if (objEmailMessage != null)
                    objEmailMessage.Dispose();
                strMimeContent = null;
            }
            // A full collection runs only after a successful map, since the catch returns before
            // reaching it.
            GC.Collect();
            return true;
        }
        #endregion

        [MethodImplAttribute(MethodImplOptions.NoInlining)]
        private Chilkat.Email MapEmailToMail(string strFolderPath, string p_strTempPath, Chilkat.Email objEmailMessage)
        {
            // These locals are reused by the To, CC and BCC loops below, each of which resets them
            // first.
            string strRecepients = string.Empty;
            string strEmail = string.Empty;
            Encoding objEncoding = null;
            try
            {
                // Fields are written straight onto the shared m_objMail, overwriting whatever an
                // earlier message left there.
                m_objMail.m_strFolderPath = strFolderPath;
                // Size is the size Chilkat reports for the parsed message, not a byte count taken
                // here.
                m_objMail.Size = objEmailMessage.Size;
                // One local date fills creation, sent, last-modified and (further down) received
                // times, so all four hold the same value.
                m_objMail.CreationTime = objEmailMessage.LocalDate;
                m_objMail.SentOn = objEmailMessage.LocalDate;
                m_objMail.LastModificationTime = objEmailMessage.LocalDate;
                // The full header text is kept as it stands, alongside the individual fields
                // mapped below.
                m_objMail.TransportMessageHeader = objEmailMessage.Header;

                // With no X-Priority header the Importance already on m_objMail is left unchanged.
                string priority = objEmailMessage.GetHeaderField("X-Priority");
                if (!string.IsNullOrEmpty(priority))
                {
                    // Lowercasing and dropping colons lets values such as "High" or "1:" match the
                    // cases below.
                    priority = priority.ToLower().Replace(":", "");
                    // Only whole values match; "1 (Highest)" becomes "1 (highest)", matches no
                    // case and ends up Normal through the default branch.
                    switch (priority)
                    {
                        case "high":
                        case "1":
                        case "urgent":
                            m_objMail.Importance = EImportance.High;
                            break;
                        case "low":
                        case "5":
                            m_objMail.Importance = EImportance.Low;
                            break;
                        case "normal":
                        case "3":
                            m_objMail.Importance = EImportance.Normal;
                            break;
                        // Any unlisted value, such as "2" or "4", maps to Normal.
                        default:
                            m_objMail.Importance = EImportance.Normal;
                            break;
                    }
                }

                // Each recipient list starts empty, so a message with no To entries sets To to an
                // empty string, not null.
                strRecepients = strEmail = string.Empty;
                // Recipients are joined with ", "; for three To entries "a", "b", "c" the result
                // is "a, b, c".
                for (int jntToCount = 0; jntToCount < objEmailMessage.NumTo; jntToCount++)
                {
                    strEmail = objEmailMessage.GetTo(jntToCount);
                    if (!string.IsNullOrEmpty(strEmail))
                    {
                        strRecepients += strEmail;

                        // Whether a separator follows is decided by the index against the total
                        // count, not by how many entries were kept.
                        if ((jntToCount + 1) < objEmailMessage.NumTo)
                            strRecepients += ", ";
                    }

                }
                // CC and BCC below build their strings the same way as To.
                m_objMail.To = strRecepients;

                strRecepients = strEmail = string.Empty;
                for (int intCCCount = 0; intCCCount < objEmailMessage.NumCC; intCCCount++)
                {
                    strEmail = objEmailMessage.GetCC(intCCCount);
                    if (!string.IsNullOrEmpty(strEmail))
                    {
                        strRecepients += strEmail;

                        if ((intCCCount + 1) < objEmailMessage.NumCC)
                            strRecepients += ", ";
                    }

                }
                m_objMail.CC = strRecepients;

                strRecepients = strEmail = string.Empty;
                for (int intBCCCount = 0; intBCCCount < objEmailMessage.NumBcc; intBCCCount++)
                {
                    strEmail = objEmailMessage.GetBcc(intBCCCount);
                    if (!string.IsNullOrEmpty(strEmail))
                    {
                        strRecepients += strEmail;

                        if ((intBCCCount + 1) < objEmailMessage.NumBcc)
                            strRecepients += ", ";
                    }

                }
                m_objMail.BCC = strRecepients;
                // The generic Body is a starting value; it is replaced further down when a charset
                // is present and a plain-text part exists.
                m_objMail.Body = objEmailMessage.Body;

                // Code page, HTML body and plain-text body are only set when the message names a
                // charset.
                if (!string.IsNullOrEmpty(objEmailMessage.Charset))
                {
                    try
                    {
                        // An unknown charset name makes GetEncoding throw; that is logged and
                        // InternetCodepage keeps its earlier value.
                        objEncoding = System.Text.Encoding.GetEncoding(objEmailMessage.Charset);
                        m_objMail.InternetCodepage = objEncoding.CodePage;
                    }
                    catch (Exception ex)
                    {
                        // The body extraction below runs even when the charset lookup failed.
                        objEncoding = null;
                        m_objLogFile.Error(ex.Message + "-" + ex.StackTrace);
                    }
                    try
                    {
                        // The HTML and plain-text parts are read independently, so a message with
                        // both fills both fields.
                        if (objEmailMessage.HasHtmlBody()) m_objMail.HTMLBody = objEmailMessage.GetHtmlBody();
                        // The plain-text part, when present, replaces the Body taken from
                        // objEmailMessage.Body above.
                        if (objEmailMessage.HasPlainTextBody()) m_objMail.Body = objEmailMessage.GetPlainTextBody();
                    }
                    catch (Exception ex)
                    {
                        m_objLogFile.Error(ex.Message + "-" + ex.StackTrace);
                    }
                }

                // Chilkat's parsed sender name and address are the defaults; the header scan below
                // may replace them.
                m_objMail.SenderName = objEmailMessage.FromName;
                m_objMail.SenderEmailAddress = objEmailMessage.FromAddress;
                try
                {
                    // Every header field is scanned, so when several From fields exist the later
                    // ones write over the results of earlier ones.
                    int intCount = objEmailMessage.NumHeaderFields;
                    for (int intcnt = 0; intcnt < intCount; intcnt++)
                    {
                        string strHeaderFieldName = objEmailMessage.GetHeaderFieldName(intcnt);
                        // The name comparison is lowercased, so "From" and "FROM" both match.
                        if (strHeaderFieldName.ToLower().Equals("from"))
                        {
                            string strHeaderFieldVal = objEmailMessage.GetHeaderField(strHeaderFieldName);
                            if (!string.IsNullOrEmpty(strHeaderFieldVal))
                            {
                                // Only quoted display names are split by hand here; an unquoted
                                // From keeps Chilkat's values unless the name is empty.
                                if (strHeaderFieldVal.Contains("\""))
                                {
                                    try
                                    {
                                        // Reads the same field again; the value is the one already
                                        // checked just above.
                                        string key = objEmailMessage.GetHeaderField(strHeaderFieldName);
                                        // For the value "\"N\" <u>", the name becomes "\"N\" "
                                        // (quotes and trailing space kept) and the address becomes
                                        // "u".
                                        if (key.Contains("<") && key.Contains(">"))
                                        {
                                            // Name and address both use the first "<" in the
                                            // value.
                                            m_objMail.SenderName = key.Substring(0, key.IndexOf("<"));

                                            int startblc = key.IndexOf("<");
                                            int endbrc = key.IndexOf(">");

                                            // The length of the text between the first "<" and the
                                            // first ">"; when ">" comes before "<" it is negative,
                                            // Substring throws and the empty catch keeps the
                                            // earlier values.
                                            int brcLength = endbrc - startblc - 1;

                                            // The address is exactly the text between the
                                            // brackets, with no trimming.
                                            m_objMail.SenderEmailAddress = key.Substring(key.IndexOf("<") + 1, brcLength);
                                        }
                                        else
                                            m_objMail.SenderEmailAddress = objEmailMessage.GetHeaderField(strHeaderFieldName); 
                                    }
                                    catch (Exception) { }
                                }
                                // Without quotes the parsed name stays; the whole header
                                // stands in only for a sender with no name, a bare address.
                                else if (string.IsNullOrEmpty(m_objMail.SenderName))
                                    m_objMail.SenderName = objEmailMessage.GetHeaderField(strHeaderFieldName);
                            }
                        }
                        // Clearing the name only drops this loop's reference to it.
                        strHeaderFieldName = null;
                    }
                }
                catch (Exception ex)
                {
                    m_objLogFile.Error("SenderEmailAddress Exception:" + ex.Message + "-" + ex.StackTrace);
                }

                // Received time comes from the same local date used above for sent, creation and
                // last-modified.
                m_objMail.Subject = objEmailMessage.Subject;
                m_objMail.ReceivedDateTime = objEmailMessage.LocalDate;
                m_objMail.ReplyTo = objEmailMessage.ReplyTo;
                m_objMail.XMailer = objEmailMessage.Mailer;

                // One variable is reused by all three attachment loops; each loop assigns a new
                // Attachment before filling it.
                Attachment objAttachment = null;
                // A single list gathers regular attachments first, then related items, then
                // attached messages, in that order.
                ArrayList objAttachmentsList = new ArrayList();
                for (int intAttachNo = 0; intAttachNo < objEmailMessage.NumAttachments; intAttachNo++)
                {
                    try
                    {
                        // Creating the Attachment inside the try means a failure while building
                        // the ID still leaves a usable object for the steps below.
                        objAttachment = new Attachment();
                        objAttachment.Attachment_ID = new AttachmentID();
                        // The item ID is taken from m_objMail, so every attachment points back to
                        // the mail being mapped.
                        objAttachment.Attachment_ID.m_objItemID = m_objMail.m_objMailID;
                        objAttachment.Attachment_ID.m_objItemID.m_strGenericID = m_objMail.m_objMailID.m_strMailID;
                        // Each loop writes the ID in the form GetAttachmentUsingChilkat reads, with
                        // its own index: C_A for regular attachments, C_B for related items and
                        // no alias for attached messages.
                        objAttachment.Attachment_ID.m_strAttachmentID = ConcatWithSeparator(SysMessagingCommonDefinition.C_A, Convert.ToString(intAttachNo));
                    }
                    catch (Exception)
                    { }
                    // AttachmentNo is the position in the combined list; with two regular
                    // attachments the first related item gets 2 while its ID index is 0.
                    objAttachment.AttachmentNo = objAttachmentsList.Count;
                    objAttachment.FileName = objEmailMessage.GetAttachmentFilename(intAttachNo);
                    objAttachment.ContentID = objEmailMessage.GetAttachmentContentID(intAttachNo);
                    objAttachment.FileSize = objEmailMessage.GetAttachmentSize(intAttachNo);
                    // The attachment bytes are held in memory on the Attachment object.
                    objAttachment.AsArray = objEmailMessage.GetAttachmentData(intAttachNo);

                    // A name with no extension is passed with the bytes to
                    // GetFileExtensionFromByteArray, and its result replaces FileName.
                    if (string.IsNullOrEmpty(Path.GetExtension(objAttachment.FileName)))
                    {
                        objAttachment.FileName = GetFileExtensionFromByteArray(objAttachment.AsArray, objAttachment.FileName);
                    }
                    objAttachment.DisplayName = objAttachment.FileName;
                    objAttachment.IsEmbeded = false;
                    try
                    {
                        // The extension is read from a sanitised copy, but FileName itself keeps
                        // its unsanitised form.
                        if (!string.IsNullOrEmpty(objAttachment.FileName))
                            objAttachment.Extension = Path.GetExtension(RemoveInvalidCharsFromFileName(objAttachment.FileName));
                        else
                            objAttachment.Extension = string.Empty;
                    }
                    catch (Exception ex)
                    {
                        m_objLogFile.Error(ex.Message + "-" + ex.StackTrace);
                    }
                    try
                    {
                        // An unnamed attachment points at the folder itself; otherwise trailing
                        // backslashes are trimmed so "C:\out\" and "a.pdf" give "C:\out\a.pdf".
                        if (string.IsNullOrEmpty(objAttachment.FileName))
                            objAttachment.Attachment_Path = strFolderPath;
                        else
                            objAttachment.Attachment_Path = strFolderPath.TrimEnd(new char[] { '\\' }) + @"\" + objAttachment.FileName;
                    }
                    catch { }
                    // Each item is added before the event fires, so a handler sees it already
                    // counted in the list.
                    objAttachmentsList.Add(objAttachment);
                    // Subscribers receive each attachment as soon as it is built, before
                    // m_objMail.Attachments is set at the end.
                    if (eGetAttachment != null)
                        eGetAttachment(objAttachment);
                }

                for (int intRelatedAttachNo = 0; intRelatedAttachNo < objEmailMessage.NumRelatedItems; intRelatedAttachNo++)
                {
                    // Unlike the first loop, this one creates the Attachment before the try that
                    // builds its ID.
                    objAttachment = new Attachment();
                    try
                    {
                        objAttachment.Attachment_ID = new AttachmentID();
                        objAttachment.Attachment_ID.m_objItemID = m_objMail.m_objMailID;
                        objAttachment.Attachment_ID.m_objItemID.m_strGenericID = m_objMail.m_objMailID.m_strMailID;
                        objAttachment.Attachment_ID.m_strAttachmentID = ConcatWithSeparator(SysMessagingCommonDefinition.C_B, Convert.ToString(intRelatedAttachNo));
                    }
                    catch (Exception)
                    { }
                    // Numbering continues from the regular attachments, since the list count
                    // already includes them.
                    objAttachment.AttachmentNo = objAttachmentsList.Count;
                    objAttachment.FileName = objEmailMessage.GetRelatedFilename(intRelatedAttachNo);
                    objAttachment.ContentID = objEmailMessage.GetRelatedContentID(intRelatedAttachNo);
                    // Related items have no separate size call; FileSize is taken below from the
                    // length of these bytes.
                    objAttachment.AsArray = objEmailMessage.GetRelatedData(intRelatedAttachNo);
                    // Related items, such as inline images, are marked hidden to set them apart
                    // from regular attachments.
                    objAttachment.Hidden = true;
                    try
                    {
                        // The extension check runs inside a try, so a null related file name
                        // throws and is caught, leaving the name unchanged.
                        if (string.IsNullOrEmpty(Path.GetExtension(RemoveInvalidCharsFromFileName(objAttachment.FileName))))
                        {
                            objAttachment.FileName = GetFileExtensionFromByteArray(objAttachment.AsArray, objAttachment.FileName);
                        }
                    }
                    catch
                    {
                    }
                    objAttachment.DisplayName = objAttachment.FileName;
                    // Size is the byte count of the related data, whereas regular attachments use
                    // the size Chilkat reports.
                    objAttachment.FileSize = objAttachment.AsArray.Length;
                    objAttachment.IsEmbeded = false;
                    try
                    {
                        if (!string.IsNullOrEmpty(objAttachment.FileName))
                            objAttachment.Extension = Path.GetExtension(RemoveInvalidCharsFromFileName(objAttachment.FileName));
                        else
                            objAttachment.Extension = string.Empty;
                    }
                    catch (Exception ex)
                    {
                        m_objLogFile.Error(ex.Message + "-" + ex.StackTrace);
                    }
                    // Unlike the regular loop, this path-building step has no try of its own, so a
                    // failure here reaches the outer catch and ends the mapping.
                    if (string.IsNullOrEmpty(objAttachment.FileName))
                        objAttachment.Attachment_Path = strFolderPath;
                    else
                        objAttachment.Attachment_Path = strFolderPath.TrimEnd(new char[] { '\\' }) + @"\" + objAttachment.FileName;


                    objAttachmentsList.Add(objAttachment);
                    if (eGetAttachment != null)
                        eGetAttachment(objAttachment);
                }

                // Each attached message is handled in its own try, so one failure is logged and
                // the loop goes on to the next.
                for (int intAttachedMessageNo = 0; intAttachedMessageNo < objEmailMessage.NumAttachedMessages; intAttachedMessageNo++)
                {
                    // Chilkat's name for the attached message is sanitised when present; a null
                    // name is kept for the subject fallback below.
                    string strEMLFileName = objEmailMessage.GetAttachedMessageFilename(intAttachedMessageNo);
                    if (strEMLFileName != null)
                        strEMLFileName = RemoveInvalidCharsFromFileName(strEMLFileName);

                    try
                    {
                        Chilkat.Email objTemp = objEmailMessage.GetAttachedMessage(intAttachedMessageNo);
                        // With no name, the subject plus ".eml" is used; with neither, the name
                        // stays empty and SetEmbeddedMessageAttachment may fill it later.
                        if (string.IsNullOrEmpty(strEMLFileName))
                        {
                            if (!string.IsNullOrEmpty(objTemp.Subject))
                            {
                                strEMLFileName = objTemp.Subject + ".eml";
                                strEMLFileName = RemoveInvalidCharsFromFileName(strEMLFileName);
                            }
                        }

                        Mail objAttachMessage = null;
                        // The attachment number is passed as this loop's index. It is also
                        // reused for Attachment_ID below, so both agree.
                        if (TryConvertEmail(objTemp, out objAttachMessage, ConcatWithSeparator(string.Empty, Convert.ToString(intAttachedMessageNo)), strFolderPath, p_strTempPath))
                        {
                            // Only messages that TryConvertEmail converts are added; any other is
                            // skipped without an entry in the list.
                            objAttachMessage.Size = objTemp.Size;
                            try
                            {
                                objAttachMessage.Attachment_ID = new AttachmentID();
                                objAttachMessage.Attachment_ID.m_objItemID = m_objMail.m_objMailID;
                                objAttachMessage.Attachment_ID.m_objItemID.m_strGenericID = m_objMail.m_objMailID.m_strMailID;
                                objAttachMessage.Attachment_ID.m_strAttachmentID = ConcatWithSeparator(string.Empty, Convert.ToString(intAttachedMessageNo));
                            }
                            catch (Exception)
                            { }
                            // The name set here is what GetAttachmentInfoFromEmbededMail copies
                            // into FileName and DisplayName.
                            objAttachMessage.EmbededFileName = strEMLFileName;

                            // The new Attachment takes its ID, size, name and times from the
                            // converted message.
                            objAttachment = GetAttachmentInfoFromEmbededMail(ref objAttachMessage);

                            // This writes the message to p_strTempPath and reads it back into
                            // AsArray, so it must run before objTemp is disposed.
                            SetEmbeddedMessageAttachment(objAttachment, objTemp, p_strTempPath);
                            // The child Email is released once its bytes have been captured.
                            if (objTemp != null)
                            {
                                objTemp.Dispose();
                                objTemp = null;
                            }

                            // FileName here may differ from strEMLFileName, because
                            // SetEmbeddedMessageAttachment may fill it from the subject and
                            // sanitise it, so the path is built from FileName.
                            if (string.IsNullOrEmpty(objAttachment.FileName))
                                objAttachment.Attachment_Path = strFolderPath;
                            else
                                objAttachment.Attachment_Path = strFolderPath + @"\" + objAttachment.FileName;


                            // The converted Mail stays reachable from the attachment, so callers
                            // can walk into nested messages.
                            objAttachment.EmbeddedMessage = objAttachMessage;
                            // AttachmentNo is set just before adding, so it equals this item's
                            // index in the combined list.
                            objAttachment.AttachmentNo = objAttachmentsList.Count;
                            objAttachmentsList.Add(objAttachment);
                            if (eGetAttachment != null)
                                eGetAttachment(objAttachment);
                        }
                    }
                    catch (Exception ex)
                    {
                        m_objLogFile.Error(ex.Message + "-" + ex.StackTrace);
                    }
                }

                // The list is stored only after all three loops finish, so an exception before
                // this point leaves the earlier Attachments value in place.
                m_objMail.Attachments = objAttachmentsList;
                // The message class is set whether or not any attachments were found.
                m_objMail.m_objIPMClassType = IPMClassType.IPM_NOTE_ATTACH;
            }
            catch (Exception ex)
            {
                // Any failure outside the inner tries is logged and swallowed, leaving m_objMail
                // partly filled.
                m_objLogFile.Error(ex.Message + "-" + ex.StackTrace);
            }
            // Returns the instance it was given, so callers still own it and must dispose it.
            return objEmailMessage;
        }

        /// <summary>
        /// Mails the header properties mapping.
        /// </summary>
        /// <param name="p_mimeContent">Content of the p_MIME.</param>
        /// <param name="p_strFolderPath">The p_STR folder path.</param>
        /// <returns></returns>
        [MethodImplAttribute(MethodImplOptions.NoInlining)]
        public bool MailHeaderPropertiesMapping(byte[] p_mimeContent, string p_strFolderPath, string p_strTempPath, AttachFilterOptions p_oAttachmentFilter)
        {
            // MailBee is the first parser; Chilkat only handles messages that fail the checks
            // below.
            MailBee.Mime.MailMessage objMailMessage = null;
            if (p_mimeContent == null)
                return false;
            try
            {
                objMailMessage = new MailBee.Mime.MailMessage();
                // The load result is not checked; the field tests below decide whether the parse
                // is usable.
                bool blnMessageLoaded = objMailMessage.LoadMessage(p_mimeContent);

                // Chilkat takes over when there is neither a Message-ID nor a raw header, when
                // both To and From are empty, or when both sent and received dates are unset.
                if ((((String.IsNullOrEmpty(objMailMessage.MessageID))
                    && String.IsNullOrEmpty(objMailMessage.RawHeader))
                    || (((objMailMessage.To == null) || (objMailMessage.To.Count == 0))
                    && ((objMailMessage.From == null) || String.IsNullOrEmpty(objMailMessage.From.AsString))))
                    || (objMailMessage.DateSent == DateTime.MinValue && objMailMessage.DateReceived == DateTime.MinValue))
                {
                    // The Chilkat path ignores the attachment filter, and the finally below still
                    // disposes the MailBee message after this return.
                    return MailHeaderPropertiesMappingUsingChilkat(p_mimeContent, p_strFolderPath, p_strTempPath);
                }
                else
                {
                    // Only this MailBee path uses p_oAttachmentFilter.
                    FillMailObject(p_strFolderPath, p_strTempPath, p_oAttachmentFilter, objMailMessage);
                }
                // Skipped on the Chilkat fallback, which runs its own collection in the byte
                // overload.
                GC.Collect();
            }
            catch (Exception ex)
            {
                m_objLogFile.Error(ex.Message + "-" + ex.StackTrace);
                return false;
            }
            finally
            {
                // Runs on every exit, including the early return to Chilkat, so the MailBee
                // message is always released once it has been created.
                if (objMailMessage != null)
                {
                    objMailMessage.Dispose();
                    objMailMessage = null;
                }
            }
            // This returns true whenever the content is non-null and loading and mapping did not
            // throw; an exception there is logged and gives false.
            return true;
        }

        /// <summary>
        /// Mails the header properties mapping.
        /// </summary>
        /// <param name="p_strEMLFilePath">The p_STR EML file path.</param>
        /// <returns></returns>
        [MethodImplAttribute(MethodImplOptions.NoInlining)]
        public bool MailHeaderPropertiesMapping(string p_strEMLFilePath, string p_strFolderPath, string p_strTempPath, AttachFilterOptions p_oAttachmentFilter)
        {
            // Same flow as the byte overload, but the message is loaded from a file path.
            MailBee.Mime.MailMessage objMailMessage = null;
            if (string.IsNullOrEmpty(p_strEMLFilePath))
                return false;
            if (File.Exists(p_strEMLFilePath))
            {
                try
                {
                    objMailMessage = new MailBee.Mime.MailMessage();
                    bool blnMessageLoaded = objMailMessage.LoadMessage(p_strEMLFilePath);
                    // The source path is recorded on m_objMail only when that object exists; the
                    // mapping calls below assume it does.
                    if (m_objMail != null)
                    {
                        m_objMail.m_strEMLFilePath = p_strEMLFilePath;
                    }

                    // Unlike the byte overload, a message with no dates does not send this path to
                    // Chilkat.
                    if ((((String.IsNullOrEmpty(objMailMessage.MessageID))
                        && String.IsNullOrEmpty(objMailMessage.RawHeader))
                        || (((objMailMessage.To == null) || (objMailMessage.To.Count == 0))
                        && ((objMailMessage.From == null) || String.IsNullOrEmpty(objMailMessage.From.AsString)))))
                    {
                        // Chilkat reloads the file from disk, and this overload does not run a
                        // collection afterwards.
                        return MailHeaderPropertiesMappingUsingChilkat(p_strEMLFilePath, p_strFolderPath, p_strTempPath);

                    }
                    else
                    {

                        FillMailObject(p_strFolderPath, p_strTempPath, p_oAttachmentFilter, objMailMessage);
                    }
                    // A full collection runs only after the MailBee mapping succeeds.
                    GC.Collect();
                }
                catch (Exception ex)
                {
                    m_objLogFile.Error(ex.Message + "-" + ex.StackTrace);
                    return false;
                }
                finally
                {
                    if (objMailMessage != null)
                        objMailMessage.Dispose();
                    objMailMessage = null;
                }
            }
            else
            {
                // A missing file is logged at Info level without touching m_objMail.
                m_objLogFile.Info("EML File Does not Exist");
            }
            // This returns true for a missing file as well. It returns false for a null or empty
            // path and when loading or mapping throws.
            return true;
        }
    }
}
