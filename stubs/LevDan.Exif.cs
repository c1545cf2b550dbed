// Stand-in for the LevDan.Exif reader (not to be had here): reads the EXIF tags of a JPEG or TIFF
// by handing on to MetadataExtractor.
using System.Collections;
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

    public class ExifTagCollection : IEnumerable<ExifTag>
    {
        private readonly List<ExifTag> m_lstTags;

        public ExifTagCollection(string p_strPath)
        {
            m_lstTags = ImageMetadataReader.ReadMetadata(p_strPath).OfType<ExifDirectoryBase>()
                .SelectMany(d => d.Tags)
                .Select(t => new ExifTag(Regex.Replace(t.Name, "[^A-Za-z0-9]", string.Empty), t.Description))
                .ToList();
        }

        public IEnumerator<ExifTag> GetEnumerator() => m_lstTags.GetEnumerator();
        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
    }
}
