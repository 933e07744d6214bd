/*
 * Exposes the native content database to managed code. Each method passes this wrapper's handle
 * and the handles of its arguments to a matching DaysCorePINVOKE function. Any returned pointer is
 * wrapped in a new owning wrapper, or becomes null when it is zero, and any exception the native
 * call left pending is rethrown. Enum arguments cross the boundary as ints, and each overload
 * calls its own numbered native entry point. BeginTransaction, Commit and RollBack are separate
 * calls that the caller must pair. Two Task-returning methods run their native work on the thread
 * pool.
 */
using System;
using System.Runtime.InteropServices;
using System.Threading.Tasks;

/// <summary>
/// The content database: assets, albums, tags, favourites, smart catalogs, trash box and import logs.
/// </summary>
public class ILrdContentDB : IDisposable {
  /// <summary>
  /// HandleRef keeps this wrapper alive for the length of each native call, so the finalizer cannot
  /// delete the database while a method is using it.
  /// </summary>
  private HandleRef swigCPtr;
  /// <summary>
  /// When true, Dispose deletes the native database; objects handed out by this class are separate
  /// owning wrappers with their own lifetimes.
  /// </summary>
  protected bool swigCMemOwn;

  internal ILrdContentDB(IntPtr cPtr, bool cMemoryOwn) {
    swigCMemOwn = cMemoryOwn;
    swigCPtr = new HandleRef(this, cPtr);
  }

  internal static HandleRef getCPtr(ILrdContentDB obj) {
    return (obj == null) ? new HandleRef(null, IntPtr.Zero) : obj.swigCPtr;
  }

  ~ILrdContentDB() {
    Dispose();
  }

  /// <summary>
  /// Disposing the database wrapper does not dispose the assets, vectors or criteria creators
  /// already returned; each of those frees itself on its own Dispose or finalizer.
  /// </summary>
  public virtual void Dispose() {
    lock(this) {
      if(swigCPtr.Handle != IntPtr.Zero) {
        if (swigCMemOwn) {
          swigCMemOwn = false;
          DaysCorePINVOKE.delete_ILrdContentDB(swigCPtr);
        }
        swigCPtr = new HandleRef(null, IntPtr.Zero);
      }
      GC.SuppressFinalize(this);
    }
  }

  /// <summary>
  /// A zero pointer from the native call becomes null. Any other result is a new owning ILrdAsset
  /// that the caller should dispose.
  /// </summary>
  public virtual ILrdAsset GetAsset(LrdAssetID id) {
    IntPtr cPtr = DaysCorePINVOKE.ILrdContentDB_GetAsset(swigCPtr, LrdAssetID.getCPtr(id));
    ILrdAsset ret = (cPtr == IntPtr.Zero) ? null : new ILrdAsset(cPtr, true);
    if (DaysCorePINVOKE.SWIGPendingException.Pending) throw DaysCorePINVOKE.SWIGPendingException.Retrieve();
    return ret;
  }

  public virtual ILrdAssetReader GetAssetReader(LrdAssetID id) {
    IntPtr cPtr = DaysCorePINVOKE.ILrdContentDB_GetAssetReader(swigCPtr, LrdAssetID.getCPtr(id));
    ILrdAssetReader ret = (cPtr == IntPtr.Zero) ? null : new ILrdAssetReader(cPtr, true);
    if (DaysCorePINVOKE.SWIGPendingException.Pending) throw DaysCorePINVOKE.SWIGPendingException.Retrieve();
    return ret;
  }

  /// <summary>
  /// The GetAssetIDs overloads call four separate native entry points. The shorter overloads pass
  /// no filter or order at all, so any default for them is chosen on the native side.
  /// </summary>
  public virtual ILrdAssetIDVector GetAssetIDs() {
    IntPtr cPtr = DaysCorePINVOKE.ILrdContentDB_GetAssetIDs__SWIG_0(swigCPtr);
    ILrdAssetIDVector ret = (cPtr == IntPtr.Zero) ? null : new ILrdAssetIDVector(cPtr, true);
    if (DaysCorePINVOKE.SWIGPendingException.Pending) throw DaysCorePINVOKE.SWIGPendingException.Retrieve();
    return ret;
  }

  public virtual ILrdAssetIDVector GetAssetIDs(ILrdAssetCriteria criteria) {
    IntPtr cPtr = DaysCorePINVOKE.ILrdContentDB_GetAssetIDs__SWIG_1(swigCPtr, ILrdAssetCriteria.getCPtr(criteria));
    ILrdAssetIDVector ret = (cPtr == IntPtr.Zero) ? null : new ILrdAssetIDVector(cPtr, true);
    if (DaysCorePINVOKE.SWIGPendingException.Pending) throw DaysCorePINVOKE.SWIGPendingException.Retrieve();
    return ret;
  }

  /// <summary>
  /// The filter is sent as its numeric value, so TrashOnly arrives as 1. The enum values must
  /// therefore match what the native side expects.
  /// </summary>
  public virtual ILrdAssetIDVector GetAssetIDs(ILrdAssetCriteria criteria, ILrdContentDB.AssetStateFilter filter) {
    IntPtr cPtr = DaysCorePINVOKE.ILrdContentDB_GetAssetIDs__SWIG_2(swigCPtr, ILrdAssetCriteria.getCPtr(criteria), (int)filter);
    ILrdAssetIDVector ret = (cPtr == IntPtr.Zero) ? null : new ILrdAssetIDVector(cPtr, true);
    if (DaysCorePINVOKE.SWIGPendingException.Pending) throw DaysCorePINVOKE.SWIGPendingException.Retrieve();
    return ret;
  }

  /// <summary>
  /// The order setting is also cast to int, so it follows the same rule as the filter.
  /// </summary>
  public virtual ILrdAssetIDVector GetAssetIDs(ILrdAssetCriteria criteria, ILrdContentDB.AssetStateFilter filter, Days.LrdConstant.LrdAssetOrderSetting order) {
    IntPtr cPtr = DaysCorePINVOKE.ILrdContentDB_GetAssetIDs__SWIG_3(swigCPtr, ILrdAssetCriteria.getCPtr(criteria), (int)filter, (int)order);
    ILrdAssetIDVector ret = (cPtr == IntPtr.Zero) ? null : new ILrdAssetIDVector(cPtr, true);
    if (DaysCorePINVOKE.SWIGPendingException.Pending) throw DaysCorePINVOKE.SWIGPendingException.Retrieve();
    return ret;
  }

  /// <summary>
  /// Counting returns a uint and builds no ID vector, so asking only for the size of a match avoids
  /// creating a native vector.
  /// </summary>
  public virtual uint GetCountOfAsset(ILrdAssetCriteria criteria) {
    uint ret = DaysCorePINVOKE.ILrdContentDB_GetCountOfAsset__SWIG_0(swigCPtr, ILrdAssetCriteria.getCPtr(criteria));
    if (DaysCorePINVOKE.SWIGPendingException.Pending) throw DaysCorePINVOKE.SWIGPendingException.Retrieve();
    return ret;
  }

  public virtual uint GetCountOfAsset(ILrdAssetCriteria criteria, ILrdContentDB.AssetStateFilter filter) {
    uint ret = DaysCorePINVOKE.ILrdContentDB_GetCountOfAsset__SWIG_1(swigCPtr, ILrdAssetCriteria.getCPtr(criteria), (int)filter);
    if (DaysCorePINVOKE.SWIGPendingException.Pending) throw DaysCorePINVOKE.SWIGPendingException.Retrieve();
    return ret;
  }

  /// <summary>
  /// Unlike GetAssetIDs, these overloads return vectors of ID-and-time entries, and every overload
  /// requires a filter.
  /// </summary>
  public virtual ILrdAssetIDTimeVector GetAssetIDTimes(ILrdAssetCriteria criteria, ILrdContentDB.AssetStateFilter filter) {
    IntPtr cPtr = DaysCorePINVOKE.ILrdContentDB_GetAssetIDTimes__SWIG_0(swigCPtr, ILrdAssetCriteria.getCPtr(criteria), (int)filter);
    ILrdAssetIDTimeVector ret = (cPtr == IntPtr.Zero) ? null : new ILrdAssetIDTimeVector(cPtr, true);
    if (DaysCorePINVOKE.SWIGPendingException.Pending) throw DaysCorePINVOKE.SWIGPendingException.Retrieve();
    return ret;
  }

  public virtual ILrdAssetIDTimeVector GetAssetIDTimes(ILrdAssetCriteria criteria, ILrdContentDB.AssetStateFilter filter, Days.LrdConstant.LrdAssetOrderSetting order) {
    IntPtr cPtr = DaysCorePINVOKE.ILrdContentDB_GetAssetIDTimes__SWIG_1(swigCPtr, ILrdAssetCriteria.getCPtr(criteria), (int)filter, (int)order);
    ILrdAssetIDTimeVector ret = (cPtr == IntPtr.Zero) ? null : new ILrdAssetIDTimeVector(cPtr, true);
    if (DaysCorePINVOKE.SWIGPendingException.Pending) throw DaysCorePINVOKE.SWIGPendingException.Retrieve();
    return ret;
  }

  /// <summary>
  /// Offset and limit are unsigned and passed through unchanged, so the caller works out each page.
  /// For example, the third page of 50 is offset 100 with limit 50.
  /// </summary>
  public virtual ILrdAssetIDTimeVector GetAssetIDTimes(uint offset, uint limit, ILrdAssetCriteria criteria, ILrdContentDB.AssetStateFilter filter, Days.LrdConstant.LrdAssetOrderSetting order) {
    IntPtr cPtr = DaysCorePINVOKE.ILrdContentDB_GetAssetIDTimes__SWIG_2(swigCPtr, offset, limit, ILrdAssetCriteria.getCPtr(criteria), (int)filter, (int)order);
    ILrdAssetIDTimeVector ret = (cPtr == IntPtr.Zero) ? null : new ILrdAssetIDTimeVector(cPtr, true);
    if (DaysCorePINVOKE.SWIGPendingException.Pending) throw DaysCorePINVOKE.SWIGPendingException.Retrieve();
    return ret;
  }

  /// <summary>
  /// Paged like GetAssetIDTimes, but it takes no order argument and returns day groups instead of
  /// single entries.
  /// </summary>
  public virtual ILrdAssetIDTimeDayGroupVector GetAssetIDTimeDayGroups(uint offset, uint limit, ILrdAssetCriteria criteria, ILrdContentDB.AssetStateFilter filter) {
    IntPtr cPtr = DaysCorePINVOKE.ILrdContentDB_GetAssetIDTimeDayGroups(swigCPtr, offset, limit, ILrdAssetCriteria.getCPtr(criteria), (int)filter);
    ILrdAssetIDTimeDayGroupVector ret = (cPtr == IntPtr.Zero) ? null : new ILrdAssetIDTimeDayGroupVector(cPtr, true);
    if (DaysCorePINVOKE.SWIGPendingException.Pending) throw DaysCorePINVOKE.SWIGPendingException.Retrieve();
    return ret;
  }

  public virtual ILrdAssetCalendarDayVector GetCalendarDay(ILrdAssetCriteria criteria, ILrdContentDB.AssetStateFilter filter) {
    IntPtr cPtr = DaysCorePINVOKE.ILrdContentDB_GetCalendarDay(swigCPtr, ILrdAssetCriteria.getCPtr(criteria), (int)filter);
    ILrdAssetCalendarDayVector ret = (cPtr == IntPtr.Zero) ? null : new ILrdAssetCalendarDayVector(cPtr, true);
    if (DaysCorePINVOKE.SWIGPendingException.Pending) throw DaysCorePINVOKE.SWIGPendingException.Retrieve();
    return ret;
  }

  /// <summary>
  /// The three list getters below each take an asset ID vector and return a new owning string
  /// vector, or null for a zero pointer.
  /// </summary>
  public virtual ILrdStringVector GetURIList(ILrdAssetIDVector ids) {
    IntPtr cPtr = DaysCorePINVOKE.ILrdContentDB_GetURIList(swigCPtr, ILrdAssetIDVector.getCPtr(ids));
    ILrdStringVector ret = (cPtr == IntPtr.Zero) ? null : new ILrdStringVector(cPtr, true);
    if (DaysCorePINVOKE.SWIGPendingException.Pending) throw DaysCorePINVOKE.SWIGPendingException.Retrieve();
    return ret;
  }

  public virtual ILrdStringVector GetDragPaths(ILrdAssetIDVector ids) {
    IntPtr cPtr = DaysCorePINVOKE.ILrdContentDB_GetDragPaths(swigCPtr, ILrdAssetIDVector.getCPtr(ids));
    ILrdStringVector ret = (cPtr == IntPtr.Zero) ? null : new ILrdStringVector(cPtr, true);
    if (DaysCorePINVOKE.SWIGPendingException.Pending) throw DaysCorePINVOKE.SWIGPendingException.Retrieve();
    return ret;
  }

  public virtual ILrdStringVector GetExtensions(ILrdAssetIDVector ids) {
    IntPtr cPtr = DaysCorePINVOKE.ILrdContentDB_GetExtensions(swigCPtr, ILrdAssetIDVector.getCPtr(ids));
    ILrdStringVector ret = (cPtr == IntPtr.Zero) ? null : new ILrdStringVector(cPtr, true);
    if (DaysCorePINVOKE.SWIGPendingException.Pending) throw DaysCorePINVOKE.SWIGPendingException.Retrieve();
    return ret;
  }

  /// <summary>
  /// One ulong total covers the whole vector rather than a size per asset.
  /// </summary>
  public virtual ulong GetTotalSize(ILrdAssetIDVector ids) {
    ulong ret = DaysCorePINVOKE.ILrdContentDB_GetTotalSize(swigCPtr, ILrdAssetIDVector.getCPtr(ids));
    if (DaysCorePINVOKE.SWIGPendingException.Pending) throw DaysCorePINVOKE.SWIGPendingException.Retrieve();
    return ret;
  }

  /// <summary>
  /// This method and the other void mutators below report failure only by throwing the pending
  /// native exception.
  /// </summary>
  public virtual void SetNonDisplay(ILrdAssetIDVector ids, bool nonDisplay) {
    DaysCorePINVOKE.ILrdContentDB_SetNonDisplay(swigCPtr, ILrdAssetIDVector.getCPtr(ids), nonDisplay);
    if (DaysCorePINVOKE.SWIGPendingException.Pending) throw DaysCorePINVOKE.SWIGPendingException.Retrieve();
  }

  /// <summary>
  /// The value is a signed 64-bit count of seconds, so it can be negative, for example -3600.
  /// </summary>
  public virtual void SetShootDateDifference(ILrdAssetIDVector ids, long seconds) {
    DaysCorePINVOKE.ILrdContentDB_SetShootDateDifference(swigCPtr, ILrdAssetIDVector.getCPtr(ids), seconds);
    if (DaysCorePINVOKE.SWIGPendingException.Pending) throw DaysCorePINVOKE.SWIGPendingException.Retrieve();
  }

  public virtual void RotateLeft(ILrdAssetIDVector ids) {
    DaysCorePINVOKE.ILrdContentDB_RotateLeft(swigCPtr, ILrdAssetIDVector.getCPtr(ids));
    if (DaysCorePINVOKE.SWIGPendingException.Pending) throw DaysCorePINVOKE.SWIGPendingException.Retrieve();
  }

  public virtual void ClearCheckState() {
    DaysCorePINVOKE.ILrdContentDB_ClearCheckState(swigCPtr);
    if (DaysCorePINVOKE.SWIGPendingException.Pending) throw DaysCorePINVOKE.SWIGPendingException.Retrieve();
  }

  /// <summary>
  /// Answers for the whole vector with one bool, not per asset.
  /// </summary>
  public virtual bool NeedDeleteWarningForDuplicateSearch(ILrdAssetIDVector ids) {
    bool ret = DaysCorePINVOKE.ILrdContentDB_NeedDeleteWarningForDuplicateSearch(swigCPtr, ILrdAssetIDVector.getCPtr(ids));
    if (DaysCorePINVOKE.SWIGPendingException.Pending) throw DaysCorePINVOKE.SWIGPendingException.Retrieve();
    return ret;
  }

  /// <summary>
  /// The process type is cast to int like the other enums, so its values must match the native
  /// side.
  /// </summary>
  public virtual bool IsIncludeImportProcessType(ILrdAssetIDVector ids, ILrdImportLog.LrdImportLogProcessType type) {
    bool ret = DaysCorePINVOKE.ILrdContentDB_IsIncludeImportProcessType(swigCPtr, ILrdAssetIDVector.getCPtr(ids), (int)type);
    if (DaysCorePINVOKE.SWIGPendingException.Pending) throw DaysCorePINVOKE.SWIGPendingException.Retrieve();
    return ret;
  }

  /// <summary>
  /// Each creator getter below builds a new owning wrapper on every call, so repeated calls give
  /// separate objects that each need disposal.
  /// </summary>
  public virtual ILrdAssetCriteriaCreator GetAssetCriteriaCreator() {
    IntPtr cPtr = DaysCorePINVOKE.ILrdContentDB_GetAssetCriteriaCreator(swigCPtr);
    ILrdAssetCriteriaCreator ret = (cPtr == IntPtr.Zero) ? null : new ILrdAssetCriteriaCreator(cPtr, true);
    if (DaysCorePINVOKE.SWIGPendingException.Pending) throw DaysCorePINVOKE.SWIGPendingException.Retrieve();
    return ret;
  }

  public virtual ILrdTagCriteriaCreator GetTagCriteriaCreator() {
    IntPtr cPtr = DaysCorePINVOKE.ILrdContentDB_GetTagCriteriaCreator(swigCPtr);
    ILrdTagCriteriaCreator ret = (cPtr == IntPtr.Zero) ? null : new ILrdTagCriteriaCreator(cPtr, true);
    if (DaysCorePINVOKE.SWIGPendingException.Pending) throw DaysCorePINVOKE.SWIGPendingException.Retrieve();
    return ret;
  }

  public virtual ILrdAssetSmartCatalogCriteriaCreator GetAssetSmartCatalogCriteriaCreator() {
    IntPtr cPtr = DaysCorePINVOKE.ILrdContentDB_GetAssetSmartCatalogCriteriaCreator(swigCPtr);
    ILrdAssetSmartCatalogCriteriaCreator ret = (cPtr == IntPtr.Zero) ? null : new ILrdAssetSmartCatalogCriteriaCreator(cPtr, true);
    if (DaysCorePINVOKE.SWIGPendingException.Pending) throw DaysCorePINVOKE.SWIGPendingException.Retrieve();
    return ret;
  }

  public virtual ILrdImportLogCriteriaCreator GetImportLogCriteriaCreator() {
    IntPtr cPtr = DaysCorePINVOKE.ILrdContentDB_GetImportLogCriteriaCreator(swigCPtr);
    ILrdImportLogCriteriaCreator ret = (cPtr == IntPtr.Zero) ? null : new ILrdImportLogCriteriaCreator(cPtr, true);
    if (DaysCorePINVOKE.SWIGPendingException.Pending) throw DaysCorePINVOKE.SWIGPendingException.Retrieve();
    return ret;
  }

  /// <summary>
  /// The favourite value is a plain int passed through unchanged, and GetAssetFavorite returns a
  /// single int for the whole vector.
  /// </summary>
  public virtual void AddFavoriteAsset(ILrdAssetIDVector ids, int favorite) {
    DaysCorePINVOKE.ILrdContentDB_AddFavoriteAsset(swigCPtr, ILrdAssetIDVector.getCPtr(ids), favorite);
    if (DaysCorePINVOKE.SWIGPendingException.Pending) throw DaysCorePINVOKE.SWIGPendingException.Retrieve();
  }

  public virtual int GetAssetFavorite(ILrdAssetIDVector ids) {
    int ret = DaysCorePINVOKE.ILrdContentDB_GetAssetFavorite(swigCPtr, ILrdAssetIDVector.getCPtr(ids));
    if (DaysCorePINVOKE.SWIGPendingException.Pending) throw DaysCorePINVOKE.SWIGPendingException.Retrieve();
    return ret;
  }

  /// <summary>
  /// Each call gives a new owning trash-box wrapper, so every result must be disposed separately.
  /// </summary>
  public virtual ILrdAssetTrashBox GetAssetTrashBox() {
    IntPtr cPtr = DaysCorePINVOKE.ILrdContentDB_GetAssetTrashBox(swigCPtr);
    ILrdAssetTrashBox ret = (cPtr == IntPtr.Zero) ? null : new ILrdAssetTrashBox(cPtr, true);
    if (DaysCorePINVOKE.SWIGPendingException.Pending) throw DaysCorePINVOKE.SWIGPendingException.Retrieve();
    return ret;
  }

  /// <summary>
  /// The two GetSuperAlbum overloads are chosen at compile time by ID type: a trash ID uses one
  /// native entry point and a favourite-folder ID uses another.
  /// </summary>
  public virtual ILrdAssetSuperAlbum GetSuperAlbum(LrdTrashID id) {
    IntPtr cPtr = DaysCorePINVOKE.ILrdContentDB_GetSuperAlbum__SWIG_0(swigCPtr, LrdTrashID.getCPtr(id));
    ILrdAssetSuperAlbum ret = (cPtr == IntPtr.Zero) ? null : new ILrdAssetSuperAlbum(cPtr, true);
    if (DaysCorePINVOKE.SWIGPendingException.Pending) throw DaysCorePINVOKE.SWIGPendingException.Retrieve();
    return ret;
  }

  public virtual ILrdAssetSuperAlbum GetSuperAlbum(LrdFavoriteFolderID id) {
    IntPtr cPtr = DaysCorePINVOKE.ILrdContentDB_GetSuperAlbum__SWIG_1(swigCPtr, LrdFavoriteFolderID.getCPtr(id));
    ILrdAssetSuperAlbum ret = (cPtr == IntPtr.Zero) ? null : new ILrdAssetSuperAlbum(cPtr, true);
    if (DaysCorePINVOKE.SWIGPendingException.Pending) throw DaysCorePINVOKE.SWIGPendingException.Retrieve();
    return ret;
  }

  public virtual ILrdAssetAlbum GetAlbum(LrdAlbumID id) {
    IntPtr cPtr = DaysCorePINVOKE.ILrdContentDB_GetAlbum(swigCPtr, LrdAlbumID.getCPtr(id));
    ILrdAssetAlbum ret = (cPtr == IntPtr.Zero) ? null : new ILrdAssetAlbum(cPtr, true);
    if (DaysCorePINVOKE.SWIGPendingException.Pending) throw DaysCorePINVOKE.SWIGPendingException.Retrieve();
    return ret;
  }

  public virtual ILrdAlbumIDVector GetAlbumIDs() {
    IntPtr cPtr = DaysCorePINVOKE.ILrdContentDB_GetAlbumIDs(swigCPtr);
    ILrdAlbumIDVector ret = (cPtr == IntPtr.Zero) ? null : new ILrdAlbumIDVector(cPtr, true);
    if (DaysCorePINVOKE.SWIGPendingException.Pending) throw DaysCorePINVOKE.SWIGPendingException.Retrieve();
    return ret;
  }

  /// <summary>
  /// The new album's ID comes back as an owning LrdAlbumID, or null when the native call returns a
  /// zero pointer.
  /// </summary>
  public virtual LrdAlbumID CreateAlbum(ILrdAssetIDVector ids, string name) {
    IntPtr cPtr = DaysCorePINVOKE.ILrdContentDB_CreateAlbum(swigCPtr, ILrdAssetIDVector.getCPtr(ids), name);
    LrdAlbumID ret = (cPtr == IntPtr.Zero) ? null : new LrdAlbumID(cPtr, true);
    if (DaysCorePINVOKE.SWIGPendingException.Pending) throw DaysCorePINVOKE.SWIGPendingException.Retrieve();
    return ret;
  }

  public virtual void RemoveAlbum(LrdAlbumID id) {
    DaysCorePINVOKE.ILrdContentDB_RemoveAlbum(swigCPtr, LrdAlbumID.getCPtr(id));
    if (DaysCorePINVOKE.SWIGPendingException.Pending) throw DaysCorePINVOKE.SWIGPendingException.Retrieve();
  }

  /// <summary>
  /// The vector is passed whole, so the order of IDs in it is the order the native side receives.
  /// </summary>
  public virtual void SetAlbumOrder(ILrdAlbumIDVector ids) {
    DaysCorePINVOKE.ILrdContentDB_SetAlbumOrder(swigCPtr, ILrdAlbumIDVector.getCPtr(ids));
    if (DaysCorePINVOKE.SWIGPendingException.Pending) throw DaysCorePINVOKE.SWIGPendingException.Retrieve();
  }

  public virtual ILrdAssetTag GetTag(LrdTagID id) {
    IntPtr cPtr = DaysCorePINVOKE.ILrdContentDB_GetTag(swigCPtr, LrdTagID.getCPtr(id));
    ILrdAssetTag ret = (cPtr == IntPtr.Zero) ? null : new ILrdAssetTag(cPtr, true);
    if (DaysCorePINVOKE.SWIGPendingException.Pending) throw DaysCorePINVOKE.SWIGPendingException.Retrieve();
    return ret;
  }

  public virtual ILrdTagIDVector GetTagIDs() {
    IntPtr cPtr = DaysCorePINVOKE.ILrdContentDB_GetTagIDs__SWIG_0(swigCPtr);
    ILrdTagIDVector ret = (cPtr == IntPtr.Zero) ? null : new ILrdTagIDVector(cPtr, true);
    if (DaysCorePINVOKE.SWIGPendingException.Pending) throw DaysCorePINVOKE.SWIGPendingException.Retrieve();
    return ret;
  }

  public virtual ILrdTagIDVector GetTagIDs(ILrdTagCriteria criteria) {
    IntPtr cPtr = DaysCorePINVOKE.ILrdContentDB_GetTagIDs__SWIG_1(swigCPtr, ILrdTagCriteria.getCPtr(criteria));
    ILrdTagIDVector ret = (cPtr == IntPtr.Zero) ? null : new ILrdTagIDVector(cPtr, true);
    if (DaysCorePINVOKE.SWIGPendingException.Pending) throw DaysCorePINVOKE.SWIGPendingException.Retrieve();
    return ret;
  }

  /// <summary>
  /// The one-string overload passes no category, while the three-argument overload sends category
  /// and value to a different native entry point.
  /// </summary>
  public virtual LrdTagID CreateTag(string value, ILrdAssetIDVector ids) {
    IntPtr cPtr = DaysCorePINVOKE.ILrdContentDB_CreateTag__SWIG_0(swigCPtr, value, ILrdAssetIDVector.getCPtr(ids));
    LrdTagID ret = (cPtr == IntPtr.Zero) ? null : new LrdTagID(cPtr, true);
    if (DaysCorePINVOKE.SWIGPendingException.Pending) throw DaysCorePINVOKE.SWIGPendingException.Retrieve();
    return ret;
  }

  public virtual LrdTagID CreateTag(string category, string value, ILrdAssetIDVector ids) {
    IntPtr cPtr = DaysCorePINVOKE.ILrdContentDB_CreateTag__SWIG_1(swigCPtr, category, value, ILrdAssetIDVector.getCPtr(ids));
    LrdTagID ret = (cPtr == IntPtr.Zero) ? null : new LrdTagID(cPtr, true);
    if (DaysCorePINVOKE.SWIGPendingException.Pending) throw DaysCorePINVOKE.SWIGPendingException.Retrieve();
    return ret;
  }

  /// <summary>
  /// The metadata ID enum is cast to int before crossing, like the other enums here.
  /// </summary>
  public virtual LrdTagID CreateMetaTag(CtsMetaDataId id, string value, ILrdAssetIDVector ids) {
    IntPtr cPtr = DaysCorePINVOKE.ILrdContentDB_CreateMetaTag(swigCPtr, (int)id, value, ILrdAssetIDVector.getCPtr(ids));
    LrdTagID ret = (cPtr == IntPtr.Zero) ? null : new LrdTagID(cPtr, true);
    if (DaysCorePINVOKE.SWIGPendingException.Pending) throw DaysCorePINVOKE.SWIGPendingException.Retrieve();
    return ret;
  }

  public virtual ILrdStringVector GetTagCategoryNames() {
    IntPtr cPtr = DaysCorePINVOKE.ILrdContentDB_GetTagCategoryNames(swigCPtr);
    ILrdStringVector ret = (cPtr == IntPtr.Zero) ? null : new ILrdStringVector(cPtr, true);
    if (DaysCorePINVOKE.SWIGPendingException.Pending) throw DaysCorePINVOKE.SWIGPendingException.Retrieve();
    return ret;
  }

  /// <summary>
  /// Takes the same criteria and filter pair as the queries above, plus a category string, and
  /// returns one bool.
  /// </summary>
  public virtual bool IncludeNotSetAssetTag(string category, ILrdAssetCriteria criteria, ILrdContentDB.AssetStateFilter filter) {
    bool ret = DaysCorePINVOKE.ILrdContentDB_IncludeNotSetAssetTag(swigCPtr, category, ILrdAssetCriteria.getCPtr(criteria), (int)filter);
    if (DaysCorePINVOKE.SWIGPendingException.Pending) throw DaysCorePINVOKE.SWIGPendingException.Retrieve();
    return ret;
  }

  public virtual ILrdAssetSmartCatalog GetSmartCatalog(LrdSmartCatalogID id) {
    IntPtr cPtr = DaysCorePINVOKE.ILrdContentDB_GetSmartCatalog(swigCPtr, LrdSmartCatalogID.getCPtr(id));
    ILrdAssetSmartCatalog ret = (cPtr == IntPtr.Zero) ? null : new ILrdAssetSmartCatalog(cPtr, true);
    if (DaysCorePINVOKE.SWIGPendingException.Pending) throw DaysCorePINVOKE.SWIGPendingException.Retrieve();
    return ret;
  }

  public virtual ILrdSmartCatalogIDVector GetSmartCatalogIDs() {
    IntPtr cPtr = DaysCorePINVOKE.ILrdContentDB_GetSmartCatalogIDs(swigCPtr);
    ILrdSmartCatalogIDVector ret = (cPtr == IntPtr.Zero) ? null : new ILrdSmartCatalogIDVector(cPtr, true);
    if (DaysCorePINVOKE.SWIGPendingException.Pending) throw DaysCorePINVOKE.SWIGPendingException.Retrieve();
    return ret;
  }

  public virtual ILrdSmartCatalogIDVector FindSmartCatalogs() {
    IntPtr cPtr = DaysCorePINVOKE.ILrdContentDB_FindSmartCatalogs(swigCPtr);
    ILrdSmartCatalogIDVector ret = (cPtr == IntPtr.Zero) ? null : new ILrdSmartCatalogIDVector(cPtr, true);
    if (DaysCorePINVOKE.SWIGPendingException.Pending) throw DaysCorePINVOKE.SWIGPendingException.Retrieve();
    return ret;
  }

  public virtual LrdSmartCatalogID CreateSmartCatalog(string name) {
    IntPtr cPtr = DaysCorePINVOKE.ILrdContentDB_CreateSmartCatalog(swigCPtr, name);
    LrdSmartCatalogID ret = (cPtr == IntPtr.Zero) ? null : new LrdSmartCatalogID(cPtr, true);
    if (DaysCorePINVOKE.SWIGPendingException.Pending) throw DaysCorePINVOKE.SWIGPendingException.Retrieve();
    return ret;
  }

  /// <summary>
  /// DeleteSmartCatalog and RemoveSmartCatalog call different native functions with the same ID
  /// argument. Their behaviour is set natively, so one cannot stand in for the other.
  /// </summary>
  public virtual void DeleteSmartCatalog(LrdSmartCatalogID id) {
    DaysCorePINVOKE.ILrdContentDB_DeleteSmartCatalog(swigCPtr, LrdSmartCatalogID.getCPtr(id));
    if (DaysCorePINVOKE.SWIGPendingException.Pending) throw DaysCorePINVOKE.SWIGPendingException.Retrieve();
  }

  public virtual void RemoveSmartCatalog(LrdSmartCatalogID id) {
    DaysCorePINVOKE.ILrdContentDB_RemoveSmartCatalog(swigCPtr, LrdSmartCatalogID.getCPtr(id));
    if (DaysCorePINVOKE.SWIGPendingException.Pending) throw DaysCorePINVOKE.SWIGPendingException.Retrieve();
  }

  /// <summary>
  /// As with SetAlbumOrder, the order of IDs in the vector is what the native side receives.
  /// </summary>
  public virtual void SetSmartCatalogOrder(ILrdSmartCatalogIDVector ids) {
    DaysCorePINVOKE.ILrdContentDB_SetSmartCatalogOrder(swigCPtr, ILrdSmartCatalogIDVector.getCPtr(ids));
    if (DaysCorePINVOKE.SWIGPendingException.Pending) throw DaysCorePINVOKE.SWIGPendingException.Retrieve();
  }

  public virtual ILrdAssetIDVector GetLinkedAssetIDToSmartCatalog(LrdSmartCatalogID id) {
    IntPtr cPtr = DaysCorePINVOKE.ILrdContentDB_GetLinkedAssetIDToSmartCatalog(swigCPtr, LrdSmartCatalogID.getCPtr(id));
    ILrdAssetIDVector ret = (cPtr == IntPtr.Zero) ? null : new ILrdAssetIDVector(cPtr, true);
    if (DaysCorePINVOKE.SWIGPendingException.Pending) throw DaysCorePINVOKE.SWIGPendingException.Retrieve();
    return ret;
  }

  public virtual ILrdImportLog GetImportLog(LrdImportLogID id) {
    IntPtr cPtr = DaysCorePINVOKE.ILrdContentDB_GetImportLog(swigCPtr, LrdImportLogID.getCPtr(id));
    ILrdImportLog ret = (cPtr == IntPtr.Zero) ? null : new ILrdImportLog(cPtr, true);
    if (DaysCorePINVOKE.SWIGPendingException.Pending) throw DaysCorePINVOKE.SWIGPendingException.Retrieve();
    return ret;
  }

  public virtual ILrdImportLogIDVector GetImportLogIDs(ILrdImportLogCriteria criteria) {
    IntPtr cPtr = DaysCorePINVOKE.ILrdContentDB_GetImportLogIDs(swigCPtr, ILrdImportLogCriteria.getCPtr(criteria));
    ILrdImportLogIDVector ret = (cPtr == IntPtr.Zero) ? null : new ILrdImportLogIDVector(cPtr, true);
    if (DaysCorePINVOKE.SWIGPendingException.Pending) throw DaysCorePINVOKE.SWIGPendingException.Retrieve();
    return ret;
  }

  public virtual string GetPath() {
    string ret = DaysCorePINVOKE.ILrdContentDB_GetPath(swigCPtr);
    if (DaysCorePINVOKE.SWIGPendingException.Pending) throw DaysCorePINVOKE.SWIGPendingException.Retrieve();
    return ret;
  }

  /// <summary>
  /// The URI string is marshalled straight to the native call, and IsInMemory reports the resulting
  /// state back.
  /// </summary>
  public virtual void OpenInMemory(string uri) {
    DaysCorePINVOKE.ILrdContentDB_OpenInMemory(swigCPtr, uri);
    if (DaysCorePINVOKE.SWIGPendingException.Pending) throw DaysCorePINVOKE.SWIGPendingException.Retrieve();
  }

  public virtual bool IsInMemory() {
    bool ret = DaysCorePINVOKE.ILrdContentDB_IsInMemory(swigCPtr);
    if (DaysCorePINVOKE.SWIGPendingException.Pending) throw DaysCorePINVOKE.SWIGPendingException.Retrieve();
    return ret;
  }

  public virtual void SetManagedSoftwareName(string name) {
    DaysCorePINVOKE.ILrdContentDB_SetManagedSoftwareName(swigCPtr, name);
    if (DaysCorePINVOKE.SWIGPendingException.Pending) throw DaysCorePINVOKE.SWIGPendingException.Retrieve();
  }

  /// <summary>
  /// There is no scope object here, so on every path, including one where a later call throws, the
  /// caller must reach Commit or RollBack.
  /// </summary>
  public virtual void BeginTransaction() {
    DaysCorePINVOKE.ILrdContentDB_BeginTransaction(swigCPtr);
    if (DaysCorePINVOKE.SWIGPendingException.Pending) throw DaysCorePINVOKE.SWIGPendingException.Retrieve();
  }

  public virtual void Commit() {
    DaysCorePINVOKE.ILrdContentDB_Commit(swigCPtr);
    if (DaysCorePINVOKE.SWIGPendingException.Pending) throw DaysCorePINVOKE.SWIGPendingException.Retrieve();
  }

  public virtual void RollBack() {
    DaysCorePINVOKE.ILrdContentDB_RollBack(swigCPtr);
    if (DaysCorePINVOKE.SWIGPendingException.Pending) throw DaysCorePINVOKE.SWIGPendingException.Retrieve();
  }

  /// <summary>
  /// Which assets a query sees: those in the library, those in the trash box, all of them, or
  /// those in the library that belong to no album.
  /// </summary>
  public enum AssetStateFilter {
    AI_FILTER_DISP_ONLY = 0,
    TrashOnly = 1,
    NormalMask = 2,
    FLOATING_ONLY = 3
  }

  /// <summary>
  /// Runs the synchronous overload on a thread-pool thread. A pending native exception thrown there
  /// surfaces when the task is awaited, not when this method returns.
  /// </summary>
  public Task<uint> GetCountOfAssetAsync(ILrdAssetCriteria criteria, ILrdContentDB.AssetStateFilter filter) {
    return Task.Run(() => GetCountOfAsset(criteria, filter));
  }

  /// <summary>
  /// The names of the albums that hold the assets that match.
  /// </summary>
  public Task<ILrdStringVector> GetAssetAlbumNameFilterByCriteriaAsync(ILrdAssetCriteria criteria) {
    // Unlike GetCountOfAssetAsync, this calls the native function directly inside the task,
    // because this class has no synchronous method for it. The owning vector, or null for a zero
    // pointer, becomes the task's result.
    return Task.Run(() => {
      IntPtr cPtr = DaysCorePINVOKE.ILrdContentDB_GetAssetAlbumNameFilterByCriteria(swigCPtr, ILrdAssetCriteria.getCPtr(criteria));
      ILrdStringVector ret = (cPtr == IntPtr.Zero) ? null : new ILrdStringVector(cPtr, true);
      if (DaysCorePINVOKE.SWIGPendingException.Pending) throw DaysCorePINVOKE.SWIGPendingException.Retrieve();
      return ret;
    });
  }

}
