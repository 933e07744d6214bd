/*
 * Shows the application's tray icon, its one-item context menu and its balloon notifications.
 * Attach creates the icon and menu for a window, and Detach or Dispose releases them; a new Attach
 * first tears down whatever the last one made. On a mouse click, the menu's open item is shown
 * only while the upload or copy queue in global data holds work, and choosing it opens the
 * operation at the head of each queue. ShowBallon turns a message kind and its payload into
 * balloon text, and the static ShowBallon.show reaches the icon through global data, so other code
 * needs no reference to it.
 */
using Days.LrdConstant;
using System;
namespace Days.ClientApplication
{
    using System.Reflection;
    using System.Windows;
    using System.Windows.Forms;

    public class LrdNotifyIcon : IDisposable
    {
        /// <summary>
        /// Used to read the embedded icon resource in Attach.
        /// </summary>
        Assembly myAssembly = System.Reflection.Assembly.GetExecutingAssembly();
        Window myWindow;

        NotifyIcon myNotifyIcon;

        /// <summary>
        /// The global data singleton is fetched once per instance; the click handlers read the
        /// upload and copy queues from it.
        /// </summary>
        LrdGlobalDataName.LrdGlobalData GD = LrdGlobalDataName.LrdGlobalData.GetInstance();

        /// <summary>
        /// Set by Dispose so resources are released once; Attach clears it so the next Dispose
        /// releases the newly made icon and menu.
        /// </summary>
        bool disposed = false;

        /// <summary>
        /// The finalizer passes false, which only marks the object disposed; the icon and menu are
        /// released only by an explicit Dispose.
        /// </summary>
        ~LrdNotifyIcon()
        {
            Dispose(false);
        }

        /// <summary>
        /// Can be called again on a live instance: Detach first disposes the previous icon and
        /// menu, then new ones are built for the given window.
        /// </summary>
        public void Attach(Window window)
        {
            Detach();

            disposed = false;
            myWindow = window;
            myAssembly.GetManifestResourceNames();
            myNotifyIcon = new NotifyIcon();
            myNotifyIcon.Text = Properties.Resources.RES_strApplication;
            // The icon is read from a resource embedded in the executing assembly, looked up by
            // its manifest name.
            myNotifyIcon.Icon = new System.Drawing.Icon(myAssembly.GetManifestResourceStream("Days.bmp.days_for_edius_neo_sample_16_32_rev2.ico"));
            // Visible must be true for the icon to appear in the notification area.
            myNotifyIcon.Visible = true;

            //イベントハンドルリストへ登録
            myNotifyIcon.BalloonTipClicked += BallonClickHandle;
            myNotifyIcon.MouseClick += new MouseEventHandler(myMouseClick);
            AddClickMenu();
        }


        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// Requires Attach to have run; after Dispose the icon field is null and this call throws
        /// NullReferenceException.
        /// </summary>
        internal void ToolTipText(string str)
        {
            myNotifyIcon.Text = str;
        }

        /// <summary>
        /// disposing is true from Dispose and false from the finalizer; the managed components are
        /// touched only in the first case.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if (!this.disposed)
            {
                if (disposing)
                {
                    if (myNotifyIcon != null)
                    {
                        myNotifyIcon.Dispose();
                        myNotifyIcon = null;
                    }

                    if (menuStrip != null)
                    {
                        menuStrip.Dispose();
                        menuStrip = null;
                    }

                    if (opne != null)
                    {
                        opne.Dispose();
                        opne = null;
                    }
                }
                this.disposed = true;
            }
        }

        /// <summary>
        /// Detach is the same as Dispose, so the instance can be attached again later with Attach.
        /// </summary>
        public void Detach()
        {
            Dispose();
        }


        /// <summary>
        /// Created in AddClickMenu and kept detached from the icon except while myMouseClick shows
        /// it.
        /// </summary>
        ContextMenuStrip menuStrip;
        ToolStripMenuItem opne;

        /// <summary>
        /// Builds the menu with its single open item; the item stays referenced in opne so
        /// myMouseClick can remove it and insert it again.
        /// </summary>
        private void AddClickMenu()
        {
            menuStrip = new ContextMenuStrip();

            opne = new ToolStripMenuItem();
            opne.Text = Properties.Resources.RES_strOpenStatus;

            menuStrip.Items.Add(opne);


            opne.Click += new EventHandler(open_click);
            // With both margins off, the menu shows plain text items only.
            menuStrip.ShowCheckMargin = false;
            menuStrip.ShowImageMargin = false;
        }

        public void ShowBalloonTip(int timeout, string tipTitle, string tipText, ToolTipIcon tipIcon)
        {
            // Nothing is shown for an empty title or text, or once the icon has been disposed;
            // ShowBallon relies on this for message kinds it does not handle.
            if (string.IsNullOrEmpty(tipTitle) || string.IsNullOrEmpty(tipText) || myNotifyIcon == null)
            {
                return;
            }
            myNotifyIcon.ShowBalloonTip(timeout, tipTitle, tipText, tipIcon);
        }

        void BallonClickHandle(object sener, EventArgs e)
        {
        }

        /// <summary>
        /// Because the menu is attached to the icon only during this handler, the icon never opens
        /// it by itself; this handler opens it for any mouse button.
        /// </summary>
        void myMouseClick(object sender, MouseEventArgs e)
        {
            if (menuStrip != null)
            {
                LrdOperationTask task = GD[LrdGlobalConst.UploadQueue] as LrdOperationTask;
                LrdOperationTask imporTask = GD[LrdGlobalConst.CopyQueue] as LrdOperationTask;
                // The open item is present only while either queue has pending operations: upload
                // count 0 and copy count 2 keeps it, while both at 0 removes it and leaves the
                // menu empty.
                if (task.Count > 0 || imporTask.Count >0)
                {
                    if (!menuStrip.Items.Contains(opne))
                    {
                        // Inserted at index 0 so it is the first item whenever it is present.
                        menuStrip.Items.Insert(0, opne);
                    }
                }
                else
                {
                    if (menuStrip.Items.Contains(opne))
                    {
                        menuStrip.Items.Remove(opne);
                    }
                }
                myNotifyIcon.ContextMenuStrip = menuStrip;

                // NotifyIcon offers no public way to open its menu, so its non-public
                // ShowContextMenu instance method is called through reflection, with the menu
                // attached just for this call.
                var getMethod = typeof(NotifyIcon).GetMethod("ShowContextMenu", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance);
                getMethod.Invoke(myNotifyIcon, null);
                // Detaching the menu again keeps the icon from opening it on its own at a later
                // right click.
                myNotifyIcon.ContextMenuStrip = null;
            }
        }


        /// <summary>
        /// Peeks at the head of the upload queue and then of the copy queue without removing
        /// either, and calls Open on whichever head is of the expected type; one click can open
        /// both.
        /// </summary>
        private void open_click(object sender, EventArgs e)
        {
            LrdOperationTask task = GD[LrdGlobalConst.UploadQueue] as LrdOperationTask;
            ILrdOperation ope = task.PeekLrdOperation();
            UploaderClass up = ope as UploaderClass;
            if (up != null)
            {
                up.Open();
            }

            LrdOperationTask imporTask = GD[LrdGlobalConst.CopyQueue] as LrdOperationTask;
            ope = imporTask.PeekLrdOperation();
            var up2 = ope as Days.QueuedCommand.GarsavelFileCopyClass;
            if (up2 != null)
            {
                up2.Open();
            }
        }


        /// <summary>
        /// Every message uses the application title and the Info icon and stays up for 3000 ms; obj
        /// carries the payload that the chosen kind expects.
        /// </summary>
        internal void ShowBallon(LrdBallonMessage no, object obj)
        {
            ToolTipIcon notyfy = ToolTipIcon.Info;
            string title = Properties.Resources.RES_strApplication;

            string stMsg = string.Empty;
            switch (no)
            {
                case LrdBallonMessage.StartImport:
                    {
                        // A missing or non-string drive simply drops the drive line.
                        string drive = obj as string;
                        string driveString = string.Empty;
                        if (!string.IsNullOrEmpty(drive))
                        {
                            // The trailing spaces indent the message line under the drive line.
                            driveString = Properties.Resources.RES_strDrive + " : " + drive + Environment.NewLine + "   ";
                        }
                        stMsg = driveString + Properties.Resources.RES_v03_strStartImport;
                    }
                    break;
                case LrdBallonMessage.CancelImport:
                    {
                        string drive = obj as string;
                        string driveString = string.Empty;
                        if (!string.IsNullOrEmpty(drive))
                        {
                            driveString = Properties.Resources.RES_strDrive + " : " + drive + Environment.NewLine + "   ";
                        }
                        stMsg = driveString + Properties.Resources.RES_v03_strImportCancel;
                    }
                    break;
                case LrdBallonMessage.FinishImport:
                    {
                        // The payload is a tuple of drive, Item2 and Item3. When Item2 is 0, the
                        // finished text is shown with Item3 as the count; otherwise Item3 - Item2
                        // and Item2 are shown, so Item3 10 and Item2 3 show 7 and 3.
                        var value = obj as Tuple<string, ulong, ulong>;
                        string driveString = string.Empty;
                        if (!string.IsNullOrEmpty(value.Item1))
                        {
                            driveString = Properties.Resources.RES_strDrive + " : " + value.Item1 + Environment.NewLine;
                        }

                        if (value.Item2 == 0)
                        {
                            stMsg = driveString + Properties.Resources.RES_strImportEnd + Environment.NewLine + value.Item3 + " " + Properties.Resources.RES_strImportEnd2;
                        }
                        else
                        {
                            stMsg = driveString + Properties.Resources.RES_strImportError + Environment.NewLine + Properties.Resources.RES_strTotalNumberofFileHead + (value.Item3 - value.Item2) + " " + Properties.Resources.RES_strImportEnd2 + Environment.NewLine + Properties.Resources.RES_strImportErrorHead + value.Item2 + " " + Properties.Resources.RES_strImportError;
                        }
                    }
                    break;
                case LrdBallonMessage.StartRegister:
                    {
                        stMsg = Properties.Resources.RES_strStartRegister;
                    }
                    break;
                case LrdBallonMessage.FinishRegister:
                    {
                        // Only a boxed ulong adds the count line; any other payload, including a
                        // boxed int, gives the bare finished text.
                        if (obj is ulong)
                        {
                            stMsg = Properties.Resources.RES_strEndRegister + Environment.NewLine + string.Format(Properties.Resources.RES_v03_strAddLibrary, (ulong)obj);
                        }
                        else
                        {
                            stMsg = Properties.Resources.RES_strEndRegister;
                        }
                    }
                    break;
                case LrdBallonMessage.AlreadyExistRegister:
                    {
                        stMsg = Properties.Resources.RES_v03_strEndRegisterExist;
                    }
                    break;
                case LrdBallonMessage.StartCopy:
                    {
                        string destDevice = obj as string;
                        // string.Format renders a null device as empty text.
                        stMsg = string.Format(Properties.Resources.RES_strCopyStart, destDevice);
                    }
                    break;
                case LrdBallonMessage.CancelCopy:
                    {
                        stMsg = Properties.Resources.RES_v03_strCancelCopy;
                    }
                    break;
                case LrdBallonMessage.FinichCopy:
                    {
                        // Uses the same tuple as FinishImport, but Item1 is not read; Item2 of 0
                        // selects the plain finished text, otherwise Item3 - Item2 and Item2 are
                        // shown.
                        var value = obj as Tuple<string, ulong, ulong>;
                        if (value.Item2 == 0)
                        {
                            stMsg = Properties.Resources.RES_strEndofCopy + Environment.NewLine + value.Item3 + " " + Properties.Resources.RES_strTotalNumberofFile;
                        }
                        else
                        {
                            stMsg = Properties.Resources.RES_v02_strErrorCopy + Environment.NewLine + Properties.Resources.RES_strTotalNumberofFileHead + (value.Item3 - value.Item2) + " " + Properties.Resources.RES_strTotalNumberofFile + Environment.NewLine + Properties.Resources.RES_strImportErrorHead + value.Item2 + " " + Properties.Resources.RES_v02_strErrorCopyDesc;
                        }
                    }
                    break;
                case LrdBallonMessage.StartUpload:
                    {
                        stMsg = string.Format(Properties.Resources.RES_strStartUpload, obj as string);
                    }
                    break;
                case LrdBallonMessage.CancelUpload:
                    {
                        string fileName = obj as string;

                        stMsg = Properties.Resources.RES_strUploadCancel + Environment.NewLine + Properties.Resources.RES_strFile + " : " + fileName;
                    }
                    break;
                case LrdBallonMessage.FinishUpload:
                    {
                        string fileName = obj as string;
                        stMsg = Properties.Resources.RES_strUploadEnd + Environment.NewLine + Properties.Resources.RES_strFile + " : " + fileName;

                    }
                    break;
                case LrdBallonMessage.FailUpload:
                    {
                        string fileName = obj as string;
                        stMsg = Properties.Resources.RES_strUploadFail + Environment.NewLine + Properties.Resources.RES_strFile + " : " + fileName;

                    }
                    break;
                case LrdBallonMessage.Notexist:
                    {
                        stMsg = Properties.Resources.RES_v03_strNotExits;
                    }
                    break;
                case LrdBallonMessage.FinishUploadMulti:
                    {
                        string machine = obj as string;
                        stMsg = Properties.Resources.RES_strUploadEnd + Environment.NewLine + "  : " + machine;
                    }
                    break;
                case LrdBallonMessage.BulkImport:
                    {
                        string path = obj as string;
                        stMsg = Properties.Resources.RES_v03_strBulkImportStartBallon + Environment.NewLine + Properties.Resources.RES_strUpInfo_Path + " : " + path;

                    }
                    break;
                case LrdBallonMessage.CancelBulkImport:
                    {
                        stMsg = Properties.Resources.RES_v03_strBulkImportCancelBallon;
                    }
                    break;
                case LrdBallonMessage.CannotRegister:
                    {
                        stMsg = Properties.Resources.RES_v03_strCannotReg;
                    }
                    break;
                // Unhandled kinds leave the text empty, so ShowBalloonTip shows nothing.
                default:
                    break;
            }

            ShowBalloonTip(3000, title, stMsg, notyfy);
        }
    }

    /// <summary>
    /// Static entry point that finds the tray icon under the notify key of global data.
    /// </summary>
    public class ShowBallon
    {
        public static void show(LrdBallonMessage message, object obj = null)
        {
            LrdGlobalDataName.LrdGlobalData GD = LrdGlobalDataName.LrdGlobalData.GetInstance();
            LrdNotifyIcon lni = GD[LrdGlobalConst.notify] as LrdNotifyIcon;
            // Before an icon is stored, or if the stored value is not an LrdNotifyIcon, the
            // message is dropped silently.
            if (lni == null)
            {
                return;
            }
            lni.ShowBallon(message, obj);
        }
    }
}
