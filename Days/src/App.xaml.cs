/*
 * Starts and ends the desktop application. At startup it sets default flags in the LrdGlobalData
 * singleton GD, takes a per-user named mutex and parses the command line. The first instance opens
 * the content and thumbnail databases, then starts core, license and device initialization on
 * background tasks. A second instance forwards its request over a named pipe to the running
 * instance and shuts itself down. GD's LRD_GLOBAL_EXIT flag carries the outcome to the exit
 * handlers, which dispose the shared resources only when initialization ran. Unhandled exceptions
 * write a crash dump and serialize the main window once.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.ServiceModel;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Navigation;
using Days.ClientApplication;
using Days.LrdConstant;
using Days.LrdGlobalDataName;
using Days.LrdUtility;
using Days.JalveRio;
using Microsoft.Win32;
using System.Globalization;
using System.Runtime.InteropServices;

namespace Days
{
    /// <summary>
    /// App.xaml の相互作用ロジック
    /// </summary>
    public partial class App : System.Windows.Application, IDisposable
    {
        //
        // Constructor/Destructor
        //
        LrdGlobalData GD = LrdGlobalData.GetInstance();

        public App()
        {
        }

        /// <summary>
        /// Held for the life of the first instance and closed in Dispose; WaitOne on it at startup
        /// decides which instance is first.
        /// </summary>
        private Mutex AppMutex = null;
        /// <summary>
        /// The license error path blocks on this event before showing its message, so the message
        /// waits until the event is set.
        /// </summary>
        internal System.Threading.ManualResetEventSlim mainEnableEvent = new System.Threading.ManualResetEventSlim(false);
        /// <summary>
        /// Dispose signals pipEDIUS, waits up to five seconds for this thread, and disposes the
        /// pipe only if the thread has ended.
        /// </summary>
        internal Thread wcfThreadEDIUS;
        internal PipeService pipEDIUS;
        /// <summary>
        /// Dispose frees CurrentViewCriteria when its ref_count is not zero.
        /// </summary>
        internal LrdCriteriaClass currnt_criteria = new LrdCriteriaClass();
        /// <summary>
        /// Completes when the three initialization actions have returned; see the note where it is
        /// started about what that does and does not cover.
        /// </summary>
        internal System.Threading.Tasks.Task initTask;
        /// <summary>
        /// Awaited by the license error path before it shuts the application down.
        /// </summary>
        private System.Threading.Tasks.Task initCoreTask;
        internal System.Threading.Tasks.Task deviceTask;
        internal System.Threading.Tasks.Task initLicneseTask;
        /// <summary>
        /// Owner window for the license error message.
        /// </summary>
        internal Window errorOwner;
        /// <summary>
        /// Set by the -shutdown switch.
        /// </summary>
        private bool bSilent = false;

        /// <summary>
        /// Startup handler; the first instance returns with the application running, and every
        /// other path ends in Shutdown.
        /// </summary>
        private void App_startup(object sender, StartupEventArgs e)
        {
            // Registered before the databases open, so a failure there still produces a crash
            // dump.
            AppDomain.CurrentDomain.UnhandledException += new UnhandledExceptionEventHandler(CurrentDomain_UnhandledError);
            AppDomain.CurrentDomain.ProcessExit += new EventHandler(ProcessExit);
            // Starts false. Paths that do not finish initialization set it true, which makes
            // ExitDaysApp and ProcessExit skip cleanup. The exit handlers unbox it, so it must be
            // set here.
            GD[LrdGlobalConst.LRD_GLOBAL_EXIT] = false;
            // The main window unboxes these two at its start and its close: no update runs, no close is forced.
            GD[LrdGlobalConst.UPDATE] = false;
            GD[LrdGlobalConst.LrdForceCloseFlagID] = false;

            GD[LrdGlobalConst.MAINVIEWMODE] = LrdViewMode.LrdMAINWINDOW;
            GD[LrdGlobalConst.LRD_GLOBAL_SIDEBAR] = LrdCurrentSideBar.LrdEXPLORER;

            // True only when this process acquired the mutex.
            bool mutex = false;
            try
            {
                // The name ends with the value of EncodeClass.getUserName, so two processes share
                // the mutex only when that value matches.
                AppMutex = new System.Threading.Mutex(false, "DaysDesktopApp" + EncodeClass.getUserName());
                if (AppMutex != null)
                {
                    // A zero timeout returns at once: true if acquired, false if another process
                    // holds it. An AbandonedMutexException leaves mutex false, so this process
                    // takes the second-instance path.
                    mutex = AppMutex.WaitOne(0, false);
                }
            }
            catch (AbandonedMutexException)
            {
            }

            // Fills the command-line keys in GD and bSilent; it must run before the branches below
            // read them.
            CommandLineAna(e);

            // With -shutdown the mutex handle is released and the second-instance path below is
            // taken, so no database is opened here.
            if (bSilent)
            {
                AppMutex.Close();
                mutex = false;
            }

            if (mutex)
            {
                // The first instance opens the section the command line names (-SIDEBAR, -CATALOG or
                // -SMARTCATALOG, -TYPE): the main window's constructor reads them as LibraryInteraction*.
                GD[LrdGlobalConst.LibraryInteractionType] = GD[LrdGlobalConst.LRD_GLOBAL_COMMANDLINE_ARG_SIDEBAR];
                GD[LrdGlobalConst.LibraryInteractionIDString] = GD[LrdGlobalConst.LRD_GLOBAL_COMMANDLINE_ARG_CATALOG];
                GD[LrdGlobalConst.LibraryInteractionM] = GD[LrdGlobalConst.LRD_GLOBAL_COMMANDLINE_ARG_TYPE];
                // -ASSET goes under the scroll target, which the first view's load pages to and scrolls to, as a second launch's does.
                GD[LrdGlobalConst.ScrollTargetAssetId] = GD[LrdGlobalConst.LRD_GLOBAL_COMMANDLINE_ARG_ASSET];
                // "/import <path>" goes under the watch folder, whose device the sidebar's folder tree opens at (MakeTreeView).
                GD[LrdGlobalConst.MOUNT_WATCH_FOLDER] = GD[LrdGlobalConst.LRD_GLOBAL_COMMANDLINE_ARG_IMPORT1];
                // ReadXml returns a task reading the saved settings; it is waited on in the core
                // task and again before this method returns.
                LrdGlobalDataName.LrdSerialize bk = new LrdSerialize();
                var tsk = bk.ReadXml();

                bool bContentDBError = false;
                string contentDBPath = string.Empty;
                // The builders are disposed at the end of their using blocks, but the controller
                // stored in GD outlives them and is released in Dispose.
                using (ILrdMediaControllerBuilder0 builder = DaysCore.CreateMediaControllerBuilder())
                {
                    try
                    {
                        // The content DB path is the Days folder, a backslash, then the name
                        // returned by LrdContentDBName.
                        contentDBPath = LrdFileOperation.GetDaysFolderPath() + @"\" + DaysCore.LrdContentDBName();

                        using (ILrdMediaControllerBuilder1 cc = builder.OpenContentDB(contentDBPath))
                        {
                            ILrdMediaController controller = cc.OpenThumnailDB(LrdFileOperation.GetDaysThumbNailPath());
                            GD[LrdGlobalConst.MediaController] = controller;       // My Core Controller
                            GD.DB = controller.GetContentDB();                            // DB
                            GD.DB.SetManagedSoftwareName(Days.Properties.Resources.RES_strApplication);
                        }
                    }
                    catch (ILrdCoreException e2)
                    {
                        // A database written by a newer version is reported with the managed
                        // software name and version read from its info. The method then returns at
                        // once and skips the Shutdown call at its end.
                        if (e2.HResult == DaysCore.E_LRD_DBVERSION_TOONEW)
                        {
                            ILrdContentDBInfo dbinfo = builder.OpenContentDBInfo(contentDBPath);
                            string messageText = String.Format(Days.Properties.Resources.RES_v08_strDataBaseDifVersion, dbinfo.GetManagedSoftwareName() + " " + dbinfo.GetSoftwareVersion(), Days.Properties.Resources.RES_strApplication);
                            LrdMessageBox mg = new LrdMessageBox(Days.Properties.Resources.RES_strError, messageText, string.Empty, SystemIcons.Error, MessageBoxButton.OK, string.Empty, Days.Properties.Resources.Culture);
                            mg.Show();
                            GD[LrdGlobalConst.LRD_GLOBAL_EXIT] = true;
                            return;
                        }
                        // Any other core error, or a null reference while opening, falls through
                        // to the generic database error message.
                        bContentDBError = true;
                    }
                    catch (NullReferenceException)
                    {
                        bContentDBError = true;
                    }
                    if (bContentDBError)
                    {
                        LrdMessageBox mg = new LrdMessageBox(Days.Properties.Resources.RES_strError, Days.Properties.Resources.RES_strErrorDatabase, Days.Properties.Resources.RES_strErrorDatabaseRetry, SystemIcons.Error, MessageBoxButton.OK, string.Empty, Days.Properties.Resources.Culture);
                        mg.Show();
                        GD[LrdGlobalConst.LRD_GLOBAL_EXIT] = true;
                        return;
                    }
                }

                // This local action has the same name as the field; running it stores the started
                // task in this.initCoreTask.
                Action initCoreTask = () =>
                {
                    this.initCoreTask = Task.Run(() =>
                    {
                        try
                        {
                            ILrdMediaController cctrl = GD[LrdGlobalConst.MediaController] as ILrdMediaController;
                            // The thumbnail manager goes both into GD and into
                            // Application.Properties under a resource-string key.
                            GD[LrdGlobalConst.ThumbmailManager] = cctrl.GetThumbnailManager();
                            this.Properties[Days.Properties.Resources.RES_strThumMan] = GD[LrdGlobalConst.ThumbmailManager];
                            // Waits for ReadXml before the culture lookup, which reads
                            // GD[GenericPage].
                            tsk.Wait();
                            // Fallback chain: saved language, then Resources.Culture, then the UI
                            // culture. If the saved language equals Resources.Culture, the lookup
                            // returns null and Resources.Culture is used, which gives the same
                            // result.
                            CultureInfo culture = GetCultureInfoFromXML() ?? Days.Properties.Resources.Culture ?? CultureInfo.CurrentUICulture;
                            DaysCore.LrdCoreInitialize(culture.ToString());

                            // Core and null-reference failures in this block are swallowed, so the
                            // task still completes normally.
                            LrdDaysCoreSettings.UpdateAllSettings();
                        }
                        catch (ILrdCoreException)
                        {
                        }
                        catch (NullReferenceException)
                        {
                        }

                        return;
                    });
                };

                // Wait rethrows a failure of LrdCoreInitializeLc wrapped in an AggregateException,
                // handled below.
                Action licenceTask = () =>
                  {
                      try
                      {
                          initLicneseTask = Task.Factory.StartNew(() => { DaysCore.LrdCoreInitializeLc(); });
                          initLicneseTask.Wait();

                      }
                      catch (AggregateException ae)
                      {
                          foreach (Exception ex in ae.InnerExceptions)
                          {
                              ILrdCoreException ex2 = ex as ILrdCoreException;
                              // Only inner exceptions that LrdLicenseUtil classifies as license
                              // errors are acted on; all others are ignored.
                              if (ex2 != null && LrdLicenseUtil.IsLicenseError(ex2))
                              {
                                  // Blocks this worker thread until mainEnableEvent is set, so the
                                  // message can use errorOwner as its owner.
                                  this.mainEnableEvent.Wait();

                                  // Runs on the UI thread. It shows the error, waits for the core
                                  // and device tasks so that shutdown does not cut them off, then
                                  // shuts the application down.
                                  async void p()
                                  {
                                      LrdLicenseUtil.ShowErrorMessage(ex2, this.errorOwner);
                                      await this.initCoreTask;
                                      await this.deviceTask;
                                      Application.Current.Shutdown();
                                  }
                                  // BeginInvoke queues p and returns, so the loop and the license
                                  // action end without waiting for the dialog.
                                  Application.Current.Dispatcher.BeginInvoke(new Action(p));
                              }
                          }
                      }
                      return;
                  };

                Action deviceTask = () =>
                {
                    // The device manager is stored in GD, and the task's result is the same
                    // object.
                    this.deviceTask = Task.Run<dynamic>(() => { return GD[LrdGlobalConst.DeviceManager] = DaysCore.GetMediaDeviceManager(); });
                    return;
                };

                // Parallel.Invoke returns when all three actions return. The core and device
                // actions return as soon as their tasks start, while the license action blocks
                // until license initialization ends, and on a license error until mainEnableEvent
                // is set. initTask finishing therefore does not mean the core and device tasks
                // have finished.
                this.initTask = Task.Run(() =>
                {
                    Parallel.Invoke(
                        initCoreTask,
                        licenceTask,
                        deviceTask
                        );
                    return;
                });

                GC.KeepAlive(AppMutex);
                // The main window that StartupUri opens next reads the settings in its constructor.
                tsk.Wait();
                // Returning without Shutdown keeps the first instance running.
                return;
            }
            else
            {
                // This process opened nothing, so the exit handlers must skip cleanup.
                GD[LrdGlobalConst.LRD_GLOBAL_EXIT] = true;
                // Priority is an import path first, then a sidebar request, and otherwise a plain
                // start request.
                if (GD[LrdGlobalConst.LRD_GLOBAL_COMMANDLINE_ARG_IMPORT1] != null)
                {
                    //インポートツールで起動した場合
                    //既に起動している　DAYSにインポートコマンドを送信する。
                    App_ImportDevice();
                }
                else if (GD[LrdGlobalConst.LRD_GLOBAL_COMMANDLINE_ARG_SIDEBAR] != null)
                {
                    // Failures to reach the running instance are swallowed; the process shuts down
                    // either way.
                    try
                    {
                        NetNamedPipeBinding binding = new NetNamedPipeBinding(NetNamedPipeSecurityMode.None);

                        // The pipe address ends with the same user value as the mutex name, so the
                        // request reaches that user's running instance.
                        using (ChannelFactory<IDaysService> proxyFactory = new ChannelFactory<IDaysService>(binding, new EndpointAddress("net.pipe://daysservice/ToDesk-" + EncodeClass.getUserName())))
                        {
                            IDaysService proxy = proxyFactory.CreateChannel();
                            SendObject sendObject = new SendObject();
                            List<string> list = new List<string>();
                            // Positions are fixed as sidebar, catalog, asset, type, with an empty
                            // string for each missing value. For example, "-SIDEBAR X -TYPE 2"
                            // sends ["X", "", "", "2"].
                            list.Add((string)GD[LrdGlobalConst.LRD_GLOBAL_COMMANDLINE_ARG_SIDEBAR]);
                            if (GD[LrdGlobalConst.LRD_GLOBAL_COMMANDLINE_ARG_CATALOG] != null)
                            {
                                list.Add((string)GD[LrdGlobalConst.LRD_GLOBAL_COMMANDLINE_ARG_CATALOG]);
                            }
                            else
                            {
                                list.Add(string.Empty);
                            }
                            if (GD[LrdGlobalConst.LRD_GLOBAL_COMMANDLINE_ARG_ASSET] != null)
                            {
                                list.Add((string)GD[LrdGlobalConst.LRD_GLOBAL_COMMANDLINE_ARG_ASSET]);
                            }
                            else
                            {
                                list.Add(string.Empty);
                            }
                            if (GD[LrdGlobalConst.LRD_GLOBAL_COMMANDLINE_ARG_TYPE] != null)
                            {
                                list.Add((string)GD[LrdGlobalConst.LRD_GLOBAL_COMMANDLINE_ARG_TYPE]);
                            }
                            else
                            {
                                list.Add(string.Empty);
                            }
                            sendObject.Command = LrdMessage.BOOTfromEDIUS;
                            sendObject.SendList = list;
                            proxy.Send(sendObject);
                        }
                    }
                    catch (EndpointNotFoundException)
                    {
                    }
                    catch (CommunicationException)
                    {
                    }
                    catch (TimeoutException)
                    {
                    }
                }
                else
                {
                    try
                    {
                        NetNamedPipeBinding binding = new NetNamedPipeBinding(NetNamedPipeSecurityMode.None);
                        // The one-second send timeout is set on this path only.
                        binding.SendTimeout = new System.TimeSpan(0, 0, 1);

                        using (ChannelFactory<IDaysService> proxyFactory = new ChannelFactory<IDaysService>(binding, new EndpointAddress("net.pipe://daysservice/ToDesk-" + EncodeClass.getUserName())))
                        {
                            IDaysService proxy = proxyFactory.CreateChannel();
                            SendObject sendObject = new SendObject();
                            List<string> list = new List<string>();
                            // Sends StartBrowser with an empty list.
                            sendObject.Command = LrdMessage.StartBrowser;
                            sendObject.SendList = list;
                            proxy.Send(sendObject);
                        }
                    }
                    catch (EndpointNotFoundException)
                    {
                    }
                    catch (CommunicationException)
                    {
                    }
                    catch (TimeoutException)
                    {
                    }
                }
            }
            // Reached by the second-instance and -shutdown paths.
            this.Shutdown();
        }
        #region Dispose
        private bool disposed = false;

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// Releases resources only when disposing is true; later calls do nothing once disposed is
        /// set.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if (disposed == false)
            {
                if (disposing)
                {
                    if (AppMutex != null)
                        AppMutex.Close();
                    if (pipEDIUS != null)
                    {
                        // If the pipe thread does not end within five seconds, the pipe is left
                        // undisposed.
                        pipEDIUS.SetEventflag();
                        if (wcfThreadEDIUS.Join(new TimeSpan(0, 0, 5)) == true)
                        {
                            pipEDIUS.Dispose();
                        }
                    }
                    // Each GD resource is disposed and then set to null, so later reads see it is
                    // gone. The controller is released before the thumbnail manager and the
                    // databases.
                    if (GD[LrdGlobalConst.MediaController] != null)
                    {
                        ILrdMediaController controller = GD[LrdGlobalConst.MediaController] as ILrdMediaController;
                        if (controller != null)
                        {
                            controller.Dispose();
                        }
                        GD[LrdGlobalConst.MediaController] = null;
                    }
                    if (GD[LrdGlobalConst.ThumbmailManager] != null)
                    {
                        ILrdThumbnailManager tm = GD[LrdGlobalConst.ThumbmailManager] as ILrdThumbnailManager;
                        if (tm != null)
                        {
                            tm.Dispose();
                        }
                        GD[LrdGlobalConst.ThumbmailManager] = null;
                    }
                    if (GD.DB != null)
                    {
                        GD.DB.Dispose();
                        GD.DB = null;
                    }
                    if (GD.CDE != null)
                    {
                        GD.CDE.Dispose();
                        GD.CDE = null;
                    }
                    // Criteria with a ref_count of zero are not disposed here.
                    if (currnt_criteria != null && currnt_criteria.CurrentViewCriteria != null)
                    {
                        if (currnt_criteria.CurrentViewCriteria.ref_count != 0)
                            currnt_criteria.CurrentViewCriteria.Dispose();
                    }
                    if (mainEnableEvent != null)
                    {
                        mainEnableEvent.Dispose();
                        mainEnableEvent = null;
                    }
                }
                disposed = true;
            }
        }

        #endregion

        /// <summary>
        /// Makes Loaded_Complete apply the saved culture only once.
        /// </summary>
        internal bool bInitCulture = false;

        #region loaded、Exit

        /// <summary>
        /// Navigation handler. On its first call it switches CultureResources to the saved culture
        /// when that differs from the resource culture.
        /// </summary>
        internal void Loaded_Complete(object sender, NavigationEventArgs e)
        {
            if (bInitCulture) return;
            CultureInfo culu = GetCultureInfoFromXML();
            if (culu != null) CultureResources.ChangeCulture(culu);
            bInitCulture = true;
        }

        /// <summary>
        /// Returns null when no GenericPage or language is stored, or when the language equals
        /// Resources.Culture, meaning no change is needed. An unknown name returns
        /// CurrentUICulture. For example, "ja-JP" while Resources.Culture is the cached ja-JP gives
        /// null, and a name GetCultureInfo rejects gives the UI culture.
        /// </summary>
        private CultureInfo GetCultureInfoFromXML()
        {
            if (GD[LrdGlobalConst.GenericPage] != null && ((GenericPageDlg)GD[LrdGlobalConst.GenericPage]).strLanguage != null)
            {
                string culc = string.Empty;
                // Set by the -test switch; it forces en-US whatever language is saved.
                if (GD[LrdGlobalConst.LRD_GLOBAL_TEST] == null)
                {
                    culc = ((GenericPageDlg)GD[LrdGlobalConst.GenericPage]).strLanguage;
                }
                else
                {
                    culc = "en-US";
                }

                CultureInfo res = null;
                try
                {
                    res = CultureInfo.GetCultureInfo(culc);
                    CultureInfo cuy = Days.Properties.Resources.Culture;
                    // CultureInfo has no == overload, so this matches only when Resources.Culture
                    // is the cached instance that GetCultureInfo returns.
                    if (res == cuy) return null;
                }
                catch (CultureNotFoundException)
                {
                    res = CultureInfo.CurrentUICulture;
                }
                return res;
            }
            return null;
        }
        /// <summary>
        /// 終了時に呼ばれる  初期化失敗のときは何もない
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void ExitDaysApp(object sender, ExitEventArgs e)
        {
            // Runs only when startup completed. Dispose comes first, then the main window
            // reference is dropped and garbage is collected twice with finalizers run in between.
            // This happens before LrdCorePreUninitialize.
            if (!(bool)GD[LrdGlobalConst.LRD_GLOBAL_EXIT])
            {
                Dispose();
                this.MainWindow = null;
                GC.Collect();
                GC.WaitForPendingFinalizers();
                GC.Collect();
                DaysCore.LrdCorePreUninitialize();
            }
        }

        /// <summary>
        /// The last step of core teardown, under the same guard as ExitDaysApp.
        /// </summary>
        private void ProcessExit(object sender, EventArgs e)
        {
            if (!(bool)GD[LrdGlobalConst.LRD_GLOBAL_EXIT])
            {
                DaysCore.LrdCoreUninitialize();
            }
        }

        #endregion
        //------------------------------------------
        // ｺﾏﾝﾄﾞﾗｲﾝ解析処理

        private void CommandLineAna(StartupEventArgs e)
        {
            // A value switch sets a pending flag, and the next argument that is not a switch fills
            // the first pending flag in the order import, catalog, sidebar, type, asset. For
            // example, "-CATALOG -SIDEBAR Lib" gives the catalog "Lib" and leaves the sidebar
            // unset. Unknown arguments with nothing pending are ignored.
            bool bImportDevice = false;
            bool bCatalog = false;
            bool bSideBar = false;
            bool bType = false;
            bool bAsset = false;
            foreach (string arg in e.Args)
            {
                switch (arg)
                {
                    case "-gv":
                        continue;
                    case "-shutdown":
                        // Stops parsing: arguments after -shutdown are not read.
                        bSilent = true;
                        return;
                    case "/import":
                        bImportDevice = true;
                        continue;
                    case "-CATALOG":
                        bCatalog = true;
                        continue;
                    case "-SIDEBAR":
                        bSideBar = true;
                        continue;
                    case "-SMARTCATALOG":
                        bCatalog = true;
                        continue;
                    case "-TYPE":
                        bType = true;
                        continue;
                    case "-ASSET":
                        bAsset = true;
                        continue;
                    case "-test":
                        GD[LrdGlobalConst.LRD_GLOBAL_TEST] = true;
                        continue;
                }
                if (bImportDevice)
                {
                    GD[LrdGlobalConst.LRD_GLOBAL_COMMANDLINE_ARG_IMPORT1] = arg;
                    bImportDevice = false;
                    continue;
                }
                if (bCatalog)
                {
                    GD[LrdGlobalConst.LRD_GLOBAL_COMMANDLINE_ARG_CATALOG] = arg;
                    bCatalog = false;
                    continue;
                }
                if (bSideBar)
                {
                    GD[LrdGlobalConst.LRD_GLOBAL_COMMANDLINE_ARG_SIDEBAR] = arg;
                    bSideBar = false;
                    continue;
                }
                if (bType)
                {
                    GD[LrdGlobalConst.LRD_GLOBAL_COMMANDLINE_ARG_TYPE] = arg;
                    bType = false;
                    continue;
                }
                if (bAsset)
                {
                    GD[LrdGlobalConst.LRD_GLOBAL_COMMANDLINE_ARG_ASSET] = arg;
                    bAsset = false;
                    continue;
                }
            }

            // Without -SIDEBAR, the catalog, type and asset values are cleared, so they take
            // effect only together with a sidebar.
            if (GD[LrdGlobalConst.LRD_GLOBAL_COMMANDLINE_ARG_SIDEBAR] == null)
            {
                GD[LrdGlobalConst.LRD_GLOBAL_COMMANDLINE_ARG_ASSET] = null;
                GD[LrdGlobalConst.LRD_GLOBAL_COMMANDLINE_ARG_TYPE] = null;
                GD[LrdGlobalConst.LRD_GLOBAL_COMMANDLINE_ARG_CATALOG] = null;
            }
        }

        /// <summary>
        /// Sends the import path to the running instance as InsertNewDeviceSelect; connection
        /// failures are swallowed.
        /// </summary>
        private void App_ImportDevice()
        {
            try
            {
                NetNamedPipeBinding binding = new NetNamedPipeBinding(NetNamedPipeSecurityMode.None);

                using (ChannelFactory<IDaysService> proxyFactory = new ChannelFactory<IDaysService>(binding, new EndpointAddress("net.pipe://daysservice/ToDesk-" + EncodeClass.getUserName())))
                {
                    IDaysService proxy = proxyFactory.CreateChannel();
                    SendObject sendObject = new SendObject();
                    sendObject.SendData = GD[LrdGlobalConst.LRD_GLOBAL_COMMANDLINE_ARG_IMPORT1];
                    sendObject.Command = LrdMessage.InsertNewDeviceSelect;
                    proxy.Send(sendObject);
                }
            }
            catch (EndpointNotFoundException)
            {
            }
            catch (CommunicationException)
            {
            }
            catch (TimeoutException)
            {
            }
        }
        //
        // Internal routines
        //

        private void App_Exception(object sender, System.Windows.Threading.DispatcherUnhandledExceptionEventArgs e)
        {
            // Dispatcher handler. Handled is not set, so the exception continues after the dump
            // and the serialize.
            DaysCore.LrdCoreGenerateCrashDump(Marshal.GetExceptionPointers());
            CrashSerialize();
        }

        private void CurrentDomain_UnhandledError(object sender, UnhandledExceptionEventArgs e)
        {
            DaysCore.LrdCoreGenerateCrashDump(Marshal.GetExceptionPointers());
            CrashSerialize();
        }

        /// <summary>
        /// Both handlers can fire for the same failure; this flag keeps finalSerialize to one call.
        /// </summary>
        private bool bCraSerialize = false;

        /// <summary>
        /// Saves the main window's state with finalSerialize(true), then sets the flag so later
        /// calls skip it.
        /// </summary>
        private void CrashSerialize()
        {
            if (!bCraSerialize)
            {
                (this.MainWindow as ClientApplication.MainWindow).finalSerialize(true);
                bCraSerialize = true;
            }
        }

    }
}
