/*
 * Exposes a native media-library core to managed code as static members of DaysCore, each
 * forwarding to a matching entry in DaysCorePINVOKE. Wrapper-object arguments cross as handles
 * from their getCPtr methods, enums cross as int, and strings, bools and numbers cross directly.
 * Pointer results come back as new wrapper objects, or as null when the native side returns a zero
 * pointer. Many methods then test DaysCorePINVOKE.SWIGPendingException and throw the exception the
 * native call left pending, which turns native errors into managed exceptions. Constants are read
 * from native getters, either once into readonly fields or again on every property access.
 */
using System;
using System.Runtime.InteropServices;
using LrdCoreDotNet;

/// <summary>
/// The class has no instance state; every member is static, and the only data it keeps is the
/// readonly fields at the end, filled in when the type's static fields are initialized.
/// </summary>
public class DaysCore {
  /// <summary>
  /// Forwards both unsigned values unchanged and always builds the wrapper with new, so the result
  /// is never null, unlike the factories below that first test for a zero pointer.
  /// </summary>
  public static CtsProcessTargetField MakeProcessTargetField(uint i, uint n) {
    CtsProcessTargetField ret = new CtsProcessTargetField(DaysCorePINVOKE.MakeProcessTargetField(i, n), true);
    return ret;
  }

  /// <summary>
  /// Passes the wrapper's handle and casts the native result to CtsField. The pending-exception
  /// test runs after the cast, so when the native side records an error the caller gets a thrown
  /// exception and never the cast value.
  /// </summary>
  public static CtsField GetField(CtsProcessTargetField field) {
    CtsField ret = (CtsField)DaysCorePINVOKE.GetField(CtsProcessTargetField.getCPtr(field));
    // Pending is set on the native side during the call just made; Retrieve hands back the stored
    // exception, and throwing it here means the method never returns ret.
    if (DaysCorePINVOKE.SWIGPendingException.Pending) throw DaysCorePINVOKE.SWIGPendingException.Retrieve();
    return ret;
  }

  /// <summary>
  /// Passes the language name as given. The parameterless overload below calls a separate native
  /// entry point rather than passing a default from here, so whatever default it uses is set
  /// natively.
  /// </summary>
  public static void LrdCoreInitialize(string pszLanguageName) {
    DaysCorePINVOKE.LrdCoreInitialize__SWIG_0(pszLanguageName);
    if (DaysCorePINVOKE.SWIGPendingException.Pending) throw DaysCorePINVOKE.SWIGPendingException.Retrieve();
  }

  /// <summary>
  /// Same pending-exception handling as the overload with a language name.
  /// </summary>
  public static void LrdCoreInitialize() {
    DaysCorePINVOKE.LrdCoreInitialize__SWIG_1();
    if (DaysCorePINVOKE.SWIGPendingException.Pending) throw DaysCorePINVOKE.SWIGPendingException.Retrieve();
  }

  /// <summary>
  /// Neither this nor LrdCoreUninitialize tests for a pending exception, so an error the native
  /// side records during shutdown is not thrown by these methods.
  /// </summary>
  public static void LrdCorePreUninitialize() {
    DaysCorePINVOKE.LrdCorePreUninitialize();
  }

  public static void LrdCoreUninitialize() {
    DaysCorePINVOKE.LrdCoreUninitialize();
  }

  /// <summary>
  /// Forwards with no arguments and no pending-exception test.
  /// </summary>
  public static void LrdCoreDisableCallbacks() {
    DaysCorePINVOKE.LrdCoreDisableCallbacks();
  }

  /// <summary>
  /// Tested for a pending exception, like both LrdCoreInitialize overloads.
  /// </summary>
  public static void LrdCoreInitializeLc() {
    DaysCorePINVOKE.LrdCoreInitializeLc();
    if (DaysCorePINVOKE.SWIGPendingException.Pending) throw DaysCorePINVOKE.SWIGPendingException.Retrieve();
  }

  /// <summary>
  /// The name is forwarded unchanged; a native error recorded while switching is thrown here.
  /// </summary>
  public static void LrdCoreChangeLanguage(string LanguageName) {
    DaysCorePINVOKE.LrdCoreChangeLanguage(LanguageName);
    if (DaysCorePINVOKE.SWIGPendingException.Pending) throw DaysCorePINVOKE.SWIGPendingException.Retrieve();
  }

  /// <summary>
  /// Wraps the raw pointer in a HandleRef with a null wrapper object, so the call keeps no managed
  /// object alive; the memory pException points to must stay valid until the native call returns.
  /// </summary>
  public static void LrdCoreGenerateCrashDump(IntPtr pException) {
    DaysCorePINVOKE.LrdCoreGenerateCrashDump(new HandleRef(null, pException));
  }

  /// <summary>
  /// Returns the marshalled native string with no pending-exception test; the other name and folder
  /// getters below share this form.
  /// </summary>
  public static string LrdDataFolder() {
    string ret = DaysCorePINVOKE.LrdDataFolder();
    return ret;
  }

  /// <summary>
  /// Casts the enum to int before the call, so the native side receives the raw number; a value not
  /// defined in LrdMediaDeviceType still crosses unchanged.
  /// </summary>
  public static string ConvertMediaIDToMediaString(LrdMediaDeviceType type) {
    string ret = DaysCorePINVOKE.ConvertMediaIDToMediaString((int)type);
    return ret;
  }

  public static string LrdContentDBName() {
    string ret = DaysCorePINVOKE.LrdContentDBName();
    return ret;
  }

  public static string LrdThumbnailFolderName() {
    string ret = DaysCorePINVOKE.LrdThumbnailFolderName();
    return ret;
  }

  public static string LrdThumbnailDBName() {
    string ret = DaysCorePINVOKE.LrdThumbnailDBName();
    return ret;
  }

  /// <summary>
  /// A property rather than a readonly field: each get calls the native getter again instead of
  /// keeping the value in managed code.
  /// </summary>
  public static ulong LrdSecondConstInvalid {
    get {
      ulong ret = DaysCorePINVOKE.LrdSecondConstInvalid_get();
      return ret;
    } 
  }

  /// <summary>
  /// Forwards format as given and returns the native string; a pending native error is thrown
  /// before ret is returned.
  /// </summary>
  public static string LrdLcGetErrorString(string format) {
    string ret = DaysCorePINVOKE.LrdLcGetErrorString(format);
    if (DaysCorePINVOKE.SWIGPendingException.Pending) throw DaysCorePINVOKE.SWIGPendingException.Retrieve();
    return ret;
  }

  /// <summary>
  /// Factory form used throughout: a zero native pointer becomes null, any other pointer is wrapped
  /// with the flag true. No pending-exception test follows, so the null test is the only outcome
  /// check here.
  /// </summary>
  public static ILrdAssetTime CreateAssetTime() {
    IntPtr cPtr = DaysCorePINVOKE.CreateAssetTime();
    ILrdAssetTime ret = (cPtr == IntPtr.Zero) ? null : new ILrdAssetTime(cPtr, true);
    return ret;
  }

  /// <summary>
  /// Same null-or-wrapper result as CreateAssetTime, with no pending-exception test.
  /// </summary>
  public static ILrdContentDB LrdCreateContentDB() {
    IntPtr cPtr = DaysCorePINVOKE.LrdCreateContentDB();
    ILrdContentDB ret = (cPtr == IntPtr.Zero) ? null : new ILrdContentDB(cPtr, true);
    return ret;
  }

  /// <summary>
  /// The three CreateMedia overloads drop trailing arguments from the right, each calling its own
  /// native entry point. The wrapper is built before the pending test, so on a native error the new
  /// wrapper is not returned and the exception is thrown instead.
  /// </summary>
  public static ILrdMedia CreateMedia(ILrdAsset pAsset, ILrdThumbnailManager pThumbnailManager, ILrdMediaApplicationSettings pApplicationSettings) {
    IntPtr cPtr = DaysCorePINVOKE.CreateMedia__SWIG_0(ILrdAsset.getCPtr(pAsset), ILrdThumbnailManager.getCPtr(pThumbnailManager), ILrdMediaApplicationSettings.getCPtr(pApplicationSettings));
    ILrdMedia ret = (cPtr == IntPtr.Zero) ? null : new ILrdMedia(cPtr, true);
    if (DaysCorePINVOKE.SWIGPendingException.Pending) throw DaysCorePINVOKE.SWIGPendingException.Retrieve();
    return ret;
  }

  /// <summary>
  /// Omits the application settings and calls the second native entry point.
  /// </summary>
  public static ILrdMedia CreateMedia(ILrdAsset pAsset, ILrdThumbnailManager pThumbnailManager) {
    IntPtr cPtr = DaysCorePINVOKE.CreateMedia__SWIG_1(ILrdAsset.getCPtr(pAsset), ILrdThumbnailManager.getCPtr(pThumbnailManager));
    ILrdMedia ret = (cPtr == IntPtr.Zero) ? null : new ILrdMedia(cPtr, true);
    if (DaysCorePINVOKE.SWIGPendingException.Pending) throw DaysCorePINVOKE.SWIGPendingException.Retrieve();
    return ret;
  }

  /// <summary>
  /// Passes only the asset; thumbnail manager and settings are left to the native entry point.
  /// </summary>
  public static ILrdMedia CreateMedia(ILrdAsset pAsset) {
    IntPtr cPtr = DaysCorePINVOKE.CreateMedia__SWIG_2(ILrdAsset.getCPtr(pAsset));
    ILrdMedia ret = (cPtr == IntPtr.Zero) ? null : new ILrdMedia(cPtr, true);
    if (DaysCorePINVOKE.SWIGPendingException.Pending) throw DaysCorePINVOKE.SWIGPendingException.Retrieve();
    return ret;
  }

  /// <summary>
  /// Passes the calendar day by handle; callers must be ready for null, which comes back whenever
  /// the native pointer is zero.
  /// </summary>
  public static ILrdAssetIDTime GetRepresentativeAsset(ILrdAssetCalendarDay pCalenderDay) {
    IntPtr cPtr = DaysCorePINVOKE.GetRepresentativeAsset(ILrdAssetCalendarDay.getCPtr(pCalenderDay));
    ILrdAssetIDTime ret = (cPtr == IntPtr.Zero) ? null : new ILrdAssetIDTime(cPtr, true);
    if (DaysCorePINVOKE.SWIGPendingException.Pending) throw DaysCorePINVOKE.SWIGPendingException.Retrieve();
    return ret;
  }

  /// <summary>
  /// Passes the whole media vector by handle along with the destination folder string; the result
  /// is a new executor wrapper or null.
  /// </summary>
  public static ILrdCopyExecuter GetMediaCopyExecuter(ILrdMediaVector medias, string destinationFolder) {
    IntPtr cPtr = DaysCorePINVOKE.GetMediaCopyExecuter(ILrdMediaVector.getCPtr(medias), destinationFolder);
    ILrdCopyExecuter ret = (cPtr == IntPtr.Zero) ? null : new ILrdCopyExecuter(cPtr, true);
    if (DaysCorePINVOKE.SWIGPendingException.Pending) throw DaysCorePINVOKE.SWIGPendingException.Retrieve();
    return ret;
  }

  /// <summary>
  /// Neither this nor CreateMediaController tests for a pending exception, so the null check is the
  /// only outcome check these two make.
  /// </summary>
  public static ILrdMediaControllerBuilder0 CreateMediaControllerBuilder() {
    IntPtr cPtr = DaysCorePINVOKE.CreateMediaControllerBuilder();
    ILrdMediaControllerBuilder0 ret = (cPtr == IntPtr.Zero) ? null : new ILrdMediaControllerBuilder0(cPtr, true);
    return ret;
  }

  /// <summary>
  /// Takes a content database and a thumbnail manager, both by handle, and wraps the returned
  /// controller with the flag true.
  /// </summary>
  public static ILrdMediaController CreateMediaController(ILrdContentDB pDB, ILrdThumbnailManager pThumbnailManager) {
    IntPtr cPtr = DaysCorePINVOKE.CreateMediaController(ILrdContentDB.getCPtr(pDB), ILrdThumbnailManager.getCPtr(pThumbnailManager));
    ILrdMediaController ret = (cPtr == IntPtr.Zero) ? null : new ILrdMediaController(cPtr, true);
    return ret;
  }

  /// <summary>
  /// Each get builds a new CtsFraction around the native pointer with the flag false, where the
  /// factories pass true; two reads give two distinct wrapper objects, so comparing them by
  /// reference is always false.
  /// </summary>
  public static CtsFraction POSTER_FRAME_DEFAULT_POSITION {
    get {
      IntPtr cPtr = DaysCorePINVOKE.POSTER_FRAME_DEFAULT_POSITION_get();
      CtsFraction ret = (cPtr == IntPtr.Zero) ? null : new CtsFraction(cPtr, false);
      return ret;
    } 
  }

  /// <summary>
  /// Takes only the content database; result is a new wrapper or null, then tested for a pending
  /// exception.
  /// </summary>
  public static ILrdOfflineSearchExecuter GetOfflineSearchExecuter(ILrdContentDB pILrdContentDB) {
    IntPtr cPtr = DaysCorePINVOKE.GetOfflineSearchExecuter(ILrdContentDB.getCPtr(pILrdContentDB));
    ILrdOfflineSearchExecuter ret = (cPtr == IntPtr.Zero) ? null : new ILrdOfflineSearchExecuter(cPtr, true);
    if (DaysCorePINVOKE.SWIGPendingException.Pending) throw DaysCorePINVOKE.SWIGPendingException.Retrieve();
    return ret;
  }

  /// <summary>
  /// Passes the database, the IDs to act on and a thumbnail manager, all by handle; the order of
  /// the three handles matches the native entry point.
  /// </summary>
  public static ILrdRestoreOffline GetRestoreOfflineExecuter(ILrdContentDB pILrdContentDB, ILrdAssetIDVector IDs, ILrdThumbnailManager pThumbnailManager) {
    IntPtr cPtr = DaysCorePINVOKE.GetRestoreOfflineExecuter(ILrdContentDB.getCPtr(pILrdContentDB), ILrdAssetIDVector.getCPtr(IDs), ILrdThumbnailManager.getCPtr(pThumbnailManager));
    ILrdRestoreOffline ret = (cPtr == IntPtr.Zero) ? null : new ILrdRestoreOffline(cPtr, true);
    if (DaysCorePINVOKE.SWIGPendingException.Pending) throw DaysCorePINVOKE.SWIGPendingException.Retrieve();
    return ret;
  }

  /// <summary>
  /// Same shape as GetOfflineSearchExecuter, with a different native entry point and result type.
  /// </summary>
  public static ILrdDuplicateSearchExecutor GetDuplicateSearchExecutor(ILrdContentDB pILrdContentDB) {
    IntPtr cPtr = DaysCorePINVOKE.GetDuplicateSearchExecutor(ILrdContentDB.getCPtr(pILrdContentDB));
    ILrdDuplicateSearchExecutor ret = (cPtr == IntPtr.Zero) ? null : new ILrdDuplicateSearchExecutor(cPtr, true);
    if (DaysCorePINVOKE.SWIGPendingException.Pending) throw DaysCorePINVOKE.SWIGPendingException.Retrieve();
    return ret;
  }

  /// <summary>
  /// Single-asset counterpart of GetMediaCopyExecuter: same destination string, same
  /// null-or-wrapper result.
  /// </summary>
  public static ILrdCopyExecuter GetMediaAssetCopyExecuter(ILrdMediaAsset pMediaAsset, string destinationFolder) {
    IntPtr cPtr = DaysCorePINVOKE.GetMediaAssetCopyExecuter(ILrdMediaAsset.getCPtr(pMediaAsset), destinationFolder);
    ILrdCopyExecuter ret = (cPtr == IntPtr.Zero) ? null : new ILrdCopyExecuter(cPtr, true);
    if (DaysCorePINVOKE.SWIGPendingException.Pending) throw DaysCorePINVOKE.SWIGPendingException.Retrieve();
    return ret;
  }

  /// <summary>
  /// bNuke is forwarded as a bool. This overload also passes pendingAssetIDs by handle, while the
  /// three-argument one calls a separate native entry point that takes no such vector.
  /// </summary>
  public static void MoveToSystemTrashBox(ILrdContentDB pILrdContentDB, ILrdAssetIDVector deleteAssetIDs, bool bNuke, ILrdAssetIDVector pendingAssetIDs) {
    DaysCorePINVOKE.MoveToSystemTrashBox__SWIG_0(ILrdContentDB.getCPtr(pILrdContentDB), ILrdAssetIDVector.getCPtr(deleteAssetIDs), bNuke, ILrdAssetIDVector.getCPtr(pendingAssetIDs));
    if (DaysCorePINVOKE.SWIGPendingException.Pending) throw DaysCorePINVOKE.SWIGPendingException.Retrieve();
  }

  /// <summary>
  /// Calls the second native entry point, which receives no pending-ID vector.
  /// </summary>
  public static void MoveToSystemTrashBox(ILrdContentDB pILrdContentDB, ILrdAssetIDVector deleteAssetIDs, bool bNuke) {
    DaysCorePINVOKE.MoveToSystemTrashBox__SWIG_1(ILrdContentDB.getCPtr(pILrdContentDB), ILrdAssetIDVector.getCPtr(deleteAssetIDs), bNuke);
    if (DaysCorePINVOKE.SWIGPendingException.Pending) throw DaysCorePINVOKE.SWIGPendingException.Retrieve();
  }

  /// <summary>
  /// Returns the native bool after a pending-exception test, so a native error is thrown rather
  /// than read as false.
  /// </summary>
  public static bool ExistsMediaSource(ILrdContentDB pILrdContentDB, ILrdMediaAsset pMediaAsset) {
    bool ret = DaysCorePINVOKE.ExistsMediaSource(ILrdContentDB.getCPtr(pILrdContentDB), ILrdMediaAsset.getCPtr(pMediaAsset));
    if (DaysCorePINVOKE.SWIGPendingException.Pending) throw DaysCorePINVOKE.SWIGPendingException.Retrieve();
    return ret;
  }

  /// <summary>
  /// Unlike its neighbours, returns the native bool with no pending-exception test.
  /// </summary>
  public static bool ExistBulkImage(ILrdContentDB pILrdContentDB, ILrdBulkCopyFile pBulkCopyFile) {
    bool ret = DaysCorePINVOKE.ExistBulkImage(ILrdContentDB.getCPtr(pILrdContentDB), ILrdBulkCopyFile.getCPtr(pBulkCopyFile));
    return ret;
  }

  /// <summary>
  /// Keyed by an import-log ID passed by handle; a native error is thrown before the bool is
  /// returned.
  /// </summary>
  public static bool IsUnchangedBulkImageFiles(ILrdContentDB pILrdContentDB, LrdImportLogID logID) {
    bool ret = DaysCorePINVOKE.IsUnchangedBulkImageFiles(ILrdContentDB.getCPtr(pILrdContentDB), LrdImportLogID.getCPtr(logID));
    if (DaysCorePINVOKE.SWIGPendingException.Pending) throw DaysCorePINVOKE.SWIGPendingException.Retrieve();
    return ret;
  }

  /// <summary>
  /// The three Register overloads pick a native entry point by how many of thumbnail manager and
  /// metadata are supplied; the result wrapper is null when the native pointer is zero.
  /// </summary>
  public static ILrdRegisterResult Register(ILrdContentDB pILrdContentDB, ILrdMediaAsset pMediaAsset, ILrdThumbnailManager pThumbnailManager, LrdAssetRegistrarMetadata pMetadata) {
    IntPtr cPtr = DaysCorePINVOKE.Register__SWIG_0(ILrdContentDB.getCPtr(pILrdContentDB), ILrdMediaAsset.getCPtr(pMediaAsset), ILrdThumbnailManager.getCPtr(pThumbnailManager), LrdAssetRegistrarMetadata.getCPtr(pMetadata));
    ILrdRegisterResult ret = (cPtr == IntPtr.Zero) ? null : new ILrdRegisterResult(cPtr, true);
    if (DaysCorePINVOKE.SWIGPendingException.Pending) throw DaysCorePINVOKE.SWIGPendingException.Retrieve();
    return ret;
  }

  /// <summary>
  /// Omits the metadata and calls the second native entry point.
  /// </summary>
  public static ILrdRegisterResult Register(ILrdContentDB pILrdContentDB, ILrdMediaAsset pMediaAsset, ILrdThumbnailManager pThumbnailManager) {
    IntPtr cPtr = DaysCorePINVOKE.Register__SWIG_1(ILrdContentDB.getCPtr(pILrdContentDB), ILrdMediaAsset.getCPtr(pMediaAsset), ILrdThumbnailManager.getCPtr(pThumbnailManager));
    ILrdRegisterResult ret = (cPtr == IntPtr.Zero) ? null : new ILrdRegisterResult(cPtr, true);
    if (DaysCorePINVOKE.SWIGPendingException.Pending) throw DaysCorePINVOKE.SWIGPendingException.Retrieve();
    return ret;
  }

  /// <summary>
  /// Passes only database and asset to the third native entry point.
  /// </summary>
  public static ILrdRegisterResult Register(ILrdContentDB pILrdContentDB, ILrdMediaAsset pMediaAsset) {
    IntPtr cPtr = DaysCorePINVOKE.Register__SWIG_2(ILrdContentDB.getCPtr(pILrdContentDB), ILrdMediaAsset.getCPtr(pMediaAsset));
    ILrdRegisterResult ret = (cPtr == IntPtr.Zero) ? null : new ILrdRegisterResult(cPtr, true);
    if (DaysCorePINVOKE.SWIGPendingException.Pending) throw DaysCorePINVOKE.SWIGPendingException.Retrieve();
    return ret;
  }

  /// <summary>
  /// Returns the native bool directly; no wrapper is built, and a native error is thrown instead of
  /// returning it.
  /// </summary>
  public static bool Update(ILrdContentDB pILrdContentDB, ILrdMediaAsset pMediaAsset, ILrdThumbnailManager pThumbnailManager) {
    bool ret = DaysCorePINVOKE.Update(ILrdContentDB.getCPtr(pILrdContentDB), ILrdMediaAsset.getCPtr(pMediaAsset), ILrdThumbnailManager.getCPtr(pThumbnailManager));
    if (DaysCorePINVOKE.SWIGPendingException.Pending) throw DaysCorePINVOKE.SWIGPendingException.Retrieve();
    return ret;
  }

  /// <summary>
  /// nocheckDuplicate is forwarded as a bool; the shorter overloads call separate native entry
  /// points rather than supplying a value here.
  /// </summary>
  public static ILrdRegisterExecutor GetRegisterExecutor(ILrdContentDB pILrdContentDB, ILrdMediaAssetVector vecMediaAssets, ILrdThumbnailManager pThumbnailManager, bool nocheckDuplicate) {
    IntPtr cPtr = DaysCorePINVOKE.GetRegisterExecutor__SWIG_0(ILrdContentDB.getCPtr(pILrdContentDB), ILrdMediaAssetVector.getCPtr(vecMediaAssets), ILrdThumbnailManager.getCPtr(pThumbnailManager), nocheckDuplicate);
    ILrdRegisterExecutor ret = (cPtr == IntPtr.Zero) ? null : new ILrdRegisterExecutor(cPtr, true);
    if (DaysCorePINVOKE.SWIGPendingException.Pending) throw DaysCorePINVOKE.SWIGPendingException.Retrieve();
    return ret;
  }

  /// <summary>
  /// Omits the duplicate flag and calls the second native entry point.
  /// </summary>
  public static ILrdRegisterExecutor GetRegisterExecutor(ILrdContentDB pILrdContentDB, ILrdMediaAssetVector vecMediaAssets, ILrdThumbnailManager pThumbnailManager) {
    IntPtr cPtr = DaysCorePINVOKE.GetRegisterExecutor__SWIG_1(ILrdContentDB.getCPtr(pILrdContentDB), ILrdMediaAssetVector.getCPtr(vecMediaAssets), ILrdThumbnailManager.getCPtr(pThumbnailManager));
    ILrdRegisterExecutor ret = (cPtr == IntPtr.Zero) ? null : new ILrdRegisterExecutor(cPtr, true);
    if (DaysCorePINVOKE.SWIGPendingException.Pending) throw DaysCorePINVOKE.SWIGPendingException.Retrieve();
    return ret;
  }

  /// <summary>
  /// Passes only database and asset vector to the third native entry point.
  /// </summary>
  public static ILrdRegisterExecutor GetRegisterExecutor(ILrdContentDB pILrdContentDB, ILrdMediaAssetVector vecMediaAssets) {
    IntPtr cPtr = DaysCorePINVOKE.GetRegisterExecutor__SWIG_2(ILrdContentDB.getCPtr(pILrdContentDB), ILrdMediaAssetVector.getCPtr(vecMediaAssets));
    ILrdRegisterExecutor ret = (cPtr == IntPtr.Zero) ? null : new ILrdRegisterExecutor(cPtr, true);
    if (DaysCorePINVOKE.SWIGPendingException.Pending) throw DaysCorePINVOKE.SWIGPendingException.Retrieve();
    return ret;
  }

  /// <summary>
  /// Passes the ID vector by handle; the result is a new wrapper or null, then tested for a pending
  /// exception.
  /// </summary>
  public static ILrdRegisterAsSequenceResult RegisterAsSequence(ILrdContentDB pILrdContentDB, ILrdAssetIDVector assetIDs, ILrdThumbnailManager pThumbnailManager) {
    IntPtr cPtr = DaysCorePINVOKE.RegisterAsSequence__SWIG_0(ILrdContentDB.getCPtr(pILrdContentDB), ILrdAssetIDVector.getCPtr(assetIDs), ILrdThumbnailManager.getCPtr(pThumbnailManager));
    ILrdRegisterAsSequenceResult ret = (cPtr == IntPtr.Zero) ? null : new ILrdRegisterAsSequenceResult(cPtr, true);
    if (DaysCorePINVOKE.SWIGPendingException.Pending) throw DaysCorePINVOKE.SWIGPendingException.Retrieve();
    return ret;
  }

  /// <summary>
  /// Omits the thumbnail manager and calls the second native entry point.
  /// </summary>
  public static ILrdRegisterAsSequenceResult RegisterAsSequence(ILrdContentDB pILrdContentDB, ILrdAssetIDVector assetIDs) {
    IntPtr cPtr = DaysCorePINVOKE.RegisterAsSequence__SWIG_1(ILrdContentDB.getCPtr(pILrdContentDB), ILrdAssetIDVector.getCPtr(assetIDs));
    ILrdRegisterAsSequenceResult ret = (cPtr == IntPtr.Zero) ? null : new ILrdRegisterAsSequenceResult(cPtr, true);
    if (DaysCorePINVOKE.SWIGPendingException.Pending) throw DaysCorePINVOKE.SWIGPendingException.Retrieve();
    return ret;
  }

  /// <summary>
  /// Builds the result vector with new and no zero-pointer test, so it is never null; the
  /// pending-exception test then decides whether it is returned or an exception is thrown instead.
  /// </summary>
  public static ILrdAssetIDVector CancelSequence(ILrdContentDB pILrdContentDB, LrdAssetID assetID, ILrdThumbnailManager pThumbnailManager) {
    ILrdAssetIDVector ret = new ILrdAssetIDVector(DaysCorePINVOKE.CancelSequence__SWIG_0(ILrdContentDB.getCPtr(pILrdContentDB), LrdAssetID.getCPtr(assetID), ILrdThumbnailManager.getCPtr(pThumbnailManager)), true);
    if (DaysCorePINVOKE.SWIGPendingException.Pending) throw DaysCorePINVOKE.SWIGPendingException.Retrieve();
    return ret;
  }

  /// <summary>
  /// Same never-null result as the three-argument overload, without a thumbnail manager.
  /// </summary>
  public static ILrdAssetIDVector CancelSequence(ILrdContentDB pILrdContentDB, LrdAssetID assetID) {
    ILrdAssetIDVector ret = new ILrdAssetIDVector(DaysCorePINVOKE.CancelSequence__SWIG_1(ILrdContentDB.getCPtr(pILrdContentDB), LrdAssetID.getCPtr(assetID)), true);
    if (DaysCorePINVOKE.SWIGPendingException.Pending) throw DaysCorePINVOKE.SWIGPendingException.Retrieve();
    return ret;
  }

  /// <summary>
  /// Keyed by an import-log ID; a native error is thrown instead of the bool being returned.
  /// </summary>
  public static bool CanMoveToSystemTrashBox(ILrdContentDB pILrdContentDB, LrdImportLogID logID) {
    bool ret = DaysCorePINVOKE.CanMoveToSystemTrashBox(ILrdContentDB.getCPtr(pILrdContentDB), LrdImportLogID.getCPtr(logID));
    if (DaysCorePINVOKE.SWIGPendingException.Pending) throw DaysCorePINVOKE.SWIGPendingException.Retrieve();
    return ret;
  }

  /// <summary>
  /// Same form as CanMoveToSystemTrashBox with a different native query.
  /// </summary>
  public static bool HasFavoritesOrAlbum(ILrdContentDB pILrdContentDB, LrdImportLogID logID) {
    bool ret = DaysCorePINVOKE.HasFavoritesOrAlbum(ILrdContentDB.getCPtr(pILrdContentDB), LrdImportLogID.getCPtr(logID));
    if (DaysCorePINVOKE.SWIGPendingException.Pending) throw DaysCorePINVOKE.SWIGPendingException.Retrieve();
    return ret;
  }

  /// <summary>
  /// Returns the raw native pointer unwrapped, so no wrapper here takes charge of it and
  /// IntPtr.Zero passes through unchanged.
  /// </summary>
  public static IntPtr GetImportLogIcon(ILrdContentDB pILrdContentDB, LrdImportLogID logID) {
    IntPtr ret = DaysCorePINVOKE.GetImportLogIcon(ILrdContentDB.getCPtr(pILrdContentDB), LrdImportLogID.getCPtr(logID));
    if (DaysCorePINVOKE.SWIGPendingException.Pending) throw DaysCorePINVOKE.SWIGPendingException.Retrieve();
    return ret;
  }

  /// <summary>
  /// No arguments and no pending-exception test; the manager comes back as a new wrapper or null.
  /// </summary>
  public static ILrdMediaDeviceManager GetMediaDeviceManager() {
    IntPtr cPtr = DaysCorePINVOKE.GetMediaDeviceManager();
    ILrdMediaDeviceManager ret = (cPtr == IntPtr.Zero) ? null : new ILrdMediaDeviceManager(cPtr, true);
    return ret;
  }

  /// <summary>
  /// Takes a general device command and asks the native side for a narrower interface; a zero
  /// pointer becomes null. None of the six Query methods tests for a pending exception, so callers
  /// should check for null.
  /// </summary>
  public static ILrdMediaDeviceRegisterCommand QueryRegisterCommandInterface(ILrdMediaDeviceCommand p) {
    IntPtr cPtr = DaysCorePINVOKE.QueryRegisterCommandInterface(ILrdMediaDeviceCommand.getCPtr(p));
    ILrdMediaDeviceRegisterCommand ret = (cPtr == IntPtr.Zero) ? null : new ILrdMediaDeviceRegisterCommand(cPtr, true);
    return ret;
  }

  /// <summary>
  /// Same query form as QueryRegisterCommandInterface, for the transfer interface.
  /// </summary>
  public static ILrdMediaDeviceTransferCommand QueryTransferCommandInterface(ILrdMediaDeviceCommand p) {
    IntPtr cPtr = DaysCorePINVOKE.QueryTransferCommandInterface(ILrdMediaDeviceCommand.getCPtr(p));
    ILrdMediaDeviceTransferCommand ret = (cPtr == IntPtr.Zero) ? null : new ILrdMediaDeviceTransferCommand(cPtr, true);
    return ret;
  }

  /// <summary>
  /// Same query form, for the open-player interface.
  /// </summary>
  public static ILrdMediaDeviceOpenPlayerCommand QueryOpenPlayerCommandInterface(ILrdMediaDeviceCommand p) {
    IntPtr cPtr = DaysCorePINVOKE.QueryOpenPlayerCommandInterface(ILrdMediaDeviceCommand.getCPtr(p));
    ILrdMediaDeviceOpenPlayerCommand ret = (cPtr == IntPtr.Zero) ? null : new ILrdMediaDeviceOpenPlayerCommand(cPtr, true);
    return ret;
  }

  /// <summary>
  /// Same query form, for the bulk-import interface.
  /// </summary>
  public static ILrdMediaDeviceBulkImportCommand QueryBulkImportCommandInterface(ILrdMediaDeviceCommand p) {
    IntPtr cPtr = DaysCorePINVOKE.QueryBulkImportCommandInterface(ILrdMediaDeviceCommand.getCPtr(p));
    ILrdMediaDeviceBulkImportCommand ret = (cPtr == IntPtr.Zero) ? null : new ILrdMediaDeviceBulkImportCommand(cPtr, true);
    return ret;
  }

  /// <summary>
  /// The two import-log queries take ILrdMediaCommand, the type CreateMediaCommand returns, rather
  /// than ILrdMediaDeviceCommand.
  /// </summary>
  public static ILrdMediaImportLogVerifyCommand QueryImportLogVerifyCommandInterface(ILrdMediaCommand p) {
    IntPtr cPtr = DaysCorePINVOKE.QueryImportLogVerifyCommandInterface(ILrdMediaCommand.getCPtr(p));
    ILrdMediaImportLogVerifyCommand ret = (cPtr == IntPtr.Zero) ? null : new ILrdMediaImportLogVerifyCommand(cPtr, true);
    return ret;
  }

  /// <summary>
  /// Same query form as QueryImportLogVerifyCommandInterface, for the delete interface.
  /// </summary>
  public static ILrdMediaImportLogDeleteCommand QueryImportLogDeleteCommandInterface(ILrdMediaCommand p) {
    IntPtr cPtr = DaysCorePINVOKE.QueryImportLogDeleteCommandInterface(ILrdMediaCommand.getCPtr(p));
    ILrdMediaImportLogDeleteCommand ret = (cPtr == IntPtr.Zero) ? null : new ILrdMediaImportLogDeleteCommand(cPtr, true);
    return ret;
  }

  /// <summary>
  /// Casts the command ID enum to int before the call, so an undefined enum value still crosses
  /// unchanged; the result is tested for a pending exception.
  /// </summary>
  public static ILrdMediaCommand CreateMediaCommand(LrdMediaCommandID id) {
    IntPtr cPtr = DaysCorePINVOKE.CreateMediaCommand((int)id);
    ILrdMediaCommand ret = (cPtr == IntPtr.Zero) ? null : new ILrdMediaCommand(cPtr, true);
    if (DaysCorePINVOKE.SWIGPendingException.Pending) throw DaysCorePINVOKE.SWIGPendingException.Retrieve();
    return ret;
  }

  /// <summary>
  /// Returns a new player wrapper or null, then throws any native error left pending.
  /// </summary>
  public static ILrdMediaPlayer LrdCreateMediaPlayer() {
    IntPtr cPtr = DaysCorePINVOKE.LrdCreateMediaPlayer();
    ILrdMediaPlayer ret = (cPtr == IntPtr.Zero) ? null : new ILrdMediaPlayer(cPtr, true);
    if (DaysCorePINVOKE.SWIGPendingException.Pending) throw DaysCorePINVOKE.SWIGPendingException.Retrieve();
    return ret;
  }

  /// <summary>
  /// Same form as LrdCreateMediaPlayer, for the player view.
  /// </summary>
  public static ILrdMediaPlayerView LrdCreateMediaPlayerView() {
    IntPtr cPtr = DaysCorePINVOKE.LrdCreateMediaPlayerView();
    ILrdMediaPlayerView ret = (cPtr == IntPtr.Zero) ? null : new ILrdMediaPlayerView(cPtr, true);
    if (DaysCorePINVOKE.SWIGPendingException.Pending) throw DaysCorePINVOKE.SWIGPendingException.Retrieve();
    return ret;
  }

  /// <summary>
  /// Returns a new thumbnail manager wrapper or null, with no pending-exception test.
  /// </summary>
  public static ILrdThumbnailManager LrdCreateThumbnailManager() {
    IntPtr cPtr = DaysCorePINVOKE.LrdCreateThumbnailManager();
    ILrdThumbnailManager ret = (cPtr == IntPtr.Zero) ? null : new ILrdThumbnailManager(cPtr, true);
    return ret;
  }

  /// <summary>
  /// The exception flag is forwarded as given; the one-argument overload calls a separate native
  /// entry point, so its behaviour without the flag is set natively.
  /// </summary>
  public static string ConvertURIToFilePath(string uri, bool exception) {
    string ret = DaysCorePINVOKE.ConvertURIToFilePath__SWIG_0(uri, exception);
    if (DaysCorePINVOKE.SWIGPendingException.Pending) throw DaysCorePINVOKE.SWIGPendingException.Retrieve();
    return ret;
  }

  /// <summary>
  /// Calls the second native entry point; a pending native error is thrown.
  /// </summary>
  public static string ConvertURIToFilePath(string uri) {
    string ret = DaysCorePINVOKE.ConvertURIToFilePath__SWIG_1(uri);
    if (DaysCorePINVOKE.SWIGPendingException.Pending) throw DaysCorePINVOKE.SWIGPendingException.Retrieve();
    return ret;
  }

  /// <summary>
  /// Forwards the path string unchanged and throws any pending native error.
  /// </summary>
  public static string ConvertFilePathToURI(string filepath) {
    string ret = DaysCorePINVOKE.ConvertFilePathToURI(filepath);
    if (DaysCorePINVOKE.SWIGPendingException.Pending) throw DaysCorePINVOKE.SWIGPendingException.Retrieve();
    return ret;
  }

  /// <summary>
  /// Same string-in, string-out form as ConvertFilePathToURI.
  /// </summary>
  public static string ConvertURIToURIBaseName(string uri) {
    string ret = DaysCorePINVOKE.ConvertURIToURIBaseName(uri);
    if (DaysCorePINVOKE.SWIGPendingException.Pending) throw DaysCorePINVOKE.SWIGPendingException.Retrieve();
    return ret;
  }

  /// <summary>
  /// Paired overloads as with ConvertURIToFilePath: the flag is forwarded, and the short form uses
  /// its own native entry point.
  /// </summary>
  public static string GetSchema(string uri, bool exception) {
    string ret = DaysCorePINVOKE.GetSchema__SWIG_0(uri, exception);
    if (DaysCorePINVOKE.SWIGPendingException.Pending) throw DaysCorePINVOKE.SWIGPendingException.Retrieve();
    return ret;
  }

  /// <summary>
  /// Calls the second native entry point, without the flag.
  /// </summary>
  public static string GetSchema(string uri) {
    string ret = DaysCorePINVOKE.GetSchema__SWIG_1(uri);
    if (DaysCorePINVOKE.SWIGPendingException.Pending) throw DaysCorePINVOKE.SWIGPendingException.Retrieve();
    return ret;
  }

  /// <summary>
  /// Forwards both strings in order, so swapping lhs and rhs changes what is asked; a native error
  /// is thrown before the bool is returned.
  /// </summary>
  public static bool URIPriorityLess(string lhs, string rhs) {
    bool ret = DaysCorePINVOKE.URIPriorityLess(lhs, rhs);
    if (DaysCorePINVOKE.SWIGPendingException.Pending) throw DaysCorePINVOKE.SWIGPendingException.Retrieve();
    return ret;
  }

  /// <summary>
  /// Forwards the string unchanged and returns the native result, throwing any pending error.
  /// </summary>
  public static string PercentEncode(string str) {
    string ret = DaysCorePINVOKE.PercentEncode(str);
    if (DaysCorePINVOKE.SWIGPendingException.Pending) throw DaysCorePINVOKE.SWIGPendingException.Retrieve();
    return ret;
  }

  /// <summary>
  /// Same form as PercentEncode, with its own native entry point.
  /// </summary>
  public static string PercentDecode(string str) {
    string ret = DaysCorePINVOKE.PercentDecode(str);
    if (DaysCorePINVOKE.SWIGPendingException.Pending) throw DaysCorePINVOKE.SWIGPendingException.Retrieve();
    return ret;
  }

  /// <summary>
  /// relativePath goes first and baseURI second, matching the native parameter order; swapping them
  /// passes the wrong roles.
  /// </summary>
  public static string GetAbsoluteURI(string relativePath, string baseURI) {
    string ret = DaysCorePINVOKE.GetAbsoluteURI(relativePath, baseURI);
    if (DaysCorePINVOKE.SWIGPendingException.Pending) throw DaysCorePINVOKE.SWIGPendingException.Retrieve();
    return ret;
  }

  /// <summary>
  /// Takes the timecode as a uint and returns the native string with no pending-exception test.
  /// </summary>
  public static string ConvertTimeCodeToString(uint tc) {
    string ret = DaysCorePINVOKE.ConvertTimeCodeToString(tc);
    return ret;
  }

  /// <summary>
  /// Forwards the frame number, the video info by handle and the drop-frame default flag; the
  /// result string is returned after a pending-exception test.
  /// </summary>
  public static string ConvertFrame2TimeCodeString(int frame, ICtsVideoInfo pInfo, bool bDefaultDF) {
    string ret = DaysCorePINVOKE.ConvertFrame2TimeCodeString(frame, ICtsVideoInfo.getCPtr(pInfo), bDefaultDF);
    if (DaysCorePINVOKE.SWIGPendingException.Pending) throw DaysCorePINVOKE.SWIGPendingException.Retrieve();
    return ret;
  }

  /// <summary>
  /// Forwards the seconds as ulong, the rate by handle and the total frame count as int; the native
  /// result is returned as int.
  /// </summary>
  public static int ConvertSec2Frame(ulong sec, CtsFraction rate, int totalFrames) {
    int ret = DaysCorePINVOKE.ConvertSec2Frame(sec, CtsFraction.getCPtr(rate), totalFrames);
    if (DaysCorePINVOKE.SWIGPendingException.Pending) throw DaysCorePINVOKE.SWIGPendingException.Retrieve();
    return ret;
  }

  /// <summary>
  /// Returns a new settings wrapper or null, with no pending-exception test.
  /// </summary>
  public static ILrdUserSetting GetUserSetting() {
    IntPtr cPtr = DaysCorePINVOKE.GetUserSetting();
    ILrdUserSetting ret = (cPtr == IntPtr.Zero) ? null : new ILrdUserSetting(cPtr, true);
    return ret;
  }

  /// <summary>
  /// Returns the native path string directly, with no pending-exception test.
  /// </summary>
  public static string GetContentDBPath() {
    string ret = DaysCorePINVOKE.GetContentDBPath();
    return ret;
  }

  /// <summary>
  /// Same form as GetContentDBPath.
  /// </summary>
  public static string GetThumbnailDBPath() {
    string ret = DaysCorePINVOKE.GetThumbnailDBPath();
    return ret;
  }

  /// <summary>
  /// Returns the native bool directly, with no pending-exception test.
  /// </summary>
  public static bool CanUseQuickSyncVideo() {
    bool ret = DaysCorePINVOKE.CanUseQuickSyncVideo();
    return ret;
  }

  /// <summary>
  /// Returns the native bool after a pending-exception test, so a native error is thrown rather
  /// than read as false.
  /// </summary>
  public static bool LaunchEdius() {
    bool ret = DaysCorePINVOKE.LaunchEdius();
    if (DaysCorePINVOKE.SWIGPendingException.Pending) throw DaysCorePINVOKE.SWIGPendingException.Retrieve();
    return ret;
  }

  /// <summary>
  /// Each readonly field is filled by a native getter once, during static field initialization, and
  /// never refreshed; if a getter throws there, the runtime raises TypeInitializationException and
  /// every later use of DaysCore fails the same way.
  /// </summary>
  public readonly static int CtsSampleConstInfinite = DaysCorePINVOKE.CtsSampleConstInfinite_get();
  public readonly static int CtsSampleConstMinusInfinite = DaysCorePINVOKE.CtsSampleConstMinusInfinite_get();
  public readonly static int CtsSampleConstInvalid = DaysCorePINVOKE.CtsSampleConstInvalid_get();
  public readonly static int CtsFrameFixedConstInfinite = DaysCorePINVOKE.CtsFrameFixedConstInfinite_get();
  public readonly static int CtsFrameFixedConstMinusInfinite = DaysCorePINVOKE.CtsFrameFixedConstMinusInfinite_get();
  public readonly static int CtsFrameFixedConstInvalid = DaysCorePINVOKE.CtsFrameFixedConstInvalid_get();
  public readonly static int CtsSampleFixedConstInfinite = DaysCorePINVOKE.CtsSampleFixedConstInfinite_get();
  public readonly static int CtsSampleFixedConstInvalid = DaysCorePINVOKE.CtsSampleFixedConstInvalid_get();
  /// <summary>
  /// The timecode constants come in Mask and Bits pairs for each timecode part; their values are
  /// defined natively, so nothing in this class fixes a layout.
  /// </summary>
  public readonly static int CtsTimeCodeConstNoInfo = DaysCorePINVOKE.CtsTimeCodeConstNoInfo_get();
  public readonly static int CtsTimeCodeConstHoursMask = DaysCorePINVOKE.CtsTimeCodeConstHoursMask_get();
  public readonly static int CtsTimeCodeConstHoursBits = DaysCorePINVOKE.CtsTimeCodeConstHoursBits_get();
  public readonly static int CtsTimeCodeConstHTensMask = DaysCorePINVOKE.CtsTimeCodeConstHTensMask_get();
  public readonly static int CtsTimeCodeConstHTensBits = DaysCorePINVOKE.CtsTimeCodeConstHTensBits_get();
  public readonly static int CtsTimeCodeConstHUnitsMask = DaysCorePINVOKE.CtsTimeCodeConstHUnitsMask_get();
  public readonly static int CtsTimeCodeConstHUnitsBits = DaysCorePINVOKE.CtsTimeCodeConstHUnitsBits_get();
  public readonly static int CtsTimeCodeConstMinutesMask = DaysCorePINVOKE.CtsTimeCodeConstMinutesMask_get();
  public readonly static int CtsTimeCodeConstMinutesBits = DaysCorePINVOKE.CtsTimeCodeConstMinutesBits_get();
  public readonly static int CtsTimeCodeConstMTensMask = DaysCorePINVOKE.CtsTimeCodeConstMTensMask_get();
  public readonly static int CtsTimeCodeConstMTensBits = DaysCorePINVOKE.CtsTimeCodeConstMTensBits_get();
  public readonly static int CtsTimeCodeConstMUnitsMask = DaysCorePINVOKE.CtsTimeCodeConstMUnitsMask_get();
  public readonly static int CtsTimeCodeConstMUnitsBits = DaysCorePINVOKE.CtsTimeCodeConstMUnitsBits_get();
  public readonly static int CtsTimeCodeConstSecondsMask = DaysCorePINVOKE.CtsTimeCodeConstSecondsMask_get();
  public readonly static int CtsTimeCodeConstSecondsBits = DaysCorePINVOKE.CtsTimeCodeConstSecondsBits_get();
  public readonly static int CtsTimeCodeConstSTensMask = DaysCorePINVOKE.CtsTimeCodeConstSTensMask_get();
  public readonly static int CtsTimeCodeConstSTensBits = DaysCorePINVOKE.CtsTimeCodeConstSTensBits_get();
  public readonly static int CtsTimeCodeConstSUnitsMask = DaysCorePINVOKE.CtsTimeCodeConstSUnitsMask_get();
  public readonly static int CtsTimeCodeConstSUnitsBits = DaysCorePINVOKE.CtsTimeCodeConstSUnitsBits_get();
  public readonly static int CtsTimeCodeConstFramesMask = DaysCorePINVOKE.CtsTimeCodeConstFramesMask_get();
  public readonly static int CtsTimeCodeConstFramesBits = DaysCorePINVOKE.CtsTimeCodeConstFramesBits_get();
  public readonly static int CtsTimeCodeConstFTensMask = DaysCorePINVOKE.CtsTimeCodeConstFTensMask_get();
  public readonly static int CtsTimeCodeConstFTensBits = DaysCorePINVOKE.CtsTimeCodeConstFTensBits_get();
  public readonly static int CtsTimeCodeConstFUnitsMask = DaysCorePINVOKE.CtsTimeCodeConstFUnitsMask_get();
  public readonly static int CtsTimeCodeConstFUnitsBits = DaysCorePINVOKE.CtsTimeCodeConstFUnitsBits_get();
  public readonly static int CtsTimeCodeConstField30Mask = DaysCorePINVOKE.CtsTimeCodeConstField30Mask_get();
  public readonly static int CtsTimeCodeConstField30Bits = DaysCorePINVOKE.CtsTimeCodeConstField30Bits_get();
  public readonly static int CtsTimeCodeConstField25Mask = DaysCorePINVOKE.CtsTimeCodeConstField25Mask_get();
  public readonly static int CtsTimeCodeConstField25Bits = DaysCorePINVOKE.CtsTimeCodeConstField25Bits_get();
  public readonly static int CtsTimeCodeConstDropFrameMask = DaysCorePINVOKE.CtsTimeCodeConstDropFrameMask_get();
  public readonly static int CtsTimeCodeConstDropFrame = DaysCorePINVOKE.CtsTimeCodeConstDropFrame_get();
  public readonly static int CtsTimeCodeConstNonDropFrame = DaysCorePINVOKE.CtsTimeCodeConstNonDropFrame_get();
  /// <summary>
  /// The recording-date constants follow the same Mask and Bits pairing as the timecode ones, with
  /// values read from native code.
  /// </summary>
  public readonly static int CtsRecDateConstNoInfo = DaysCorePINVOKE.CtsRecDateConstNoInfo_get();
  public readonly static int CtsRecDateConstYearMask = DaysCorePINVOKE.CtsRecDateConstYearMask_get();
  public readonly static int CtsRecDateConstYearBits = DaysCorePINVOKE.CtsRecDateConstYearBits_get();
  public readonly static int CtsRecDateConstWeekMask = DaysCorePINVOKE.CtsRecDateConstWeekMask_get();
  public readonly static int CtsRecDateConstWeekBits = DaysCorePINVOKE.CtsRecDateConstWeekBits_get();
  public readonly static int CtsRecDateConstMonthMask = DaysCorePINVOKE.CtsRecDateConstMonthMask_get();
  public readonly static int CtsRecDateConstMonthBits = DaysCorePINVOKE.CtsRecDateConstMonthBits_get();
  public readonly static int CtsRecDateConstDayMask = DaysCorePINVOKE.CtsRecDateConstDayMask_get();
  public readonly static int CtsRecDateConstDayBits = DaysCorePINVOKE.CtsRecDateConstDayBits_get();
  public readonly static int CtsRecDateConstTimeZoneMask = DaysCorePINVOKE.CtsRecDateConstTimeZoneMask_get();
  public readonly static int CtsRecDateConstTimeZoneBits = DaysCorePINVOKE.CtsRecDateConstTimeZoneBits_get();
  public readonly static int CtsRecDateConstTimeZoneDS = DaysCorePINVOKE.CtsRecDateConstTimeZoneDS_get();
  public readonly static int CtsRecDateConstTimeZoneTM = DaysCorePINVOKE.CtsRecDateConstTimeZoneTM_get();
  /// <summary>
  /// Thumbnail sizes are read from native code, so a change to them is made on the native side.
  /// </summary>
  public readonly static int LrdThumbnailSizeS = DaysCorePINVOKE.LrdThumbnailSizeS_get();
  public readonly static int LrdThumbnailSizeM = DaysCorePINVOKE.LrdThumbnailSizeM_get();
  /// <summary>
  /// Numerator and denominator are read as two separate ints and should be used together.
  /// </summary>
  public readonly static int LrdThumbnailPotisionNumerator = DaysCorePINVOKE.LrdThumbnailPotisionNumerator_get();
  public readonly static int LrdThumbnailPotisionDenominator = DaysCorePINVOKE.LrdThumbnailPotisionDenominator_get();
  /// <summary>
  /// Error codes come from native code as int; compare results against these fields rather than
  /// against literals.
  /// </summary>
  public readonly static int E_LRD_CANTOPENDBFILE = DaysCorePINVOKE.E_LRD_CANTOPENDBFILE_get();
  public readonly static int E_LRD_CANTCONVERTURI = DaysCorePINVOKE.E_LRD_CANTCONVERTURI_get();
  public readonly static int E_LRD_INVALID_CRITERIAOPTION = DaysCorePINVOKE.E_LRD_INVALID_CRITERIAOPTION_get();
  public readonly static int E_LRD_DBVERSION_TOONEW = DaysCorePINVOKE.E_LRD_DBVERSION_TOONEW_get();
  public readonly static int E_LRD_LC_ERROR = DaysCorePINVOKE.E_LRD_LC_ERROR_get();
  public readonly static int E_LRD_LC_NOT_FOUND = DaysCorePINVOKE.E_LRD_LC_NOT_FOUND_get();
}
