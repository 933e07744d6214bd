/*
 * Shows the user's registered upload-service accounts and lets them add, delete and configure each
 * one. Stored accounts live in the shared lsSnsAlbum list in global data; at startup each is
 * matched by name to a loaded uploader plug-in and added to the bound list SN, linked back by Id.
 * Adding goes through a popup list page whose callback stores a new entry, builds the plug-in's
 * settings control and rolls the entry back if that account is already registered. Selecting an
 * item shows a fresh plug-in settings control, and the plug-in's UpdateParameter event writes its
 * changes back into the stored entry.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows.Data;
using System.Linq;
using System.Reflection;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Media.Imaging;
using Days.LrdGlobalDataName;
using Days.LrdConstant;
using Days.LrdPlugIn;
using Days.Tools;

namespace Days.ClientApplication
{
	/// <summary>
	/// LrdSettingsSnsAlbumPage.xaml の相互作用ロジック
	/// </summary>
	public partial class SnsAlbumPage : UserControl
	{
	    #region 定数＆変数宣言

	    #region 外部参照
	    /// <summary>
	    /// Shared global data; this page edits its lsSnsAlbum list in place, so other holders of
	    /// that list see every add, delete and update.
	    /// </summary>
	    private LrdGlobalData GD = LrdGlobalData.GetInstance();
		private LrdPlugInManager PIM = LrdPlugInManager.GetInstance();
	    #endregion
		#region 内部変数
		/// <summary>
		/// Items here are linked to stored entries by Id; set in the constructor before Initialize
		/// adds to it.
		/// </summary>
		private LrdServiceNames SN;
	    /// <summary>
	    /// Null until the add button is first clicked; afterwards it holds the most recent popup.
	    /// </summary>
	    private Popup popSNS;
        #endregion
        #endregion


        // コンストラクタ
		public SnsAlbumPage()
		{
			InitializeComponent();
			SN = (LrdServiceNames)(this.FindResource("CurrentLrdServiceNames") as ObjectDataProvider).Data;

	        Initialize();
		}

		#region SNS登録管理変数宣言
		/// <summary>
		/// Stored entries whose plug-in is not loaded are skipped, not deleted, so they stay stored
		/// but unlisted.
		/// </summary>
		private void Initialize()
		{
            IEnumerable<Dictionary<LrdPluginEnum, object>> Plugins = PIM.GetPlugIns(LrdPlugInType.UpLoader);
            List<SnsAlbumData> list = (GD[LrdGlobalConst.SnsAlbumPage] as SnsAlbumPageDlg).lsSnsAlbum;

            foreach (var c in list)
            {
                // FirstOrDefault yields null when no uploader plug-in has this entry's name.
                Dictionary<LrdPluginEnum, object> current = Plugins.FirstOrDefault(p => (string)p[LrdPluginEnum.Name] == c.Name);
                if (current != null)
                {
                    SN.Add(new SnsAlbumListItem((BitmapImage)current[LrdPluginEnum.Icon], c.DisplayName, c.Name, c.ID));
                }
            }

	        // With exactly one uploader plug-in the hint text is swapped for a different resource
	        // string.
	        if (Plugins.Count() == 1)
	        {
	            descripAdd.Text = Properties.Resources.RES_strNotimteSNSsettingYoutube;
	        }

            // The hint is only visible while no account is listed.
            if (SN.Count != 0)
            {
                descripAdd.Visibility = Visibility.Hidden;
            }

		    // When the list has items this selects the first, which raises OnSelectionChangedSns
		    // and shows its settings.
		    lsSelectSns.SelectedIndex = 0;
		}
		#endregion

		#region イベント

        /// <summary>
        /// SNS追加ボタンがクリックされたとき
        /// </summary>
        private void Button_Click_Sns_Add(object sender, RoutedEventArgs e)
        {
            // A click while the popup is already open is ignored, so only one popup exists at a
            // time.
            if (popSNS != null && popSNS.IsOpen)
            {
                return;
            }

            popSNS = new Popup();

            // ページを閉じる設定を入れたクラス
            Frame frame = new Frame();
            popSNS.Child = frame;
            popSNS.AllowsTransparency = true;

            // With StaysOpen false the popup closes itself when the user clicks outside it.
            popSNS.StaysOpen = false;

			SnsAlbumListPage SnsPage = new SnsAlbumListPage();
            // Handlers are attached before Initialize so callbacks raised from the list page reach
            // this page.
            SnsPage.ClosePop += ClosePopUp;
            SnsPage.AddNewService += AddNewService;

            //ページ遷移
            frame.Navigate(SnsPage);

            popSNS.PlacementTarget = sender as UIElement;
            popSNS.IsOpen = true;
            SnsPage.Initialize();
        }

		/// <summary>
		/// Closes the popup only if it is open; closing an already closed popup is skipped.
		/// </summary>
		public void ClosePopUp()
        {
            if (popSNS.IsOpen)
            {
                popSNS.IsOpen = false;
            }
        }

		/// <summary>
		/// Called by the popup list page when a service is chosen; dat becomes the new entry's
		/// Context.
		/// </summary>
		internal void AddNewService(SnsAlbumListItem item,string dat)
        {
            /* 登録処理 */
            SnsAlbumData newItem = new SnsAlbumData();
            // The "N" format gives 32 hex digits without hyphens.
            newItem.ID = Guid.NewGuid().ToString("N");
			newItem.Name = item.Name;
			newItem.DisplayName = item.VisibleName;
			newItem.Context = dat;
			newItem.bComment = true;

			// グローバルにサービス情報登録
			List<SnsAlbumData> Data = (GD[LrdGlobalConst.SnsAlbumPage] as SnsAlbumPageDlg).lsSnsAlbum;
			// Display names are kept unique: if "Foo" and "Foo-1" exist, the loop tries "Foo-1",
			// then settles on "Foo-2".
			SnsAlbumData index = Data.Find(p => p.DisplayName == newItem.DisplayName);
			if(index != null)
			{
				for(int iPos = 1; ; iPos++ )
				{
					newItem.DisplayName = item.VisibleName + "-" + iPos.ToString(System.Globalization.CultureInfo.InvariantCulture);
					SnsAlbumData checkItem = Data.Find(p => p.DisplayName == newItem.DisplayName);
					if( null == checkItem )
					{
						break;
					}
				}
			}
			// The entry is stored before GetControl because the plug-in's UpdateParameter and
			// SetServiceInformation calls, and the duplicate check, look entries up by ID in this
			// list.
			Data.Add(newItem);

            // プラグイン側に登録されたサービスをセットアップ
			object pageService = GetControl(newItem.Name, newItem.ID, newItem, true);
            // With dat supplied, null here only means the duplicate-account check fired, so the
            // entry is removed again and nothing is listed.
            if (pageService == null)
            {
                Data.Remove(newItem);
                return;
            }

            // Links the list item to the stored entry for later selection and deletion.
            item.Id = newItem.ID;

            SN.Add(item);

            //ボイスオーバーフォーカスバグのための対策
            descripAdd.Visibility = Visibility.Hidden;

            // Selecting the new last item shows its settings via OnSelectionChangedSns, which
            // creates a second plug-in instance.
            lsSelectSns.SelectedIndex = lsSelectSns.Items.Count - 1;
        }

        /// <summary>
        /// サービス削除ボタンがクリックされたとき
        /// </summary>
        private void Button_Click_Sns_Delete(object sender, RoutedEventArgs e)
        {
            // Captured before removal so a neighbouring item can be selected afterwards.
            int selectedIndex = lsSelectSns.SelectedIndex;
            SnsAlbumListItem item = lsSelectSns.SelectedItem as SnsAlbumListItem;
            if (item == null)
            {
                return;
            }

            SN.Remove(item);

            // The stored entry is found by ID: accounts whose plug-in is missing are stored but not listed.
            (GD[LrdGlobalConst.SnsAlbumPage] as SnsAlbumPageDlg).lsSnsAlbum.RemoveAll(p => p.ID == item.Id);

            if (SN.Count == 0)
            {
                // An empty control clears the settings panel once nothing is left.
                UserControl c = new UserControl();
                pageSnsControl.ShowPage(c);

                //ボイスオーバーフォーカスバグのための対策
                descripAdd.Visibility = Visibility.Visible;
            }
            else
            {
                // Keeps the same position or falls back to the last item: deleting index 2 of 3
                // leaves 2 items, so index 1 is selected.
                int toSelect = selectedIndex < SN.Count ? selectedIndex : SN.Count - 1;
                if (toSelect < 0)
                {
                    toSelect = 0;
                }
                lsSelectSns.SelectedIndex = toSelect;
            }
        }

        /// <summary>
        /// SNSListBoxの選択アイテムが変わったときに呼ばれます。
        /// </summary>
        private void OnSelectionChangedSns(object sender, SelectionChangedEventArgs e)
        {
            SnsAlbumListItem item = lsSelectSns.SelectedItem as SnsAlbumListItem;
            if (item == null)
            {
                return;
            }

			// 設定値を取得する
            object control = GetControl(item.Name, item.Id, null, false);
			// Null when no stored entry has this Id.
			if( null == control )
			{
				return;
			}
			pageSnsControl.ShowPage(control as UserControl);
        }
		#endregion



        #region プラグインデータ取得

        /// <summary>
        /// Creates a plug-in instance by name, feeds it the entry as JSON and returns its settings
        /// control; with bNew it also rejects an account the plug-in reports as already registered,
        /// returning null.
        /// </summary>
        private object GetControl(string name, string id, SnsAlbumData dat, bool bNew = false)
        {
            Dictionary<LrdPluginEnum, object> plugin = PIM.GetPlugIn(name);
            // The plug-in type is instantiated through its parameterless constructor.
            dynamic dyn = Activator.CreateInstance((Type)plugin[LrdPluginEnum.Type]);

            if (dat == null)
            {
                List<SnsAlbumData> Data = (GD[LrdGlobalConst.SnsAlbumPage] as SnsAlbumPageDlg).lsSnsAlbum;
                dat = Data.Find(p => p.ID == id);
                if (dat == null)
                {
                    return null;
                }
            }

            Type type = (Type)plugin[LrdPluginEnum.Type];

            //認証などの画面がある場合に他と違う動きをさせるために使う可能性がある

            LrdUploaderHelper.SetEventHandlerToUploader(type, dyn, this);

            string dynValue = MakeParameter(dat);
            // Entry runs before the event is attached and before GetSettingControl is asked for
            // the control.
            dyn.Entry(null, Days.Properties.Resources.Culture);

            // Binds the plug-in's UpdateParameter event to this page's public UpdateParameter
            // method; CreateDelegate throws if the method does not fit the event's handler type.
            EventInfo e = type.GetEvent("UpdateParameter");

            Type handler = e.EventHandlerType;

            Delegate d = Delegate.CreateDelegate(handler, this, "UpdateParameter");

            e.AddEventHandler(dyn, d);

            object control = dyn.GetSettingControl(dynValue);

            // The duplicate check needs the plug-in's user ID, which is read only after the
            // settings control has been built.
            if (bNew)
            {
                string userID = (string)dyn.GetUserID();

                string service = ((string)dyn.GetPlugInMatchedName());

                // The new entry's own ID is passed so that it is not counted as its own duplicate.
                bool IsCheckDouble = CheckDoubleRegistered(userID, service, dat.ID);

                if (IsCheckDouble)
                {
                    // 閉じる
                    ClosePopUp();

                    // 重複メッセージを表示
                    LrdCreateMessagebox.createMessagebox(LrdCreateMessage.SameAccountWarning, null);

                    return null;
                }
            }

            return control;
        }

        /// <summary>
        /// Returns true when another entry for the same plug-in name holds a token whose decrypted
        /// JSON has the same email (when that key exists) or userID.
        /// </summary>
        private bool CheckDoubleRegistered(string userID, string service, string NewPresetID)
        {
            try
            {
				// プリセット情報を取得する
				// C#３.０以降に系の捜査
				List<SnsAlbumData> Data = (GD[LrdGlobalConst.SnsAlbumPage] as SnsAlbumPageDlg).lsSnsAlbum;

				foreach (SnsAlbumData p in Data.Where(p => p.Name == service))
				{
					if (!String.IsNullOrEmpty(p.Token))
					{
						// Only InvalidOperationException and NullReferenceException from here are
						// swallowed, ending the scan with false; other exceptions propagate.
						dynamic Dyn = Json.Parse(CryptClass.Decrypt(p.Token));
						// フォトライフ・メール対応
						if (Dyn.IsDefined(Properties.Resources.RES_strUpInfo_email) == true)
						{
							if (Dyn.email == userID && p.ID != NewPresetID)
							{
								return true;
							}
						}
						else if (Dyn.IsDefined("userID") && Dyn.userID == userID && p.ID != NewPresetID)
						{
							return true;
						}
					}
				}
            }
            catch (InvalidOperationException) { }
            catch (NullReferenceException) { }

            return false;
        }

        /// <summary>
        /// サービス情報を取得する
        /// </summary>
        /// <param name="id">サービスID</param>
        /// <returns>サービス情報</returns>
        public string GetServiceInformation(string id)
        {
            /* プリセット情報を取得する */
			// C#３.０以降に系の捜査
            List<SnsAlbumData> Data = (GD[LrdGlobalConst.SnsAlbumPage] as SnsAlbumPageDlg).lsSnsAlbum;
            // An unknown id gives an empty string rather than null.
            SnsAlbumData serviceData = Data.Find(p => p.ID == id);
            if (serviceData == null)
            {
                return string.Empty;
            }

            string t = serviceData.Token;
            string Ret = CryptClass.Decrypt(t);
            return Ret;
        }

        /// <summary>
        /// サービス情報をセットする
        /// </summary>
        /// <param name="id">サービスID</param>
        /// <param name="context">サービス情報</param>
        public void SetServiceInformation(string id, string context)
        {
            // The context is stored only encrypted; for an unknown id it is discarded.
            string encryptContext = CryptClass.Encrypt(context);

			// プリセットファイルに書き込む
			List<SnsAlbumData> Data = (GD[LrdGlobalConst.SnsAlbumPage] as SnsAlbumPageDlg).lsSnsAlbum;
			SnsAlbumData serviceData = Data.Find(p => p.ID == id);
			if (serviceData == null)
            {
                return;
            }
			serviceData.Token = encryptContext;
        }

        /// <summary>
        /// The display name falls back to Name when empty, and bComment serializes as "True" or
        /// "False".
        /// </summary>
        private static string MakeParameter(SnsAlbumData Item)
        {
            Dictionary<string, string> data = new Dictionary<string, string>();

            data.Add(Days.Properties.Resources.RES_strUpInfo_ID, Item.ID);
            data.Add(Days.Properties.Resources.RES_strUpInfo_DisplayName, String.IsNullOrEmpty(Item.DisplayName) ? Item.Name : Item.DisplayName);
            data.Add(Days.Properties.Resources.RES_strUpInfo_bComment, Item.bComment.ToString());
            data.Add(Days.Properties.Resources.RES_strUpInfo_Context, Item.Context);
            data.Add(Days.Properties.Resources.RES_strUpInfo_Name, Item.Name);
            string ret = Json.CreateJson(data).ToString();
            return ret;
        }

        /// <summary>
        /// Applies only the fields present in the plug-in's JSON to the stored entry with the same
        /// ID; absent fields keep their values.
        /// </summary>
        public void UpdateParameter(string json)
        {
            SnsAlbumData updateParameter = new SnsAlbumData();
            dynamic ini = Json.Parse(json);

            if (ini.IsDefined(Days.Properties.Resources.RES_strUpInfo_ID))
            {
                updateParameter.ID = (string)ini.ID;
            }

			// プリセット情報を取得する
			// C#３.０以降に系の捜査
			List<SnsAlbumData> Data = (GD[LrdGlobalConst.SnsAlbumPage] as SnsAlbumPageDlg).lsSnsAlbum;
			SnsAlbumData index = Data.Find(p => p.ID == updateParameter.ID);
			// Without a matching ID, including when the JSON has none, nothing is changed.
			if (index == null)
            {
                return;
            }

            if (ini.IsDefined(Days.Properties.Resources.RES_strUpInfo_DisplayName))
            {
                index.DisplayName = (string)ini.DisplayName;
            }

            if (ini.IsDefined(Days.Properties.Resources.RES_strUpInfo_bComment))
            {
                // A case-insensitive compare, so both "True" as written by MakeParameter and
                // "true" read as true; any other value sets false.
                index.bComment = (String.Compare(ini.bComment, "true", true) == 0) ? true : false;
            }

            if (ini.IsDefined(Days.Properties.Resources.RES_strUpInfo_Context))
            {
                index.Context = (string)ini.Context;
            }

            if (ini.IsDefined(Days.Properties.Resources.RES_strUpInfo_Name))
            {
                index.Name = (string)ini.Name;
            }

            // The visible list is refreshed from the stored display name so that a rename made in
            // the plug-in's panel shows up; during a new account's setup it is not listed yet.
            SnsAlbumListItem target = SN.FirstOrDefault(p => p.Id == updateParameter.ID);
            if (target != null)
                target.VisibleName = index.DisplayName;
        }
        #endregion
    }
}
