using System;
using System.Security.Cryptography;
using System.Text;

namespace Days.Tools
{
    /// <summary>
    /// Keeps service tokens unreadable in the saved settings: the text is encrypted for the current
    /// Windows user (DPAPI) and stored as Base64. An entry with no token yet (empty) decrypts to an
    /// empty string, which callers read as "not signed in".
    /// </summary>
    public static class CryptClass
    {
        public static string Encrypt(string text)
        {
            byte[] data = ProtectedData.Protect(Encoding.UTF8.GetBytes(text), null, DataProtectionScope.CurrentUser);
            return Convert.ToBase64String(data);
        }

        public static string Decrypt(string text)
        {
            if (string.IsNullOrEmpty(text)) return string.Empty;
            byte[] data = ProtectedData.Unprotect(Convert.FromBase64String(text), null, DataProtectionScope.CurrentUser);
            return Encoding.UTF8.GetString(data);
        }
    }
}
