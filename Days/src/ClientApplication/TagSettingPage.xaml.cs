/*
 * A settings page that lists tag categories in a combo box and shows the tags of the chosen
 * category as editable boxes. Each box reads "name [asset count]", and the tag's LrdTagID is kept
 * in its UserControl.Tag. Choosing a category builds the name-to-(id, count) map on a worker task
 * through GD.TaskStart, then fills TagList on the UI thread. Renaming on lost focus and deleting
 * selected tags also run on tasks. Results reach the UI through Dispatcher.BeginInvoke. Loading
 * the page selects the Tags entry, and unloading disposes the tag IDs held by the boxes. Database
 * errors of type ILrdCoreException are swallowed in every handler.
 */
using Days.JalveRio;
using System;
using System.Windows;
using System.Windows.Controls;
using System.Collections.Generic;
using Days.LrdConstant;
using Days.LrdGlobalDataName;
using Days.LrdImageItem;
using System.Linq;
using System.Threading.Tasks;
using System.Runtime;
using System.Collections;
using System.Windows.Input;


namespace Days.ClientApplication
{
    /// <summary>
    /// TagPage.xaml 的相互作用邏輯
    /// </summary>
    public partial class TagPage : UserControl
    {
        /// <summary>
        /// Field initializers run before this body, so GD is already set. If the category read
        /// throws, TagIndex stays -1 and Tag_Loaded does nothing.
        /// </summary>
        public TagPage()
        {
            InitializeComponent();
            TagList.Items.Clear();
            CategoryName.Items.Clear();
            try
            {
                ILrdStringVector stringVector = GD.DB.GetTagCategoryNames();
                foreach (string str in stringVector)
                {
                    string meta = str;
                    // These three metadata IDs are shown under localized names; other category
                    // names are shown unchanged.
                    if (str == "CtsMetaDataId_323")
                    {
                        meta = Days.Properties.Resources.RES_strMaker;
                    }
                    else if (str == "CtsMetaDataId_324")
                    {
                        meta = Days.Properties.Resources.RES_strModel;
                    }
                    else if(str == "CtsMetaDataId_308")
                    {
                        meta = Days.Properties.Resources.RES_v02_strArtist;
                    }
                    CategoryName.Items.Add(meta);
                }
                // The Tags entry is always appended last, and its index is kept so Tag_Loaded can
                // select it.
                TagIndex = CategoryName.Items.Add(Days.Properties.Resources.RES_strTags);

            }
            catch (ILrdCoreException)
            {

            }
        }

        int TagIndex = -1;
        LrdGlobalData GD = LrdGlobalData.GetInstance();

        /// <summary>
        /// Removes the selected boxes from the list at once, then deletes their tags in the trash
        /// box on a background task. The catch covers only the synchronous part.
        /// </summary>
        private void Button_Click_Delete(object sender, RoutedEventArgs e)
        {
            ILrdContentDB contentDB = GD.DB;
            ILrdAssetTrashBox trashDB = default(ILrdAssetTrashBox);
            IList selectedItems = TagList.SelectedItems;
            int Count = selectedItems.Count;
            if (Count == 0)
            {
                return;
            }
            try
            {
                trashDB = contentDB.GetAssetTrashBox();
                var idcolle = new ILrdTagIDVector();
                for (int n = selectedItems.Count, i = 0; i < n; i++)
                {
                    // Index 0 is read on every pass because removing a box from TagList.Items also
                    // drops it from SelectedItems, which moves the next selected box to the front.
                    // With three boxes selected, the loop takes the first box three times.
                    LrdEditBox selectedValue = selectedItems[0] as LrdEditBox;

                    idcolle.Add((LrdTagID)((UserControl)selectedValue).Tag);
                    TagList.Items.Remove(selectedValue);

                }
                Task.Factory.StartNew(() =>
                {
                    trashDB.DeleteTag(idcolle);
                });

            }
            catch (ILrdCoreException)
            {

            }
        }

        /// <summary>
        /// AddedItems[0] must be a string. Tag_Loaded calls this handler directly, passing the
        /// selected Tags item in AddedItems.
        /// </summary>
        async private void TagCateSettng_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            string sel = (string)e.AddedItems[0];
            try
            {
                TagList.Items.Clear();
                this.Cursor = Cursors.Wait;
                // GetTagData runs on a worker task with the selection as its state argument. Item1
                // of the awaited tuple, when true, ends the handler and leaves the list empty.
                var tridecoll = await GD.TaskStart(Task.Factory.StartNew(GetTagData, sel), "");
                if(tridecoll.Item1 == true)
                {
                    return;
                }

                if (tridecoll.Item2.Count > 0)
                {
                    foreach (var asset in tridecoll.Item2)
                    {
                        LrdEditBox editBox = new LrdEditBox();
                        ((UserControl)editBox).VerticalAlignment = VerticalAlignment.Center;
                        ((UserControl)editBox).Height = 22d;
                        ((UserControl)editBox).Margin = new Thickness(10.0, 0.0, 0.0, 0.0);
                        editBox.MouseLeftDownEvent += MouseButtonUp;
                        editBox.LabelGrid = TagList;
                        // Builds the label as name plus count, so a tag "Beach" on 12 assets reads
                        // "Beach [12]". AlbumName and NumberOfAsset keep the parts so
                        // LostFocusEvents can rebuild it.
                        editBox.Value = asset.Key + " [" + asset.Value.Item2 + "]";
                        editBox.NumberOfAsset = asset.Value.Item2;
                        editBox.AlbumName = asset.Key;
                        editBox.LostFocusEditbox += LostFocusEvents;
                        ((UserControl)editBox).Tag = asset.Value.Item1;
                        TagList.Items.Add(editBox);
                    }
                }
            }
            catch (ILrdCoreException)
            {
                
            }
            finally
            {
                // Runs on every path, including the early return, so the wait cursor is always
                // cleared.
                this.Cursor = null;
            }
        }

        // Get Tag Data
        private SortedDictionary<string, Tuple<LrdTagID,uint>> GetTagData(object arg)
        {
            // SortedDictionary keeps the tags ordered by name.
            SortedDictionary<string, Tuple<LrdTagID, uint>> tuplels = new SortedDictionary<string, Tuple<LrdTagID, uint>>();
            try
            {
                string sel = arg as string;
                // The display name is converted to a metadata ID, and only that ID is used to
                // build the tag criteria.
                string id = LrdStringConvert.GetMetaDataIDString(sel);
                if (sel == Days.Properties.Resources.RES_strTags)
                {
                    sel = string.Empty;
                }

                // Each using block disposes its database object when the query ends, from the
                // inner ones outward.
                using (var criteriaCreator = GD.DB.GetTagCriteriaCreator())
                using (var tagCriteria = criteriaCreator.Name(id))
                using (var Category = GD.DB.GetTagIDs(tagCriteria))
                {
                    foreach (var item in Category)
                    {
                        try
                        {
                            using (var tag = GD.DB.GetTag(item))
                            using (var assetCriteriaCreator = GD.DB.GetAssetCriteriaCreator())
                            using (var assetCriteria = assetCriteriaCreator.TagID(item))
                            {
                                uint count = GD.DB.GetCountOfAsset(assetCriteria);
                                // Add throws ArgumentException on a name already present. The
                                // inner catch skips that tag, so the first tag with a given name
                                // is the one kept. The count is the number of assets matched by
                                // this tag ID.
                                tuplels.Add(tag.GetValue(), new Tuple<LrdTagID, uint>(new LrdTagID(item.id), count));
                            }
                        }
                        catch(ArgumentException)
                        {
 
                        }
                    }
                }
            }
            catch (ILrdCoreException)
            {

            }

            return tuplels;
        }
        /// <summary>
        /// The sender is the box's inner TextBox, whose Tag points back to the LrdEditBox. The
        /// text, the box and its tag ID are read into a tuple on the UI thread before the worker
        /// runs.
        /// </summary>
        private void LostFocusEvents(object sender, RoutedEventArgs e)
        {
            TextBox te = sender as TextBox;
            if (te == null)
            {
                return;
            }
            GD.TaskStart(Task.Factory.StartNew(new Action<object>((arg) => {
                try
                {
                    var argument = arg as Tuple<LrdEditBox, LrdTagID, string>;
                    string newstring = argument.Item3;
                    // An empty entry falls back to the current name, so the tag is not renamed to
                    // blank.
                    if (string.IsNullOrEmpty(argument.Item3))
                    {
                        newstring = argument.Item1.AlbumName;
                    }
                    using (ILrdAssetTag albumTag = GD.DB.GetTag(argument.Item2))
                    {
                        var str = albumTag.GetValue();
                        if (str != newstring)
                        {
                            bool result = albumTag.SetValue(newstring);
                            // SetValue returning false brings up the ErrorSameTag message and
                            // reverts the label to the previous name.
                            if (result == false)
                            {
                                App.Current.Dispatcher.BeginInvoke(new Action(() =>
                                {
                                    LrdCreateMessagebox.createMessagebox(LrdCreateMessage.ErrorSameTag, null);
                                }));
                                newstring = argument.Item1.AlbumName;
                            }
                        }
                        else
                        {
                            newstring = str;
                        }
                    }
                    // The label and AlbumName are updated on the UI thread whether the rename
                    // succeeded, failed or was not needed.
                    App.Current.Dispatcher.BeginInvoke(new Action(() =>
                    {
                        argument.Item1.Value = newstring + " [" + argument.Item1.NumberOfAsset + "]";
                        argument.Item1.AlbumName = newstring;
                    }));
                }
                catch(ILrdCoreException)
                {

                }
            }), new Tuple<LrdEditBox, LrdTagID, string>((LrdEditBox)te.Tag, (LrdTagID)((UserControl)(LrdEditBox)te.Tag).Tag, te.Text)), "");
        }
        /// <summary>
        /// Returns true only when the clicked box is the one currently selected in TagList. Boxes
        /// are matched by GetHashCode, and SetTag is called on that box.
        /// </summary>
        private bool MouseButtonUp(MouseButtonEventArgs e)
        {
            LrdEditBox src = e.Source as LrdEditBox;
            if (src == null)
            {
                return false;
            }
            LrdEditBox main = TagList.SelectedValue as LrdEditBox;
            if (main == null)
            {
                return false;
            }
            if (main.GetHashCode() == src.GetHashCode())
            {
                src.SetTag(src);
                return true;
            }
            else
            {
                return false;
            }
        }

        // Load/UnLoad Events
        private void Tag_Loaded(object sender, RoutedEventArgs e)
        {
            // Setting SelectedIndex to the value it already has raises no SelectionChanged. When
            // Tags is already selected, the handler is called directly with synthetic arguments so
            // the list is still reloaded.
            TagList.Items.Clear();
            if (TagIndex != -1)
            {
                if (CategoryName.SelectedIndex == TagIndex)
                {
                    TagCateSettng_SelectionChanged(CategoryName, new SelectionChangedEventArgs(ComboBox.SelectionChangedEvent, new object[0], new object[] { CategoryName.SelectedItem }));
                }
                else
                {
                    CategoryName.SelectedIndex = TagIndex;
                }
            }
        }

        /// <summary>
        /// Disposes the LrdTagID of each box still in the list; items that are not boxes, or have
        /// no tag ID, are skipped.
        /// </summary>
        private void Tag_unloaded(object sender, RoutedEventArgs e)
        {
            foreach (var item in TagList.Items)
            {
                LrdEditBox edit = item as LrdEditBox;
                if (edit != null)
                {
                    LrdTagID tag = ((UserControl)edit).Tag as LrdTagID;
                    if (tag != null)
                    {
                        tag.Dispose();
                    }
                }
            }
        }

        private void TagList_SelectedChange(object sender, RoutedEventArgs e)
        {

        }
    }
}
