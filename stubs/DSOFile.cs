// Stand-in for the DSOFile COM library (no COM here): reads the summary, document summary and
// custom property sets of an OLE compound file through OpenMcdf. A file that is not a compound
// file has none of these properties.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using OpenMcdf;

namespace DSOFile
{
    public enum dsoFileOpenOptions
    {
        dsoOptionUseMBCStringsForNewSets
    }

    /// <summary>Unknown marks a property whose value could not be read; the others name its kind.</summary>
    public enum dsoFilePropertyType
    {
        dsoPropertyTypeUnknown,
        dsoPropertyTypeString,
        dsoPropertyTypeLong,
        dsoPropertyTypeDouble,
        dsoPropertyTypeBool,
        dsoPropertyTypeDate
    }

    public class CustomProperty
    {
        public string Name { get; internal set; }
        public dsoFilePropertyType Type { get; internal set; }
        public object Value { get; internal set; }
    }

    /// <summary>The summary and document summary properties, by their property ids.</summary>
    public class SummaryProperties
    {
        private readonly Dictionary<int, object> m_dictSummary;
        private readonly Dictionary<int, object> m_dictDocument;

        internal SummaryProperties(Dictionary<int, object> p_dictSummary, Dictionary<int, object> p_dictDocument)
        {
            m_dictSummary = p_dictSummary;
            m_dictDocument = p_dictDocument;
        }

        private static string Text(Dictionary<int, object> p_dict, int p_iId) => p_dict.TryGetValue(p_iId, out object objValue) ? Convert.ToString(objValue) : null;
        private static int Number(Dictionary<int, object> p_dict, int p_iId) => p_dict.TryGetValue(p_iId, out object objValue) && !(objValue is string) && !(objValue is DateTime) ? Convert.ToInt32(objValue) : 0;

        /// <summary>
        /// These properties are read-only here, whereas DSOFile lets Title, Author and the other
        /// summary properties be set and written back to the file.
        /// </summary>
        public string Title => Text(m_dictSummary, 2);
        public string Subject => Text(m_dictSummary, 3);
        public string Author => Text(m_dictSummary, 4);
        public string Keywords => Text(m_dictSummary, 5);
        public string Comments => Text(m_dictSummary, 6);
        public string LastSavedBy => Text(m_dictSummary, 8);
        public string RevisionNumber => Text(m_dictSummary, 9);
        /// <summary>Total editing time in minutes.</summary>
        public int TotalEditTime => m_dictSummary.TryGetValue(10, out object objValue) && objValue is long lTicks ? (int)(lTicks / TimeSpan.TicksPerMinute) : 0;
        public int PageCount => Number(m_dictSummary, 14);
        public int WordCount => Number(m_dictSummary, 15);
        public int CharacterCount => Number(m_dictSummary, 16);
        public string ApplicationName => Text(m_dictSummary, 18);

        public string Category => Text(m_dictDocument, 2);
        public string PresentationFormat => Text(m_dictDocument, 3);
        public int ByteCount => Number(m_dictDocument, 4);
        public int LineCount => Number(m_dictDocument, 5);
        public int ParagraphCount => Number(m_dictDocument, 6);
        public int SlideCount => Number(m_dictDocument, 7);
        public int NoteCount => Number(m_dictDocument, 8);
        public int HiddenSlideCount => Number(m_dictDocument, 9);
        public int MultimediaClipCount => Number(m_dictDocument, 10);
        public string Manager => Text(m_dictDocument, 14);
        public string Company => Text(m_dictDocument, 15);
        public int CharacterCountWithSpaces => Number(m_dictDocument, 17);
        public bool SharedDocument => m_dictDocument.TryGetValue(19, out object objValue) && objValue is bool bShared && bShared;
        /// <summary>The version of the application that wrote the file, as "major.minor".</summary>
        public string Version => m_dictDocument.TryGetValue(23, out object objValue) && objValue is int iVersion ? (iVersion >> 16) + "." + (iVersion & 0xFFFF).ToString("0000") : null;
    }

    public class OleDocumentPropertiesClass
    {
        private static readonly Guid s_guidUserDefined = new Guid("D5CDD505-2E9C-101B-9397-08002B2CF9AE");

        public SummaryProperties SummaryProperties { get; private set; }
        public List<CustomProperty> CustomProperties { get; private set; }

        public void Open(string p_strPath, bool p_bReadOnly, dsoFileOpenOptions p_eOptions)
        {
            if (!File.Exists(p_strPath))
                throw new FileNotFoundException("File not found", p_strPath);
            List<Dictionary<int, object>> lstSummary = new List<Dictionary<int, object>>();
            List<Dictionary<int, object>> lstDocument = new List<Dictionary<int, object>>();
            Dictionary<int, object> dictUser = new Dictionary<int, object>();
            Dictionary<int, string> dictNames = new Dictionary<int, string>();
            try
            {
                // Always opened for reading, with the read-only flag and the options ignored;
                // together with the empty Close this means no change is ever saved, whereas
                // DSOFile writes changes back when Close is called with true.
                using (RootStorage objRoot = RootStorage.OpenRead(p_strPath, StorageModeFlags.None))
                {
                    lstSummary = ReadSections(objRoot, "\u0005SummaryInformation", null, null);
                    lstDocument = ReadSections(objRoot, "\u0005DocumentSummaryInformation", dictUser, dictNames);
                }
            }
            catch (FileFormatException)
            {
                // Not a compound file: it carries no property sets.
            }
            SummaryProperties = new SummaryProperties(lstSummary.FirstOrDefault() ?? new Dictionary<int, object>(), lstDocument.FirstOrDefault() ?? new Dictionary<int, object>());
            // A plain list of read-only items here, whereas DSOFile gives a CustomProperties
            // collection that can add and remove properties and set their values.
            CustomProperties = dictUser.Where(objPair => dictNames.ContainsKey(objPair.Key)).Select(objPair => new CustomProperty { Name = dictNames[objPair.Key], Value = objPair.Value, Type = TypeOf(objPair.Value) }).ToList();
        }

        public void Close(bool p_bSaveBeforeClose)
        {
        }

        private static dsoFilePropertyType TypeOf(object p_objValue)
        {
            if (p_objValue is string) return dsoFilePropertyType.dsoPropertyTypeString;
            if (p_objValue is int) return dsoFilePropertyType.dsoPropertyTypeLong;
            if (p_objValue is double) return dsoFilePropertyType.dsoPropertyTypeDouble;
            if (p_objValue is bool) return dsoFilePropertyType.dsoPropertyTypeBool;
            if (p_objValue is DateTime) return dsoFilePropertyType.dsoPropertyTypeDate;
            // A 64-bit value from case 64 of ReadValue, the FILETIME type, stays a long and falls
            // through to Unknown here, whereas DSOFile reports such custom properties as
            // dsoPropertyTypeDate with a date value.
            return dsoFilePropertyType.dsoPropertyTypeUnknown;
        }

        /// <summary>
        /// Reads the sections of one property set stream: the first one by id, and the user-defined
        /// one, when asked for, into p_dictUser with its names from the dictionary property (id 0).
        /// </summary>
        private static List<Dictionary<int, object>> ReadSections(RootStorage p_objRoot, string p_strStream, Dictionary<int, object> p_dictUser, Dictionary<int, string> p_dictNames)
        {
            List<Dictionary<int, object>> lstSections = new List<Dictionary<int, object>>();
            CfbStream objStream;
            if (!p_objRoot.TryOpenStream(p_strStream, out objStream))
                return lstSections;
            byte[] arData;
            using (objStream)
            using (MemoryStream objCopy = new MemoryStream())
            {
                objStream.CopyTo(objCopy);
                arData = objCopy.ToArray();
            }
            int iSets = BitConverter.ToInt32(arData, 24);
            for (int iSet = 0; iSet < iSets; iSet++)
            {
                Guid guidFormat = new Guid(arData.Skip(28 + iSet * 20).Take(16).ToArray());
                int iSection = BitConverter.ToInt32(arData, 44 + iSet * 20);
                bool bUser = guidFormat == s_guidUserDefined;
                Dictionary<int, object> dictValues = bUser && p_dictUser != null ? p_dictUser : new Dictionary<int, object>();
                int iCount = BitConverter.ToInt32(arData, iSection + 4);
                int iCodePage = 1252;
                for (int i = 0; i < iCount; i++)
                {
                    int iId = BitConverter.ToInt32(arData, iSection + 8 + i * 8);
                    int iOffset = iSection + BitConverter.ToInt32(arData, iSection + 12 + i * 8);
                    if (iId == 1)
                        iCodePage = (ushort)BitConverter.ToInt16(arData, iOffset + 4);
                }
                Encoding objEncoding = iCodePage == 1200 ? Encoding.Unicode : Encoding.GetEncoding(iCodePage);
                for (int i = 0; i < iCount; i++)
                {
                    int iId = BitConverter.ToInt32(arData, iSection + 8 + i * 8);
                    int iOffset = iSection + BitConverter.ToInt32(arData, iSection + 12 + i * 8);
                    if (iId == 0 && bUser && p_dictNames != null)
                        ReadNames(arData, iOffset, objEncoding, iCodePage == 1200, p_dictNames);
                    else if (iId > 1)
                        dictValues[iId] = ReadValue(arData, iOffset, objEncoding);
                }
                if (!bUser)
                    lstSections.Add(dictValues);
            }
            return lstSections;
        }

        private static void ReadNames(byte[] p_arData, int p_iOffset, Encoding p_objEncoding, bool p_bUnicode, Dictionary<int, string> p_dictNames)
        {
            int iEntries = BitConverter.ToInt32(p_arData, p_iOffset);
            int iPos = p_iOffset + 4;
            for (int i = 0; i < iEntries; i++)
            {
                int iId = BitConverter.ToInt32(p_arData, iPos);
                int iLength = BitConverter.ToInt32(p_arData, iPos + 4) * (p_bUnicode ? 2 : 1);
                p_dictNames[iId] = p_objEncoding.GetString(p_arData, iPos + 8, iLength).TrimEnd('\0');
                iPos += 8 + iLength;
                if (p_bUnicode)
                    iPos = (iPos + 3) & ~3;
            }
        }

        private static object ReadValue(byte[] p_arData, int p_iOffset, Encoding p_objEncoding)
        {
            int iValue = p_iOffset + 4;
            switch (BitConverter.ToUInt16(p_arData, p_iOffset))
            {
                case 2: return (int)BitConverter.ToInt16(p_arData, iValue);
                case 3: return BitConverter.ToInt32(p_arData, iValue);
                case 5: return BitConverter.ToDouble(p_arData, iValue);
                case 11: return BitConverter.ToInt16(p_arData, iValue) != 0;
                case 30: return p_objEncoding.GetString(p_arData, iValue + 4, BitConverter.ToInt32(p_arData, iValue)).TrimEnd('\0');
                case 31: return Encoding.Unicode.GetString(p_arData, iValue + 4, BitConverter.ToInt32(p_arData, iValue) * 2).TrimEnd('\0');
                case 64: return BitConverter.ToInt64(p_arData, iValue);
                default: return null;
            }
        }
    }
}
