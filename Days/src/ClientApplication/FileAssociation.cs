/*
 * Looks up the shell's "open" command string for the association named by str and returns it.
 */
using System.Text;

namespace Days.ClientApplication
{
    public class FileAssociation
    {
       
        public FileAssociation()
        {
        }

        public string Get(string str)
        {
            uint pcchOut = 0;
            // The first call passes no buffer so that pcchOut receives the length used to size the
            // buffer.
            NativeMethods.AssocQueryString(NativeMethods.AssocF.NoTruncate, NativeMethods.AssocStr.Command, str, null, null, ref pcchOut);
            System.Text.StringBuilder pszOut = new StringBuilder((int)pcchOut);
            NativeMethods.AssocQueryString(NativeMethods.AssocF.NoTruncate, NativeMethods.AssocStr.Command, str, "open", pszOut, ref pcchOut);
            return pszOut.ToString();
        }
    }
}
