/*
 * Holds the options of one RTF-to-HTML conversion as settable properties with defaults, and builds
 * a destination path from a directory and a file name.
 */
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using Itenso.Rtf.Converter.Html;

namespace TORTEZA.MessagingHelper
{
    /// <summary>
    /// Settings of the RTF to HTML conversion, with plain defaults: no parser log, no saved images.
    /// </summary>
    public class ProgramSettings
    {
        /// <summary>
        /// With this default, String.Format joins its two values with nothing between them.
        /// </summary>
        public string ImageFileNamePattern { get; set; } = "{0}{1}";
        public ImageFormat ImageFormat { get; set; } = ImageFormat.Png;
        public string CharacterSet { get; set; }
        public string SourceFileNameWithoutExtension { get; set; }
        public string ImagesPath { get; set; }
        public bool ShowHiddenText { get; set; }
        public bool UseNonBreakingSpaces { get; set; }
        public RtfHtmlConvertScope ConvertScope { get; set; } = RtfHtmlConvertScope.None;
        public string StyleSheets { get; set; }
        public bool ConvertVisualHyperlinks { get; set; }
        public string VisualHyperlinkPattern { get; set; }
        public string SpecialCharsRepresentation { get; set; }
        public bool LogParser { get; set; }
        /// <summary>
        /// Both folders default to the user's temp path, read once when the instance is built.
        /// </summary>
        public string LogDirectory { get; set; } = Path.GetTempPath();
        public bool SaveImage { get; set; }
        public string DestinationDirectory { get; set; } = Path.GetTempPath();
        /// <summary>
        /// Null leaves the background colour unset.
        /// </summary>
        public Color? ImageBackgroundColor { get; set; }
        public bool ExtendedImageScale { get; set; }

        public string BuildDestinationFileName(string p_strDirectory, string p_strFileName)
        {
            // A null directory becomes empty, so (null, "a.htm") gives "a.htm"; a rooted file name
            // replaces the directory, and a null file name makes Path.Combine throw
            // ArgumentNullException.
            return Path.Combine(p_strDirectory ?? string.Empty, p_strFileName);
        }
    }

    /// <summary>
    /// Raised by MailManipulator.eGetAttachment for each attachment a reader adds.
    /// </summary>
    public delegate void AttachmentFound1(TORTEZA.SysMessagingItems.Attachment p_objAttachment);
}
