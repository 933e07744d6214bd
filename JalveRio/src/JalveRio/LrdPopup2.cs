/*
 * Borderless, transparent window that leaves the taskbar alone, shows itself at a given opacity
 * and starts a one-shot timer. When the timer fires, CanHide decides whether it may go away; if
 * so, Notify is raised with "timeout" and, with AutoHide set, the window fades out over half a
 * second. Touch handlers restart the timer when a finger lifts. CanHidePopup lets the owner veto
 * hiding, and bCanShow blocks ShowPopup entirely.
 */
using System.Windows;
using System.Windows.Automation;
using System.Windows.Automation.Peers;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Animation;
using System.Windows.Threading;
using System;


namespace Days.JalveRio
{
	/// <summary>
	/// LrdPopup2: 상단 메뉴바 생성 클래스 LrdPopup을 제너릭 폼으로 변경
	/// </summary>
	public class LrdPopup2 : Window
	{
        public delegate bool _CanHidePopup();
        public _CanHidePopup CanHidePopup;

		public bool AutoHide
		{
			get { return _AutoHide; }
			set { _AutoHide = value; }
		}
		private DispatcherTimer popupTimer = new DispatcherTimer( DispatcherPriority.Normal );
		private bool _AutoHide = true;

		public bool bCanShow = true;


		double max_opacity = 1.0;

		public LrdPopup2()
		{
			ShowInTaskbar = false;
			WindowStyle = WindowStyle.None;
			AllowsTransparency = true;
			Background = new SolidColorBrush( Color.FromArgb( 0, 255, 255, 255 ) );
			this.popupTimer.Tick += new EventHandler( this.popupTimer_Tick );
			this.TouchDown += LrdPopup2_TouchDown;
			this.TouchUp += LrdPopup2_TouchUp;
			this.MouseMove += LrdPopup2_MouseMove;
			this.Closed += LrdPopup2_Closed;
		}

		void LrdPopup2_Closed( object sender, EventArgs e )
		{
			this.TouchDown -= LrdPopup2_TouchDown;
			this.TouchUp -= LrdPopup2_TouchUp;
			this.MouseMove -= LrdPopup2_MouseMove;
			this.Closed -= LrdPopup2_Closed;
		}

		void LrdPopup2_MouseMove( object sender, MouseEventArgs e )
		{
			// Records whether the last mouse move came from a stylus or touch device rather than a
			// real mouse, which CanHide uses in place of IsMouseOver.
			bTouched = e.StylusDevice != null ? true : false;
		}

		void LrdPopup2_TouchUp( object sender, TouchEventArgs e )
		{
			bTouching = false;

			// Restarting with the current interval and opacity gives the user a full timeout again
			// after lifting the finger.
			ShowPopup((int)popupTimer.Interval.TotalMilliseconds, this.Opacity);
		}

		void LrdPopup2_TouchDown( object sender, TouchEventArgs e )
		{
			bTouching = true;
		}

		public delegate void _Notify( object sender, string type );
		public _Notify Notify;

		DoubleAnimationUsingKeyFrames anim;

		public void HidePopup( bool bForce = false )
		{
			if( this.popupTimer.IsEnabled )
			{
				this.popupTimer.Stop();
			}
			if(bForce)
			{
				this.Hide();
				return;
			}

			// The fade is built once, and its first keyframe captures the Opacity of that first
			// call, so later fades reuse that start value.
			if( anim == null )
			{
				double duration = 0.5;
				anim = new DoubleAnimationUsingKeyFrames();
				anim.Duration = TimeSpan.FromSeconds( duration );
				anim.KeyFrames.Add( new DiscreteDoubleKeyFrame( Opacity, KeyTime.FromTimeSpan( TimeSpan.FromSeconds( 0 ) ) ) );
				anim.KeyFrames.Add( new LinearDoubleKeyFrame( 0, KeyTime.FromTimeSpan( TimeSpan.FromSeconds( duration ) ) ) );
			}
			// The fade starts only when Opacity is at least the level last set by ShowPopup, so a
			// popup already fading is not restarted.
			if( Opacity >= max_opacity )
			{
				this.BeginAnimation( OpacityProperty, anim );
			}
		}

		private bool bTouched	= false;
		private bool bTouching	= false;

		public bool CanHide()
		{
            if (CanHidePopup != null && !CanHidePopup())
                return false;

			// A finished touch allows hiding even if the touch-promoted mouse still counts as over
			// the window; otherwise the mouse must have left.
			if( !bTouching && bTouched )
				return true;

			return !this.IsMouseOver;
		}

		private void popupTimer_Tick( object sender, EventArgs e )
		{
			if( !CanHide() )
				return;
			if (Notify != null)
			{
				Notify(this, "timeout");
			}
			if( AutoHide )
			{
				HidePopup();
			}
			if( this.popupTimer.IsEnabled )
			{
				this.popupTimer.Stop();
			}
		}

		public void ShowPopup( int msec = 1500, double opacity = 1.0 )
		{
			if( !bCanShow )
				return;
			try
			{
				if( this.popupTimer.IsEnabled )
				{
					this.popupTimer.Stop();
				}
				// Removing any running fade lets the local Opacity set below take effect.
				if( HasAnimatedProperties )
				{
					BeginAnimation( OpacityProperty, null );
				}
				max_opacity = opacity;
				Opacity = opacity;
				Show();
				if( msec > 0 )
				{
					this.popupTimer.Interval = new TimeSpan( 0, 0, 0, 0, msec );
					this.popupTimer.Start();
				}
			}
			catch( InvalidOperationException )
			{
				return;
			}
		}
	}
}
