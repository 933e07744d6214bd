/*
 * A dialog for editing the maker, model, creator, rating and tags of one or more items at once.
 * Each value lives in a Prop object that is bound as DataContext to its control and undo grid; the
 * Prop keeps the initial value and sets IsChangedValue whenever the current value differs from it.
 * Callers fill the dialog through SetValue, SetRating and SetTags, which also stop the loading
 * indicators, then show it and, after OK, read results through GetValue, GetRating, IsChanged,
 * IsChangedTags and GetChangedTags. Autocomplete candidates are loaded once per box on first focus
 * through the SetAutoCompleteItemsSource delegate, and change tracking is held off while a box has
 * focus.
 */
using Days.JalveRio;
using Days.LrdGlobalDataName;
using Days.LrdUtility;

using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Threading;
using System.Windows.Controls.Primitives;

namespace Days.JalveRio
{
    /// <summary>
    /// GarsavelUpdatePropertiesのロジック
    /// </summary>
    public partial class LrdupdateProperties : Window
    {
        /// <summary>
        /// オートコンプリートボックスのソース作成ハンドラ
        /// </summary>
        /// <param name="box">オートコンプリートボックス</param>
        /// <param name="id">メタID</param>
        public delegate void SetAutoCompleteItemsSourceHandler(AutoCompleteBox box, CtsMetaDataId id);

        /// <summary>
        /// オートコンプリートボックスのソース作成ハンドラ
        /// </summary>
        public SetAutoCompleteItemsSourceHandler SetAutoCompleteItemsSource;

        /// <summary>
        /// Shared global data; every database access in this dialog goes through its DB member.
        /// </summary>
        Days.LrdGlobalDataName.LrdGlobalData GD = Days.LrdGlobalDataName.LrdGlobalData.GetInstance();


        /// <summary>
        /// GetPropData maps the three metadata IDs to these three string properties; the rating
        /// property treats -1 as "items differ" (see SetRating).
        /// </summary>
        Prop<string> propMaker = new Prop<string>();
        Prop<string> propModel = new Prop<string>();
        Prop<string> propCreator = new Prop<string>();
        Prop<Int32> propRating = new Prop<Int32>();
        // メタ情報ではないので、Forignタグで
        PropBase propTag = new PropBase();

        /// <summary>
        /// Both vectors are copies made in SetTags and stay null until it runs; GetChangedTags and
        /// the tag undo button read them, so SetTags is expected to be called before either.
        /// </summary>
        ILrdTagIDVector _vecTags = null;
        ILrdTagIDVector _vecCommonTags = null;

        /// <summary>
        /// コンストラクタ
        /// </summary>
        public LrdupdateProperties()
        {
            // The named controls used below exist only after InitializeComponent, so the bindings
            // must follow it.
            InitializeComponent();

            // バインディング
            EditMaker.DataContext = propMaker;
            EditModel.DataContext = propModel;
            EditCreator.DataContext = propCreator;
            PanelRating.DataContext = propRating;
            // Each undo grid shares the same Prop as its edit control, so both react to the same
            // Value, InitValue and IsChangedValue notifications.
            GridUndoMaker.DataContext = EditMaker.DataContext;
            GridUndoModel.DataContext = EditModel.DataContext;
            GridUndoCreator.DataContext = EditCreator.DataContext;
            GridUndoTag.DataContext = propTag;
            GridUndoRating.DataContext = PanelRating.DataContext;



            // オートコンプリートボックス共通化
            AutoCompleteBox[] boxes = new AutoCompleteBox[] {EditMaker,EditModel,EditCreator};
            // A null ItemsSource marks a box whose candidates have not been loaded yet;
            // Edit_GotFocus tests for it.
            foreach (AutoCompleteBox box in boxes)
            {
                box.GotFocus += new RoutedEventHandler(Edit_GotFocus);
                box.LostFocus += new RoutedEventHandler(Edit_LostFocus);
                    
                box.TextFilter += ContainedFilter;  
                box.ItemsSource = null;
            }

            // ボタンにフォーカスをオシトク
            PEDIT_CancelButton.Focus();
        }


        /// <summary>
        /// GarsavelAutoCompleteBoxのホワイルフィルタ
        /// </summary>
        /// <param name="serch"></param>
        /// <param name="value"></param>
        /// <returns></returns>
        bool ContainedFilter(string serch, string value)
        {
            // Case-insensitive substring match: search "ca" matches "Canon" because
            // "canon".IndexOf("ca") is 0; an empty search matches every value.
            if (serch != String.Empty && value.ToLower().IndexOf(serch.ToLower()) == -1)
                return false;

            return true;
        }

        /// <summary>
        /// プロパティのプロパティチェンジドのホールド/アンホールド
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="notify"></param>
        private void EnablePropChangedNotify(object sender, bool notify)
        {
            // A sender that is none of the three boxes keeps the Invalid ID, so GetPropData
            // returns null and nothing is changed.
            CtsMetaDataId id = CtsMetaDataId.CtsMetaDataId_Invalid;
            if (EditMaker.Equals(sender))
                id = CtsMetaDataId.CtsMetaDataId_DeviceMakerName;
            else if (EditModel.Equals(sender))
                id = CtsMetaDataId.CtsMetaDataId_DeviceModelName;
            else if (EditCreator.Equals(sender))
                id = CtsMetaDataId.CtsMetaDataId_Creator;

            // Re-enabling notification makes Prop recompute IsChangedValue from the current and
            // initial values, so the flag catches up with edits typed while the box had focus.
            Prop<string> PropData = GetPropData(id);
            if (PropData != null)
                PropData.IsChangedValueNotify = notify;
        }

        /// <summary>
         /// コンボボックスからフォーカスを失ったときのイベントハンドラ
         /// </summary>
         /// <param name="sender"></param>
         /// <param name="e"></param>
        private void Edit_LostFocus(Object sender, RoutedEventArgs e)
        {
            // プロパティ変更通知が必要
            EnablePropChangedNotify(sender, true);
        }
 
        /// <summary>
        /// コンボボックスにフォーカスを当てた時のイベントハンドラ
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Edit_GotFocus(Object sender, RoutedEventArgs e)
        {
            // プロパティ変更通知をホールドしないと、
            // 入力候補リストを作るときに、行った値変更が無限ループに導いてしまう
            EnablePropChangedNotify(sender, false);

            // 入力候補の動的なバインドを実施
            AutoCompleteBox box = sender as AutoCompleteBox;
            // Only autocomplete boxes get candidate lists.
            if (box == null)
                return;

            // A non-null source means candidates were already requested, so the list is built at
            // most once per box for the life of the dialog.
            if (box.ItemsSource != null)
                return;
            // The empty set is assigned before the handler runs, so the box counts as loaded even
            // when no handler is attached.
            box.ItemsSource = new SortedSet<string>();

            CtsMetaDataId id = CtsMetaDataId.CtsMetaDataId_Invalid;
            if (EditMaker.Equals(sender))
                id = CtsMetaDataId.CtsMetaDataId_DeviceMakerName;
            else if (EditModel.Equals(sender))
                id = CtsMetaDataId.CtsMetaDataId_DeviceModelName;
            else if (EditCreator.Equals(sender))
                id = CtsMetaDataId.CtsMetaDataId_Creator;

            // With no handler assigned, the box keeps the empty set and offers no candidates.
            if (SetAutoCompleteItemsSource != null)
                SetAutoCompleteItemsSource(box, id);

        }

        /// <summary>
        /// Window作成時ハンドラ
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            // Pressing the left mouse button anywhere on the window starts dragging it.
            this.MouseLeftButtonDown += delegate { DragMove(); };
        }


        /// <summary>
        /// お気に入り削除ボタンのイベントハンドラ
        /// (レーティングを０にするだけ)
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void MultiDelFavorite(object sender, RoutedEventArgs e)
        {
            // The Value setter recomputes IsChangedValue itself, so no separate flag update is
            // needed here.
            propRating.Value = 0;
        }

        /// <summary>
        /// レーティングの星をクリックした時のイベントハンドラ。
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void MultiFavoriteClick(object sender, RoutedEventArgs e)
        {
            Image image = sender as Image;
            if (image == null)
            {
                return;
            }

            // The star image's Tag holds the rating number as a string; a Tag that is not a string
            // containing an integer makes the cast or the parse throw.
            propRating.Value = Int32.Parse((String)image.Tag);
            // IsChangedRating returns this same flag, so the assignment leaves its value unchanged
            // but raises one more IsChangedValue notification.
            propRating.IsChangedValue = IsChangedRating();
        }

        /// <summary>
        /// 新規タグを作成ボタンのイベントハンドラ
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void MultiNewCreateTag(object sender, MouseButtonEventArgs e)
        {
            CreateTag(sender, e);
        }
        
        /// <summary>
        /// ＯＫボタンのクリックイベントハンドラー
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void OK_Click(object sender, RoutedEventArgs e)
        {
            this.DialogResult = true;
        }

        /// <summary>
        /// キャンセルボタンのクリックイベントハンドラー
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Cancel_Click(object sener, RoutedEventArgs e)
        {
            this.DialogResult = false;
        }


        /// <summary>
        /// 共有タグ・テキストボックスタッチダウン
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void EditTouchDown(object sender, TouchEventArgs e)
        {
            // The resource is checked for existence before the cast so a missing key does not
            // throw; the keyboard opens only when the resource is true.
            if (Application.Current != null && Application.Current.Resources["bool_touchOpenKeybord_exist"] != null && (Boolean)Application.Current.Resources["bool_touchOpenKeybord_exist"])
                TouchKeyborad.ShowKeyboard();
        }

        /// <summary>
        /// 共有タグ・タグ作成
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void CreateTag(object sender, MouseButtonEventArgs e)
        {
            // The new label is created with this panel as its parent argument, so the sender must
            // be a Panel.
            Panel panel = sender as Panel;
            if (panel == null)
            {
                return;
            }

            // Only the label's text box is added to the panel; EndOfTagTextChange later swaps that
            // box for the label itself.
            LrdTagLabel tagLabel = new LrdTagLabel("", sender, 3);
            AutoCompleteBox box = tagLabel.GetTextBox();

            // 入力候補生成
            ILrdContentDB db = GD.DB;
            // Candidates are built from every tag ID in the database, but only tags without a
            // category name contribute their value.
            ILrdTagIDVector tagIds = db.GetTagIDs();
            SortedSet<string> set = new SortedSet<string>();
            foreach(LrdTagID tagId in tagIds)
            {
                try
                {
                    ILrdAssetTag tag = db.GetTag(tagId);
                    string name = String.Empty;
                    if (tag.GetCategoryName() == String.Empty)
                        name = tag.GetValue();

                    // The SortedSet keeps candidates sorted and unique, so a value shared by
                    // several tags appears once.
                    if (set.Contains(name))
                        continue;
                    set.Add(name);
                }
                catch (ILrdCoreException)
                {
                    continue;
                }

            }
            tagLabel.SetItemSource(set);

            // When editing ends, the label calls back into EndOfTagTextChange, which decides
            // whether the tag set changed.
            tagLabel.EndOfTextChange = EndOfTagTextChange;
            panel.Children.Add(box);
            // Both logical and keyboard focus are set so typing goes straight into the new tag.
            tagLabel.Focus();
            Keyboard.Focus(tagLabel);
        }

        /// <summary>
        /// 共有タグ・タグの編集が終わった時のデリゲート
        /// </summary>
        /// <param name="textBox"></param>
        /// <param name="label"></param>
        /// <param name="bContain"></param>
        private void EndOfTagTextChange(AutoCompleteBox textBox, LrdTagLabel label, bool bContain, bool bNext)
        {
            // The edited box is handled only if it is a direct child of TagWrapPanel; otherwise
            // the call does nothing.
            AutoCompleteBox editBox = null;
            WrapPanel wrapPanel = this.TagWrapPanel;
            if (wrapPanel == null)
            {
                return;
            }
            foreach (object child in wrapPanel.Children)
            {
                AutoCompleteBox box = child as AutoCompleteBox;
                if (box != null && textBox == box)
                {
                    editBox = box;
                    break;
                }
            }

            if (editBox != null)
            {
                // The index is taken before removal so the label can return to the same place: a
                // box at position 2 of five children is removed and the label is inserted at
                // position 2.
                int index = wrapPanel.Children.IndexOf(textBox);

                try
                {
                    wrapPanel.Children.Remove(textBox);
                }
                catch (System.Windows.Markup.XamlParseException)   // 謎の例外がオレェのところでも出やがったぜ糞が
                {
                }

                // Labels built by SetTags carry their LrdTagID in Tag; labels from CreateTag carry
                // none and go to the new-tag branch.
                LrdTagID tag = label.Tag as LrdTagID;
                if (tag != null)
                {
                    ILrdContentDB db = GD.DB;
                    ILrdAssetTag newTag = db.GetTag(tag);
                    // If the database no longer has the tag, the method returns after the box was
                    // removed, so the label is not put back.
                    if (newTag == null)
                    {
                        return;
                    }

                    string val = newTag.GetValue();

                    // 同じだったら、プロパティ変更通知をしない
                    if (_vecCommonTags != null && _vecCommonTags.Contains(tag))
                    {
                        if (textBox.Text != val)
                            propTag.IsChangedValue = true;
                    }
                    else if (_vecTags != null && _vecTags.Contains(tag))
                    {
                        if (textBox.Text != val)
                        {
                            propTag.IsChangedValue = true;
                            // A renamed non-common tag also loses its dashed outline, so it is
                            // drawn solid like a common tag.
                            label.RectangleStrokeDash = null;
                        }
                    }
                }
                else if( textBox.Text != null && textBox.Text != String.Empty)
                {
                    // タグIDがないものが、まる新規でタグが入ったので、変更通知をする
                    propTag.IsChangedValue = true;
                }

                // An empty text drops the tag from the panel; any other text becomes the label's
                // text and the label is reinserted.
                if (textBox.Text != null && textBox.Text != String.Empty)
                {
                    label.Tex = textBox.Text;
                    wrapPanel.Children.Insert(index, label);
                }
            }
        }

        /// <summary>
        /// 共有タグをセットする。
        /// </summary>
        /// <param name="tags"></param>
        /// <param name="sync"></param>
        public void SetTags(ILrdTagIDVector tags, ILrdTagIDVector commonTags)
        {
            // The copies are kept for EndOfTagTextChange, GetChangedTags and the tag undo button,
            // which passes them back here.
            _vecTags = new ILrdTagIDVector(tags);
            _vecCommonTags = new ILrdTagIDVector(commonTags);

            ILrdContentDB db = GD.DB;
            // Clearing discards every label and any open text box, so the panel is rebuilt purely
            // from the two vectors.
            TagWrapPanel.Children.Clear();

            // まず共通タグから設定していかないと
            // 見た目上、ややこしいことになってしまう
            ILrdTagIDVector[] vecTagVec = new ILrdTagIDVector[] { commonTags, tags };
            foreach (ILrdTagIDVector t in vecTagVec)
            {
                foreach (LrdTagID id in t)
                {
                    // IDs the database cannot resolve are skipped and get no label.
                    ILrdAssetTag tag = db.GetTag(id);
                    if (tag == null)
                    {
                        continue;
                    }

                    ulong tagid = tag.GetID().id;
                    string key = tag.GetValue();

                    LrdTagLabel tagLabel = new LrdTagLabel(key, TagWrapPanel, 3);
                    // Tag holds a fresh ID built from the tag's numeric ID; EndOfTagTextChange and
                    // GetChangedTags read it back to find the stored tag.
                    tagLabel.Tag = new LrdTagID(tagid);
                    tagLabel.EndOfTextChange = EndOfTagTextChange;

                    // The two passes are told apart by comparing the current vector with tags, so
                    // common tags are drawn solid and non-common ones dashed.
                    if (t.Equals(tags)) // 成分じゃない
                    {
                        // 点線表示に設定する
                        tagLabel.RectangleStrokeDash = new DoubleCollection(new Double[] { 2 });
                    }
                    else
                    {
                        // なにも設定しない。
                        tagLabel.RectangleStrokeDash = null;
                    }

                    TagWrapPanel.Children.Add(tagLabel);
                }
            }

            // タグの読み込みが終了した
            propTag.IsChangedValue = false;
            // Rebuilding the panel is not a user edit, so the flag is cleared before the tag
            // loading indicator stops.
            LoadingTag.Finish(true);

        }

        /// <summary>
        /// 新規に入力された共有タグを取得する。
        /// </summary>
        /// <returns></returns>
        public List<LrdTagLabel> GetChangedTags()
        {
            // タグをセットする
            List<LrdTagLabel> newTags = new List<LrdTagLabel>();
            // When the tag flag is false, an empty list is returned without looking at the panel.
            if (IsChangedTags())
            {
                // 以下の手順を踏む
                // ①UI上のチルドレンのタグデータを取得（新規作成したタグはタグデータがnullになる）。
                // ②ICDBのタグデータベースから全IDを取得する（：_vecCommonTagsに入ってるIDの和集合となる筈）
                // ③①のデータを一つずつ取り出す
                //   ③－１：タグがセットしているデータであれば、文字列と比較し、異なっていれば追加する、
                //   もしくは②から該当IDを削除する。
                //   ③－２：それ以外はそのまま追加して終わり
                // ④②で残った宇増を順次テーブル番号で取り出して、③のコピペをする
                ILrdTagIDVector[] vecTagVec = new ILrdTagIDVector[] { _vecCommonTags, _vecTags };
                // The set starts as the numeric IDs from both vectors; every ID still shown on the
                // panel is removed below, so what remains are tags taken off the panel.
                SortedSet<UInt64> vecLabelTagID = new SortedSet<UInt64>();
                foreach (ILrdTagIDVector tags in vecTagVec)
                {
                    foreach (LrdTagID id in tags)
                    {
                        vecLabelTagID.Add(id.id);
                    }
                }

                ILrdContentDB db = GD.DB;
                // Labels without a Tag are new and always added; labels whose ID is in a vector
                // are added only when their text differs from the stored value; labels whose ID is
                // in neither vector are not added.
                foreach (object child in TagWrapPanel.Children)
                {
                    LrdTagLabel label = child as LrdTagLabel;
                    if (label == null)
                    {
                        continue;
                    }

                    LrdTagID tagid = label.Tag as LrdTagID;
                    if (tagid == null)
                    {
                        newTags.Add(label);
                        continue;
                    }

                    foreach (ILrdTagIDVector tags in vecTagVec)
                    {
                        if (tags.Contains(tagid))
                        {
                            // Example: common {5}, other {7}; label 7 renamed to "x" and a new
                            // label "y" gives label 7 and label "y", and if label 5 was removed
                            // the loop below adds a bare label with ID 5.
                            ILrdAssetTag tag = db.GetTag(tagid);
                            string val = tag.GetValue();

                            vecLabelTagID.Remove(tagid.id);
                            if (label.Tex == val)
                                break;

                            newTags.Add(label);
                            break;
                        }
                    }
                }

                // IDから引っ張ったタグを作成する。
                foreach (UInt64 tagIdVal in vecLabelTagID)
                {
                    // A leftover ID yields a label with only its Tag set, so the caller can tell
                    // removed tags from new (no Tag) and renamed (Tag plus differing text) ones.
                    LrdTagLabel label = new LrdTagLabel();
                    label.Tag = new LrdTagID(tagIdVal);
                    newTags.Add(label);
                }
            }

            return newTags;
        }





        /// <summary>
        /// タグが変更されたかどうかを返す。
        /// </summary>
        public bool IsChangedTags()
        {
            return propTag.IsChangedValue;
        }

        /// <summary>
        /// レーティングをセットする。
        /// </summary>
        /// <param name="val"></param>
        public void SetRating(Int32 val)
        {
            // InitValue is set before Value so the Value setter compares against the new initial
            // value and leaves IsChangedValue false; the InitValue setter never recomputes the
            // flag.
            propRating.InitValue = val;
            propRating.Value = val;
            // -1 is the value that marks differing ratings.
            propRating.IsMultipleValue =  (val == -1);
        }

        /// <summary>
        ///レーティングを取得する。 
        /// </summary>
        /// <returns></returns>
        public Int32 GetRating()
        {
            // Returns the current value, which is still -1 when the items differed and no star was
            // clicked.
            return propRating.Value;
        }

        /// <summary>
        /// レーティングが変更されたかどうかを返す。
        /// </summary>
        public bool IsChangedRating()
        {
            return propRating.IsChangedValue;
        }

        /// <summary>
        /// メタ値をセットする。
        /// </summary>
        /// <param name="id"></param>
        /// <param name="val"></param>
        public void SetValue(CtsMetaDataId id, String val, bool IsMultipleValue)
        {
            // With differing values the box starts empty and its initial value is null; Prop
            // compares null as empty, so leaving the box empty counts as unchanged.
            if (IsMultipleValue)
                val = null;

            switch (id)
            {
                case CtsMetaDataId.CtsMetaDataId_DeviceMakerName:
                    propMaker.InitValue = val;
                    propMaker.Value = val;
                    propMaker.IsMultipleValue = IsMultipleValue;
                    // Each case stops its own loading indicator; an unknown ID changes nothing and
                    // stops no indicator.
                    LoadingMaker.Finish(true);
                    break;
                case CtsMetaDataId.CtsMetaDataId_DeviceModelName:
                    propModel.InitValue = val;
                    propModel.Value = val;
                    propModel.IsMultipleValue = IsMultipleValue;
                    LoadingModel.Finish(true);
                    break;
                case CtsMetaDataId.CtsMetaDataId_Creator:
                    propCreator.InitValue = val;
                    propCreator.Value= val;
                    propCreator.IsMultipleValue = IsMultipleValue;
                    LoadingCreator.Finish(true);
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// メタ値をセットする。
        /// </summary>
        /// <param name="id"></param>
        /// <param name="val"></param>
        public void SetValue(CtsMetaDataId id, ILrdTagIDVector vecTag)
        {
            String val = string.Empty;
            bool IsMultipleValue = false;

            // A null or empty vector gives an empty, single value; two or more tags mark multiple
            // values, which the other overload turns into null.
            if (vecTag != null && vecTag.Count() > 0)
            {
                if (vecTag.Count >= 2)
                {
                    // 複数タグを持つケース
                    IsMultipleValue = true;
                }
                else
                {
                    ILrdContentDB db = GD.DB;
                    // 単体タグを持つケース
                    val = GetTagString(db, vecTag.First());
                }
            }

            SetValue(id, val,IsMultipleValue);
        }

        /// <summary>
        /// メタ値を取得する。
        /// </summary>
        /// <param name="id"></param>
        /// <param name="val"></param>
        public String GetValue(CtsMetaDataId id)
        {
            // An unknown ID gives an empty string; a known one can give null when it started with
            // multiple values and was not edited.
            Prop<String> prop = GetPropData(id);
            if (prop != null)
            {
                return prop.Value;
            }

            return String.Empty;
        }

        /// <summary>
        /// メタ値が変更されたかどうかを返す。
        /// </summary>
        /// <param name="id"></param>
        /// <param name="val"></param>
        public bool IsChanged(CtsMetaDataId id)
        {
            // An unknown ID always reports no change.
            Prop<String> prop = GetPropData(id);
            if (prop != null)
            {
                return prop.IsChangedValue;
            }

            return false;
        }


        /// <summary>
        /// プロパティのデータを取得する。
        /// </summary>
        /// <param name="id">メタデータID</param>
        /// <returns></returns>
        private Prop<String> GetPropData(CtsMetaDataId id)
        {
            // Only the three string values are mapped; rating and tags have their own accessors.
            switch (id)
            {
                case CtsMetaDataId.CtsMetaDataId_DeviceMakerName:
                    return propMaker;
                case CtsMetaDataId.CtsMetaDataId_DeviceModelName:
                    return propModel;
                case CtsMetaDataId.CtsMetaDataId_Creator:
                    return propCreator;
                default: ;
                    break;
            }

            return null;
        }

        /// <summary>
        /// 文字列が同じかどうかを返す。
        /// </summary>
        /// <param name="str1"></param>
        /// <param name="str2"></param>
        /// <returns></returns>
        private bool IsEqualString(String str1, String str2)
        {
            // Null and empty count as equal: (null, "") gives true, (null, "a") and ("", "a") give
            // false, and other pairs use ordinary string equality.
            if (str1 == null || str1 == String.Empty)
            {
                if (str2 == null || str2 == String.Empty)
                    return true;
            }

            return str1 != null && str1 == str2;
        }

        private string GetTagString(ILrdContentDB db, LrdTagID id)
        {
            string val = string.Empty;

            // An ID of zero means no tag and skips the lookup.
            if (0 < id.id)
            {
                ILrdAssetTag tag = db.GetTag(id);

                if (tag != null)
                {
                    val = tag.GetValue();
                }
            }

            return val;
        }


        /// <summary>
        /// ローディング表示
        /// </summary>
        /// <param name="bShow"></param>
        public void ShowLoading(bool bShow)
        {
            // Starts or stops all four indicators at once, while SetValue and SetTags stop them
            // one by one as data arrives.
            GarsavelLoadingSmallGif[] boxes = new GarsavelLoadingSmallGif[] { LoadingMaker, LoadingModel, LoadingCreator, LoadingTag };
            foreach (GarsavelLoadingSmallGif box in boxes)
            {
                if (bShow)
                    box.Begin(true);
                else
                    box.Finish(true);
            }
        }

        private void UndoButton_Click(System.Object sender, System.Windows.RoutedEventArgs e)
        {
            if (sender == null) return;

            // Each string and rating undo assigns InitValue back through the Value setter, so
            // IsChangedValue recomputes to false while notification is enabled.
            if (sender.Equals(ButtonUndoMaker))
            {
                this.propMaker.Value = this.propMaker.InitValue;
                return;
            }

            if (sender.Equals(ButtonUndoModel))
            {
                this.propModel.Value = this.propModel.InitValue;
                return;
            }

            if (sender.Equals(ButtonUndoCreator))
            {
                this.propCreator.Value = this.propCreator.InitValue;
                return;
            }

            if (sender.Equals(ButtonUndoTag))
            {
                // Tag undo rebuilds the panel from the stored vectors, which also clears the tag
                // change flag.
                SetTags(_vecTags, _vecCommonTags);

                return;
            }

            if (sender.Equals(ButtonUndoRating))
            {
                this.propRating.Value = this.propRating.InitValue;
                return;
            }
        }

    }

    /// <summary>
    /// プロパティ基底クラス
    /// </summary>
    public class PropBase : INotifyPropertyChanged
    {
        /// <summary>
        /// プロパティチェンジドイベント
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// 変更通知
        /// </summary>
        /// <param name="prop"></param>
        public void NotifyChanged(string prop)
        {
            // The event is raised only when a handler is attached.
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(prop));
            }
        }


        /// <summary>
        /// 変更しだいで、true
        /// </summary>
        bool _ChangedValue = false;

        /// <summary>
        /// 変更しだいで、trueが返る
        /// </summary>
        public bool IsChangedValue
        {
            get { return _ChangedValue; }
            set
            {
                // The setter notifies even when the value does not change.
                _ChangedValue = value;

                // プロパティ入力済みのビジュアルに対応
                this.NotifyChanged("IsChangedValue");
            }
        }
    }

    /// <summary>
    /// 自分自身へのプロパティバインディング用クラス
    /// </summary>
    public class Prop<T> : PropBase
    {
        /// <summary>
        /// While false, Value changes do not update IsChangedValue; setting it back to true
        /// recomputes the flag from current and initial values.
        /// </summary>
        bool _enableChangedValueNotify = true;
        public bool IsChangedValueNotify
        {
            // 変更を通知するかどうか
            get {return _enableChangedValueNotify;}
            set {
                    _enableChangedValueNotify = value;

                    // 通知中であれば、IsChangedValueを変更する
                    if(_enableChangedValueNotify)
                         this.IsChangedValue = (!IsEqualValue(this._Value, this._InitValue));
                }
        }

       
        /// <summary>
        /// Stored and notified for the bindings only; it takes no part in the change comparison.
        /// </summary>
        bool _MultipleValue = false;
        public bool IsMultipleValue
        {
            get { return _MultipleValue; }
            set { _MultipleValue = value; NotifyChanged("IsMultipleValue"); }
        }

        T _Value = default(T);
        public T Value
        {
            get { return _Value; }
            set
            {
                // Value is notified first, then IsChangedValue is recomputed when tracking is
                // enabled.
                _Value = value;
                NotifyChanged("Value");
                if (_enableChangedValueNotify)
                    this.IsChangedValue = (!IsEqualValue(this._Value, this._InitValue));
            }
        }

        T _InitValue = default(T);
        public T InitValue
        {
            get { return _InitValue; }
            // Changing InitValue does not recompute IsChangedValue, which is why callers set it
            // before Value.
            set { _InitValue = value; NotifyChanged("InitValue"); }
        }

        /// <summary>
        /// 値の比較
        /// </summary>
        /// <param name="val1"></param>
        /// <param name="val2"></param>
        /// <returns></returns>
        private bool IsEqualValue(T val1, T val2)
        {
            // Values are compared by their text with null as empty: for strings null and "" are
            // equal, for integers 3 and 3 compare as "3" and "3".
            String str1 = (val1 == null) ? String.Empty : val1.ToString();
            String str2 = (val2 == null) ? String.Empty : val2.ToString();

            return str1 == str2;
        }

    }


    /// <summary>
    /// コンテンツ更新イベント引数
    /// </summary>
    public class UpdateContainEventArgs : EventArgs
    {
        /// <summary>
        /// An immutable pair of indices fixed by the constructor; both setters are private.
        /// </summary>
        private int _minIndex;
        /// <summary>
        /// 最小インデックス
        /// </summary>
        public int minIndex
        {
            get { return _minIndex; }
            private set { _minIndex = value; }
        }

        private int _maxIndex;
        /// <summary>
        /// 最大インデックス
        /// </summary>
        public int maxIndex
        {
            get { return _maxIndex; }
            private set { _maxIndex = value; }
        }

        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="min"></param>
        /// <param name="max"></param>
        public UpdateContainEventArgs(int min, int max)
        {
            minIndex = min;
            maxIndex = max;
        }
    }


}
