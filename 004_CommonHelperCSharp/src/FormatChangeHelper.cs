using System;
using System.Runtime.InteropServices;
using System.Text;

namespace CommonHelperCSharp
{
    /// <summary>
    /// Change string, int, double, IntPtr and save error.
    /// </summary>
    public class FormatChangeHelper
    {
        ////////////////////////////////////////////////////////////////////////////////////////////////////////////
        /// <summary>
        /// Change IntPtr to string of unManaged directory.
        /// </summary>
        /// <param name="_pointer"></param>
        /// <returns>result string.</returns>
        public static string IntPtr2String(IntPtr _pointer)
        {
            // The text is read as ANSI up to the first null byte, not as UTF-8.
            return Marshal.PtrToStringAnsi(_pointer);
        }

        public static void StringToUtf8(string pszObjectList, out IntPtr ppszObjectList, out int size)
        {
            // A null input throws here before any memory is allocated.
            byte[] cs_arrByte = System.Text.Encoding.UTF8.GetBytes(pszObjectList);
            size = cs_arrByte.Length;
            
            // The buffer has no terminating null byte, so size must travel with the pointer, and
            // the caller owns it and must free it with Marshal.FreeHGlobal.
            ppszObjectList = Marshal.AllocHGlobal(size);
            Marshal.Copy(cs_arrByte, 0, ppszObjectList, cs_arrByte.Length);
        }
    }
}
