namespace Days.LrdConstant
{
  /// <summary>
  /// Keys grouped by range: 0x1000 runtime state, 0x2000 settings pages, 0x3000 and 0x4000 editor
  /// links, 0x5002 notify.
  /// </summary>
  public enum LrdGlobalConst
  {
    CurrentSideBarItem = 4096,
    ShutDown = 4097,
    CurrentView = 4098,
    ThumbmailManager = 4099,
    ImportDrive = 4100,
    ImportingDrive = 4101,
    AlbumSelectedItem = 4102,
    StartAssetID = 4103,
    ShowItems = 4104,
    ImageContains = 4105,
    ZoomSliderValue = 4106,
    mediaTaskFactory = 4107,
    DeviceExpander = 4108,
    PreviewStilProcessingCancel = 4109,
    PreviewStilProcessing = 4110,
    PreviewStilProcessingEvent = 4111,
    mediaTaskScheduler = 4112,
    DeviceItems = 4113,
    NowSelectedItemAlbumPane = 4114,
    SmartAlbumSelectedItem = 4115,
    LayOutAdditionalHeight = 4116,
    LayOutThumbWidth = 4117,
    ImprtLogSelectedItem = 4118,
    DeviceManager = 4119,
    SelectedNode = 4120,
    RegisterQueue = 4121,
    CopyQueue = 4122,
    UploadQueue = 4123,
    ScrollToStartAssetID = 4124,
    SetupRegisterFiles = 4125,
    RefreshQueue = 4126,
    PlayOpenQueue = 4127,
    BulkVerifyDelQueue = 4128,
    UndoBuffer = 4129,
    MediaApplicationSettings = 4130,
    MediaController = 4131,
    TestOption = 4132,
    /// <summary>
    /// Settings page keys start at 0x2000, apart from the state keys.
    /// </summary>
    GenericPage = 8192,
    WatchFolderPage = 8193,
    SnsAlbumPage = 8194,
    MenuSetting = 8195,
    LayoutSetting = 8196,
    ImportPage = 8197,
    ViewPage = 8198,
    PlayerSetting = 8199,
    PerformancePage = 8200,
    /// <summary>
    /// 0x3000
    /// </summary>
    PipServerEDIUS = 12288,
    /// <summary>
    /// Editor option keys start at 0x4000 and number up one at a time.
    /// </summary>
    EDIUSOPTION = 16384,
    EDIUSOPTION_ALBUM = 16385,
    EDIUSOPTION_TYPE = 16386,
    EDIUSOPTION_ID = 16387,
    /// <summary>
    /// 0x5002
    /// </summary>
    notify = 20482
}
}
