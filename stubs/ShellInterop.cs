// Stand-in for the Windows shell's SHGetFileInfo (no Windows shell here): it fills TypeName the
// way the shell names a type it has no program for: "PNG File", or "File" without an extension.
using System;
using System.IO;
using System.Runtime.InteropServices;

namespace ShellInterop
{
    public static class ShellFileInfoNative
    {
        [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode)]
        public struct ShellFileInfo
        {
            [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 80)]
            public string TypeName;
        }

        public static IntPtr SHGetFileInfo(string p_strPath, uint p_uAttributes, ref ShellFileInfo p_objInfo, uint p_uSize, uint p_uFlags)
        {
            string strExtension = Path.GetExtension(p_strPath);
            p_objInfo.TypeName = string.IsNullOrEmpty(strExtension) ? "File" : strExtension.TrimStart('.').ToUpperInvariant() + " File";
            return new IntPtr(1);
        }
    }
}
