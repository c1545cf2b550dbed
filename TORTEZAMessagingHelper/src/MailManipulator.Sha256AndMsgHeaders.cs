/*
 * Computes content hashes for mail, appointment and document items by delegating to
 * MailHashing.MailHashCalculator, and copies a dictionary of internet headers onto an Aspose.Email
 * MailMessage. Each hash method creates a new calculator on every call. It uses a property-limited
 * variant when the shared HashPropertiesList has entries and a whole-item variant otherwise.
 * Exceptions from the calculator are logged through m_objLogFile with LogPrefix, and the caller
 * receives an empty string instead. The header method filters dictionary entries and reports
 * whether any entry was processed, and the EML conversion shown here forwards to a four-argument
 * overload.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using MailHashing;
using TORTEZA.MailExaminerCommon;
using Aspose.Email;
using System.Runtime.CompilerServices;
using TORTEZA;
using TORTEZA.SysMessagingItems;

namespace TORTEZA.MessagingHelper
{
    public partial class MailManipulator
    {
        #region Local Method Implement

        #region  Get Value
        /// <summary>
        /// Splits the 64-bit FILETIME value of date into eight bytes, least significant first. For
        /// example, 0x0102030405060708 yields 08, 07, 06, 05, 04, 03, 02, 01. DateTime.ToFileTime
        /// treats non-UTC kinds as local time and converts them to UTC, and it throws
        /// ArgumentOutOfRangeException for dates before 1601.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private static byte[] ToFileTimeBytes(DateTime date)
        {
            long fileTimeValue = date.ToFileTime();
            byte[] fileTime = new byte[8];
            fileTime[0] = (byte)(fileTimeValue & 0xFF);
            fileTime[1] = (byte)((fileTimeValue & 0xFF00) >> 8);
            fileTime[2] = (byte)((fileTimeValue & 0x00FF0000) >> 16);
            fileTime[3] = (byte)((fileTimeValue & 0xFF000000) >> 24);
            fileTime[4] = (byte)((fileTimeValue & 0xFF00000000) >> 32);
            fileTime[5] = (byte)((fileTimeValue & 0xFF0000000000) >> 40);
            fileTime[6] = (byte)((fileTimeValue & 0xFF000000000000) >> 48);
            // The top mask needs unchecked because 0xFF00000000000000 exceeds long.MaxValue. The
            // shift on a negative long fills with sign bits, but the byte cast keeps only the low
            // eight, which are the original top byte.
            fileTime[7] = (byte)((fileTimeValue & unchecked((long)0xFF00000000000000)) >> 56);
            return fileTime;
        }

        /// <summary>
        /// Generic function to get the SHA256 Value of the Object
        /// </summary>
        /// <param name="pObj"></param>
        /// <returns></returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public string GetSHA256ValueOfGivenObject(object pObj, List<string> psha256HashPropertiesList)
        {
            // Stays empty if the calculator throws, so an empty string is the only failure signal
            // returned to the caller.
            string sSHA256HashCode = string.Empty;
            MailHashing.MailHashCalculator objQVHashHelper = null;
            try
            {
                objQVHashHelper = new MailHashing.MailHashCalculator();
                // The caller's property list decides which properties feed this hash, not
                // HashPropertiesList, and the algorithm is fixed to SHA256 by the enum argument.
                sSHA256HashCode = objQVHashHelper.GetObjectPropertyHash(pObj, psha256HashPropertiesList, TORTEZA.MailExaminerCommon.enum_hash.SHA256);

            }
            catch (Exception ex)
            {
                m_objLogFile.Error(LogPrefix + StringResources.StringTable.zoHUa5g7M7(7660), ex);
            }
            return sSHA256HashCode;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public string GetSHA256Value(TORTEZA.SysMessagingItems.Mail p_objMail)
        {
            string sMethodName = StringResources.StringTable.zoHUa5g7M7(5612);
            string sSHA256HashCode = string.Empty;
            MailHashing.MailHashCalculator objQVHashHelper = null;
            try
            {
                objQVHashHelper = new MailHashing.MailHashCalculator();
                // A null or empty HashPropertiesList falls back to hashing the whole mail;
                // otherwise only the listed properties are passed to the calculator.
                if (HashPropertiesList != null && HashPropertiesList.Count > 0)
                {
                    sSHA256HashCode = objQVHashHelper.GetMailSHA256HashByProperties(p_objMail, HashPropertiesList);
                }
                else
                    sSHA256HashCode = objQVHashHelper.GetMailMd5Sha256HashCode(p_objMail);
            }
            catch (Exception ex)
            {
                m_objLogFile.Error(LogPrefix + sMethodName, ex);
            }
            return sSHA256HashCode;
        }

        /// <summary>
        ///* This function will return the SHA1 Value depending on the object type.  
        /// * It will support the below object types
        /// * Mail 
        /// * MetadataProperties
        /// * AppointmentItem
        /// </summary>
        /// <param name="p_obj">The particular Obejct is to be passed along with the type of the object</param>
        /// <returns>SHA1 Code</returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public string GetSHA1ValueGeneric(object p_obj)
        {
            string sMethodName = StringResources.StringTable.zoHUa5g7M7(7718);
            string sSHA1HashCode = string.Empty;
            MailHashing.MailHashCalculator objQVHashHelper = null;
            // GetType().ToString() gives the full runtime type name, and the branches below match
            // it exactly, so a type matching none of them returns an empty string. A null p_obj
            // throws NullReferenceException here, before any try block.
            string sObjectType = p_obj.GetType().ToString();

            // Each branch casts p_obj to its matched type and applies the same list-or-whole
            // choice on HashPropertiesList, with its own catch that logs and leaves the result
            // empty.
            if (sObjectType == StringResources.StringTable.zoHUa5g7M7(7760))
            {
                try
                {
                    TORTEZA.SysMessagingItems.AppointmentItem objAppointmentItem = (TORTEZA.SysMessagingItems.AppointmentItem)p_obj;
                    objQVHashHelper = new MailHashing.MailHashCalculator();

                    if (HashPropertiesList != null && HashPropertiesList.Count > 0)
                    {
                        sSHA1HashCode = objQVHashHelper.GetAppointmentSHA1HashByProperties(objAppointmentItem, HashPropertiesList);
                    }
                    else
                        sSHA1HashCode = objQVHashHelper.GetAppointmentSHA1HashCode(objAppointmentItem);
                }
                catch (Exception ex)
                {
                    m_objLogFile.Error(LogPrefix + sMethodName, ex);
                }
            }
            else if (sObjectType == StringResources.StringTable.zoHUa5g7M7(7794))
            {
                try
                {
                    TORTEZA.SysMessagingItems.Mail mail = (TORTEZA.SysMessagingItems.Mail)p_obj;
                    objQVHashHelper = new MailHashing.MailHashCalculator();
                    if (HashPropertiesList != null && HashPropertiesList.Count > 0)
                    {
                        sSHA1HashCode = objQVHashHelper.GetMailSHA1HashByProperties(mail, HashPropertiesList);
                    }
                    else
                        sSHA1HashCode = objQVHashHelper.GetMailMd5Sha1HashCode(mail);
                }
                catch (Exception ex)
                {
                    m_objLogFile.Error(LogPrefix + sMethodName, ex);
                }
            }
            else if (sObjectType == StringResources.StringTable.zoHUa5g7M7(7806))
            {
                try
                {
                    // Document items use two overloads of one calculator method, passing
                    // HashPropertiesList only when it has entries.
                    TORTEZA.SysMessagingItems.MetaDataProperties documentItem = (TORTEZA.SysMessagingItems.MetaDataProperties)p_obj;
                    objQVHashHelper = new MailHashing.MailHashCalculator();
                    if (HashPropertiesList != null && HashPropertiesList.Count > 0)
                    {
                        sSHA1HashCode = objQVHashHelper.GetDocumentSHA1HashCode(documentItem, HashPropertiesList);
                    }
                    else
                        sSHA1HashCode = objQVHashHelper.GetDocumentSHA1HashCode(documentItem);
                }
                catch (Exception ex)
                {

                    m_objLogFile.Error(LogPrefix + sMethodName, ex);
                }
            }
            // Empty when the type matched no branch or when the chosen calculator call threw.
            return sSHA1HashCode;

        }

        /// <summary>
        /// To calculate the SHA256 Value of the Appoinment Item
        /// </summary>
        /// <param name="p_objAppointmentItem"></param>
        /// <returns></returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public string GetSHA256Value(TORTEZA.SysMessagingItems.AppointmentItem p_objAppointmentItem)
        {
            string sMethodName = StringResources.StringTable.zoHUa5g7M7(7846);
            string sSHA256HashCode = string.Empty;
            MailHashing.MailHashCalculator objQVHashHelper = null;
            try
            {
                objQVHashHelper = new MailHashing.MailHashCalculator();
                // Same rule as the mail overload: listed properties when HashPropertiesList has
                // entries, the whole appointment otherwise.
                if (HashPropertiesList != null && HashPropertiesList.Count > 0)
                {
                    sSHA256HashCode = objQVHashHelper.GetAppointmentSHA256HashByProperties(p_objAppointmentItem, HashPropertiesList);
                }
                else
                    sSHA256HashCode = objQVHashHelper.GetAppointmentSHA256HashCode(p_objAppointmentItem);
            }
            catch (Exception ex)
            {
                m_objLogFile.Error(LogPrefix + sMethodName, ex);
            }
            return sSHA256HashCode;
        }

        /// <summary>
        /// to calculate SHA256 value of the document item
        /// </summary>
        /// <param name="p_objMetaDataProperties"></param>
        /// <returns></returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public string GetSHA256Value(TORTEZA.SysMessagingItems.MetaDataProperties p_objMetaDataProperties)
        {
            string sMethodName = StringResources.StringTable.zoHUa5g7M7(7914);
            string sSHA256HashCode = string.Empty;
            MailHashing.MailHashCalculator objQVHashHelper = null;

            try
            {
                objQVHashHelper = new MailHashing.MailHashCalculator();
                if (HashPropertiesList != null && HashPropertiesList.Count > 0)
                {
                    // The list overload of GetDocumentSHA256HashCode is chosen only when
                    // HashPropertiesList is non-null and non-empty.
                    sSHA256HashCode = objQVHashHelper.GetDocumentSHA256HashCode(p_objMetaDataProperties, HashPropertiesList);
                }
                else
                    sSHA256HashCode = objQVHashHelper.GetDocumentSHA256HashCode(p_objMetaDataProperties);
            }
            catch (Exception ex)
            {
                m_objLogFile.Error(LogPrefix + sMethodName, ex);
            }
            return sSHA256HashCode;
        }

        /// <summary>
        /// Add Custom Headers to created MSG
        /// </summary>
        /// <param name="p_dictInternetHeadProps"></param>
        /// <param name="f_createMSG"></param>
        /// <param name="p_bAddContenTypeToHeader"></param>
        /// <returns></returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public bool addDictValuesToMsgHeader(Dictionary<string, ArrayList> p_dictInternetHeadProps, ref Aspose.Email.MailMessage f_createMSG,
            bool p_bAddContenTypeToHeader)
        {
            // Returns false without changing the message when there is no message or its header
            // collection renders as an empty string.
            if (f_createMSG == null || String.IsNullOrEmpty(f_createMSG.Headers.ToString()))
                return false;

            // Becomes true once any entry with a non-empty value list is processed, even if adding
            // its headers failed.
            bool bAddedHeaders = false;
            // List of standard headers to skip
            ArrayList stdHeaders = new ArrayList() { StringResources.StringTable.zoHUa5g7M7(7950), StringResources.StringTable.zoHUa5g7M7(7958), StringResources.StringTable.zoHUa5g7M7(7970), StringResources.StringTable.zoHUa5g7M7(7978), StringResources.StringTable.zoHUa5g7M7(7996) };
            try
            {
                if (p_dictInternetHeadProps != null && p_dictInternetHeadProps.Count > 0)
                {
                    // Each key may carry several values. The content-type key and the standard
                    // headers are matched case-sensitively, so differently cased keys pass these
                    // filters.
                    foreach (KeyValuePair<string, ArrayList> Header in p_dictInternetHeadProps)
                    {
                        // Do not add content type if flag set
                        if (!p_bAddContenTypeToHeader && Header.Key.CompareTo(StringResources.StringTable.zoHUa5g7M7(8006)) == 0)
                            continue;
                        // Skip standard headers
                        if (stdHeaders.Contains(Header.Key))
                            continue;

                        // Entries with a null or empty value list are ignored entirely and do not
                        // set bAddedHeaders.
                        if (Header.Value != null && Header.Value.Count > 0)
                        {
                            // Values are cast to string. A non-string value throws
                            // InvalidCastException outside the inner try, and the outer catch then
                            // ends the whole loop, keeping headers already added.
                            if (!String.IsNullOrEmpty((string)Header.Value[0]))
                            {
                                // Failures while adding are caught per entry, so the loop
                                // continues and the entry still counts as added below.
                                try
                                {
                                    // These keys are skipped after the first value is known to be
                                    // non-empty. Because continue skips setting bAddedHeaders
                                    // below, they do not count as added.
                                    if (Header.Key.ToLower() == StringResources.StringTable.zoHUa5g7M7(8034) ||
                                        Header.Key.ToLower() == StringResources.StringTable.zoHUa5g7M7(8042) ||
                                        Header.Key.ToLower() == StringResources.StringTable.zoHUa5g7M7(8050))
                                    {
                                        continue;
                                    }

                                    f_createMSG.Headers.Add(Header.Key, (string)Header.Value[0]);

                                    // Remaining values are added as repeated headers under the
                                    // same key in list order; a key with three values produces
                                    // three headers.
                                    if (Header.Value.Count > 1)
                                    {
                                        for (int i = 1; i < Header.Value.Count; i++)
                                            f_createMSG.Headers.Add(Header.Key, (string)Header.Value[i]);
                                    }
                                }
                                catch (Exception)
                                {
                                }
                            }
                            else if (Header.Key == StringResources.StringTable.zoHUa5g7M7(6440))
                            {
                                // Reached only when the first value is null or empty and the key
                                // matches, and that first value is assigned to MessageId as it
                                // stands.
                                f_createMSG.MessageId = (string)Header.Value[0];
                            }

                            // Set for every entry reaching this point, including MessageId entries
                            // and entries whose first value was empty.
                            bAddedHeaders = true;

                        }
                    }
                }
            }
            catch (Exception)
            {
            }
            // Any exception escaping the loop is swallowed here, so the result reflects only the
            // entries handled before it.
            return bAddedHeaders;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public bool convertEmailItemToEml(ref TORTEZA.SysMessagingItems.Mail p_emailItem, string p_emlFilePath, string p_tempFolderPath)
        {
            // Forwards to the four-argument overload with 0 as the last argument; the result comes
            // from that overload.
            return convertEmailItemToEml(ref p_emailItem, p_emlFilePath, p_tempFolderPath, 0);
        }

        #endregion

        #endregion
    }
}
