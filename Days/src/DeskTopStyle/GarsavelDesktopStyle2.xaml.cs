/*
 * Handles events from a resource dictionary and passes page changes, item context requests and
 * cancel requests to the application's main window as a MainWindow. A flag is set on touch-down
 * and cleared on left mouse-up or mouse move. The context handler passes that flag along, so the
 * window can tell whether the gesture began by touch, and then clears it.
 */
using Days.ClientApplication;
using Days.LrdImageItem;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace Days.DeskTopStyle {
	public partial class GarsavelDesktopStyle2:ResourceDictionary {
		bool bTouchDownEvent = false;
		public GarsavelDesktopStyle2() {
			InitializeComponent();
		}

		private void OnNextPage( object sender, RoutedEventArgs e ) {
			MainWindow window = Application.Current.MainWindow as MainWindow;
			window.GotoNextPage();
		}

		private void OnPrePage( object sender, RoutedEventArgs e ) {
			MainWindow window = Application.Current.MainWindow as MainWindow;
			window.GotoPrevPage();
		}

		private void OpenOperationPopup2( object sender, InputEventArgs e ) {
			if( Application.Current != null ) {
				MainWindow window = Application.Current.MainWindow as MainWindow;
				if( window != null ) {
					ListBoxItem listBoxItem = sender as ListBoxItem;
					// Senders that are not ListBoxItems are ignored. An item whose content is not
					// an ImageFile is still passed on, with a null image.
					if( listBoxItem == null ) return;

					ImageFile imageFile = listBoxItem.Content as ImageFile;

					window.SpecifiedContextEvent( sender, imageFile, bTouchDownEvent );

					// Clearing the flag here means a touch-down affects only the next context
					// request.
					bTouchDownEvent = false;
				}
			}
		}

		private void PhotoListItem_TouchDown( object sender, TouchEventArgs e ) {
			bTouchDownEvent = true;
		}

		private void PhotoListItem_MouserLeftButtonUp( object sender, MouseEventArgs e ) {
			bTouchDownEvent = false;
		}

		private void PhotoListItem_MouseMove( object sender, RoutedEventArgs e ) {
			bTouchDownEvent = false;
		}

		private void OnSelectedPhotoListItem( object sender, RoutedEventArgs e ) {
			ListBoxItem listBoxItem = e.Source as ListBoxItem;

			if( listBoxItem != null ) {
				ImageFile imageFile = listBoxItem.Content as ImageFile;

				if( imageFile != null && imageFile.mediaType == MediaType.eDocumentType ) {
					// Document items are deselected at once, so they never stay selected in the
					// list.
					listBoxItem.IsSelected = false;
				}
			}

			// This runs even when the source is not a ListBoxItem, so any selection event hides
			// the window's menu.
			if( Application.Current != null ) {
				MainWindow window = Application.Current.MainWindow as MainWindow;
				if( window != null ) {
					ContextMenu contextMenu = window.GetMenu();
					if( contextMenu != null ) {
						contextMenu.Opacity = 0;
					}
				}
			}
		}

		private void RegisterCancel( object sender, RoutedEventArgs e ) {
			if( Application.Current == null ) return;

			MainWindow window = Application.Current.MainWindow as MainWindow;
			if( window != null ) {
				window.RegisterCancel( sender, e );
			}
		}
	}
}
