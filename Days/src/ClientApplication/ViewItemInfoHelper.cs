/*
 * Keeps view state in the shared LrdGlobalData instance. One selection record is stored under a
 * fixed key. Scroll positions are stored per view as a list of name/value pairs under a second
 * key. SetGlobalValue and GetGlobalValue carry out that nested lookup, and the setter replaces any
 * earlier pair with the same name. The getters return null when nothing has been stored, so a
 * value can only be read back after it has been set.
 */
namespace Days.ClientApplication {
    using System;
    using System.Collections;
    using System.Collections.Generic;
    using System.Linq;
    using System.Windows;
    using System.Windows.Controls;

    public class ViewItemInfoHelper
    {
        static string keySelectedItemInfo = "CommonSelectedItemInfo";
        static string keyScrollPosInfo = "ScrollPositionInfo";

        public class SelectedItemInfo
        {
            public ViewItemInfoHelper.ItemPosInfo posInfo;
            public IList<ulong> selected;

            public SelectedItemInfo()
            {
                Reset();
            }

            public void Reset()
            {
                posInfo = null;
                selected = null;
            }
        }

        public class ItemPosInfo
        {
            public ulong id;
            public Rect rect;

            public ItemPosInfo()
            {
                // ulong.MaxValue and Rect.Empty serve as the values for a position that has not
                // been filled in.
                id = ulong.MaxValue;
                rect = Rect.Empty;
            }
        }

        public static void SetSelectedItemInfo(ViewItemInfoHelper.SelectedItemInfo info)
        {
            global::Days.LrdGlobalDataName.LrdGlobalData globalData = global::Days.LrdGlobalDataName.LrdGlobalData.GetInstance();
            // The reference itself is stored and replaces any earlier record, so later changes to
            // the same object are visible to GetSelectedItemInfo.
            globalData[keySelectedItemInfo] = info;
        }

        public static ViewItemInfoHelper.SelectedItemInfo GetSelectedItemInfo()
        {
            ViewItemInfoHelper.SelectedItemInfo result = null;
            global::Days.LrdGlobalDataName.LrdGlobalData globalData = global::Days.LrdGlobalDataName.LrdGlobalData.GetInstance();
            if (globalData.Contaions(keySelectedItemInfo))
            {
                // This is a direct cast, so a value of another type under this key throws
                // InvalidCastException instead of returning null.
                result = (ViewItemInfoHelper.SelectedItemInfo)globalData[keySelectedItemInfo];
            }
            return result;
        }

        public static void SetScrollPositionInfo(string view_name, ViewItemInfoHelper.ItemPosInfo info)
        {
            SetGlobalValue(keyScrollPosInfo, view_name, info);
        }

        public static ViewItemInfoHelper.ItemPosInfo GetScrollPositionInfo(string view_name)
        {
            // The as cast gives null both for an unknown view name and for a stored value that is
            // not an ItemPosInfo.
            return GetGlobalValue(keyScrollPosInfo, view_name) as ViewItemInfoHelper.ItemPosInfo;
        }

        static void SetGlobalValue(string keyParent, string keyName, object value)
        {
            global::Days.LrdGlobalDataName.LrdGlobalData globalData = global::Days.LrdGlobalDataName.LrdGlobalData.GetInstance();
            List<Tuple<string, object>> kxVals = null;

            if (globalData.Contaions(keyParent))
            {
                kxVals = globalData[keyParent] as List<Tuple<string, object>>;
            }
            else
            {
                kxVals = new List<Tuple<string, object>>();
            }
            // Names are compared with ordinal string equality. Removing the first match before
            // adding keeps one pair per name when the list is only written here, and the replaced
            // pair moves to the end.
            Tuple<string, object> kxVal = kxVals.FirstOrDefault(p => p.Item1 == keyName);
            if (kxVal != null)
            {
                kxVals.Remove(kxVal);
            }

            kxVal = new Tuple<string, object>(keyName, value);
            kxVals.Add(kxVal);

            // Writing back stores a newly created list. For an existing list it just reassigns the
            // same reference.
            globalData[keyParent] = kxVals;
        }

        static object GetGlobalValue(string keyParent, string keyName)
        {
            object ret = null;

            global::Days.LrdGlobalDataName.LrdGlobalData globalData = global::Days.LrdGlobalDataName.LrdGlobalData.GetInstance();
            if (globalData.Contaions(keyParent))
            {
                List<Tuple<string, object>> kxVals = globalData[keyParent] as List<Tuple<string, object>>;
                if (kxVals != null)
                {
                    Tuple<string, object> tpl = kxVals.FirstOrDefault(p => p.Item1 == keyName);
                    if (tpl != null)
                    {
                        // A stored null value is returned the same way as a missing name, so
                        // callers cannot tell the two apart.
                        return tpl.Item2;
                    }
                }
            }
            return ret;
        }

    }
}
