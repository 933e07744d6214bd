// Stand-in for the core's media player (ILrdMediaPlayer, ILrdMediaPlayerEventListener, ILrdMediaPlayerView):
// a plain renderer that decodes nothing. The player keeps the opened media, its state, position, rate,
// volume, mute, monitored channel, quality and colour space; while it plays, a timer moves the position at
// the media's frame rate (times the shuttle rate) and pauses at either end. It calls every registered
// listener on each change. Its frames are blank pictures of the media's frame size. The view is a blank
// Win32 child window of the host's window.
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using System.Threading;

internal partial class DaysCorePINVOKE {

  internal class Player {
    public Media Media;
    public LrdMediaPlayerState State = LrdMediaPlayerState.Stop;
    public double Position;
    public float Rate = 1, Volume = 1;
    public bool Mute;
    public int MonitoringCh, Quality;
    public uint ColorSpace;
    public readonly List<Listener> Listeners = new List<Listener>();
    public Timer Clock;
    public int Duration { get { return (Media == null) ? 0 : Math.Max(Media.TotalFrames, 1); } }
  }

  internal class PlayerView { public IntPtr Hwnd; public Player Player; }

  // An ILrdMediaPlayerEventListener director (a Listener) connects its delegates in the order of its
  // handlers: OnOpen, OnPlay, OnShuttle, OnPause, OnStop, OnChangeCurrentFrame, OnChangeAudioVolume,
  // OnChangeAudioMonitoringCh, OnError. A handler the subclass doesn't override is null.
  const int OnOpenHandler = 0, OnPlayHandler = 1, OnShuttleHandler = 2, OnPauseHandler = 3, OnStopHandler = 4,
    OnChangeCurrentFrameHandler = 5, OnChangeAudioVolumeHandler = 6, OnChangeAudioMonitoringChHandler = 7;
  static readonly string[] colorSpaces = { "BT.709", "BT.601" };

  static Player PL(HandleRef h) { return Get<Player>(h); }

  static void Fire(Player p, int handler, params object[] args) {
    Listener[] listeners;
    lock (p) listeners = p.Listeners.ToArray();
    foreach (Listener l in listeners) l.Call(handler, args);
  }

  /// <summary>Sets the state (and rate) and starts or stops the clock that moves a playing player.</summary>
  static void SetState(Player p, LrdMediaPlayerState state, float rate) {
    lock (p) {
      p.State = state;
      p.Rate = rate;
      if (state == LrdMediaPlayerState.Play && p.Clock == null) {
        p.Clock = new Timer(Tick, p, 1000 / Media.FrameRate, 1000 / Media.FrameRate);
      } else if (state != LrdMediaPlayerState.Play && p.Clock != null) {
        p.Clock.Dispose();
        p.Clock = null;
      }
    }
  }

  static void Tick(object state) {
    var p = (Player)state;
    bool atEnd;
    int frame;
    lock (p) {
      if (p.State != LrdMediaPlayerState.Play) return;
      p.Position = Math.Max(0, Math.Min(p.Duration - 1, p.Position + p.Rate));
      frame = (int)p.Position;
      atEnd = (p.Rate > 0) ? frame >= p.Duration - 1 : frame <= 0;
    }
    Fire(p, OnChangeCurrentFrameHandler, frame);
    if (atEnd) {
      SetState(p, LrdMediaPlayerState.Pause, p.Rate);
      Fire(p, OnPauseHandler);
    }
  }

  // The stand-in's rate is a whole 30 frames per second, which counts no dropped frames.
  static string TimeCode(int frame) {
    int fps = Media.FrameRate, s = frame / fps;
    return string.Format("{0:00}:{1:00}:{2:00}:{3:00}", s / 3600, s / 60 % 60, s % 60, frame % fps);
  }

  static void OpenPlayer(HandleRef h, Media m, uint flags) {
    Player p = PL(h);
    if (m == null) {
      SWIGPendingException.Set(Error(unchecked((int)0x80004003), "No media to open."));
      return;
    }
    SetState(p, LrdMediaPlayerState.Stop, 1);
    lock (p) {
      p.Media = m;
      p.Position = 0;
    }
    Fire(p, OnOpenHandler, 0);
    if ((flags & (uint)LrdMediaPlayerOpenFlag.LrdMediaPlayerOpenFlagForceStart) != 0) IGarsavelMediaPlayer_Play(h);
  }

  // DaysCore
  internal static IntPtr LrdCreateMediaPlayer() { return Put(new Player()); }
  internal static IntPtr LrdCreateMediaPlayerView() { return Put(new PlayerView()); }
  internal static string ConvertFrame2TimeCodeString(int frame, HandleRef info, bool bDefaultDF) { return TimeCode(frame); }
  /// <summary>The frame at sec seconds at the rate, within the clip's frames.</summary>
  internal static int ConvertSec2Frame(ulong sec, HandleRef rate, int totalFrames) {
    return Call(() => (int)Math.Max(0, Math.Min(sec * Get<Fraction>(rate).Value, totalFrames - 1)));
  }

  // ILrdMediaPlayer
  internal static void delete_IGarsavelMediaPlayer(HandleRef h) {
    SetState(PL(h), LrdMediaPlayerState.Stop, 1);
    Delete(h);
  }
  internal static void IGarsavelMediaPlayer_Open__SWIG_0(HandleRef h, HandleRef media, uint flags) { OpenPlayer(h, M(media), flags); }
  internal static void IGarsavelMediaPlayer_Open__SWIG_1(HandleRef h, HandleRef source, uint flags) { OpenPlayer(h, M(source), flags); }
  internal static void IGarsavelMediaPlayer_Open__SWIG_2(HandleRef h, HandleRef asset, uint flags) { OpenPlayer(h, M(asset), flags); }
  internal static void IGarsavelMediaPlayer_Close(HandleRef h) {
    Player p = PL(h);
    SetState(p, LrdMediaPlayerState.Stop, 1);
    lock (p) p.Media = null;
  }
  internal static void IGarsavelMediaPlayer_Play(HandleRef h) {
    Player p = PL(h);
    if (p.Media == null) return;
    SetState(p, LrdMediaPlayerState.Play, 1);
    Fire(p, OnPlayHandler);
  }
  internal static void IGarsavelMediaPlayer_Shuttle(HandleRef h, float rate) {
    Player p = PL(h);
    if (p.Media == null) return;
    SetState(p, LrdMediaPlayerState.Play, rate);
    Fire(p, OnShuttleHandler, rate);
  }
  internal static void IGarsavelMediaPlayer_Pause(HandleRef h) {
    Player p = PL(h);
    SetState(p, LrdMediaPlayerState.Pause, p.Rate);
    Fire(p, OnPauseHandler);
  }
  internal static void IGarsavelMediaPlayer_Stop(HandleRef h) {
    Player p = PL(h);
    SetState(p, LrdMediaPlayerState.Stop, 1);
    lock (p) p.Position = 0;
    Fire(p, OnStopHandler);
    Fire(p, OnChangeCurrentFrameHandler, 0);
  }
  internal static void IGarsavelMediaPlayer_Seek(HandleRef h, int pos, bool with_sound) {
    Player p = PL(h);
    int frame;
    lock (p) frame = (int)(p.Position = Math.Max(0, Math.Min(p.Duration - 1, pos)));
    Fire(p, OnChangeCurrentFrameHandler, frame);
  }
  internal static IntPtr IGarsavelMediaPlayer_GetMedia(HandleRef h) { return Put(PL(h).Media); }
  internal static IntPtr IGarsavelMediaPlayer_GetMediaSource(HandleRef h) { return Put(PL(h).Media); }
  internal static int IGarsavelMediaPlayer_GetDuration(HandleRef h) { return PL(h).Duration; }
  internal static IntPtr IGarsavelMediaPlayer_GetFrameRate(HandleRef h) { return NewFraction(Media.FrameRate, 1); }
  internal static IntPtr IGarsavelMediaPlayer_GetFrameSize(HandleRef h) {
    Media m = PL(h).Media;
    return (m == null) ? NewSize(0, 0) : NewSize(m.Width, m.Height);
  }
  internal static IntPtr IGarsavelMediaPlayer_GetPixelAspect(HandleRef h) { return NewFraction(1, 1); }
  internal static uint IGarsavelMediaPlayer_GetQuantizationBit(HandleRef h) { return 8; }
  internal static int IGarsavelMediaPlayer_GetAudioChannels(HandleRef h) { Media m = PL(h).Media; return (m == null) ? 0 : (int)m.Channels; }
  internal static int IGarsavelMediaPlayer_GetState(HandleRef h) { return (int)PL(h).State; }
  internal static float IGarsavelMediaPlayer_GetPlayRate(HandleRef h) { Player p = PL(h); return (p.State == LrdMediaPlayerState.Play) ? p.Rate : 0; }
  internal static int IGarsavelMediaPlayer_GetCurrentFrame(HandleRef h) { return (int)PL(h).Position; }
  internal static string IGarsavelMediaPlayer_GetCurrentTimeString(HandleRef h, bool bDefaultDF) { return TimeCode((int)PL(h).Position); }
  internal static string IGarsavelMediaPlayer_GetDurationTimeString(HandleRef h, bool bDefaultDF) { return TimeCode(PL(h).Duration); }
  internal static int IGarsavelMediaPlayer_GetVideoQuality(HandleRef h) { return PL(h).Quality; }
  internal static void IGarsavelMediaPlayer_SetVideoQuality(HandleRef h, int quality) { PL(h).Quality = quality; }
  internal static IntPtr IGarsavelMediaPlayer_GetSourceVideoInfo(HandleRef h) { Media m = PL(h).Media; return (m == null) ? IntPtr.Zero : Video(m); }
  internal static IntPtr IGarsavelMediaPlayer_GetSourceAudioInfo(HandleRef h) { Media m = PL(h).Media; return (m == null) ? IntPtr.Zero : Audio(m); }
  internal static float IGarsavelMediaPlayer_GetAudioVolume(HandleRef h) { return PL(h).Volume; }
  internal static void IGarsavelMediaPlayer_SetAudioVolume(HandleRef h, float volume) {
    PL(h).Volume = volume;
    Fire(PL(h), OnChangeAudioVolumeHandler);
  }
  internal static bool IGarsavelMediaPlayer_IsAudioMute(HandleRef h) { return PL(h).Mute; }
  internal static void IGarsavelMediaPlayer_SetAudioMute(HandleRef h, bool mute) {
    PL(h).Mute = mute;
    Fire(PL(h), OnChangeAudioVolumeHandler);
  }
  internal static int IGarsavelMediaPlayer_GetAudioMonitoringCh(HandleRef h) { return PL(h).MonitoringCh; }
  internal static void IGarsavelMediaPlayer_SetAudioMonitoringCh(HandleRef h, int ch) {
    PL(h).MonitoringCh = ch;
    Fire(PL(h), OnChangeAudioMonitoringChHandler);
  }
  internal static void IGarsavelMediaPlayer_RegisterEventListener(HandleRef h, HandleRef listener) {
    Player p = PL(h);
    Listener l = Get<Listener>(listener);
    lock (p) if (l != null && !p.Listeners.Contains(l)) p.Listeners.Add(l);
  }
  internal static void IGarsavelMediaPlayer_UnregisterEventListener(HandleRef h, HandleRef listener) {
    Player p = PL(h);
    lock (p) p.Listeners.Remove(Get<Listener>(listener));
  }
  // The on-screen display is drawn on the frames, and these frames are blank: nothing to keep.
  internal static void IGarsavelMediaPlayer_SetOSDParameter(HandleRef h, uint osd, uint option, bool dType, uint outputTimeCodeMode, int preroll) { }
  internal static void IGarsavelMediaPlayer_RedrawCurrentFrame(HandleRef h) { }
  internal static IntPtr IGarsavelMediaPlayer_GetPlaybackBufferStatus(HandleRef h) { return NewFraction(1, 1); }
  internal static IntPtr IGarsavelMediaPlayer_GetCurrentPix(HandleRef h, uint flags) {
    Media m = PL(h).Media;
    return (m == null) ? IntPtr.Zero : NewPix(m, m.Width, m.Height);
  }
  internal static uint IGarsavelMediaPlayer_GetColorSpaceCount(HandleRef h) { return (uint)colorSpaces.Length; }
  internal static string IGarsavelMediaPlayer_GetColorSpaceName(HandleRef h, uint index) { return colorSpaces[index]; }
  internal static uint IGarsavelMediaPlayer_GetCurrentColorSpace(HandleRef h) { return PL(h).ColorSpace; }
  internal static void IGarsavelMediaPlayer_SetColorSpace(HandleRef h, uint index) { PL(h).ColorSpace = index; }

  // ILrdMediaPlayerEventListener: the base handlers do nothing.
  internal static IntPtr new_ILrdMediaPlayerEventListener() { return NewListener(); }
  internal static void delete_ILrdMediaPlayerEventListener(HandleRef h) { Delete(h); }
  internal static void ILrdMediaPlayerEventListener_director_connect(HandleRef h, params Delegate[] handlers) { Connect(h, handlers); }
  internal static void ILrdMediaPlayerEventListener_OnOpen(HandleRef h, int hr) { }
  internal static void ILrdMediaPlayerEventListener_OnPlay(HandleRef h) { }
  internal static void ILrdMediaPlayerEventListener_OnShuttle(HandleRef h, float rate) { }
  internal static void ILrdMediaPlayerEventListener_OnPause(HandleRef h) { }
  internal static void ILrdMediaPlayerEventListener_OnStop(HandleRef h) { }
  internal static void ILrdMediaPlayerEventListener_OnChangeCurrentFrame(HandleRef h, int pos) { }
  internal static void ILrdMediaPlayerEventListener_OnChangeAudioVolume(HandleRef h) { }
  internal static void ILrdMediaPlayerEventListener_OnChangeAudioMonitoringCh(HandleRef h) { }
  internal static void ILrdMediaPlayerEventListener_OnError(HandleRef h, int hr) { }

  // ILrdMediaPlayerView: a blank child window of the host.
  [DllImport("user32.dll", CharSet = CharSet.Unicode)]
  static extern IntPtr CreateWindowEx(int exStyle, string className, string windowName, int style, int x, int y, int width, int height, IntPtr parent, IntPtr menu, IntPtr instance, IntPtr param);
  [DllImport("user32.dll")]
  static extern bool DestroyWindow(IntPtr hwnd);
  [DllImport("user32.dll")]
  static extern bool ShowWindow(IntPtr hwnd, int cmdShow);
  [DllImport("user32.dll")]
  static extern bool IsWindowVisible(IntPtr hwnd);
  const int WS_CHILD = 0x40000000, WS_VISIBLE = 0x10000000, SW_HIDE = 0, SW_SHOW = 5;

  internal static void delete_ILrdMediaPlayerView(HandleRef h) { Delete(h); }
  internal static IntPtr ILrdMediaPlayerView_CreateWnd(HandleRef h, IntPtr parent, int x, int y, int width, int height) {
    return Get<PlayerView>(h).Hwnd = CreateWindowEx(0, "STATIC", "", WS_CHILD | WS_VISIBLE, x, y, width, height, parent, IntPtr.Zero, IntPtr.Zero, IntPtr.Zero);
  }
  internal static void ILrdMediaPlayerView_DestroyWnd(HandleRef h) {
    PlayerView v = Get<PlayerView>(h);
    DestroyWindow(v.Hwnd);
    v.Hwnd = IntPtr.Zero;
  }
  internal static void ILrdMediaPlayerView_SetPlayer(HandleRef h, HandleRef player) { Get<PlayerView>(h).Player = PL(player); }
  // Zebra stripes mark over- and under-exposed areas of the frames; blank frames have none.
  internal static void ILrdMediaPlayerView_SetZebraParam(HandleRef h, bool bEnable, int under, int over, uint colUnder, uint colOver) { }
  internal static bool ILrdMediaPlayerView_IsShown(HandleRef h) { return IsWindowVisible(Get<PlayerView>(h).Hwnd); }
  internal static void ILrdMediaPlayerView_Show(HandleRef h) { ShowWindow(Get<PlayerView>(h).Hwnd, SW_SHOW); }
  internal static void ILrdMediaPlayerView_Hide(HandleRef h) { ShowWindow(Get<PlayerView>(h).Hwnd, SW_HIDE); }
}
