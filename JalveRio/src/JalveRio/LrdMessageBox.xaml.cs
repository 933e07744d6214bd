/*
 * Builds a dialog from a caption, main text, detail, optional icon, content image, file list and
 * guidance link, and turns a button press into an answer. The two shorter constructors pass
 * defaults down to the widest one, which fills the controls and takes the button labels from the
 * resources for the given culture. Show(bool) records whether the box is modal. Answer reads that
 * flag, sets DialogResult or closes the window, and marks the box answered so that Window_Closing
 * lets it close. The setters and LoadingStart/LoadingEnd let a caller change a modeless box while
 * it stays open.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Globalization;
using System.Windows;
using System.Windows.Interop;
using System.Windows.Media.Imaging;

namespace Days.JalveRio
{
    /// <summary>
    /// The program's message box: caption, main instruction, detail, icon and buttons. Yes and OK
    /// give DialogResult true, No and Cancel false.
    /// </summary>
    public partial class LrdMessageBox : Window
    {
        public delegate void GuidanceHandler();
        /// <summary>
        /// Raised by the guidance link, shown when the guidance text is not empty.
        /// </summary>
        public event GuidanceHandler Guidance;

        /// <summary>
        /// Set by Show(bool) before the window appears; Answer reads it to choose between setting
        /// DialogResult and calling Close.
        /// </summary>
        private bool modal;
        /// <summary>
        /// When false, Window_Closing cancels every close that does not come after a button press.
        /// </summary>
        private bool canClose;
        /// <summary>
        /// Set by Answer before it sets DialogResult or calls Close, so the Closing handler that
        /// follows already sees it.
        /// </summary>
        private bool answered;

        /// <summary>
        /// Shorthand for the full constructor with no file list, no content image and a window the
        /// user can close.
        /// </summary>
        public LrdMessageBox(string caption, string instruction, string detail, System.Drawing.Icon icon, MessageBoxButton button, string guidance, CultureInfo culture)
            : this(caption, instruction, detail, icon, button, guidance, culture, null)
        {
        }

        /// <summary>
        /// Adds a file list, still with no content image and with canCloseButton true.
        /// </summary>
        public LrdMessageBox(string caption, string instruction, string detail, System.Drawing.Icon icon, MessageBoxButton button, string guidance, CultureInfo culture, List<string> list)
            : this(caption, instruction, detail, icon, button, guidance, culture, list, null, true)
        {
        }

        public LrdMessageBox(string caption, string instruction, string detail, System.Drawing.Icon icon, MessageBoxButton button, string guidance, CultureInfo culture, List<string> list, string imageSource, bool canCloseButton)
        {
            // Must run first, since every step below writes to controls that it creates.
            InitializeComponent();

            SetCaption(caption);
            SetTitle(instruction);
            SetDescription(detail);
            // Int32Rect.Empty takes the whole icon; with a null icon the image control keeps its
            // markup source.
            if (icon != null)
                IconImage.Source = Imaging.CreateBitmapSourceFromHIcon(icon.Handle, Int32Rect.Empty, BitmapSizeOptions.FromEmptyOptions());
            if (!String.IsNullOrEmpty(imageSource))
            {
                // RelativeOrAbsolute accepts a full URI or a relative path; a malformed string
                // throws UriFormatException from the Uri constructor.
                ContentImage.Source = new BitmapImage(new Uri(imageSource, UriKind.RelativeOrAbsolute));
                ContentImage.Visibility = Visibility.Visible;
            }
            if (list != null)
                AddListBoxView(list);
            if (!String.IsNullOrEmpty(guidance))
            {
                GuidanceText.Text = guidance;
                GuidanceBlock.Visibility = Visibility.Visible;
            }
            canClose = canCloseButton;

            var res = global::JalveRio.Properties.Resources.ResourceManager;
            // For YesNo and YesNoCancel the OK button doubles as Yes, so Ok_Click means Yes and
            // gives true; for OK and OKCancel it keeps the plain label OK.
            bool yesNo = button == MessageBoxButton.YesNo || button == MessageBoxButton.YesNoCancel;
            OkButton.Content = yesNo ? res.GetString("RES_strYes", culture) : "OK";
            NoButton.Content = res.GetString("RES_strNo", culture);
            CancelButton.Content = res.GetString("RES_strCancel", culture);
            // The No and Cancel labels are always set but shown only for matching button sets:
            // OKCancel shows OK and Cancel, and YesNoCancel shows all three.
            NoButton.Visibility = yesNo ? Visibility.Visible : Visibility.Collapsed;
            CancelButton.Visibility = (button == MessageBoxButton.OKCancel || button == MessageBoxButton.YesNoCancel) ? Visibility.Visible : Visibility.Collapsed;
        }

        /// <summary>
        /// Shows the box modally; DialogResult holds the answer when it returns.
        /// </summary>
        public new void Show()
        {
            // Hides Window.Show, so a call through an LrdMessageBox reference blocks; a call
            // through a Window reference runs the base Show and leaves modal false.
            Show(true);
        }

        /// <summary>
        /// Modal, or modeless for a box that stays open while the caller goes on and updates it.
        /// </summary>
        public void Show(bool modal)
        {
            this.modal = modal;
            // With an owner, the startup location is left as it is.
            if (Owner == null)
                WindowStartupLocation = WindowStartupLocation.CenterScreen;
            // ShowDialog blocks until the window closes; base.Show returns at once, leaving the
            // caller free to update the box.
            if (modal)
                ShowDialog();
            else
                base.Show();
        }

        public void SetCaption(string caption)
        {
            Title = caption;
        }

        public void SetTitle(string title)
        {
            TitleText.Text = title;
        }

        public void SetDescription(string description)
        {
            DescriptionText.Text = description;
        }

        public void SetOkButtonText(string text)
        {
            OkButton.Content = text;
        }

        /// <summary>
        /// Affects only the OK/Yes button; No and Cancel stay usable.
        /// </summary>
        public void SetButtonEnable(bool enable)
        {
            OkButton.IsEnabled = enable;
        }

        /// <summary>
        /// Items are appended, so a call after the constructor adds to the list it already filled.
        /// </summary>
        public void AddListBoxView(List<string> list)
        {
            foreach (string item in list)
                FileListBox.Items.Add(item);
            FileListBox.Visibility = Visibility.Visible;
        }

        /// <summary>
        /// Shows the running bar and holds the OK button until LoadingEnd.
        /// </summary>
        public void LoadingStart()
        {
            LoadingBar.Visibility = Visibility.Visible;
            SetButtonEnable(false);
        }

        public void LoadingEnd()
        {
            LoadingBar.Visibility = Visibility.Collapsed;
            SetButtonEnable(true);
        }

        /// <summary>
        /// A modeless window cannot take a DialogResult, so it is closed instead. On a modal one,
        /// setting DialogResult closes it. Either way Window_Closing runs with answered already
        /// true.
        /// </summary>
        private void Answer(bool result)
        {
            answered = true;
            if (modal)
                DialogResult = result;
            else
                Close();
        }

        private void Ok_Click(object sender, RoutedEventArgs e)
        {
            Answer(true);
        }

        private void No_Click(object sender, RoutedEventArgs e)
        {
            Answer(false);
        }

        private void Cancel_Click(object sender, RoutedEventArgs e)
        {
            Answer(false);
        }

        /// <summary>
        /// Runs the handlers, if any, and then ends the box with false, as No and Cancel do.
        /// </summary>
        private void Guidance_Click(object sender, RoutedEventArgs e)
        {
            if (Guidance != null)
                Guidance();
            Answer(false);
        }

        /// <summary>
        /// Also cancels Close calls made by code, such as closing a modeless box after work ends,
        /// unless canClose is true or a button was pressed first.
        /// </summary>
        private void Window_Closing(object sender, CancelEventArgs e)
        {
            // A box without a close button ends only through its buttons.
            if (!canClose && !answered)
                e.Cancel = true;
        }
    }
}
