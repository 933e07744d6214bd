/*
 * Implements one row of a tag-selection panel whose kind is fixed by creation order: the first
 * five instances become the camera model, date, holiday, memo and favorite rows. Initialize clears
 * the combo box and puts the auto-detect entry in through the AutoText change callback. It then
 * loads the existing tags for the row's category on a worker task via getSortedTagMap, which also
 * records CurrentCategory. GetTagSetting later turns the user's choice into a tag id, creating a
 * database tag when the typed name is unknown, or returns the star level for the favorite row.
 * Initialize must finish before GetTagSetting so that curretList and CurrentCategory are filled.
 */
using System;
using System.Globalization;
using System.Reflection;
using System.Threading.Tasks;
using System.Windows.Controls;
using Days.LrdConstant;
using Days.Properties;
using GalsaVia;
using System.Collections.Generic;
using System.Windows.Markup;
using System.Windows.Input;
using System.Windows.Media.Imaging;
using System.Windows;

namespace Days.ClientApplication
{
    /// <summary>
    /// LrdCreateTagControl.xaml に対する相互作用ロジック
    /// </summary>
    public partial class LrdCreateTagControl : UserControl
    {
        /// <summary>
        /// Process-wide singleton whose DB and TaskStart are used for every tag lookup and tag
        /// creation below.
        /// </summary>
        private LrdGlobalDataName.LrdGlobalData GD = LrdGlobalDataName.LrdGlobalData.GetInstance();

        /// <summary>
        /// Values of CurrentNumber: each constant names the row kind a control becomes when it is
        /// that many controls into the construction order.
        /// </summary>
        private const int TagNumberCameraModel = 0;
        private const int TagNumberDate = 1;
        private const int TagNumberHoliday = 2;
        private const int TagNumberMemo = 3;
        private const int TagNumberFavorite = 4;

        public static readonly DependencyProperty CateTextProperty =
            DependencyProperty.Register("CateText", typeof(string), typeof(LrdCreateTagControl));

        /// <summary>
        /// Changes to AutoText run OnStringValueChanged, which keeps the auto-detect text as the
        /// first combo entry.
        /// </summary>
        public static readonly DependencyProperty AutoTextProperty =
            DependencyProperty.Register("AutoText", typeof(string), typeof(LrdCreateTagControl),
            new PropertyMetadata(new PropertyChangedCallback(OnStringValueChanged)));

        /// <summary>
        /// Set by getSortedTagMap on the worker task and read by GetTagSetting to choose the
        /// metadata id a new tag is created under.
        /// </summary>
        private string CurrentCategory;

        private static void OnStringValueChanged(DependencyObject o, DependencyPropertyChangedEventArgs e)
        {
            LrdCreateTagControl c = o as LrdCreateTagControl;
            if (c == null)
                return;
            // Only the camera model, date and holiday rows carry an auto-detect entry; memo and
            // favorite rows ignore AutoText changes.
            if (c.GetCurretNumber() == TagNumberCameraModel ||
                c.GetCurretNumber() == TagNumberDate ||
                c.GetCurretNumber() == TagNumberHoliday)
            {
                // Swapping the old text for the new one at index 0 keeps the auto entry first
                // instead of appending another one; GetTagSetting treats index 0 on these rows as
                // that entry.
                c.TagName.Items.Remove(e.OldValue);
                c.TagName.Items.Insert(0, e.NewValue);
                c.TagName.SelectedIndex = 0; //Bind()しているとだめだった, 
            }
        }


        //Db用
        private SortedDictionary<string, ulong> curretList;

        /// <summary>
        /// Shared by all instances and only ever incremented, so the first control built gets 0 and
        /// the fifth gets 4. Any later control gets a value above 4 that matches no row kind, and
        /// GetTagSetting returns (Tags, 0) for it.
        /// </summary>
        private static int Number = -1;
        private int CurrentNumber = -1;
        /// <summary>
        /// Star count for the favorite row, from 0 to 5. It is set only by SetFavoriteLevel and
        /// returned as the id by GetTagSetting.
        /// </summary>
        private ulong faiv_level;
        /// <summary>
        /// Static, so the two star images are created once and shared by every control.
        /// </summary>
        private static System.Windows.Media.Imaging.BitmapFrame nonfav = System.Windows.Media.Imaging.BitmapFrame.Create(new Uri(GarsavelIconResources.GarsavelNoFavoriteStarImage));
        private static System.Windows.Media.Imaging.BitmapFrame fav = System.Windows.Media.Imaging.BitmapFrame.Create(new Uri(GarsavelIconResources.GarsavelFavoriteStarImage));

        public LrdCreateTagControl()
        {
            this.InitializeComponent();

            // Increment then copy: the control's kind equals the number of controls constructed
            // before it.
            Number++;
            CurrentNumber = Number;
        }


        public string CateText
        {
            get { return (string)GetValue(CateTextProperty); }
            set { SetValue(CateTextProperty, value); }
        }

        public string AutoText
        {
            get { return (string)GetValue(AutoTextProperty); }
            set
            {
                string text = (string)GetValue(AutoTextProperty);
                if (text != value)
                {
                    SetValue(AutoTextProperty, value);
                }
            }
        }



        public int GetCurretNumber()
        {
            return CurrentNumber;
        }

        /// <summary>
        /// タグ選択欄のアイテム更新
        /// ・起動時の初期表示
        /// ・追加後の再表示
        /// </summary>
        private async Task<SortedDictionary<string, ulong>> UpdateComboItem()
        {
            // getSortedTagMap runs off the UI thread; the tuple from TaskStart is used only when
            // Item1 is false, otherwise null is returned.
            var result = await GD.TaskStart(Task.Factory.StartNew(() => this.getSortedTagMap()), MethodBase.GetCurrentMethod().Name);

            if (result != null && result.Item1 == false)
                return result.Item2;
            else
                return null;
        }

        /// <summary>
        /// コンストラクタで不足する初期化処理を行います
        /// </summary>
        internal async Task Initialize()
        {
            // Setting an empty string first makes the later assignment a real change, so the
            // callback fires and reinserts the auto entry even when AutoText already held the same
            // resource text.
            AutoText = "";
            //ComboBoxにデータを登録
            int selectedIndex = GetCurretNumber();
            // Clearing after that first assignment drops the empty entry the callback may have
            // inserted.
            TagName.Items.Clear();

            //お気に入り機能
            if (selectedIndex == TagNumberFavorite)
            {
                // The favorite row shows the star panel instead of the combo box; its lookup still
                // runs and yields an empty map.
                TagName.Visibility = Visibility.Hidden;
                ImportfavoritePanel.Visibility = Visibility.Visible;
            }

            AutoText = Properties.Resources.RES_v02_strAutoDetect;
            SortedDictionary<string, ulong> x = await UpdateComboItem();
            // A null result leaves the combo with only the auto entry and keeps any earlier
            // curretList.
            if (x == null)
                return;
            curretList = x;
            if (this.curretList != null)
                foreach (var item in curretList)
                    TagName.Items.Add(item.Key);
        }



        private void ImportFavoriteClick(object sender, RoutedEventArgs e)
        {
            Border border = sender as Border;
            if (border == null)
                return;
            // Each star Border carries its level as a string Tag, passed straight to
            // SetFavoriteLevel; marking the event handled keeps ancestors from acting on the same
            // click.
            string tagNum = (string)border.Tag;
            SetFavoriteLevel(tagNum);
            e.Handled = true;
        }

        internal void SetFavoriteLevel(int id)
        {
            // Invariant culture keeps the digits matching the "1" to "5" case labels.
            SetFavoriteLevel(id.ToString(CultureInfo.InvariantCulture));
        }

        private void SetFavoriteLevel(string id)
        {
            // Level n lights stars f1 to fn, and ids outside "1" to "5" change nothing. For
            // example, "3" sets level 3 with f1 to f3 lit and f4, f5 dark.
            switch (id)
            {
                case "1":
                    // Clicking the first star again when the level is already 1 toggles the rating
                    // off to 0; the other stars only set their own level.
                    if (faiv_level == 1)
                    {
                        faiv_level = 0;
                        f1.Source = nonfav;
                        f2.Source = nonfav;
                        f3.Source = nonfav;
                        f4.Source = nonfav;
                        f5.Source = nonfav;
                        break;
                    }
                    faiv_level = 1;
                    f1.Source = fav;
                    f2.Source = nonfav;
                    f3.Source = nonfav;
                    f4.Source = nonfav;
                    f5.Source = nonfav;
                    break;
                case "2":
                    faiv_level = 2;
                    f1.Source = fav;
                    f2.Source = fav;
                    f3.Source = nonfav;
                    f4.Source = nonfav;
                    f5.Source = nonfav;
                    break;
                case "3":
                    faiv_level = 3;
                    f1.Source = fav;
                    f2.Source = fav;
                    f3.Source = fav;
                    f4.Source = nonfav;
                    f5.Source = nonfav;
                    break;
                case "4":
                    faiv_level = 4;
                    f1.Source = fav;
                    f2.Source = fav;
                    f3.Source = fav;
                    f4.Source = fav;
                    f5.Source = nonfav;
                    break;
                case "5":
                    faiv_level = 5;
                    f1.Source = fav;
                    f2.Source = fav;
                    f3.Source = fav;
                    f4.Source = fav;
                    f5.Source = fav;
                    break;
                default:
                    break;
            }

        }
        /// <summary>
        /// 選択されたタグの種別とタグIDを返す
        /// </summary>
        internal Tuple<LrdImportTag, ulong> GetTagSetting()
        {
            // Rows 0 to 3 resolve a tag id from the combo text, and row 4 returns the star level.
            if (CurrentNumber < TagNumberFavorite)
            {
                // Empty text means no tag and is reported as id 0.
                if (TagName.Text == string.Empty)
                    return new Tuple<LrdImportTag, ulong>(LrdImportTag.Tags, 0);

                // A name already loaded reuses its id without touching the database.
                if (this.curretList != null && this.curretList.ContainsKey(TagName.Text))
                    return new Tuple<LrdImportTag, ulong>(LrdImportTag.Tags, this.curretList[TagName.Text]);
                else //ノーチェックでの新規項目
                {
                    LrdTagID tag = null;
                    // The memo row has no auto entry at index 0, so unknown memo text always
                    // creates a new tag.
                    if (CurrentNumber == TagNumberMemo) //メモの場合
                    {
                        using (var idVector = new ILrdAssetIDVector())
                        {
                            tag = GD.DB.CreateTag("", TagName.Text, idVector);
                        }
                    }
                    else if (TagName.SelectedIndex != 0) //なしで無い場合
                    {
                        using (var idVector = new ILrdAssetIDVector())
                        {
                            // CurrentCategory from the last lookup picks the metadata id:
                            // "CtsMetaDataId_324" gives device model name, "CtsMetaDataId_308"
                            // gives creator, and anything else, including "CtsMetaDataId_323",
                            // gives device maker name.
                            CtsMetaDataId Id = CtsMetaDataId.CtsMetaDataId_DeviceMakerName;
                            if (CurrentCategory == "CtsMetaDataId_324")
                            {
                                Id = CtsMetaDataId.CtsMetaDataId_DeviceModelName;
                            }
                            else if (CurrentCategory == "CtsMetaDataId_308")
                            {
                                Id = CtsMetaDataId.CtsMetaDataId_Creator;
                            }
                            tag = GD.DB.CreateMetaTag(Id, TagName.Text, idVector);
                        }
                    }
                    else //ノーチェックでの新規項目でnonにチェックが入っている時
                        return new Tuple<LrdImportTag, ulong>(LrdImportTag.Tags, 0);

                    // Recording the new name locally lets a second call with the same text find it
                    // in curretList instead of creating another tag.
                    if (this.curretList != null)
                    {
                        this.curretList.Add(TagName.Text, tag.id);
                        TagName.Items.Add(TagName.Text);
                    }
                    return new Tuple<LrdImportTag, ulong>(LrdImportTag.Tags, tag.id);
                }
            }
            else if (CurrentNumber == TagNumberFavorite)
            {
                return new Tuple<LrdImportTag, ulong>(LrdImportTag.Favorites, faiv_level);
            }
            return new Tuple<LrdImportTag, ulong>(LrdImportTag.Tags, 0);
        }

        /// <summary>
        /// タグ情報をリストで取得する
        /// </summary>
        private SortedDictionary<string, ulong> getSortedTagMap()
        {
            ILrdTagIDVector tags = null;
            SortedDictionary<string, ulong> dic = new SortedDictionary<string, ulong>();
            try
            {
                // Runs on the worker task started by UpdateComboItem, so it touches only fields
                // and the database, never the combo box.
                int selectedIndex = GetCurretNumber();

                if (GD.DB == null)
                    return null;
                using (ILrdTagCriteriaCreator createor = GD.DB.GetTagCriteriaCreator())
                {
                    if (selectedIndex == TagNumberCameraModel)
                    {
                        // CurrentCategory is written here on the worker task before GetTagSetting
                        // reads it on the UI side.
                        CurrentCategory = "CtsMetaDataId_323";
                        using (ILrdTagCriteria component_323 = createor.Name("CtsMetaDataId_323"))
                        {
                            tags = GD.DB.GetTagIDs(component_323);
                        }
                    }
                    else if (selectedIndex == TagNumberDate)
                    {
                        CurrentCategory = "CtsMetaDataId_324";

                        using (ILrdTagCriteria component_324 = createor.Name("CtsMetaDataId_324"))
                        {
                            tags = GD.DB.GetTagIDs(component_324);
                        }
                    }
                    else if (selectedIndex == TagNumberHoliday)
                    {
                        CurrentCategory = "CtsMetaDataId_308";

                        using (ILrdTagCriteria component_308 = createor.Name("CtsMetaDataId_308"))
                        {
                            tags = GD.DB.GetTagIDs(component_308);
                        }

                    }
                    else if (selectedIndex == TagNumberMemo)
                    {
                        CurrentCategory = "";

                        using (ILrdTagCriteria memo = createor.Name(""))
                        {
                            tags = GD.DB.GetTagIDs(memo);
                        }
                    }
                    else //お気に入り
                    {
                        // The favorite row queries nothing, so tags stays null and an empty map is
                        // returned.
                        CurrentCategory = Properties.Resources.RES_strMyfavorite;
                    }
                }

                if (tags != null)
                {
                    foreach (LrdTagID tag in tags)
                    {
                        using (ILrdAssetTag data = GD.DB.GetTag(tag))
                        {
                            // Add throws ArgumentException on a duplicate tag value, and the catch
                            // below then returns the entries gathered so far.
                            dic.Add(data.GetValue(), tag.id);
                        }
                    }
                }

                return dic;
            }
            catch (ILrdCoreException)
            {
                // Database errors likewise return the partial map rather than null, so Initialize
                // still fills the combo with what was read.
                return dic;
            }
            catch (ArgumentException)
            {
                return dic;
            }
            finally
            {
                // The tag vector is disposed on every path, including early returns and caught
                // exceptions.
                if (tags != null)
                    tags.Dispose();
            }
        }
    }
}
