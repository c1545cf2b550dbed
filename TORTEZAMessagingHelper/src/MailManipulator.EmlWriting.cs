/*
 * Builds an EML file from a Mail item with Chilkat.Email, and can turn an EML file into a Unicode
 * MSG with Aspose.Email. convertEmailItemToEml sets the date and copies transport headers into the
 * message, using getInternetHeaderProps to parse them and addDictValuesToEmlHeader to add them. It
 * then picks the body and its charset, adds attachments, recipients, sender, subject and priority,
 * saves the file, and may put a BCC line in front of it. An embedded Mail attachment is written to
 * a temporary file by a nested call, read back in as data, and its path kept in the shared
 * attachmentFiles list. Only the outermost call, the one with isRecursive 0, deletes the files in
 * that list when it finishes.
 */
using System;
using System.Text;
using System.IO;
using System.Collections;
using System.Collections.Generic;
using log4net;

using TORTEZA;


namespace TORTEZA.MessagingHelper
{
    public partial class MailManipulator
    {
        #region Eml Helpers

        /// <summary>
        /// Writes p_emailItem to p_emlFilePath as EML and returns true only when SaveEml succeeds;
        /// an exception anywhere in the outer block is logged and gives false. The item is changed
        /// along the way: its header dictionary is replaced or extended, HTMLBody may be filled
        /// from RTF, To and BCC may be rewritten, and attachment FileName and Extension may be
        /// adjusted. p_tempFolderPath is only handed on to nested calls. isRecursive is 1 in those
        /// calls, so temporary files are deleted once, by the top call.
        /// </summary>
        public bool convertEmailItemToEml(ref TORTEZA.SysMessagingItems.Mail p_emailItem, string p_emlFilePath, string p_tempFolderPath, int isRecursive = 0)
        {
            bool blnResult = false;
            string strHTMLBody = null;
            string strCharSet = string.Empty;
            // Plain text taken from the RTF body; used as the plain body when no HTML body is
            // produced.
            string strRtfBodyClone = "";
            // Set when the Bcc list goes out as a raw header field; the step after saving then
            // does not add a second BCC line.
            bool blnHeaderAlsoIncludesBCC = false;
            Chilkat.Email objEml = null;

            try
            {
                objEml = new Chilkat.Email();

                // SentOn wins and ReceivedDateTime is used only when SentOn is DateTime.MinValue;
                // with both unset the message gets no date here.
                if (p_emailItem.SentOn != DateTime.MinValue)
                {
                    // SpecifyKind only relabels the value as local time without shifting it, so a
                    // SentOn of 10:00 is written as 10:00 in the local zone.
                    DateTime dtSentOn = System.DateTime.SpecifyKind(p_emailItem.SentOn, DateTimeKind.Local);
                    objEml.LocalDate = dtSentOn;
                }
                else
                {
                    if (p_emailItem.ReceivedDateTime != DateTime.MinValue)
                    {
                        DateTime dtReceivedTime = System.DateTime.SpecifyKind(p_emailItem.ReceivedDateTime, DateTimeKind.Local);
                        objEml.LocalDate = dtReceivedTime;
                    }
                }

                // A raw transport header wins: it is parsed into a new m_dictInternetHeaderProps,
                // which replaces any dictionary the item held, and that is copied into the EML.
                // Only without one is an existing non-empty dictionary copied.
                if (!String.IsNullOrEmpty(p_emailItem.TransportMessageHeader))
                {
                    // The flag reaches addDictValuesToEmlHeader as p_bAddContenTypeToHeader, so a
                    // Content-Type line from the transport header is not copied into the EML.
                    bool isGmail = false;
                    getInternetHeaderProps(p_emailItem.TransportMessageHeader, out p_emailItem.m_dictInternetHeaderProps, isGmail);
                    addDictValuesToEmlHeader(p_emailItem.m_dictInternetHeaderProps, ref  objEml, isGmail);
                }
                else
                {
                    if (p_emailItem.m_dictInternetHeaderProps != null && p_emailItem.m_dictInternetHeaderProps.Count > 0)
                    {
                        addDictValuesToEmlHeader(p_emailItem.m_dictInternetHeaderProps, ref  objEml, false);
                    }
                }

                // Makes sure the dictionary exists so the message-id lookup and Add below cannot
                // fail on null.
                if (p_emailItem.m_dictInternetHeaderProps == null)
                    p_emailItem.m_dictInternetHeaderProps = new Dictionary<string, ArrayList>();

                // When no message-id header came in, one is built from InternetMessageID and also
                // recorded in the item's dictionary. A parsed dictionary compares names without
                // regard to case, so "Message-ID" counts as present; a dictionary created just
                // above compares them exactly.
                string val_emlHDR = "message-id";
                if (!p_emailItem.m_dictInternetHeaderProps.ContainsKey(val_emlHDR))
                {
                    Dictionary<string, ArrayList> dictMessageIdHeader = new Dictionary<string, ArrayList>();

                    ArrayList arrMessageIds = new ArrayList();
                    if (!string.IsNullOrEmpty(p_emailItem.InternetMessageID))
                        arrMessageIds.Add(p_emailItem.InternetMessageID);
                    else
                    {
                        // An empty value is stored so the key is recorded, but
                        // addDictValuesToEmlHeader skips empty values, so no Message-ID field is
                        // written in that case.
                        arrMessageIds.Add("");
                    }
                    dictMessageIdHeader.Add(val_emlHDR, arrMessageIds);
                    addDictValuesToEmlHeader(dictMessageIdHeader, ref objEml, false);
                    p_emailItem.m_dictInternetHeaderProps.Add(val_emlHDR, arrMessageIds);
                }

                // A byte-array body is first read as UTF-8 only to find the charset it declares,
                // then decoded again with the encoding chosen below.
                if (p_emailItem.ByteArrHtmlBody != null && p_emailItem.ByteArrHtmlBody.Length > 0)
                {
                    var bodyHtml = new System.Text.UTF8Encoding().GetString(p_emailItem.ByteArrHtmlBody);
                    strCharSet = getCharSet(bodyHtml);

                    System.Text.Encoding objEncoding = null;
                    // An InternetCodepage other than -1 takes precedence over the charset declared
                    // in the HTML. An empty, Windows-1252 or unknown charset falls back to
                    // Windows-1252.
                    if (p_emailItem.InternetCodepage != -1)
                    {
                        // The code page number picks the encoding, and BodyName supplies the
                        // matching charset name, for example "utf-8" for code page 65001.
                        objEncoding = System.Text.Encoding.GetEncoding(p_emailItem.InternetCodepage);
                        strCharSet = objEncoding.BodyName;
                    }
                    else
                    {
                        // Only these two spellings and a blank name are caught here; any other
                        // spelling is passed to GetEncoding, which resolves known names without
                        // regard to case.
                        if ((strCharSet.Contains("windows-1252") || strCharSet.Contains("Windows-1252")) || strCharSet.Trim() == "")
                            objEncoding = Encoding.GetEncoding("Windows-1252");
                        else
                        {
                            try
                            {
                                objEncoding = Encoding.GetEncoding(strCharSet);
                                objEml.Charset = strCharSet;
                            }
                            catch (ArgumentException)
                            {
                                // The unknown name is dropped, so the EML is written in
                                // Windows-1252 as well.
                                strCharSet = string.Empty;
                            }
                        }
                    }

                    // Covers the path through the catch above, where no encoding was assigned.
                    if (objEncoding == null)
                        objEncoding = System.Text.Encoding.GetEncoding("Windows-1252");

                    // Final decoding of the raw bytes; content IDs of hidden attachments are later
                    // replaced in this string.
                    strHTMLBody = objEncoding.GetString(p_emailItem.ByteArrHtmlBody);
                }
                else if (!String.IsNullOrEmpty(p_emailItem.HTMLBody))
                {
                    // A string HTML body is used as it is; only its declared charset is read.
                    strCharSet = getCharSet(p_emailItem.HTMLBody);
                    strHTMLBody = p_emailItem.HTMLBody;
                }
                else if (!String.IsNullOrEmpty(p_emailItem.RTFBody))
                {
                    // Aspose converts the RTF to HTML, which is stored back on the item as
                    // HTMLBody. Any failure is swallowed, and strHTMLBody then stays null.
                    try
                    {
                        var objMapiMessage = new Aspose.Email.Mapi.MapiMessage();
                        objMapiMessage.SetBodyContent(p_emailItem.RTFBody, Aspose.Email.Mapi.BodyContentType.Rtf);
                        p_emailItem.HTMLBody = objMapiMessage.BodyHtml;
                        strHTMLBody = p_emailItem.HTMLBody;
                        objMapiMessage.Dispose();
                    }
                    catch (Exception exParam)
                    {
                    }

                    // A Windows Forms RichTextBox parses the RTF to get its plain text, which
                    // becomes the plain body when no HTML body is set.
                    if (!String.IsNullOrEmpty(p_emailItem.RTFBody) && String.IsNullOrEmpty(strRtfBodyClone))
                    {
                        using (var objRTFBox = new System.Windows.Forms.RichTextBox())
                        {
                            objRTFBox.Rtf = p_emailItem.RTFBody;

                            if (!String.IsNullOrEmpty(objRTFBox.Text))
                                strRtfBodyClone = objRTFBox.Text;
                        }
                    }
                    else
                        strHTMLBody = strRtfBodyClone;
                }

                // Each attachment goes down one of three paths. An embedded item is written to a
                // file or taken from bytes, a hidden one becomes related inline data, and any
                // other one is added as a data attachment. An exception in one attachment is
                // logged and the loop goes on.
                if (p_emailItem.Attachments != null && p_emailItem.Attachments.Count > 0)
                {
                    string strAttachmentNameOnly = string.Empty;
                    string strExt = string.Empty;
                    string strAttachFilePath = string.Empty;
                    bool blnNestedSaved = false;
                    int intNoOfFailed = 0;
                    int intNoOfHidden = 0;
                    int intCount = 0;
                    // attachmentFiles is shared with nested calls, which add their temporary paths
                    // to the same list.
                    if (attachmentFiles == null)
                        attachmentFiles = new List<string>();

                    foreach (TORTEZA.SysMessagingItems.Attachment objFileAttachment in p_emailItem.Attachments)
                    {
                        if (objFileAttachment != null)
                        {
                            try
                            {
                                // Skip the attachment if the attachment size is 50 MB or more
                                if (objFileAttachment.AsArray != null && objFileAttachment.AsArray.Length >= 50000000)
                                {
                                    // An attachment this large is skipped without logging and
                                    // without being counted.
                                    continue;
                                }

                                // strExt is later used as the extension of a nested message's
                                // temporary file, falling back to the attachment path's extension
                                // when Extension is empty.
                                strExt = objFileAttachment.Extension;

                                // Builds a random base name: a new GUID followed by the extension
                                // from Extension, FileName or DisplayName, in that order. For
                                // example, with Extension empty and FileName "report.pdf" this
                                // gives "<guid>.pdf", and strAttachmentNameOnly becomes the GUID
                                // part.
                                try
                                {
                                    string res_extn = string.Empty;
                                    // Get the extension from the attachment path if the extension is empty
                                    if (string.IsNullOrEmpty(strExt) && !string.IsNullOrEmpty(objFileAttachment.Attachment_Path))
                                    {
                                        strExt = Path.GetExtension(objFileAttachment.Attachment_Path);
                                    }

                                    // Get the extension from the FileName if the extension is empty
                                    if (!string.IsNullOrEmpty(objFileAttachment.Extension))
                                    {
                                        res_extn = Guid.NewGuid().ToString() + objFileAttachment.Extension;
                                    }
                                    else if (!string.IsNullOrEmpty(Path.GetExtension(objFileAttachment.FileName)))
                                    {
                                        res_extn = Guid.NewGuid().ToString() + Path.GetExtension(objFileAttachment.FileName);
                                    }

                                    // Get the extension from the DisplayName if the extension is empty
                                    if (string.IsNullOrEmpty(res_extn))
                                    {
                                        if (!string.IsNullOrEmpty(objFileAttachment.Extension))
                                        {
                                            res_extn = Guid.NewGuid().ToString() + objFileAttachment.Extension;
                                        }
                                        else if (!string.IsNullOrEmpty(Path.GetExtension(objFileAttachment.DisplayName)))
                                        {
                                            res_extn = Guid.NewGuid().ToString() + Path.GetExtension(objFileAttachment.DisplayName);
                                        }
                                    }

                                    res_extn = RemoveInvalidFileNameChars(res_extn);

                                    if (res_extn != null)
                                    {
                                        // Everything before the last dot becomes the name; a
                                        // string without a dot is used whole.
                                        if (res_extn.Contains("."))
                                            strAttachmentNameOnly = res_extn.Substring(0, res_extn.LastIndexOf("."));
                                        else
                                            strAttachmentNameOnly = res_extn;
                                    }
                                }
                                catch (Exception excep1)
                                {
                                    // If building the random name threw, the first non-empty name
                                    // among FileName, DisplayName and FileNameLong is cut at its
                                    // last dot. A name without a dot makes Substring throw, which
                                    // the empty catch absorbs.
                                    try
                                    {
                                        if (!string.IsNullOrEmpty(objFileAttachment.FileName))
                                            strAttachmentNameOnly = objFileAttachment.FileName.Substring(0, objFileAttachment.FileName.LastIndexOf('.'));
                                        else if (!string.IsNullOrEmpty(objFileAttachment.DisplayName))
                                            strAttachmentNameOnly = objFileAttachment.DisplayName.Substring(0, objFileAttachment.DisplayName.LastIndexOf('.'));
                                        else if (!string.IsNullOrEmpty(objFileAttachment.FileNameLong))
                                            strAttachmentNameOnly = objFileAttachment.FileNameLong.Substring(0, objFileAttachment.FileNameLong.LastIndexOf('.'));
                                    }
                                    catch (Exception excep) { }
                                }


                                if (objFileAttachment.IsEmbeded)
                                {
                                    // An embedded Mail is matched by its full type name in lower
                                    // case, as convertEmailItemToMsg does. Any other embedded type
                                    // falls through to the byte-array or path handling below.
                                    if (objFileAttachment.EmbeddedMessage != null && objFileAttachment.EmbeddedMessage.GetType().ToString().ToLower().Equals("torteza.sysmessagingitems.mail"))
                                    {
                                        // Numeric suffix appended to make the temporary file name
                                        // unique.
                                        int intCounter = 1;

                                        // Temporary files for nested messages are written beside
                                        // the output EML, not in p_tempFolderPath.
                                        string strTempFolderPath = Path.GetDirectoryName(p_emlFilePath);
                                        if (string.IsNullOrEmpty(strExt))
                                        {
                                            strExt = "wd";
                                        }

                                        if (string.IsNullOrEmpty(strAttachmentNameOnly))
                                            strAttachmentNameOnly = "noname";

                                        // For example, name "abc" and strExt ".eml" give "abc.eml"
                                        // in that folder; while the file exists the loop below
                                        // tries "abc1.eml", "abc2.eml" and so on.
                                        strAttachFilePath = strTempFolderPath + @"\" + strAttachmentNameOnly + strExt;

                                        while (File.Exists(strAttachFilePath))
                                            strAttachFilePath = strTempFolderPath + @"\" + strAttachmentNameOnly + intCounter++ + strExt;

                                        TORTEZA.SysMessagingItems.Mail objChildEmailItem = (TORTEZA.SysMessagingItems.Mail)objFileAttachment.EmbeddedMessage;
                                        // Only the exact, case-sensitive extension ".msg" goes to
                                        // the MSG writer, and every other one to this method. The
                                        // nested call gets isRecursive 1 so that it leaves the
                                        // cleanup to this call.
                                        if (strExt == ".msg")
                                        {
                                            blnNestedSaved = convertEmailItemToMsg(ref objChildEmailItem, strAttachFilePath, p_tempFolderPath, 1);
                                        }
                                        else
                                        {
                                            blnNestedSaved = convertEmailItemToEml(ref objChildEmailItem, strAttachFilePath, p_tempFolderPath, 1);
                                        }
                                        // Only a nested file that was written successfully is
                                        // attached and tracked.
                                        if (blnNestedSaved)
                                        {
                                            FileInfo objAttachFinfo = new FileInfo(strAttachFilePath);
                                            // A nested file over 30,000,000 bytes is logged and
                                            // not attached, but its path is still added to
                                            // attachmentFiles so it gets deleted.
                                            if (objAttachFinfo.Length <= 30000000)
                                            {
                                                try
                                                {
                                                    // Extension is cleared when FileName already ends
                                                    // with it, so "mail.eml" with Extension ".eml" is
                                                    // attached as "mail.eml" and not "mail.eml.eml". A
                                                    // null FileName throws here, and the empty catch
                                                    // absorbs it.
                                                    if (objFileAttachment.Extension == null) objFileAttachment.Extension = "wd";
                                                    if (!string.IsNullOrEmpty(objFileAttachment.Extension) && objFileAttachment.FileName.ToLower().EndsWith(objFileAttachment.Extension.ToLower()))
                                                        objFileAttachment.Extension = "";
                                                }
                                                catch { }
                                                objEml.AddDataAttachment(RemoveInvalidFileNameChars(objFileAttachment.FileName) + objFileAttachment.Extension, File.ReadAllBytes(strAttachFilePath));
                                            }
                                            else
                                            {
                                                m_objLogFile.Error("Content saved for embeded eml is larger than 30 MB, size is " + objAttachFinfo.Length.ToString());
                                                m_objLogFile.Error("Content that wasn't saved is for Attachement:" + objFileAttachment.FileName);
                                            }

                                            // Recording the path lets the top-level call delete
                                            // the temporary file at the end.
                                            attachmentFiles.Add(strAttachFilePath);
                                            intCount++;
                                        }
                                    }
                                    else
                                    {
                                        // An embedded attachment that is not a Mail is taken from
                                        // its bytes in memory, or else read from Attachment_Path.
                                        try
                                        {
                                            if (objFileAttachment.AsArray != null)
                                            {
                                                // GetFileExtension returns the part from the last
                                                // dot, or null when there is no dot.
                                                string strApndExt = GetFileExtension(RemoveInvalidFileNameChars(objFileAttachment.FileName));
                                                if (string.IsNullOrEmpty(strApndExt))
                                                {
                                                    strApndExt = "wd";
                                                    // FileName is changed on the item itself, so the
                                                    // appended text stays on the attachment after this
                                                    // call.
                                                    objFileAttachment.FileName += strApndExt;
                                                }
                                                objEml.AddDataAttachment(RemoveInvalidFileNameChars(objFileAttachment.FileName), objFileAttachment.AsArray);
                                            }
                                            else
                                            {
                                                if (File.Exists(objFileAttachment.Attachment_Path))
                                                {
                                                    // Extension is appended only when FileName has no
                                                    // extension of its own, for example "notes" with
                                                    // Extension ".txt" becomes "notes.txt".
                                                    string att_extn = Path.GetExtension(RemoveInvalidFileNameChars(objFileAttachment.FileName));
                                                    if (string.IsNullOrEmpty(att_extn))
                                                        objEml.AddDataAttachment(RemoveInvalidFileNameChars(objFileAttachment.FileName) + objFileAttachment.Extension, File.ReadAllBytes(objFileAttachment.Attachment_Path));
                                                    else
                                                        objEml.AddDataAttachment(RemoveInvalidFileNameChars(objFileAttachment.FileName), File.ReadAllBytes(objFileAttachment.Attachment_Path));
                                                    intCount++;
                                                }
                                                else
                                                {
                                                    // Logs what is known about an attachment that has
                                                    // neither bytes nor a file on disk, so it can be
                                                    // traced.
                                                    m_objLogFile.Debug("File Attachment path NOT FOUND for below attachment");
                                                    if (!string.IsNullOrEmpty(objFileAttachment.FileName))
                                                    {
                                                        m_objLogFile.Debug("Attachment.FileName:" + objFileAttachment.FileName);
                                                    }
                                                    else
                                                        m_objLogFile.Debug("Attachment.FileName is EMPTY");
                                                    if (!string.IsNullOrEmpty(objFileAttachment.DisplayName))
                                                    {
                                                        m_objLogFile.Debug("Attachment.DisplayName:" + objFileAttachment.DisplayName);
                                                    }
                                                    else
                                                        m_objLogFile.Debug("Attachment.DisplayName is EMPTY for this attachment");
                                                    if (objFileAttachment.EmbeddedMessage != null)
                                                    {
                                                        if (!string.IsNullOrEmpty(objFileAttachment.EmbeddedMessage.GetType().ToString()))
                                                        {
                                                            m_objLogFile.Debug("This attachment is NOT embedded and NO embedded message found. (Attachment.EmbeddedMessage):");
                                                            m_objLogFile.Debug("EmbeddedMessage Type:" + objFileAttachment.EmbeddedMessage.GetType().ToString());
                                                        }
                                                    }
                                                    intNoOfFailed++;
                                                }
                                                m_objLogFile.Error("Attachment.AsArray is NULL and Attachment.Attachment_Path is NOT FOUND for below attachment. THIS MUST NOT HAPPEN.");
                                            }
                                        }
                                        catch (Exception excep)
                                        {
                                            m_objLogFile.Error(excep.Message + " - " + excep.StackTrace);
                                        }
                                    }
                                }
                                else if (objFileAttachment.Hidden)
                                {
                                    // A hidden attachment is added as related inline data, and
                                    // Chilkat returns the content ID it assigned. Every occurrence
                                    // of the old ContentID text in the HTML is replaced by that
                                    // ID, so inline references point at the added part.
                                    string cid = objEml.AddRelatedData(RemoveInvalidFileNameChars(objFileAttachment.FileName), objFileAttachment.AsArray);

                                    if (!string.IsNullOrEmpty(strHTMLBody) && !string.IsNullOrEmpty(objFileAttachment.ContentID))
                                        strHTMLBody = strHTMLBody.Replace(objFileAttachment.ContentID, cid);

                                    intNoOfHidden++;
                                }
                                else
                                {
                                    // An ordinary attachment is added from its bytes, and
                                    // Extension is appended only when FileName has no extension.
                                    string res_extn = Path.GetExtension(objFileAttachment.FileName);

                                    if (string.IsNullOrEmpty(res_extn))
                                    {
                                        objEml.AddDataAttachment(RemoveInvalidFileNameChars(objFileAttachment.FileName) + objFileAttachment.Extension, objFileAttachment.AsArray);
                                        intCount++;
                                    }
                                    else
                                    {
                                        objEml.AddDataAttachment(RemoveInvalidFileNameChars(objFileAttachment.FileName), objFileAttachment.AsArray);
                                        intCount++;
                                    }
                                }
                            }
                            catch (Exception excep)
                            {
                                m_objLogFile.Error(excep.Message + " - " + excep.StackTrace);
                            }
                        }
                    }
                    m_objLogFile.Debug("Additional # of eml's and msg's included as attachments: " + intNoOfFailed);
                    m_objLogFile.Debug("Number of Real Attachments: " + intCount);
                    m_objLogFile.Debug("Number of Attachments Ignored because they are related items to the email: " + intNoOfHidden);
               }
                
                // The body is added only after the attachment loop so that the content ID
                // replacements made there are in it. Without HTML the plain body is the first
                // non-empty of Body, the RTF plain text and BodyPrefix.
                if (!String.IsNullOrEmpty(strHTMLBody))
                    objEml.AddHtmlAlternativeBody(strHTMLBody);
                else
                {
                    if (!String.IsNullOrEmpty(p_emailItem.Body))
                        objEml.Body = p_emailItem.Body;
                    else if (!String.IsNullOrEmpty(strRtfBodyClone))
                        objEml.Body = strRtfBodyClone;
                    else if (!String.IsNullOrEmpty(p_emailItem.BodyPrefix))
                        objEml.Body = p_emailItem.BodyPrefix;
                }

                // Set after the body is added; with no charset found, Windows-1252 is used.
                if (!String.IsNullOrEmpty(strCharSet))
                    objEml.Charset = strCharSet;
                else
                    objEml.Charset = "Windows-1252";

                if (!String.IsNullOrEmpty(p_emailItem.BCC))
                {

                    // When the list has semicolons, it is split on commas if it also has commas,
                    // and otherwise split on semicolons if it has colons. Each such part has its
                    // colons removed and one colon appended, and the result is used as both name
                    // and address. A list with semicolons alone is added as a plain address list.
                    if (p_emailItem.BCC.Contains(";"))
                    {
                        if (p_emailItem.BCC.Contains(","))
                        {
                            string[] brr_bcc = p_emailItem.BCC.Split(',');

                            foreach (string s_bcc in brr_bcc)
                            {
                                if (!String.IsNullOrEmpty(s_bcc))
                                {
                                    string st_bcc = s_bcc.Replace(":", "") + ":";
                                    objEml.AddBcc(st_bcc, st_bcc);
                                }
                            }
                        }
                        else if (p_emailItem.BCC.Contains(":"))
                        {
                            string[] brr_bcc = p_emailItem.BCC.Split(';');

                            foreach (string s_bcc in brr_bcc)
                            {
                                if (!String.IsNullOrEmpty(s_bcc))
                                {
                                    string st_bcc = s_bcc.Replace(":", "") + ":";
                                    objEml.AddBcc(st_bcc, st_bcc);
                                }
                            }
                        }
                        else
                            objEml.AddMultipleBcc(p_emailItem.BCC.Replace(';', ','));
                    }
                    else if (p_emailItem.BCC.Contains(":") || p_emailItem.BCC.Contains(","))
                    {
                        objEml.AddHeaderField("Bcc", p_emailItem.BCC);
                        blnHeaderAlsoIncludesBCC = true;
                    }
                    else
                        objEml.AddMultipleBcc(p_emailItem.BCC);
                }

                if (!String.IsNullOrEmpty(p_emailItem.CC))
                {
                    if (p_emailItem.CC.Contains(";"))
                    {
                        if (p_emailItem.CC.Contains(","))
                        {
                            string[] brr_cc = p_emailItem.CC.Split(',');

                            foreach (string s_cc in brr_cc)
                            {
                                if (!String.IsNullOrEmpty(s_cc))
                                {
                                    string st_cc = s_cc.Replace(":", "") + ":";
                                    objEml.AddCC(st_cc, st_cc);
                                }
                            }
                        }
                        else if (p_emailItem.CC.Contains(":"))
                        {
                            string[] brr_cc = p_emailItem.CC.Split(';');

                            foreach (string s_cc in brr_cc)
                            {
                                if (!String.IsNullOrEmpty(s_cc))
                                {
                                    string st_cc = s_cc.Replace(":", "") + ":";
                                    objEml.AddCC(st_cc, st_cc);
                                }
                            }
                        }
                        else
                            objEml.AddMultipleCC(p_emailItem.CC.Replace(';', ','));
                    }
                    else if (p_emailItem.CC.Contains(":") || p_emailItem.CC.Contains(","))
                    {
                        objEml.AddHeaderField("Cc", p_emailItem.CC);
                    }
                    else
                        objEml.AddMultipleCC(p_emailItem.CC);
                }

                // To follows the same four cases as Bcc and Cc.
                if (!String.IsNullOrEmpty(p_emailItem.To))
                {
                    if (p_emailItem.To.Contains(";"))
                    {
                        if (p_emailItem.To.Contains(","))
                        {
                            string[] brr_to = p_emailItem.To.Split(',');

                            foreach (string s_to in brr_to)
                            {
                                if (!String.IsNullOrEmpty(s_to))
                                {
                                    string st_to = s_to.Replace(":", "") + ":";
                                    objEml.AddTo(st_to, st_to);
                                }
                            }
                        }
                        else if (p_emailItem.To.Contains(":"))
                        {
                            string[] brr_to = p_emailItem.To.Split(';');

                            foreach (string s_to in brr_to)
                            {
                                if (!String.IsNullOrEmpty(s_to))
                                {
                                    string st_to = s_to.Replace(":", "") + ":";
                                    objEml.AddTo(st_to, st_to);
                                }
                            }
                        }
                        else
                            objEml.AddMultipleTo(p_emailItem.To.Replace(';', ','));
                    }
                    else if (p_emailItem.To.Contains(":") || p_emailItem.To.Contains(","))
                    {
                        // The trimmed value is also stored back on the item's To.
                        p_emailItem.To = p_emailItem.To.TrimEnd();
                        p_emailItem.To = p_emailItem.To.Trim(new char[] { ';' });
                        objEml.AddHeaderField("To", p_emailItem.To);
                    }
                    else
                    {
                        objEml.AddMultipleTo(p_emailItem.To);
                    }
                }

                // Without a sender address, SenderName is used as both From and FromName.
                if (!String.IsNullOrEmpty(p_emailItem.SenderEmailAddress))
                {
                    objEml.From = p_emailItem.SenderEmailAddress;
                    objEml.FromName = p_emailItem.SenderName;
                }
                else
                {
                    objEml.From = p_emailItem.SenderName;
                    objEml.FromName = p_emailItem.SenderName;
                }

                if (!String.IsNullOrEmpty(p_emailItem.Subject))
                    objEml.Subject = p_emailItem.Subject;


                try
                {
                    // High maps to Priority 1, Normal to 3 and Low to 5; any other value adds no
                    // header, and errors here are ignored.
                    switch (p_emailItem.Importance)
                    {
                        case TORTEZA.SysMessagingItems.EImportance.High:
                            objEml.AddHeaderField("Priority", "1");
                            break;
                        case TORTEZA.SysMessagingItems.EImportance.Normal:
                            objEml.AddHeaderField("Priority", "3");
                            break;
                        case TORTEZA.SysMessagingItems.EImportance.Low:
                            objEml.AddHeaderField("Priority", "5");
                            break;
                    }
                }
                catch (Exception excep)
                {
                }

                // SaveEml reports success as a bool; a false result leaves blnResult false without
                // logging.
                if (objEml.SaveEml(p_emlFilePath))
                {
                    if (!String.IsNullOrEmpty(p_emailItem.BCC))
                    {
                        if (!blnHeaderAlsoIncludesBCC)
                        {
                            // The whole file is read and written back line by line; WriteAllLines
                            // ends every line with Environment.NewLine. The item's BCC keeps the
                            // flattened value.
                            var arrLines = File.ReadAllLines(p_emlFilePath);
                            p_emailItem.BCC = p_emailItem.BCC.Replace("\r", "").Replace("\n", " ");
                            // The saved file gets a "BCC:" line put in front of its first line,
                            // and only when the Bcc list was not already written as a header
                            // field. Line breaks are taken out first so the value stays on one
                            // line and does not break the header block.
                            arrLines[0] = "BCC: " + p_emailItem.BCC.Trim() + Environment.NewLine + arrLines[0];
                            File.WriteAllLines(p_emlFilePath, arrLines);
                        }
                    }

                    blnResult = true;
                }
                else
                    blnResult = false;
            }
            catch (Exception excep)
            {
                // The error is logged and blnResult keeps the value it had, which is false unless
                // the save had already succeeded.
                m_objLogFile.Error(excep.Message + " - " + excep.StackTrace);
            }
            finally
            {
                // Only the top-level call deletes the temporary files of nested messages; a file
                // that cannot be deleted is left without logging.
                if (isRecursive == 0)
                {
                    if (attachmentFiles != null)
                    {
                        foreach (string strTempChildPath in attachmentFiles)
                        {
                            try
                            {
                                File.Delete(strTempChildPath);
                            }
                            catch (Exception excep)
                            {
                            }
                        }
                    }
                }

                // The Chilkat object is disposed on every path, success or failure.
                if (objEml != null)
                {
                    objEml.Dispose();
                    objEml = null;
                }
            }

            return blnResult;
        }

        /// <summary>
        /// Parses a transport header block into header name to values, names compared without
        /// regard to case. A folded line is joined to the header it continues, a name that repeats
        /// keeps every value in order, and the block ends at the first empty line.
        /// </summary>
        public bool getInternetHeaderProps(string p_strHeader, out Dictionary<string, ArrayList> p_dictInternetHeadProps, bool p_bIsGmail)
        {
            p_dictInternetHeadProps = new Dictionary<string, ArrayList>(StringComparer.OrdinalIgnoreCase);
            string strName = null;
            string strValue = null;
            try
            {
                // Appending "\n" makes sure the last header is flushed even without a trailing
                // newline, and CRLF is turned into LF before splitting. For example, "Received:
                // a\r\n  b\r\nX-A: 1" gives Received = "a b" and X-A = "1".
                foreach (string strLine in (p_strHeader + "\n").Replace("\r\n", "\n").Split('\n'))
                {
                    // A line starting with a space or tab continues the current header, but only
                    // after a named header has started.
                    if (strName != null && strLine.Length > 0 && (strLine[0] == ' ' || strLine[0] == '\t'))
                    {
                        strValue += " " + strLine.Trim();
                        continue;
                    }
                    // The header gathered so far is stored before the current line is looked at,
                    // so each value is complete, folded lines included.
                    if (strName != null)
                    {
                        if (!p_dictInternetHeadProps.ContainsKey(strName))
                            p_dictInternetHeadProps.Add(strName, new ArrayList());
                        p_dictInternetHeadProps[strName].Add(strValue);
                    }
                    // The first empty line ends the header block; anything after it, such as a
                    // body, is not read.
                    if (strLine.Length == 0)
                        break;
                    // A line with no colon, or with a colon as its first character, gives a null
                    // name, so it is not stored.
                    int intColon = strLine.IndexOf(':');
                    strName = intColon > 0 ? strLine.Substring(0, intColon).Trim() : null;
                    strValue = intColon > 0 ? strLine.Substring(intColon + 1).Trim() : null;
                }
                return true;
            }
            catch (Exception excep)
            {
                m_objLogFile.Error(excep.Message + " - " + excep.StackTrace);
                return false;
            }
        }

        /// <summary>
        /// Adds the headers of the dictionary to the EML, every value of a repeated name in order,
        /// as addDictValuesToMsgHeader does for MSG. The address, subject, date and MIME structure
        /// headers are left to the fields the converter sets, Content-Type too unless
        /// p_bAddContenTypeToHeader is set; empty values are skipped. True when any header was added.
        /// </summary>
        public bool addDictValuesToEmlHeader(Dictionary<string, ArrayList> p_dictInternetHeadProps, ref Chilkat.Email f_createEML, bool p_bAddContenTypeToHeader)
        {
            if (f_createEML == null || p_dictInternetHeadProps == null)
                return false;

            bool bAddedHeaders = false;
            // These names are compared in lower case, so "Subject" or "DATE" from the dictionary
            // are skipped as well.
            List<string> lstSetByConverter = new List<string>() { "from", "to", "cc", "bcc", "subject", "date", "mime-version", "content-transfer-encoding" };
            foreach (KeyValuePair<string, ArrayList> Header in p_dictInternetHeadProps)
            {
                if (Header.Value == null || lstSetByConverter.Contains(Header.Key.ToLower()))
                    continue;
                if (!p_bAddContenTypeToHeader && Header.Key.ToLower() == "content-type")
                    continue;
                foreach (object objValue in Header.Value)
                {
                    // Values are cast to string; a value of any other type throws here, and this
                    // method does not catch it.
                    if (!String.IsNullOrEmpty((string)objValue))
                        bAddedHeaders = f_createEML.AddHeaderField(Header.Key, (string)objValue) || bAddedHeaders;
                }
            }
            return bAddedHeaders;
        }

        /// <summary>
        /// Loads an EML file with Aspose.Email and saves it as a Unicode MSG to p_OuputfileName.
        /// isLoaded is set once ValidateAsposeLicense returns without throwing, so later calls skip
        /// the license step. Errors are only logged, and the caller gets no result.
        /// </summary>
        private void ConvertEmlToMsg(string p_OuputfileName, string p_emlFilePath)
        {
            Aspose.Email.MailMessage message = null;
            try
            {
                if (!isLoaded)
                {
                    ValidateAsposeLicense();
                    isLoaded = true;
                }

                message = Aspose.Email.MailMessage.Load(p_emlFilePath, new Aspose.Email.EmlLoadOptions());
                message.Save(p_OuputfileName, Aspose.Email.SaveOptions.DefaultMsgUnicode);
            }
            catch (Exception excep)
            {
                m_objLogFile.Error(excep.Message + " - " + excep.StackTrace);
            }
            finally
            {
                // The loaded message is disposed whether the save worked or not.
                if (message != null)
                    message.Dispose();
            }
        }

        


    /// <summary>
    /// Returns the extension of p_strAttachmentName, dot included, after
    /// RemoveInvalidFileNameChars. It returns null for a null or empty name, for a name without a
    /// dot, or after a logged exception. For example, "a.b.pdf" gives ".pdf", since only the last
    /// dot counts.
    /// </summary>
    private string GetFileExtension(string p_strAttachmentName)
        {
            string strAttachmentExtension = null;
            int indx = 0;
            try
            {
                if (String.IsNullOrEmpty(p_strAttachmentName))
                    return strAttachmentExtension;
                p_strAttachmentName = RemoveInvalidFileNameChars(p_strAttachmentName);

                if (p_strAttachmentName.Contains("."))
                {
                    indx = p_strAttachmentName.LastIndexOf('.');
                    strAttachmentExtension = p_strAttachmentName.Substring(indx);
                }
            }
            catch (Exception excep)
            {
                m_objLogFile.Error(excep.Message + " - " + excep.StackTrace);
            }
            return strAttachmentExtension;
        }

        #endregion
    }
}
