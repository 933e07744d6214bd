/*
 * Relays media-player callbacks to a player control. An optional NotifyPlayer delegate receives
 * open, play and pause events as a numeric NotifyType with an hr code. Button, position and volume
 * refreshes are queued onto the control's dispatcher.
 */
namespace Days.ClientApplication {
using System;
using LrdConstant;
	public class LrdPlayerControlEventListener : ILrdMediaPlayerEventListener {
		private LrdPlayerControl m_PlayerControl;
		internal enum NotifyType {
			Open,
			Play,
			Pause
		};
		/// <summary>
		/// type carries a NotifyType value cast to uint; hr is the code passed to OnOpen, and 0 for
		/// play and pause.
		/// </summary>
		internal delegate void _playerNotify(object sender, uint type, int hr);
		internal _playerNotify NotifyPlayer = null;

	public LrdPlayerControlEventListener(LrdPlayerControl ctrl) {
		m_PlayerControl = ctrl;
	}

	public override void OnOpen(int hr) {
		if (NotifyPlayer != null) {
			NotifyPlayer((object)this, (uint)NotifyType.Open, hr);
		}
		// Unlike the play, pause, stop, frame and volume handlers, OnOpened runs directly on the
		// calling thread rather than through the dispatcher.
		m_PlayerControl.OnOpened();
	}
	public override void OnPlay() {
		if (NotifyPlayer != null) {
			NotifyPlayer((object)this, (uint)NotifyType.Play, 0);
		}
		m_PlayerControl.Dispatcher.BeginInvoke(new Action(() => {
			m_PlayerControl.UpdateButtonState(LrdMediaPlayerState.Play);
		}));
	}

		public override void OnShuttle(float rate) {
			
		}

	public override void OnPause() {
		if (NotifyPlayer != null) {
			NotifyPlayer((object)this, (uint)NotifyType.Pause, 0);
		}
		m_PlayerControl.Dispatcher.BeginInvoke(new Action(() => {
			m_PlayerControl.UpdateButtonState(LrdMediaPlayerState.Pause);
		}));
	}

	public override void OnStop() {
		m_PlayerControl.Dispatcher.BeginInvoke(new Action(() => {
			m_PlayerControl.UpdateButtonState(LrdMediaPlayerState.Stop);
		}));
	}

		public override void OnChangeCurrentFrame(int internal_pos) {
			m_PlayerControl.Dispatcher.BeginInvoke(new Action(() => {
				m_PlayerControl.UpdateCurrentPosition();
			}));
		}

	public override void OnChangeAudioVolume() {
		m_PlayerControl.Dispatcher.BeginInvoke(new Action(() => {
			m_PlayerControl.UpdateVolumeState();
		}));
	}

	public override void OnChangeAudioMonitoringCh() {
		// This update is also called directly rather than queued on the dispatcher.
		m_PlayerControl.OnUpdateAudioChannelControlsStatus();
	}

		public override void OnError(int hr) {
			
		}
	}
}
