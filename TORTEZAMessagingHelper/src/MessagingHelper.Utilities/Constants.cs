/*
 * Holds string constants for the MSG writer: one header name, two charset names, two file
 * extensions and a fallback file name.
 */
namespace MessagingHelper.Utilities
{
    /// <summary>
    /// Names and defaults the MSG writer uses.
    /// </summary>
    public static class Constants
    {
        public const string X_ORIGINAL_MESSAGE_ID = "X-Original-Message-ID";
        /// <summary>
        /// Has no part number, so it names the ISO-8859 charset family rather than one charset.
        /// </summary>
        public const string ISO_8859 = "iso-8859";
        public const string ANSI = "windows-1252";
        public const string EXTN_DAT = ".dat";
        public const string EXTN_MSG = ".msg";
        public const string GEN_DEFAULT_FILENAME = "attachment";
    }
}
