/*
 * Converts between managed values and raw native forms: ANSI strings held at native addresses, and
 * DateTime values split into the two 32-bit halves of a FILETIME.
 */
using System;
using System.Runtime.InteropServices;
using System.Runtime.InteropServices.ComTypes;

namespace Utils
{
    public static class Interop
    {
        public static string ExtractString(IntPtr ptr)
        {
            return Marshal.PtrToStringAnsi(ptr);
        }

        public static IntPtr PackString(string str)
        {
            // Allocates unmanaged memory with StringToHGlobalAnsi and returns its address, which in a
            // 64-bit process may lie beyond 32 bits; the caller owns freeing it.
            return Marshal.StringToHGlobalAnsi(str);
        }

        public static System.Runtime.InteropServices.ComTypes.FILETIME ToFILETIME(this DateTime date)
        {
            System.Runtime.InteropServices.ComTypes.FILETIME result;
            long fileTimeValue = date.ToFileTime();
            // The low 32 bits go to dwLowDateTime and the upper 32 bits to dwHighDateTime.
            result.dwLowDateTime = (int)(fileTimeValue & 0xFFFFFFFF);
            result.dwHighDateTime = (int)(fileTimeValue >> 32);
            return result;
        }

        public static DateTime ToDateTime(this System.Runtime.InteropServices.ComTypes.FILETIME fileTime)
        {
            // The low half is cast to uint first, so a value with its top bit set, such as
            // 0x80000000, adds 2147483648 rather than a negative number.
            long fileTimeValue = (((long)fileTime.dwHighDateTime) << 32) + (uint)fileTime.dwLowDateTime;
            return DateTime.FromFileTime(fileTimeValue);
        }
    }
}
