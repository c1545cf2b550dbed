using System;

namespace TORTEZA.MailExaminerCommon
{
    /// <summary>
    /// Hash algorithms the fingerprint methods offer.
    /// </summary>
    public enum enum_hash
    {
        MD5,
        SHA1,
        SHA256
    }

    /// <summary>
    /// Which attachment data a reader loads: none (ExcludeAll), all but the extensions listed in
    /// ExtToExclude (ExcludeSpecific), or everything.
    /// </summary>
    public class AttachFilterOptions
    {
        public bool ExcludeAll { get; set; }
        public bool ExcludeSpecific { get; set; }
        public string ExtToExclude { get; set; } = string.Empty;
    }

    /// <summary>
    /// The report a caller's IReport implementation builds; it carries what that implementation needs.
    /// </summary>
    public class ReportDetails
    {
    }

    /// <summary>
    /// Licence checks of the third-party components.
    /// </summary>
    public class FileProtection
    {
        /// <summary>
        /// Applies the Aspose licence file; true only when the licence is accepted.
        /// </summary>
        public bool IsValidAsposeLicense(string p_strLicensePath)
        {
            try
            {
                new Aspose.Email.License().SetLicense(p_strLicensePath);
                return true;
            }
            catch (Exception)
            {
                return false;
            }
        }
    }
}
