// Stand-in for the native core: the entry points of the content database, its IDs and vectors.
// Each takes the handles that the proxies hold, finds the managed objects behind them (ContentDB.cs)
// and calls them; an object that a call returns gets a new handle, owned by the proxy made from it.
using System;
using System.Runtime.InteropServices;

internal partial class DaysCorePINVOKE {

  internal static void delete_ILrdAssetIDVector(HandleRef jarg1) {
    Delete(jarg1);
  }

  internal static void ILrdAssetIDVector_Clear(HandleRef self) {
    Get<Vec>(self).Clear();
  }

  internal static void ILrdAssetIDVector_Add(HandleRef self, HandleRef x) {
    Call(() => Get<Vec>(self).Add(Get<object>(x)));
  }

  internal static uint ILrdAssetIDVector_size(HandleRef self) {
    return (uint)Get<Vec>(self).Count;
  }

  internal static IntPtr new_ILrdAssetIDVector__SWIG_0() {
    return Put(new Vec());
  }

  internal static IntPtr new_ILrdAssetIDVector__SWIG_1(HandleRef other) {
    return Call(() => Put(new Vec(Get<Vec>(other))));
  }

  internal static IntPtr new_ILrdAssetIDVector__SWIG_2(int capacity) {
    return Call(() => Put(new Vec(capacity)));
  }

  internal static IntPtr ILrdAssetIDVector_getitem(HandleRef self, int index) {
    return Call(() => Put(Get<Vec>(self)[index]));
  }

  internal static void ILrdAssetIDVector_AddRange(HandleRef self, HandleRef values) {
    Call(() => Get<Vec>(self).AddRange(Get<Vec>(values)));
  }

  internal static void ILrdAssetIDVector_RemoveAt(HandleRef self, int index) {
    Call(() => Get<Vec>(self).RemoveAt(index));
  }

  internal static bool ILrdAssetIDVector_Contains(HandleRef self, HandleRef value) {
    return Call(() => Get<Vec>(self).Contains(Get<object>(value)));
  }

  internal static int ILrdAssetIDVector_IndexOf(HandleRef self, HandleRef value) {
    return Call(() => Get<Vec>(self).IndexOf(Get<object>(value)));
  }

  internal static bool ILrdAssetIDVector_Remove(HandleRef self, HandleRef value) {
    return Call(() => Get<Vec>(self).Remove(Get<object>(value)));
  }

  internal static void delete_ILrdAlbumIDVector(HandleRef jarg1) {
    Delete(jarg1);
  }

  internal static void ILrdAlbumIDVector_Clear(HandleRef self) {
    Get<Vec>(self).Clear();
  }

  internal static void ILrdAlbumIDVector_Add(HandleRef self, HandleRef x) {
    Call(() => Get<Vec>(self).Add(Get<object>(x)));
  }

  internal static uint ILrdAlbumIDVector_size(HandleRef self) {
    return (uint)Get<Vec>(self).Count;
  }

  internal static IntPtr new_ILrdAlbumIDVector__SWIG_0() {
    return Put(new Vec());
  }

  internal static IntPtr new_ILrdAlbumIDVector__SWIG_1(HandleRef other) {
    return Call(() => Put(new Vec(Get<Vec>(other))));
  }

  internal static IntPtr new_ILrdAlbumIDVector__SWIG_2(int capacity) {
    return Call(() => Put(new Vec(capacity)));
  }

  internal static IntPtr ILrdAlbumIDVector_getitem(HandleRef self, int index) {
    return Call(() => Put(Get<Vec>(self)[index]));
  }

  internal static void ILrdAlbumIDVector_AddRange(HandleRef self, HandleRef values) {
    Call(() => Get<Vec>(self).AddRange(Get<Vec>(values)));
  }

  internal static void ILrdAlbumIDVector_RemoveAt(HandleRef self, int index) {
    Call(() => Get<Vec>(self).RemoveAt(index));
  }

  internal static bool ILrdAlbumIDVector_Contains(HandleRef self, HandleRef value) {
    return Call(() => Get<Vec>(self).Contains(Get<object>(value)));
  }

  internal static int ILrdAlbumIDVector_IndexOf(HandleRef self, HandleRef value) {
    return Call(() => Get<Vec>(self).IndexOf(Get<object>(value)));
  }

  internal static bool ILrdAlbumIDVector_Remove(HandleRef self, HandleRef value) {
    return Call(() => Get<Vec>(self).Remove(Get<object>(value)));
  }

  internal static void delete_ILrdTagIDVector(HandleRef jarg1) {
    Delete(jarg1);
  }

  internal static void ILrdTagIDVector_Clear(HandleRef self) {
    Get<Vec>(self).Clear();
  }

  internal static void ILrdTagIDVector_Add(HandleRef self, HandleRef x) {
    Call(() => Get<Vec>(self).Add(Get<object>(x)));
  }

  internal static uint ILrdTagIDVector_size(HandleRef self) {
    return (uint)Get<Vec>(self).Count;
  }

  internal static IntPtr new_ILrdTagIDVector__SWIG_0() {
    return Put(new Vec());
  }

  internal static IntPtr new_ILrdTagIDVector__SWIG_1(HandleRef other) {
    return Call(() => Put(new Vec(Get<Vec>(other))));
  }

  internal static IntPtr new_ILrdTagIDVector__SWIG_2(int capacity) {
    return Call(() => Put(new Vec(capacity)));
  }

  internal static IntPtr ILrdTagIDVector_getitem(HandleRef self, int index) {
    return Call(() => Put(Get<Vec>(self)[index]));
  }

  internal static void ILrdTagIDVector_AddRange(HandleRef self, HandleRef values) {
    Call(() => Get<Vec>(self).AddRange(Get<Vec>(values)));
  }

  internal static void ILrdTagIDVector_RemoveAt(HandleRef self, int index) {
    Call(() => Get<Vec>(self).RemoveAt(index));
  }

  internal static bool ILrdTagIDVector_Contains(HandleRef self, HandleRef value) {
    return Call(() => Get<Vec>(self).Contains(Get<object>(value)));
  }

  internal static int ILrdTagIDVector_IndexOf(HandleRef self, HandleRef value) {
    return Call(() => Get<Vec>(self).IndexOf(Get<object>(value)));
  }

  internal static bool ILrdTagIDVector_Remove(HandleRef self, HandleRef value) {
    return Call(() => Get<Vec>(self).Remove(Get<object>(value)));
  }

  internal static void delete_ILrdSmartCatalogIDVector(HandleRef jarg1) {
    Delete(jarg1);
  }

  internal static void ILrdSmartCatalogIDVector_Clear(HandleRef self) {
    Get<Vec>(self).Clear();
  }

  internal static void ILrdSmartCatalogIDVector_Add(HandleRef self, HandleRef x) {
    Call(() => Get<Vec>(self).Add(Get<object>(x)));
  }

  internal static uint ILrdSmartCatalogIDVector_size(HandleRef self) {
    return (uint)Get<Vec>(self).Count;
  }

  internal static IntPtr new_ILrdSmartCatalogIDVector__SWIG_0() {
    return Put(new Vec());
  }

  internal static IntPtr new_ILrdSmartCatalogIDVector__SWIG_1(HandleRef other) {
    return Call(() => Put(new Vec(Get<Vec>(other))));
  }

  internal static IntPtr new_ILrdSmartCatalogIDVector__SWIG_2(int capacity) {
    return Call(() => Put(new Vec(capacity)));
  }

  internal static IntPtr ILrdSmartCatalogIDVector_getitem(HandleRef self, int index) {
    return Call(() => Put(Get<Vec>(self)[index]));
  }

  internal static void ILrdSmartCatalogIDVector_AddRange(HandleRef self, HandleRef values) {
    Call(() => Get<Vec>(self).AddRange(Get<Vec>(values)));
  }

  internal static void ILrdSmartCatalogIDVector_RemoveAt(HandleRef self, int index) {
    Call(() => Get<Vec>(self).RemoveAt(index));
  }

  internal static bool ILrdSmartCatalogIDVector_Contains(HandleRef self, HandleRef value) {
    return Call(() => Get<Vec>(self).Contains(Get<object>(value)));
  }

  internal static int ILrdSmartCatalogIDVector_IndexOf(HandleRef self, HandleRef value) {
    return Call(() => Get<Vec>(self).IndexOf(Get<object>(value)));
  }

  internal static bool ILrdSmartCatalogIDVector_Remove(HandleRef self, HandleRef value) {
    return Call(() => Get<Vec>(self).Remove(Get<object>(value)));
  }

  internal static void delete_ILrdImportLogIDVector(HandleRef jarg1) {
    Delete(jarg1);
  }

  internal static void ILrdImportLogIDVector_Clear(HandleRef self) {
    Get<Vec>(self).Clear();
  }

  internal static void ILrdImportLogIDVector_Add(HandleRef self, HandleRef x) {
    Call(() => Get<Vec>(self).Add(Get<object>(x)));
  }

  internal static uint ILrdImportLogIDVector_size(HandleRef self) {
    return (uint)Get<Vec>(self).Count;
  }

  internal static IntPtr new_ILrdImportLogIDVector__SWIG_0() {
    return Put(new Vec());
  }

  internal static IntPtr new_ILrdImportLogIDVector__SWIG_1(HandleRef other) {
    return Call(() => Put(new Vec(Get<Vec>(other))));
  }

  internal static IntPtr new_ILrdImportLogIDVector__SWIG_2(int capacity) {
    return Call(() => Put(new Vec(capacity)));
  }

  internal static IntPtr ILrdImportLogIDVector_getitem(HandleRef self, int index) {
    return Call(() => Put(Get<Vec>(self)[index]));
  }

  internal static void ILrdImportLogIDVector_AddRange(HandleRef self, HandleRef values) {
    Call(() => Get<Vec>(self).AddRange(Get<Vec>(values)));
  }

  internal static void ILrdImportLogIDVector_RemoveAt(HandleRef self, int index) {
    Call(() => Get<Vec>(self).RemoveAt(index));
  }

  internal static bool ILrdImportLogIDVector_Contains(HandleRef self, HandleRef value) {
    return Call(() => Get<Vec>(self).Contains(Get<object>(value)));
  }

  internal static int ILrdImportLogIDVector_IndexOf(HandleRef self, HandleRef value) {
    return Call(() => Get<Vec>(self).IndexOf(Get<object>(value)));
  }

  internal static bool ILrdImportLogIDVector_Remove(HandleRef self, HandleRef value) {
    return Call(() => Get<Vec>(self).Remove(Get<object>(value)));
  }

  internal static void delete_ILrdStringVector(HandleRef jarg1) {
    Delete(jarg1);
  }

  internal static void ILrdStringVector_Clear(HandleRef self) {
    Get<Vec>(self).Clear();
  }

  internal static void ILrdStringVector_Add(HandleRef self, string x) {
    Call(() => Get<Vec>(self).Add(x));
  }

  internal static uint ILrdStringVector_size(HandleRef self) {
    return (uint)Get<Vec>(self).Count;
  }

  internal static IntPtr new_ILrdStringVector__SWIG_0() {
    return Put(new Vec());
  }

  internal static IntPtr new_ILrdStringVector__SWIG_1(HandleRef other) {
    return Call(() => Put(new Vec(Get<Vec>(other))));
  }

  internal static IntPtr new_ILrdStringVector__SWIG_2(int capacity) {
    return Call(() => Put(new Vec(capacity)));
  }

  internal static string ILrdStringVector_getitem(HandleRef self, int index) {
    return Call(() => (string)Get<Vec>(self)[index]);
  }

  internal static void ILrdStringVector_AddRange(HandleRef self, HandleRef values) {
    Call(() => Get<Vec>(self).AddRange(Get<Vec>(values)));
  }

  internal static void ILrdStringVector_RemoveAt(HandleRef self, int index) {
    Call(() => Get<Vec>(self).RemoveAt(index));
  }

  internal static bool ILrdStringVector_Contains(HandleRef self, string value) {
    return Call(() => Get<Vec>(self).Contains(value));
  }

  internal static int ILrdStringVector_IndexOf(HandleRef self, string value) {
    return Call(() => Get<Vec>(self).IndexOf(value));
  }

  internal static bool ILrdStringVector_Remove(HandleRef self, string value) {
    return Call(() => Get<Vec>(self).Remove(value));
  }

  internal static void delete_LrdAssetTypeVector(HandleRef jarg1) {
    Delete(jarg1);
  }

  internal static void LrdAssetTypeVector_Clear(HandleRef self) {
    Get<Vec>(self).Clear();
  }

  internal static void LrdAssetTypeVector_Add(HandleRef self, int x) {
    Call(() => Get<Vec>(self).Add((LrdAssetType)x));
  }

  internal static uint LrdAssetTypeVector_size(HandleRef self) {
    return (uint)Get<Vec>(self).Count;
  }

  internal static IntPtr new_LrdAssetTypeVector__SWIG_0() {
    return Put(new Vec());
  }

  internal static IntPtr new_LrdAssetTypeVector__SWIG_1(HandleRef other) {
    return Call(() => Put(new Vec(Get<Vec>(other))));
  }

  internal static IntPtr new_LrdAssetTypeVector__SWIG_2(int capacity) {
    return Call(() => Put(new Vec(capacity)));
  }

  internal static int LrdAssetTypeVector_getitem(HandleRef self, int index) {
    return Call(() => (int)(LrdAssetType)Get<Vec>(self)[index]);
  }

  internal static void LrdAssetTypeVector_AddRange(HandleRef self, HandleRef values) {
    Call(() => Get<Vec>(self).AddRange(Get<Vec>(values)));
  }

  internal static void LrdAssetTypeVector_RemoveAt(HandleRef self, int index) {
    Call(() => Get<Vec>(self).RemoveAt(index));
  }

  internal static void delete_LrdAssetChangeTypeVector(HandleRef jarg1) {
    Delete(jarg1);
  }

  internal static void LrdAssetChangeTypeVector_Clear(HandleRef self) {
    Get<Vec>(self).Clear();
  }

  internal static void LrdAssetChangeTypeVector_Add(HandleRef self, int x) {
    Call(() => Get<Vec>(self).Add((AssetChangeType)x));
  }

  internal static uint LrdAssetChangeTypeVector_size(HandleRef self) {
    return (uint)Get<Vec>(self).Count;
  }

  internal static IntPtr new_LrdAssetChangeTypeVector__SWIG_0() {
    return Put(new Vec());
  }

  internal static IntPtr new_LrdAssetChangeTypeVector__SWIG_1(HandleRef other) {
    return Call(() => Put(new Vec(Get<Vec>(other))));
  }

  internal static IntPtr new_LrdAssetChangeTypeVector__SWIG_2(int capacity) {
    return Call(() => Put(new Vec(capacity)));
  }

  internal static int LrdAssetChangeTypeVector_getitem(HandleRef self, int index) {
    return Call(() => (int)(AssetChangeType)Get<Vec>(self)[index]);
  }

  internal static void LrdAssetChangeTypeVector_AddRange(HandleRef self, HandleRef values) {
    Call(() => Get<Vec>(self).AddRange(Get<Vec>(values)));
  }

  internal static void LrdAssetChangeTypeVector_RemoveAt(HandleRef self, int index) {
    Call(() => Get<Vec>(self).RemoveAt(index));
  }

  internal static void delete_LrdAlbumChangeTypeVector(HandleRef jarg1) {
    Delete(jarg1);
  }

  internal static void LrdAlbumChangeTypeVector_Clear(HandleRef self) {
    Get<Vec>(self).Clear();
  }

  internal static void LrdAlbumChangeTypeVector_Add(HandleRef self, int x) {
    Call(() => Get<Vec>(self).Add((AlbumChangeType)x));
  }

  internal static uint LrdAlbumChangeTypeVector_size(HandleRef self) {
    return (uint)Get<Vec>(self).Count;
  }

  internal static IntPtr new_LrdAlbumChangeTypeVector__SWIG_0() {
    return Put(new Vec());
  }

  internal static IntPtr new_LrdAlbumChangeTypeVector__SWIG_1(HandleRef other) {
    return Call(() => Put(new Vec(Get<Vec>(other))));
  }

  internal static IntPtr new_LrdAlbumChangeTypeVector__SWIG_2(int capacity) {
    return Call(() => Put(new Vec(capacity)));
  }

  internal static int LrdAlbumChangeTypeVector_getitem(HandleRef self, int index) {
    return Call(() => (int)(AlbumChangeType)Get<Vec>(self)[index]);
  }

  internal static void LrdAlbumChangeTypeVector_AddRange(HandleRef self, HandleRef values) {
    Call(() => Get<Vec>(self).AddRange(Get<Vec>(values)));
  }

  internal static void LrdAlbumChangeTypeVector_RemoveAt(HandleRef self, int index) {
    Call(() => Get<Vec>(self).RemoveAt(index));
  }

  internal static void delete_ILrdSizeTVector(HandleRef jarg1) {
    Delete(jarg1);
  }

  internal static void ILrdSizeTVector_Clear(HandleRef self) {
    Get<Vec>(self).Clear();
  }

  internal static void ILrdSizeTVector_Add(HandleRef self, uint x) {
    Call(() => Get<Vec>(self).Add(x));
  }

  internal static uint ILrdSizeTVector_size(HandleRef self) {
    return (uint)Get<Vec>(self).Count;
  }

  internal static IntPtr new_ILrdSizeTVector__SWIG_0() {
    return Put(new Vec());
  }

  internal static IntPtr new_ILrdSizeTVector__SWIG_1(HandleRef other) {
    return Call(() => Put(new Vec(Get<Vec>(other))));
  }

  internal static IntPtr new_ILrdSizeTVector__SWIG_2(int capacity) {
    return Call(() => Put(new Vec(capacity)));
  }

  internal static uint ILrdSizeTVector_getitem(HandleRef self, int index) {
    return Call(() => (uint)Get<Vec>(self)[index]);
  }

  internal static void ILrdSizeTVector_AddRange(HandleRef self, HandleRef values) {
    Call(() => Get<Vec>(self).AddRange(Get<Vec>(values)));
  }

  internal static void ILrdSizeTVector_RemoveAt(HandleRef self, int index) {
    Call(() => Get<Vec>(self).RemoveAt(index));
  }

  internal static void delete_ILrdAssetIDTimeVector(HandleRef jarg1) {
    Delete(jarg1);
  }

  internal static void ILrdAssetIDTimeVector_Clear(HandleRef self) {
    Get<Vec>(self).Clear();
  }

  internal static void ILrdAssetIDTimeVector_Add(HandleRef self, HandleRef x) {
    Call(() => Get<Vec>(self).Add(Get<object>(x)));
  }

  internal static uint ILrdAssetIDTimeVector_size(HandleRef self) {
    return (uint)Get<Vec>(self).Count;
  }

  internal static IntPtr new_ILrdAssetIDTimeVector__SWIG_0() {
    return Put(new Vec());
  }

  internal static IntPtr new_ILrdAssetIDTimeVector__SWIG_1(HandleRef other) {
    return Call(() => Put(new Vec(Get<Vec>(other))));
  }

  internal static IntPtr new_ILrdAssetIDTimeVector__SWIG_2(int capacity) {
    return Call(() => Put(new Vec(capacity)));
  }

  internal static IntPtr ILrdAssetIDTimeVector_getitem(HandleRef self, int index) {
    return Call(() => Put(Get<Vec>(self)[index]));
  }

  internal static void ILrdAssetIDTimeVector_AddRange(HandleRef self, HandleRef values) {
    Call(() => Get<Vec>(self).AddRange(Get<Vec>(values)));
  }

  internal static void ILrdAssetIDTimeVector_RemoveAt(HandleRef self, int index) {
    Call(() => Get<Vec>(self).RemoveAt(index));
  }

  internal static void delete_ILrdAssetIDStackIDTimeVector(HandleRef jarg1) {
    Delete(jarg1);
  }

  internal static void ILrdAssetIDStackIDTimeVector_Clear(HandleRef self) {
    Get<Vec>(self).Clear();
  }

  internal static void ILrdAssetIDStackIDTimeVector_Add(HandleRef self, HandleRef x) {
    Call(() => Get<Vec>(self).Add(Get<object>(x)));
  }

  internal static uint ILrdAssetIDStackIDTimeVector_size(HandleRef self) {
    return (uint)Get<Vec>(self).Count;
  }

  internal static IntPtr new_ILrdAssetIDStackIDTimeVector__SWIG_0() {
    return Put(new Vec());
  }

  internal static IntPtr new_ILrdAssetIDStackIDTimeVector__SWIG_1(HandleRef other) {
    return Call(() => Put(new Vec(Get<Vec>(other))));
  }

  internal static IntPtr new_ILrdAssetIDStackIDTimeVector__SWIG_2(int capacity) {
    return Call(() => Put(new Vec(capacity)));
  }

  internal static IntPtr ILrdAssetIDStackIDTimeVector_getitem(HandleRef self, int index) {
    return Call(() => Put(Get<Vec>(self)[index]));
  }

  internal static void ILrdAssetIDStackIDTimeVector_AddRange(HandleRef self, HandleRef values) {
    Call(() => Get<Vec>(self).AddRange(Get<Vec>(values)));
  }

  internal static void ILrdAssetIDStackIDTimeVector_RemoveAt(HandleRef self, int index) {
    Call(() => Get<Vec>(self).RemoveAt(index));
  }

  internal static void delete_ILrdAssetIDTimeDayGroupVector(HandleRef jarg1) {
    Delete(jarg1);
  }

  internal static void ILrdAssetIDTimeDayGroupVector_Clear(HandleRef self) {
    Get<Vec>(self).Clear();
  }

  internal static void ILrdAssetIDTimeDayGroupVector_Add(HandleRef self, HandleRef x) {
    Call(() => Get<Vec>(self).Add(Get<object>(x)));
  }

  internal static uint ILrdAssetIDTimeDayGroupVector_size(HandleRef self) {
    return (uint)Get<Vec>(self).Count;
  }

  internal static IntPtr new_ILrdAssetIDTimeDayGroupVector__SWIG_0() {
    return Put(new Vec());
  }

  internal static IntPtr new_ILrdAssetIDTimeDayGroupVector__SWIG_1(HandleRef other) {
    return Call(() => Put(new Vec(Get<Vec>(other))));
  }

  internal static IntPtr new_ILrdAssetIDTimeDayGroupVector__SWIG_2(int capacity) {
    return Call(() => Put(new Vec(capacity)));
  }

  internal static IntPtr ILrdAssetIDTimeDayGroupVector_getitem(HandleRef self, int index) {
    return Call(() => Put(Get<Vec>(self)[index]));
  }

  internal static void ILrdAssetIDTimeDayGroupVector_AddRange(HandleRef self, HandleRef values) {
    Call(() => Get<Vec>(self).AddRange(Get<Vec>(values)));
  }

  internal static void ILrdAssetIDTimeDayGroupVector_RemoveAt(HandleRef self, int index) {
    Call(() => Get<Vec>(self).RemoveAt(index));
  }

  internal static void delete_ILrdAssetCalendarDayVector(HandleRef jarg1) {
    Delete(jarg1);
  }

  internal static void ILrdAssetCalendarDayVector_Clear(HandleRef self) {
    Get<Vec>(self).Clear();
  }

  internal static void ILrdAssetCalendarDayVector_Add(HandleRef self, HandleRef x) {
    Call(() => Get<Vec>(self).Add(Get<object>(x)));
  }

  internal static uint ILrdAssetCalendarDayVector_size(HandleRef self) {
    return (uint)Get<Vec>(self).Count;
  }

  internal static IntPtr new_ILrdAssetCalendarDayVector__SWIG_0() {
    return Put(new Vec());
  }

  internal static IntPtr new_ILrdAssetCalendarDayVector__SWIG_1(HandleRef other) {
    return Call(() => Put(new Vec(Get<Vec>(other))));
  }

  internal static IntPtr new_ILrdAssetCalendarDayVector__SWIG_2(int capacity) {
    return Call(() => Put(new Vec(capacity)));
  }

  internal static IntPtr ILrdAssetCalendarDayVector_getitem(HandleRef self, int index) {
    return Call(() => Put(Get<Vec>(self)[index]));
  }

  internal static void ILrdAssetCalendarDayVector_AddRange(HandleRef self, HandleRef values) {
    Call(() => Get<Vec>(self).AddRange(Get<Vec>(values)));
  }

  internal static void ILrdAssetCalendarDayVector_RemoveAt(HandleRef self, int index) {
    Call(() => Get<Vec>(self).RemoveAt(index));
  }

  internal static void delete_ILrdAssetFileInfoVector(HandleRef jarg1) {
    Delete(jarg1);
  }

  internal static void ILrdAssetFileInfoVector_Clear(HandleRef self) {
    Get<Vec>(self).Clear();
  }

  internal static void ILrdAssetFileInfoVector_Add(HandleRef self, HandleRef x) {
    Call(() => Get<Vec>(self).Add(Get<object>(x)));
  }

  internal static uint ILrdAssetFileInfoVector_size(HandleRef self) {
    return (uint)Get<Vec>(self).Count;
  }

  internal static IntPtr new_ILrdAssetFileInfoVector__SWIG_0() {
    return Put(new Vec());
  }

  internal static IntPtr new_ILrdAssetFileInfoVector__SWIG_1(HandleRef other) {
    return Call(() => Put(new Vec(Get<Vec>(other))));
  }

  internal static IntPtr new_ILrdAssetFileInfoVector__SWIG_2(int capacity) {
    return Call(() => Put(new Vec(capacity)));
  }

  internal static IntPtr ILrdAssetFileInfoVector_getitem(HandleRef self, int index) {
    return Call(() => Put(Get<Vec>(self)[index]));
  }

  internal static void ILrdAssetFileInfoVector_AddRange(HandleRef self, HandleRef values) {
    Call(() => Get<Vec>(self).AddRange(Get<Vec>(values)));
  }

  internal static void ILrdAssetFileInfoVector_RemoveAt(HandleRef self, int index) {
    Call(() => Get<Vec>(self).RemoveAt(index));
  }

  internal static void delete_ILrdAssetSmartCatalogCriteriaVector(HandleRef jarg1) {
    Delete(jarg1);
  }

  internal static void ILrdAssetSmartCatalogCriteriaVector_Clear(HandleRef self) {
    Get<Vec>(self).Clear();
  }

  internal static void ILrdAssetSmartCatalogCriteriaVector_Add(HandleRef self, HandleRef x) {
    Call(() => Get<Vec>(self).Add(Get<object>(x)));
  }

  internal static uint ILrdAssetSmartCatalogCriteriaVector_size(HandleRef self) {
    return (uint)Get<Vec>(self).Count;
  }

  internal static IntPtr new_ILrdAssetSmartCatalogCriteriaVector__SWIG_0() {
    return Put(new Vec());
  }

  internal static IntPtr new_ILrdAssetSmartCatalogCriteriaVector__SWIG_1(HandleRef other) {
    return Call(() => Put(new Vec(Get<Vec>(other))));
  }

  internal static IntPtr new_ILrdAssetSmartCatalogCriteriaVector__SWIG_2(int capacity) {
    return Call(() => Put(new Vec(capacity)));
  }

  internal static IntPtr ILrdAssetSmartCatalogCriteriaVector_getitem(HandleRef self, int index) {
    return Call(() => Put(Get<Vec>(self)[index]));
  }

  internal static void ILrdAssetSmartCatalogCriteriaVector_AddRange(HandleRef self, HandleRef values) {
    Call(() => Get<Vec>(self).AddRange(Get<Vec>(values)));
  }

  internal static void ILrdAssetSmartCatalogCriteriaVector_RemoveAt(HandleRef self, int index) {
    Call(() => Get<Vec>(self).RemoveAt(index));
  }

  internal static IntPtr LrdAssetID_invalidGuid_get() {
    return Put(new Id(0));
  }

  internal static void delete_LrdAssetID(HandleRef jarg1) {
    Delete(jarg1);
  }

  internal static ulong LrdAssetID_id_get(HandleRef self) {
    return Call(() => Get<Id>(self).id);
  }

  internal static IntPtr new_LrdAssetID__SWIG_0() {
    return Put(new Id(0));
  }

  internal static IntPtr new_LrdAssetID__SWIG_1(ulong id) {
    return Put(new Id(id));
  }

  internal static IntPtr new_LrdAlbumID__SWIG_2(HandleRef other) {
    return Call(() => Put(new Id(Get<Id>(other).id)));
  }

  internal static void delete_LrdAlbumID(HandleRef jarg1) {
    Delete(jarg1);
  }

  internal static ulong LrdAlbumID_id_get(HandleRef self) {
    return Call(() => Get<Id>(self).id);
  }

  internal static IntPtr new_LrdAlbumID__SWIG_0() {
    return Put(new Id(0));
  }

  internal static IntPtr new_LrdAlbumID__SWIG_1(ulong id) {
    return Put(new Id(id));
  }

  internal static void delete_LrdTagID(HandleRef jarg1) {
    Delete(jarg1);
  }

  internal static ulong LrdTagID_id_get(HandleRef self) {
    return Call(() => Get<Id>(self).id);
  }

  internal static IntPtr new_LrdTagID__SWIG_0() {
    return Put(new Id(0));
  }

  internal static IntPtr new_LrdTagID__SWIG_1(ulong id) {
    return Put(new Id(id));
  }

  internal static void delete_LrdSmartCatalogID(HandleRef jarg1) {
    Delete(jarg1);
  }

  internal static ulong LrdSmartCatalogID_id_get(HandleRef self) {
    return Call(() => Get<Id>(self).id);
  }

  internal static IntPtr new_LrdSmartCatalogID__SWIG_0() {
    return Put(new Id(0));
  }

  internal static IntPtr new_LrdSmartCatalogID__SWIG_1(ulong id) {
    return Put(new Id(id));
  }

  internal static void delete_LrdImportLogID(HandleRef jarg1) {
    Delete(jarg1);
  }

  internal static ulong LrdImportLogID_id_get(HandleRef self) {
    return Call(() => Get<Id>(self).id);
  }

  internal static IntPtr new_LrdImportLogID__SWIG_0() {
    return Put(new Id(0));
  }

  internal static IntPtr new_LrdImportLogID__SWIG_1(ulong id) {
    return Put(new Id(id));
  }

  internal static void delete_LrdTrashID(HandleRef jarg1) {
    Delete(jarg1);
  }

  internal static IntPtr new_LrdTrashID() {
    return Put(new SuperAlbumID(true));
  }

  internal static void delete_LrdFavoriteFolderID(HandleRef jarg1) {
    Delete(jarg1);
  }

  internal static IntPtr new_LrdFavoriteFolderID() {
    return Put(new SuperAlbumID(false));
  }

  internal static void delete_CtsFraction(HandleRef jarg1) {
    Delete(jarg1);
  }

  internal static IntPtr new_CtsFraction() {
    return Put(new Fraction());
  }

  internal static void CtsFraction_nNumerator_set(HandleRef self, int value) {
    Get<Fraction>(self).num = value;
  }

  internal static int CtsFraction_nNumerator_get(HandleRef self) {
    return Get<Fraction>(self).num;
  }

  internal static void CtsFraction_nDenominator_set(HandleRef self, int value) {
    Get<Fraction>(self).den = value;
  }

  internal static int CtsFraction_nDenominator_get(HandleRef self) {
    return Get<Fraction>(self).den;
  }

  internal static void delete_ILrdAssetTime(HandleRef jarg1) {
    Delete(jarg1);
  }

  internal static int ILrdAssetTime_GetYear(HandleRef self) {
    return Call(() => Get<Time>(self).GetYear());
  }

  internal static int ILrdAssetTime_GetMonth(HandleRef self) {
    return Call(() => Get<Time>(self).GetMonth());
  }

  internal static int ILrdAssetTime_GetDay(HandleRef self) {
    return Call(() => Get<Time>(self).GetDay());
  }

  internal static int ILrdAssetTime_GetHour(HandleRef self) {
    return Call(() => Get<Time>(self).GetHour());
  }

  internal static int ILrdAssetTime_GetMinute(HandleRef self) {
    return Call(() => Get<Time>(self).GetMinute());
  }

  internal static int ILrdAssetTime_GetSecond(HandleRef self) {
    return Call(() => Get<Time>(self).GetSecond());
  }

  internal static string ILrdAssetTime_GetTimeString(HandleRef self) {
    return Call(() => Get<Time>(self).GetTimeString());
  }

  internal static bool ILrdAssetTime_IsEqualTimeSec(HandleRef self, HandleRef other) {
    return Call(() => Get<Time>(self).IsEqualTimeSec(Get<Time>(other)));
  }

  internal static void delete_ILrdPeriod(HandleRef jarg1) {
    Delete(jarg1);
  }

  internal static IntPtr ILrdPeriod_GetFrom(HandleRef self) {
    return Call(() => Put(Get<Period>(self).GetFrom()));
  }

  internal static IntPtr ILrdPeriod_GetTo(HandleRef self) {
    return Call(() => Put(Get<Period>(self).GetTo()));
  }

  internal static void delete_ILrdAssetIDTime(HandleRef jarg1) {
    Delete(jarg1);
  }

  internal static IntPtr ILrdAssetIDTime_GetAssetID(HandleRef self) {
    return Call(() => Put(Get<IDTime>(self).GetAssetID()));
  }

  internal static void delete_ILrdAssetIDTimeDayGroup(HandleRef jarg1) {
    Delete(jarg1);
  }

  internal static IntPtr ILrdAssetIDTimeDayGroup_GetAssetIDTimes(HandleRef self) {
    return Call(() => Put(Get<DayGroup>(self).GetAssetIDTimes()));
  }

  internal static void delete_ILrdAssetCalendarDay(HandleRef jarg1) {
    Delete(jarg1);
  }

  internal static void delete_ILrdAssetFileInfo(HandleRef jarg1) {
    Delete(jarg1);
  }

  internal static string ILrdAssetFileInfo_GetPath(HandleRef self) {
    return Call(() => Get<FileInfo>(self).GetPath());
  }

  internal static void delete_ILrdAssetAdditionalInfo(HandleRef jarg1) {
    Delete(jarg1);
  }

  internal static string ILrdAssetAdditionalInfo_Get(HandleRef self, string key) {
    return Call(() => Get<AdditionalInfo>(self).Get(key));
  }

  internal static void ILrdAssetAdditionalInfo_Set(HandleRef self, string key, string value) {
    Call(() => Get<AdditionalInfo>(self).Set(key, value));
  }

  internal static void delete_ILrdStillSequcenceOperation(HandleRef jarg1) {
    Delete(jarg1);
  }

  internal static void ILrdStillSequcenceOperation_SetFrameRate(HandleRef self, HandleRef rate) {
    Call(() => Get<Asset>(self).SetFrameRate(Get<Fraction>(rate)));
  }

  internal static void delete_ILrdAssetReader(HandleRef jarg1) {
    Delete(jarg1);
  }

  internal static IntPtr ILrdAssetReader_GetID(HandleRef self) {
    return Call(() => Put(Get<Asset>(self).GetID()));
  }

  internal static string ILrdAssetReader_GetURI(HandleRef self) {
    return Call(() => Get<Asset>(self).GetURI());
  }

  internal static string ILrdAssetReader_GetOriginalURI(HandleRef self) {
    return Call(() => Get<Asset>(self).GetOriginalURI());
  }

  internal static string ILrdAssetReader_GetName(HandleRef self) {
    return Call(() => Get<Asset>(self).GetName());
  }

  internal static string ILrdAssetReader_GetComment(HandleRef self) {
    return Call(() => Get<Asset>(self).GetComment());
  }

  internal static int ILrdAssetReader_GetAssetType(HandleRef self) {
    return Call(() => (int)Get<Asset>(self).GetAssetType());
  }

  internal static int ILrdAssetReader_GetClipType(HandleRef self) {
    return Call(() => (int)Get<Asset>(self).GetClipType());
  }

  internal static IntPtr ILrdAssetReader_GetShootDate__SWIG_0(HandleRef self) {
    return Call(() => Put(Get<Asset>(self).GetShootDate()));
  }

  internal static IntPtr ILrdAssetReader_GetShootDate__SWIG_1(HandleRef self, bool local) {
    return Call(() => Put(Get<Asset>(self).GetShootDate(local)));
  }

  internal static IntPtr ILrdAssetReader_GetImportDate(HandleRef self) {
    return Call(() => Put(Get<Asset>(self).GetImportDate()));
  }

  internal static IntPtr ILrdAssetReader_GetLastWriteDate(HandleRef self) {
    return Call(() => Put(Get<Asset>(self).GetLastWriteDate()));
  }

  internal static string ILrdAssetReader_GetImportName(HandleRef self) {
    return Call(() => Get<Asset>(self).GetImportName());
  }

  internal static ulong ILrdAssetReader_GetDataSize(HandleRef self) {
    return Call(() => Get<Asset>(self).GetDataSize());
  }

  internal static int ILrdAssetReader_GetFavorite(HandleRef self) {
    return Call(() => Get<Asset>(self).GetFavorite());
  }

  internal static IntPtr ILrdAssetReader_GetFrameRate(HandleRef self) {
    return Call(() => Put(Get<Asset>(self).GetFrameRate()));
  }

  internal static int ILrdAssetReader_GetFieldOrder(HandleRef self) {
    return Call(() => (int)Get<Asset>(self).GetFieldOrder());
  }

  internal static bool ILrdAssetReader_HaveGpsLocation(HandleRef self) {
    return Call(() => Get<Asset>(self).HaveGpsLocation());
  }

  internal static bool ILrdAssetReader_IsNonDisplay(HandleRef self) {
    return Call(() => Get<Asset>(self).hidden);
  }

  internal static int ILrdAssetReader_GetDupGroupID(HandleRef self) {
    return Call(() => Get<Asset>(self).dupGroup);
  }

  internal static void delete_ILrdAsset(HandleRef jarg1) {
    Delete(jarg1);
  }

  internal static string ILrdAsset_GetPath(HandleRef self, int type) {
    return Call(() => Get<Asset>(self).GetPath((ILrdAsset.PathType)type));
  }

  internal static IntPtr ILrdAsset_GetAssetFileInfo(HandleRef self) {
    return Call(() => Put(Get<Asset>(self).GetAssetFileInfo()));
  }

  internal static IntPtr ILrdAsset_GetTagIDs(HandleRef self) {
    return Call(() => Put(Get<Asset>(self).GetTagIDs()));
  }

  internal static IntPtr ILrdAsset_GetAlbumIDs(HandleRef self) {
    return Call(() => Put(Get<Asset>(self).GetAlbumIDs()));
  }

  internal static void ILrdAsset_CreateAdditionalInfo(HandleRef self, string name) {
    Call(() => Get<Asset>(self).CreateAdditionalInfo(name));
  }

  internal static IntPtr ILrdAsset_GetAdditionalInfo(HandleRef self, string name) {
    return Call(() => Put(Get<Asset>(self).GetAdditionalInfo(name)));
  }

  internal static void ILrdAsset_SetName(HandleRef self, string name) {
    Call(() => Get<Asset>(self).SetName(name));
  }

  internal static void ILrdAsset_SetComment(HandleRef self, string comment) {
    Call(() => Get<Asset>(self).SetComment(comment));
  }

  internal static bool ILrdAsset_HaveGpxLocation(HandleRef self) {
    return Call(() => Get<Asset>(self).HaveGpxLocation());
  }

  internal static void ILrdAsset_SetGpxCoordinate(HandleRef self, double latitude, double longitude) {
    Call(() => Get<Asset>(self).SetGpxCoordinate(latitude, longitude));
  }

  internal static void ILrdAsset_DeleteGpxCoordinate(HandleRef self) {
    Call(() => Get<Asset>(self).DeleteGpxCoordinate());
  }

  internal static IntPtr ILrdAsset_GetStillSequenceOperation(HandleRef self) {
    return Call(() => Put(Get<Asset>(self).GetStillSequenceOperation()));
  }

  internal static void delete_ILrdAssetFavorite(HandleRef jarg1) {
    Delete(jarg1);
  }

  internal static void delete_ILrdAssetAlbum(HandleRef jarg1) {
    Delete(jarg1);
  }

  internal static string ILrdAssetAlbum_GetName(HandleRef self) {
    return Call(() => Get<Album>(self).GetName());
  }

  internal static void ILrdAssetAlbum_SetName(HandleRef self, string name) {
    Call(() => Get<Album>(self).SetName(name));
  }

  internal static IntPtr ILrdAssetAlbum_AddAssets(HandleRef self, HandleRef ids) {
    return Call(() => Put(Get<Album>(self).AddAssets(Get<Vec>(ids))));
  }

  internal static IntPtr ILrdAssetAlbum_RemoveAssets(HandleRef self, HandleRef ids) {
    return Call(() => Put(Get<Album>(self).RemoveAssets(Get<Vec>(ids))));
  }

  internal static IntPtr ILrdAssetAlbum_GetAssetCriteria(HandleRef self) {
    return Call(() => Put(Get<Album>(self).GetAssetCriteria()));
  }

  internal static void delete_ILrdAssetSuperAlbum(HandleRef jarg1) {
    Delete(jarg1);
  }

  internal static IntPtr ILrdAssetSuperAlbum_GetAssetCriteria(HandleRef self) {
    return Call(() => Put(Get<SuperAlbum>(self).GetAssetCriteria()));
  }

  internal static void delete_ILrdAssetTag(HandleRef jarg1) {
    Delete(jarg1);
  }

  internal static IntPtr ILrdAssetTag_GetID(HandleRef self) {
    return Call(() => Put(Get<Tag>(self).GetID()));
  }

  internal static string ILrdAssetTag_GetValue(HandleRef self) {
    return Call(() => Get<Tag>(self).GetValue());
  }

  internal static bool ILrdAssetTag_SetValue(HandleRef self, string value) {
    return Call(() => Get<Tag>(self).SetValue(value));
  }

  internal static string ILrdAssetTag_GetCategoryName(HandleRef self) {
    return Call(() => Get<Tag>(self).GetCategoryName());
  }

  internal static void ILrdAssetTag_AddAsset(HandleRef self, HandleRef id) {
    Call(() => Get<Tag>(self).AddAsset(Get<Id>(id)));
  }

  internal static void ILrdAssetTag_RemoveAsset(HandleRef self, HandleRef id) {
    Call(() => Get<Tag>(self).RemoveAsset(Get<Id>(id)));
  }

  internal static void ILrdAssetTag_RemoveAssets(HandleRef self, HandleRef ids) {
    Call(() => Get<Tag>(self).RemoveAssets(Get<Vec>(ids)));
  }

  internal static void delete_ILrdAssetTrashBox(HandleRef jarg1) {
    Delete(jarg1);
  }

  internal static void ILrdAssetTrashBox_RemoveAsset(HandleRef self, HandleRef ids) {
    Call(() => Get<TrashBox>(self).RemoveAsset(Get<Vec>(ids)));
  }

  internal static void ILrdAssetTrashBox_RestoreAsset(HandleRef self, HandleRef ids) {
    Call(() => Get<TrashBox>(self).RestoreAsset(Get<Vec>(ids)));
  }

  internal static void ILrdAssetTrashBox_DeleteAsset(HandleRef self, HandleRef ids) {
    Call(() => Get<TrashBox>(self).DeleteAsset(Get<Vec>(ids)));
  }

  internal static void ILrdAssetTrashBox_DeleteAlbum(HandleRef self, HandleRef ids) {
    Call(() => Get<TrashBox>(self).DeleteAlbum(Get<Vec>(ids)));
  }

  internal static void ILrdAssetTrashBox_DeleteTag(HandleRef self, HandleRef ids) {
    Call(() => Get<TrashBox>(self).DeleteTag(Get<Vec>(ids)));
  }

  internal static void delete_ILrdAssetCriteria(HandleRef jarg1) {
    Delete(jarg1);
  }

  internal static IntPtr ILrdAssetCriteria_CreateCopy(HandleRef self) {
    return Call(() => Put(Get<Criteria>(self).CreateCopy()));
  }

  internal static void delete_ILrdTagCriteria(HandleRef jarg1) {
    Delete(jarg1);
  }

  internal static void delete_ILrdImportLogCriteria(HandleRef jarg1) {
    Delete(jarg1);
  }

  internal static void delete_ILrdAssetCriteriaCreator(HandleRef jarg1) {
    Delete(jarg1);
  }

  internal static IntPtr ILrdAssetCriteriaCreator_And(HandleRef self, HandleRef a, HandleRef b) {
    return Call(() => Put(Get<CriteriaCreator>(self).And(Get<Criteria>(a), Get<Criteria>(b))));
  }

  internal static IntPtr ILrdAssetCriteriaCreator_Or(HandleRef self, HandleRef a, HandleRef b) {
    return Call(() => Put(Get<CriteriaCreator>(self).Or(Get<Criteria>(a), Get<Criteria>(b))));
  }

  internal static IntPtr ILrdAssetCriteriaCreator_AssetIDs(HandleRef self, HandleRef ids) {
    return Call(() => Put(Get<CriteriaCreator>(self).AssetIDs(Get<Vec>(ids))));
  }

  internal static IntPtr ILrdAssetCriteriaCreator_AlbumID(HandleRef self, HandleRef id) {
    return Call(() => Put(Get<CriteriaCreator>(self).AlbumID(Get<Id>(id))));
  }

  internal static IntPtr ILrdAssetCriteriaCreator_AlbumIDs(HandleRef self, HandleRef ids) {
    return Call(() => Put(Get<CriteriaCreator>(self).AlbumIDs(Get<Vec>(ids))));
  }

  internal static IntPtr ILrdAssetCriteriaCreator_AssetAlbum(HandleRef self, HandleRef album) {
    return Call(() => Put(Get<CriteriaCreator>(self).AssetAlbum(Get<Album>(album))));
  }

  internal static IntPtr ILrdAssetCriteriaCreator_TagID(HandleRef self, HandleRef id) {
    return Call(() => Put(Get<CriteriaCreator>(self).TagID(Get<Id>(id))));
  }

  internal static IntPtr ILrdAssetCriteriaCreator_TagIDs(HandleRef self, HandleRef ids) {
    return Call(() => Put(Get<CriteriaCreator>(self).TagIDs(Get<Vec>(ids))));
  }

  internal static IntPtr ILrdAssetCriteriaCreator_NotSetTag(HandleRef self, string category) {
    return Call(() => Put(Get<CriteriaCreator>(self).NotSetTag(category)));
  }

  internal static IntPtr ILrdAssetCriteriaCreator_ImportLogID(HandleRef self, HandleRef id) {
    return Call(() => Put(Get<CriteriaCreator>(self).ImportLogID(Get<Id>(id))));
  }

  internal static IntPtr ILrdAssetCriteriaCreator_NonDisplayFilter(HandleRef self, int type) {
    return Call(() => Put(Get<CriteriaCreator>(self).NonDisplayFilter((ILrdAssetCriteriaCreator.NonDisplayFilterType)type)));
  }

  internal static IntPtr ILrdAssetCriteriaCreator_AssetType(HandleRef self, int type) {
    return Call(() => Put(Get<CriteriaCreator>(self).AssetType((LrdAssetType)type)));
  }

  internal static IntPtr ILrdAssetCriteriaCreator_ClipType(HandleRef self, int type) {
    return Call(() => Put(Get<CriteriaCreator>(self).ClipType((LrdClipType)type)));
  }

  internal static IntPtr ILrdAssetCriteriaCreator_Favorite__SWIG_0(HandleRef self, int favorite) {
    return Call(() => Put(Get<CriteriaCreator>(self).Favorite(favorite)));
  }

  internal static IntPtr ILrdAssetCriteriaCreator_Favorite__SWIG_1(HandleRef self, uint favorite, bool orHigher) {
    return Call(() => Put(Get<CriteriaCreator>(self).Favorite(favorite, orHigher)));
  }

  internal static IntPtr ILrdAssetCriteriaCreator_Search(HandleRef self, string text) {
    return Call(() => Put(Get<CriteriaCreator>(self).Search(text)));
  }

  internal static IntPtr ILrdAssetCriteriaCreator_Comment(HandleRef self, string text) {
    return Call(() => Put(Get<CriteriaCreator>(self).Comment(text)));
  }

  internal static IntPtr ILrdAssetCriteriaCreator_FileName(HandleRef self, string text) {
    return Call(() => Put(Get<CriteriaCreator>(self).FileName(text)));
  }

  internal static IntPtr ILrdAssetCriteriaCreator_URI(HandleRef self, string uri) {
    return Call(() => Put(Get<CriteriaCreator>(self).URI(uri)));
  }

  internal static IntPtr ILrdAssetCriteriaCreator_Extension(HandleRef self, HandleRef extensions) {
    return Call(() => Put(Get<CriteriaCreator>(self).Extension(Get<Vec>(extensions))));
  }

  internal static IntPtr ILrdAssetCriteriaCreator_BetweenDate(HandleRef self, int fromYear, int fromMonth, int fromDay, int toYear, int toMonth, int toDay) {
    return Call(() => Put(Get<CriteriaCreator>(self).BetweenDate(fromYear, fromMonth, fromDay, toYear, toMonth, toDay)));
  }

  internal static IntPtr ILrdAssetCriteriaCreator_DataSize(HandleRef self, ulong size, int flag) {
    return Call(() => Put(Get<CriteriaCreator>(self).DataSize(size, (LrdCoreDotNet.AssetCompareFlag)flag)));
  }

  internal static IntPtr ILrdAssetCriteriaCreator_DurationSec(HandleRef self, ulong sec, int flag) {
    return Call(() => Put(Get<CriteriaCreator>(self).DurationSec(sec, (LrdCoreDotNet.AssetCompareFlag)flag)));
  }

  internal static IntPtr ILrdAssetCriteriaCreator_FrameRate(HandleRef self, uint flags) {
    return Call(() => Put(Get<CriteriaCreator>(self).FrameRate(flags)));
  }

  internal static IntPtr ILrdAssetCriteriaCreator_FrameSize(HandleRef self, HandleRef sizes) {
    return Call(() => Put(Get<CriteriaCreator>(self).FrameSize(Get<Vec>(sizes))));
  }

  internal static void delete_ILrdTagCriteriaCreator(HandleRef jarg1) {
    Delete(jarg1);
  }

  internal static IntPtr ILrdTagCriteriaCreator_And(HandleRef self, HandleRef a, HandleRef b) {
    return Call(() => Put(Get<TagCriteriaCreator>(self).And(Get<Criteria>(a), Get<Criteria>(b))));
  }

  internal static IntPtr ILrdTagCriteriaCreator_Or(HandleRef self, HandleRef a, HandleRef b) {
    return Call(() => Put(Get<TagCriteriaCreator>(self).Or(Get<Criteria>(a), Get<Criteria>(b))));
  }

  internal static IntPtr ILrdTagCriteriaCreator_Name(HandleRef self, string category) {
    return Call(() => Put(Get<TagCriteriaCreator>(self).Name(category)));
  }

  internal static IntPtr ILrdTagCriteriaCreator_TagIDs(HandleRef self, HandleRef ids) {
    return Call(() => Put(Get<TagCriteriaCreator>(self).TagIDs(Get<Vec>(ids))));
  }

  internal static IntPtr ILrdTagCriteriaCreator_AssetIDs(HandleRef self, HandleRef ids, int op) {
    return Call(() => Put(Get<TagCriteriaCreator>(self).AssetIDs(Get<Vec>(ids), (LrdArrayOperatorType)op)));
  }

  internal static IntPtr ILrdTagCriteriaCreator_AssetCriteria(HandleRef self, HandleRef criteria, bool trash) {
    return Call(() => Put(Get<TagCriteriaCreator>(self).AssetCriteria(Get<Criteria>(criteria), trash)));
  }

  internal static IntPtr ILrdTagCriteriaCreator_RepresentType(HandleRef self, int type) {
    return Call(() => Put(Get<TagCriteriaCreator>(self).RepresentType((ILrdAssetTag.LrdAssetTagRepresentTypeID)type)));
  }

  internal static void delete_ILrdAssetSmartCatalogCriteria(HandleRef jarg1) {
    Delete(jarg1);
  }

  internal static int ILrdAssetSmartCatalogCriteria_GetCriteriaType(HandleRef self) {
    return Call(() => (int)Get<CatalogCriteria>(self).GetCriteriaType());
  }

  internal static IntPtr ILrdAssetSmartCatalogCriteria_GetAlbumIDs(HandleRef self) {
    return Call(() => Put(Get<CatalogCriteria>(self).GetAlbumIDs()));
  }

  internal static IntPtr ILrdAssetSmartCatalogCriteria_GetAssetTypes(HandleRef self) {
    return Call(() => Put(Get<CatalogCriteria>(self).GetAssetTypes()));
  }

  internal static IntPtr ILrdAssetSmartCatalogCriteria_GetBetweenDate(HandleRef self) {
    return Call(() => Put(Get<CatalogCriteria>(self).GetBetweenDate()));
  }

  internal static string ILrdAssetSmartCatalogCriteria_GetComment(HandleRef self) {
    return Call(() => Get<CatalogCriteria>(self).GetComment());
  }

  internal static string ILrdAssetSmartCatalogCriteria_GetFileName(HandleRef self) {
    return Call(() => Get<CatalogCriteria>(self).GetFileName());
  }

  internal static string ILrdAssetSmartCatalogCriteria_GetSearchText(HandleRef self) {
    return Call(() => Get<CatalogCriteria>(self).GetSearchText());
  }

  internal static uint ILrdAssetSmartCatalogCriteria_GetFavoriteBitMask(HandleRef self) {
    return Call(() => Get<CatalogCriteria>(self).GetFavoriteBitMask());
  }

  internal static ulong ILrdAssetSmartCatalogCriteria_GetDataSizeLower(HandleRef self) {
    return Call(() => Get<CatalogCriteria>(self).GetDataSizeLower());
  }

  internal static ulong ILrdAssetSmartCatalogCriteria_GetDataSizeUpper(HandleRef self) {
    return Call(() => Get<CatalogCriteria>(self).GetDataSizeUpper());
  }

  internal static ulong ILrdAssetSmartCatalogCriteria_GetDurationSecLower(HandleRef self) {
    return Call(() => Get<CatalogCriteria>(self).GetDurationSecLower());
  }

  internal static ulong ILrdAssetSmartCatalogCriteria_GetDurationSecUpper(HandleRef self) {
    return Call(() => Get<CatalogCriteria>(self).GetDurationSecUpper());
  }

  internal static IntPtr ILrdAssetSmartCatalogCriteria_GetExtension(HandleRef self) {
    return Call(() => Put(Get<CatalogCriteria>(self).GetExtension()));
  }

  internal static uint ILrdAssetSmartCatalogCriteria_GetFrameRateFlags(HandleRef self) {
    return Call(() => Get<CatalogCriteria>(self).GetFrameRateFlags());
  }

  internal static IntPtr ILrdAssetSmartCatalogCriteria_GetFrameSize(HandleRef self) {
    return Call(() => Put(Get<CatalogCriteria>(self).GetFrameSize()));
  }

  internal static IntPtr ILrdAssetSmartCatalogCriteria_GetTagIDs(HandleRef self) {
    return Call(() => Put(Get<CatalogCriteria>(self).GetTagIDs()));
  }

  internal static string ILrdAssetSmartCatalogCriteria_GetTagName(HandleRef self) {
    return Call(() => Get<CatalogCriteria>(self).GetTagName());
  }

  internal static bool ILrdAssetSmartCatalogCriteria_IncludeNotSet(HandleRef self) {
    return Call(() => Get<CatalogCriteria>(self).IncludeNotSet());
  }

  internal static void delete_ILrdAssetSmartCatalogCriteriaCreator(HandleRef jarg1) {
    Delete(jarg1);
  }

  internal static IntPtr ILrdAssetSmartCatalogCriteriaCreator_AlbumIDs(HandleRef self, HandleRef ids) {
    return Call(() => Put(Get<CatalogCriteriaCreator>(self).AlbumIDs(Get<Vec>(ids))));
  }

  internal static IntPtr ILrdAssetSmartCatalogCriteriaCreator_AssetType(HandleRef self, HandleRef types) {
    return Call(() => Put(Get<CatalogCriteriaCreator>(self).AssetType(Get<Vec>(types))));
  }

  internal static IntPtr ILrdAssetSmartCatalogCriteriaCreator_BetweenDate(HandleRef self, int fromYear, int fromMonth, int fromDay, int toYear, int toMonth, int toDay) {
    return Call(() => Put(Get<CatalogCriteriaCreator>(self).BetweenDate(fromYear, fromMonth, fromDay, toYear, toMonth, toDay)));
  }

  internal static IntPtr ILrdAssetSmartCatalogCriteriaCreator_ClipType(HandleRef self, int type) {
    return Call(() => Put(Get<CatalogCriteriaCreator>(self).ClipType((LrdClipType)type)));
  }

  internal static IntPtr ILrdAssetSmartCatalogCriteriaCreator_Comment(HandleRef self, string text) {
    return Call(() => Put(Get<CatalogCriteriaCreator>(self).Comment(text)));
  }

  internal static IntPtr ILrdAssetSmartCatalogCriteriaCreator_FileName(HandleRef self, string text) {
    return Call(() => Put(Get<CatalogCriteriaCreator>(self).FileName(text)));
  }

  internal static IntPtr ILrdAssetSmartCatalogCriteriaCreator_Search(HandleRef self, string text) {
    return Call(() => Put(Get<CatalogCriteriaCreator>(self).Search(text)));
  }

  internal static IntPtr ILrdAssetSmartCatalogCriteriaCreator_FavoriteBitMask(HandleRef self, uint mask) {
    return Call(() => Put(Get<CatalogCriteriaCreator>(self).FavoriteBitMask(mask)));
  }

  internal static IntPtr ILrdAssetSmartCatalogCriteriaCreator_DataSizeRange(HandleRef self, ulong lower, ulong upper) {
    return Call(() => Put(Get<CatalogCriteriaCreator>(self).DataSizeRange(lower, upper)));
  }

  internal static IntPtr ILrdAssetSmartCatalogCriteriaCreator_DurationSecRange(HandleRef self, ulong lower, ulong upper) {
    return Call(() => Put(Get<CatalogCriteriaCreator>(self).DurationSecRange(lower, upper)));
  }

  internal static IntPtr ILrdAssetSmartCatalogCriteriaCreator_Extension(HandleRef self, HandleRef extensions) {
    return Call(() => Put(Get<CatalogCriteriaCreator>(self).Extension(Get<Vec>(extensions))));
  }

  internal static IntPtr ILrdAssetSmartCatalogCriteriaCreator_FrameRate(HandleRef self, uint flags) {
    return Call(() => Put(Get<CatalogCriteriaCreator>(self).FrameRate(flags)));
  }

  internal static IntPtr ILrdAssetSmartCatalogCriteriaCreator_FrameSize(HandleRef self, HandleRef sizes) {
    return Call(() => Put(Get<CatalogCriteriaCreator>(self).FrameSize(Get<Vec>(sizes))));
  }

  internal static IntPtr ILrdAssetSmartCatalogCriteriaCreator_HaveGpsLocation(HandleRef self) {
    return Call(() => Put(Get<CatalogCriteriaCreator>(self).HaveGpsLocation()));
  }

  internal static IntPtr ILrdAssetSmartCatalogCriteriaCreator_TagIDs(HandleRef self, HandleRef ids, string name, bool includeNotSet) {
    return Call(() => Put(Get<CatalogCriteriaCreator>(self).TagIDs(Get<Vec>(ids), name, includeNotSet)));
  }

  internal static void delete_ILrdAssetSmartCatalog(HandleRef jarg1) {
    Delete(jarg1);
  }

  internal static string ILrdAssetSmartCatalog_GetName(HandleRef self) {
    return Call(() => Get<SmartCatalog>(self).GetName());
  }

  internal static void ILrdAssetSmartCatalog_SetName(HandleRef self, string name) {
    Call(() => Get<SmartCatalog>(self).SetName(name));
  }

  internal static IntPtr ILrdAssetSmartCatalog_GetAssetCriteria(HandleRef self) {
    return Call(() => Put(Get<SmartCatalog>(self).GetAssetCriteria()));
  }

  internal static IntPtr ILrdAssetSmartCatalog_GetSmartCatalogCriterias(HandleRef self) {
    return Call(() => Put(Get<SmartCatalog>(self).GetSmartCatalogCriterias()));
  }

  internal static void ILrdAssetSmartCatalog_SetSmartCatalogCriterias(HandleRef self, HandleRef criterias) {
    Call(() => Get<SmartCatalog>(self).SetSmartCatalogCriterias(Get<Vec>(criterias)));
  }

  internal static void delete_ILrdImportLog(HandleRef jarg1) {
    Delete(jarg1);
  }

  internal static string ILrdImportLog_GetName(HandleRef self) {
    return Call(() => Get<ImportLog>(self).GetName());
  }

  internal static void ILrdImportLog_SetName(HandleRef self, string name) {
    Call(() => Get<ImportLog>(self).SetName(name));
  }

  internal static IntPtr ILrdImportLog_GetImportDate(HandleRef self) {
    return Call(() => Put(Get<ImportLog>(self).GetImportDate()));
  }

  internal static IntPtr ILrdImportLog_GetDeletedDate(HandleRef self) {
    return Call(() => Put(Get<ImportLog>(self).GetDeletedDate()));
  }

  internal static ulong ILrdImportLog_GetDataSize(HandleRef self) {
    return Call(() => Get<ImportLog>(self).GetDataSize());
  }

  internal static string ILrdImportLog_GetFormatName(HandleRef self) {
    return Call(() => Get<ImportLog>(self).GetFormatName());
  }

  internal static string ILrdImportLog_GetImportDestinationURI(HandleRef self) {
    return Call(() => Get<ImportLog>(self).GetImportDestinationURI());
  }

  internal static int ILrdImportLog_GetImportType(HandleRef self) {
    return Call(() => (int)Get<ImportLog>(self).GetImportType());
  }

  internal static bool ILrdImportLog_IncludeNotSetTag(HandleRef self, string category) {
    return Call(() => Get<ImportLog>(self).IncludeNotSetTag(category));
  }

  internal static void delete_ILrdImportLogCriteriaCreator(HandleRef jarg1) {
    Delete(jarg1);
  }

  internal static IntPtr ILrdImportLogCriteriaCreator_And(HandleRef self, HandleRef a, HandleRef b) {
    return Call(() => Put(Get<ImportLogCriteriaCreator>(self).And(Get<Criteria>(a), Get<Criteria>(b))));
  }

  internal static IntPtr ILrdImportLogCriteriaCreator_Name(HandleRef self, string text) {
    return Call(() => Put(Get<ImportLogCriteriaCreator>(self).Name(text)));
  }

  internal static IntPtr ILrdImportLogCriteriaCreator_BetweenDate(HandleRef self, int fromYear, int fromMonth, int fromDay, int toYear, int toMonth, int toDay) {
    return Call(() => Put(Get<ImportLogCriteriaCreator>(self).BetweenDate(fromYear, fromMonth, fromDay, toYear, toMonth, toDay)));
  }

  internal static IntPtr ILrdImportLogCriteriaCreator_RecentDate(HandleRef self, uint days) {
    return Call(() => Put(Get<ImportLogCriteriaCreator>(self).RecentDate(days)));
  }

  internal static void delete_ILrdContentDBInfo(HandleRef jarg1) {
    Delete(jarg1);
  }

  internal static string ILrdContentDBInfo_GetManagedSoftwareName(HandleRef self) {
    return Call(() => Get<ContentDB>(self).GetManagedSoftwareName());
  }

  internal static string ILrdContentDBInfo_GetSoftwareVersion(HandleRef self) {
    return Call(() => Get<ContentDB>(self).GetSoftwareVersion());
  }

  internal static void delete_ILrdContentDB(HandleRef jarg1) {
    Delete(jarg1);
  }

  internal static IntPtr ILrdContentDB_GetAsset(HandleRef self, HandleRef id) {
    return Call(() => Put(Get<ContentDB>(self).GetAsset(Get<Id>(id))));
  }

  internal static IntPtr ILrdContentDB_GetAssetReader(HandleRef self, HandleRef id) {
    return Call(() => Put(Get<ContentDB>(self).GetAssetReader(Get<Id>(id))));
  }

  internal static IntPtr ILrdContentDB_GetAssetIDs__SWIG_0(HandleRef self) {
    return Call(() => Put(Get<ContentDB>(self).GetAssetIDs()));
  }

  internal static IntPtr ILrdContentDB_GetAssetIDs__SWIG_1(HandleRef self, HandleRef criteria) {
    return Call(() => Put(Get<ContentDB>(self).GetAssetIDs(Get<Criteria>(criteria))));
  }

  internal static IntPtr ILrdContentDB_GetAssetIDs__SWIG_2(HandleRef self, HandleRef criteria, int filter) {
    return Call(() => Put(Get<ContentDB>(self).GetAssetIDs(Get<Criteria>(criteria), (ILrdContentDB.AssetStateFilter)filter)));
  }

  internal static IntPtr ILrdContentDB_GetAssetIDs__SWIG_3(HandleRef self, HandleRef criteria, int filter, int order) {
    return Call(() => Put(Get<ContentDB>(self).GetAssetIDs(Get<Criteria>(criteria), (ILrdContentDB.AssetStateFilter)filter, (Days.LrdConstant.LrdAssetOrderSetting)order)));
  }

  internal static uint ILrdContentDB_GetCountOfAsset__SWIG_0(HandleRef self, HandleRef criteria) {
    return Call(() => Get<ContentDB>(self).GetCountOfAsset(Get<Criteria>(criteria)));
  }

  internal static uint ILrdContentDB_GetCountOfAsset__SWIG_1(HandleRef self, HandleRef criteria, int filter) {
    return Call(() => Get<ContentDB>(self).GetCountOfAsset(Get<Criteria>(criteria), (ILrdContentDB.AssetStateFilter)filter));
  }

  internal static IntPtr ILrdContentDB_GetAssetIDTimes__SWIG_0(HandleRef self, HandleRef criteria, int filter) {
    return Call(() => Put(Get<ContentDB>(self).GetAssetIDTimes(Get<Criteria>(criteria), (ILrdContentDB.AssetStateFilter)filter)));
  }

  internal static IntPtr ILrdContentDB_GetAssetIDTimes__SWIG_1(HandleRef self, HandleRef criteria, int filter, int order) {
    return Call(() => Put(Get<ContentDB>(self).GetAssetIDTimes(Get<Criteria>(criteria), (ILrdContentDB.AssetStateFilter)filter, (Days.LrdConstant.LrdAssetOrderSetting)order)));
  }

  internal static IntPtr ILrdContentDB_GetAssetIDTimes__SWIG_2(HandleRef self, uint offset, uint limit, HandleRef criteria, int filter, int order) {
    return Call(() => Put(Get<ContentDB>(self).GetAssetIDTimes(offset, limit, Get<Criteria>(criteria), (ILrdContentDB.AssetStateFilter)filter, (Days.LrdConstant.LrdAssetOrderSetting)order)));
  }

  internal static IntPtr ILrdContentDB_GetAssetIDTimeDayGroups(HandleRef self, uint offset, uint limit, HandleRef criteria, int filter) {
    return Call(() => Put(Get<ContentDB>(self).GetAssetIDTimeDayGroups(offset, limit, Get<Criteria>(criteria), (ILrdContentDB.AssetStateFilter)filter)));
  }

  internal static IntPtr ILrdContentDB_GetCalendarDay(HandleRef self, HandleRef criteria, int filter) {
    return Call(() => Put(Get<ContentDB>(self).GetCalendarDay(Get<Criteria>(criteria), (ILrdContentDB.AssetStateFilter)filter)));
  }

  internal static IntPtr ILrdContentDB_GetURIList(HandleRef self, HandleRef ids) {
    return Call(() => Put(Get<ContentDB>(self).GetURIList(Get<Vec>(ids))));
  }

  internal static IntPtr ILrdContentDB_GetDragPaths(HandleRef self, HandleRef ids) {
    return Call(() => Put(Get<ContentDB>(self).GetDragPaths(Get<Vec>(ids))));
  }

  internal static IntPtr ILrdContentDB_GetExtensions(HandleRef self, HandleRef ids) {
    return Call(() => Put(Get<ContentDB>(self).GetExtensions(Get<Vec>(ids))));
  }

  internal static ulong ILrdContentDB_GetTotalSize(HandleRef self, HandleRef ids) {
    return Call(() => Get<ContentDB>(self).GetTotalSize(Get<Vec>(ids)));
  }

  internal static void ILrdContentDB_SetNonDisplay(HandleRef self, HandleRef ids, bool nonDisplay) {
    Call(() => Get<ContentDB>(self).SetNonDisplay(Get<Vec>(ids), nonDisplay));
  }

  internal static void ILrdContentDB_SetShootDateDifference(HandleRef self, HandleRef ids, long seconds) {
    Call(() => Get<ContentDB>(self).SetShootDateDifference(Get<Vec>(ids), seconds));
  }

  internal static void ILrdContentDB_RotateLeft(HandleRef self, HandleRef ids) {
    Call(() => Get<ContentDB>(self).RotateLeft(Get<Vec>(ids)));
  }

  internal static void ILrdContentDB_ClearCheckState(HandleRef self) {
    Call(() => Get<ContentDB>(self).ClearCheckState());
  }

  internal static bool ILrdContentDB_NeedDeleteWarningForDuplicateSearch(HandleRef self, HandleRef ids) {
    return Call(() => Get<ContentDB>(self).NeedDeleteWarningForDuplicateSearch(Get<Vec>(ids)));
  }

  internal static bool ILrdContentDB_IsIncludeImportProcessType(HandleRef self, HandleRef ids, int type) {
    return Call(() => Get<ContentDB>(self).IsIncludeImportProcessType(Get<Vec>(ids), (ILrdImportLog.LrdImportLogProcessType)type));
  }

  internal static IntPtr ILrdContentDB_GetAssetCriteriaCreator(HandleRef self) {
    return Call(() => Put(Get<ContentDB>(self).GetAssetCriteriaCreator()));
  }

  internal static IntPtr ILrdContentDB_GetTagCriteriaCreator(HandleRef self) {
    return Call(() => Put(Get<ContentDB>(self).GetTagCriteriaCreator()));
  }

  internal static IntPtr ILrdContentDB_GetAssetSmartCatalogCriteriaCreator(HandleRef self) {
    return Call(() => Put(Get<ContentDB>(self).GetAssetSmartCatalogCriteriaCreator()));
  }

  internal static IntPtr ILrdContentDB_GetImportLogCriteriaCreator(HandleRef self) {
    return Call(() => Put(Get<ContentDB>(self).GetImportLogCriteriaCreator()));
  }

  internal static void ILrdContentDB_AddFavoriteAsset(HandleRef self, HandleRef ids, int favorite) {
    Call(() => Get<ContentDB>(self).AddFavoriteAsset(Get<Vec>(ids), favorite));
  }

  internal static int ILrdContentDB_GetAssetFavorite(HandleRef self, HandleRef ids) {
    return Call(() => Get<ContentDB>(self).GetAssetFavorite(Get<Vec>(ids)));
  }

  internal static IntPtr ILrdContentDB_GetAssetTrashBox(HandleRef self) {
    return Call(() => Put(Get<ContentDB>(self).GetAssetTrashBox()));
  }

  internal static IntPtr ILrdContentDB_GetSuperAlbum__SWIG_0(HandleRef self, HandleRef id) {
    return Call(() => Put(Get<ContentDB>(self).GetSuperAlbum(Get<SuperAlbumID>(id))));
  }

  internal static IntPtr ILrdContentDB_GetSuperAlbum__SWIG_1(HandleRef self, HandleRef id) {
    return Call(() => Put(Get<ContentDB>(self).GetSuperAlbum(Get<SuperAlbumID>(id))));
  }

  internal static IntPtr ILrdContentDB_GetAlbum(HandleRef self, HandleRef id) {
    return Call(() => Put(Get<ContentDB>(self).GetAlbum(Get<Id>(id))));
  }

  internal static IntPtr ILrdContentDB_GetAlbumIDs(HandleRef self) {
    return Call(() => Put(Get<ContentDB>(self).GetAlbumIDs()));
  }

  internal static IntPtr ILrdContentDB_CreateAlbum(HandleRef self, HandleRef ids, string name) {
    return Call(() => Put(Get<ContentDB>(self).CreateAlbum(Get<Vec>(ids), name)));
  }

  internal static void ILrdContentDB_RemoveAlbum(HandleRef self, HandleRef id) {
    Call(() => Get<ContentDB>(self).RemoveAlbum(Get<Id>(id)));
  }

  internal static void ILrdContentDB_SetAlbumOrder(HandleRef self, HandleRef ids) {
    Call(() => Get<ContentDB>(self).SetAlbumOrder(Get<Vec>(ids)));
  }

  internal static IntPtr ILrdContentDB_GetTag(HandleRef self, HandleRef id) {
    return Call(() => Put(Get<ContentDB>(self).GetTag(Get<Id>(id))));
  }

  internal static IntPtr ILrdContentDB_GetTagIDs__SWIG_0(HandleRef self) {
    return Call(() => Put(Get<ContentDB>(self).GetTagIDs()));
  }

  internal static IntPtr ILrdContentDB_GetTagIDs__SWIG_1(HandleRef self, HandleRef criteria) {
    return Call(() => Put(Get<ContentDB>(self).GetTagIDs(Get<Criteria>(criteria))));
  }

  internal static IntPtr ILrdContentDB_CreateTag__SWIG_0(HandleRef self, string value, HandleRef ids) {
    return Call(() => Put(Get<ContentDB>(self).CreateTag(value, Get<Vec>(ids))));
  }

  internal static IntPtr ILrdContentDB_CreateTag__SWIG_1(HandleRef self, string category, string value, HandleRef ids) {
    return Call(() => Put(Get<ContentDB>(self).CreateTag(category, value, Get<Vec>(ids))));
  }

  internal static IntPtr ILrdContentDB_CreateMetaTag(HandleRef self, int id, string value, HandleRef ids) {
    return Call(() => Put(Get<ContentDB>(self).CreateMetaTag((CtsMetaDataId)id, value, Get<Vec>(ids))));
  }

  internal static IntPtr ILrdContentDB_GetTagCategoryNames(HandleRef self) {
    return Call(() => Put(Get<ContentDB>(self).GetTagCategoryNames()));
  }

  internal static bool ILrdContentDB_IncludeNotSetAssetTag(HandleRef self, string category, HandleRef criteria, int filter) {
    return Call(() => Get<ContentDB>(self).IncludeNotSetAssetTag(category, Get<Criteria>(criteria), (ILrdContentDB.AssetStateFilter)filter));
  }

  internal static IntPtr ILrdContentDB_GetSmartCatalog(HandleRef self, HandleRef id) {
    return Call(() => Put(Get<ContentDB>(self).GetSmartCatalog(Get<Id>(id))));
  }

  internal static IntPtr ILrdContentDB_GetSmartCatalogIDs(HandleRef self) {
    return Call(() => Put(Get<ContentDB>(self).GetSmartCatalogIDs()));
  }

  internal static IntPtr ILrdContentDB_FindSmartCatalogs(HandleRef self) {
    return Call(() => Put(Get<ContentDB>(self).FindSmartCatalogs()));
  }

  internal static IntPtr ILrdContentDB_CreateSmartCatalog(HandleRef self, string name) {
    return Call(() => Put(Get<ContentDB>(self).CreateSmartCatalog(name)));
  }

  internal static void ILrdContentDB_DeleteSmartCatalog(HandleRef self, HandleRef id) {
    Call(() => Get<ContentDB>(self).DeleteSmartCatalog(Get<Id>(id)));
  }

  internal static void ILrdContentDB_RemoveSmartCatalog(HandleRef self, HandleRef id) {
    Call(() => Get<ContentDB>(self).RemoveSmartCatalog(Get<Id>(id)));
  }

  internal static void ILrdContentDB_SetSmartCatalogOrder(HandleRef self, HandleRef ids) {
    Call(() => Get<ContentDB>(self).SetSmartCatalogOrder(Get<Vec>(ids)));
  }

  internal static IntPtr ILrdContentDB_GetLinkedAssetIDToSmartCatalog(HandleRef self, HandleRef id) {
    return Call(() => Put(Get<ContentDB>(self).GetLinkedAssetIDToSmartCatalog(Get<Id>(id))));
  }

  internal static IntPtr ILrdContentDB_GetImportLog(HandleRef self, HandleRef id) {
    return Call(() => Put(Get<ContentDB>(self).GetImportLog(Get<Id>(id))));
  }

  internal static IntPtr ILrdContentDB_GetImportLogIDs(HandleRef self, HandleRef criteria) {
    return Call(() => Put(Get<ContentDB>(self).GetImportLogIDs(Get<Criteria>(criteria))));
  }

  internal static string ILrdContentDB_GetPath(HandleRef self) {
    return Call(() => Get<ContentDB>(self).GetPath());
  }

  internal static void ILrdContentDB_OpenInMemory(HandleRef self, string uri) {
    Call(() => Get<ContentDB>(self).OpenInMemory(uri));
  }

  internal static bool ILrdContentDB_IsInMemory(HandleRef self) {
    return Call(() => Get<ContentDB>(self).IsInMemory());
  }

  internal static void ILrdContentDB_SetManagedSoftwareName(HandleRef self, string name) {
    Call(() => Get<ContentDB>(self).SetManagedSoftwareName(name));
  }

  internal static void ILrdContentDB_BeginTransaction(HandleRef self) {
    Call(() => Get<ContentDB>(self).BeginTransaction());
  }

  internal static void ILrdContentDB_Commit(HandleRef self) {
    Call(() => Get<ContentDB>(self).Commit());
  }

  internal static void ILrdContentDB_RollBack(HandleRef self) {
    Call(() => Get<ContentDB>(self).RollBack());
  }

  internal static IntPtr ILrdContentDB_GetAssetAlbumNameFilterByCriteria(HandleRef self, HandleRef criteria) {
    return Call(() => Put(Get<ContentDB>(self).GetAssetAlbumNameFilterByCriteria(Get<Criteria>(criteria))));
  }

  // DaysCore: a time of now, a database that is opened afterwards (OpenInMemory), a day's first asset.

  internal static IntPtr CreateAssetTime() {
    return Put(new Time(DateTime.Now));
  }

  internal static IntPtr LrdCreateContentDB() {
    return Put(new ContentDB());
  }

  internal static IntPtr GetRepresentativeAsset(HandleRef day) {
    return Call(() => { Vec times = Get<DayGroup>(day).times; return times.Count == 0 ? IntPtr.Zero : Put(times[0]); });
  }
}
