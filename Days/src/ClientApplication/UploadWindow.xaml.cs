/*
 * Declares an upload window whose public string field starts as "upload"; its constructor does
 * nothing.
 */
using System.Security.Cryptography;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Web;

namespace Days.ClientApplication
{
    public class UploadWindow : Window
    {
        public string Upstring = "upload";
        public UploadWindow()
        {
        }
    }

}
