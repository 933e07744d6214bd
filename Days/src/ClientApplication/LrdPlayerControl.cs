/*
 * A WPF user control that drives a media player through transport buttons, a scrub bar, a volume
 * slider, a video-quality combo box and a row of audio-channel radio buttons. SetPlayer attaches
 * the player and its event listener, and OnOpened snapshots the player's state and posts the UI
 * set-up to the dispatcher. Channel buttons all share one routed command that is bound in
 * UserControl_Loaded, and their visibility follows both the channel count and the available width.
 * The _bIgnoreSeek flag keeps programmatic scrub-bar moves from seeking. CustomSlider keeps mouse
 * capture during a left-button drag.
 */
using Days.LrdConstant;
using Days.LrdGlobalDataName;
using Days.Properties;
using Days.Tools;
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Interop;
using System.Windows.Media;
using System.Xaml;

namespace Days.ClientApplication
{
    public partial class LrdPlayerControl : UserControl, IDisposable
    {
        /// <summary>
        /// One routed command shared by every channel button; its handler is only bound in
        /// UserControl_Loaded, so before Loaded this control has no binding for it.
        /// </summary>
        static readonly RoutedCommand cmdSelectAudioChannel = new RoutedCommand();
        /// <summary>
        /// Count of numbered channel buttons; with the extra "All" button the constructor creates
        /// 33.
        /// </summary>
        const int MAX_AUDIO_CHANNEL = 32;

        /// <summary>
        /// Player values read on the calling thread, so the dispatched UI update in OnOpened needs
        /// no further player calls.
        /// </summary>
        internal struct PlayerInitInfo
        {
            internal int current;
            internal int duration;
            internal float volume;
            internal int nChannelCount;
            internal int nSelectChannel;
            internal LrdMediaPlayerVideoQuality videoQuality;

            internal PlayerInitInfo(int cur, int dur, float vol, int chCount, int chSelect, LrdMediaPlayerVideoQuality quality)
            {
                current = cur;
                duration = dur;
                volume = vol;
                nChannelCount = chCount;
                nSelectChannel = chSelect;
                videoQuality = quality;
            }
        }

        LrdGlobalData GD = LrdGlobalData.GetInstance();

        /// <summary>
        /// Cached desired size per channel button, used by UpdateAudioChannelLayout to test whether
        /// a button fits.
        /// </summary>
        private Dictionary<RadioButton, Size> _dicButtonSize = new Dictionary<RadioButton, Size>();

        public LrdPlayerControl()
        {
            try
            {
                InitializeComponent();
                m_pListenner = new LrdPlayerControlEventListener(this);

                //Add RadioButton-based Audio Controls
                AudioChannelGrid.Children.Clear();
                // Index -1 makes the "All" button, and 0 to 31 make the buttons "1" to "32"; for
                // example, i = 0 gives content "1", name "btnChannel_1" and tooltip "1ch". The
                // index is kept as an int CommandParameter, which the status and layout methods
                // later cast back.
                for (int i = -1; i < MAX_AUDIO_CHANNEL; i++)
                {
                    var btn = new RadioButton();
                    string content, tooltip;
                    GetChannelString(i, out content, out tooltip);
                    var contentTextBlock = new TextBlock();
                    contentTextBlock.Text = content;
                    contentTextBlock.Margin = new Thickness(7, 0, 7, 0);
                    btn.Content = contentTextBlock;
                    btn.Name = "btnChannel_" + content;
                    btn.ToolTip = tooltip;
                    btn.Style = (Style)TryFindResource("radioAudioChannelStyle");
                    btn.Command = cmdSelectAudioChannel;
                    btn.CommandParameter = i;
                    AudioChannelGrid.Children.Add(btn);
                }

                //AudioMonitorPanel状態を復元
                var conf = (ViewPageDlg)GD[LrdGlobalConst.ViewPage];
                // Restores the audio monitor panel toggle from the global view settings when those
                // settings exist.
                if (conf != null)
                {
                    ShowAudioPanel(conf.bShowAudioMonitorPanel);
                }
            }
            catch (XamlObjectWriterException)
            {
                //nop
            }
        }

        /// <summary>
        /// Reads the channel from the command parameter, either as an int set by the constructor or
        /// as a parsed string, and ignores any other type. It then applies the channel only when it
        /// is below the player's channel count, and returns activation to the owner window.
        /// </summary>
        void OnSelectAudioChannel(object sender, RoutedEventArgs e)
        {
            if (m_Player == null) { return; }
            var executedArgs = e as ExecutedRoutedEventArgs;
            if (executedArgs == null) { return; }
            int nChannel = -1;
            if (executedArgs.Parameter is int)
            {
                nChannel = (int)executedArgs.Parameter;
            }
            else if (executedArgs.Parameter is string)
            {
                nChannel = int.Parse((string)executedArgs.Parameter);
            }
            else
            {
                return;
            }
            int nChCount = m_Player.GetAudioChannels();
            // With 2 channels, parameters -1, 0 and 1 are applied and 5 is ignored; -1 ("All")
            // passes whenever the count is not negative.
            if (nChannel < nChCount) { m_Player.SetAudioMonitoringCh(nChannel); }
            if (mainw != null)
            {
                mainw.Activate();
            }
        }

        /// <summary>
        /// A negative index yields "All" with a resource tooltip; otherwise the label is 1-based,
        /// so index 3 gives "4" and "4ch".
        /// </summary>
        void GetChannelString(int nCh, out string content, out string tooltip)
        {
            content = string.Empty;
            tooltip = string.Empty;
            if (nCh < 0)
            {
                content = "All";
                tooltip = Properties.Resources.RES_v06_strAllChannel;
                return;
            }
            content = (nCh +1).ToString();
            tooltip = content + "ch";
        }

        /// <summary>
        /// A selection at or beyond the channel count falls back to -1, so "All" is checked; for
        /// example, count 2 and select 3 gives current -1. Buttons with an index of count or higher
        /// are disabled, but UpdateAudioChannelLayout runs afterwards and resets IsEnabled and
        /// Visibility.
        /// </summary>
        public void SetAudioChannelControlsStatus(int nChannelCount, int nSelectChannel)
        {
            var count = nChannelCount;
            var current = nSelectChannel;
            if (current >= count)
            {
                current = -1;
            }
            foreach (RadioButton btn in AudioChannelGrid.Children)
            {
                if (btn == null) { continue; }
                // The cast relies on every child being a RadioButton with an int parameter, as the
                // constructor builds them.
                int nCh = (int)btn.CommandParameter;
                bool available = (nCh < count);
                btn.IsChecked = (nCh == current);
                btn.IsEnabled = available;
            }
            UpdateAudioChannelLayout();
        }

        /// <summary>
        /// Queries the player on the calling thread and posts only the UI update to the dispatcher,
        /// so it can be called from a thread other than the UI thread.
        /// </summary>
        public void OnUpdateAudioChannelControlsStatus()
        {
            if (m_Player == null) { return; }
            int nChannelCount = m_Player.GetAudioChannels();
            int nSelectChannel = m_Player.GetAudioMonitoringCh();
            Dispatcher.BeginInvoke(new Action<int, int>((arg1, arg2) => { SetAudioChannelControlsStatus(arg1, arg2); }), nChannelCount, nSelectChannel);
        }

        /// <summary>
        /// Captures each button's DesiredSize once it has a non-zero width, and refills the cache
        /// while it holds fewer entries than there are buttons. It collapses a button when its
        /// right edge falls past the outer grid or its channel is not below the player's count.
        /// Buttons with no cached size are left untouched.
        /// </summary>
        private void UpdateAudioChannelLayout()
        {
            if (m_Player == null) { return; }

            if (_dicButtonSize.Count != AudioChannelGrid.Children.Count)
            {
                foreach (RadioButton rbtn in AudioChannelGrid.Children)
                {
                    if (rbtn == null) { continue; }
                    if (rbtn.DesiredSize.Width > 0)
                    {
                        _dicButtonSize[rbtn] = rbtn.DesiredSize;
                    }
                }
            }

            int nChannelCount = m_Player.GetAudioChannels();
            foreach (RadioButton rbtn in AudioChannelGrid.Children)
            {
                if (rbtn == null) { break; }
                if (!_dicButtonSize.ContainsKey(rbtn))
                {
                    continue;
                }
                var size = _dicButtonSize[rbtn];
                // Maps the button's bottom-right corner into grid coordinates; for example, a
                // button at X 300 that is 30 wide reaches 330, which is collapsed when the outer
                // grid is 320 wide.
                var point = rbtn.TranslatePoint(new Point(size.Width, size.Height), AudioChannelGrid);
                var exceeds = (point.X > AudioChannelOuterGrid.ActualWidth);
                var belowch = (int)rbtn.CommandParameter < nChannelCount;
                rbtn.Visibility = ((exceeds || !belowch) ? Visibility.Collapsed : Visibility.Visible);
                // Enables all cached buttons only when the player has at least 2 channels,
                // overriding the per-button enable set in SetAudioChannelControlsStatus.
                rbtn.IsEnabled = ((nChannelCount >= 2) ? true : false);
            }
        }

        private void AudioChannelGrid_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            // Only width affects whether buttons fit, so height changes are ignored.
            if (e.WidthChanged)
            {
                UpdateAudioChannelLayout();
            }
        }

        private void UserControl_Loaded(object sender, RoutedEventArgs e)
        {
            // Takes the owner of the hosting window as mainw, the window the handlers reactivate.
            var win = VirtualTreeTools.FindVisualParent<Window>(this);
            if (win != null)
            {
                mainw = win.Owner;
            }
            if (mainw != null)
            {
                // Copies the owner's input and command bindings so its shortcuts still resolve
                // while focus is inside this control.
                InputBindings.AddRange(mainw.InputBindings);
                CommandBindings.AddRange(mainw.CommandBindings);
            }

            //Add Command Bindings
            CommandBindings.Add(new CommandBinding(cmdSelectAudioChannel, OnSelectAudioChannel, null));

            UpdateVolumeState();

            // Subscribed here and removed in UserControl_Unloaded, so seeking only reacts while
            // the control is loaded.
            ScrubBar.ValueChanged += new RoutedPropertyChangedEventHandler<double>(SeekSlider_ValueChanged);
        }

        private void UserControl_Unloaded(object sender, RoutedEventArgs e)
        {
            // Removing a new delegate instance works because delegate equality compares target and
            // method.
            ScrubBar.ValueChanged -= new RoutedPropertyChangedEventHandler<double>(SeekSlider_ValueChanged);
            mainw = null;
            // After Unloaded the listener is released, so a reloaded control no longer forwards
            // player notifications.
            Dispose();
        }

        /***샘네일 右クリックメニューの表示および非表示***/
        internal void VisibleUnVisibleMenu(bool bVisible)
        {
            if (!bVisible)
            {
                ThumbnailMenuGrid.Visibility = Visibility.Collapsed;
            }
            else
            {
                ThumbnailMenuGrid.Visibility = Visibility.Visible;
            }
        }
        /***プレイヤー停止・Openコマンド実行時、ボタンを初期化***/
        internal void ResetPlayer()
        {
            // Transport controls stay disabled until OnOpened enables them again.
            EnableControls(false);
        }

        /*** コントロールを（非）アクティブにする ***/
        internal void EnableControls(bool bEnable)
        {
            PlayButton.IsEnabled = bEnable;
            PauseButton.IsEnabled = bEnable;
            NextButton.IsEnabled = bEnable;
            BackButton.IsEnabled = bEnable;
            ScrubBar.IsEnabled = bEnable;
        }

        /*** リスナーを追加、プレイヤーポインタを登録 ***/
        internal void SetPlayer(ILrdMediaPlayer player, LrdPlayerControlEventListener._playerNotify notify)
        {
            // Removing before adding keeps the same notify delegate from being attached twice when
            // SetPlayer is called again.
            if (m_pListenner != null)
            {
                m_pListenner.NotifyPlayer -= notify;
                m_pListenner.NotifyPlayer += notify;
            }
            // A non-null player gets the listener registered; passing null unregisters it from the
            // current player before that player is cleared.
            if (player != null)
            {
                player.RegisterEventListener(m_pListenner);
            }
            else if (m_Player != null)
            {
                m_Player.UnregisterEventListener(m_pListenner);
            }
            m_Player = player;
        }

        public void UpdateVolumeState()
        {
            if (m_Player == null) { return; }
            // Picks the mute or normal icon by the player's mute state; a missing resource leaves
            // the current image in place.
            var imgSrc = (ImageSource)TryFindResource(m_Player.IsAudioMute() ? "VolumeMuteImage" : "VolumeImage");
            if (imgSrc != null)
            {
                VolumeImg.Source = imgSrc;
            }
        }

        /*** プレイヤーが初期化された時 ***/
        public void OnOpened()
        {
            if (m_Player == null) { return; }

            // Values are read here, not inside the lambda, so the posted work uses one consistent
            // snapshot.
            var initinfo = new PlayerInitInfo(
                m_Player.GetCurrentFrame(),
                m_Player.GetDuration(),
                m_Player.GetAudioVolume(),
                m_Player.GetAudioChannels(),
                m_Player.GetAudioMonitoringCh(),
                m_Player.GetVideoQuality());

            //Copyプレイヤー関連Controlの初期化
            this.Dispatcher.BeginInvoke(new Action<PlayerInitInfo>((PlayerInitInfo arg) =>
            {
                // Checked again because the player can be cleared between posting and running.
                if (m_Player == null) { return; }
                EnableControls(true);

                //Volume
                VolumeSlider.Minimum = 0;
                // Volume is a 0 to 1 fraction with 0.01 steps, matching the float passed to
                // SetAudioVolume.
                VolumeSlider.Maximum = 1;
                VolumeSlider.SmallChange = 0.01;
                VolumeSlider.Value = arg.volume;

                //Seekバー
                _bIgnoreSeek = true;
                // The ignore flag set just before this keeps the limit and value changes below
                // from firing a Seek.
                ScrubBar.Minimum = 0;
                ScrubBar.SelectionStart = 0;
                int duration = arg.duration;
                // A duration of int.MinValue or not above zero is treated as unknown and gives the
                // bar a range of 0.
                if (duration != int.MinValue && duration > 0)
                {
                    ScrubBar.Maximum = duration;
                    ScrubBar.SelectionEnd = duration;
                    ScrubBar.Value = arg.current;
                }
                else
                {
                    ScrubBar.Maximum = 0;
                }
                _bIgnoreSeek = false;

                //Video Quality
                InitVideoQuality(arg.videoQuality);

                //Audio Channels
                SetAudioChannelControlsStatus(arg.nChannelCount, arg.nSelectChannel);

            }), initinfo);
        }

        #region Video Quality コンボボックス
        /// <summary>
        /// Empty Items marks the first call, which hooks SelectionChanged; later calls clear the
        /// old items first. Selecting the matching item raises SelectionChanged, so the player
        /// receives its current quality again. m_Player must be non-null, as OnOpened ensures.
        /// </summary>
        void InitVideoQuality(LrdMediaPlayerVideoQuality quality)
        {
            var qualities = new[] {
                new Tuple<LrdMediaPlayerVideoQuality, string>(LrdMediaPlayerVideoQuality.Full, "Full"),
                new Tuple<LrdMediaPlayerVideoQuality, string>(LrdMediaPlayerVideoQuality.EightBit, "8bit"),
                new Tuple<LrdMediaPlayerVideoQuality, string>(LrdMediaPlayerVideoQuality.OneSecondScale, "1/2"),
                new Tuple<LrdMediaPlayerVideoQuality, string>(LrdMediaPlayerVideoQuality.OneFourthScale, "1/4"),
                new Tuple<LrdMediaPlayerVideoQuality, string>(LrdMediaPlayerVideoQuality.OneEighthScale, "1/8"),
                new Tuple<LrdMediaPlayerVideoQuality, string>(LrdMediaPlayerVideoQuality.SixteenthScale, "1/16"),
            };
            var cbx = this.comboVideoQuality;

            if (cbx.Items.IsEmpty)
            {
                //初めて呼ばれた時にイベントハンドラをセットする
                cbx.SelectionChanged += comboVideoQuality_SelectionChanged;
            }
            else
            {
                //２回目以降の呼び出し時処理
                foreach (var item in cbx.Items)
                {
                    var lbitem = cbx.ItemContainerGenerator.ContainerFromItem(item) as ListBoxItem;
                    if (lbitem != null)
                    {
                        lbitem.HorizontalAlignment = HorizontalAlignment.Left;
                        lbitem.HorizontalContentAlignment = HorizontalAlignment.Left;
                        lbitem.VerticalAlignment = VerticalAlignment.Center;
                        lbitem.VerticalContentAlignment = VerticalAlignment.Center;
                    }
                }
                cbx.Items.Clear();
            }
            var nBitCnt = m_Player.GetQuantizationBit();
            foreach (var item in qualities)
            {
                // The "8bit" option is only offered when the source has 10 or more quantization
                // bits; 8 bits hides it and 10 shows it.
                if (item.Item1 == LrdMediaPlayerVideoQuality.EightBit && nBitCnt < 10) { continue; }
                var cbxItem = new LrdComboBoxItem(item.Item1, item.Item2);
                comboVideoQuality.Items.Add(cbxItem);
                if (item.Item1.Equals(quality))
                {
                    cbx.SelectedItem = cbxItem;
                }
            }
        }
        /// <summary>
        /// Applies a quality only when the selection is an LrdComboBoxItem whose key is a quality
        /// value.
        /// </summary>
        private void comboVideoQuality_SelectionChanged(object sender, System.Windows.Controls.SelectionChangedEventArgs e)
        {
            var cbx = sender as ComboBox;
            if (cbx != null)
            {
                var item = cbx.SelectedItem as LrdComboBoxItem;
                if (item != null && item.Key is LrdMediaPlayerVideoQuality)
                {
                    var videoquality = (LrdMediaPlayerVideoQuality)item.Key;
                    if (m_Player != null)
                    {
                        m_Player.SetVideoQuality(videoquality);
                    }
                }
            }
        }
        #endregion Video Quality コンボボックス

        /*** ボタンの見栄え更新 ***/
        internal void UpdateButtonState(LrdMediaPlayerState state = LrdMediaPlayerState.Pause)
        {
            // Only Play shows the Pause button; every other state, including the default Pause,
            // shows Play. Hidden keeps the layout space, so the two buttons can share one slot.
            switch (state)
            {
                case LrdMediaPlayerState.Play:
                    this.PlayButton.Visibility = System.Windows.Visibility.Hidden;
                    this.PauseButton.Visibility = System.Windows.Visibility.Visible;
                    break;
                default:
                    this.PlayButton.Visibility = System.Windows.Visibility.Visible;
                    this.PauseButton.Visibility = System.Windows.Visibility.Hidden;
                    break;
            }
        }

        /// <summary>
        /// Moves the scrub bar to the player's frame with seeking suppressed, and skips the set
        /// when the value is already equal.
        /// </summary>
        public void UpdateCurrentPosition()
        {
            if (m_Player == null) { return; }
            int nCurFrame = m_Player.GetCurrentFrame();
            if (ScrubBar.Value != nCurFrame)
            {
                _bIgnoreSeek = true;
                ScrubBar.Value = nCurFrame;
                _bIgnoreSeek = false;
            }
        }

        /*** 再生バー移動時、再生位置の移動 ***/
        void SeekSlider_ValueChanged(object sender, RoutedPropertyChangedEventArgs<double> e)
        {
            // A user-driven change pauses playback if it is playing, then seeks to the truncated
            // value; for example, 120.7 seeks to frame 120.
            if (m_Player != null && !_bIgnoreSeek)
            {
                if (m_Player.GetState() == LrdMediaPlayerState.Play)
                {
                    m_Player.Pause();
                }
                m_Player.Seek((int)e.NewValue, true);
                if (mainw != null)
                {
                    mainw.Activate();
                }
            }
        }

        void VolumeSlider_ValueChanged(object sender, RoutedPropertyChangedEventArgs<double> e)
        {
            if (m_Player != null)
            {
                // Sets the slider value on the player as a float volume, then reactivates the
                // owner window.
                m_Player.SetAudioVolume((float)e.NewValue);
            }
            if (mainw != null)
            {
                mainw.Activate();
            }
        }

        private void Button_Click_Menu(object sender, RoutedEventArgs e)
        {
            // Forwards the clicked button to OpenPopupMenu when one is assigned; otherwise the
            // click does nothing.
            if (OpenPopupMenu != null)
            {
                OpenPopupMenu(sender);
            }
        }
        internal delegate void OpenOperationPopup(object sender);

        #region プレイヤー制御関連メンバにアクセスするメソッド
        internal void SetVolumeValue(float value)
        {
            VolumeSlider.Value = value;
        }
        #endregion

        #region IDisposable メンバ
        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        ~LrdPlayerControl()
        {
            Dispose(false);
        }

        /// <summary>
        /// Repeated calls do nothing once disposed is set. The listener is detached and disposed
        /// only on the explicit Dispose path; the finalizer path only sets the flag. Clearing
        /// NotifyPlayer before disposal stops subscribers from being called afterwards.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if (disposed)
            {
                return;
            }
            if (disposing)
            {
                if (m_pListenner != null)
                {
                    m_pListenner.NotifyPlayer = null;
                    m_pListenner.Dispose();
                    m_pListenner = null;
                }
            }

            disposed = true;
        }

        #endregion

        internal static double OuterWidth(FrameworkElement element)
        {
            // Width including horizontal margins; for example, ActualWidth 50 with margins 5 and 7
            // gives 62.
            return element.ActualWidth + element.Margin.Left + element.Margin.Right;
        }

        internal LrdPlayerControl.OpenOperationPopup OpenPopupMenu;

        private ILrdMediaPlayer m_Player;
        private LrdPlayerControlEventListener m_pListenner;
        private Window mainw;
        /// <summary>
        /// Set around programmatic scrub-bar changes so SeekSlider_ValueChanged does not seek.
        /// </summary>
        private bool _bIgnoreSeek = false;
        private bool disposed = false;

        public void ShowAudioPanel(bool bShow)
        {
            // Writing only on a difference avoids raising Checked or Unchecked when the toggle
            // already matches.
            if (AudioMonitorPanelButton.IsChecked != bShow)
            {
                AudioMonitorPanelButton.IsChecked = bShow;
            }
        }
    }

    /// <summary>
    /// A slider that remembers a left-button press and, on each later mouse move, replays a
    /// left-button-down to itself and captures the mouse, so the value follows the pointer. The
    /// capture is released on mouse up, on a press without the left button, or on Escape.
    /// </summary>
    public class CustomSlider : Slider
    {
        internal bool _bLeftButtonDowned = false;

        public CustomSlider()
        {
            this.KeyDown += new KeyEventHandler(CustomSlider_KeyDown);
        }

        private void CustomSlider_KeyDown(object sender, KeyEventArgs e)
        {
            switch (e.Key)
            {
                case Key.Escape:
                    ReleaseManualCapture();
                    break;
                default:
                    break;
            }
        }

        private void ReleaseManualCapture()
        {
            if (_bLeftButtonDowned)
            {
                // The flag is cleared before the capture is released, so later moves stop
                // replaying presses.
                _bLeftButtonDowned = false;
                this.ReleaseMouseCapture();
            }
        }

        protected override void OnPreviewMouseUp(MouseButtonEventArgs e)
        {
            ReleaseManualCapture();
            base.OnPreviewMouseUp(e);
        }

        protected override void OnPreviewMouseDown(MouseButtonEventArgs e)
        {
            if (e == null) { return; }

            if (e.LeftButton == MouseButtonState.Pressed)
            {
                _bLeftButtonDowned = true;
            }
            else
            {
                ReleaseManualCapture();
            }
            base.OnPreviewMouseDown(e);
        }

        protected override void OnPreviewMouseMove(MouseEventArgs e)
        {
            if (e == null) { return; }

            if (_bLeftButtonDowned)
            {
                // The synthetic left-button-down carries the current device and timestamp, so the
                // slider's own press handling runs at the pointer's position.
                var args = new MouseButtonEventArgs(e.MouseDevice, e.Timestamp, MouseButton.Left);
                args.RoutedEvent = CustomSlider.MouseLeftButtonDownEvent;                
                this.OnPreviewMouseLeftButtonDown(args);
                this.CaptureMouse();
            }            
        }
    }

}
