// Stand-in for the product's hidden string table. The real table is not part of this code and is
// not decoded here: each id is given back as its own decimal number, so every call site runs and
// nothing the table hides is revealed (see README).
using System.Globalization;

namespace StringResources
{
    public static class StringTable
    {
        public static string zoHUa5g7M7(int p_iId)
        {
            return p_iId.ToString(CultureInfo.InvariantCulture);
        }
    }
}
