/*
 * Reads metadata for an attachment file and returns it as a MetaDataProperties object or one of
 * its subclasses. ReadAttachmentMetaData picks a reader from the lowercased path's extension: a
 * DSOFile-based Office reader, an iTextSharp PDF reader, a GDI+ image reader, an EXIF reader for
 * .jpg, or a general reader for anything else. Each specialised reader creates its own result
 * object, fills the common file fields through ReadGeneralAttachmentMetaInformation, then
 * overwrites AttchmentType and adds its own format fields. Failures are logged through the shared
 * m_objLogFile and are not rethrown, so a caller gets null or a partly filled object instead of an
 * exception.
 */
using System;
using System.Collections.Generic;
using TORTEZA.SysMessagingItems;
using LevDan.Exif;
using System.Drawing;
using log4net;
using System.Runtime.InteropServices;
using iTextSharp.text.pdf;
using System.Reflection;
using System.Collections;
using System.IO;
using DSOFile;
using ShellInterop;

namespace TORTEZA.MessagingHelper
{
    public class MetaDataReader
    {
        /// <summary>
        /// Shared by every method below; each catch block writes here instead of rethrowing.
        /// </summary>
        public ILog m_objLogFile;

        public MetaDataReader()
        {
            m_objLogFile = LogManager.GetLogger("MetaDataReader");
        }

        /// <summary>
        /// Returns null when FilePath is null, because ToLower throws before any result object
        /// exists and the outer catch only logs. In the other cases each reader assigns metaData
        /// before its first risky step, so a failing read returns a partly filled object rather
        /// than null.
        /// </summary>
        public MetaDataProperties ReadAttachmentMetaData(string FilePath)
        {
            MetaDataProperties metaData = null;
            FileType m_FileType =FileType.Other;

            try
            {
                // Matching uses EndsWith on the lowercased path, so "Photo.JPG" reaches the EXIF
                // reader while "photo.jpeg" falls into the Image branch below, because only ".jpg"
                // is tested here.
                if (FilePath.ToLower().EndsWith(".jpg"))
                {
                    m_FileType = FileType.JpegImage;
                }
                else if (FilePath.ToLower().EndsWith(".tiff") || FilePath.ToLower().EndsWith(".tif"))
                {
                    // .tif and .tiff paths are routed to the Office reader, which reads them
                    // through DSOFile.
                    m_FileType = FileType.Office;
                }
                else if (FilePath.ToLower().EndsWith(".png") ||FilePath.ToLower().EndsWith(".gif")
                    || FilePath.ToLower().EndsWith(".bmp") || FilePath.ToLower().EndsWith(".jfif")|| FilePath.ToLower().EndsWith(".dib")
                    || FilePath.ToLower().EndsWith(".jpe")|| FilePath.ToLower().EndsWith(".jpeg")|| FilePath.ToLower().EndsWith(".jif")
                    || FilePath.ToLower().EndsWith(".jfi")|| FilePath.ToLower().EndsWith(".djvu")|| FilePath.ToLower().EndsWith(".djv")
                    || FilePath.ToLower().EndsWith(".xbm")|| FilePath.ToLower().EndsWith(".heic")|| FilePath.ToLower().EndsWith(".heif")
                    || FilePath.ToLower().EndsWith(".svg")|| FilePath.ToLower().EndsWith(".webp"))
                {
                    m_FileType = FileType.Image;
                }
                else if (FilePath.ToLower().EndsWith(".pdf") || FilePath.ToLower().EndsWith(".pdfformat")
                    || FilePath.ToLower().EndsWith(".txt")||FilePath.ToLower().EndsWith(".text")
                    || FilePath.ToLower().EndsWith(".epsp"))
                {
                    m_FileType = FileType.PDF;
                }

                // An extension matched by no branch keeps the initial FileType.Other and takes the
                // default case.
                switch (m_FileType)
                {
                    case FileType.Office:
                        ReadOfficeMetaInformation(FilePath, ref metaData);
                        break;

                    case FileType.Image:
                        ReadImageAttachementMetaInformation(FilePath, ref metaData);
                        break;

                    case FileType.PDF:
                        ReadPDFMetaInformation(FilePath, ref metaData);
                        break;

                    case FileType.JpegImage:
                        ReadJpegImageAttachementMetaInformation(FilePath, ref metaData);
                        break;

                    default:
                        // The general reader writes into metaInfo without creating it, so the
                        // object must exist before the call; the other readers create their own
                        // subclass instance.
                        metaData = new MetaDataProperties();
                        ReadGeneralAttachmentMetaInformation(FilePath, ref metaData);
                        break;
                }

            }
            catch (Exception Ex)
            {
                m_objLogFile.Error(" ReadAttachmentMetaData  : ",Ex);
            }

            return metaData;
        }

        /// <summary>
        /// Fills the fields common to all attachment kinds; every specialised reader calls it first
        /// and then overwrites AttchmentType.
        /// </summary>
        private void ReadGeneralAttachmentMetaInformation(string FpPath, ref MetaDataProperties metaInfo)
        {
            try
            {
                System.IO.FileInfo FileProperties = new System.IO.FileInfo(FpPath);
                // Set to Other here, which is why each caller assigns its own AttchmentType only
                // after this call returns.
                metaInfo.AttchmentType = FileType.Other;
                metaInfo.FileName = FileProperties.Name;
                metaInfo.Extension = FileProperties.Extension;
                // FileInfo.Length throws when the file does not exist, so for a missing file only
                // FileName, Extension and AttchmentType are set before the catch logs the error.
                metaInfo.Size = FileProperties.Length;
                metaInfo.IsReadOnly = FileProperties.IsReadOnly;
                metaInfo.Attributes = FileProperties.Attributes;
                // Tests the Hidden bit of the attribute mask; a file with Hidden | ReadOnly still
                // gives true.
                metaInfo.IsHidden = (File.GetAttributes(FpPath) & FileAttributes.Hidden) == FileAttributes.Hidden;
                ShellFileInfoNative.ShellFileInfo fileattributes = new ShellFileInfoNative.ShellFileInfo();
                uint pinfo = 128u;
                // The native call is given the struct's marshalled size so it knows how large a
                // buffer it is filling.
                uint cbFileInfo = (uint)Marshal.SizeOf(fileattributes);
                uint uFlags = 1040u;
                ShellFileInfoNative.SHGetFileInfo(FpPath, pinfo, ref fileattributes, cbFileInfo, uFlags);
                // TypeName is the shell's type description that SHGetFileInfo wrote into the
                // struct.
                metaInfo.FileType = fileattributes.TypeName;
            }
            catch (Exception Ex)
            {
                m_objLogFile.Error("ReadGeneralAttachmentMetaInformation ",Ex);
            }
        }

        /// <summary>
        /// Replaces the caller's reference with a new OfficeMetaData, which is why metaInfo is
        /// passed by ref.
        /// </summary>
        private void ReadOfficeMetaInformation(string FpPath, ref MetaDataProperties metaInfo)
        {
            try
            {
                metaInfo = new OfficeMetaData();
                // Must be created before GetExtendedMetaData runs, because that method adds custom
                // document properties to this dictionary.
                metaInfo.m_ExtraProperty = new Dictionary<string, string>();
                ReadGeneralAttachmentMetaInformation(FpPath, ref metaInfo);
                metaInfo.AttchmentType = FileType.Office;

                OfficeMetaData metaData = metaInfo as OfficeMetaData;
                // These 27 names are matched case-insensitively against the switch in
                // GetExtendedMetaData; a name with no case there changes nothing.
                ArrayList details = new ArrayList();
                details.Add("Title");
                details.Add("Author");
                details.Add("Subject");
                details.Add("Company");
                details.Add("Comments");
                details.Add("Application");
                details.Add("Version");
                details.Add("Category");
                details.Add("Keyword");
                details.Add("Manager");
                details.Add("LastSavedBy");
                details.Add("WordCount");
                details.Add("PageCount");
                details.Add("ParagraphCount");
                details.Add("LineCount");
                details.Add("CharacterCount");
                details.Add("CharacterCountWithSpaces");
                details.Add("ByteCount");
                details.Add("PresentationFormat");
                details.Add("SlideCount");
                details.Add("NoteCount");
                details.Add("HiddenSlideCount");
                details.Add("MultimediaClipCount");
                details.Add("Template");
                details.Add("TotalEditTime");
                details.Add("RevisionNumber");
                details.Add("SharedDocument");

               // Passed by ref as an OfficeMetaData; it is the same object as metaInfo, and the
               // cast above cannot give null because the object was just created as that type.
               GetOfficeMetaProperties(details, FpPath, ref metaData);
               metaInfo = metaData;
            }
            catch(Exception Ex)
            {
                m_objLogFile.Error(" ReadOfficeMetaInformation ",Ex);
            }
        }

        private void ReadPDFMetaInformation(string FpPath, ref MetaDataProperties PP_MetaData)
        {
            try
            {
                // Created before the PdfReader is opened, so a file iTextSharp cannot parse still
                // returns the general file fields.
                PP_MetaData = new PDFProperties();
                ReadGeneralAttachmentMetaInformation(FpPath, ref PP_MetaData);
                PdfReader reader = new PdfReader(FpPath);

                PDFProperties metaInfo = PP_MetaData as PDFProperties;
                metaInfo.AttchmentType = FileType.PDF;
                string strCreationDate = null;
                string strModifiedDate = null;

                // TryGetValue leaves the out field null when the Info dictionary has no such key.
                reader.Info.TryGetValue("Author", out metaInfo.author);
                reader.Info.TryGetValue("ModDate", out strModifiedDate);
                // Both application and pdfProducer receive the same Producer entry.
                reader.Info.TryGetValue("Producer", out metaInfo.application);
                reader.Info.TryGetValue("Keywords", out metaInfo.keywords);
                reader.Info.TryGetValue("CreationDate", out strCreationDate);
                reader.Info.TryGetValue("Producer", out metaInfo.pdfProducer);
                reader.Info.TryGetValue("Subject", out metaInfo.subject);
                reader.Info.TryGetValue("Title", out metaInfo.title);
                // A missing date string makes HandleDateTime return the current time rather than a
                // default value.
                metaInfo.CreationDate = HandleDateTime(strCreationDate);
                metaInfo.LastModifiedDate = HandleDateTime(strModifiedDate);
                metaInfo.PDFPages = reader.NumberOfPages;
                metaInfo.PdfVersion = reader.PdfVersion.ToString();
                reader.Close();
            }
            catch (Exception Ex)
            {
                m_objLogFile.Error("Error occured in ReadPDFMetaInformation. ",Ex);
            }
        }

        /// <summary>
        /// Parses a PDF date string of the form "D:YYYYMMDDHHmmSS..." by fixed positions:
        /// Substring(2,4) skips the "D:" prefix to take the year, then month, day, hour, minute and
        /// second follow in two-digit slices at 6, 8, 10, 12 and 14. Any time-zone suffix after
        /// position 16 is ignored.
        /// </summary>
        private DateTime HandleDateTime(string strDateTime)
        {
            // The fallback result: a null or empty string, a string shorter than 16 characters,
            // non-digit slices or an out-of-range field all leave this current-time value in place
            // after the catch logs the error.
            DateTime dateTime = DateTime.Now;
            try
            {
                if (!string.IsNullOrEmpty(strDateTime))
                {
                    int  year = Convert.ToInt32(strDateTime.Substring(2, 4));
                    int month = Convert.ToInt32(strDateTime.Substring(6, 2));
                    int  date = Convert.ToInt32(strDateTime.Substring(8, 2));
                    int hours = Convert.ToInt32(strDateTime.Substring(10, 2));
                    int min = Convert.ToInt32(strDateTime.Substring(12, 2));
                    int sec = Convert.ToInt32(strDateTime.Substring(14, 2));
                    dateTime = new DateTime(year, month, date, hours, min, sec);
                }
            }
            catch(Exception Ex)
            {
                m_objLogFile.Error("Error while computing the Date time ",Ex);
            }


            return dateTime;
        }

        /// <summary>
        /// Uses GDI+ for non-JPEG image formats and records size, bit depth and resolution.
        /// </summary>
        private void ReadImageAttachementMetaInformation(string FpPath, ref MetaDataProperties PP_MetaData)
        {
            Image img;
            try
            {
                PP_MetaData = new ImageProperties();
                this.ReadGeneralAttachmentMetaInformation(FpPath, ref PP_MetaData);
                // A zero-length file skips Image.FromFile, so its AttchmentType stays Other as set
                // by the general reader.
                if (PP_MetaData.Size > 0)
                {
                    // Image.FromFile keeps the file open until the image is disposed, which the
                    // Dispose call below releases.
                    img = Image.FromFile(FpPath);
                    PP_MetaData.AttchmentType = FileType.Image;
                    ImageProperties metaInfo = PP_MetaData as ImageProperties;
                    // GetPixelFormatSize gives bits per pixel, for example 24 for a 24bpp RGB
                    // image.
                    metaInfo.BitDepth = Image.GetPixelFormatSize(img.PixelFormat);
                    metaInfo.Height = img.Height;
                    metaInfo.Width = img.Width;
                    metaInfo.HorizontalResolution = img.HorizontalResolution;
                    metaInfo.VerticalResolution = img.VerticalResolution;
                    // Stores the product of the two DPI values, so 96 by 96 DPI gives 9216.
                    metaInfo.Resolution = img.VerticalResolution * img.HorizontalResolution;
                    img.Dispose();
                    PP_MetaData = metaInfo;
                }
            }
            catch (Exception Ex)
            {
                m_objLogFile.Error("Error occured while reading the ReadImageAttachementMetaInformation ",Ex);
            }
        }

        /// <summary>
        /// Copies EXIF tags onto JpegImageProperties by reflection, matching each tag's FieldName
        /// to a public property of the same name; tags with no matching property are ignored.
        /// </summary>
        private void ReadJpegImageAttachementMetaInformation(string FpPath, ref MetaDataProperties PP_MetaData)
        {
            try
            {
                PP_MetaData = new JpegImageProperties();
                this.ReadGeneralAttachmentMetaInformation(FpPath, ref PP_MetaData);
                PP_MetaData.AttchmentType = FileType.JpegImage;

                // Reads the EXIF tags from the file at FpPath.
                ExifTagCollection exifTagCollection = new ExifTagCollection(FpPath);

                Type type = PP_MetaData.GetType();
                PropertyInfo propertyInfo = null;

                foreach (ExifTag tag in exifTagCollection)
                {
                    // Each tag has its own try, so one tag that fails to convert or assign is
                    // logged and the loop continues with the next tag.
                    try
                    {
                        propertyInfo = type.GetProperty(tag.FieldName);
                        if (propertyInfo != null)
                        {
                            // A BasicInfo property is matched but nothing is assigned to it.
                            if( propertyInfo.Name == "BasicInfo")
                            { 
                            }
                            else if (propertyInfo.Name == "ImageTimestamp")
                            {
                                // ImageTimestamp is skipped and is never set from the EXIF tags.
                                continue;
                            }
                            else
                            {
                               if (propertyInfo.PropertyType.Equals(typeof(System.DateTime)))
                               {
                                 // Convert.ToDateTime parses the tag text using the current
                                 // culture; a value it cannot read throws into the per-tag catch.
                                 propertyInfo.SetValue(PP_MetaData, Convert.ToDateTime(tag.Value), null);
                               }
                                else if (propertyInfo.Name == "Software")
                                {
                                    DateTime value = DateTime.MinValue;
                                    // A value in this date form is stored as the date's text;
                                    // any other value, such as a program name, is kept as it is.
                                    bool bIsDate = DateTime.TryParseExact(tag.Value,
                                       "MMMM dd, yyyy HH:mm:ss.fff",
                                       System.Globalization.CultureInfo.InvariantCulture,
                                       System.Globalization.DateTimeStyles.None,
                                       out value);
                                    propertyInfo.SetValue(PP_MetaData, bIsDate ? value.ToString() : tag.Value, null);
                                }
                                else
                                {
                                    // Assigns the raw tag text; a property whose type is not
                                    // string throws from SetValue and is logged by the per-tag
                                    // catch.
                                    propertyInfo.SetValue(PP_MetaData, tag.Value, null);
                                }
                            }
                        
                        }
                    }
                    catch (Exception Ex)
                    {
                        m_objLogFile.Error("Error while parsing the Jpeg header for :" + tag, Ex);
                    }
                }
            }
            catch (Exception Ex)
            {
                m_objLogFile.Error("Error occured while reading the ExifHeader Information in ReadJpegImageAttachementMetaInformation ",Ex);
            }
        }

        /// <summary>
        /// Splits on both ':' and ' ', so text shaped like "YYYY:MM:DD hh:mm:ss" yields exactly six
        /// numeric parts in year, month, day, hour, minute, second order. It has no catch: fewer
        /// than six parts, a non-numeric part or a null string throws to the caller.
        /// </summary>
        private DateTime ConvertToDateTime(string strDateTime)
        {
            string[] strDateTimeParts = strDateTime.Split(new Char[] {':',' '});

            int year   = Convert.ToInt32(strDateTimeParts[0]);
            int month  = Convert.ToInt32(strDateTimeParts[1]);
            int date  =  Convert.ToInt32(strDateTimeParts[2]);
            int hours  = Convert.ToInt32(strDateTimeParts[3]);
            int min    = Convert.ToInt32(strDateTimeParts[4]);
            int sec    = Convert.ToInt32(strDateTimeParts[5]);

            return new DateTime(year, month, date,
                hours, min, sec);
        }

        /// <summary>
        /// Opens the file through DSOFile and fills one property for each name in propertyList. COM
        /// references are released in finally, whether or not Open or the loop throws.
        /// </summary>
        private void GetOfficeMetaProperties(ArrayList propertyList,string strFilePath, ref OfficeMetaData Pd_Office)
        {

            DSOFile.OleDocumentPropertiesClass doc = null;
            DSOFile.SummaryProperties officeProperties = null;
            string fileName = strFilePath;

            try
            {
                doc = new DSOFile.OleDocumentPropertiesClass();

                // SummaryProperties is read only after Open, because the properties belong to the
                // opened document.
                doc.Open(fileName, false, dsoFileOpenOptions.dsoOptionUseMBCStringsForNewSets);
                officeProperties = doc.SummaryProperties;

                foreach (string detail in propertyList)
                {
                    // Failures for a single property are ignored so the remaining names are still
                    // read; the loop runs once for each name in propertyList.
                    try
                    {
                        GetExtendedMetaData(officeProperties, doc, detail,ref Pd_Office);
                    }
                    catch(Exception)
                    {

                    }
                }

                // Runs only when the loop finishes; the finally block below releases the COM
                // objects either way.
                doc.Close(false);

            }
            catch (Exception Ex)
            {
                m_objLogFile.Error("Exception occured in GetOfficeMetaProperties ", Ex);
            }
            finally
            {
                if (doc != null)
                {
                    Marshal.ReleaseComObject(doc);
                    doc = null;
                }
                if (officeProperties != null)
                {
                    Marshal.ReleaseComObject(officeProperties);
                    officeProperties = null;
                }
            }
        }

        /// <summary>
        /// Sets one summary field chosen by strKey, then merges the document's custom properties
        /// into m_ExtraProperty.
        /// </summary>
        private void GetExtendedMetaData(DSOFile.SummaryProperties officeProperties, DSOFile.OleDocumentPropertiesClass doc,
            string strKey, ref OfficeMetaData metaInfo)
        {
            #region Switch Case
            // Lowercasing the key makes "Keyword" and "keyword" match the same case; a key with no
            // case here sets nothing but still runs the custom-property merge below.
            switch (strKey.ToLower())
            {
                case "title":
                    metaInfo.Title = officeProperties.Title;
                    break;
                case "author":
                    metaInfo.Author = officeProperties.Author;
                    break;
                case "subject":
                    metaInfo.Subject = officeProperties.Subject;
                    break;
                case "company":
                    metaInfo.Company = officeProperties.Company;
                    break;
                case "comments":
                    metaInfo.Comments = officeProperties.Comments;
                    break;
                case "application":
                    metaInfo.Application = officeProperties.ApplicationName;
                    break;
                case "version":
                    metaInfo.VersionNumber = officeProperties.Version;
                    break;
                case "category":
                    metaInfo.Categories = officeProperties.Category;
                    break;
                case "keyword":
                    metaInfo.Keywords = officeProperties.Keywords;
                    break;
                case "manager":
                    metaInfo.Manager = officeProperties.Manager;
                    break;
                case "lastsavedby":
                    metaInfo.LastAuthor = officeProperties.LastSavedBy;
                    break;
                case "wordcount":
                    metaInfo.WordCount = officeProperties.WordCount;
                    break;
                case "pagecount":
                    metaInfo.Pages = officeProperties.PageCount;
                    break;
                case "paragraphcount":
                    metaInfo.ParagraphCount = officeProperties.ParagraphCount;
                    break;
                case "linecount":
                    metaInfo.LineCount = officeProperties.LineCount;
                    break;
                case "charactercount":
                    metaInfo.CharacterCount = officeProperties.CharacterCount;
                    break;
                case "charactercountwithspaces":
                    metaInfo.CharacterCountwithSpaces = officeProperties.CharacterCountWithSpaces;
                    break;
                case "bytecount":
                    metaInfo.ByteCount = officeProperties.ByteCount;
                    break;
                case "presentationformat":
                    metaInfo.PresnetaionFormat = officeProperties.PresentationFormat;
                    break;
                case "slidecount":
                    metaInfo.SlideCount = officeProperties.SlideCount;
                    break;
                case "notecount":
                    metaInfo.NoteCount = officeProperties.NoteCount;
                    break;
                case "hiddenslidecount":
                    metaInfo.HiddenSlideCount = officeProperties.HiddenSlideCount;
                    break;
                case "multimediaclipcount":
                    metaInfo.MultimediaClipCount = officeProperties.MultimediaClipCount;
                    break;
                case "template":
                    break;
                case "totaledittime":
                    metaInfo.TotalEditingTime = officeProperties.TotalEditTime;
                    break;
                case "revisionnumber":
                    metaInfo.RevisionNumber = officeProperties.RevisionNumber;
                    break;
                case "shareddocument":
                    metaInfo.IsShared = officeProperties.SharedDocument;
                    break;
            }
            #endregion
            string strKeyValue = "";
            // This loop runs on every call, once for each of the summary names, so the same custom
            // properties are visited repeatedly.
            foreach (CustomProperty property in doc.CustomProperties)
            {
                if (property.Type != dsoFilePropertyType.dsoPropertyTypeUnknown)
                {
                    // The ContainsKey guard lets only the first call add each name; without it the
                    // second call would throw on a duplicate Add, and the caller would silently
                    // discard that exception.
                    if (!metaInfo.m_ExtraProperty.ContainsKey(property.Name))
                    {
                        // Convert.ToString turns a null value into an empty string, so every
                        // stored entry is a non-null string.
                        strKeyValue = Convert.ToString(property.Value);
                        metaInfo.m_ExtraProperty.Add(property.Name, strKeyValue);
                    }
                }
            }
        }
    }
}
