/*
 * Shows a window listing assets by name and file path, built by looking up each given asset ID in
 * the global database. The list is sorted by clip name at start, and clicking a column header
 * re-sorts by that column, toggling direction on repeated clicks. Selection is cleared as soon as
 * it happens, so the list is display-only, and OK closes the window with a true result.
 */
using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Input;
using System.ComponentModel;
using Days.LrdGlobalDataName;

namespace Days
{
    /// <summary>
    /// LrdConfirmNukeFiles.xaml の相互作用ロジック
    /// </summary>
    public partial class LrdConfirmNukeFiles : Window
    {
        private ObservableCollection<ListProperty> _listProperty;

        public LrdConfirmNukeFiles(Window owner, ILrdAssetIDVector pendingContentIDs)
        {
            Owner = owner;
            InitializeComponent();
            InitializeFileList(pendingContentIDs);
        }

        private void InitializeFileList(ILrdAssetIDVector pendingContentIDs)
        {
            LrdGlobalData gd = LrdGlobalData.GetInstance();

            _listProperty = new ObservableCollection<ListProperty>();

            foreach (LrdAssetID pendingContentID in pendingContentIDs)
            {
                // Each asset is fetched by its id, and its URI is converted to a file path for the
                // FilePath column.
                var asset = gd.DB.GetAsset(new LrdAssetID(pendingContentID.id));
                _listProperty.Add(new ListProperty
                {
                    ClipName = asset.GetName(),
                    FilePath = DaysCore.ConvertURIToFilePath(asset.GetURI())
                });
            }

            // The ListView gets the collection through its DataContext, so the items come from
            // this bound data.
            this.FileList.DataContext = _listProperty;
            // Starting with ClipName ascending means the first click on the ClipName header
            // switches it to descending.
            SortListView(FileList, "ClipName", ListSortDirection.Ascending);
        }

        private void MoveWindow(object sender, MouseButtonEventArgs e)
        {
            DragMove();
        }

        private void OKButton_Click(object sender, RoutedEventArgs e)
        {
            this.DialogResult = true;
        }

        private void SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            FileList.SelectedIndex = -1;   // 選択しないから選択解除
        }

        private void GridViewColumnHeaderClicked(object sender, RoutedEventArgs e)
        {
            var column = e.OriginalSource as GridViewColumnHeader;

            // The padding header is the filler area past the last column and has no property to
            // sort by.
            if (column == null || column.Role == GridViewColumnHeaderRole.Padding)
            {
                return;
            }

            // The sort key is the column's binding path, so header clicks need columns bound
            // through DisplayMemberBinding.
            var propertyName = ((Binding)column.Column.DisplayMemberBinding).Path.Path;
            
            // default
            ListSortDirection sortDirection = ListSortDirection.Ascending;

            var index = FileList.Items.SortDescriptions.Where(x => x.PropertyName == propertyName);
            if (index.Count() != 0)
            {
                // A column that is already sorted flips direction, and any other column starts
                // ascending. For example, after load, clicking FilePath gives ascending and
                // clicking ClipName gives descending.
                sortDirection = index.First().Direction == ListSortDirection.Descending ? ListSortDirection.Ascending : ListSortDirection.Descending;
            }

            //sort
            SortListView(FileList, propertyName, sortDirection);
        }

        private void SortListView(ListView listView, string propertyName, ListSortDirection direction)
        {
            var sortDesc = new SortDescription(propertyName, direction);
            // Clearing keeps only one sort description at a time, so the lookup in the header
            // handler finds at most one match.
            listView.Items.SortDescriptions.Clear();
            listView.Items.SortDescriptions.Add(sortDesc);
        }

        public class ListProperty
        {
            public string ClipName { get; set; }

            public string FilePath { get; set; }
        }
    }
}
