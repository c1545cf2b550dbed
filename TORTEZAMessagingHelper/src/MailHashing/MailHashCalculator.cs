namespace MailHashing
{
    using System;
    using System.Collections.Generic;
    using System.IO;
    using System.Text;
    using System.Security.Cryptography;
    using TORTEZA.SysMessagingItems;
    using TORTEZA.MailExaminerCommon;
    using System.Reflection;
    using System.Runtime.CompilerServices;
    using StringResources;

    /// <summary>
    /// Builds de-duplication fingerprints for messaging items and files. Every public or internal
    /// method catches its own errors, logs them through objLogger and returns a fallback value
    /// (null, empty string, empty dictionary or a partial result) instead of throwing, so callers
    /// must check for these values.
    /// </summary>
    internal class MailHashCalculator
    {
        /// <summary>
        /// Chunk size in bytes used when streaming files through the hash algorithms. It is set
        /// once in the constructor, and each read allocates a fresh array of this size.
        /// </summary>
        private int m_iMaxBufferSize;
        /// <summary>
        /// Shared by every instance and every method for error reporting. The static constructor
        /// assigns it before any instance member runs, so methods use it without a null check.
        /// </summary>
        public static Logger.ExceptionLogger objLogger;
        #region constructor
        /// <summary>
        /// Create new instance of the <see cref="MailHashCalculator"/>.
        /// </summary>
        [MethodImplAttribute(MethodImplOptions.NoInlining)]
        public MailHashCalculator()
        {
            // 10240000 bytes is about 9.77 MiB per read buffer. ComputeFileHash and
            // ComputeAllFileHashes keep two such arrays alive at once, so peak buffer memory is
            // about 20 MB per call.
            m_iMaxBufferSize = 10240000;
        }
        #endregion
        #region Method GetObjectPropertyHash(object p_objItem, List<string> p_lstProperties, enum_hash p_eHashType)
        /// <summary>
        /// get Hash code for the object from the listed properties.
        /// </summary>
        /// <param name="p_objItem"></param>
        /// <param name="p_lstProperties"></param>
        /// <param name="p_eHashType"></param>
        /// <returns></returns>
        [MethodImplAttribute(MethodImplOptions.NoInlining)]
        internal string GetObjectPropertyHash(object p_objItem, List<string> p_lstProperties, enum_hash p_eHashType)
        {
            //-- Local object members --//
            string strHashObject = string.Empty;
            // If p_objItem or p_lstProperties is null, the outer catch logs the failure and the
            // method returns an empty string.
            try
            {
                //-- Get properties specified in the list from the object
                int iIndex = 0;
                // Property values are appended in list order with no separator, so the list order
                // is part of the fingerprint. For example, values "ab" and "c" give the same input
                // as "a" and "bc". A name that has no public property on the runtime type is
                // skipped silently.
                while (iIndex < p_lstProperties.Count)
                {
                    try
                    {
                        // GetProperty matches names case-sensitively here, unlike the keyword
                        // switch in the mail and appointment methods, which lower-cases the name
                        // first.
                        System.Type objType = p_objItem.GetType();
                        PropertyInfo objProperty = objType.GetProperty(p_lstProperties[iIndex]);
                        if (objProperty != null)
                        {
                            //-- Get property value
                            string strValue = Convert.ToString(objType.GetProperty(p_lstProperties[iIndex]).GetValue(p_objItem, null));
                            // Null and empty values add nothing, so an item whose property is
                            // empty hashes the same as one that lacks the property.
                            if (!string.IsNullOrEmpty(strValue)) strHashObject += strValue;
                        }
                    }
                    catch (Exception ex)
                    {
                        // A failing getter is logged and skipped, and the remaining properties are
                        // still used.
                        objLogger.LogError(StringTable.zoHUa5g7M7(0), StringTable.zoHUa5g7M7(40) + p_lstProperties[iIndex], (ex));
                    }
                    iIndex++;
                }

                //-- Generate hash code
                switch (p_eHashType)
                {
                    //-- Generate MD5 Hash code
                    case enum_hash.MD5:
                        // If the enum value matches none of these cases, strHashObject is returned
                        // as the raw concatenated property text, not as a hash.
                        strHashObject = createMD5Hash(strHashObject);
                        break;
                    case enum_hash.SHA1:
                        //-- Generate SHA1 Hash code
                        strHashObject = CreateSHA1Hash(strHashObject);
                        break;
                    //-- Generate SHA256 Hash code
                    case enum_hash.SHA256:
                        strHashObject = CreateSHA256Hash(strHashObject);
                        break;
                }
            }
            catch (Exception ex)
            {
                objLogger.LogError(StringTable.zoHUa5g7M7(0), StringTable.zoHUa5g7M7(186), (ex));
            }
            // If no property contributed text, the create*Hash methods return an empty string, so
            // every such item gets the same empty fingerprint.
            return strHashObject;
        }
        #endregion
        #region Method GetFileHashString(string p_strFile, enum_hash p_eHashType)
        /// <summary>
        /// Generates the hash string of a file based on the selected hash method.
        /// </summary>
        /// <param name="p_strFile">full file path of the file to be hashed</param>
        /// <param name="p_eHashType">Selected hashing method i.e MD5/SHA1/SHA256</param>
        /// <returns>hash string value of the passed file name</returns>
        [MethodImplAttribute(MethodImplOptions.NoInlining)]
        internal string GetFileHashString(string p_strFile, enum_hash p_eHashType)
        {
            //-- Local object members --//
            string p_strHashHex = string.Empty;
            try
            {
                //-- Check if file exist then go for calculating hash.
                if (File.Exists(p_strFile))
                {
                    // An enum value not listed here matches no case, so the method returns an
                    // empty string without logging.
                    switch (p_eHashType)
                    {
                        case enum_hash.MD5:
                            try
                            {
                                //-- Calculate MD5 hash.
                                p_strHashHex = System.BitConverter.ToString(this.ComputeFileHash(p_strFile, p_eHashType)).Replace(StringTable.zoHUa5g7M7(220), "");
                            }
                            catch (Exception ex)
                            {
                                objLogger.LogError(StringTable.zoHUa5g7M7(0), StringTable.zoHUa5g7M7(226), (ex));
                            }
                            break;
                        case enum_hash.SHA1:
                            try
                            {
                                //-- Calculate SHA1 hash.
                                p_strHashHex = System.BitConverter.ToString(this.ComputeFileHash(p_strFile, p_eHashType)).Replace(StringTable.zoHUa5g7M7(220), "");
                            }
                            catch (Exception ex)
                            {
                                objLogger.LogError(StringTable.zoHUa5g7M7(0), StringTable.zoHUa5g7M7(226), (ex));
                            }
                            break;
                        case enum_hash.SHA256:
                            try
                            {
                                //-- Calculate SHA256 hash.
                                p_strHashHex = System.BitConverter.ToString(this.ComputeFileHash(p_strFile, p_eHashType)).Replace(StringTable.zoHUa5g7M7(220), "");
                            }
                            catch (Exception ex)
                            {
                                objLogger.LogError(StringTable.zoHUa5g7M7(0), StringTable.zoHUa5g7M7(256), (ex));
                            }
                            break;
                    }
                }
                else
                {
                    //-- Log exception
                    objLogger.LogError(StringTable.zoHUa5g7M7(0), StringTable.zoHUa5g7M7(292), "");
                }
            }
            catch (Exception ex)
            {
                objLogger.LogError(StringTable.zoHUa5g7M7(0), StringTable.zoHUa5g7M7(430), (ex));
            }

            // The result is an empty string when the file does not exist, when hashing failed, or
            // when the hash type matched no case.
            return p_strHashHex;
        }
        #endregion
        #region Method ComputeFileHash(string p_strFile, enum_hash p_eHashType)
        /// <summary>
        /// Generates file hashes based on the selection with the buffer size of the instance.
        /// This hash method is being used for processing large file attachment.
        /// </summary>
        /// <param name="p_strFile">full file path of the file to be hashed</param>
        /// <param name="p_eHashType">Selected hashing method i.e MD5/SHA1/SHA256</param>
        /// <returns>byte array Hash value of the passed file name</returns>
        [MethodImplAttribute(MethodImplOptions.NoInlining)]
        public byte[] ComputeFileHash(string p_strFile, enum_hash p_eHashType)
        {
            //-- Local object members --//
            int iLastRead = 0;
            int iRead = 0;
            int iTotalRead = 0;
            MD5 objMD5 = null;
            SHA1 objSHA1 = null;
            SHA256 objSHA256 = null;
            byte[] arPrevBuffer = null;
            byte[] arBuffer = null;
            byte[] arHash = null;
            try
            {
                //-- Set Hash object based on selected hash type.
                switch (p_eHashType)
                {
                    case enum_hash.MD5:
                        objMD5 = MD5.Create();
                        break;
                    case enum_hash.SHA1:
                        objSHA1 = SHA1.Create();
                        break;
                    case enum_hash.SHA256:
                        objSHA256 = SHA256.Create();
                        break;
                }

                //-- Initialize buffer to read bytes from file and generate calculate hash progressively
                arBuffer = new byte[m_iMaxBufferSize];
                // FileShare.Read lets other readers open the file while it is hashed, but writers
                // are refused. A file held open for writing by another process makes this
                // constructor throw, and the method then returns null.
                using (Stream file = new FileStream(p_strFile, FileMode.Open, FileAccess.Read, FileShare.Read))
                {
                    // This first read runs before the loop so the loop always holds one chunk in
                    // hand. A chunk is only known to be the last when the read after it returns 0,
                    // and that last chunk must go to TransformFinalBlock.
                    iRead = file.Read(arBuffer, 0, arBuffer.Length);
                    iTotalRead += iRead;

                    // Each pass hashes the chunk read on the previous pass (arPrevBuffer,
                    // iLastRead bytes). The chunk just read stays pending until the next pass
                    // shows whether more data follows. For an empty file, both reads return 0 and
                    // TransformFinalBlock runs once with 0 bytes, which yields the algorithm's
                    // empty-input hash instead of leaving Hash unset.
                    do
                    {
                        //-- set bytes length read by last read invocation.
                        iLastRead = iRead;
                        //-- Temporary store byte array in separate variable.
                        arPrevBuffer = arBuffer;
                        //-- Increase byte array size to read new content from file.
                        arBuffer = new byte[m_iMaxBufferSize];
                        // Read content of file from where last read was completed and store result in byte array
                        iRead = file.Read(arBuffer, 0, arBuffer.Length);
                        //-- Increase total number of bytes read by last read
                        iTotalRead += iRead;
                        //-- Compute the hash of read bytes instead of computing the hash of complete file
                        if (iRead == 0)
                        {
                            // Exactly one TransformFinalBlock call must happen per hasher before
                            // Hash is read. Reading Hash earlier throws, and that exception is
                            // swallowed below, so the method would return null.
                            switch (p_eHashType)
                            {
                                case enum_hash.MD5:
                                    objMD5.TransformFinalBlock(arPrevBuffer, 0, iLastRead);
                                    break;
                                case enum_hash.SHA1:
                                    objSHA1.TransformFinalBlock(arPrevBuffer, 0, iLastRead);
                                    break;
                                case enum_hash.SHA256:
                                    objSHA256.TransformFinalBlock(arPrevBuffer, 0, iLastRead);
                                    break;
                            }
                        }
                        else
                        {
                            switch (p_eHashType)
                            {
                                case enum_hash.MD5:
                                    // The output buffer is the input buffer itself. TransformBlock
                                    // only copies the input through, so this is just to satisfy
                                    // the signature.
                                    objMD5.TransformBlock(arPrevBuffer, 0, iLastRead, arPrevBuffer, 0);
                                    break;
                                case enum_hash.SHA1:
                                    objSHA1.TransformBlock(arPrevBuffer, 0, iLastRead, arPrevBuffer, 0);
                                    break;
                                case enum_hash.SHA256:
                                    objSHA256.TransformBlock(arPrevBuffer, 0, iLastRead, arPrevBuffer, 0);
                                    break;
                            }
                        }
                    } while (iRead != 0);
                }

                // Hash is only valid after TransformFinalBlock has run. This switch must stay
                // after the read loop.
                switch (p_eHashType)
                {
                    case enum_hash.MD5:
                        arHash = objMD5.Hash;
                        break;
                    case enum_hash.SHA1:
                        arHash = objSHA1.Hash;
                        break;
                    case enum_hash.SHA256:
                        arHash = objSHA256.Hash;
                        break;
                }
            }
            catch (Exception ex)
            {
                objLogger.LogError(StringTable.zoHUa5g7M7(0), "Unable to hash the file " + p_strFile, (ex));
            }

            // The result is null when opening, reading or hashing failed; the failure is logged
            // above. Callers that format the result must handle null.
            return arHash;
        }
        #endregion
        #region Method ComputeAllFileHashes(string p_strFile)
        /// <summary>
        /// Generates file hashes for all supported algorithm based on the buffer size of the instance.
        /// </summary>
        /// <param name="p_strFile">full file path of the file to be hashed</param>
        /// <returns>dictionary generic object containing hashes for all hash methods supported</returns>
        [MethodImplAttribute(MethodImplOptions.NoInlining)]
        public Dictionary<enum_hash, string> ComputeAllFileHashes(string p_strFile)
        {
            //-- Local object members --//
            int iLastRead = 0;
            int iRead = 0;
            int iTotalRead = 0;
            MD5 objMD5 = null;
            SHA1 objSHA1 = null;
            SHA256 objSHA256 = null;
            byte[] arPrevBuffer = null;
            byte[] arBuffer = null;
            Dictionary<enum_hash, string> dicHashes = new Dictionary<enum_hash, string>();
            try
            {
                //-- Initialise hashing object with MD5 / SHA1 / SHA256.
                objMD5 = MD5.Create();
                objSHA1 = SHA1.Create();
                objSHA256 = SHA256.Create();
                //-- Initialize buffer to read bytes from file and generate calculate hash progressively
                arBuffer = new byte[m_iMaxBufferSize];
                // All three algorithms are fed from a single pass over the file, so a large file
                // is read once instead of three times. The read-ahead and final-block rules are
                // the same as in ComputeFileHash.
                using (Stream objFileStream = new FileStream(p_strFile, FileMode.Open, FileAccess.Read, FileShare.Read))
                {
                    iRead = objFileStream.Read(arBuffer, 0, arBuffer.Length);
                    iTotalRead += iRead;
                    do
                    {
                        //-- set bytes length read by last read invocation.
                        iLastRead = iRead;
                        //-- Temporary store byte array in separate variable.
                        arPrevBuffer = arBuffer;
                        //-- Increase byte array size to read new content from file.
                        arBuffer = new byte[m_iMaxBufferSize];
                        // Read content of file from where last read was completed and store result in byte array
                        iRead = objFileStream.Read(arBuffer, 0, arBuffer.Length);
                        //-- Increase total number of bytes read by last read
                        iTotalRead += iRead;
                        //-- Compute the hash of read bytes instead of computing the hash of complete file
                        if (iRead == 0)
                        {
                            // All three hashers must be finalized with the same last chunk before
                            // any Hash property is read below.
                            objMD5.TransformFinalBlock(arPrevBuffer, 0, iLastRead);
                            objSHA1.TransformFinalBlock(arPrevBuffer, 0, iLastRead);
                            objSHA256.TransformFinalBlock(arPrevBuffer, 0, iLastRead);
                        }
                        else
                        {
                            objMD5.TransformBlock(arPrevBuffer, 0, iLastRead, arPrevBuffer, 0);
                            objSHA1.TransformBlock(arPrevBuffer, 0, iLastRead, arPrevBuffer, 0);
                            objSHA256.TransformBlock(arPrevBuffer, 0, iLastRead, arPrevBuffer, 0);
                        }
                    } while (iRead != 0);
                }

                // Each entry is added in its own try. A failure for one algorithm still leaves the
                // other entries in the dictionary, so callers cannot assume all three keys are
                // present.
                try
                {
                    dicHashes.Add(enum_hash.MD5, System.BitConverter.ToString(objMD5.Hash).Replace(StringTable.zoHUa5g7M7(220), ""));
                }
                catch (Exception ex)
                {
                    objLogger.LogError(StringTable.zoHUa5g7M7(0), StringTable.zoHUa5g7M7(494), (ex));
                }

                try
                {
                    dicHashes.Add(enum_hash.SHA1, System.BitConverter.ToString(objSHA1.Hash).Replace(StringTable.zoHUa5g7M7(220), ""));
                }
                catch (Exception ex)
                {
                    objLogger.LogError(StringTable.zoHUa5g7M7(0), StringTable.zoHUa5g7M7(494), (ex));
                }

                try
                {
                    dicHashes.Add(enum_hash.SHA256, System.BitConverter.ToString(objSHA256.Hash).Replace(StringTable.zoHUa5g7M7(220), ""));
                }
                catch (Exception ex)
                {
                    objLogger.LogError(StringTable.zoHUa5g7M7(0), StringTable.zoHUa5g7M7(494), (ex));
                }
            }
            catch (Exception ex)
            {
                objLogger.LogError(StringTable.zoHUa5g7M7(0), "Unable to hash the file " + p_strFile, (ex));
            }

            // If the file cannot be opened or read, the failure is logged and the dictionary stays
            // empty. A caller indexing by enum_hash would then get KeyNotFoundException.
            return dicHashes;
        }
        #endregion
        #region Method getMailHashCode(Mail p_objMail, List<string> MD5PropertyList)
        /// <summary>
        /// get Hash code for the mail object.
        /// </summary>
        /// <param name="p_objMail"></param>
        /// <param name="MD5PropertyList"></param>
        /// <returns></returns>
        [MethodImplAttribute(MethodImplOptions.NoInlining)]
        internal string getMailHashCode(Mail p_objMail, List<string> MD5PropertyList)
        {
            //-- Local object members --//
            string strHashObject = null;
            String p_strSubject = string.Empty;
            String p_strFrom = string.Empty;
            String p_strReceivedDateTime = string.Empty;
            string p_strPartName = string.Empty;
            try
            {
                //-- Get hash object from Property list
                if (MD5PropertyList == null) objLogger.LogError(StringTable.zoHUa5g7M7(0), StringTable.zoHUa5g7M7(552), "");
                // If MD5PropertyList is null, the error is logged first, then this foreach throws.
                // The outer catch then logs again and the method returns null. A null entry throws
                // at ToLower, which the inner catch logs, and that entry is skipped.
                foreach (string item in MD5PropertyList)
                {
                    try
                    {
                        string propertyName;
                        propertyName = item.ToLower();

                        // Lower-casing makes the keywords "attachment", "attachmentname" and
                        // "body" match regardless of case. The default branch still looks the
                        // property up using the original casing of item.
                        switch (propertyName)
                        {
                            //-- If property is Attachment
                            case "attachment":
                                // File names of all attachments are joined without a separator.
                                // p_strPartName is reset to null afterwards, so a second
                                // "attachment" entry in the list starts fresh (appending to null
                                // yields just the new names) and adds the names again.
                                if (p_objMail.Attachments != null)
                                {
                                    for (int i = 0; (i < p_objMail.Attachments.Count); i++) p_strPartName += ((TORTEZA.SysMessagingItems.Attachment)p_objMail.Attachments[i]).FileName;
                                }
                                if (!string.IsNullOrEmpty(p_strPartName))
                                {
                                    strHashObject += p_strPartName;
                                }
                                p_strPartName = null;
                                break;
                            //-- if property is attachment name
                            case "attachmentname":
                                //-- Get attachment count
                                if (p_objMail.Attachments != null && p_objMail.Attachments.Count > 0)
                                {
                                    strHashObject += p_objMail.Attachments.Count.ToString();
                                }
                                break;
                            //-- if property is body
                            case "body":
                                //-- Get HTML Body
                                if (!string.IsNullOrEmpty(p_objMail.HTMLBody))
                                {
                                    strHashObject += p_objMail.HTMLBody;
                                }
                                else if (p_objMail.ByteArrHtmlBody != null && p_objMail.ByteArrHtmlBody.Length > 0)
                                {
                                    // UTF-8 decoding keeps non-ASCII content, so HTML bytes that
                                    // differ in it contribute different text.
                                    strHashObject += Encoding.UTF8.GetString(p_objMail.ByteArrHtmlBody);
                                }
                                //-- Get RTF Body 
                                else if (!string.IsNullOrEmpty(p_objMail.RTFBody))
                                {
                                    strHashObject += p_objMail.RTFBody;
                                }
                                //-- Get Text Body
                                else if (!string.IsNullOrEmpty(p_objMail.Body))
                                {
                                    strHashObject += p_objMail.Body;
                                }
                                else if (!string.IsNullOrEmpty(p_objMail.BodyPrefix))
                                {
                                    strHashObject += p_objMail.BodyPrefix;
                                }
                                break;
                            default:
                                //-- Get all other properties
                                try
                                {
                                    Type t = p_objMail.GetType();
                                    PropertyInfo prop = t.GetProperty(item);
                                    if (prop != null)
                                    {
                                        //-- Get Property value
                                        string val = Convert.ToString(t.GetProperty(item).GetValue(p_objMail, null));
                                        if (!string.IsNullOrEmpty(val)) strHashObject += val;
                                    }
                                }
                                catch (Exception ex)
                                {
                                    objLogger.LogError(StringTable.zoHUa5g7M7(0), StringTable.zoHUa5g7M7(40) + item, (ex));
                                }
                                break;
                        }
                    }
                    catch (Exception ex)
                    {
                        objLogger.LogError(StringTable.zoHUa5g7M7(0), StringTable.zoHUa5g7M7(724), (ex));
                    }
                }

                // All collected text is hashed once with MD5. If nothing was collected,
                // strHashObject is still null and the result is an empty string.
                strHashObject = createMD5Hash(strHashObject);
            }
            catch (Exception ex)
            {
                objLogger.LogError(StringTable.zoHUa5g7M7(0), StringTable.zoHUa5g7M7(784), (ex));
            }
            p_strSubject = null;
            p_strFrom = null;
            p_strReceivedDateTime = null;
            p_strPartName = null;
            return strHashObject;
        }
        #endregion

        #region GetAppointmentMD5HashByProperties
        /// <summary>
        /// get Hash code for the appintment object.
        /// </summary>
        /// <param name="p_objAppointment"></param>
        /// <param name="p_lstProperties"></param>
        /// <returns></returns>
        [MethodImplAttribute(MethodImplOptions.NoInlining)]
        internal string GetAppointmentMD5HashByProperties(AppointmentItem p_objAppointment, List<string> p_lstProperties)
        {
            //-- Local object members --//
            string p_strHashObject = null;
            String p_strSubject = string.Empty;
            String p_strFrom = string.Empty;
            String p_strReceivedDateTime = string.Empty;
            string p_strPartName = string.Empty;
            try
            {
                //-- Get hash object from Property list
                if (p_lstProperties == null) objLogger.LogError(StringTable.zoHUa5g7M7(0), StringTable.zoHUa5g7M7(834), "");
                // A null list is logged, then this foreach throws. The outer catch logs again and
                // the method returns null.
                foreach (string item in p_lstProperties)
                {
                    try
                    {
                        string propertyName;
                        propertyName = item.ToLower();

                        switch (propertyName)
                        {
                            //-- If property is Attachment
                            case "attachment":
                                if (p_objAppointment.Attachments != null)
                                {
                                    for (int i = 0; (i < p_objAppointment.Attachments.Count); i++) p_strPartName += ((TORTEZA.SysMessagingItems.Attachment)p_objAppointment.Attachments[i]).FileName;
                                }
                                if (!string.IsNullOrEmpty(p_strPartName))
                                {
                                    p_strHashObject += p_strPartName;
                                }
                                p_strPartName = null;
                                break;
                            //-- if property is attachment name
                            case "attachmentname":
                                //-- Get attachment count
                                if (p_objAppointment.Attachments != null && p_objAppointment.Attachments.Count > 0)
                                {
                                    p_strHashObject += p_objAppointment.Attachments.Count.ToString();
                                }
                                break;
                            //-- if property is body
                            case "body":
                                //-- Get HTML Body
                                if (!string.IsNullOrEmpty(p_objAppointment.HTMLBody))
                                {
                                    p_strHashObject += p_objAppointment.HTMLBody;
                                }
                                //-- Get RTF Body 
                                else if (!string.IsNullOrEmpty(p_objAppointment.RTFBody))
                                {
                                    p_strHashObject += p_objAppointment.RTFBody;
                                }
                                //-- Get Text Body
                                else if (!string.IsNullOrEmpty(p_objAppointment.Body))
                                {
                                    p_strHashObject += p_objAppointment.Body;
                                }
                                break;
                            default:
                                //-- Get all other properties
                                try
                                {
                                    Type t = p_objAppointment.GetType();
                                    PropertyInfo prop = t.GetProperty(item);
                                    if (prop != null)
                                    {
                                        //-- Get Property value
                                        string val = Convert.ToString(t.GetProperty(item).GetValue(p_objAppointment, null));
                                        if (!string.IsNullOrEmpty(val)) p_strHashObject += val;
                                    }
                                }
                                catch (Exception ex)
                                {
                                    objLogger.LogError(StringTable.zoHUa5g7M7(0), StringTable.zoHUa5g7M7(926) + item, (ex));
                                }
                                break;
                        }
                    }
                    catch (Exception ex)
                    {
                        objLogger.LogError(StringTable.zoHUa5g7M7(0), StringTable.zoHUa5g7M7(1080), (ex));
                    }
                }

                // An empty concatenation yields an empty string, not a hash of empty input.
                p_strHashObject = createMD5Hash(p_strHashObject);
            }
            catch (Exception ex)
            {
                objLogger.LogError(StringTable.zoHUa5g7M7(0), StringTable.zoHUa5g7M7(1148), (ex));
            }
            p_strSubject = null;
            p_strFrom = null;
            p_strReceivedDateTime = null;
            p_strPartName = null;
            return p_strHashObject;
        }
        #endregion
        #region GetAppointmentSHA1HashByProperties
        /// <summary>
        /// get SHA1 Hash code for the appintment object.
        /// </summary>
        /// <param name="p_objAppointment"></param>
        /// <param name="p_lstProperties"></param>
        /// <returns></returns>
        [MethodImplAttribute(MethodImplOptions.NoInlining)]
        internal string GetAppointmentSHA1HashByProperties(TORTEZA.SysMessagingItems.AppointmentItem p_objAppointment, List<string> p_lstProperties)
        {
            //-- Local object members --//
            string p_strHashObject = null;
            String p_strSubject = string.Empty;
            String p_strFrom = string.Empty;
            String p_strReceivedDateTime = string.Empty;
            string p_strPartName = string.Empty;
            try
            {
                //-- Get hash object from Property list
                if (p_lstProperties == null) objLogger.LogError(StringTable.zoHUa5g7M7(0), StringTable.zoHUa5g7M7(834), "");
                foreach (string item in p_lstProperties)
                {
                    try
                    {
                        string propertyName;
                        propertyName = item.ToLower();

                        switch (propertyName)
                        {
                            //-- If property is Attachment
                            case "attachment":
                                if (p_objAppointment.Attachments != null)
                                {
                                    for (int i = 0; (i < p_objAppointment.Attachments.Count); i++) p_strPartName += ((TORTEZA.SysMessagingItems.Attachment)p_objAppointment.Attachments[i]).FileName;
                                }
                                if (!string.IsNullOrEmpty(p_strPartName))
                                {
                                    p_strHashObject += p_strPartName;
                                }
                                p_strPartName = null;
                                break;
                            //-- if property is attachment name
                            case "attachmentname":
                                //-- Get attachment count
                                if (p_objAppointment.Attachments != null && p_objAppointment.Attachments.Count > 0)
                                {
                                    p_strHashObject += p_objAppointment.Attachments.Count.ToString();
                                }
                                break;
                            //-- if property is body
                            case "body":
                                //-- Get HTML Body
                                if (!string.IsNullOrEmpty(p_objAppointment.HTMLBody))
                                {
                                    p_strHashObject += p_objAppointment.HTMLBody;
                                }
                                //-- Get RTF Body 
                                else if (!string.IsNullOrEmpty(p_objAppointment.RTFBody))
                                {
                                    p_strHashObject += p_objAppointment.RTFBody;
                                }
                                //-- Get Text Body
                                else if (!string.IsNullOrEmpty(p_objAppointment.Body))
                                {
                                    p_strHashObject += p_objAppointment.Body;
                                }
                                break;
                            default:
                                //-- Get all other properties
                                try
                                {
                                    Type t = p_objAppointment.GetType();
                                    PropertyInfo prop = t.GetProperty(item);
                                    if (prop != null)
                                    {
                                        //-- Get Property value
                                        string val = Convert.ToString(t.GetProperty(item).GetValue(p_objAppointment, null));
                                        if (!string.IsNullOrEmpty(val)) p_strHashObject += val;
                                    }
                                }
                                catch (Exception ex)
                                {
                                    objLogger.LogError(StringTable.zoHUa5g7M7(0), StringTable.zoHUa5g7M7(926) + item, (ex));
                                }
                                break;
                        }
                    }
                    catch (Exception ex)
                    {
                        objLogger.LogError(StringTable.zoHUa5g7M7(0), StringTable.zoHUa5g7M7(1080), (ex));
                    }
                }

                p_strHashObject = CreateSHA1Hash(p_strHashObject);
            }
            catch (Exception ex)
            {
                objLogger.LogError(StringTable.zoHUa5g7M7(0), StringTable.zoHUa5g7M7(1148), (ex));
            }
            p_strSubject = null;
            p_strFrom = null;
            p_strReceivedDateTime = null;
            p_strPartName = null;
            return p_strHashObject;
        }
        #endregion
        #region GetAppointmentSHA256HashByProperties
        /// <summary>
        /// get SHA256 Hash code for the appintment object.
        /// </summary>
        /// <param name="p_objAppointment"></param>
        /// <param name="p_lstProperties"></param>
        /// <returns></returns>
        [MethodImplAttribute(MethodImplOptions.NoInlining)]
        internal string GetAppointmentSHA256HashByProperties(TORTEZA.SysMessagingItems.AppointmentItem p_objAppointment, List<string> p_lstProperties)
        {
            //-- Local object members --//
            string p_strHashObject = null;
            String p_strSubject = string.Empty;
            String p_strFrom = string.Empty;
            String p_strReceivedDateTime = string.Empty;
            string p_strPartName = string.Empty;
            try
            {
                //-- Get hash object from Property list
                if (p_lstProperties == null) objLogger.LogError(StringTable.zoHUa5g7M7(0), StringTable.zoHUa5g7M7(834), "");
                foreach (string item in p_lstProperties)
                {
                    try
                    {
                        string propertyName;
                        propertyName = item.ToLower();

                        switch (propertyName)
                        {
                            //-- If property is Attachment
                            case "attachment":
                                if (p_objAppointment.Attachments != null)
                                {
                                    for (int i = 0; (i < p_objAppointment.Attachments.Count); i++) p_strPartName += ((TORTEZA.SysMessagingItems.Attachment)p_objAppointment.Attachments[i]).FileName;
                                }
                                if (!string.IsNullOrEmpty(p_strPartName))
                                {
                                    p_strHashObject += p_strPartName;
                                }
                                p_strPartName = null;
                                break;
                            //-- if property is attachment name
                            case "attachmentname":
                                //-- Get attachment count
                                if (p_objAppointment.Attachments != null && p_objAppointment.Attachments.Count > 0)
                                {
                                    p_strHashObject += p_objAppointment.Attachments.Count.ToString();
                                }
                                break;
                            //-- if property is body
                            case "body":
                                //-- Get HTML Body
                                if (!string.IsNullOrEmpty(p_objAppointment.HTMLBody))
                                {
                                    p_strHashObject += p_objAppointment.HTMLBody;
                                }
                                //-- Get RTF Body 
                                else if (!string.IsNullOrEmpty(p_objAppointment.RTFBody))
                                {
                                    p_strHashObject += p_objAppointment.RTFBody;
                                }
                                //-- Get Text Body
                                else if (!string.IsNullOrEmpty(p_objAppointment.Body))
                                {
                                    p_strHashObject += p_objAppointment.Body;
                                }
                                break;
                            default:
                                //-- Get all other properties
                                try
                                {
                                    Type t = p_objAppointment.GetType();
                                    PropertyInfo prop = t.GetProperty(item);
                                    if (prop != null)
                                    {
                                        //-- Get Property value
                                        string val = Convert.ToString(t.GetProperty(item).GetValue(p_objAppointment, null));
                                        if (!string.IsNullOrEmpty(val)) p_strHashObject += val;
                                    }
                                }
                                catch (Exception ex)
                                {
                                    objLogger.LogError(StringTable.zoHUa5g7M7(0), StringTable.zoHUa5g7M7(1206) + item, (ex));
                                }
                                break;
                        }
                    }
                    catch (Exception ex)
                    {
                        objLogger.LogError(StringTable.zoHUa5g7M7(0), StringTable.zoHUa5g7M7(1366), (ex));
                    }
                }

                p_strHashObject = CreateSHA256Hash(p_strHashObject);
            }
            catch (Exception ex)
            {
                objLogger.LogError(StringTable.zoHUa5g7M7(0), StringTable.zoHUa5g7M7(1440), (ex));
            }
            p_strSubject = null;
            p_strFrom = null;
            p_strReceivedDateTime = null;
            p_strPartName = null;
            return p_strHashObject;
        }
        #endregion
        #region GetDocumentHashCode
        /// <summary>
        /// Calculate Document Hash code.
        /// </summary>
        /// <param name="p_objMetaDataProperties"></param>
        /// <param name="MD5PropertyList"></param>
        /// <returns></returns>
        [MethodImplAttribute(MethodImplOptions.NoInlining)]
        internal string GetDocumentHashCode(TORTEZA.SysMessagingItems.MetaDataProperties p_objMetaDataProperties, List<string> MD5PropertyList)
        {
            string strHashObject = null;
            try
            {
                if (MD5PropertyList == null) objLogger.LogError(StringTable.zoHUa5g7M7(0), StringTable.zoHUa5g7M7(1504), "");
                // Every entry is looked up by reflection on the runtime type of
                // p_objMetaDataProperties, using case-sensitive names. There are no keywords here.
                // Values are joined with no separator, in list order.
                foreach (string item in MD5PropertyList)
                {
                    try
                    {
                        //-- Get all other properties
                        try
                        {
                            // A null p_objMetaDataProperties throws here. The inner catch logs it
                            // once per list entry, and the method then returns an empty string.
                            Type t = p_objMetaDataProperties.GetType();
                            PropertyInfo prop = t.GetProperty(item);
                            if (prop != null)
                            {
                                //-- Get Property value
                                string val = Convert.ToString(t.GetProperty(item).GetValue(p_objMetaDataProperties, null));
                                if (!string.IsNullOrEmpty(val)) strHashObject += val;
                            }
                        }
                        catch (Exception ex)
                        {
                            objLogger.LogError(StringTable.zoHUa5g7M7(0), StringTable.zoHUa5g7M7(1596) + item, (ex));
                        }

                    }
                    catch (Exception ex)
                    {
                        objLogger.LogError(StringTable.zoHUa5g7M7(0), StringTable.zoHUa5g7M7(1752), (ex));
                    }
                }

                strHashObject = createMD5Hash(strHashObject);
            }
            catch (Exception ex)
            {
                objLogger.LogError(StringTable.zoHUa5g7M7(0), StringTable.zoHUa5g7M7(1822), (ex));
            }

            return strHashObject;
        }
        #endregion
        #region getMailHashCode
        /// <summary>
        /// Calculate MD5 Hash Code for Mail. 
        /// </summary>
        /// <param name="p_objMail"></param>
        /// <returns></returns>
        [MethodImplAttribute(MethodImplOptions.NoInlining)]
        internal string getMailHashCode(Mail p_objMail)
        {
            // The fingerprint input is sender, subject, received time, attachment count and
            // attachment names, joined with the same separator in that fixed order. The MD5 of the
            // body is then appended, and the whole string is hashed with MD5 again. Reordering
            // these fields changes every stored fingerprint.
            string p_strSubject = string.Empty;
            string p_strFrom = string.Empty;
            string p_strRecvDT = null;
            string p_strAttachmentNames = string.Empty;
            string p_strBody = string.Empty;
            string p_strHashObject = string.Empty;

            try
            {
                try
                {
                    // Update Subject element with empty string in case of null or empty subject
                    if (string.IsNullOrEmpty(p_objMail.Subject) == true)
                    {
                        p_strSubject = "";
                    }
                    else
                    {
                        // Assign whole subject value to variable after replacing gabage special characters in subject.
                        p_strSubject = p_objMail.Subject;
                        p_strSubject = p_strSubject.Trim();
                        // The same replacement is applied to subject, sender, location, file name
                        // and other text fields in this class. Changing it in one place but not
                        // the others makes otherwise equal items fingerprint differently.
                        p_strSubject = p_strSubject.Replace(StringTable.zoHUa5g7M7(1880), StringTable.zoHUa5g7M7(1886));
                    }

                    // Update From element with null empty string in case sent of EmailAddress if null else Assign whole EmailAddress value to variable after removing special characters in EmailAddress.
                    if (String.IsNullOrEmpty(p_objMail.SenderEmailAddress) == true)
                    {
                        p_strFrom = "";
                    }
                    else
                    {
                        p_strFrom = p_objMail.SenderEmailAddress;
                        p_strFrom = p_strFrom.Replace(StringTable.zoHUa5g7M7(1880), StringTable.zoHUa5g7M7(1886));
                    }

                    // Update Receive Datetime with empty string in case sent of ReceivedDateTime if null and create date time in specific format like yyyymmddhhmmss* and assign to variable.
                    if (String.IsNullOrEmpty(p_objMail.ReceivedDateTime.ToString()) == false)
                    {
                        p_strRecvDT = p_objMail.ReceivedDateTime.ToString();
                        // createDateTime takes its arguments as day, month, second, minute, hour,
                        // year. This order differs from ANSIDateFormat, so arguments must be
                        // passed in exactly this sequence.
                        p_strRecvDT = createDateTime(p_objMail.ReceivedDateTime.Day, p_objMail.ReceivedDateTime.Month, p_objMail.ReceivedDateTime.Second, p_objMail.ReceivedDateTime.Minute, p_objMail.ReceivedDateTime.Hour, p_objMail.ReceivedDateTime.Year);
                    }
                    else
                    {
                        p_strRecvDT = "";
                    }

                    // Each name is followed by the separator string. The TrimEnd below strips
                    // trailing '-' characters, which also removes any '-' at the end of the last
                    // file name itself.
                    if ((p_objMail.Attachments) != null)
                    {
                        for (int k = 0; (k < p_objMail.Attachments.Count); k++)
                            p_strAttachmentNames = p_strAttachmentNames + ((TORTEZA.SysMessagingItems.Attachment)p_objMail.Attachments[k]).FileName + StringTable.zoHUa5g7M7(220);
                    }
                    // Trim extra '-' from AttachmentName value
                    p_strAttachmentNames = p_strAttachmentNames.TrimEnd('-');

                    //or all variables with other white spaces trimmed collect in one object.
                    p_strHashObject = p_strFrom.Trim() + StringTable.zoHUa5g7M7(1894) + p_strSubject.Trim() + StringTable.zoHUa5g7M7(1894) + p_strRecvDT.Trim() + StringTable.zoHUa5g7M7(1894) + p_objMail.AttachmentCount.ToString() + StringTable.zoHUa5g7M7(1894) + p_strAttachmentNames.Trim();
                    //and first content of body
                    // Create hash object from all attributes only content of body
                    if (p_objMail.HTMLBody != null)
                    {
                        p_strBody = p_objMail.HTMLBody.Trim();
                        // Only a fixed-length digest of the body goes into the combined string, so
                        // a very large body does not make the final input large.
                        p_strHashObject = p_strHashObject + createMD5Hash(p_strBody);
                        p_strBody = null;
                    }
                    else if (p_objMail.Body != null)
                    {
                        p_strBody = p_objMail.Body.Trim();
                        p_strHashObject = p_strHashObject + createMD5Hash(p_strBody);
                        p_strBody = null;
                    }
                    else if (p_objMail.RTFBody != null)
                    {
                        p_strBody = p_objMail.RTFBody.Trim();
                        p_strHashObject = p_strHashObject + createMD5Hash(p_strBody);
                        p_strBody = null;
                    }
                    else if (p_objMail.BodyPrefix != null)
                    {
                        p_strBody = p_objMail.BodyPrefix.Trim();
                        p_strHashObject = p_strHashObject + createMD5Hash(p_strBody);
                        p_strBody = null;
                    }
                    //-- Generate MD5 Hash code for mail instead of whole content of email.	
                    p_strHashObject = createMD5Hash(p_strHashObject);
                }
                catch (Exception ex)
                {
                    // On failure p_strHashObject keeps whatever partial, unhashed text had been
                    // built so far, and that text is returned.
                    objLogger.LogError(StringTable.zoHUa5g7M7(0), StringTable.zoHUa5g7M7(1900), (ex));
                }
            }
            finally
            {
                //-- Initialize all objects with null
                p_strSubject = null;
                p_strFrom = null;
                p_strRecvDT = null;
                p_strAttachmentNames = null;
                p_strBody = null;
            }

            //-- return calculated hash code
            return p_strHashObject;
        }
        #endregion
        #region GetAppointmentHashCode
        /// <summary>
        /// get Hash code for the appintment object.
        /// </summary>
        /// <param name="p_objAppintmentItem"></param>
        /// <returns></returns>
        [MethodImplAttribute(MethodImplOptions.NoInlining)]
        internal string GetAppointmentHashCode(TORTEZA.SysMessagingItems.AppointmentItem p_objAppintmentItem)
        {
            //-- Local object members --//

            String strSubject = string.Empty;
            String strLocation = string.Empty;
            String p_objReceivedDateTime = string.Empty;
            String p_objStartDate = string.Empty;
            String p_objEndDate = null;
            String p_strAttachmentNames = string.Empty;
            String strBody = string.Empty;
            String strHashObject = string.Empty;

            try
            {
                //-- Update Subject element with empty string in case of null or empty subject
                if (string.IsNullOrEmpty(p_objAppintmentItem.Subject) == true)
                {
                    strSubject = "";
                }
                //-- Assign whole subject value to variable after replacing gabage special characters in subject.
                else
                {
                    strSubject = p_objAppintmentItem.Subject;
                    strSubject = strSubject.Trim();
                    strSubject = strSubject.Replace(StringTable.zoHUa5g7M7(1880), StringTable.zoHUa5g7M7(1886));
                }

                //-- Update Location element with empty string in case of null or empty Location
                if (string.IsNullOrEmpty(p_objAppintmentItem.Location) == true)
                {
                    strLocation = "";
                }
                //-- Assign whole location value to variable after replacing gabage special characters in location.
                else
                {
                    strLocation = p_objAppintmentItem.Location;
                    strLocation = strLocation.Trim();
                    strLocation = strLocation.Replace(StringTable.zoHUa5g7M7(1880), StringTable.zoHUa5g7M7(1886));
                }

                //-- Update Start Date with empty string in case sent of Start Date if null and create date time in specific format like 
                //-- yyyymmddhhmmss* and assign to variable.
                if (p_objAppintmentItem.Start != null)
                {
                    p_objStartDate = p_objAppintmentItem.Start.ToString();
                    p_objStartDate = createDateTime(p_objAppintmentItem.Start.Day, p_objAppintmentItem.Start.Month, p_objAppintmentItem.Start.Second, p_objAppintmentItem.Start.Minute, p_objAppintmentItem.Start.Hour, p_objAppintmentItem.Start.Year);
                }
                else
                {
                    p_objStartDate = "";
                }

                //-- Update End Date with empty string in case sent of End Date if null and create date time in specific format like 
                //-- yyyymmddhhmmss* and assign to variable.
                if (p_objAppintmentItem.End != null)
                {
                    p_objEndDate = p_objAppintmentItem.End.ToString();
                    p_objEndDate = createDateTime(p_objAppintmentItem.End.Day, p_objAppintmentItem.End.Month, p_objAppintmentItem.End.Second, p_objAppintmentItem.End.Minute, p_objAppintmentItem.End.Hour, p_objAppintmentItem.End.Year);
                }
                else
                {
                    p_objEndDate = "";
                }

                //-- Colloect all attachment file names in one object.
                if ((p_objAppintmentItem.Attachments) != null)
                {
                    for (int k = 0; (k < p_objAppintmentItem.Attachments.Count); k++)
                        p_strAttachmentNames = p_strAttachmentNames + ((TORTEZA.SysMessagingItems.Attachment)p_objAppintmentItem.Attachments[k]).FileName + StringTable.zoHUa5g7M7(220);
                }

                //-- Trim extra '-' from attachments file names
                p_strAttachmentNames = p_strAttachmentNames.TrimEnd('-');

                //-- create hash based on subject, location,start date, end date, attachment names and attachment cont and trim all elements.
                strHashObject = p_objReceivedDateTime.Trim() + StringTable.zoHUa5g7M7(1894) + strSubject.Trim() + StringTable.zoHUa5g7M7(1894) + strLocation.Trim()
                    + StringTable.zoHUa5g7M7(1894) + p_objStartDate.Trim() + StringTable.zoHUa5g7M7(1894) + p_objEndDate.Trim() + StringTable.zoHUa5g7M7(1894) +
                    p_objAppintmentItem.AttachmentCount.ToString() + StringTable.zoHUa5g7M7(1894) + p_strAttachmentNames.Trim();

                //-- Generate hash of partial body content and add wtih overall hash
                if (p_objAppintmentItem.HTMLBody != null)
                {
                    strBody = p_objAppintmentItem.HTMLBody.Trim();
                    // Only the first non-null body form is used, in the order HTML, plain text,
                    // RTF. Its MD5 is appended before the final digest.
                    strHashObject = strHashObject + createMD5Hash(strBody);
                    strBody = null;
                }
                else if (p_objAppintmentItem.Body != null)
                {
                    strBody = p_objAppintmentItem.Body.Trim();
                    strHashObject = strHashObject + createMD5Hash(strBody);
                    strBody = null;
                }
                else if (p_objAppintmentItem.RTFBody != null)
                {
                    strBody = p_objAppintmentItem.RTFBody.Trim();
                    strHashObject = strHashObject + createMD5Hash(strBody);
                    strBody = null;
                }
                //-- Generate MD5 Hash code for mail instead of whole content of appointment.
                strHashObject = createMD5Hash(strHashObject);
            }
            catch (Exception ex)
            {
                // On failure the partially built, unhashed string is returned.
                objLogger.LogError(StringTable.zoHUa5g7M7(0), StringTable.zoHUa5g7M7(1934), (ex));
            }
            return strHashObject;
        }
        #endregion
        #region GetDocumentHashCode
        /// <summary>
        /// Calculate Document Hash code.
        /// </summary>
        /// <param name="p_objMetaDataProperties"></param>
        /// <returns></returns>
        [MethodImplAttribute(MethodImplOptions.NoInlining)]
        internal string GetDocumentHashCode(TORTEZA.SysMessagingItems.MetaDataProperties p_objMetaDataProperties)
        {
            //-- Local object members --//
            String strHashObject = string.Empty;

            try
            {
                // Create basic property as base hash.
                strHashObject = GetBasicProperty(p_objMetaDataProperties);

                //-- Generate MD5 Hash code for document.
                strHashObject = createMD5Hash(strHashObject);
            }
            catch (Exception ex)
            {
                objLogger.LogError(StringTable.zoHUa5g7M7(0), StringTable.zoHUa5g7M7(1982), (ex));
            }

            return strHashObject;
        }
        #endregion
        #region Method GetBasicHashCode
        /// <summary>
        /// Get Basic Hash code to any document.
        /// </summary>
        /// <param name="p_objMetaDataProperties"></param>
        /// <returns></returns>
        [MethodImplAttribute(MethodImplOptions.NoInlining)]
        private string GetBasicProperty(TORTEZA.SysMessagingItems.MetaDataProperties p_objMetaDataProperties)
        {
            //-- Local object members --//
            String p_strFileName = string.Empty;
            String p_strSize = string.Empty;
            String p_objCreationDate = null;
            String p_objLastModifiedDate = null;
            String p_objLastAccessedTimeDate = null;
            string strHashObject = "";

            try
            {
                //-- Update File Name element with empty string in case of null or empty File Name
                if (String.IsNullOrEmpty(p_objMetaDataProperties.FileName) == true)
                {
                    p_strFileName = "";
                }
                //-- Assign whole File Name value to variable after replacing gabage special characters in File Name.
                else
                {
                    p_strFileName = p_objMetaDataProperties.FileName;
                    p_strFileName = p_strFileName.Trim();
                    p_strFileName = p_strFileName.Replace(StringTable.zoHUa5g7M7(1880), StringTable.zoHUa5g7M7(1886));
                }

                //-- Update Size element with empty string in case of null or empty Size
                if (String.IsNullOrEmpty(p_objMetaDataProperties.Size.ToString()) == true)
                {
                    p_strSize = "";
                }
                //-- Assign whole Size value to variable after replacing gabage special characters in Size.
                else
                {
                    p_strSize = (p_objMetaDataProperties.Size.ToString());
                    p_strSize = p_strSize.Trim();
                    p_strSize = p_strSize.Replace(StringTable.zoHUa5g7M7(1880), StringTable.zoHUa5g7M7(1886));
                }

                //-- Update Creation Date with empty string in case sent of Creation Date if null and create date time in specific format like 
                //-- yyyymmddhhmmss* and assign to variable.
                if (p_objMetaDataProperties.CreationDate != null)
                {
                    p_objCreationDate = p_objMetaDataProperties.CreationDate.ToString();
                    p_objCreationDate = createDateTime(p_objMetaDataProperties.CreationDate.Day, p_objMetaDataProperties.CreationDate.Month, p_objMetaDataProperties.CreationDate.Second, p_objMetaDataProperties.CreationDate.Minute, p_objMetaDataProperties.CreationDate.Hour, p_objMetaDataProperties.CreationDate.Year);
                }
                else
                {
                    p_objCreationDate = "";
                }

                //-- Update Last Modified Date with empty string in case sent of Last Modified Date if null and create date time in specific format like 
                //-- yyyymmddhhmmss* and assign to variable.
                if (p_objMetaDataProperties.LastModifiedDate != null)
                {
                    p_objLastModifiedDate = p_objMetaDataProperties.LastModifiedDate.ToString();
                    p_objLastModifiedDate = createDateTime(p_objMetaDataProperties.LastModifiedDate.Day, p_objMetaDataProperties.LastModifiedDate.Month, p_objMetaDataProperties.LastModifiedDate.Second, p_objMetaDataProperties.LastModifiedDate.Minute, p_objMetaDataProperties.LastModifiedDate.Hour, p_objMetaDataProperties.LastModifiedDate.Year);
                }
                else
                {
                    p_objLastModifiedDate = "";
                }

                //-- Update Last Access Time Date with empty string in case sent of Last Access Time Date if null and create date time in specific format like 
                //-- yyyymmddhhmmss* and assign to variable.
                if (p_objMetaDataProperties.LastAccessTimeDate != null)
                {
                    p_objLastAccessedTimeDate = p_objMetaDataProperties.LastAccessTimeDate.ToString();
                    p_objLastAccessedTimeDate = createDateTime(p_objMetaDataProperties.LastAccessTimeDate.Day, p_objMetaDataProperties.LastAccessTimeDate.Month, p_objMetaDataProperties.LastAccessTimeDate.Second, p_objMetaDataProperties.LastAccessTimeDate.Minute, p_objMetaDataProperties.LastAccessTimeDate.Hour, p_objMetaDataProperties.LastAccessTimeDate.Year);
                }
                else
                {
                    p_objLastAccessedTimeDate = "";
                }

                //-- create hash based on file name, size, creation date, last modified date, last access date.
                strHashObject = p_strFileName.Trim() + StringTable.zoHUa5g7M7(1894) + p_strSize.Trim() + StringTable.zoHUa5g7M7(1894) +
                    p_objCreationDate.Trim() + StringTable.zoHUa5g7M7(1894) + p_objLastModifiedDate.Trim() + StringTable.zoHUa5g7M7(1894) + p_objLastAccessedTimeDate;
            }
            catch (Exception ex)
            {
                // On failure an empty string is returned, and the callers then hash it to an empty
                // result.
                objLogger.LogError(StringTable.zoHUa5g7M7(0), StringTable.zoHUa5g7M7(2024), (ex));
            }

            return strHashObject;
        }
        #endregion
        #region GetAppointmentSHA1HashCode
        /// <summary>
        /// Calulate Appointment SHA1 Hash Code.
        /// </summary>
        /// <param name="p_objAppintmentItem"></param>
        /// <returns></returns>
        [MethodImplAttribute(MethodImplOptions.NoInlining)]
        internal string GetAppointmentSHA1HashCode(TORTEZA.SysMessagingItems.AppointmentItem p_objAppintmentItem)
        {
            //-- Local object members --//
            String p_strSubject = string.Empty;
            String p_strLocation = string.Empty;
            String p_objReceivedDateTime = string.Empty;
            String p_objStartDate = string.Empty;
            String p_objEndDate = null;
            String p_strAttachmentNames = string.Empty;
            String p_strBody = string.Empty;
            String p_strHashObject = string.Empty;

            try
            {
                //-- Update Subject element with empty string in case of null or empty subject
                if (string.IsNullOrEmpty(p_objAppintmentItem.Subject) == true)
                {
                    p_strSubject = "";
                }
                //-- Assign whole subject value to variable after replacing gabage special characters in subject.
                else
                {
                    p_strSubject = p_objAppintmentItem.Subject;
                    p_strSubject = p_strSubject.Trim();
                    p_strSubject = p_strSubject.Replace(StringTable.zoHUa5g7M7(1880), StringTable.zoHUa5g7M7(1886));
                }

                //-- Update Location element with empty string in case of null or empty Location
                if (string.IsNullOrEmpty(p_objAppintmentItem.Location) == true)
                {
                    p_strLocation = "";
                }
                //-- Assign whole location value to variable after replacing gabage special characters in location.
                else
                {
                    p_strLocation = p_objAppintmentItem.Location;
                    p_strLocation = p_strLocation.Trim();
                    p_strLocation = p_strLocation.Replace(StringTable.zoHUa5g7M7(1880), StringTable.zoHUa5g7M7(1886));
                }

                //-- Update Start Date with empty string in case sent of Start Date if null and create date time in specific format like 
                //-- yyyymmddhhmmss* and assign to variable.
                if (p_objAppintmentItem.Start != null)
                {
                    p_objStartDate = p_objAppintmentItem.Start.ToString();
                    p_objStartDate = createDateTime(p_objAppintmentItem.Start.Day, p_objAppintmentItem.Start.Month, p_objAppintmentItem.Start.Second, p_objAppintmentItem.Start.Minute, p_objAppintmentItem.Start.Hour, p_objAppintmentItem.Start.Year);
                }
                else
                {
                    p_objStartDate = "";
                }

                //-- Update End Date with empty string in case sent of End Date if null and create date time in specific format like 
                //-- yyyymmddhhmmss* and assign to variable.
                if (p_objAppintmentItem.End != null)
                {
                    p_objEndDate = p_objAppintmentItem.End.ToString();
                    p_objEndDate = createDateTime(p_objAppintmentItem.End.Day, p_objAppintmentItem.End.Month, p_objAppintmentItem.End.Second, p_objAppintmentItem.End.Minute, p_objAppintmentItem.End.Hour, p_objAppintmentItem.End.Year);
                }
                else
                {
                    p_objEndDate = "";
                }

                //-- Colloect all attachment file names in one object.
                if ((p_objAppintmentItem.Attachments) != null)
                {
                    for (int k = 0; (k < p_objAppintmentItem.Attachments.Count); k++)
                        p_strAttachmentNames = p_strAttachmentNames + ((TORTEZA.SysMessagingItems.Attachment)p_objAppintmentItem.Attachments[k]).FileName + StringTable.zoHUa5g7M7(220);
                }

                //-- Trim extra '-' from attachments file names
                p_strAttachmentNames = p_strAttachmentNames.TrimEnd('-');

                //-- create hash based on subject, location,start date, end date, attachment names and attachment cont and trim all elements.
                p_strHashObject = p_objReceivedDateTime.Trim() + StringTable.zoHUa5g7M7(1894) + p_strSubject.Trim() + StringTable.zoHUa5g7M7(1894) + p_strLocation.Trim()
                    + StringTable.zoHUa5g7M7(1894) + p_objStartDate.Trim() + StringTable.zoHUa5g7M7(1894) + p_objEndDate.Trim() + StringTable.zoHUa5g7M7(1894) +
                    p_objAppintmentItem.AttachmentCount.ToString() + StringTable.zoHUa5g7M7(1894) + p_strAttachmentNames.Trim();

                //-- Generate hash of partial body content and add wtih overall hash
                if (p_objAppintmentItem.HTMLBody != null)
                {
                    p_strBody = p_objAppintmentItem.HTMLBody.Trim();
                    // Body digests here are SHA-1, and the final digest is also SHA-1. Matches are
                    // therefore only comparable with other results of this method.
                    p_strHashObject = p_strHashObject + CreateSHA1Hash(p_strBody);
                    p_strBody = null;
                }
                else if (p_objAppintmentItem.Body != null)
                {
                    p_strBody = p_objAppintmentItem.Body.Trim();
                    p_strHashObject = p_strHashObject + CreateSHA1Hash(p_strBody);
                    p_strBody = null;
                }
                else if (p_objAppintmentItem.RTFBody != null)
                {
                    p_strBody = p_objAppintmentItem.RTFBody.Trim();
                    p_strHashObject = p_strHashObject + CreateSHA1Hash(p_strBody);
                    p_strBody = null;
                }
                //-- Generate SHA1 Hash code instead of whole content of appointment.
                p_strHashObject = CreateSHA1Hash(p_strHashObject);
            }
            catch (Exception ex)
            {
                objLogger.LogError(StringTable.zoHUa5g7M7(0), StringTable.zoHUa5g7M7(2060), (ex));
            }
            return p_strHashObject;
        }
        #endregion
        #region GetAppointmentSHA256HashCode
        /// <summary>
        /// Calculate Appointment SHA256 Hash Code.
        /// </summary>
        /// <param name="p_objAppintmentItem"></param>
        /// <returns></returns>
        [MethodImplAttribute(MethodImplOptions.NoInlining)]
        internal string GetAppointmentSHA256HashCode(TORTEZA.SysMessagingItems.AppointmentItem p_objAppintmentItem)
        {
            //-- Local object members --//

            String p_strSubject = string.Empty;
            String p_strLocation = string.Empty;
            String p_objReceivedDateTime = string.Empty;
            String p_objStartDate = string.Empty;
            String p_objEndDate = null;
            String p_strAttachmentNames = string.Empty;
            String p_strBody = string.Empty;
            String p_strHashObject = string.Empty;

            try
            {
                //-- Update Subject element with empty string in case of null or empty subject
                if (string.IsNullOrEmpty(p_objAppintmentItem.Subject) == true)
                {
                    p_strSubject = "";
                }
                //-- Assign whole subject value to variable after replacing gabage special characters in subject.
                else
                {
                    p_strSubject = p_objAppintmentItem.Subject;
                    p_strSubject = p_strSubject.Trim();
                    p_strSubject = p_strSubject.Replace(StringTable.zoHUa5g7M7(1880), StringTable.zoHUa5g7M7(1886));
                }

                //-- Update Location element with empty string in case of null or empty Location
                if (string.IsNullOrEmpty(p_objAppintmentItem.Location) == true)
                {
                    p_strLocation = "";
                }
                //-- Assign whole location value to variable after replacing gabage special characters in location.
                else
                {
                    p_strLocation = p_objAppintmentItem.Location;
                    p_strLocation = p_strLocation.Trim();
                    p_strLocation = p_strLocation.Replace(StringTable.zoHUa5g7M7(1880), StringTable.zoHUa5g7M7(1886));
                }

                //-- Update Start Date with empty string in case sent of Start Date if null and create date time in specific format like 
                //-- yyyymmddhhmmss* and assign to variable.
                if (p_objAppintmentItem.Start != null)
                {
                    p_objStartDate = p_objAppintmentItem.Start.ToString();
                    p_objStartDate = createDateTime(p_objAppintmentItem.Start.Day, p_objAppintmentItem.Start.Month, p_objAppintmentItem.Start.Second, p_objAppintmentItem.Start.Minute, p_objAppintmentItem.Start.Hour, p_objAppintmentItem.Start.Year);
                }
                else
                {
                    p_objStartDate = "";
                }

                //-- Update End Date with empty string in case sent of End Date if null and create date time in specific format like 
                //-- yyyymmddhhmmss* and assign to variable.
                if (p_objAppintmentItem.End != null)
                {
                    p_objEndDate = p_objAppintmentItem.End.ToString();
                    p_objEndDate = createDateTime(p_objAppintmentItem.End.Day, p_objAppintmentItem.End.Month, p_objAppintmentItem.End.Second, p_objAppintmentItem.End.Minute, p_objAppintmentItem.End.Hour, p_objAppintmentItem.End.Year);
                }
                else
                {
                    p_objEndDate = "";
                }

                //-- Colloect all attachment file names in one object.
                if ((p_objAppintmentItem.Attachments) != null)
                {
                    for (int k = 0; (k < p_objAppintmentItem.Attachments.Count); k++)
                        p_strAttachmentNames = p_strAttachmentNames + ((TORTEZA.SysMessagingItems.Attachment)p_objAppintmentItem.Attachments[k]).FileName + StringTable.zoHUa5g7M7(220);
                }

                //-- Trim extra '-' from attachments file names
                p_strAttachmentNames = p_strAttachmentNames.TrimEnd('-');

                //-- create hash based on subject, location,start date, end date, attachment names and attachment cont and trim all elements.
                p_strHashObject = p_objReceivedDateTime.Trim() + StringTable.zoHUa5g7M7(1894) + p_strSubject.Trim() + StringTable.zoHUa5g7M7(1894) + p_strLocation.Trim()
                    + StringTable.zoHUa5g7M7(1894) + p_objStartDate.Trim() + StringTable.zoHUa5g7M7(1894) + p_objEndDate.Trim() + StringTable.zoHUa5g7M7(1894) +
                    p_objAppintmentItem.AttachmentCount.ToString() + StringTable.zoHUa5g7M7(1894) + p_strAttachmentNames.Trim();

                //-- Generate hash of partial body content and add wtih overall hash
                if (p_objAppintmentItem.HTMLBody != null)
                {
                    p_strBody = p_objAppintmentItem.HTMLBody.Trim();
                    p_strHashObject = p_strHashObject + CreateSHA1Hash(p_strBody);
                    p_strBody = null;
                }
                else if (p_objAppintmentItem.Body != null)
                {
                    p_strBody = p_objAppintmentItem.Body.Trim();
                    p_strHashObject = p_strHashObject + CreateSHA1Hash(p_strBody);
                    p_strBody = null;
                }
                else if (p_objAppintmentItem.RTFBody != null)
                {
                    p_strBody = p_objAppintmentItem.RTFBody.Trim();
                    p_strHashObject = p_strHashObject + CreateSHA1Hash(p_strBody);
                    p_strBody = null;
                }
                //-- Generate SHA256 Hash code instead of whole content of appointment.
                p_strHashObject = CreateSHA256Hash(p_strHashObject);
            }
            catch (Exception ex)
            {
                objLogger.LogError(StringTable.zoHUa5g7M7(0), StringTable.zoHUa5g7M7(2116), (ex));
            }
            return p_strHashObject;
        }
        #endregion
        #region GetMailSHA1HashByProperties
        /// <summary>
        /// Calculate Mail SHA1 Hash code.
        /// </summary>
        /// <param name="p_objMail"></param>
        /// <param name="p_lstProperties"></param>
        /// <returns></returns>
        [MethodImplAttribute(MethodImplOptions.NoInlining)]
        internal string GetMailSHA1HashByProperties(TORTEZA.SysMessagingItems.Mail p_objMail, List<string> p_lstProperties)
        {
            //-- Local object members --//
            string p_strHashObject = null;
            String p_strSubject = string.Empty;
            String p_strFrom = string.Empty;
            String p_strReceivedDateTime = string.Empty;
            string p_strPartName = string.Empty;
            try
            {
                //-- Get hash object from Property list
                if (p_lstProperties == null) objLogger.LogError(StringTable.zoHUa5g7M7(0), StringTable.zoHUa5g7M7(2176), "");
                // A null mail is only logged. Every later member access throws per entry, and
                // these are caught and logged, so the result is an empty string when the list is
                // non-null.
                if (p_objMail == null) objLogger.LogError(StringTable.zoHUa5g7M7(0), StringTable.zoHUa5g7M7(2266), "");
                foreach (string item in p_lstProperties)
                {
                    try
                    {
                        // Null entries are skipped explicitly here, so they are not logged as
                        // failures.
                        if (item == null)
                        {
                            continue;
                        }
                        string propertyName;
                        propertyName = item.ToLower();

                        switch (propertyName)
                        {
                            //-- If property is Attachment
                            case "attachment":
                                if (p_objMail.Attachments != null)
                                {
                                    for (int i = 0; (i < p_objMail.Attachments.Count); i++) p_strPartName += ((TORTEZA.SysMessagingItems.Attachment)p_objMail.Attachments[i]).FileName;
                                }
                                if (!string.IsNullOrEmpty(p_strPartName))
                                {
                                    p_strHashObject += p_strPartName;
                                }
                                p_strPartName = null;
                                break;
                            //-- if property is attachment name
                            case "attachmentname":
                                //-- Get attachment count
                                if (p_objMail.Attachments != null && p_objMail.Attachments.Count > 0)
                                {
                                    p_strHashObject += p_objMail.Attachments.Count.ToString();
                                }
                                break;
                            //-- if property is body
                            case "body":
                                //-- Get HTML Body
                                if (!string.IsNullOrEmpty(p_objMail.HTMLBody))
                                {
                                    p_strHashObject += p_objMail.HTMLBody;
                                }
                                else if (p_objMail.ByteArrHtmlBody != null && p_objMail.ByteArrHtmlBody.Length > 0)
                                {
                                    p_strHashObject += Encoding.UTF8.GetString(p_objMail.ByteArrHtmlBody);
                                }
                                //-- Get RTF Body 
                                else if (!string.IsNullOrEmpty(p_objMail.RTFBody))
                                {
                                    p_strHashObject += p_objMail.RTFBody;
                                }
                                //-- Get Text Body
                                else if (!string.IsNullOrEmpty(p_objMail.Body))
                                {
                                    p_strHashObject += p_objMail.Body;
                                }
                                else if (!string.IsNullOrEmpty(p_objMail.BodyPrefix))
                                {
                                    p_strHashObject += p_objMail.BodyPrefix;
                                }
                                break;
                            default:
                                //-- Get all other properties
                                try
                                {
                                    Type t = p_objMail.GetType();
                                    PropertyInfo prop = t.GetProperty(item);
                                    if (prop != null)
                                    {
                                        //-- Get Property value
                                        string val = Convert.ToString(t.GetProperty(item).GetValue(p_objMail, null));
                                        if (!string.IsNullOrEmpty(val)) p_strHashObject += val;
                                    }
                                }
                                catch (Exception ex)
                                {
                                    objLogger.LogError(StringTable.zoHUa5g7M7(0), StringTable.zoHUa5g7M7(40) + item, (ex));
                                }
                                break;
                        }
                    }
                    catch (Exception ex)
                    {
                        objLogger.LogError(StringTable.zoHUa5g7M7(0), StringTable.zoHUa5g7M7(724), (ex));
                    }
                }

                // This is the same collection as the MD5 getMailHashCode overload, so for the same
                // item and list the two differ only in the digest algorithm.
                p_strHashObject = CreateSHA1Hash(p_strHashObject);
            }
            catch (Exception ex)
            {
                objLogger.LogError(StringTable.zoHUa5g7M7(0), StringTable.zoHUa5g7M7(2344), (ex));
            }
            p_strSubject = null;
            p_strFrom = null;
            p_strReceivedDateTime = null;
            p_strPartName = null;
            return p_strHashObject;
        }
        #endregion

        #region GetMailSHA256HashByProperties
        /// <summary>
        /// Calculate Mail SHA256 Hash code.
        /// </summary>
        /// <param name="p_objMail"></param>
        /// <param name="p_lstProperties"></param>
        /// <returns></returns>
        [MethodImplAttribute(MethodImplOptions.NoInlining)]
        internal string GetMailSHA256HashByProperties(TORTEZA.SysMessagingItems.Mail p_objMail, List<string> p_lstProperties)
        {
            //-- Local object members --//
            string p_strHashObject = null;
            String p_strSubject = string.Empty;
            String p_strFrom = string.Empty;
            String p_strReceivedDateTime = string.Empty;
            string p_strPartName = string.Empty;
            try
            {
                //-- Get hash object from Property list
                if (p_lstProperties == null) objLogger.LogError(StringTable.zoHUa5g7M7(0), StringTable.zoHUa5g7M7(2176), "");
                if (p_objMail == null) objLogger.LogError(StringTable.zoHUa5g7M7(0), StringTable.zoHUa5g7M7(2266), "");
                foreach (string item in p_lstProperties)
                {
                    try
                    {
                        if (item == null)
                        {
                            continue;
                        }
                        string propertyName;
                        propertyName = item.ToLower();

                        switch (propertyName)
                        {
                            //-- If property is Attachment
                            case "attachment":
                                if (p_objMail.Attachments != null)
                                {
                                    for (int i = 0; (i < p_objMail.Attachments.Count); i++) p_strPartName += ((TORTEZA.SysMessagingItems.Attachment)p_objMail.Attachments[i]).FileName;
                                }
                                if (!string.IsNullOrEmpty(p_strPartName))
                                {
                                    p_strHashObject += p_strPartName;
                                }
                                p_strPartName = null;
                                break;
                            //-- if property is attachment name
                            case "attachmentname":
                                //-- Get attachment count
                                if (p_objMail.Attachments != null && p_objMail.Attachments.Count > 0)
                                {
                                    p_strHashObject += p_objMail.Attachments.Count.ToString();
                                }
                                break;
                            //-- if property is body
                            case "body":
                                //-- Get HTML Body
                                if (!string.IsNullOrEmpty(p_objMail.HTMLBody))
                                {
                                    p_strHashObject += p_objMail.HTMLBody;
                                }
                                else if (p_objMail.ByteArrHtmlBody != null && p_objMail.ByteArrHtmlBody.Length > 0)
                                {
                                    p_strHashObject += Encoding.UTF8.GetString(p_objMail.ByteArrHtmlBody);
                                }
                                //-- Get RTF Body 
                                else if (!string.IsNullOrEmpty(p_objMail.RTFBody))
                                {
                                    p_strHashObject += p_objMail.RTFBody;
                                }
                                //-- Get Text Body
                                else if (!string.IsNullOrEmpty(p_objMail.Body))
                                {
                                    p_strHashObject += p_objMail.Body;
                                }
                                else if (!string.IsNullOrEmpty(p_objMail.BodyPrefix))
                                {
                                    p_strHashObject += p_objMail.BodyPrefix;
                                }
                                break;
                            default:
                                //-- Get all other properties
                                try
                                {
                                    Type t = p_objMail.GetType();
                                    PropertyInfo prop = t.GetProperty(item);
                                    if (prop != null)
                                    {
                                        //-- Get Property value
                                        string val = Convert.ToString(t.GetProperty(item).GetValue(p_objMail, null));
                                        if (!string.IsNullOrEmpty(val)) p_strHashObject += val;
                                    }
                                }
                                catch (Exception ex)
                                {
                                    objLogger.LogError(StringTable.zoHUa5g7M7(0), StringTable.zoHUa5g7M7(40) + item, (ex));
                                }
                                break;
                        }
                    }
                    catch (Exception ex)
                    {
                        objLogger.LogError(StringTable.zoHUa5g7M7(0), StringTable.zoHUa5g7M7(724), (ex));
                    }
                }

                // This is the same collection as GetMailSHA1HashByProperties, digested with
                // SHA-256.
                p_strHashObject = CreateSHA256Hash(p_strHashObject);
            }
            catch (Exception ex)
            {
                objLogger.LogError(StringTable.zoHUa5g7M7(0), StringTable.zoHUa5g7M7(2396), (ex));
            }
            p_strSubject = null;
            p_strFrom = null;
            p_strReceivedDateTime = null;
            p_strPartName = null;
            return p_strHashObject;
        }
        #endregion

        #region GetDocumentSHA1HashCode
        /// <summary>
        /// Calculate Document SHA1 Hash code from the listed properties.
        /// </summary>
        /// <param name="p_objMetaDataProperties"></param>
        /// <param name="MD5PropertyList"></param>
        /// <returns></returns>
        [MethodImplAttribute(MethodImplOptions.NoInlining)]
        internal string GetDocumentSHA1HashCode(TORTEZA.SysMessagingItems.MetaDataProperties p_objMetaDataProperties, List<string> MD5PropertyList)
        {
            string strHashObject = null;
            try
            {
                if (MD5PropertyList == null) objLogger.LogError(StringTable.zoHUa5g7M7(0), StringTable.zoHUa5g7M7(2452), "");
                // This is the same reflection walk as the list-based GetDocumentHashCode, digested
                // with SHA-1.
                foreach (string item in MD5PropertyList)
                {
                    try
                    {
                        //-- Get all other properties
                        try
                        {
                            Type t = p_objMetaDataProperties.GetType();
                            PropertyInfo prop = t.GetProperty(item);
                            if (prop != null)
                            {
                                //-- Get Property value
                                string val = Convert.ToString(t.GetProperty(item).GetValue(p_objMetaDataProperties, null));
                                if (!string.IsNullOrEmpty(val)) strHashObject += val;
                            }
                        }
                        catch (Exception ex)
                        {
                            objLogger.LogError(StringTable.zoHUa5g7M7(0), StringTable.zoHUa5g7M7(2556) + item, (ex));
                        }

                    }
                    catch (Exception ex)
                    {
                        objLogger.LogError(StringTable.zoHUa5g7M7(0), StringTable.zoHUa5g7M7(2720), (ex));
                    }
                }

                strHashObject = CreateSHA1Hash(strHashObject);
            }
            catch (Exception ex)
            {
                objLogger.LogError(StringTable.zoHUa5g7M7(0), StringTable.zoHUa5g7M7(2796), (ex));
            }

            return strHashObject;
        }
        #endregion

        #region GetDocumentSHA256HashCode
        /// <summary>
        /// Calculate Document SHA256 Hash code from the listed properties.
        /// </summary>
        /// <param name="p_objMetaDataProperties"></param>
        /// <param name="MD5PropertyList"></param>
        /// <returns></returns>
        [MethodImplAttribute(MethodImplOptions.NoInlining)]
        internal string GetDocumentSHA256HashCode(TORTEZA.SysMessagingItems.MetaDataProperties p_objMetaDataProperties, List<string> MD5PropertyList)
        {
            string strHashObject = null;
            try
            {
                if (MD5PropertyList == null) objLogger.LogError(StringTable.zoHUa5g7M7(0), StringTable.zoHUa5g7M7(2862), "");
                // This is the same reflection walk as the list-based GetDocumentHashCode, digested
                // with SHA-256.
                foreach (string item in MD5PropertyList)
                {
                    try
                    {
                        //-- Get all other properties
                        try
                        {
                            Type t = p_objMetaDataProperties.GetType();
                            PropertyInfo prop = t.GetProperty(item);
                            if (prop != null)
                            {
                                //-- Get Property value
                                string val = Convert.ToString(t.GetProperty(item).GetValue(p_objMetaDataProperties, null));
                                if (!string.IsNullOrEmpty(val)) strHashObject += val;
                            }
                        }
                        catch (Exception ex)
                        {
                            objLogger.LogError(StringTable.zoHUa5g7M7(0), StringTable.zoHUa5g7M7(2970) + item, (ex));
                        }

                    }
                    catch (Exception ex)
                    {
                        objLogger.LogError(StringTable.zoHUa5g7M7(0), StringTable.zoHUa5g7M7(3138), (ex));
                    }
                }

                strHashObject = CreateSHA256Hash(strHashObject);
            }
            catch (Exception ex)
            {
                objLogger.LogError(StringTable.zoHUa5g7M7(0), StringTable.zoHUa5g7M7(3218), (ex));
            }

            return strHashObject;
        }
        #endregion
        #region GetMailMd5Sha1HashCode
        /// <summary>
        /// Calculate Mail SHA1 Hash code.
        /// </summary>
        /// <param name="p_objMail"></param>
        /// <returns></returns>
        [MethodImplAttribute(MethodImplOptions.NoInlining)]
        internal string GetMailMd5Sha1HashCode(TORTEZA.SysMessagingItems.Mail p_objMail)
        {
            string p_strSubject = string.Empty;
            string p_strFrom = string.Empty;
            string p_strRecvDT = null;
            string p_strAttachmentNames = string.Empty;
            string p_strBody = string.Empty;
            string p_strHashObject = string.Empty;

            try
            {
                try
                {
                    // Update Subject element with empty string in case of null or empty subject
                    if (string.IsNullOrEmpty(p_objMail.Subject) == true)
                    {
                        p_strSubject = "";
                    }
                    else
                    {
                        // Assign whole subject value to variable after replacing gabage special characters in subject.
                        p_strSubject = p_objMail.Subject;
                        p_strSubject = p_strSubject.Trim();
                        p_strSubject = p_strSubject.Replace(StringTable.zoHUa5g7M7(1880), StringTable.zoHUa5g7M7(1886));
                    }

                    // Update From element with null empty string in case sent of EmailAddress if null else Assign whole EmailAddress value to variable after removing special characters in EmailAddress.
                    if (String.IsNullOrEmpty(p_objMail.SenderEmailAddress) == true)
                    {
                        p_strFrom = "";
                    }
                    else
                    {
                        p_strFrom = p_objMail.SenderEmailAddress;
                        p_strFrom = p_strFrom.Replace(StringTable.zoHUa5g7M7(1880), StringTable.zoHUa5g7M7(1886));
                    }

                    // Update Receive Datetime with empty string in case sent of ReceivedDateTime if null and create date time in specific format like yyyymmddhhmmss* and assign to variable.
                    if (String.IsNullOrEmpty(p_objMail.ReceivedDateTime.ToString()) == false)
                    {
                        p_strRecvDT = p_objMail.ReceivedDateTime.ToString();
                        p_strRecvDT = createDateTime(p_objMail.ReceivedDateTime.Day, p_objMail.ReceivedDateTime.Month, p_objMail.ReceivedDateTime.Second, p_objMail.ReceivedDateTime.Minute, p_objMail.ReceivedDateTime.Hour, p_objMail.ReceivedDateTime.Year);
                    }
                    else
                    {
                        p_strRecvDT = "";
                    }

                    if ((p_objMail.Attachments) != null)
                    {
                        for (int k = 0; (k < p_objMail.Attachments.Count); k++)
                            p_strAttachmentNames = p_strAttachmentNames + ((TORTEZA.SysMessagingItems.Attachment)p_objMail.Attachments[k]).FileName + StringTable.zoHUa5g7M7(220);
                    }
                    // Trim extra '-' from AttachmentName value
                    p_strAttachmentNames = p_strAttachmentNames.TrimEnd('-');

                    //or all variables with other white spaces trimmed collect in one object.
                    p_strHashObject = p_strFrom.Trim() + StringTable.zoHUa5g7M7(1894) + p_strSubject.Trim() + StringTable.zoHUa5g7M7(1894) + p_strRecvDT.Trim() + StringTable.zoHUa5g7M7(1894) + p_objMail.AttachmentCount.ToString() + StringTable.zoHUa5g7M7(1894) + p_strAttachmentNames.Trim();
                    //and first content of body
                    // Create hash object from all attributes only content of body
                    if (p_objMail.HTMLBody != null)
                    {
                        p_strBody = p_objMail.HTMLBody.Trim();
                        // The body is digested with MD5 and embedded, then the combined string is
                        // digested with SHA-1. Results therefore match neither getMailHashCode nor
                        // a plain SHA-1 of the same text.
                        p_strHashObject = p_strHashObject + createMD5Hash(p_strBody);
                        p_strBody = null;
                    }
                    else if (p_objMail.Body != null)
                    {
                        p_strBody = p_objMail.Body.Trim();
                        p_strHashObject = p_strHashObject + createMD5Hash(p_strBody);
                        p_strBody = null;
                    }
                    else if (p_objMail.RTFBody != null)
                    {
                        p_strBody = p_objMail.RTFBody.Trim();
                        p_strHashObject = p_strHashObject + createMD5Hash(p_strBody);
                        p_strBody = null;
                    }
                    else if (p_objMail.BodyPrefix != null)
                    {
                        p_strBody = p_objMail.BodyPrefix.Trim();
                        p_strHashObject = p_strHashObject + createMD5Hash(p_strBody);
                        p_strBody = null;
                    }
                    //-- Generate SHA1 Hash code for mail instead of whole content of email.	
                    p_strHashObject = CreateSHA1Hash(p_strHashObject);
                }
                catch (Exception ex)
                {
                    objLogger.LogError(StringTable.zoHUa5g7M7(0), StringTable.zoHUa5g7M7(1900), (ex));
                }
            }
            finally
            {
                //-- Initialize all objects with null
                p_strSubject = null;
                p_strFrom = null;
                p_strRecvDT = null;
                p_strAttachmentNames = null;
                p_strBody = null;
            }

            //-- return calculated hash code
            return p_strHashObject;
        }
        #endregion

        #region Method GetMailMd5Sha256HashCode
        /// <summary>
        /// Calculate Mail SHA256 Hash Code. 
        /// </summary>
        /// <param name="p_objMail"></param>
        /// <returns></returns>
        [MethodImplAttribute(MethodImplOptions.NoInlining)]
        internal string GetMailMd5Sha256HashCode(TORTEZA.SysMessagingItems.Mail p_objMail)
        {
            string p_strSubject = string.Empty;
            string p_strFrom = string.Empty;
            string p_strRecvDT = null;
            string p_strAttachmentNames = string.Empty;
            string p_strBody = string.Empty;
            string p_strHashObject = string.Empty;

            try
            {
                try
                {
                    // Update Subject element with empty string in case of null or empty subject
                    if (string.IsNullOrEmpty(p_objMail.Subject) == true)
                    {
                        p_strSubject = "";
                    }
                    else
                    {
                        // Assign whole subject value to variable after replacing gabage special characters in subject.
                        p_strSubject = p_objMail.Subject;
                        p_strSubject = p_strSubject.Trim();
                        p_strSubject = p_strSubject.Replace(StringTable.zoHUa5g7M7(1880), StringTable.zoHUa5g7M7(1886));
                    }

                    // Update From element with null empty string in case sent of EmailAddress if null else Assign whole EmailAddress value to variable after removing special characters in EmailAddress.
                    if (String.IsNullOrEmpty(p_objMail.SenderEmailAddress) == true)
                    {
                        p_strFrom = "";
                    }
                    else
                    {
                        p_strFrom = p_objMail.SenderEmailAddress;
                        p_strFrom = p_strFrom.Replace(StringTable.zoHUa5g7M7(1880), StringTable.zoHUa5g7M7(1886));
                    }

                    // Update Receive Datetime with empty string in case sent of ReceivedDateTime if null and create date time in specific format like yyyymmddhhmmss* and assign to variable.
                    if (String.IsNullOrEmpty(p_objMail.ReceivedDateTime.ToString()) == false)
                    {
                        p_strRecvDT = p_objMail.ReceivedDateTime.ToString();
                        p_strRecvDT = createDateTime(p_objMail.ReceivedDateTime.Day, p_objMail.ReceivedDateTime.Month, p_objMail.ReceivedDateTime.Second, p_objMail.ReceivedDateTime.Minute, p_objMail.ReceivedDateTime.Hour, p_objMail.ReceivedDateTime.Year);
                    }
                    else
                    {
                        p_strRecvDT = "";
                    }

                    if ((p_objMail.Attachments) != null)
                    {
                        for (int k = 0; (k < p_objMail.Attachments.Count); k++)
                            p_strAttachmentNames = p_strAttachmentNames + ((TORTEZA.SysMessagingItems.Attachment)p_objMail.Attachments[k]).FileName + StringTable.zoHUa5g7M7(220);
                    }
                    // Trim extra '-' from AttachmentName value
                    p_strAttachmentNames = p_strAttachmentNames.TrimEnd('-');

                    //or all variables with other white spaces trimmed collect in one object.
                    p_strHashObject = p_strFrom.Trim() + StringTable.zoHUa5g7M7(1894) + p_strSubject.Trim() + StringTable.zoHUa5g7M7(1894) + p_strRecvDT.Trim() + StringTable.zoHUa5g7M7(1894) + p_objMail.AttachmentCount.ToString() + StringTable.zoHUa5g7M7(1894) + p_strAttachmentNames.Trim();
                    //and first content of body
                    // Create hash object from all attributes only content of body
                    if (p_objMail.HTMLBody != null)
                    {
                        p_strBody = p_objMail.HTMLBody.Trim();
                        // The body is digested with MD5 and embedded, then the combined string is
                        // digested with SHA-256.
                        p_strHashObject = p_strHashObject + createMD5Hash(p_strBody);
                        p_strBody = null;
                    }
                    else if (p_objMail.Body != null)
                    {
                        p_strBody = p_objMail.Body.Trim();
                        p_strHashObject = p_strHashObject + createMD5Hash(p_strBody);
                        p_strBody = null;
                    }
                    else if (p_objMail.RTFBody != null)
                    {
                        p_strBody = p_objMail.RTFBody.Trim();
                        p_strHashObject = p_strHashObject + createMD5Hash(p_strBody);
                        p_strBody = null;
                    }
                    else if (p_objMail.BodyPrefix != null)
                    {
                        p_strBody = p_objMail.BodyPrefix.Trim();
                        p_strHashObject = p_strHashObject + createMD5Hash(p_strBody);
                        p_strBody = null;
                    }
                    //-- Generate SHA256 Hash code for mail instead of whole content of email.	
                    p_strHashObject = CreateSHA256Hash(p_strHashObject);
                }
                catch (Exception ex)
                {
                    objLogger.LogError(StringTable.zoHUa5g7M7(0), StringTable.zoHUa5g7M7(1900), (ex));
                }
            }
            finally
            {
                //-- Initialize all objects with null
                p_strSubject = null;
                p_strFrom = null;
                p_strRecvDT = null;
                p_strAttachmentNames = null;
                p_strBody = null;
            }

            //-- return calculated hash code
            return p_strHashObject;
        }
        #endregion

        #region GetDocumentSHA1HashCode
        /// <summary>
        /// Calculate Document Hash code.
        /// </summary>
        /// <param name="p_objMetaDataProperties"></param>
        /// <returns></returns>
        [MethodImplAttribute(MethodImplOptions.NoInlining)]
        internal string GetDocumentSHA1HashCode(TORTEZA.SysMessagingItems.MetaDataProperties p_objMetaDataProperties)
        {
            //-- Local object members --//
            String strHashObject = string.Empty;
            try
            {
                try
                {
                    // Create basic property as base hash.
                    strHashObject = GetBasicProperty(p_objMetaDataProperties);

                    //-- Generate SHA1 Hash code for document.
                    strHashObject = CreateSHA1Hash(strHashObject);
                }
                catch (Exception ex)
                {
                    objLogger.LogError(StringTable.zoHUa5g7M7(0), StringTable.zoHUa5g7M7(3288), (ex));
                }
            }
            finally
            {

            }
            return strHashObject;
        }
        #endregion

        #region GetDocumentSHA256HashCode
        /// <summary>
        /// Calculate Document Hash code.
        /// </summary>
        /// <param name="p_objMetaDataProperties"></param>
        /// <returns></returns>
        [MethodImplAttribute(MethodImplOptions.NoInlining)]
        internal string GetDocumentSHA256HashCode(TORTEZA.SysMessagingItems.MetaDataProperties p_objMetaDataProperties)
        {
            //-- Local object members --//
            String strHashObject = string.Empty;

            try
            {
                try
                {
                    // Create basic property as base hash.
                    strHashObject = GetBasicProperty(p_objMetaDataProperties);

                    //-- Generate SHA256 Hash code for document.
                    strHashObject = CreateSHA256Hash(strHashObject);
                }
                catch (Exception ex)
                {
                    objLogger.LogError(StringTable.zoHUa5g7M7(0), StringTable.zoHUa5g7M7(3338), (ex));
                }
            }
            finally
            {
            }

            return strHashObject;
        }
        #endregion

        #region getContactHashCode
        /// <summary>
        /// Calculate Contact Hash code.
        /// </summary>
        /// <param name="p_objContact"></param>
        /// <returns></returns>
        [MethodImplAttribute(MethodImplOptions.NoInlining)]
        internal string getContactHashCode(TORTEZA.SysMessagingItems.ContactItem p_objContact)
        {
            //-- Local object members --//
            String strFullName = "";
            String strEmail = "";
            String strFileAs = "";
            String strHashObject = "";

            // The return value is the raw joined key (full name, first e-mail address, file-as),
            // not a digest. Callers compare or hash it themselves.
            try
            {
                //-- Update Full Name element with empty string in case of null or empty full name
                if (string.IsNullOrEmpty(p_objContact.FullName) == true)
                {
                    strFullName = "";
                }
                //-- Assign whole full name value to variable after replacing gabage special characters in full name contact.					
                else
                {
                    strFullName = p_objContact.FullName;
                    strFullName = strFullName.Replace(StringTable.zoHUa5g7M7(1880), StringTable.zoHUa5g7M7(1886));
                }

                //-- Update email Address element with empty string in case of null or empty email.
                if (string.IsNullOrEmpty(p_objContact.Email1Address) == true)
                {
                    strEmail = "";
                }
                //-- Assign whole email address value to variable after replacing gabage special characters in email.
                else
                {
                    strEmail = p_objContact.Email1Address;
                    strEmail = strEmail.Replace(StringTable.zoHUa5g7M7(1880), StringTable.zoHUa5g7M7(1886));
                }

                //-- Update File As element with empty string in case of null or empty file as
                if (string.IsNullOrEmpty(p_objContact.FileAs) == true)
                {
                    strFileAs = "";
                }
                //-- Assign whole file as value to variable after replacing gabage special characters in file as.
                else
                {
                    strFileAs = p_objContact.FileAs;
                    strFileAs = strFileAs.Replace(StringTable.zoHUa5g7M7(1880), StringTable.zoHUa5g7M7(1886));
                }

                //-- create hash based on full name, email address and file as.
                strHashObject = strFullName.Trim() + StringTable.zoHUa5g7M7(1894) + strEmail.Trim() + StringTable.zoHUa5g7M7(1894) + strFileAs.Trim();
            }
            catch (Exception ex)
            {
                objLogger.LogError(StringTable.zoHUa5g7M7(0), StringTable.zoHUa5g7M7(3392), (ex));
            }

            return strHashObject;
        }
        #endregion
        #region GetCaldenderHashCode
        /// <summary>
        /// Calculate Calendar Hash code.
        /// </summary>
        /// <param name="p_objCalender"></param>
        /// <returns></returns>
        [MethodImplAttribute(MethodImplOptions.NoInlining)]
        internal string getCalenderHashCode(TORTEZA.SysMessagingItems.AppointmentItem p_objCalender)
        {
            //-- Local object members --//
            String p_strSubject = null;
            String p_strLocation = null;
            String strHashObject = "";
            try
            {
                // Update Subject element with empty string in case of null or empty subject
                if (string.IsNullOrEmpty(p_objCalender.Subject) == true)
                {
                    p_strSubject = "";
                }
                // Assign whole subject value to variable after replacing gabage special characters in subject.
                else
                {
                    p_strSubject = p_objCalender.Subject;
                    p_strSubject = p_strSubject.Trim();
                    p_strSubject = p_strSubject.Replace(StringTable.zoHUa5g7M7(1880), StringTable.zoHUa5g7M7(1886));
                }

                //-- Update location element with empty string in case of null or empty locaiton.
                if (string.IsNullOrEmpty(p_objCalender.Location) == true)
                {
                    p_strLocation = "";
                }
                //-- Assign whole location value to variable after replacing gabage special characters in location.
                else
                {
                    p_strLocation = p_objCalender.Location;
                    p_strLocation = p_strLocation.Replace(StringTable.zoHUa5g7M7(1880), StringTable.zoHUa5g7M7(1886));
                }
                // A calendar key uses location, start time to the second and subject, and is
                // returned unhashed. Location is not trimmed, so leading or trailing spaces in it
                // change the key.
                DateTime p_objStart = p_objCalender.Start;
                // The final argument false selects the full date-and-time layout, not date only.
                String p_strStart = ANSIDateFormat(p_objStart.Year, p_objStart.Month, p_objStart.Day, p_objStart.Hour, p_objStart.Minute, p_objStart.Second, false);

                //-- create hash based on location, start date and subject.
                strHashObject = p_strLocation + StringTable.zoHUa5g7M7(1894) + p_strStart + StringTable.zoHUa5g7M7(1894) + p_strSubject.Trim();
            }
            catch (Exception ex)
            {
                objLogger.LogError(StringTable.zoHUa5g7M7(0), StringTable.zoHUa5g7M7(3432), (ex));
            }
            return strHashObject;
        }
        #endregion
        #region getJournalHashCode
        /// <summary>
        /// Calculate Jounral's Hash code.
        /// </summary>
        /// <param name="p_objJournal"></param>
        /// <returns></returns>
        [MethodImplAttribute(MethodImplOptions.NoInlining)]
        internal string getJournalHashCode(TORTEZA.SysMessagingItems.JournalItem p_objJournal)
        {
            //-- Local object members --//
            string p_strSubject = "";
            String p_strType = "";
            String strHashObject = "";
            try
            {
                //-- Update Subject element with empty string in case of null or empty subject
                if (string.IsNullOrEmpty(p_objJournal.Subject) == true)
                {
                    p_strSubject = "";
                }
                //-- Assign whole subject value to variable after replacing gabage special characters in subject.
                else
                {
                    p_strSubject = p_objJournal.Subject;
                    p_strSubject = p_strSubject.Replace(StringTable.zoHUa5g7M7(1880), StringTable.zoHUa5g7M7(1886));
                }

                //-- Update type element with empty string in case of null or empty type
                if (string.IsNullOrEmpty(p_objJournal.Type) == true)
                {
                    p_strType = "";
                }
                //-- Assign whole type value to variable.
                else
                {
                    p_strType = p_objJournal.Type;
                }
                DateTime p_objStart = p_objJournal.Start;
                // AddSeconds(0) returns the same instant, so the key keeps the full start time to
                // the second.
                DateTime strStart = p_objStart.AddSeconds(0);
                String p_strStart = ANSIDateFormat(strStart.Year, strStart.Month, strStart.Day, strStart.Hour, strStart.Minute, strStart.Second, false);

                //-- create hash based on subject, type and start date and trim all attributes.
                strHashObject = p_strSubject.Trim() + StringTable.zoHUa5g7M7(1894) + p_strType.Trim() + StringTable.zoHUa5g7M7(1894) + p_strStart;
            }
            catch (Exception ex)
            {
                objLogger.LogError(StringTable.zoHUa5g7M7(0), StringTable.zoHUa5g7M7(3474), (ex));
            }
            return strHashObject;
        }
        #endregion
        #region getTaskHashCode
        /// <summary>
        /// Calculate Task's Hash code.
        /// </summary>
        /// <param name="p_objTask"></param>
        /// <returns></returns>
        [MethodImplAttribute(MethodImplOptions.NoInlining)]
        internal string getTaskHashCode(TORTEZA.SysMessagingItems.TaskItem p_objTask)
        {
            //-- Local object members --//
            string p_strSubject = "";
            String p_strCategory = "";
            String p_strOwner = "";
            String p_strHashObject = "";
            try
            {
                //-- Update Subject element with empty string in case of null or empty subject
                if (string.IsNullOrEmpty(p_objTask.Subject) == true)
                {
                    p_strSubject = "";
                }
                //-- Assign whole subject value to variable after replacing gabage special characters in subject.
                else
                {
                    p_strSubject = p_objTask.Subject;
                    p_strSubject = p_strSubject.Replace(StringTable.zoHUa5g7M7(1880), StringTable.zoHUa5g7M7(1886));
                }

                //-- Update Category element with empty string in case of null or empty Category
                if (string.IsNullOrEmpty(p_objTask.Categories) == true)
                {
                    p_strCategory = "";
                }
                //-- Assign whole Category value to variable.
                else
                {
                    p_strCategory = p_objTask.Categories;
                }

                //-- Update Owner element with empty string in case of null or empty Owner
                if (string.IsNullOrEmpty(p_objTask.Owner) == true)
                {
                    p_strOwner = "";
                }
                //-- Assign whole Owner value to variable.
                else
                {
                    p_strOwner = p_objTask.Owner;
                }
                DateTime p_objStartDate = p_objTask.StartDate;
                DateTime strStart = p_objStartDate.AddSeconds(0);
                String p_strStart = ANSIDateFormat(strStart.Year, strStart.Month, strStart.Day, strStart.Hour, strStart.Minute, strStart.Second, false);

                //-- create hash based on subject, category, owner and start date and trim all attributes.
                p_strHashObject = p_strSubject.Trim() + StringTable.zoHUa5g7M7(1894) + p_strCategory.Trim() + StringTable.zoHUa5g7M7(1894) + p_strOwner.Trim() + StringTable.zoHUa5g7M7(1894) + p_strStart;
            }
            catch (Exception ex)
            {
                objLogger.LogError(StringTable.zoHUa5g7M7(0), StringTable.zoHUa5g7M7(3514), (ex));
            }
            return p_strHashObject;
        }
        #endregion
        #region getNoteHashCode
        /// <summary>
        /// Calculate Notes Hash code.
        /// </summary>
        /// <param name="p_objNote"></param>
        /// <returns></returns>
        [MethodImplAttribute(MethodImplOptions.NoInlining)]
        internal string getNoteHashCode(TORTEZA.SysMessagingItems.NoteItem p_objNote)
        {
            int iDay = 0;
            int iMonth = 0;
            int iMinutes = 0;
            int iSec = 0;
            int iHr = 0;
            int iPrevSec = 0;
            int iCreatedSec = 0;

            //-- Local object members --//
            string p_strSubject = "";
            String p_strCreated = "";
            String p_strLowerRange = "";
            String p_strUpperRange = "";
            String p_strDay = "";
            String p_strMinute = "";
            String p_strHour = "";
            String p_strCreatedSec = "";
            String p_strPrevSec = "";
            String p_strMonth = "";
            String p_strHashObject = "";
            try
            {
                //-- Update Subject element with empty string in case of null or empty subject
                if (string.IsNullOrEmpty(p_objNote.Subject) == true)
                {
                    p_strSubject = "";
                }
                //-- Assign whole subject value to variable after replacing gabage special characters in subject.
                else
                {
                    p_strSubject = p_objNote.Subject;
                    p_strSubject = p_strSubject.Replace(StringTable.zoHUa5g7M7(1880), StringTable.zoHUa5g7M7(1886));
                }

                // Only the received time and the subject contribute to a note key. The body plays
                // no part.
                iDay = p_objNote.ReceivedTime.Day;
                iMonth = p_objNote.ReceivedTime.Month;
                iMinutes = p_objNote.ReceivedTime.Minute;
                iSec = p_objNote.ReceivedTime.Second;
                iHr = p_objNote.ReceivedTime.Hour;

                //-- Update hour element with 0 in case of null or empty hour and assign whole hour value to variable.
                if (iHr < 10)
                {
                    p_strHour = StringTable.zoHUa5g7M7(3548) + iHr.ToString();
                }
                else
                {
                    p_strHour = iHr.ToString();
                }

                //-- Update minute element with 0 in case of null or empty minute and assign whole minute value to variable.
                if (iMinutes < 10)
                {
                    p_strMinute = StringTable.zoHUa5g7M7(3548) + iMinutes.ToString();
                }
                else
                {
                    p_strMinute = iMinutes.ToString();
                }

                //-- Update previous second element with previous second and assign previous second value to variable.
                if (iSec > 0)
                {
                    iPrevSec = iSec - 1;
                    if (iPrevSec < 10)
                    {
                        p_strPrevSec = StringTable.zoHUa5g7M7(3548) + iPrevSec.ToString();
                    }
                    else
                    {
                        p_strPrevSec = iPrevSec.ToString();
                    }
                }
                //-- Update previous second element with remaining second and assign previous second value to variable.
                else
                {
                    iPrevSec = iSec;
                    p_strPrevSec = StringTable.zoHUa5g7M7(3548) + iPrevSec.ToString();
                }

                //-- Update created corrent time element with second and assign created second value to variable.
                if (iSec < 59)
                {
                    iCreatedSec = iSec + 1;
                    if (iCreatedSec < 10)
                    {
                        p_strCreatedSec = StringTable.zoHUa5g7M7(3548) + iCreatedSec.ToString();
                    }
                    else
                    {
                        p_strCreatedSec = iCreatedSec.ToString();
                    }
                }
                //-- Update created second element with remaining second and assign created second value to variable.
                else
                {
                    iCreatedSec = iSec;
                    p_strCreatedSec = iCreatedSec.ToString();
                }

                //-- Update day element with 0 in case of null or empty day and assign whole day value to variable.
                if (iDay < 10)
                {
                    p_strDay = StringTable.zoHUa5g7M7(3548) + iDay.ToString();
                }
                //-- Update day element with remaining second and assign day value to variable.
                else
                {
                    p_strDay = iDay.ToString();
                }

                //-- Update month element with 0 in case of null or empty month and assign whole month value to variable.
                if (iMonth < 10)
                {
                    p_strMonth = StringTable.zoHUa5g7M7(3548) + iMonth.ToString();
                }
                //-- Update month element with remaining second and assign month value to variable.
                else
                {
                    p_strMonth = (iMonth.ToString());
                }

                // create String builder object to create dates of lower range and upper range.
                StringBuilder p_objUpperDate = new StringBuilder(100);
                StringBuilder strLowerDate = new StringBuilder(100);

                //-- create date formatting based on year, month, day, hour, minute, previous second.
                p_objUpperDate.AppendFormat(StringTable.zoHUa5g7M7(3554), p_objNote.ReceivedTime.Year, p_strMonth, p_strDay, p_strHour, p_strMinute, p_strPrevSec);

                //-- create date formatting based on year, month, day, hour, minute, created second.
                strLowerDate.AppendFormat(StringTable.zoHUa5g7M7(3554), p_objNote.ReceivedTime.Year, p_strMonth, p_strDay, p_strHour, p_strMinute, p_strCreatedSec);

                //-- assign lower range and upper range with string builder object.
                p_strLowerRange = p_objUpperDate.ToString();
                p_strUpperRange = strLowerDate.ToString();
                // The key uses the received time shifted forward by one second, built by the
                // second AppendFormat, plus the subject. For example, a note received at 10:05:17
                // is keyed on seconds 18. The two range strings are assigned but do not feed into
                // the key.
                p_strHashObject = strLowerDate.ToString() + StringTable.zoHUa5g7M7(1894) + p_strSubject.Trim();
            }
            catch (Exception ex)
            {
                objLogger.LogError(StringTable.zoHUa5g7M7(0), StringTable.zoHUa5g7M7(3604), (ex));
            }
            return p_strHashObject;
        }
        #endregion

        #region createDateTime
        /// <summary>
        /// create date time.
        /// </summary>
        /// <param name="p_iDay"></param>
        /// <param name="p_iMonth"></param>
        /// <param name="p_iSec"></param>
        /// <param name="p_iMin"></param>
        /// <param name="p_iHr"></param>
        /// <param name="p_iYear"></param>
        /// <returns>p_strDateTime</returns>
        [MethodImplAttribute(MethodImplOptions.NoInlining)]
        private string createDateTime(int p_iDay, int p_iMonth, int p_iSec, int p_iMin, int p_iHr, int p_iYear)
        {
            int iDay = 0;
            int iMonth = 0;
            int iCreatedSec = 0;
            int iSec = 0;
            int iHr = 0;
            int iMinutes = 0;

            //-- Local object members --//
            string p_strCreatedSec = "";
            String p_strDay = "";
            String p_strMonth = "";
            String p_strHour = "";
            String p_strMinute = "";

            String p_strYear = "";
            String p_strDateTime = "";
            try
            {
                //-- Assign day, month, minute, hour, year, second value to variable which is passed in method.
                iDay = p_iDay;
                iMonth = p_iMonth;
                iSec = p_iSec;
                iMinutes = p_iMin;
                iHr = p_iHr;
                p_strYear = p_iYear.ToString();

                //-- Update second  element and assign remaining second to variable
                if (iSec > 0)
                {
                    iCreatedSec = iSec;
                    if (iCreatedSec < 10)
                    {
                        p_strCreatedSec = StringTable.zoHUa5g7M7(3548) + iCreatedSec.ToString();
                    }
                    else
                    {
                        p_strCreatedSec = iCreatedSec.ToString();
                    }
                }
                //-- Decrease minute element by one and assign remaining second to variable
                else
                {
                    iCreatedSec = iSec;
                    if (iMinutes > 0)
                    {
                        iMinutes--;
                    }
                    p_strCreatedSec = StringTable.zoHUa5g7M7(3548) + iCreatedSec.ToString();
                }

                //-- Update minute element with 0 in case of null or empty minute and assign whole minute value to variable.
                if (iMinutes < 10)
                {
                    p_strMinute = StringTable.zoHUa5g7M7(3548) + iMinutes.ToString();
                }
                else
                {
                    p_strMinute = iMinutes.ToString();
                }

                //-- Update hour element with 0 in case of null or empty hour and assign whole hour value to variable.
                if (iHr < 10)
                {
                    p_strHour = StringTable.zoHUa5g7M7(3548) + iHr.ToString();
                }
                else
                {
                    p_strHour = iHr.ToString();
                }

                //-- Update day element with 0 in case of null or empty day and assign whole day value to variable.
                if (iDay < 10)
                {
                    p_strDay = StringTable.zoHUa5g7M7(3548) + iDay.ToString();
                }
                else
                {
                    p_strDay = iDay.ToString();
                }

                //-- Update month element with 0 in case of null or empty month and assign whole month value to variable.
                if (iMonth < 10)
                {
                    p_strMonth = StringTable.zoHUa5g7M7(3548) + iMonth.ToString();
                }
                else
                {
                    p_strMonth = iMonth.ToString();
                }

                // create String builder object to create date.
                StringBuilder p_objDate = new StringBuilder(100);

                //-- create date formatting based on created year, month, day, hour, minute, created second.
                p_objDate.AppendFormat(StringTable.zoHUa5g7M7(3554), p_strYear, p_strMonth, p_strDay, p_strHour, p_strMinute, p_strCreatedSec);
                //-- assign calculated date to datetime ojbect.
                p_strDateTime = p_objDate.ToString();
            }
            catch (Exception ex)
            {
                objLogger.LogError(StringTable.zoHUa5g7M7(0), StringTable.zoHUa5g7M7(3638), (ex));
            }
            return p_strDateTime;
        }
        #endregion

        #region createMD5Hash
        /// <summary>
        /// create md5 hash code with 16 bytes
        /// </summary>
        /// <param name="input"></param>
        /// <returns>sBuilder.ToString()</returns>
        [MethodImplAttribute(MethodImplOptions.NoInlining)]
        public string createMD5Hash(string input)
        {
            // Create a new Stringbuilder to collect the bytes
            // and create a string.
            StringBuilder sBuilder = new StringBuilder();
            try
            {
                // Null or empty input returns an empty string, not the MD5 of empty input. Every
                // composite method relies on this when no field contributed text.
                if (!string.IsNullOrEmpty(input))
                {
                    // Create a new instance of the MD5 object.
                    MD5 md5Hasher = MD5.Create();

                    // Convert the input string to a byte array and compute the hash.
                    byte[] data = Encoding.UTF8.GetBytes(input);

                    //-- create hash based on data 
                    byte[] hash = md5Hasher.ComputeHash(data);
                    md5Hasher.Dispose();

                    // Loop through each byte of the hashed data 
                    // and format each one as a hexadecimal string.
                    for (int i = 0; i < hash.Length; i++)
                    {
                        // Each byte is written with the same per-byte format string, so the digest
                        // is 32 characters for MD5, 40 for SHA-1 and 64 for SHA-256 when the
                        // format yields two characters per byte.
                        sBuilder.Append(hash[i].ToString(StringTable.zoHUa5g7M7(3670)));
                    }
                }
            }
            catch (Exception ex)
            {
                objLogger.LogError(StringTable.zoHUa5g7M7(0), StringTable.zoHUa5g7M7(3678), (ex));
            }
            // Return the hexadecimal string.
            return sBuilder.ToString();
        }
        #endregion

        #region CreateSHA1Hash
        /// <summary>
        /// create SHA1 Hash code with 20 bytes.
        /// </summary>
        /// <param name="input"></param>
        /// <returns>sBuilder.ToString()</returns>
        [MethodImplAttribute(MethodImplOptions.NoInlining)]
        public string CreateSHA1Hash(string input)
        {
            StringBuilder sBuilder = null;

            SHA1 sha1Hash = null;
            byte[] data = null;
            byte[] hash = null;
            // Create a new Stringbuilder to collect the bytes and create a string.
            sBuilder = new StringBuilder();
            try
            {
                // Null or empty input returns an empty string. The same UTF-8 and per-byte
                // formatting rules as createMD5Hash apply.
                if (!string.IsNullOrEmpty(input))
                {
                    //-- create sha1 hash object
                    sha1Hash = SHA1.Create();

                    // Convert the input string to a byee array and compute the hash.
                    data = Encoding.UTF8.GetBytes(input);
                    //-- create hash based on data 
                    hash = sha1Hash.ComputeHash(data);
                    sha1Hash.Dispose();

                    // Loop through each byte of the hashed data and format each one as a hexadecimal string.
                    for (int iCount = 0; iCount < hash.Length; iCount++)
                    {
                        sBuilder.Append(hash[iCount].ToString(StringTable.zoHUa5g7M7(3670)));
                    }
                }
            }
            catch (Exception ex)
            {
                objLogger.LogError(StringTable.zoHUa5g7M7(0), StringTable.zoHUa5g7M7(3708), (ex));
            }
            // Return the hexadecimal string.
            return sBuilder.ToString();
        }
        #endregion

        #region CreateSHA256Hash
        /// <summary>
        /// create sha256 hash code with 32 bytes
        /// </summary>
        /// <param name="input"></param>
        /// <returns>sBuilder.ToString()</returns>
        [MethodImplAttribute(MethodImplOptions.NoInlining)]
        public string CreateSHA256Hash(string input)
        {
            StringBuilder sBuilder = null;

            SHA256 sha256Hash = null;
            byte[] data = null;
            byte[] hash = null;
            // Create a new Stringbuilder to collect the bytes and create a string.
            sBuilder = new StringBuilder();
            try
            {
                // Null or empty input returns an empty string. The same UTF-8 and per-byte
                // formatting rules as createMD5Hash apply.
                if (!string.IsNullOrEmpty(input))
                {
                    //-- create sha256 hash object
                    sha256Hash = SHA256.Create();
                    // Convert the input string to a byee array and compute the hash.
                    data = Encoding.UTF8.GetBytes(input);
                    //-- create hash based on data 
                    hash = sha256Hash.ComputeHash(data);
                    sha256Hash.Dispose();
                    // Loop through each byte of the hashed data and format each one as a hexadecimal string.
                    for (int iCount = 0; iCount < hash.Length; iCount++)
                    {
                        sBuilder.Append(hash[iCount].ToString(StringTable.zoHUa5g7M7(3670)));
                    }
                }
            }
            catch (Exception ex)
            {
                objLogger.LogError(StringTable.zoHUa5g7M7(0), StringTable.zoHUa5g7M7(3740), (ex));
            }
            // Return the hexadecimal string.
            return sBuilder.ToString();
        }
        #endregion

        #region ANSIDateFormat
        /// <summary>
        /// create ANSI date format.
        /// </summary>
        /// <param name="p_iYear"></param>
        /// <param name="p_iMonth"></param>
        /// <param name="p_iDay"></param>
        /// <param name="p_iHr"></param>
        /// <param name="p_iMin"></param>
        /// <param name="p_iSec"></param>
        /// <param name="OnlyDate"></param>
        /// <returns>p_strANSIDateFormat</returns>
        [MethodImplAttribute(MethodImplOptions.NoInlining)]
        private string ANSIDateFormat(int p_iYear, int p_iMonth, int p_iDay, int p_iHr, int p_iMin, int p_iSec, bool OnlyDate)
        {
            //-- Local object members --//
            int iDay = 0;
            int iMonth = 0;
            int iSec = 0;
            int iHr = 0;
            int iMinutes = 0;

            String p_strSec = "";
            String p_strDay = "";
            String p_strMonth = "";
            String p_strHour = "";
            String p_strMinute = "";

            String p_strYear = "";
            String p_strANSIDateFormat = "";
            try
            {
                //-- Assign day, month, minute, hour, year, second value to variable which is passed in method.
                iMonth = p_iMonth;
                iDay = p_iDay;
                iHr = p_iHr;
                iMinutes = p_iMin;
                iSec = p_iSec;
                p_strYear = p_iYear.ToString();

                //-- Update month element with 0 in case of null or empty month and assign whole month value to variable.
                if (iMonth < 10) p_strMonth = StringTable.zoHUa5g7M7(3548) + iMonth.ToString();
                else p_strMonth = iMonth.ToString(); //-- Update month element with remaining second and assign month value to variable.

                //-- Update day element with 0 in case of null or empty day and assign whole day value to variable.
                if (iDay < 10) p_strDay = StringTable.zoHUa5g7M7(3548) + iDay.ToString();
                else p_strDay = iDay.ToString(); //-- Update day element with remaining second and assign day value to variable.

                //-- Update hour element with 0 in case of null or empty hour and assign whole hour value to variable.
                if (iHr < 10) p_strHour = StringTable.zoHUa5g7M7(3548) + iHr.ToString();
                else p_strHour = iHr.ToString();

                //-- Update minute element with 0 in case of null or empty minute and assign whole minute value to variable.
                if (iMinutes < 10) p_strMinute = StringTable.zoHUa5g7M7(3548) + iMinutes.ToString();
                else p_strMinute = iMinutes.ToString();

                //-- Update second element with 0 in case of null or empty second and assign whole second value to variable.
                if (iSec < 10) p_strSec = StringTable.zoHUa5g7M7(3548) + iSec.ToString();
                else p_strSec = iSec.ToString();

                // create String builder object to create date based on passed format.
                StringBuilder p_objANSIDateFormat = new StringBuilder(100);

                //-- If there is only date then format accordingly.
                if (OnlyDate) { p_objANSIDateFormat.AppendFormat(StringTable.zoHUa5g7M7(3776), p_strYear, p_strMonth, p_strDay); }
                else { p_objANSIDateFormat.AppendFormat(StringTable.zoHUa5g7M7(3554), p_strYear, p_strMonth, p_strDay, p_strHour, p_strMinute, p_strSec); }

                //-- assign calculated date to JET format object.
                p_strANSIDateFormat = p_objANSIDateFormat.ToString();
            }
            catch (Exception ex)
            {
                objLogger.LogError(StringTable.zoHUa5g7M7(0), StringTable.zoHUa5g7M7(3802), (ex));
            }
            return p_strANSIDateFormat;
        }
        #endregion

        [MethodImplAttribute(MethodImplOptions.NoInlining)]
        static MailHashCalculator()
        {
            // This runs once, before the first use of the class, so objLogger is always set when
            // any instance or static member logs.
            objLogger = new Logger.ExceptionLogger(StringTable.zoHUa5g7M7(0));
        }
    }
}
