/*
 * Defines the main window's command surface: small nested data holders, a set of static task
 * schedulers, the routed commands, one asynchronous upload command and the default keyboard map.
 * The command fields and KeyBindingTable are all static, so every MainWindow instance shares the
 * same command objects and the same binding array. The table is built from the command fields as
 * KeyBindingInfo values. KeyBindingInfo.IsSameBind compares two rows by key and modifiers to
 * detect when two rows claim the same shortcut. Static initialisers within one file run in textual
 * order, so the table has to stay below every command field it reads, or it would store nulls.
 */
using Microsoft.Win32;
using System;
using System.Collections.Generic;
using System.Management;
using System.Runtime.CompilerServices;
using System.ServiceModel;
using System.Threading;
using System.Web.Script.Serialization;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Markup;
using System.Windows.Shell;
using System.Windows.Threading;
using Days.JalveRio;
using Days.Tools;
using Microsoft.WindowsAPICodePack.Shell;
using Days.ICommandAsync;

namespace Days.ClientApplication
{
	public partial class MainWindow : Window, IDisposable
	{
		/// <summary>
		/// Plain holder with public fields and no behaviour. Date and delDate are kept as strings,
		/// so any parsing or ordering by date is left to the code that reads them.
		/// </summary>
		public class LrdImportedHistoryTmp
		{
			public uint ID;

			public uint Count;

			public string Date;

			public string Name;

			public string iType;

			/// <summary>
			/// Unsigned 64-bit, so it never holds a negative value and can hold values past the
			/// range of the uint fields above.
			/// </summary>
			public ulong size;

			public string MediaType;

			public string pathURI;

			public string delDate;
		}

		/// <summary>
		/// Groups several flags so they can be passed as one object. Every flag starts false except
		/// bCancel, which starts true, so a new instance reads as cancelled until some code clears
		/// bCancel.
		/// </summary>
		internal class UpdateThumbanilViewFlag
		{
			internal bool bUseAsset = false;

			internal bool bPassNonParam = false;

			internal bool bPassTypeCriteria = false;

			internal bool bExistCheck = false;

			internal bool bCancel = true;
		}

		/// <summary>
		/// Bundles references to the sidebar's menu entries, expanders and tree view. Every field
		/// starts null, so code that reads one before it is assigned gets null back.
		/// </summary>
		internal class SideBind
		{
			internal LrdAlbumTextBlock allmenu = null;

			internal LrdAlbumTextBlock favoritemenu = null;

			internal LrdAlbumTextBlock trashmenu = null;

			internal LrdAlbumTextBlock offline = null;

			internal LrdAlbumTextBlock duplicate = null;

			internal LrdAlbumExpander album = null;

			internal LrdAlbumExpander smart = null;

			internal LrdAlbumExpander history_import = null;

			internal LrdTreeViewCtrl treeview = null;
		}

		/// <summary>
		/// One row of the key map: a command plus the key and modifiers that trigger it. Key.None
		/// marks a command that is listed but has no key. default(KeyBindingInfo) is exactly such a
		/// row, with a null command.
		/// </summary>
		public struct KeyBindingInfo
		{
			/// <summary>
			/// Typed as ICommand, so the same table holds both RoutedCommand objects and the
			/// LrdCommnadAsync upload command.
			/// </summary>
			internal ICommand command;

			internal Key key;

			internal ModifierKeys modifiers;

			/// <summary>
			/// Each argument defaults to the zero value of its field, so leaving all of them out
			/// gives the same row as default(KeyBindingInfo).
			/// </summary>
			internal KeyBindingInfo(ICommand cmd = null, Key k = Key.None, ModifierKeys mods = ModifierKeys.None)
			{
				this.command = cmd;
				this.key = k;
				this.modifiers = mods;
			}

			/// <summary>
			/// Returns true only when both rows have a real key and both the key and the modifiers
			/// match; the command is not compared. Example: cmdZoomUp (Ctrl+Add) and cmdVolumeUp
			/// (Shift+Add) share Add but differ in modifiers, so the result is false. Two Key.None
			/// rows are never reported as the same, so any number of unbound commands can sit side
			/// by side.
			/// </summary>
			internal bool IsSameBind(MainWindow.KeyBindingInfo info)
			{
				return this.key != Key.None && info.key != Key.None && this.key == info.key && this.modifiers == info.modifiers;
			}
		}

		/// <summary>
		/// Treats two index/asset pairs as equal when their LrdAssetID values are equal and ignores
		/// the int key. For example, (1, a) and (7, a) match.
		/// </summary>
		public class IndexAssetComp : EqualityComparer<KeyValuePair<int, LrdAssetID>>
		{
			/// <summary>
			/// Uses == on LrdAssetID, so the result follows whatever equality that type defines for
			/// ==.
			/// </summary>
			public override bool Equals(KeyValuePair<int, LrdAssetID> x, KeyValuePair<int, LrdAssetID> y)
			{
				return x.Value == y.Value;
			}

			/// <summary>
			/// Hashes the comparer object itself and plays no part in comparing pairs; hashed
			/// collections call the one-argument overload below.
			/// </summary>
			public override int GetHashCode()
			{
				return base.GetHashCode();
			}

			/// <summary>
			/// A constant hash stays consistent with Equals, which looks only at Value: equal pairs
			/// must hash alike, and 0 meets that for any pair. It also places every pair in one
			/// bucket, so a HashSet or Dictionary using this comparer checks each candidate entry
			/// with Equals.
			/// </summary>
			public override int GetHashCode(KeyValuePair<int, LrdAssetID> obj)
			{
				return 0;
			}
		}

		/// <summary>
		/// The scheduler fields below are static, so each instance is shared by every MainWindow.
		/// Tasks sent to different fields go through different scheduler objects. Every
		/// LimitedConcurrencyLevelTaskScheduler here is constructed with 1.
		/// </summary>
		private static RemoveReentryTaskScheduler bts3 = new RemoveReentryTaskScheduler();

		private static LimitedConcurrencyLevelTaskScheduler SystemTs = new LimitedConcurrencyLevelTaskScheduler(1);

		private static LimitedConcurrencyLevelTaskScheduler forDisposeTs = new LimitedConcurrencyLevelTaskScheduler(1);

		private static LimitedConcurrencyLevelTaskScheduler SystemTs2 = new LimitedConcurrencyLevelTaskScheduler(1);

		private static LimitedConcurrencyLevelTaskScheduler cancelShe = new LimitedConcurrencyLevelTaskScheduler(1);

		private static RemoveReentryTaskScheduler bts1 = new RemoveReentryTaskScheduler();

		private static LimitedConcurrencyLevelTaskScheduler SetNumberTS = new LimitedConcurrencyLevelTaskScheduler(1);

		private static LimitedConcurrencyLevelTaskScheduler smartTS = new LimitedConcurrencyLevelTaskScheduler(1);

		private static LimitedConcurrencyLevelTaskScheduler importCheck = new LimitedConcurrencyLevelTaskScheduler(1);

		private static RemoveReentryTaskScheduler switchItemVisibleScheduler = new RemoveReentryTaskScheduler();

		private static LimitedConcurrencyLevelTaskScheduler CheckTask = new LimitedConcurrencyLevelTaskScheduler(1);

		/// <summary>
		/// Routed commands created without names or input gestures, so keyboard access comes from
		/// the rows in KeyBindingTable. A command does nothing until a CommandBinding on the
		/// window, or on an element along its route, handles it.
		/// </summary>
		public static readonly RoutedCommand cmdDelete = new RoutedCommand();

		public static readonly RoutedCommand cmdRemoveAsset = new RoutedCommand();

		public static readonly RoutedCommand cmdRegisterFile = new RoutedCommand();

		public static readonly RoutedCommand cmdRegisterFolder = new RoutedCommand();

		public static readonly RoutedCommand CopytoFolderCommandif = new RoutedCommand();

		public static readonly RoutedCommand OpenCommandif = new RoutedCommand();

		public static readonly RoutedCommand TrashCleanif = new RoutedCommand();

		public static readonly RoutedCommand UndoCommand = new RoutedCommand();

		public static readonly RoutedCommand RedoCommand = new RoutedCommand();

		public static readonly RoutedCommand SortCommanif = new RoutedCommand();

		public static readonly RoutedCommand SortTrashCommandif = new RoutedCommand();

		public static readonly RoutedCommand SortDeletedDateif = new RoutedCommand();

		public static readonly RoutedCommand cmdSwitchSidebar = new RoutedCommand();

		public static readonly RoutedCommand cmdSwitchPreview = new RoutedCommand();

		public static readonly RoutedCommand cmdSwitchProperty = new RoutedCommand();

		public static readonly RoutedCommand AddFavoriteCommanif = new RoutedCommand();

		public static readonly RoutedCommand RemovefileFromalbumCommandif = new RoutedCommand();

		public static readonly RoutedCommand cmdSwitchNonDisplayItem = new RoutedCommand();

		/// <summary>
		/// Bound to Ctrl+R in KeyBindingTable. IsSameBind keeps this apart from Alt+R for
		/// cmdSwitchProperty because the modifiers differ.
		/// </summary>
		public static readonly RoutedCommand RoatateCommandif = new RoutedCommand();

		public static readonly RoutedCommand cmdGPXReadif = new RoutedCommand();

		public static readonly RoutedCommand cmdGPXDeleteif = new RoutedCommand();

		public static readonly RoutedCommand cmdEditShootDate = new RoutedCommand();

		public static readonly RoutedCommand cmdCreateAlbum = new RoutedCommand();

		public static readonly RoutedCommand RemoveAlbumif = new RoutedCommand();

		public static readonly RoutedCommand RestoreFromTrashboxif = new RoutedCommand();

		public static readonly RoutedCommand cmdSearch = new RoutedCommand();

		public static readonly RoutedCommand cmdSearchOffline = new RoutedCommand();

		public static readonly RoutedCommand cmdSearchImportHistory = new RoutedCommand();

		public static readonly RoutedCommand cmdRestoreOffline = new RoutedCommand();

		public static readonly RoutedCommand cmdSearchDuplicate = new RoutedCommand();

		public static readonly RoutedCommand SortDupCommandif = new RoutedCommand();

		public static readonly RoutedCommand cmdHelp = new RoutedCommand();

		public static readonly RoutedCommand cmdChangePreviewMode = new RoutedCommand();

		public static readonly RoutedCommand cmdOpenWithApplication = new RoutedCommand();

		public static readonly RoutedCommand cmdThumbnailContextMenu = new RoutedCommand();

		public static readonly RoutedCommand cmdShowSettingDialog = new RoutedCommand();

		public static readonly RoutedCommand cmdShowTimelineView = new RoutedCommand();

		public static readonly RoutedCommand cmdShowCalendarView = new RoutedCommand();

		public static readonly RoutedCommand cmdShowThumbnailView = new RoutedCommand();

		public static readonly RoutedCommand cmdShowDetailView = new RoutedCommand();

		/// <summary>
		/// In KeyBindingTable the item filters use Alt+Ctrl: 1 for all, 2 for movie, 3 for still
		/// and 4 for audio. The key order therefore differs from the order of these fields.
		/// </summary>
		public static readonly RoutedCommand cmdShowAllItem = new RoutedCommand();

		public static readonly RoutedCommand cmdShowStillItem = new RoutedCommand();

		public static readonly RoutedCommand cmdShowMovieItem = new RoutedCommand();

		public static readonly RoutedCommand cmdShowAudioItem = new RoutedCommand();

		public static readonly RoutedCommand cmdZoomUp = new RoutedCommand();

		public static readonly RoutedCommand cmdZoomDown = new RoutedCommand();

		public static readonly RoutedCommand cmdPlayPause = new RoutedCommand();

		public static readonly RoutedCommand cmdNextFrame = new RoutedCommand();

		public static readonly RoutedCommand cmdPrevFrame = new RoutedCommand();

		public static readonly RoutedCommand cmdNext10Frame = new RoutedCommand();

		public static readonly RoutedCommand cmdPrev10Frame = new RoutedCommand();

		public static readonly RoutedCommand cmdMute = new RoutedCommand();

		public static readonly RoutedCommand cmdVolumeUp = new RoutedCommand();

		public static readonly RoutedCommand cmdVolumeDown = new RoutedCommand();

		public static readonly RoutedCommand cmdResetPlayPosition = new RoutedCommand();

		public static readonly RoutedCommand cmdShowAudioPanel = new RoutedCommand();

		public static readonly RoutedCommand cmdChangeColorSpace = new RoutedCommand();

		public static readonly RoutedCommand cmdChangeSlateClamshell = new RoutedCommand();

		public static readonly RoutedCommand AddFavoriteFolderif = new RoutedCommand();

		public static readonly RoutedCommand FolderRegisterif = new RoutedCommand();

		public static readonly RoutedCommand CopyAndRegisterif = new RoutedCommand();

		public static readonly RoutedCommand CopyAndRegister2if = new RoutedCommand();

		public static readonly RoutedCommand CreateCatalogif = new RoutedCommand();

		public static readonly RoutedCommand OpenCommand2if = new RoutedCommand();

		public static readonly RoutedCommand AddFavoriteif = new RoutedCommand();

		public static readonly RoutedCommand CopyAndRegisterAndAddFavorteif = new RoutedCommand();

		public static readonly RoutedCommand CopyAndRegisterAndCreateCatalogif = new RoutedCommand();

		public static readonly RoutedCommand cmdRegisterCancel = new RoutedCommand();

		public static readonly RoutedCommand Ejectif = new RoutedCommand();

		/// <summary>
		/// Ctrl+G here and Alt+G for the settings dialog share a key but not modifiers, as do
		/// Ctrl+B for zebra and Alt+B for the sidebar, so none of these pairs counts as the same
		/// bind.
		/// </summary>
		public static readonly RoutedCommand cmdOSDDisplay = new RoutedCommand();

		public static readonly RoutedCommand cmdZebraDisplay = new RoutedCommand();

		public static readonly RoutedCommand cmdSnapShot = new RoutedCommand();

		/// <summary>
		/// Bound to Ctrl+Shift+9, while channels 1 to 8 below use Ctrl+Shift+1 to Ctrl+Shift+8 in
		/// the same order.
		/// </summary>
		public static readonly RoutedCommand cmdAudioMonitorAll = new RoutedCommand();

		public static readonly RoutedCommand cmdAudioMonitor1ch = new RoutedCommand();

		public static readonly RoutedCommand cmdAudioMonitor2ch = new RoutedCommand();

		public static readonly RoutedCommand cmdAudioMonitor3ch = new RoutedCommand();

		public static readonly RoutedCommand cmdAudioMonitor4ch = new RoutedCommand();

		public static readonly RoutedCommand cmdAudioMonitor5ch = new RoutedCommand();

		public static readonly RoutedCommand cmdAudioMonitor6ch = new RoutedCommand();

		public static readonly RoutedCommand cmdAudioMonitor7ch = new RoutedCommand();

		public static readonly RoutedCommand cmdAudioMonitor8ch = new RoutedCommand();

		public static readonly RoutedCommand cmdSequecne = new RoutedCommand();

		/// <summary>
		/// Asynchronous command built from three delegates. The first two wait on .Result, so they
		/// return only after IsSelectionChangedFromUpload or CanStartUpload has finished, and the
		/// calling thread waits in the meantime. The CancellationToken given to the second delegate
		/// is forwarded unchanged to CanStartUpload. The third ignores its argument and calls
		/// UploadCurrentSelection. Because this field is declared above KeyBindingTable, it already
		/// exists when the table stores it for Ctrl+U.
		/// </summary>
		public static readonly LrdCommnadAsync UpLoadCommandif = new LrdCommnadAsync(delegate(object arg0)
		{
			return MainWindow.IsSelectionChangedFromUpload().Result;
		}, (object arg01, CancellationToken arg02) => MainWindow.CanStartUpload(arg02).Result, delegate(object arg1)
		{
			MainWindow.UploadCurrentSelection();
		});

		/// <summary>
		/// Default key map, with one row per command or per extra shortcut; rows with Key.None list
		/// a command without a key. cmdSwitchProperty appears on Alt+R and Alt+Return, cmdSearch on
		/// Ctrl+F and F3, and cmdPlayPause on Space and the media play/pause key. Return alone
		/// changes the preview mode, Ctrl+Return opens with an application and Alt+Return switches
		/// the property panel. The field is not readonly, so writing an element changes the map for
		/// every window. TrashCleanif, RemoveAlbumif and Ejectif have no row.
		/// </summary>
		public static MainWindow.KeyBindingInfo[] KeyBindingTable = new MainWindow.KeyBindingInfo[]
		{
			new MainWindow.KeyBindingInfo(MainWindow.cmdDelete, Key.Delete, ModifierKeys.None),
			new MainWindow.KeyBindingInfo(MainWindow.cmdRemoveAsset, Key.None, ModifierKeys.None),
			new MainWindow.KeyBindingInfo(MainWindow.cmdRegisterFile, Key.O, ModifierKeys.Control),
			new MainWindow.KeyBindingInfo(MainWindow.cmdRegisterFolder, Key.O, ModifierKeys.Control | ModifierKeys.Shift),
			new MainWindow.KeyBindingInfo(MainWindow.UpLoadCommandif, Key.U, ModifierKeys.Control),
			new MainWindow.KeyBindingInfo(MainWindow.CopytoFolderCommandif, Key.None, ModifierKeys.None),
			new MainWindow.KeyBindingInfo(MainWindow.OpenCommandif, Key.E, ModifierKeys.Control),
			new MainWindow.KeyBindingInfo(MainWindow.UndoCommand, Key.None, ModifierKeys.None),
			new MainWindow.KeyBindingInfo(MainWindow.RedoCommand, Key.None, ModifierKeys.None),
			new MainWindow.KeyBindingInfo(ApplicationCommands.Close, Key.F4, ModifierKeys.Alt),
			new MainWindow.KeyBindingInfo(MainWindow.SortCommanif, Key.None, ModifierKeys.None),
			new MainWindow.KeyBindingInfo(MainWindow.SortTrashCommandif, Key.None, ModifierKeys.None),
			new MainWindow.KeyBindingInfo(MainWindow.SortDeletedDateif, Key.None, ModifierKeys.None),
			new MainWindow.KeyBindingInfo(MainWindow.SortDupCommandif, Key.None, ModifierKeys.None),
			new MainWindow.KeyBindingInfo(MainWindow.cmdSwitchSidebar, Key.B, ModifierKeys.Alt),
			new MainWindow.KeyBindingInfo(MainWindow.cmdSwitchPreview, Key.P, ModifierKeys.Alt),
			new MainWindow.KeyBindingInfo(MainWindow.cmdSwitchProperty, Key.R, ModifierKeys.Alt),
			new MainWindow.KeyBindingInfo(MainWindow.cmdSwitchProperty, Key.Return, ModifierKeys.Alt),
			new MainWindow.KeyBindingInfo(MainWindow.AddFavoriteCommanif, Key.S, ModifierKeys.Control),
			new MainWindow.KeyBindingInfo(MainWindow.RemovefileFromalbumCommandif, Key.None, ModifierKeys.None),
			new MainWindow.KeyBindingInfo(MainWindow.cmdSwitchNonDisplayItem, Key.H, ModifierKeys.Control),
			new MainWindow.KeyBindingInfo(MainWindow.RoatateCommandif, Key.R, ModifierKeys.Control),
			new MainWindow.KeyBindingInfo(MainWindow.cmdGPXReadif, Key.None, ModifierKeys.None),
			new MainWindow.KeyBindingInfo(MainWindow.cmdGPXDeleteif, Key.None, ModifierKeys.None),
			new MainWindow.KeyBindingInfo(MainWindow.cmdEditShootDate, Key.None, ModifierKeys.None),
			new MainWindow.KeyBindingInfo(MainWindow.cmdCreateAlbum, Key.N, ModifierKeys.Control),
			new MainWindow.KeyBindingInfo(MainWindow.RestoreFromTrashboxif, Key.None, ModifierKeys.None),
			new MainWindow.KeyBindingInfo(MainWindow.cmdSearch, Key.F, ModifierKeys.Control),
			new MainWindow.KeyBindingInfo(MainWindow.cmdSearch, Key.F3, ModifierKeys.None),
			new MainWindow.KeyBindingInfo(MainWindow.cmdSearchOffline, Key.F, ModifierKeys.Control | ModifierKeys.Shift),
			new MainWindow.KeyBindingInfo(MainWindow.cmdSearchImportHistory, Key.F, ModifierKeys.Alt | ModifierKeys.Control),
			new MainWindow.KeyBindingInfo(MainWindow.cmdRestoreOffline, Key.None, ModifierKeys.None),
			new MainWindow.KeyBindingInfo(MainWindow.cmdSearchDuplicate, Key.None, ModifierKeys.None),
			new MainWindow.KeyBindingInfo(MainWindow.cmdHelp, Key.F1, ModifierKeys.None),
			new MainWindow.KeyBindingInfo(MainWindow.cmdChangePreviewMode, Key.Return, ModifierKeys.None),
			new MainWindow.KeyBindingInfo(MainWindow.cmdOpenWithApplication, Key.Return, ModifierKeys.Control),
			new MainWindow.KeyBindingInfo(MainWindow.cmdThumbnailContextMenu, Key.I, ModifierKeys.Alt),
			new MainWindow.KeyBindingInfo(MainWindow.cmdShowSettingDialog, Key.G, ModifierKeys.Alt),
			new MainWindow.KeyBindingInfo(MainWindow.cmdShowTimelineView, Key.D1, ModifierKeys.Alt),
			new MainWindow.KeyBindingInfo(MainWindow.cmdShowCalendarView, Key.D2, ModifierKeys.Alt),
			new MainWindow.KeyBindingInfo(MainWindow.cmdShowThumbnailView, Key.D3, ModifierKeys.Alt),
			new MainWindow.KeyBindingInfo(MainWindow.cmdShowDetailView, Key.D4, ModifierKeys.Alt),
			new MainWindow.KeyBindingInfo(MainWindow.cmdShowAllItem, Key.D1, ModifierKeys.Alt | ModifierKeys.Control),
			new MainWindow.KeyBindingInfo(MainWindow.cmdShowStillItem, Key.D3, ModifierKeys.Alt | ModifierKeys.Control),
			new MainWindow.KeyBindingInfo(MainWindow.cmdShowMovieItem, Key.D2, ModifierKeys.Alt | ModifierKeys.Control),
			new MainWindow.KeyBindingInfo(MainWindow.cmdShowAudioItem, Key.D4, ModifierKeys.Alt | ModifierKeys.Control),
			new MainWindow.KeyBindingInfo(MainWindow.cmdZoomUp, Key.Add, ModifierKeys.Control),
			new MainWindow.KeyBindingInfo(MainWindow.cmdZoomDown, Key.Subtract, ModifierKeys.Control),
			new MainWindow.KeyBindingInfo(MainWindow.cmdPlayPause, Key.Space, ModifierKeys.None),
			new MainWindow.KeyBindingInfo(MainWindow.cmdPlayPause, Key.MediaPlayPause, ModifierKeys.None),
			new MainWindow.KeyBindingInfo(MainWindow.cmdNextFrame, Key.Right, ModifierKeys.Control),
			new MainWindow.KeyBindingInfo(MainWindow.cmdPrevFrame, Key.Left, ModifierKeys.Control),
			new MainWindow.KeyBindingInfo(MainWindow.cmdNext10Frame, Key.Right, ModifierKeys.Control | ModifierKeys.Shift),
			new MainWindow.KeyBindingInfo(MainWindow.cmdPrev10Frame, Key.Left, ModifierKeys.Control | ModifierKeys.Shift),
			new MainWindow.KeyBindingInfo(MainWindow.cmdMute, Key.M, ModifierKeys.Control),
			new MainWindow.KeyBindingInfo(MainWindow.cmdVolumeUp, Key.Add, ModifierKeys.Shift),
			new MainWindow.KeyBindingInfo(MainWindow.cmdVolumeDown, Key.Subtract, ModifierKeys.Shift),
			new MainWindow.KeyBindingInfo(MainWindow.cmdResetPlayPosition, Key.Home, ModifierKeys.Shift),
			new MainWindow.KeyBindingInfo(MainWindow.cmdShowAudioPanel, Key.None, ModifierKeys.None),
			new MainWindow.KeyBindingInfo(MainWindow.cmdChangeColorSpace, Key.None, ModifierKeys.None),
			new MainWindow.KeyBindingInfo(MainWindow.cmdChangeSlateClamshell, Key.None, ModifierKeys.None),
			new MainWindow.KeyBindingInfo(MainWindow.AddFavoriteFolderif, Key.None, ModifierKeys.None),
			new MainWindow.KeyBindingInfo(MainWindow.FolderRegisterif, Key.None, ModifierKeys.None),
			new MainWindow.KeyBindingInfo(MainWindow.CopyAndRegisterif, Key.None, ModifierKeys.None),
			new MainWindow.KeyBindingInfo(MainWindow.CopyAndRegister2if, Key.None, ModifierKeys.None),
			new MainWindow.KeyBindingInfo(MainWindow.CreateCatalogif, Key.None, ModifierKeys.None),
			new MainWindow.KeyBindingInfo(MainWindow.OpenCommand2if, Key.None, ModifierKeys.None),
			new MainWindow.KeyBindingInfo(MainWindow.cmdRegisterCancel, Key.None, ModifierKeys.None),
			new MainWindow.KeyBindingInfo(MainWindow.AddFavoriteif, Key.None, ModifierKeys.None),
			new MainWindow.KeyBindingInfo(MainWindow.CopyAndRegisterAndAddFavorteif, Key.None, ModifierKeys.None),
			new MainWindow.KeyBindingInfo(MainWindow.CopyAndRegisterAndCreateCatalogif, Key.None, ModifierKeys.None),
			new MainWindow.KeyBindingInfo(MainWindow.cmdOSDDisplay, Key.G, ModifierKeys.Control),
			new MainWindow.KeyBindingInfo(MainWindow.cmdZebraDisplay, Key.B, ModifierKeys.Control),
			new MainWindow.KeyBindingInfo(MainWindow.cmdSnapShot, Key.T, ModifierKeys.Control),
			new MainWindow.KeyBindingInfo(MainWindow.cmdAudioMonitorAll, Key.D9, ModifierKeys.Control | ModifierKeys.Shift),
			new MainWindow.KeyBindingInfo(MainWindow.cmdAudioMonitor1ch, Key.D1, ModifierKeys.Control | ModifierKeys.Shift),
			new MainWindow.KeyBindingInfo(MainWindow.cmdAudioMonitor2ch, Key.D2, ModifierKeys.Control | ModifierKeys.Shift),
			new MainWindow.KeyBindingInfo(MainWindow.cmdAudioMonitor3ch, Key.D3, ModifierKeys.Control | ModifierKeys.Shift),
			new MainWindow.KeyBindingInfo(MainWindow.cmdAudioMonitor4ch, Key.D4, ModifierKeys.Control | ModifierKeys.Shift),
			new MainWindow.KeyBindingInfo(MainWindow.cmdAudioMonitor5ch, Key.D5, ModifierKeys.Control | ModifierKeys.Shift),
			new MainWindow.KeyBindingInfo(MainWindow.cmdAudioMonitor6ch, Key.D6, ModifierKeys.Control | ModifierKeys.Shift),
			new MainWindow.KeyBindingInfo(MainWindow.cmdAudioMonitor7ch, Key.D7, ModifierKeys.Control | ModifierKeys.Shift),
			new MainWindow.KeyBindingInfo(MainWindow.cmdAudioMonitor8ch, Key.D8, ModifierKeys.Control | ModifierKeys.Shift),
			new MainWindow.KeyBindingInfo(MainWindow.cmdSequecne, Key.None, ModifierKeys.None)
		};

		/// <summary>
		/// Static list shared by every MainWindow. It starts empty, and List&lt;T&gt; does no
		/// locking of its own.
		/// </summary>
		private static List<ulong> UploadList = new List<ulong>();

		/// <summary>
		/// Starts at zero and is shared by every MainWindow instance, as is the counter below.
		/// </summary>
		private static int _SnapShotCount = 0;

		private static int _RegisterEndProcCount = 0;

		private static LimitedConcurrencyLevelTaskScheduler PreviewTS = new LimitedConcurrencyLevelTaskScheduler(1);

		/// <summary>
		/// Public and static, so any code can read or replace this single shared
		/// PerformancePageState.
		/// </summary>
		public static PerformancePageState state = new PerformancePageState();

		private static LimitedConcurrencyLevelTaskScheduler lctimp = new LimitedConcurrencyLevelTaskScheduler(1);

		private static LimitedConcurrencyLevelTaskScheduler operationTS = new LimitedConcurrencyLevelTaskScheduler(1);

		private static LimitedConcurrencyLevelTaskScheduler operationCopyTS = new LimitedConcurrencyLevelTaskScheduler(1);

		private static LimitedConcurrencyLevelTaskScheduler operationUploadTS = new LimitedConcurrencyLevelTaskScheduler(1);

		private static LimitedConcurrencyLevelTaskScheduler operationrefreshTS = new LimitedConcurrencyLevelTaskScheduler(1);

		private static LimitedConcurrencyLevelTaskScheduler PlayTS = new LimitedConcurrencyLevelTaskScheduler(1);

		private static LimitedConcurrencyLevelTaskScheduler BulkTS = new LimitedConcurrencyLevelTaskScheduler(1);

		/// <summary>
		/// Registered under the name "RoationPreview" with type double and MainWindow as owner. No
		/// metadata is supplied, so its default value is 0.0. XAML and bindings must refer to it by
		/// that exact spelling.
		/// </summary>
		public static readonly DependencyProperty RoationPreviewProperty = DependencyProperty.Register("RoationPreview", typeof(double), typeof(MainWindow));
	}
}
