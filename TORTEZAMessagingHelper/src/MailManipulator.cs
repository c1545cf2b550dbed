using System;
using System.Collections.Generic;
using Aspose.Email;
using Aspose.Email.Mapi;
using TORTEZA.MailExaminerCommon;
using TORTEZA.SysMessagingItems;
using MailHashing;
using Itenso.Rtf.Converter.Image;
using Itenso.Rtf.Converter.Html;
using Itenso.Rtf.Interpreter;
using Itenso.Rtf.Parser;
using Itenso.Rtf;
using System.Linq;
using System.Collections.Specialized;
using System.Configuration;
using System.Reflection;
using log4net;
using System.IO;
using System.Windows.Forms;
using System.Text.RegularExpressions;

namespace TORTEZA.MessagingHelper
{
    /// <summary>
    /// Class contains methods that allow to perform some external operations like hash calculations, cleaning, conversion over objects.
    /// </summary>
    public partial class MailManipulator
    {
        #region instance varables

        public ILog m_objLogFile;   //log4net for the log file

        internal string LogPrefix;  //prefix for log messages

        public Mail m_objMail;      //Mail object

        public event AttachmentFound1 eGetAttachment;

        private List<string> HashPropertiesList;

        private List<string> attachmentFiles;

        private bool isLoaded;

        #endregion
        #region Constructor
        /// <summary>
        /// Constructor to initialise variables.
        /// </summary>
        public MailManipulator()
        {
            m_objLogFile = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType.Name);

            LogPrefix = "MailManipulator :";

            m_objMail = null;

            HashPropertiesList = null;

            attachmentFiles = new List<string>();

            isLoaded = false;

            //instantiate mail
            m_objMail = new Mail();

            eGetAttachment = null;

            GetMD5PropertyList();

            // Only this constructor applies the licence. The list-taking constructor skips it.
            ValidateAsposeLicense();//apply license at this point of time...

        }//end of constructor MailManipulator

        private void ValidateAsposeLicense()
        {
            // Every exception from the licence check is swallowed and blnLicenseStatus is never
            // read, so construction always continues whatever the licence state.
            FileProtection clsFP = new FileProtection();
            try
            {
                string strLicenseLocation = null;
                string strLicensePath = null;
                bool blnLicenseStatus = false;
                try
                {
                    if (ConfigurationManager.AppSettings["AsposeLicenseFile"] != null)
                        strLicenseLocation = ConfigurationManager.AppSettings["AsposeLicenseFile"].ToString();

                    if (strLicenseLocation != null)
                    {
                        // The configured value is treated as a path relative to the application
                        // folder and joined with a backslash.
                        strLicensePath = Application.StartupPath + "\\" + strLicenseLocation;
                        blnLicenseStatus = clsFP.IsValidAsposeLicense(strLicensePath);
                    }
                    else
                    {
                        // The default licence path is used when the "AsposeLicenseFile" key is
                        // absent.
                        strLicensePath = Application.StartupPath + "\\" + @"Resources\Aspose.Total.lic";
                        blnLicenseStatus = clsFP.IsValidAsposeLicense(strLicensePath);
                    }
                }
                catch (Exception)
                {

                }

            }
            catch (Exception)
            {
                //do nothing........
            }
        }

        /// <summary>
        /// Constructor to initialise variables.
        /// It will store the MD5 Property List.
        /// </summary>
        public MailManipulator(List<string> p_MD5PropertyList)
        {
            m_objLogFile = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType.Name);

            LogPrefix = "MailManipulator :";

            m_objMail = null;

            HashPropertiesList = null;

            attachmentFiles = new List<string>();

            isLoaded = false;

            //instantiate mail
            m_objMail = new Mail();

            eGetAttachment = null;

            //SetMD5Properties
            HashPropertiesList = p_MD5PropertyList;

        }//end of constructor MailManipulator

        #endregion
        #region Internal Methods
        /// <summary>
        /// Method to get the MD5 hash property list from the config file
        /// </summary>
        private void GetMD5PropertyList()
        {

            string[] keys = null;

            try
            {
                NameValueCollection MD5Section = (NameValueCollection)ConfigurationManager.GetSection("MD5");
                if (MD5Section == null)
                {
                    return;
                }
                keys = MD5Section.AllKeys;

                // The list is replaced only after the section is found, so a config file without
                // an "MD5" section keeps any list already set.
                HashPropertiesList = new List<string>();
                foreach (string key in keys)
                {
                    // Only keys whose value is "yes", compared without regard to case, are
                    // included. A missing section leaves the list unchanged, which is null after
                    // construction.
                    if (!string.IsNullOrEmpty(MD5Section[key]) && MD5Section[key].ToLower().Equals("yes"))
                    {
                        HashPropertiesList.Add(key);
                    } 
                }//end for each loop
            }//end of try block
            catch (Exception exception)
            {
                m_objLogFile.Error(LogPrefix + "GetMD5PropertyList : Unable to get the Hash List", exception);
            }//end of catch block

        }//end of method GetMD5PropertyList()

        /// <summary>
        /// Method to calculate the MD5 hash of the given Object
        /// </summary>
        /// <param name="pObj"> Object to hash</param>
        /// <returns> MD5 value as String</returns>
        public string GetMD5ValueOfGivenObject(object pObj, List<string> pMd5HashPropertiesList)
        {
            string strGetMD5ValueOfGivenObject = string.Empty;
            MailHashCalculator objHashCalculator = null;
            try
            {
                objHashCalculator = new MailHashCalculator();

                // The caller supplies the property list, so this ignores HashPropertiesList.
                // Returns an empty string if hashing throws.
                strGetMD5ValueOfGivenObject = objHashCalculator.GetObjectPropertyHash(pObj, pMd5HashPropertiesList, enum_hash.MD5);
            }//end of try block
            catch (Exception exception)
            {
                m_objLogFile.Error(LogPrefix + "Unable to get the MD5 value of the Mail Object with Attachments", exception);
            }//end of catch block
            return strGetMD5ValueOfGivenObject;
        }//end of method GetMD5Value()

        /// <summary>
        /// Method that uses the Aspose library to convert the RTF to HTML
        /// </summary>
        /// <param name="p_strRTF">RTF body as string</param>
        /// <returns>HTML body as string</returns>
        public string Convert_RTF_to_HTML_UsingAspose(string p_strRTF)
        {
            string strHtmlBody = string.Empty;
            try
            {
                // SetBodyContent with the Rtf type makes Aspose produce the HTML view, which is
                // then read back through BodyHtml.
                MapiMessage objMapiMessage = new MapiMessage();
                objMapiMessage.SetBodyContent(p_strRTF, BodyContentType.Rtf);
                strHtmlBody = objMapiMessage.BodyHtml;
                // Dispose is skipped when an earlier line throws, and the message is then left for
                // finalisation.
                objMapiMessage.Dispose();
            }//end of try block
            catch (Exception exception)
            {
                m_objLogFile.Error(LogPrefix + "Convert_RTF_to_HTML_UsingAspose : Unable to convert the RTF body to HTML using Aspose", exception);
            }//end of catch block
            // Returns an empty string, never null, when conversion fails.
            return strHtmlBody;

        }//end of method Convert_RTF_to_HTML_UsingAspose(string p_strRTF)

        /// <summary>
        /// Method contains the code to convert RTF to HTML using Itenso.Rtf
        /// </summary>
        public string convertRTF_To_HTML(string pRtf_content)
        {
            string html = string.Empty;
            try
            {
                RtfVisualImageAdapter imageAdapter = null;
                ProgramSettings settings = new ProgramSettings();
                // The image adapter is shared by interpretation and HTML conversion, so both steps
                // use the same image file name pattern and format.
                imageAdapter = new RtfVisualImageAdapter(settings.ImageFileNamePattern, settings.ImageFormat);
                IRtfGroup rtfDocument = null;
                // An empty or null body leaves rtfDocument null. What happens next depends on
                // InterpretRtfAndConvertImages; if it returns null, the Aspose conversion below is
                // given the same empty input.
                if (!string.IsNullOrEmpty(pRtf_content)) rtfDocument = ParseRtf(pRtf_content);
                IRtfDocument document = InterpretRtfAndConvertImages(rtfDocument, imageAdapter);
                // A null document makes Aspose the fallback converter. Its result is returned as
                // it is, even if that result is an empty string.
                if (null == document)
                {
                    // Convert_RTF_to_HTML_UsingAspose catches and logs its own errors and returns
                    // an empty string on failure, so this path never throws out of this method.
                    html = Convert_RTF_to_HTML_UsingAspose(pRtf_content);
                    return html;
                }
                html = ConvertRtfToHtml(document, imageAdapter);
            }
            catch (Exception ex)
            {
                m_objLogFile.Error(ex.Message + Environment.NewLine + ex.Message);
            }
            return html;
        }

        public string RemoveAlternativeLines(string p_Paragraph)
        {
            string MethodName = "RemoveAlternativeLines()";

            string strProcessedText = null;
            try
            {
                // Empty paragraphs become single line breaks; other paragraphs are kept. A null
                // input throws here, and the catch then returns null.
                strProcessedText = p_Paragraph.Replace("<p>&nbsp;</p>", "<br />");
            }
            catch (Exception objException)
            {
                strProcessedText = p_Paragraph;
                m_objLogFile.Error(LogPrefix + MethodName + "Unable to Sanitize the text :" + objException.Message);
            }
            return strProcessedText;
        }//end of method RemoveAlternativeLines

        /// <summary>
        /// Method to strip html tags from a html string.
        /// </summary>
        public string StripHTML(string p_StrSourceString)
        {

            try
            {
                string NonHTML = p_StrSourceString.Replace("<p>&nbsp;</p>", " ");
                NonHTML = NonHTML.Replace("&nbsp;", " ");
                NonHTML = NonHTML.Replace("&zwnj;", "");
                // Style and script blocks are removed with their content before the tags go.
                // Every remaining tag is then replaced by a space, so the later tag-specific
                // patterns for iframe, pre, img, h2, p and br match only text that survived this
                // pass, such as entity-encoded or broken markup. Moving this line later changes
                // what those patterns remove.
                NonHTML = System.Text.RegularExpressions.Regex.Replace(NonHTML, @"<style.*>((.|\n)*?)</style>", " ", System.Text.RegularExpressions.RegexOptions.IgnoreCase);
                NonHTML = System.Text.RegularExpressions.Regex.Replace(NonHTML, @"<script.*>((.|\n)*?)</script>", "", System.Text.RegularExpressions.RegexOptions.IgnoreCase);
                NonHTML = System.Text.RegularExpressions.Regex.Replace(NonHTML, @"<(.|\n)*?>", " ");
                NonHTML = System.Text.RegularExpressions.Regex.Replace(NonHTML, @"&#x.*?;", "");
                NonHTML = System.Text.RegularExpressions.Regex.Replace(NonHTML, @"@font-face {(.|\n)*?}", " ", System.Text.RegularExpressions.RegexOptions.IgnoreCase);
                NonHTML = System.Text.RegularExpressions.Regex.Replace(NonHTML, @"/\*div{(.|\n)*?}\*/", " ", System.Text.RegularExpressions.RegexOptions.IgnoreCase);
                NonHTML = System.Text.RegularExpressions.Regex.Replace(NonHTML, @"/\*div{(.|\n)*?}\*/", " ", System.Text.RegularExpressions.RegexOptions.IgnoreCase);
                NonHTML = System.Text.RegularExpressions.Regex.Replace(NonHTML, @"/\*div{(.|\n)*?}\*/", " ", System.Text.RegularExpressions.RegexOptions.IgnoreCase);
                NonHTML = System.Text.RegularExpressions.Regex.Replace(NonHTML, @"/\*div{(.|\n)*?}\*/", "");
                NonHTML = System.Text.RegularExpressions.Regex.Replace(NonHTML, @"<iframe.*>.*?</iframe>", "", System.Text.RegularExpressions.RegexOptions.IgnoreCase);
                NonHTML = System.Text.RegularExpressions.Regex.Replace(NonHTML, @"<blockquote", "<p", System.Text.RegularExpressions.RegexOptions.IgnoreCase);
                NonHTML = System.Text.RegularExpressions.Regex.Replace(NonHTML, @"</blockquote>", "</p>", System.Text.RegularExpressions.RegexOptions.IgnoreCase);
                NonHTML = System.Text.RegularExpressions.Regex.Replace(NonHTML, @"<pre.*>((.|\n)*?)</pre>", "", System.Text.RegularExpressions.RegexOptions.IgnoreCase);
                NonHTML = System.Text.RegularExpressions.Regex.Replace(NonHTML, @"<img.*? />", "\n", System.Text.RegularExpressions.RegexOptions.IgnoreCase);
                NonHTML = System.Text.RegularExpressions.Regex.Replace(NonHTML, @"<h2.*?>.*?</h2>", " ", System.Text.RegularExpressions.RegexOptions.IgnoreCase);
                NonHTML = System.Text.RegularExpressions.Regex.Replace(NonHTML, @"</p>", "\r\n", System.Text.RegularExpressions.RegexOptions.IgnoreCase);
                NonHTML = System.Text.RegularExpressions.Regex.Replace(NonHTML, @"<p>", "", System.Text.RegularExpressions.RegexOptions.IgnoreCase);
                NonHTML = System.Text.RegularExpressions.Regex.Replace(NonHTML, @"<br />", "\r\n", System.Text.RegularExpressions.RegexOptions.IgnoreCase);
                NonHTML = System.Text.RegularExpressions.Regex.Replace(NonHTML, @"<br>", "\r\n", System.Text.RegularExpressions.RegexOptions.IgnoreCase);
                NonHTML = System.Text.RegularExpressions.Regex.Replace(NonHTML, @"<br/>", "\r\n", System.Text.RegularExpressions.RegexOptions.IgnoreCase);
                NonHTML = System.Text.RegularExpressions.Regex.Replace(NonHTML, @"</.*?>", "", System.Text.RegularExpressions.RegexOptions.IgnoreCase);
                NonHTML = System.Text.RegularExpressions.Regex.Replace(NonHTML, @"<p.*?>", "", System.Text.RegularExpressions.RegexOptions.IgnoreCase);
                NonHTML = System.Text.RegularExpressions.Regex.Replace(NonHTML, @"<a.*?>", "", System.Text.RegularExpressions.RegexOptions.IgnoreCase);
                NonHTML = NonHTML.Replace("&nbsp;", " ");
                // Line breaks produced by the paragraph and break tags above become "|||" markers
                // here, so the later regexes, which do not match across "\r\n", can span what were
                // separate lines. Each marker becomes a space at the end, so the result has no
                // line breaks and the words of adjacent lines stay apart.
                NonHTML = NonHTML.Replace("\r\n", "|||");
                NonHTML = System.Text.RegularExpressions.Regex.Replace(NonHTML, @"<!--.*?-->", "", System.Text.RegularExpressions.RegexOptions.IgnoreCase);
                // This removes from any "font-" up to the next closing brace, so ordinary words
                // such as "font-size" in body text are also cut up to a later "}".
                NonHTML = System.Text.RegularExpressions.Regex.Replace(NonHTML, @"font-.*?}", "", System.Text.RegularExpressions.RegexOptions.IgnoreCase);
                NonHTML = System.Text.RegularExpressions.Regex.Replace(NonHTML, @"<\w*\b[^>]*?>", " ", System.Text.RegularExpressions.RegexOptions.IgnoreCase);
                // This removes any text between braces on a single line, including braces that are
                // plain body text and not CSS. For example, "cost {net} 5" becomes "cost  5"
                // before spaces are collapsed.
                NonHTML = System.Text.RegularExpressions.Regex.Replace(NonHTML, @"\{(.+?)\}", "", System.Text.RegularExpressions.RegexOptions.IgnoreCase);
                NonHTML = System.Text.RegularExpressions.Regex.Replace(NonHTML, @" +", " ");
                NonHTML = NonHTML.Replace("&nbsp;", " ");
                //Run the Gauntlet!
                string badChars = "|||";
                // The first pass turns every "|||" marker into a space; the pattern then lengthens
                // by one on each pass and finds nothing more, so a "|" or "||" of the text itself
                // stays. The bound is the string length at the time of each check.
                for (int i = 0; i < NonHTML.Length; i++)
                {
                    NonHTML = NonHTML.Replace(badChars, " ");
                    badChars = badChars + "|";
                }
                return NonHTML;
            }
            catch
            {
                // On any exception the untouched input is returned, so a null input comes back as
                // null and the caller cannot tell whether stripping happened.
                return p_StrSourceString;
            }
        }//end of method StripHTML


        public string getHash(string pPath, enum_hash pHash)
        {
            string strOutput = null;
            MailHashCalculator objHashCalculator = null;
            try
            {
                objHashCalculator = new MailHashCalculator();

                // Returns null, not an empty string, when hashing throws, unlike the object and
                // mail hash methods.
                strOutput = objHashCalculator.GetFileHashString(pPath, pHash);
            }
            catch (System.Exception exception)
            {
                m_objLogFile.Error(exception.Message + Environment.NewLine + exception.Message);
            }

            return strOutput;
        }//end of method getHash()
        /// <summary>
        /// Method to Get All Hash Of Given File
        /// </summary>
        public Dictionary<enum_hash, string> GetAllHashOfGivenFile(string pFileName)
        {
            Dictionary<enum_hash, string> dictionary = null;
            MailHashCalculator objHashCalculator = null;
            try
            {
                objHashCalculator = new MailHashCalculator();

                // Returns null on failure, so callers must check before indexing the dictionary.
                dictionary = objHashCalculator.ComputeAllFileHashes(pFileName);
            }
            catch (System.Exception exception)
            {
                m_objLogFile.Error(exception.Message + Environment.NewLine + exception.Message);
            }

            return dictionary;
        }//end of method GetAllHashOfGivenFile()
        #endregion
        #region External Methods
        /// <summary>
        /// Method to calculate the SHA1 hash of the given Object
        /// </summary>
        /// <param name="pObj"> Object to hash</param>
        /// <returns> SHA1 value as String</returns>
        public string GetSHA1ValueOfGivenObject(object pObj, List<string> psha1HashPropertiesList)
        {
            string strGetSHA1ValueOfGivenObject = string.Empty;

            MailHashCalculator objHashCalculator = null;

            try
            {
                objHashCalculator = new MailHashCalculator();

                // Same as the MD5 object path but with SHA1. On any exception this returns an
                // empty string, not null.
                strGetSHA1ValueOfGivenObject = objHashCalculator.GetObjectPropertyHash(pObj, psha1HashPropertiesList, enum_hash.SHA1);
            }//end of try block
            catch (Exception exception)
            {
                m_objLogFile.Error(LogPrefix + "GetSHA1ValueOfGivenObject -Unable to get the SHA1 value of the Mail Object with Attachments", exception);
            }//end of catch block
            return strGetSHA1ValueOfGivenObject;
        }//end of method GetSHA1Value()

        /// <summary>
        /// Method to calculate the SHA1 hash of the Mail Object
        /// </summary>
        /// <param name="p_objMail"> Mail Object</param>
        /// <returns> SHA1 value as String</returns>
        public string GetSHA1Value(TORTEZA.SysMessagingItems.Mail p_objMail)
        {
            string MethodName = "GenerateMailItemHash()";

            string strGetSHA1Value = string.Empty;
            MailHashCalculator objHashCalculator = null;

            try
            {

                objHashCalculator = new MailHashCalculator();
                // A null or empty property list switches to the hashing path that uses no property
                // list, so the same mail can produce different hashes depending on which
                // constructor was used.
                if (HashPropertiesList != null && HashPropertiesList.Count > 0)
                    strGetSHA1Value = objHashCalculator.GetMailSHA1HashByProperties(p_objMail, HashPropertiesList);
                else
                strGetSHA1Value = objHashCalculator.GetMailMd5Sha1HashCode(p_objMail);

            }//end of try block
            catch (Exception exception)
            {
                m_objLogFile.Error(LogPrefix + MethodName, exception);

            }//end of catch block
            return strGetSHA1Value;
        }//end of method GetSHA1Value()

        /// <summary>
        /// Method to calculate the MD5 hash of the Mail Object
        /// </summary>
        /// <param name="p_objMail"> Mail Object</param>
        /// <returns> MD5 value as String</returns>
        public string GetMD5Value(TORTEZA.SysMessagingItems.Mail p_objMail)
        {
            string MethodName = "GetMD5HashCode()";

            string strGetMD5Value = string.Empty;
            MailHashCalculator objHashCalculator = null;

            try
            {
                objHashCalculator = new MailHashCalculator();
                // The same fallback rule as the SHA1 path applies: with no configured properties,
                // the mail is hashed by the method that takes no property list.
                if (HashPropertiesList != null && HashPropertiesList.Count > 0)
                    strGetMD5Value = objHashCalculator.getMailHashCode(p_objMail, HashPropertiesList);
                else
                strGetMD5Value = objHashCalculator.getMailHashCode(p_objMail);

            }//end of try block
            catch (Exception exception)
            {
                m_objLogFile.Error(LogPrefix + MethodName, exception);

            }//end of catch block

            return strGetMD5Value;
        }//end of method GetMD5Value()

        /// <summary>
        /// Method to calculate the MD5 hash of the Appointment Item
        /// </summary>
        /// <param name="p_objAppointmentItem"> Appointment Item</param>
        /// <returns> MD5 value as String</returns>
        public string GetMD5Value(TORTEZA.SysMessagingItems.AppointmentItem p_objAppointmentItem)
        {
            string MethodName = "GenerateAppointmentHash()";

            string strGetMD5Value = string.Empty;
            MailHashCalculator objHashCalculator = null;

            try
            {
                objHashCalculator = new MailHashCalculator();
                // With no properties configured, the appointment hash falls back to the overload
                // that takes no property list.
                if (HashPropertiesList!=null && HashPropertiesList.Count>0)
                    strGetMD5Value = objHashCalculator.GetAppointmentMD5HashByProperties(p_objAppointmentItem, HashPropertiesList);
                else
                strGetMD5Value = objHashCalculator.GetAppointmentHashCode(p_objAppointmentItem);

            }//end of try block
            catch (Exception exception)
            {
                m_objLogFile.Error(LogPrefix + MethodName, exception);

            }//end of catch block

            return strGetMD5Value;
        }//end of method GetMD5Value()

        /// <summary>
        /// Method to calculate the SHA1 hash of the Appointment Item
        /// </summary>
        /// <param name="p_objAppointmentItem"> Appointment Item</param>
        /// <returns> SHA1 value as String</returns>
        public string GetSHA1Value(TORTEZA.SysMessagingItems.AppointmentItem p_objAppointmentItem)
        {
            string MethodName = "GenerateAppointmentHash()";

            string strGetSHA1Value = string.Empty;
            MailHashCalculator objHashCalculator = null;
            try
            {
                objHashCalculator = new MailHashCalculator();
                if (HashPropertiesList != null && HashPropertiesList.Count > 0)
                    strGetSHA1Value = objHashCalculator.GetAppointmentSHA1HashByProperties(p_objAppointmentItem, HashPropertiesList);
                else
                strGetSHA1Value = objHashCalculator.GetAppointmentSHA1HashCode(p_objAppointmentItem);

            }//end of try block
            catch (Exception exception)
            {
                m_objLogFile.Error(LogPrefix + MethodName, exception);
            }//end of catch block
            return strGetSHA1Value;
        }//end of method GetSHA1Value()

        /// <summary>
        /// Method to calculate the SHA1 hash of the MetaDataProperties Object
        /// </summary>
        /// <param name="p_objMetaDataProperties"> MetaDataProperties Object</param>
        /// <returns> SHA1 value as String</returns>
        public string GetSHA1Value(MetaDataProperties p_objMetaDataProperties)
        {
            string MethodName = "GenerateMailItemHash()";

            string strGetSHA1Value = string.Empty;
            MailHashCalculator objHashCalculator = null;
            try
            {
                objHashCalculator = new MailHashCalculator();
                // Both branches call GetDocumentSHA1HashCode; the property list is passed only
                // when it is non-empty.
                if (HashPropertiesList != null && HashPropertiesList.Count > 0)
                    strGetSHA1Value = objHashCalculator.GetDocumentSHA1HashCode(p_objMetaDataProperties, HashPropertiesList);
                else
                strGetSHA1Value = objHashCalculator.GetDocumentSHA1HashCode(p_objMetaDataProperties);

            }//end of try block
            catch (Exception exception)
            {
                m_objLogFile.Error(LogPrefix + MethodName, exception);
            }//end of catch block
            return strGetSHA1Value;
        }//end of method GetSHA1Value()
        #endregion
    }//end of class MailManipulator
}//end of namespace
