// Stand-in for the LevDan.Exif reader (not to be had here): reads the EXIF tags of a JPEG by
// handing on to MetadataExtractor.
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using MetadataExtractor;
using MetadataExtractor.Formats.Exif;

namespace LevDan.Exif
{
    public class ExifTag
    {
        internal ExifTag(string p_strFieldName, string p_strValue)
        {
            FieldName = p_strFieldName;
            Value = p_strValue;
        }

        /// <summary>The tag's EXIF name without spaces or punctuation, e.g. DateTimeOriginal.</summary>
        public string FieldName { get; private set; }
        public string Value { get; private set; }

        public override string ToString() => FieldName + ": " + Value;
    }

    public class ExifTagCollection
    {
        private readonly List<ExifTag> m_lstTags;

        public ExifTagCollection(string p_strPath)
        {
            m_lstTags = ImageMetadataReader.ReadMetadata(p_strPath).OfType<ExifDirectoryBase>()
                .SelectMany(objDirectory => objDirectory.Tags)
                .Select(objTag => new ExifTag(Regex.Replace(objTag.Name, "[^A-Za-z0-9]", string.Empty), objTag.Description))
                .ToList();
        }

        public List<ExifTag>.Enumerator GetEnumerator() => m_lstTags.GetEnumerator();
    }
}
