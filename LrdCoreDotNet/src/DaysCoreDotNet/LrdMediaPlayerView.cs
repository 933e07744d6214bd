/*
 * Hosts a native media player view as a WPF child window. The native view object is created in the
 * constructor, asked for its window in BuildWindowCore, and destroyed and disposed in
 * DestroyWindowCore. Every message the hosted window receives is re-raised as the bubbling
 * LrdPlayerMessage routed event.
 */
using System;
using System.Runtime.InteropServices;
using System.Runtime;
using System.Reflection;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Interop;
using DaysCoreDotNet;

namespace DaysCoreDotNet
{
    public class LrdMediaPlayerView : HwndHost
    {

        private ILrdMediaPlayerView m_View;
        private int m_Width;
        private int m_Height;



        public event LrdPlayerMessageEventHandler LrdPlayerMessage
        {
            add { this.AddHandler(DaysCoreDotNet.LrdMediaPlayerView.LrdPlayerMessageEvent, value); }
            remove { this.RemoveHandler(DaysCoreDotNet.LrdMediaPlayerView.LrdPlayerMessageEvent, value); }
        }

        public delegate void LrdPlayerMessageEventHandler(object sender, LrdPlayerEventArgs e);
        public static RoutedEvent LrdPlayerMessageEvent = EventManager.RegisterRoutedEvent("LrdPlayerMessage", RoutingStrategy.Bubble, typeof(LrdPlayerMessageEventHandler), typeof(LrdMediaPlayerView));

        public LrdMediaPlayerView()
        {
            this.m_View = global::DaysCore.LrdCreateMediaPlayerView();
        }

        public LrdMediaPlayerView(double width, double height)
            :
            this()
        {
            // Truncates toward zero, so 639.9 becomes 639; without this constructor both stay 0.
            this.m_Width = (int)width;
            this.m_Height = (int)height;
        }

        public void SetPlayer(ILrdMediaPlayer player)
        {
            if (this.m_View != null)
            {
                this.m_View.SetPlayer(player);
            }
        }
       
        internal uint ColorToCOLORREF(Color color)
        {
            // Packs red into the low byte, green into bits 8-15 and blue into bits 16-23, dropping
            // alpha: R=0x10, G=0x20, B=0x30 gives 0x302010.
            return (uint)(color.R | (color.G << 8) | (color.B << 16));
        }

        public void SetZebraParam(bool bEnable, int under, int over, Color colunder, Color colover)
        {
            if (this.m_View != null)
            {
                this.m_View.SetZebraParam(bEnable, under, over, ColorToCOLORREF(colunder), ColorToCOLORREF(colover));
            }
        }

        public bool IsShown()
        {
            return this.m_View.IsShown();
        }

        public void Show()
        {
            this.m_View.Show();
        }

        public void Hide()
        {
            this.m_View.Hide();
        }

        protected override HandleRef BuildWindowCore(HandleRef hwndParent)
        {
            // Places the child window at the parent's origin with the size captured at
            // construction.
            IntPtr hwnd = this.m_View.CreateWnd(hwndParent.Handle, 0, 0, this.m_Width, this.m_Height);
            return new HandleRef(this, hwnd);
        }

        protected override void DestroyWindowCore(HandleRef hwnd)
        {
            // Destroys the window before disposing the view; clearing m_View makes SetPlayer and
            // SetZebraParam skip their calls afterwards.
            this.m_View.DestroyWnd();
            this.m_View.Dispose();
            this.m_View = null;
        }

        protected override IntPtr WndProc(IntPtr hwnd, int msg, IntPtr wParam, IntPtr lParam, ref bool handled)
        {
            handled = false;
            // Casting through long sign-extends in a 32-bit process, so a parameter of -1 becomes
            // 0xFFFFFFFFFFFFFFFF.
            LrdPlayerEventArgs e = new LrdPlayerEventArgs(LrdPlayerMessageEvent, msg, (ulong)(long)wParam, (ulong)(long)lParam);
            try
            {
                // Handler exceptions wrapped in TargetInvocationException are discarded; handled
                // stays false, so the message is not marked as consumed.
                this.RaiseEvent(e);
            }
            catch(TargetInvocationException)
            {
            }
            
            return IntPtr.Zero;
        }

    }

    public class LrdPlayerEventArgs : RoutedEventArgs
    {

        public int msg;
        public ulong lParam;
        public ulong wParam;

        public LrdPlayerEventArgs(RoutedEvent eve, int m, ulong wparam, ulong lparam)
            : base(eve)
        {
            this.msg = m;
            this.lParam = lparam;
            this.wParam = wparam;
        }
    }
}
