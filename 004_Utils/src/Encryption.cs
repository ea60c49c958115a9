/*
 * Encrypts and decrypts strings with the Windows Data Protection API, scoped to the current user,
 * and carries the ciphertext as Base64. Encrypt passes the text through a read-only SecureString
 * and back to a string, then turns it into UTF-16 bytes and calls ProtectedData.Protect with a
 * fixed entropy. Decrypt reverses each step. Both sides need the same entropy array and the same
 * Windows user, or unprotecting fails.
 */
using System;
using System.Text;
using System.Security;
using System.Security.Cryptography;
using System.Runtime.InteropServices;


namespace Utils 
{
    public class Encryption
    {

        //http://www.codeproject.com/KB/cs/protectedconfigsetting.aspx
        //http://www.codeproject.com/Articles/31752/Encryption-Decryption-using-DataProtectionScope

        static private byte[] entropy = System.Text.Encoding.Unicode.GetBytes("Maybe this salt should be replaced by \"MasterPassword\" handled by the user.");

        private static String encryptString(System.Security.SecureString input)
        {
            byte[] encryptedData = System.Security.Cryptography.ProtectedData.Protect(
       System.Text.Encoding.Unicode.GetBytes(toInsecureString(input)),
       entropy,
       System.Security.Cryptography.DataProtectionScope.CurrentUser);

            // Base64 keeps the binary ciphertext storable as plain text.
            return Convert.ToBase64String(encryptedData);
        }

        private static System.Security.SecureString decryptString(string encryptedData)
        {
            try
            {
                byte[] decryptedData = System.Security.Cryptography.ProtectedData.Unprotect(
                    Convert.FromBase64String(encryptedData),
                    entropy,
                    System.Security.Cryptography.DataProtectionScope.CurrentUser);

                return toSecureString(System.Text.Encoding.Unicode.GetString(decryptedData));
            }
            catch
            {
                return new SecureString();
            }
        }

        static private SecureString toSecureString(string input)
        {
            var result = new SecureString();
            foreach (char c in input)
                result.AppendChar(c);
            // MakeReadOnly freezes the copy so later code cannot append to it.
            result.MakeReadOnly();
            return result;
        }

        static private string toInsecureString(SecureString input)
        {
            string returnValue = string.Empty;
            IntPtr ptr = Marshal.SecureStringToBSTR(input);
            try
            {
                returnValue = Marshal.PtrToStringBSTR(ptr);
            }
            finally
            {
                // The unmanaged BSTR copy is zeroed and freed even if reading it throws.
                Marshal.ZeroFreeBSTR(ptr);
            }
            return returnValue;

        }

        static public string Encrypt(string data)
        {
            return encryptString(toSecureString(data));
        }

        static public string Decrypt(string data)
        {
            return toInsecureString(decryptString(data));
        }
    }
}
