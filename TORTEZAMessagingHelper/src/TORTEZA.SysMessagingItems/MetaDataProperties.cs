/*
 * Data classes that describe a file: the base class holds file-system facts plus a name/value
 * dictionary for anything else, and the subclasses add the fields of Office documents, PDFs,
 * images and JPEGs. FileType tags which kind an instance describes. No subclass checks that its
 * kind matches AttchmentType, and nothing here fills or validates any value.
 */
using System;
using System.Collections.Generic;
using System.IO;

namespace TORTEZA.SysMessagingItems
{
    public enum FileType
    {
        Other,
        PDF,
        Image,
        JpegImage,
        Office
    }

    /// <summary>
    /// General facts of a file; the subclasses add what each file type carries.
    /// </summary>
    public class MetaDataProperties
    {
        /// <summary>
        /// Null until assigned; holds name/value pairs that the typed properties lack.
        /// </summary>
        public Dictionary<string, string> m_ExtraProperty;

        /// <summary>
        /// In a type position the name FileType means the enum, not the string property of the same
        /// name declared below.
        /// </summary>
        public FileType AttchmentType { get; set; }
        public string FileName { get; set; }
        public string Extension { get; set; }
        /// <summary>
        /// A long, so sizes above 2 GB fit, unlike the int counts in the subclasses.
        /// </summary>
        public long Size { get; set; }
        /// <summary>
        /// IsReadOnly and IsHidden repeat flags that Attributes can also carry; nothing here keeps
        /// the three in step.
        /// </summary>
        public bool IsReadOnly { get; set; }
        public bool IsHidden { get; set; }
        public FileAttributes Attributes { get; set; }
        /// <summary>The type name the shell gives the file.</summary>
        public string FileType { get; set; }
        /// <summary>
        /// Each date is DateTime.MinValue until set.
        /// </summary>
        public DateTime CreationDate { get; set; }
        public DateTime LastModifiedDate { get; set; }
        public DateTime LastAccessTimeDate { get; set; }
    }

    public class OfficeMetaData : MetaDataProperties
    {
        public string Title { get; set; }
        public string Author { get; set; }
        public string Subject { get; set; }
        public string Company { get; set; }
        public string Comments { get; set; }
        public string Application { get; set; }
        public string VersionNumber { get; set; }
        public string Categories { get; set; }
        public string Keywords { get; set; }
        public string Manager { get; set; }
        public string LastAuthor { get; set; }
        /// <summary>
        /// Counts default to 0, so a 0 cannot be told apart from a count that was never read.
        /// </summary>
        public int WordCount { get; set; }
        public int Pages { get; set; }
        public int ParagraphCount { get; set; }
        public int LineCount { get; set; }
        public int CharacterCount { get; set; }
        public int CharacterCountwithSpaces { get; set; }
        public int ByteCount { get; set; }
        public string PresnetaionFormat { get; set; }
        public int SlideCount { get; set; }
        public int NoteCount { get; set; }
        public int HiddenSlideCount { get; set; }
        public int MultimediaClipCount { get; set; }
        public int TotalEditingTime { get; set; }
        public string RevisionNumber { get; set; }
        public bool IsShared { get; set; }
    }

    public class PDFProperties : MetaDataProperties
    {
        /// <summary>
        /// These are public fields, not properties like PDFPages and PdfVersion, so code that
        /// reflects over properties alone will not see them.
        /// </summary>
        public string author;
        public string application;
        public string keywords;
        public string pdfProducer;
        public string subject;
        public string title;

        public int PDFPages { get; set; }
        public string PdfVersion { get; set; }
    }

    public class ImageProperties : MetaDataProperties
    {
        public int Width { get; set; }
        public int Height { get; set; }
        public int BitDepth { get; set; }
        /// <summary>
        /// Resolution is stored on its own; nothing here derives it from the horizontal and
        /// vertical values.
        /// </summary>
        public float HorizontalResolution { get; set; }
        public float VerticalResolution { get; set; }
        public float Resolution { get; set; }
    }

    /// <summary>
    /// A JPEG's EXIF facts: each property is named after the EXIF tag it takes.
    /// </summary>
    public class JpegImageProperties : MetaDataProperties
    {
        public string BasicInfo { get; set; }
        /// <summary>
        /// ImageTimestamp holds a DateTime while DateTimeOriginal keeps text; nothing here keeps
        /// the two in step.
        /// </summary>
        public DateTime ImageTimestamp { get; set; }
        public string Make { get; set; }
        public string Model { get; set; }
        public string Software { get; set; }
        public string DateTimeOriginal { get; set; }
    }
}
