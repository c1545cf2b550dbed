/*
 * Looks up one part of an EML file by a dash-separated attachment ID, and turns Chilkat messages
 * into SysMessagingItems.Mail objects whose attachments carry IDs of that same shape. The ID is
 * split on '-' into tokens that are taken from a queue. A C_A or C_B token followed by an index
 * selects a regular or related part of the current message and ends the lookup. Any other token
 * followed by a single index selects an attached message, which is converted into a Mail and
 * wrapped as an attachment. TryConvertEmail recurses through attached messages, prefixing each
 * child's ID with its parent's, and reports each Attachment through eGetAttachment as it is built.
 * A MailBee lookup, a MailBee attachment listing and an image-format check that supplies a missing
 * file extension sit alongside the Chilkat code.
 */
using System;
using System.Collections.Generic;
using System.Text;

#region Chilkat Reference
using Chilkat;
#endregion

using TORTEZA.SysMessagingItems;
using System.IO;
using System.Runtime;
using System.Security.Permissions;
using System.Runtime.CompilerServices;
using System.Runtime.Remoting.Lifetime;
using System.Collections;
using MailBee.Mime;
using Aspose.Email;
using log4net;
using System.Security;
using System.Security.Policy;
using System.Diagnostics;
using MailBee;
using Microsoft.Win32;
using System.Drawing;

using System.Drawing.Imaging;

using System.Security.Principal;

namespace TORTEZA.MessagingHelper
{
    public partial class MailManipulator
    {

        /// <summary>
        /// Resolves p_objAttachmentId against the EML file with Chilkat and returns one Attachment.
        /// It returns null when an argument is empty or when converting an attached message fails.
        /// Tokens are read from left to right: for tokens [C_A, "3"] the first branch reads index 3
        /// and returns regular attachment 3. For [X, "2"], where X is neither C_A nor C_B, one
        /// token remains after X, so attached message 2 is converted. A non-numeric index token
        /// makes Convert.ToInt32 throw out of the method.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public SysMessagingItems.Attachment GetAttachmentUsingChilkat(String p_strEMLFilePath, AttachmentID p_objAttachmentId, string p_strFolderPath, string p_strDstPath)
        {

            if (String.IsNullOrEmpty(p_strEMLFilePath))
                return null;

            // Both parts of the ID must be non-empty, although only m_strAttachmentID is parsed
            // below; the whole ID is copied onto the result.
            if (String.IsNullOrEmpty(p_objAttachmentId.m_objItemID.m_strGenericID))
                return null;

            if (String.IsNullOrEmpty(p_objAttachmentId.m_strAttachmentID))
                return null;

            String strAttachedMessageName = "";
            SysMessagingItems.Attachment objAttachment = null;
            System.Collections.ArrayList arrAttachments = null;

            Chilkat.Email email = new Chilkat.Email();
            int indexParseAttachmentArray = -1;
            // Split keeps empty tokens, so an ID beginning with a dash, as TryConvertEmail writes
            // when its prefix is null, yields an empty first token.
            System.String[] strArrAttachments = p_objAttachmentId.m_strAttachmentID.Split(new char[] { '-' });
            Queue queTreeIndex = new Queue();
            SysMessagingItems.Mail objMailhelper = null;


            //# Load an entire EML file in-memory:
            bool success = email.LoadEml(p_strEMLFilePath);

            // A file Chilkat cannot parse raises an exception carrying Chilkat's error text,
            // unlike the empty-argument checks above, which return null.
            if (!success)
            {
                throw new Exception(email.LastErrorText);
            }

            // Tokens go into a queue so that a branch can take its index token right after the
            // alias that chose it.
            foreach (System.String indexvalue in strArrAttachments)
                queTreeIndex.Enqueue(indexvalue);

            // Each pass removes one alias token and, in the branches that select a part, its index
            // token. The C_A and C_B branches return, and the single-index branch empties the
            // queue, so at most one part is resolved.
            while (queTreeIndex.Count > 0)
            {

                string alias = (string)queTreeIndex.Dequeue();

                if (alias.Equals(SysMessagingCommonDefinition.C_A))
                {
                    // If the ID ends with this alias and no index follows, Dequeue throws
                    // InvalidOperationException; like a non-numeric index, this is outside any try
                    // and leaves the method.
                    indexParseAttachmentArray = System.Convert.ToInt32((string)queTreeIndex.Dequeue());

                    objAttachment = new SysMessagingItems.Attachment();
                    objAttachment.Attachment_ID = p_objAttachmentId;
                    objAttachment.AttachmentNo = indexParseAttachmentArray;
                    // The regular attachment is read by index from the Chilkat message, with its
                    // data loaded fully into memory; FileSize is Chilkat's reported size, not the
                    // array length.
                    objAttachment.FileName = email.GetAttachmentFilename(indexParseAttachmentArray);
                    objAttachment.ContentID = email.GetAttachmentContentID(indexParseAttachmentArray);
                    objAttachment.FileSize = email.GetAttachmentSize(indexParseAttachmentArray);
                    objAttachment.AsArray = email.GetAttachmentData(indexParseAttachmentArray);
                    objAttachment.DisplayName = objAttachment.FileName;
                    objAttachment.IsEmbeded = false;

                    try
                    {
                        // Path.GetExtension can throw ArgumentException on invalid path
                        // characters; that is logged, Extension stays unset, and the attachment is
                        // still returned.
                        if (!String.IsNullOrEmpty(objAttachment.FileName))
                            objAttachment.Extension = System.IO.Path.GetExtension(objAttachment.FileName);
                        else
                            objAttachment.Extension = String.Empty;
                    }
                    catch (Exception ex)
                    {
                        m_objLogFile.Error(ex.Message + " -> " + ex.StackTrace);
                    }

                    // With no file name the path is just the folder; otherwise a backslash joins
                    // folder and name, so folder C:\out and name a.pdf give C:\out\a.pdf. Nothing
                    // is written to that path here.
                    if (string.IsNullOrEmpty(objAttachment.FileName))
                        objAttachment.Attachment_Path = p_strFolderPath;
                    else
                        objAttachment.Attachment_Path = p_strFolderPath + @"\" + objAttachment.FileName;

                    return objAttachment;

                }
                else if (alias.Equals(SysMessagingCommonDefinition.C_B))
                {
                    // C_B selects an item from the message's related parts instead of its
                    // attachments, using the same kind of index token.
                    indexParseAttachmentArray = Convert.ToInt32((string)queTreeIndex.Dequeue());

                    objAttachment = new SysMessagingItems.Attachment();
                    objAttachment.Attachment_ID = p_objAttachmentId;
                    objAttachment.AttachmentNo = indexParseAttachmentArray;
                    objAttachment.FileName = email.GetRelatedFilename(indexParseAttachmentArray);
                    objAttachment.ContentID = email.GetRelatedContentID(indexParseAttachmentArray);
                    objAttachment.AsArray = email.GetRelatedData(indexParseAttachmentArray);
                    // FileSize is taken from the length of the returned data rather than from a
                    // size query.
                    objAttachment.FileSize = objAttachment.AsArray.Length;
                    objAttachment.DisplayName = objAttachment.FileName;

                    objAttachment.IsEmbeded = false;

                    try
                    {
                        if (!String.IsNullOrEmpty(objAttachment.FileName))
                            objAttachment.Extension = System.IO.Path.GetExtension(objAttachment.FileName);
                        else
                            objAttachment.Extension = String.Empty;
                    }
                    catch (Exception ex)
                    {
                        m_objLogFile.Error(ex.Message + " -> " + ex.StackTrace);
                    }

                    if (string.IsNullOrEmpty(objAttachment.FileName))
                        objAttachment.Attachment_Path = p_strFolderPath;
                    else
                        objAttachment.Attachment_Path = p_strFolderPath + @"\" + objAttachment.FileName;


                    return objAttachment;

                }
                else if (queTreeIndex.Count == 1)
                {

                    // Reached when the alias was neither C_A nor C_B and exactly one token, the
                    // index, remains. That index names an attached message of the current email,
                    // and reading it empties the queue, so the loop ends after this branch.
                    indexParseAttachmentArray = Convert.ToInt32((string)queTreeIndex.Dequeue());
                    // The file name is read from the outer message before email is replaced by the
                    // attached message below.
                    strAttachedMessageName = email.GetAttachedMessageFilename(indexParseAttachmentArray);

                    try
                    {

                        email = email.GetAttachedMessage(indexParseAttachmentArray);

                        // An attached message without a file name is named after its subject plus
                        // .eml, then cleaned by RemoveInvalidCharsFromFileName so it can serve as
                        // a path segment.
                        if (String.IsNullOrEmpty(strAttachedMessageName))
                            strAttachedMessageName = email.Subject + ".eml";

                        strAttachedMessageName = RemoveInvalidCharsFromFileName(strAttachedMessageName);


                        // A null prefix makes TryConvertEmail give the nested attachments IDs that
                        // begin with a dash; the folder and destination paths are handed down for
                        // the nested parts.
                        if (TryConvertEmail(email,
                                            out objMailhelper,
                                            null,
                                            p_strFolderPath,
                                            p_strDstPath))
                        {

                            objMailhelper.Size = email.Size;
                            objMailhelper.Attachment_ID = p_objAttachmentId;

                            if (string.IsNullOrEmpty(strAttachedMessageName))
                                objMailhelper.Attachment_Path = p_strFolderPath;
                            else
                                objMailhelper.Attachment_Path = p_strFolderPath + @"\" + strAttachedMessageName;

                            objMailhelper.EmbededFileName = strAttachedMessageName;

                            // GetAttachmentInfoFromEmbededMail builds the Attachment that
                            // describes the converted message, and the Mail itself is then hung on
                            // EmbeddedMessage so callers get both.
                            objAttachment = GetAttachmentInfoFromEmbededMail(ref objMailhelper);

                            objAttachment.EmbeddedMessage = objMailhelper;

                            /* Delete The attachment message in case it's email*/
                            if (email.SaveEml((p_strDstPath + p_objAttachmentId.m_strAttachmentID) + ".eml"))
                            {
                                // The attached message was written to p_strDstPath joined directly
                                // with the attachment ID, with no separator added, so p_strDstPath
                                // needs a trailing one. The file's size and bytes replace the
                                // values set by GetAttachmentInfoFromEmbededMail, and the file is
                                // then deleted. If SaveEml fails, the earlier values stay.
                                long fileSize = this.GetFileSize(p_strDstPath + p_objAttachmentId.m_strAttachmentID + ".eml");
                                // The long size is cast to int, so a size above int.MaxValue would
                                // not fit.
                                objAttachment.FileSize = (int)fileSize;
                                objAttachment.AsArray = File.ReadAllBytes(p_strDstPath + p_objAttachmentId.m_strAttachmentID + ".eml");
                                if (File.Exists(p_strDstPath + p_objAttachmentId.m_strAttachmentID + ".eml"))
                                    File.Delete(p_strDstPath + p_objAttachmentId.m_strAttachmentID + ".eml");
                            }


                            return objAttachment;

                        }

                    }
                    catch (Exception ex)
                    {

                        // A failure while descending or converting is logged. A false result from
                        // TryConvertEmail also leaves this branch. In either case the queue is
                        // already empty, so the loop ends and null is returned.
                        m_objLogFile.Error(ex.Message + " -> " + ex.StackTrace);
                    }





                }
                else
                {
                    // This branch descends into an attached message without using an index token.
                    // It uses the index last read, and the message found becomes the context for
                    // the next tokens. Before any index is read, such as for the empty token of an
                    // ID that starts with a dash, there is nothing to descend into and the token is
                    // passed over.
                    if (indexParseAttachmentArray < 0)
                        continue;
                    try
                    {
                        email = email.GetAttachedMessage(indexParseAttachmentArray);

                        TryConvertEmail(email,
                                        out objMailhelper,
                                        ConcatWithSeparator(SysMessagingCommonDefinition.C_A, indexParseAttachmentArray.ToString()),
                                        p_strFolderPath,
                                        p_strDstPath);

                        if (objMailhelper == null)
                            return null;
                    }
                    catch (Exception ex)
                    {
                        m_objLogFile.Error(ex.Message + " -> " + ex.StackTrace);
                    }
                }

            }
            // By this point email may be the attached message taken in the single-index branch
            // rather than the message loaded from the file.
            if (email != null)
                email.Dispose();

            return null;
        }

        /// <summary>
        /// MailBee counterpart of GetAttachmentUsingChilkat for the same ID format. There is no C_B
        /// branch, so C_B is treated like any other non-C_A token. An alias followed by more than
        /// one token is dropped, and the next token is read as an alias. Every exception, including
        /// one from a bad or missing index token, is caught by the outer handler, logged, and
        /// turned into null. An attached message is converted with ConvertMailToItem and is not
        /// saved to disk.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public SysMessagingItems.Attachment GetAttachment(String p_strEMLFilePath, AttachmentID p_objAttachmentId, string p_strFolderPath, string p_strDstPath)
        {

            if (String.IsNullOrEmpty(p_strEMLFilePath))
                return null;

            try
            {

                if (String.IsNullOrEmpty(p_objAttachmentId.m_objItemID.m_strGenericID))
                    return null;

                if (String.IsNullOrEmpty(p_objAttachmentId.m_strAttachmentID))
                    return null;

                String strAttachedMessageName = "";
                SysMessagingItems.Attachment objAttachment = null;
                System.Collections.ArrayList arrAttachments = null;
                MailBee.Mime.MailMessage email = new MailBee.Mime.MailMessage();
                int indexParseAttachmentArray = -1;
                System.String[] strArrAttachments = p_objAttachmentId.m_strAttachmentID.Split(new char[] { '-' });
                Queue queTreeIndex = new Queue();
                SysMessagingItems.Mail objMailhelper = null;


                //# Load an entire EML file in-memory:
                bool success = email.LoadMessage(p_strEMLFilePath);

                // As in the Chilkat method, tokens are queued so each branch can take the index
                // that follows its alias.
                foreach (System.String indexvalue in strArrAttachments)
                    queTreeIndex.Enqueue(indexvalue);

                while (queTreeIndex.Count > 0)
                {

                    string alias = (string)queTreeIndex.Dequeue();

                    if (alias.Equals(SysMessagingCommonDefinition.C_A))
                    {
                        indexParseAttachmentArray = Convert.ToInt32((string)queTreeIndex.Dequeue());

                        objAttachment = new SysMessagingItems.Attachment();
                        objAttachment.Attachment_ID = p_objAttachmentId;
                        objAttachment.AttachmentNo = indexParseAttachmentArray;

                        // When the indexer yields null, the returned Attachment carries only the
                        // ID and number, with no name, data or path.
                        MailBee.Mime.Attachment mailBeeAttachment = email.Attachments[indexParseAttachmentArray];
                        if (mailBeeAttachment != null)
                        {
                            objAttachment.FileName = mailBeeAttachment.Filename;
                            objAttachment.ContentID = mailBeeAttachment.ContentID;
                            objAttachment.FileSize = mailBeeAttachment.Size;
                            objAttachment.AsArray = mailBeeAttachment.GetData();
                            objAttachment.DisplayName = objAttachment.FileName;
                            objAttachment.IsEmbeded = false;

                            try
                            {
                                if (!String.IsNullOrEmpty(objAttachment.FileName))
                                    objAttachment.Extension = System.IO.Path.GetExtension(objAttachment.FileName);
                                else
                                    objAttachment.Extension = String.Empty;
                            }
                            catch (Exception ex)
                            {
                                m_objLogFile.Error(ex.Message + " -> " + ex.StackTrace);
                            }

                            try
                            {

                                if (string.IsNullOrEmpty(objAttachment.FileName))
                                {
                                    objAttachment.Attachment_Path = p_strFolderPath;
                                }
                                else
                                {
                                    objAttachment.Attachment_Path = p_strFolderPath + @"\" + objAttachment.FileName;

                                }
                            }
                            catch (Exception)
                            {

                            }
                        }


                        return objAttachment;

                    }
                    else if (queTreeIndex.Count == 1)
                    {

                        indexParseAttachmentArray = Convert.ToInt32((string)queTreeIndex.Dequeue());
                        // Here the index addresses email.Attachments, while the Chilkat method
                        // passes it to GetAttachedMessage, so the same ID need not pick the same
                        // part in both.
                        MailBee.Mime.Attachment att = email.Attachments[indexParseAttachmentArray];
                        strAttachedMessageName = att.Filename;

                        try
                        {

                            // The attachment is opened as a message only after its file name has
                            // been kept; if no file name exists, the subject of the opened message
                            // is used below.
                            email = att.GetEncapsulatedMessage();


                            if (String.IsNullOrEmpty(strAttachedMessageName))
                                strAttachedMessageName = email.Subject + ".eml";

                            strAttachedMessageName = RemoveInvalidCharsFromFileName(strAttachedMessageName);


                            // The item ID is cast with as, so an item ID that is not a MailID
                            // arrives as null; the prefix is null as in the Chilkat path.
                            if (ConvertMailToItem(email,
                                                  out objMailhelper,
                                                  null,
                                                  p_strFolderPath,
                                                  p_strDstPath,
                                                  p_objAttachmentId.m_objItemID as MailID,
                                                  true))
                            {

                                // Size comes from the encapsulated MailMessage. No file is
                                // written, so FileSize and AsArray come only from
                                // GetAttachmentInfoFromEmbededMail.
                                objMailhelper.Size = email.Size;
                                objMailhelper.Attachment_ID = p_objAttachmentId;

                                if (string.IsNullOrEmpty(strAttachedMessageName))
                                    objMailhelper.Attachment_Path = p_strFolderPath;
                                else
                                    objMailhelper.Attachment_Path = p_strFolderPath + @"\" + strAttachedMessageName;

                                objMailhelper.EmbededFileName = strAttachedMessageName;

                                objAttachment = GetAttachmentInfoFromEmbededMail(ref objMailhelper);

                                objAttachment.EmbeddedMessage = objMailhelper;


                                return objAttachment;

                            }

                        }
                        catch (Exception ex)
                        {

                            m_objLogFile.Error(ex.Message + " -> " + ex.StackTrace);
                        }




                    }

                }
                if (email != null)
                    email.Dispose();
            }

            catch (Exception ex)
            {

                // Any exception in the lookup ends here, and the method falls through to return
                // null.
                m_objLogFile.Error(ex.Message + " -> " + ex.StackTrace);
            }

            return null;
        }

        /// <summary>
        /// Returns p_filename unchanged when it already has an extension. Otherwise it decodes
        /// Array with System.Drawing and appends a suffix for the image format: "logo" with PNG
        /// bytes becomes "logo.Png", and a decoded format outside the list becomes "logo.file".
        /// Bytes that are not an image make Image.FromStream throw; this is logged and the name
        /// comes back without a suffix. A null name counts as having no extension, so JPEG bytes
        /// give ".jpg".
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public string GetFileExtensionFromByteArray(byte[] Array, string p_filename)
        {
            try
            {
                if (String.IsNullOrEmpty(Path.GetExtension(p_filename)))
                {
                    Image img = null;
                    System.IO.MemoryStream st = new System.IO.MemoryStream(Array);
                    img = Image.FromStream(st);

                    // RawFormat is tested against the formats in order, and the first match wins;
                    // the suffixes keep the letter case written here.
                    if (img.RawFormat.Equals(System.Drawing.Imaging.ImageFormat.Jpeg))
                        p_filename = p_filename + ".jpg";
                    else if (img.RawFormat.Equals(System.Drawing.Imaging.ImageFormat.Bmp))
                        p_filename = p_filename + ".bmp";
                    else if (img.RawFormat.Equals(System.Drawing.Imaging.ImageFormat.Png))
                        p_filename = p_filename + ".Png";
                    else if (img.RawFormat.Equals(System.Drawing.Imaging.ImageFormat.Emf))
                        p_filename = p_filename + ".Emf";
                    else if (img.RawFormat.Equals(System.Drawing.Imaging.ImageFormat.Exif))
                        p_filename = p_filename + ".Exif";
                    else if (img.RawFormat.Equals(System.Drawing.Imaging.ImageFormat.Gif))
                        p_filename = p_filename + ".Gif";
                    else if (img.RawFormat.Equals(System.Drawing.Imaging.ImageFormat.Icon))
                        p_filename = p_filename + ".ico";
                    else if (img.RawFormat.Equals(System.Drawing.Imaging.ImageFormat.MemoryBmp))
                        p_filename = p_filename + ".MemoryBmp";
                    else if (img.RawFormat.Equals(System.Drawing.Imaging.ImageFormat.Tiff))
                        p_filename = p_filename + ".tiff";
                    else
                        p_filename = p_filename + ".file";
                    // The image is disposed before the stream it was read from, because GDI+ may
                    // read from that stream for as long as the image exists.
                    img.Dispose();
                    st.Dispose();
                }



            }
            catch (Exception ex)
            {
                m_objLogFile.Error(ex.Message + " -> " + ex.StackTrace);
            }

            return p_filename;


        }

        /// <summary>
        /// Lists the non-inline attachments of an EML file through MailBee. It returns null for an
        /// empty path or a file MailBee cannot load; otherwise it returns a list, which may be
        /// empty. Each entry holds data, content ID, file name, size and a DisplayName taken from
        /// the MIME name rather than the file name. No Attachment_ID, number, extension or path is
        /// set on these entries.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
         public System.Collections.ArrayList GetAttachmentFromEml(String p_strEMLFilePath)
        {
            SysMessagingItems.Attachment objAttachmentInfo = null;
            System.Collections.ArrayList arrAttachments = null;
            MailBee.Mime.MailMessage objMailMessage = new MailBee.Mime.MailMessage();

            if (String.IsNullOrEmpty(p_strEMLFilePath))
                return null;

            try
            {

                bool success = objMailMessage.LoadMessage(p_strEMLFilePath);
                if (!success)
                    return null;

                // Inline parts are counted in the loop but skipped, so list positions need not
                // match MailBee indices: with parts [inline, file], the file is list item 0 but
                // attachment index 1.
                int count = objMailMessage.Attachments.Count;
                arrAttachments = new System.Collections.ArrayList();

                for (int index = 0; index < count; index++)
                {
                    try
                    {
                        objAttachmentInfo = new SysMessagingItems.Attachment();
                        MailBee.Mime.Attachment att = objMailMessage.Attachments[index];
                        if (!att.IsInline)
                        {
                            objAttachmentInfo.AsArray = att.GetData();
                            objAttachmentInfo.ContentID = att.ContentID;
                            objAttachmentInfo.FileName = att.Filename;
                            objAttachmentInfo.FileSize = att.Size;
                            objAttachmentInfo.DisplayName = att.Name;
                            arrAttachments.Add(objAttachmentInfo);
                        }



                    }
                    catch (Exception ex)
                    {
                        // A failing attachment is logged and left out, and the rest are still
                        // read.
                        m_objLogFile.Error(LogPrefix + "_Unabled to create an attachment", ex);
                    }

                    if (objAttachmentInfo != null)
                        objAttachmentInfo = null;
                }


            }
            catch (Exception ex)
            {
                // An exception while loading or counting leaves arrAttachments null, so the caller
                // gets null, as for a failed load.
                m_objLogFile.Error(ex.Message + " -> " + ex.StackTrace);
            }
            objMailMessage.Dispose();

            return arrAttachments;
        }
        #region Chilkat
        
        /// <summary>
        /// Fills a new Mail from a Chilkat message: headers, recipients and body, then one
        /// Attachment per regular attachment and, by recursion, one per attached message.
        /// p_strFileName is this message's ID prefix, and each child gets prefix + "-" +
        /// ConcatWithSeparator(C_A, index). Returns true unless an exception escapes the outer try.
        /// The out Mail is created before the try, so it is non-null even on false. It reads the
        /// instance members m_objMail and eGetAttachment.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private bool TryConvertEmail(Chilkat.Email objEmailMessage,
                                     out SysMessagingItems.Mail out_objReturnedEmail,
                                     String p_strFileName,
                                     String p_strSavingLocation,
                                     String p_strAssemblyBaseDirectory)
        {
            string strRecipientList = string.Empty;
            string strRecipientEmailAdress = string.Empty;
            System.Text.Encoding emailCharSetEncoding = null;
            bool operationSucceeded = false;

            out_objReturnedEmail = new SysMessagingItems.Mail();
            try
            {

                out_objReturnedEmail.Size = objEmailMessage.Size;
                // The message's date is used for creation, sent, modified and received times
                // alike.
                out_objReturnedEmail.CreationTime = objEmailMessage.EmailDate;
                out_objReturnedEmail.SentOn = objEmailMessage.EmailDate;
                out_objReturnedEmail.LastModificationTime = objEmailMessage.EmailDate;

                strRecipientList = strRecipientEmailAdress = String.Empty;
                // Recipients are joined with ';', skipping empty entries. The separator is added
                // only when another index follows, so To entries ["a","b"] give "a;b" and ["a",""]
                // give "a;".
                for (int i = 0; i < objEmailMessage.NumTo; i++)
                {
                    strRecipientEmailAdress = (objEmailMessage.GetTo(i));
                    if (!String.IsNullOrEmpty(strRecipientEmailAdress))
                    {
                        strRecipientList += (strRecipientEmailAdress);
                        if ((i + 1) < objEmailMessage.NumTo)
                            strRecipientList += ";";
                    }
                }
                out_objReturnedEmail.To = strRecipientList;




                // Both accumulators are reset before each list so that CC does not inherit the To
                // addresses.
                strRecipientList = strRecipientEmailAdress = String.Empty;
                for (int i = 0; i < objEmailMessage.NumCC; i++)
                {
                    strRecipientEmailAdress = (objEmailMessage.GetCC(i));
                    if (!String.IsNullOrEmpty(strRecipientEmailAdress))
                    {
                        strRecipientList += (strRecipientEmailAdress);
                        if ((i + 1) < objEmailMessage.NumCC)
                            strRecipientList += ";";
                    }
                }
                out_objReturnedEmail.CC = strRecipientList;




                strRecipientList = strRecipientEmailAdress = String.Empty;
                for (int i = 0; i < objEmailMessage.NumBcc; i++)
                {
                    strRecipientEmailAdress = (objEmailMessage.GetBcc(i));
                    if (!String.IsNullOrEmpty(strRecipientEmailAdress))
                    {
                        strRecipientList += (strRecipientEmailAdress);
                        if ((i + 1) < objEmailMessage.NumBcc)
                            strRecipientList += ";";
                    }
                }
                out_objReturnedEmail.BCC = strRecipientList;


                /* read character set of string body
                 * */

                if (!String.IsNullOrEmpty(objEmailMessage.Charset))
                {
                    try
                    {
                        // If the charset is not known to .NET, the encoding stays null. The body
                        // lookup below then throws, is logged, and both bodies are copied as
                        // Chilkat returns them.
                        emailCharSetEncoding = System.Text.Encoding.GetEncoding(objEmailMessage.Charset);
                        // InternetCodepage is set only when the charset name resolves to a .NET
                        // encoding.
                        out_objReturnedEmail.InternetCodepage = emailCharSetEncoding.CodePage;
                    }
                    catch (Exception ex)
                    {
                        emailCharSetEncoding = null;
                        m_objLogFile.Error(ex.Message + " -> " + ex.StackTrace);
                    }

                    try
                    {

                        // Only one body is filled on this path: the HTML body when present,
                        // otherwise the plain-text body, each decoded from Chilkat's bytes in the
                        // declared charset.
                        if (objEmailMessage.HasHtmlBody())
                            out_objReturnedEmail.HTMLBody = emailCharSetEncoding.GetString(objEmailMessage.GetMbHtmlBody(objEmailMessage.Charset));
                        else if (objEmailMessage.HasPlainTextBody())
                            out_objReturnedEmail.Body = emailCharSetEncoding.GetString(objEmailMessage.GetMbPlainTextBody(objEmailMessage.Charset));

                    }
                    catch (Exception ex)
                    {
                        m_objLogFile.Error(ex.Message + " -> " + ex.StackTrace);
                        out_objReturnedEmail.Body = objEmailMessage.Body;
                        out_objReturnedEmail.HTMLBody = objEmailMessage.GetHtmlBody();
                    }
                }
                else
                {
                    // With no declared charset, both bodies are copied as Chilkat's strings, so
                    // both can be set at once.
                    out_objReturnedEmail.Body = objEmailMessage.Body;
                    out_objReturnedEmail.HTMLBody = objEmailMessage.GetHtmlBody();
                }



                out_objReturnedEmail.SenderName = objEmailMessage.FromName;
                out_objReturnedEmail.SenderEmailAddress = objEmailMessage.FromAddress;
                out_objReturnedEmail.Subject = objEmailMessage.Subject;
                out_objReturnedEmail.ReceivedDateTime = objEmailMessage.EmailDate;
                out_objReturnedEmail.ReplyTo = objEmailMessage.ReplyTo;
                out_objReturnedEmail.XMailer = objEmailMessage.Mailer;




                SysMessagingItems.Attachment objAttachmentInfo = null;
                out_objReturnedEmail.Attachments = new System.Collections.ArrayList();

                for (int index = 0; index < objEmailMessage.NumAttachments; index++)
                {
                    objAttachmentInfo = new SysMessagingItems.Attachment();

                    try
                    {
                        // Each attachment ID takes m_objMail.m_objMailID as its item ID and writes
                        // m_strMailID into its generic ID. Any exception here, such as when
                        // m_objMail is unset, is swallowed, and the attachment is still added with
                        // whatever ID parts were assigned.
                        objAttachmentInfo.Attachment_ID = new AttachmentID();
                        objAttachmentInfo.Attachment_ID.m_objItemID = m_objMail.m_objMailID;
                        objAttachmentInfo.Attachment_ID.m_objItemID.m_strGenericID = m_objMail.m_objMailID.m_strMailID;
                        // A null p_strFileName concatenates as an empty string, so the ID starts
                        // with '-'.
                        objAttachmentInfo.Attachment_ID.m_strAttachmentID = p_strFileName + @"-" + ConcatWithSeparator(SysMessagingCommonDefinition.C_A, index.ToString());
                    }
                    catch (Exception)
                    {

                    }
                    objAttachmentInfo.AttachmentNo = index;
                    objAttachmentInfo.FileName = objEmailMessage.GetAttachmentFilename(index);
                    objAttachmentInfo.ContentID = objEmailMessage.GetAttachmentContentID(index);
                    objAttachmentInfo.FileSize = objEmailMessage.GetAttachmentSize(index);
                    objAttachmentInfo.AsArray = objEmailMessage.GetAttachmentData(index);
                    objAttachmentInfo.DisplayName = objAttachmentInfo.FileName;
                    objAttachmentInfo.IsEmbeded = false;

                    if (string.IsNullOrEmpty(objAttachmentInfo.FileName))
                        objAttachmentInfo.Attachment_Path = p_strSavingLocation;
                    else
                        objAttachmentInfo.Attachment_Path = p_strSavingLocation + @"\" + objAttachmentInfo.FileName;

                    out_objReturnedEmail.Attachments.Add(objAttachmentInfo);
                     // eGetAttachment, when subscribed, is called for each regular attachment as
                     // soon as it is built, before any attached message is processed.
                     if (eGetAttachment != null)
                         eGetAttachment(objAttachmentInfo);

                }

                for (int index = 0; index < objEmailMessage.NumAttachedMessages; index++)
                {

                    // The Chilkat file name of the attached message is read before the message
                    // itself and is kept as EmbededFileName and for the path below.
                    string strAttachedMessageName = objEmailMessage.GetAttachedMessageFilename(index);

                    try
                    {

                        Chilkat.Email email = objEmailMessage.GetAttachedMessage(index);
                        SysMessagingItems.Mail objMailhelper = null;

                        // Recursion: a child's own attachments and nested messages are reported
                        // through eGetAttachment before this message's own entry. A child that
                        // fails returns false and is left out without stopping its siblings.
                        if (TryConvertEmail(email,
                                            out objMailhelper,
                                            p_strFileName + @"-" + ConcatWithSeparator(SysMessagingCommonDefinition.C_A, index.ToString()),
                                            p_strSavingLocation,
                                            p_strAssemblyBaseDirectory))
                        {

                            objMailhelper.Size = email.Size;
                            try
                            {
                                // Attachment_ID is replaced with one built from m_objMail's item
                                // ID and the same prefixed ID the child's parts were given.
                                objMailhelper.Attachment_ID = new AttachmentID();
                                objMailhelper.Attachment_ID.m_objItemID = m_objMail.m_objMailID;
                                objMailhelper.Attachment_ID.m_strAttachmentID = p_strFileName + @"-" + ConcatWithSeparator(SysMessagingCommonDefinition.C_A, index.ToString());
                            }
                            catch (Exception)
                            {

                            }
                            objMailhelper.EmbededFileName = strAttachedMessageName;
                            objAttachmentInfo = GetAttachmentInfoFromEmbededMail(ref objMailhelper);

                            // SetEmbeddedMessageAttachment receives the Chilkat message and
                            // p_strAssemblyBaseDirectory, and it is called before the null check
                            // below.
                            SetEmbeddedMessageAttachment(objAttachmentInfo, email, p_strAssemblyBaseDirectory);

                            if (objAttachmentInfo != null)
                            {
                                // When the Attachment has a file name, the path joins
                                // strAttachedMessageName, the attached message's Chilkat file
                                // name, rather than FileName.
                                if (string.IsNullOrEmpty(objAttachmentInfo.FileName))
                                    objAttachmentInfo.Attachment_Path = p_strSavingLocation;
                                else
                                    objAttachmentInfo.Attachment_Path = p_strSavingLocation + @"\" + strAttachedMessageName;

                                objAttachmentInfo.EmbeddedMessage = objMailhelper;


                                out_objReturnedEmail.Attachments.Add(objAttachmentInfo);
                                if (eGetAttachment != null)
                                    eGetAttachment(objAttachmentInfo);
                            }



                        }
                        // The attached message is disposed after use whether or not its conversion
                        // succeeded.
                        email.Dispose();

                    }
                    catch (Exception ex)
                    {
                        // A failure on one attached message is logged, and the loop moves on to
                        // the next index.
                        m_objLogFile.Error(ex.Message + " -> " + ex.StackTrace);
                    }
                }


                // Reached only when no exception escaped the steps above; failures caught inside
                // the loops do not change the result.
                operationSucceeded = true;
            }

            catch (Exception ex)
            {
                m_objLogFile.Error(ex.Message + " -> " + ex.StackTrace);
            }


             return operationSucceeded;
        }
        #endregion

    }
}
