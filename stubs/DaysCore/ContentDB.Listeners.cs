// Stand-in for the native core: the change listeners (directors) and the change logger of the
// content database, and SIZE with its vector. A director's proxy connects its delegates here; the
// database calls them back through Listener.Call when something changes (ContentDB.Database.cs).
using System;
using System.Linq;
using System.Runtime.InteropServices;

internal partial class DaysCorePINVOKE {

  static IntPtr NewListener() { return Put(new Listener()); }
  static void Connect(HandleRef self, params Delegate[] callbacks) { Get<Listener>(self).callbacks = callbacks; }

  // The native listeners do nothing of their own: only an override, reached through its delegate, acts.

  internal static IntPtr new_ILrdMediaControllerChangeListener() { return NewListener(); }
  internal static void delete_ILrdMediaControllerChangeListener(HandleRef self) { Delete(self); }
  internal static void ILrdMediaControllerChangeListener_OnChangeListener__SWIG_0(HandleRef self, HandleRef types, HandleRef ids) { }
  internal static void ILrdMediaControllerChangeListener_OnChangeListener__SWIG_1(HandleRef self, HandleRef types, HandleRef ids) { }
  internal static void ILrdMediaControllerChangeListener_director_connect(HandleRef self, ILrdMediaControllerChangeListener.SwigDelegateILrdMediaControllerChangeListener_0 d0, ILrdMediaControllerChangeListener.SwigDelegateILrdMediaControllerChangeListener_1 d1) { Connect(self, d0, d1); }

  internal static IntPtr new_ILrdAssetChangeListener() { return NewListener(); }
  internal static void delete_ILrdAssetChangeListener(HandleRef self) { Delete(self); }
  internal static void ILrdAssetChangeListener_OnChangeListener(HandleRef self, int type, HandleRef ids) { }
  internal static void ILrdAssetChangeListener_director_connect(HandleRef self, ILrdAssetChangeListener.SwigDelegateILrdAssetChangeListener_0 d0) { Connect(self, d0); }

  internal static IntPtr new_ILrdAssetAlbumChangeListener() { return NewListener(); }
  internal static void delete_ILrdAssetAlbumChangeListener(HandleRef self) { Delete(self); }
  internal static void ILrdAssetAlbumChangeListener_OnChangeListener(HandleRef self, int type, HandleRef ids) { }
  internal static void ILrdAssetAlbumChangeListener_director_connect(HandleRef self, ILrdAssetAlbumChangeListener.SwigDelegateILrdAssetAlbumChangeListener_0 d0) { Connect(self, d0); }

  internal static IntPtr new_ILrdAssetChangeListener2() { return NewListener(); }
  internal static void delete_ILrdAssetChangeListener2(HandleRef self) { Delete(self); }
  internal static void ILrdAssetChangeListener2_OnUpdate(HandleRef self, HandleRef indexes) { }
  internal static void ILrdAssetChangeListener2_OnInsert(HandleRef self, uint index, HandleRef ids) { }
  internal static void ILrdAssetChangeListener2_OnDelete(HandleRef self, uint index, uint count) { }
  internal static void ILrdAssetChangeListener2_director_connect(HandleRef self, ILrdAssetChangeListener2.SwigDelegateILrdAssetChangeListener2_0 d0, ILrdAssetChangeListener2.SwigDelegateILrdAssetChangeListener2_1 d1, ILrdAssetChangeListener2.SwigDelegateILrdAssetChangeListener2_2 d2) { Connect(self, d0, d1, d2); }

  internal static void delete_ILrdAssetChangeLogger(HandleRef self) { Delete(self); }
  internal static IntPtr ILrdAssetChangeLogger_Start__SWIG_0(HandleRef self, uint offset, uint limit, HandleRef criteria, int filter, int order) {
    return Call(() => Put(Get<ChangeLogger>(self).Start(offset, limit, Get<Criteria>(criteria), (ILrdContentDB.AssetStateFilter)filter, (Days.LrdConstant.LrdAssetOrderSetting)order)));
  }
  internal static IntPtr ILrdAssetChangeLogger_Start__SWIG_1(HandleRef self, uint offset, uint limit, HandleRef criteria, int filter) {
    return Call(() => Put(Get<ChangeLogger>(self).Start(offset, limit, Get<Criteria>(criteria), (ILrdContentDB.AssetStateFilter)filter)));
  }
  internal static IntPtr ILrdAssetChangeLogger_Start__SWIG_2(HandleRef self, uint offset, uint limit, HandleRef criteria) {
    return Call(() => Put(Get<ChangeLogger>(self).Start(offset, limit, Get<Criteria>(criteria))));
  }
  internal static IntPtr ILrdAssetChangeLogger_Start__SWIG_3(HandleRef self, uint offset, uint limit) {
    return Call(() => Put(Get<ChangeLogger>(self).Start(offset, limit)));
  }
  internal static void ILrdAssetChangeLogger_Stop(HandleRef self) { Call(() => Get<ChangeLogger>(self).Stop()); }

  internal static void delete_ILrdAssetIDStackIDTimeDayGroup(HandleRef self) { Delete(self); }
  internal static uint ILrdAssetIDStackIDTimeDayGroup_GetCountOfDayAsset(HandleRef self) { return Call(() => Get<DayGroup>(self).GetCountOfDayAsset()); }
  internal static IntPtr ILrdAssetIDStackIDTimeDayGroup_GetAssetIDStackIDTimes(HandleRef self) { return Call(() => Put(Get<DayGroup>(self).GetAssetIDStackIDTimes())); }

  // SIZE and SIZEVector.

  internal static IntPtr new_SIZE() { return Put(new Size()); }
  internal static void delete_SIZE(HandleRef self) { Delete(self); }
  internal static void SIZE_cx_set(HandleRef self, int value) { Get<Size>(self).cx = value; }
  internal static int SIZE_cx_get(HandleRef self) { return Get<Size>(self).cx; }
  internal static void SIZE_cy_set(HandleRef self, int value) { Get<Size>(self).cy = value; }
  internal static int SIZE_cy_get(HandleRef self) { return Get<Size>(self).cy; }

  static Size Copy(Size s) { return new Size { cx = s.cx, cy = s.cy }; }

  internal static IntPtr new_SIZEVector__SWIG_0() { return Put(new Vec()); }
  internal static IntPtr new_SIZEVector__SWIG_1(HandleRef other) { return Call(() => Put(new Vec(Get<Vec>(other).Cast<Size>().Select(Copy)))); }
  internal static IntPtr new_SIZEVector__SWIG_2(int capacity) { return Call(() => Put(new Vec(capacity))); }
  internal static void delete_SIZEVector(HandleRef self) { Delete(self); }
  internal static void SIZEVector_Clear(HandleRef self) { Get<Vec>(self).Clear(); }
  internal static void SIZEVector_Add(HandleRef self, HandleRef x) { Call(() => Get<Vec>(self).Add(Copy(Get<Size>(x)))); }
  internal static uint SIZEVector_size(HandleRef self) { return (uint)Get<Vec>(self).Count; }
  internal static uint SIZEVector_capacity(HandleRef self) { return (uint)Get<Vec>(self).Capacity; }
  /// <summary>
  /// SWIG's vector wrapper passes reserve to std::vector::reserve, which only ever raises the
  /// capacity and leaves the vector unchanged when n is below its current capacity. This stub sets
  /// Vec's Capacity to n outright instead, so it does not keep that rule that the capacity never
  /// shrinks.
  /// </summary>
  internal static void SIZEVector_reserve(HandleRef self, uint n) { Get<Vec>(self).Capacity = (int)n; }
  internal static IntPtr SIZEVector_getitemcopy(HandleRef self, int index) { return Call(() => Put(Copy((Size)Get<Vec>(self)[index]))); }
  internal static IntPtr SIZEVector_getitem(HandleRef self, int index) { return Call(() => Put(Get<Vec>(self)[index])); }
  internal static void SIZEVector_setitem(HandleRef self, int index, HandleRef x) { Call(() => Get<Vec>(self)[index] = Copy(Get<Size>(x))); }
  internal static void SIZEVector_AddRange(HandleRef self, HandleRef values) { Call(() => Get<Vec>(self).AddRange(Get<Vec>(values).Cast<Size>().Select(Copy))); }
  internal static IntPtr SIZEVector_GetRange(HandleRef self, int index, int count) { return Call(() => Put(new Vec(Get<Vec>(self).GetRange(index, count).Cast<Size>().Select(Copy)))); }
  internal static void SIZEVector_Insert(HandleRef self, int index, HandleRef x) { Call(() => Get<Vec>(self).Insert(index, Copy(Get<Size>(x)))); }
  internal static void SIZEVector_InsertRange(HandleRef self, int index, HandleRef values) { Call(() => Get<Vec>(self).InsertRange(index, Get<Vec>(values).Cast<Size>().Select(Copy))); }
  internal static void SIZEVector_RemoveAt(HandleRef self, int index) { Call(() => Get<Vec>(self).RemoveAt(index)); }
  internal static void SIZEVector_RemoveRange(HandleRef self, int index, int count) { Call(() => Get<Vec>(self).RemoveRange(index, count)); }
  internal static IntPtr SIZEVector_Repeat(HandleRef x, int count) { return Call(() => Put(new Vec(Enumerable.Range(0, count).Select(i => Copy(Get<Size>(x)))))); }
  internal static void SIZEVector_Reverse__SWIG_0(HandleRef self) { Get<Vec>(self).Reverse(); }
  internal static void SIZEVector_Reverse__SWIG_1(HandleRef self, int index, int count) { Call(() => Get<Vec>(self).Reverse(index, count)); }
  /// <summary>
  /// SWIG's std::vector SetRange checks the index, and the index plus the source count against the
  /// size, before it copies anything, and throws out_of_range when either is outside. This stub
  /// makes no such check first and writes one slot at a time. A source that runs past the end
  /// therefore fails only when the indexer rejects the first slot beyond it, after the earlier
  /// slots have already been replaced.
  /// </summary>
  internal static void SIZEVector_SetRange(HandleRef self, int index, HandleRef values) {
    Call(() => { Vec v = Get<Vec>(self), src = Get<Vec>(values); for (int i = 0; i < src.Count; i++) v[index + i] = Copy((Size)src[i]); });
  }
}
