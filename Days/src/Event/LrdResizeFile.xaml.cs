/*
 * A dialog that asks for a number and whether to remove Exif data. OK and Cancel set DialogResult,
 * after which the caller reads GetValue and RemoveExif.
 */
using System;
using System.Text.RegularExpressions;
using System.Windows;
using System.Windows.Controls;

namespace Days.Event
{
    public partial class LrdResizeFile : Window
    {
        public LrdResizeFile()
        {
            InitializeComponent();
        }

        private void Button_Click(object sender, RoutedEventArgs e)
        {
            this.DialogResult = true;
        }
        
        private void Button_Click_1(object sender, RoutedEventArgs e)
        {
            this.DialogResult = false;
        }
        
        internal double GetValue()
        {
            double value;
            // Text that does not parse yields 0.
            double.TryParse(setvaluetext.Text, out value);
            return value;
        }

        private void textBox_TextChanged(object sender, TextChangedEventArgs e)
        {
            TextBox textBox = (TextBox) sender;
            double value;
            if (!double.TryParse(textBox.Text, out value))
            {
                // Keeps digits and the characters from '+' to '.', which are + , - and the period.
                // So "12a.5" becomes "12.5", while "1.2.3" still fails to parse and falls back to
                // 100.00. Each replacement raises this handler again, and this stops once the text
                // parses.
                textBox.Text = Regex.Replace(textBox.Text, "[^0-9+-.]", "");
                if (!double.TryParse(textBox.Text, out value))
                {
                    textBox.Text = "100.00";
                }
            }
        }
        
        private bool bExif = false;
        private void Checked_Exif(object sender, RoutedEventArgs e)
        {
            this.bExif = true;
        }

        private void Unchecked_Exif(object sender, RoutedEventArgs e)
        {
            this.bExif = false;
        }
        public bool RemoveExif()
        {
            return this.bExif;
        }
    }
}
