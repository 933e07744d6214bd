using System;
using System.Text;

namespace Days.LrdUtility
{
    public static class EncodeClass
    {
        /// <summary>
        /// The Windows user name as hexadecimal text, safe in a mutex name and a pipe address, so
        /// that each user's program has its own.
        /// </summary>
        public static string getUserName()
        {
            StringBuilder sb = new StringBuilder();
            foreach (byte b in Encoding.UTF8.GetBytes(Environment.UserName))
            {
                sb.Append(b.ToString("X2"));
            }
            return sb.ToString();
        }
    }
}
