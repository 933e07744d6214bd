  /// <summary>
  /// Numbers metadata items by id in separate numeric bands: 100 to 110, 300 to 327, 4096 to 4109,
  /// a hidden band from 0x00100000 to 0x001FFFFF, an Exif band from 0x03000000, a core-reserved
  /// band from 0x03010000, and User at 0x04000000. The Min and Max pairs mark each band's first and
  /// last value, so an id's band is found by comparing it against them. Several members share a
  /// value, so one number can carry two names, and converting that number back to a name yields
  /// only one of them.
  /// </summary>
  public enum CtsMetaDataId
  {
    /// <summary>
    /// Zero is kept for Invalid, so a default CtsMetaDataId is Invalid and no real item uses 0.
    /// </summary>
    CtsMetaDataId_Invalid                        = 0,
    /// <summary>
    /// The first band runs without gaps from 100 to 110, and no member lies between 110 and the
    /// next band at 300.
    /// </summary>
    CtsMetaDataId_Duration                       = 100,
    CtsMetaDataId_FrameSize                      = 101, 
    CtsMetaDataId_FrameRate                      = 102,
    CtsMetaDataId_FrameAspect                    = 103,
    CtsMetaDataId_PixelAspect                    = 104,
    CtsMetaDataId_FieldOrder                     = 105,
    CtsMetaDataId_VideoCodec                     = 106,
    CtsMetaDataId_AudioChannels                  = 107,
    CtsMetaDataId_AudioSamplesPerSec             = 108,
    CtsMetaDataId_AudioBitsPerSample             = 109,
    CtsMetaDataId_AudioCodec                     = 110,
    /// <summary>
    /// The second band, 300 to 327, also has no gaps; the next band starts at 4096 (0x1000).
    /// </summary>
    CtsMetaDataId_ReelName                       =  300,
    CtsMetaDataId_Comment                        =  301,
    CtsMetaDataId_RecDate                        =  302,
    CtsMetaDataId_ContainerFormat                =  303,
    CtsMetaDataId_StartTimeCode                  =  304,
    CtsMetaDataId_EndTimeCode                    =  305,
    CtsMetaDataId_StartBinaryGroup               =  306,
    CtsMetaDataId_YUVDepth                       =  307,
    CtsMetaDataId_Creator                        =  308,
    CtsMetaDataId_CreationDate                   =  309,
    CtsMetaDataId_LastUpdatePerson               =  310,
    CtsMetaDataId_LastUpdateDate                 =  311,
    CtsMetaDataId_Shooter                        =  312,
    CtsMetaDataId_ShootStartDate                 =  313,
    CtsMetaDataId_ShootEndDate                   =  314,
    CtsMetaDataId_PlaceName                      =  315,
    CtsMetaDataId_ProgramName                    =  316,
    CtsMetaDataId_SceneNo                        =  317,
    CtsMetaDataId_TakeNo                         =  318,
    CtsMetaDataId_Reporter                       =  319,
    CtsMetaDataId_NewsPurpose                    =  320,
    CtsMetaDataId_NewsObject                     =  321,
    CtsMetaDataId_Memo                           =  322,
    CtsMetaDataId_DeviceMakerName                =  323,
    CtsMetaDataId_DeviceModelName                =  324,
    CtsMetaDataId_DeviceSerialNo                 =  325,
    CtsMetaDataId_LensModelName                  =  326,
    CtsMetaDataId_UMID                           =  327,
    /// <summary>
    /// The 4096 band runs from 0x1000 to 4109 (0x100D) without gaps.
    /// </summary>
    CtsMetaDataId_VideoBitrate                   =    4096,
    CtsMetaDataId_VideoBitrateMode               =  4097,
    CtsMetaDataId_VideoBitrateAverage            =  4098,
    CtsMetaDataId_VideoBitrateMax                =  4099,
    CtsMetaDataId_VideoBitrateMin                =  4100,
    CtsMetaDataId_AudioBitrate                   =  4101,
    CtsMetaDataId_AudioBitrateMode               =  4102,
    CtsMetaDataId_AudioBitrateAverage            =  4103,
    CtsMetaDataId_AudioBitrateMax                =  4104,
    CtsMetaDataId_AudioBitrateMin                =  4105,
    CtsMetaDataId_VideoProfile                   =  4106,
    CtsMetaDataId_AudioProfile                   =  4107,
    CtsMetaDataId_FileSize                       =  4108,
    CtsMetaDataId_DeviceFirmwareVersion          =  4109,
    /// <summary>
    /// Hidden_Min is the band's lower bound and no item itself; the hidden items count up by one,
    /// from 0x00100001 to 0x00100029.
    /// </summary>
    CtsMetaDataId_Hidden_Min                     =  0x00100000, // 1048576
    CtsMetaDataId_ClipName                       =  0x00100001, // 1048577 プロジェクト上でのクリップ名
    CtsMetaDataId_CapturePreMargin               =  0x00100002, // 1048578 キャプチャー前のマージン
    CtsMetaDataId_CapturePostMargin              =  0x00100003, // 1048579 キャプチャー後のマージン
    CtsMetaDataId_DefaultDuration                =  0x00100004, // 1048580 デフォルトのduration
    CtsMetaDataId_DefaultPosterFrame             =  0x00100005, // 1048581 
    CtsMetaDataId_CanOverrideColorSpace          =  0x00100006, // 1048582 カラースペースの決め打ち不可。
    CtsMetaDataId_CanOverrideColorRange          =  0x00100007, // 1048583
    CtsMetaDataId_CanOverrideMatteType           =  0x00100008, // 1048584
    CtsMetaDataId_NativeColorSpace               =  0x00100009, // 1048585 オリジナルのカラースペース（取得専用）
    CtsMetaDataId_FileID                         =  0x0010000A, // 1048586 ファイル固有IDのようなもの
    CtsMetaDataId_DiscID                         =  0x0010000B, // 1048587 サンプルプロジェクトにおいてDisk Name,Imported Clip Nameより検索。
    CtsMetaDataId_RelatedFileName                =  0x0010000C, // 1048588 関連ファイル名
    CtsMetaDataId_WaitJobString                  =  0x0010000D, // 1048589 待機ジョブに番組名xxを書き込む(Block-Based環境で2D見る時でも実施)
    CtsMetaDataId_WaveformCacheFileName          =  0x0010000E, // 1048590 波形キャッシュファイル名
    CtsMetaDataId_ProxyFileName                  =  0x0010000F, // 1048591 プロキシファイル名
    CtsMetaDataId_MultiImporterForSingleFile     =  0x00100010, // 1048592
    CtsMedaDataId_MultistreamType                =  0x00100011, // 1048593
    CtsMedaDataId_StereoscpoicType               =  0x00100012, // 1048594
    CtsMedaDataId_HiResVideoCompressionFCC       =  0x00100013, // 1048595
    CtsMetaDataId_PulldownType                   =  0x00100014, // 1048596 プルダウン種
    CtsMetaDataId_PulldownSequenceNo             =  0x00100015, // 1048597 プルダウン静止画のシーケンス番号
    CtsMetaDataId_PulldownFrameRate              =  0x00100016, // 1048598 プルダウン逆変換後のフレームレート
    CtsMetaDataId_PulldownFieldOrder             =  0x00100017, // 1048599 プルダウン逆変換後のフィールドオーダー
    CtsMetaDataId_PulldownDuration               =  0x00100018, // 1048600 プルダウンクリップにしてはならない
    CtsMetaDataId_PulldownCapturePreMargin       =  0x00100019, // 1048601 プルダウンクリップにしてはならない
    CtsMetaDataId_PulldownCapturePostMargin      =  0x0010001A, // 1048602 プルダウンクリップにしてはならない
    CtsMetaDataId_PulldownDefaultPosterFrame     =  0x0010001B, // 1048603 プルダウンクリップにしてはならない
    CtsMetaDataId_CreateWaveformCacheInProjectFolder = 0x0010001C, // 1048604 プロジェクトフォルダーに波形キャッシュファイルを作成する
    CtsMetaDataId_CreateProxyInProjectFolder     =  0x0010001D, // 1048605 プロジェクトフォルダーにプロキシファイルを作成する

    // Provisional
    CtsMetaDataId_Provisional_HiResFileName      =  0x0010001E, // 1048606 2Kプロジェクトでの4K/SHVC素材の素材ファイル名
    
    // 音声タイプ指定
    CtsMetaDataId_AudioCodecType                 =  0x0010001F, // 1048607 指定されたオーディオタイプで解釈することを促す
    CtsMetaDataId_VideoTransformMatrix           =  0x00100020, // 1048608 4x4の行列
    CtsMetaDataId_GPSLocation                    =  0x00100021, // 1048609 GPS Location Data
    CtsMetaDataId_AudioBitstreamTypeAssign       =  0x00100022, // 1048610 ビットストリームタイプを指定する
    CtsMetaDataId_TolerantMediaCheck             =  0x00100023, // 1048611 緩和されたメディアチェック
    
    CtsMetaDataId_ColorGamutType                 =  0x00100024, // 1048612 ColorGamutタイプは、CtsColorSpaceType
    CtsMetaDataId_GammaType                      =  0x00100025, // 1048613 Gammaタイプは、CtsGammaType
    
    CtsMetaDataId_Prohibited_Area                =  0x00100026, // 1048614 被写体の権利処理が取れていない区間
    CtsMetaDataId_Prohibited_Area_Comment        =  0x00100027, // 1048615
    CtsMetaDataId_Warning_Area                   =  0x00100028, // 1048616
    CtsMetaDataId_Warning_Area_Comment           =  0x00100029, // 1048617
    
    /// <summary>
    /// The Exif_Native band, 0x001F0000 to 0x001FFFFF (65536 values), lies at the top of the hidden
    /// band, so a test against Hidden_Min and Hidden_Max alone also accepts Exif_Native ids.
    /// </summary>
    CtsMetaDataId_Exif_Native_Min                =  0x001F0000, // 2031616   
    CtsMetaDataId_Exif_Native_Max                =  0x001FFFFF, // 2097151

    /// <summary>
    /// Hidden_Max equals Exif_Native_Max, so both bands end on the same value.
    /// </summary>
    CtsMetaDataId_Hidden_Max                     =  0x001FFFFF, // 2097151 
    
    /// <summary>
    /// Exif_Display and Exif have identical bounds, 0x03000000 to 0x0300FFFF, so they name one band
    /// twice; its 65536 values cover every 16-bit Exif tag number.
    /// </summary>
    CtsMetaDataId_Exif_Display_Min               =     0x03000000,  // 50331648
    CtsMetaDataId_Exif_Display_Max               =     0x0300FFFF,  // 50397183
    
    CtsMetaDataId_Exif_Min                       =     0x03000000,  // 50331648
    CtsMetaDataId_Exif_Max                       =     0x0300FFFF,  // 50397183
    
    /// <summary>
    /// The core-reserved band starts right after the Exif band ends, 0x0300FFFF + 1 = 0x03010000,
    /// and runs to 0x0301FFFF.
    /// </summary>
    CtsMetaDataId_CtsCoreReserved_Min            =     0x03010000,  // 50397184
    CtsMetaDataId_CtsCoreReserved_Max            =     0x0301FFFF,  // 50462719

    // Items the application reads that have no public id: Exif tags at Exif_Min + the tag number,
    // the others in the core-reserved range.
    CtsMetaDataId_Width                          =     0x03000100,  // Exif ImageWidth
    CtsMetaDataId_Height                         =     0x03000101,  // Exif ImageLength
    CtsMetaDataId_Depth                          =     0x03000102,  // Exif BitsPerSample
    CtsMetaDataId_DPI                            =     0x0300011A,  // Exif XResolution
    CtsMetaDataId_Rating                         =     0x03004746,  // Exif Rating
    /// <summary>
    /// Worked example: the ExposureTime tag 0x829A (33434) added to Exif_Min 0x03000000 gives
    /// 0x0300829A, inside the Exif band.
    /// </summary>
    CtsMetaDataId_ExposureTime                   =     0x0300829A,  // Exif ExposureTime
    /// <summary>
    /// Type has the same value as CtsCoreReserved_Min, 0x03010000; the core-reserved items then
    /// count up by one to 0x03010007.
    /// </summary>
    CtsMetaDataId_Type                           =     0x03010000,
    CtsMetaDataId_Asp                            =     0x03010001,
    CtsMetaDataId_LatitudeArray                  =     0x03010002,
    CtsMetaDataId_LongitudeArray                 =     0x03010003,
    CtsMetaDataId_FileName                       =     0x03010004,
    CtsMetaDataId_PKRepresentativeThumbnail      =     0x03010005,
    CtsMetaDataId_PKOriginalRepresentativeThumbnail = 0x03010006,
    CtsMetaDataId_DCTitle                        =     0x03010007,
    
    
    
    /// <summary>
    /// User, 0x04000000 (67108864), lies above every band, including CtsCoreReserved_Max.
    /// </summary>
    CtsMetaDataId_User                           =     0x04000000,  // 67108864
  }
