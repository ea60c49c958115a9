/*
 * Prompts the user for a user name and password through the Windows credential dialog and returns
 * them as a NetworkCredential. GetCredentialsFromUser chooses the native path from the operating
 * system major version. On version 6 or later, CredUIPromptForWindowsCredentials fills an opaque
 * buffer, and CredUnPackAuthenticationBuffer then splits that buffer into user, domain and
 * password. Earlier systems call CredUIPromptForCredentialsW, which writes straight into string
 * builders. Both paths return null for an empty user name and throw UserCanceledException when the
 * dialog does not succeed, and the remember-me flag travels by reference so the caller learns
 * whether the save box was ticked.
 */
using System;
using System.Net;
using System.Runtime.InteropServices;
using System.Diagnostics;
using System.Diagnostics.Contracts;
using System.Text;

namespace Utils
{
    /// <summary>
    /// Every member is static, and each prompt builds its own CREDUI_INFO, so calls share no state.
    /// </summary>
    public static class Credential
    {
        /// <summary>
        /// Releases the buffer that CredUIPromptForWindowsCredentials allocates for the packed
        /// credentials.
        /// </summary>
        [DllImport("ole32.dll")]
        private static extern void CoTaskMemFree(IntPtr ptr);

        /// <summary>
        /// The three ref counts go in as the buffer capacities in characters and are updated by the
        /// call; extractString later uses them to trim each builder.
        /// </summary>
        [DllImport("credui.dll", CharSet = CharSet.Auto)]
        private static extern bool CredUnPackAuthenticationBuffer(int dwFlags, IntPtr pAuthBuffer, uint cbAuthBuffer,
            StringBuilder pszUserName, ref int pcchMaxUserName,
            StringBuilder pszDomainName, ref int pcchMaxDomainName,
            StringBuilder pszPassword, ref int pcchMaxPassword);

        /// <summary>
        /// A return of 0 means the user confirmed; the packed result and its size come back through
        /// the two out parameters.
        /// </summary>
        [DllImport("credui.dll", CharSet = CharSet.Auto)]
        private extern static int CredUIPromptForWindowsCredentials(
            ref CREDUI_INFO credUIInfo,
            int authError,
            ref uint authPackage,
            IntPtr InAuthBuffer,
            uint InAuthBufferSize,
            out IntPtr refOutAuthBuffer,
            out uint refOutAuthBufferSize,
            ref bool fSave,
            Vista_FLAGS flags
        );

        /// <summary>
        /// Bound by name to the Unicode export; it fills the two StringBuilders up to the maximum
        /// lengths passed alongside them.
        /// </summary>
        [DllImport("credui", EntryPoint = "CredUIPromptForCredentialsW", CharSet = CharSet.Unicode)]
        private extern static ReturnCodes PromptForCredentials(
            ref CREDUI_INFO credUIInfo,
            string targetName,
            IntPtr reserved1,
            int iError,
            StringBuilder userName,
            int maxUserName,
            StringBuilder password,
            int maxPassword,
            ref bool iSave,
            XP_FLAGS flags);
        /// <summary>
        /// True on operating system major version 6 and above, which selects the newer dialog in
        /// GetCredentialsFromUser.
        /// </summary>
        private static bool isVistaOrHigher
        {
            get { return System.Environment.OSVersion.Version.Major >= 6; }
        }

        /// <summary>
        /// Newer-system path. It shows the dialog, unpacks the returned buffer into user, domain
        /// and password, and builds a credential that includes the domain.
        /// </summary>
        private static NetworkCredential GetCredentialsVistaAndUp(string serverName, IntPtr? parentWindow, bool showRememberMe, ref bool checkRememberMe)
        {
            var credui = new CREDUI_INFO();
            // With no parent given, hwndParent stays zero and the dialog has no owner window.
            if (parentWindow != null)
                credui.hwndParent = parentWindow.Value;
            credui.pszCaptionText = serverName;
            credui.pszMessageText = "";
            // cbSize is filled last; Marshal.SizeOf measures the unmanaged sequential layout that
            // the API expects in this field.
            credui.cbSize = Marshal.SizeOf(credui);
            // Package 0 with no input buffer and size 0 opens an empty dialog, not one prefilled
            // with earlier credentials.
            uint authPackage = 0;
            IntPtr outCredBuffer;
            uint outCredSize;
            // CREDUIWIN_GENERIC asks for a plain user name and password; the save check box is
            // added only on request.
            Vista_FLAGS flags = Vista_FLAGS.CREDUIWIN_GENERIC;
            if (showRememberMe)
                flags = flags | Vista_FLAGS.CREDUIWIN_SHOW_SAVE_CHECK_BOX;
            var result = CredUIPromptForWindowsCredentials(ref credui,
                                                           0,
                                                           ref authPackage,
                                                           IntPtr.Zero,
                                                           0,
                                                           out outCredBuffer,
                                                           out outCredSize,
                                                           ref checkRememberMe,
                                                           flags);



            // Each builder holds 256 characters, and each max count starts at the same 256 so the
            // unpack call knows the capacity.
            var username = new StringBuilder(256);
            var password = new StringBuilder(256);
            var domain = new StringBuilder(256);
            int maxUserName = 256;
            int maxDomain = 256;
            int maxPassword = 256;
            // Any nonzero result, cancel or error alike, ends in UserCanceledException below.
            if (result == 0)
            {
                // On success, the three counts hold the lengths the call reported for each field.
                if (CredUnPackAuthenticationBuffer(0, outCredBuffer, outCredSize, username, ref maxUserName, domain, ref maxDomain, password, ref maxPassword))
                {
                    //clear the memory allocated by CredUIPromptForWindowsCredentials 
                    CoTaskMemFree(outCredBuffer);

                    string usernameString = extractString(username, maxUserName);
                    string passwordString = extractString(password, maxPassword);
                    string domainString = extractString(domain, maxDomain);

                    // An empty user name counts as no credentials rather than an error, so callers
                    // must handle a null result.
                    if (string.IsNullOrEmpty(usernameString))
                        return null;

                    return new NetworkCredential(usernameString, passwordString, domainString);
                }
                else
                {
                    Log.Trace("Unable to extract credentials");
                    return null;
                }

            }
            else
            {
                throw new UserCanceledException();
            }
        }
        /// <summary>
        /// Returns the whole builder when the count exceeds its length or is zero or less.
        /// Otherwise it cuts the text to the count: a builder of length 10 with a count of 6 keeps
        /// the first 6 characters.
        /// </summary>
        static string extractString(StringBuilder builder, int length)
        {
            if (builder.Length < length || length <= 0)
                return builder.ToString();
            else
                return builder.ToString().Substring(0, length);
        }

        /// <summary>
        /// Sequential layout matches the native structure; both strings are marshalled as
        /// wide-character pointers, and hbmBanner is left zero here.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Auto)]
        private struct CREDUI_INFO
        {
            public int cbSize;
            public IntPtr hwndParent;
            [MarshalAs(UnmanagedType.LPWStr)]
            public string pszMessageText;
            [MarshalAs(UnmanagedType.LPWStr)]
            public string pszCaptionText;
            public IntPtr hbmBanner;
        }

        /// <summary>
        /// Only CREDUIWIN_GENERIC and CREDUIWIN_SHOW_SAVE_CHECK_BOX are used by this class.
        /// </summary>
        [Flags]
        private enum Vista_FLAGS
        {
            CREDUIWIN_GENERIC = 0x1,
            CREDUIWIN_SHOW_SAVE_CHECK_BOX = 0x2,
            CREDUIWIN_AUTHPACKAGE_ONLY = 0x10,
            CREDUIWIN_IN_CRED_ONLY = 0x20,
            CREDUIWIN_ENUMERATE_ADMINS = 0x100,
            CREDUIWIN_ENUMERATE_CURRENT_USER = 0x200,
            CREDUIWIN_SECURE_PROMPT = 0x1000,
            CREDUIWIN_PREPROMPTING = 0x2000,
            CREDUIWIN_PACK_32_WOW = 0x10000000,
        }
        /// <summary>
        /// Only GENERIC_CREDENTIALS and SHOW_SAVE_CHECK_BOX are used by this class.
        /// </summary>
        [Flags]
        private enum XP_FLAGS
        {
            INCORRECT_PASSWORD = 0x1,
            DO_NOT_PERSIST = 0x2,
            REQUEST_ADMINISTRATOR = 0x4,
            EXCLUDE_CERTIFICATES = 0x8,
            REQUIRE_CERTIFICATE = 0x10,
            SHOW_SAVE_CHECK_BOX = 0x40,
            ALWAYS_SHOW_UI = 0x80,
            REQUIRE_SMARTCARD = 0x100,
            PASSWORD_ONLY_OK = 0x200,
            VALIDATE_USERNAME = 0x400,
            COMPLETE_USERNAME = 0x800,
            PERSIST = 0x1000,
            SERVER_CREDENTIAL = 0x4000,
            EXPECT_CONFIRMATION = 0x20000,
            GENERIC_CREDENTIALS = 0x40000,
            USERNAME_TARGET_CREDENTIALS = 0x80000,
            KEEP_USERNAME = 0x100000,
        }

        /// <summary>
        /// Result type of the older prompt; GetCredentialsXP only tells NO_ERROR apart from
        /// everything else.
        /// </summary>
        private enum ReturnCodes
        {
            NO_ERROR = 0,
            ERROR_INVALID_PARAMETER = 87,
            ERROR_INSUFFICIENT_BUFFER = 122,
            ERROR_INVALID_FLAGS = 1004,
            ERROR_NOT_FOUND = 1168,
            ERROR_CANCELLED = 1223,
            ERROR_NO_SUCH_LOGON_SESSION = 1312,
            ERROR_INVALID_ACCOUNT_NAME = 1315,
        }

        /// <summary>
        /// Older-system path. The dialog writes straight into the string builders, so no unpacking
        /// or native freeing is needed, and the credential carries only user name and password,
        /// with no domain.
        /// </summary>
        private static NetworkCredential GetCredentialsXP(string serverName, IntPtr? parentWindow, bool showRememberMe, ref bool checkRememberMe)
        {

            var strUserName = new StringBuilder(100);
            var strPassword = new StringBuilder(100);
            var credui = new CREDUI_INFO();
            if (parentWindow != null)
                credui.hwndParent = parentWindow.Value;
            credui.pszCaptionText = serverName;
            credui.pszMessageText = "";
            credui.cbSize = Marshal.SizeOf(credui);

            XP_FLAGS flags = XP_FLAGS.GENERIC_CREDENTIALS;
            if (showRememberMe)
                flags = flags | XP_FLAGS.SHOW_SAVE_CHECK_BOX;
            // The target name is a fixed string, and both text buffers are capped at 100
            // characters.
            ReturnCodes result = PromptForCredentials(ref credui, "123", IntPtr.Zero, 0, strUserName, 100, strPassword, 100, ref checkRememberMe, flags);
            switch (result)
            {
                case ReturnCodes.NO_ERROR:
                    if (string.IsNullOrEmpty(strUserName.ToString()))
                        return null;
                    else
                        return new NetworkCredential(strUserName.ToString(), strPassword.ToString());
                // Every other code, cancel included, is traced and then reported as a cancel.
                default:
                    Log.Trace("CredUI error + " + result.ToString());
                    throw new UserCanceledException();
            }
        }

        /// <summary>
        /// Prompt user for Credentials
        /// </summary>
        /// <param name="serverName">site name or server name</param>
        /// <param name="showRememberMe">whether to show the "Save credentials" check box</param>
        /// <param name="checkRememberMe">determines whether the "Save credentials" check box is initially checked. On return, the parameter indicates whether user has requested to save the credentials.</param>
        /// <param name="parentWindow">parent window pointer</param>
        public static NetworkCredential GetCredentialsFromUser(string serverName, bool showRememberMe, ref bool checkRememberMe, IntPtr? parentWindow = null)
        {
            // Both paths share the same behaviour: null for an empty user name, and an exception
            // for cancel or error.
            if (isVistaOrHigher)
                return GetCredentialsVistaAndUp(serverName, parentWindow, showRememberMe, ref checkRememberMe);
            else
                return GetCredentialsXP(serverName, parentWindow, showRememberMe, ref checkRememberMe);
        }

        /// <summary>
        /// Overload without the save box; when no parent is given, the window returned by
        /// WinAPI.GetForegroundWindow owns the dialog.
        /// </summary>
        public static NetworkCredential GetCredentialsFromUser(string serverName, IntPtr? parentWindow = null)
        {
            bool checkRememberMe = false;
            return GetCredentialsFromUser(serverName, false, ref checkRememberMe, parentWindow ?? WinAPI.GetForegroundWindow());
        }

        /// <summary>
        /// Two credentials are equal when they are the same reference, including both null, or when
        /// both user names and both passwords match by EqualStrings. The domain is not compared,
        /// and null against non-null is unequal.
        /// </summary>
        public static bool EqualCredentials(NetworkCredential right, NetworkCredential left)
        {
            if (right == left) return true;
            if (right != null && left != null && right.UserName.EqualStrings(left.UserName) && right.Password.EqualStrings(left.Password)) return true;
            return false;
        }
    }
}
