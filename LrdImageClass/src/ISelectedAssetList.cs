using System.Collections.Generic;

namespace Days.LrdImageItem
{
    /// <summary>
    /// A view of the assets (thumbnails, detail list, timeline, calendar): its list control
    /// (TList) with its item containers (TItem), its PhotoList and its selection.
    /// </summary>
    public interface ISelectedAssetList<TItem, TList>
    {
        IEnumerable<ulong> GetSelectedList();
        PhotoList GetPhotoList();
        void SetSelectionMode(bool mode);
        bool IsMultiSelectionMode();
        bool ScrollIntoView(ulong assetID);
        List<TItem> GetViewedList();
        TList GetListControl();
        void SwitchSelectionChangedHandler(bool bOnOff);
    }
}
