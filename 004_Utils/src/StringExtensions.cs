/*
 * Adds or strips a prefix or suffix of a string: present = true makes sure it is there once,
 * present = false removes it. The separator forms use the local directory separator or the web '/'.
 */
using System;
using System.IO;

namespace Utils
{
    public static class StringExtensions
    {
        public static string MakeEndWith(this string s, string suffix, bool present = true)
        {
            s = s ?? string.Empty;
            if (present)
                return s.EndsWith(suffix, StringComparison.Ordinal) ? s : s + suffix;
            while (suffix.Length > 0 && s.EndsWith(suffix, StringComparison.Ordinal))
                s = s.Substring(0, s.Length - suffix.Length);
            return s;
        }

        public static string MakeStartWith(this string s, string prefix, bool present = true)
        {
            s = s ?? string.Empty;
            if (present)
                return s.StartsWith(prefix, StringComparison.Ordinal) ? s : prefix + s;
            while (prefix.Length > 0 && s.StartsWith(prefix, StringComparison.Ordinal))
                s = s.Substring(prefix.Length);
            return s;
        }

        public static string MakeEndWithSeparator(this string s, bool present = true)
        {
            return s.MakeEndWith(Path.DirectorySeparatorChar.ToString(), present);
        }

        public static string MakeStartWithSeparator(this string s, bool present = true)
        {
            return s.MakeStartWith(Path.DirectorySeparatorChar.ToString(), present);
        }

        public static string MakeEndWithWebSeparator(this string s, bool present = true)
        {
            return s.MakeEndWith("/", present);
        }

        public static string MakeStartWithWebSeparator(this string s, bool present = true)
        {
            return s.MakeStartWith("/", present);
        }

        /// <summary>
        /// Ordinal and case-sensitive; null and "" count as equal.
        /// </summary>
        public static bool EqualStrings(this string a, string b)
        {
            return string.Equals(a ?? string.Empty, b ?? string.Empty, StringComparison.Ordinal);
        }
    }
}
