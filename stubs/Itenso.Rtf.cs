// Stand-in for the Itenso.Rtf converter (not to be had here): the members the library calls. The
// parser reads the RTF group structure for real; the HTML conversion hands on to RtfPipe; the image
// converter writes the pictures of the document to files.
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using Itenso.Rtf.Converter.Image;

namespace Itenso.Rtf
{
    /// <summary>A group of the RTF text: its text runs and nested groups, in order.</summary>
    public interface IRtfGroup
    {
        IList<object> Contents { get; }
        /// <summary>The group written back as RTF, braces included.</summary>
        string RtfText { get; }
    }

    public interface IRtfDocument
    {
        IRtfGroup RootGroup { get; }
    }

    public interface IRtfParserListener
    {
        void ParseBegin();
        void GroupBegin();
        void TextFound(string p_strText);
        void GroupEnd();
        void ParseEnd();
    }

    public interface IRtfInterpreterListener
    {
        void DocumentBuilt(IRtfDocument p_objDocument);
    }

    internal class RtfGroup : IRtfGroup
    {
        public IList<object> Contents { get; } = new List<object>();

        public string RtfText
        {
            get
            {
                StringBuilder objText = new StringBuilder("{");
                foreach (object objContent in Contents)
                    objText.Append(objContent is IRtfGroup objGroup ? objGroup.RtfText : (string)objContent);
                return objText.Append('}').ToString();
            }
        }
    }

    internal class RtfDocument : IRtfDocument
    {
        public IRtfGroup RootGroup { get; internal set; }
    }
}

namespace Itenso.Rtf.Support
{
    public class RtfSource
    {
        public RtfSource(string p_strRtf)
        {
            Text = p_strRtf ?? string.Empty;
        }

        internal string Text { get; private set; }
    }

    public static class RtfInterpreterTool
    {
        public const string LogFile = "RtfParser.log";

        /// <summary>Makes the document of a group tree and hands it to each listener given.</summary>
        public static IRtfDocument BuildDoc(IRtfGroup p_objRootGroup, IRtfInterpreterListener[] p_arListeners)
        {
            if (p_objRootGroup == null)
                throw new ArgumentNullException(nameof(p_objRootGroup));
            // Only wraps the root group; Itenso's BuildDoc interprets the groups into text,
            // formatting and visual objects before it hands the document on.
            RtfDocument objDocument = new RtfDocument { RootGroup = p_objRootGroup };
            foreach (IRtfInterpreterListener objListener in p_arListeners ?? new IRtfInterpreterListener[0])
                objListener?.DocumentBuilt(objDocument);
            return objDocument;
        }
    }
}

namespace Itenso.Rtf.Parser
{
    using Itenso.Rtf.Support;

    public class RtfParser
    {
        private readonly List<IRtfParserListener> m_lstListeners;

        public RtfParser(IRtfParserListener[] p_arListeners)
        {
            m_lstListeners = new List<IRtfParserListener>(p_arListeners ?? new IRtfParserListener[0]);
        }

        /// <summary>When set, text after the closing brace of the root group is ignored; otherwise it is an error.</summary>
        public bool IgnoreContentAfterRootGroup { get; set; }

        public void AddParserListener(IRtfParserListener p_objListener)
        {
            m_lstListeners.Add(p_objListener);
        }

        public void Parse(RtfSource p_objSource)
        {
            string strRtf = p_objSource.Text;
            int iPos = 0;
            while (iPos < strRtf.Length && char.IsWhiteSpace(strRtf[iPos]))
                iPos++;
            if (iPos >= strRtf.Length || strRtf[iPos] != '{')
                throw new FormatException("RTF must begin with its root group");
            m_lstListeners.ForEach(objListener => objListener.ParseBegin());
            StringBuilder objText = new StringBuilder();
            int iDepth = 0;
            for (; iPos < strRtf.Length; iPos++)
            {
                char chCurrent = strRtf[iPos];
                // Control words and escaped characters stay inside the text runs here; Itenso's
                // parser reports control words to its listeners as tags through events of their
                // own.
                if (chCurrent == '\\' && iPos + 1 < strRtf.Length)
                {
                    objText.Append(chCurrent).Append(strRtf[++iPos]);
                    continue;
                }
                if (chCurrent != '{' && chCurrent != '}')
                {
                    objText.Append(chCurrent);
                    continue;
                }
                if (objText.Length > 0)
                {
                    string strText = objText.ToString();
                    m_lstListeners.ForEach(objListener => objListener.TextFound(strText));
                    objText.Clear();
                }
                if (chCurrent == '{')
                {
                    iDepth++;
                    m_lstListeners.ForEach(objListener => objListener.GroupBegin());
                    continue;
                }
                iDepth--;
                m_lstListeners.ForEach(objListener => objListener.GroupEnd());
                if (iDepth == 0)
                {
                    if (!IgnoreContentAfterRootGroup && strRtf.Substring(iPos + 1).Trim('\0', ' ', '\r', '\n', '\t').Length > 0)
                        throw new FormatException("Content after the root group");
                    break;
                }
            }
            if (iDepth != 0)
                throw new FormatException("Unclosed group at the end of the RTF");
            m_lstListeners.ForEach(objListener => objListener.ParseEnd());
        }
    }

    /// <summary>Builds the group tree of the parsed RTF.</summary>
    public class RtfParserListenerStructureBuilder : IRtfParserListener
    {
        private readonly Stack<RtfGroup> m_stkOpen = new Stack<RtfGroup>();

        public IRtfGroup StructureRoot { get; private set; }

        public void ParseBegin()
        {
            m_stkOpen.Clear();
            StructureRoot = null;
        }

        public void GroupBegin()
        {
            RtfGroup objGroup = new RtfGroup();
            if (m_stkOpen.Count > 0)
                m_stkOpen.Peek().Contents.Add(objGroup);
            else
                StructureRoot = objGroup;
            m_stkOpen.Push(objGroup);
        }

        public void TextFound(string p_strText)
        {
            m_stkOpen.Peek().Contents.Add(p_strText);
        }

        public void GroupEnd()
        {
            m_stkOpen.Pop();
        }

        public void ParseEnd()
        {
        }
    }

    /// <summary>Writes each parser event as a line of a log file.</summary>
    public class RtfParserListenerFileLogger : IRtfParserListener
    {
        private readonly string m_strFileName;
        private StreamWriter m_objWriter;

        public RtfParserListenerFileLogger(string p_strFileName)
        {
            m_strFileName = p_strFileName;
        }

        public void ParseBegin()
        {
            m_objWriter = new StreamWriter(m_strFileName, false);
            m_objWriter.WriteLine("ParseBegin");
        }

        public void GroupBegin() => m_objWriter.WriteLine("GroupBegin");
        public void TextFound(string p_strText) => m_objWriter.WriteLine("Text: " + p_strText);
        public void GroupEnd() => m_objWriter.WriteLine("GroupEnd");

        public void ParseEnd()
        {
            m_objWriter.WriteLine("ParseEnd");
            m_objWriter.Dispose();
        }
    }
}

namespace Itenso.Rtf.Interpreter
{
    /// <summary>The interpreter's log listener: the library only declares one and never makes it.</summary>
    public abstract class RtfInterpreterListenerFileLogger : IRtfInterpreterListener
    {
        public abstract void DocumentBuilt(IRtfDocument p_objDocument);
    }
}

namespace Itenso.Rtf.Converter.Image
{
    public interface IRtfVisualImageAdapter
    {
        string ResolveFileName(int p_iIndex, string p_strExtension);
    }

    /// <summary>Names image files by a pattern of their index ({0}) and extension ({1}).</summary>
    public class RtfVisualImageAdapter : IRtfVisualImageAdapter
    {
        private readonly string m_strPattern;

        /// <summary>
        /// The image format is ignored in this stub; in Itenso it sets the format that the
        /// converted pictures are saved in.
        /// </summary>
        public RtfVisualImageAdapter(string p_strFileNamePattern, ImageFormat p_objFormat)
        {
            m_strPattern = p_strFileNamePattern;
        }

        public string ResolveFileName(int p_iIndex, string p_strExtension) => string.Format(m_strPattern, p_iIndex, p_strExtension);
    }

    public interface IRtfConvertedImageInfo
    {
        string FileName { get; }
    }

    internal class RtfConvertedImageInfo : IRtfConvertedImageInfo
    {
        public string FileName { get; internal set; }
    }

    public class RtfImageConvertSettings
    {
        public RtfImageConvertSettings(IRtfVisualImageAdapter p_objAdapter)
        {
            ImageAdapter = p_objAdapter;
        }

        internal IRtfVisualImageAdapter ImageAdapter { get; private set; }
        public string ImagesPath { get; set; }
        public Color? BackgroundColor { get; set; }
        public float ScaleExtension { get; set; }
    }

    /// <summary>Writes each PNG or JPEG picture (\pict group) of a built document to a file.</summary>
    public class RtfImageConverter : IRtfInterpreterListener
    {
        private readonly RtfImageConvertSettings m_objSettings;

        public RtfImageConverter(RtfImageConvertSettings p_objSettings)
        {
            m_objSettings = p_objSettings;
        }

        public List<IRtfConvertedImageInfo> ConvertedImages { get; } = new List<IRtfConvertedImageInfo>();

        public void DocumentBuilt(IRtfDocument p_objDocument)
        {
            Convert(p_objDocument.RootGroup);
        }

        private void Convert(IRtfGroup p_objGroup)
        {
            string strText = string.Concat(p_objGroup.Contents.OfType<string>());
            string strExtension = strText.Contains("\\pngblip") ? ".png" : strText.Contains("\\jpegblip") ? ".jpg" : null;
            // Only PNG and JPEG pictures are written, as their raw bytes, and the settings'
            // background colour and scale go unused; Itenso also renders other picture kinds and
            // applies these settings.
            if (strText.TrimStart().StartsWith("\\pict", StringComparison.Ordinal) && strExtension != null)
            {
                string strHex = Regex.Replace(Regex.Replace(strText, @"\\[a-z]+-?\d*\s?", string.Empty), "[^0-9A-Fa-f]", string.Empty);
                byte[] arImage = Enumerable.Range(0, strHex.Length / 2).Select(iByte => System.Convert.ToByte(strHex.Substring(iByte * 2, 2), 16)).ToArray();
                string strFileName = Path.Combine(m_objSettings.ImagesPath ?? string.Empty, m_objSettings.ImageAdapter.ResolveFileName(ConvertedImages.Count, strExtension));
                File.WriteAllBytes(strFileName, arImage);
                ConvertedImages.Add(new RtfConvertedImageInfo { FileName = strFileName });
            }
            foreach (IRtfGroup objChild in p_objGroup.Contents.OfType<IRtfGroup>())
                Convert(objChild);
        }
    }
}

namespace Itenso.Rtf.Converter.Html
{
    /// <summary>None gives the converted content alone; Body wraps it in a page.</summary>
    public enum RtfHtmlConvertScope
    {
        None,
        Body
    }

    public class RtfHtmlConvertSettings
    {
        /// <summary>
        /// The image adapter is ignored here, unlike Itenso, which uses it to name and reference
        /// the pictures in the HTML.
        /// </summary>
        public RtfHtmlConvertSettings(IRtfVisualImageAdapter p_objAdapter)
        {
        }

        public string CharacterSet { get; set; } = "UTF-8";
        public string Title { get; set; }
        public string ImagesPath { get; set; }
        public bool IsShowHiddenText { get; set; }
        public bool UseNonBreakingSpaces { get; set; }
        public RtfHtmlConvertScope ConvertScope { get; set; } = RtfHtmlConvertScope.Body;
        public List<string> StyleSheetLinks { get; } = new List<string>();
        public bool ConvertVisualHyperlinks { get; set; }
        public string VisualHyperlinkPattern { get; set; }
        public string SpecialCharsRepresentation { get; set; }
    }

    /// <summary>
    /// Converts a document to HTML through RtfPipe. The settings that RtfPipe leaves open are applied
    /// around its output: the page frame by ConvertScope, with the character set, title and style sheets.
    /// </summary>
    public class RtfHtmlConverter
    {
        private readonly IRtfDocument m_objDocument;
        private readonly RtfHtmlConvertSettings m_objSettings;

        public RtfHtmlConverter(IRtfDocument p_objDocument, RtfHtmlConvertSettings p_objSettings)
        {
            m_objDocument = p_objDocument;
            m_objSettings = p_objSettings;
        }

        public string Convert()
        {
            // RtfPipe runs with its default settings, so the hidden-text, non-breaking-space,
            // images-path, visual-hyperlink and special-character settings have no effect here,
            // unlike in Itenso.
            string strContent = RtfPipe.Rtf.ToHtml(m_objDocument.RootGroup.RtfText, new RtfPipe.RtfHtmlSettings());
            if (m_objSettings.ConvertScope == RtfHtmlConvertScope.None)
                return strContent;
            StringBuilder objHtml = new StringBuilder("<html><head>");
            if (!string.IsNullOrEmpty(m_objSettings.CharacterSet))
                objHtml.Append("<meta http-equiv=\"content-type\" content=\"text/html; charset=").Append(m_objSettings.CharacterSet).Append("\">");
            if (!string.IsNullOrEmpty(m_objSettings.Title))
                objHtml.Append("<title>").Append(System.Net.WebUtility.HtmlEncode(m_objSettings.Title)).Append("</title>");
            foreach (string strStyleSheet in m_objSettings.StyleSheetLinks)
                objHtml.Append("<link rel=\"stylesheet\" type=\"text/css\" href=\"").Append(strStyleSheet).Append("\">");
            return objHtml.Append("</head><body>").Append(strContent).Append("</body></html>").ToString();
        }
    }
}
