// Stand-in for the Windows Media Player ActiveX control (AxWMPLib/WMPLib), which this machine
// lacks: a plain Control that plays nothing and reports the play states it is asked for.
using System;
using System.ComponentModel;
using System.Windows.Forms;

namespace WMPLib
{
    public enum WMPPlayState
    {
        wmppsUndefined = 0, wmppsStopped = 1, wmppsPaused = 2, wmppsPlaying = 3, wmppsMediaEnded = 8, wmppsReady = 10
    }

    public class IWMPMedia
    {
        public double duration { get; internal set; }
    }

    public class IWMPControls
    {
        private readonly AxWMPLib.AxWindowsMediaPlayer player;
        internal IWMPControls(AxWMPLib.AxWindowsMediaPlayer player) { this.player = player; }
        public double currentPosition { get; set; }
        public void play() => player.ReportPlayState(WMPPlayState.wmppsPlaying);
        public void pause() => player.ReportPlayState(WMPPlayState.wmppsPaused);
        public void stop() => player.ReportPlayState(WMPPlayState.wmppsStopped);
    }
}

namespace AxWMPLib
{
    public class _WMPOCXEvents_PlayStateChangeEvent
    {
        public int newState;
        public _WMPOCXEvents_PlayStateChangeEvent(int newState) { this.newState = newState; }
    }

    public class _WMPOCXEvents_ClickEvent
    {
        public short nButton;
        public short nShiftState;
        public int fX;
        public int fY;
        public _WMPOCXEvents_ClickEvent(short nButton, short nShiftState, int fX, int fY)
        {
            this.nButton = nButton; this.nShiftState = nShiftState; this.fX = fX; this.fY = fY;
        }
    }

    public delegate void _WMPOCXEvents_PlayStateChangeEventHandler(object sender, _WMPOCXEvents_PlayStateChangeEvent e);
    public delegate void _WMPOCXEvents_ClickEventHandler(object sender, _WMPOCXEvents_ClickEvent e);

    public class AxWindowsMediaPlayer : Control, ISupportInitialize
    {
        public AxWindowsMediaPlayer() { Ctlcontrols = new WMPLib.IWMPControls(this); }

        public event _WMPOCXEvents_PlayStateChangeEventHandler PlayStateChange;
        public event _WMPOCXEvents_ClickEventHandler ClickEvent;

        public AxHost.State OcxState { get; set; }
        public string uiMode { get; set; }
        /// <summary>
        /// Setting URL here only stores it and raises no PlayStateChange, while the real control
        /// opens the media and, with autoStart on, starts playing.
        /// </summary>
        public string URL { get; set; }
        public WMPLib.IWMPControls Ctlcontrols { get; }
        public WMPLib.IWMPMedia currentMedia { get; } = new WMPLib.IWMPMedia();
        public WMPLib.WMPPlayState playState { get; private set; }

        /// <summary>Opens the URL in the player's browser; there is none here.</summary>
        public void launchURL(string bstrURL) { }

        internal void ReportPlayState(WMPLib.WMPPlayState state)
        {
            playState = state;
            PlayStateChange?.Invoke(this, new _WMPOCXEvents_PlayStateChangeEvent((int)state));
        }

        protected override void OnMouseClick(MouseEventArgs e)
        {
            base.OnMouseClick(e);
            // Every button but the right is reported as 1 and the shift state always as 0, whereas
            // the real control reports 4 for the middle button and the modifier keys held.
            ClickEvent?.Invoke(this, new _WMPOCXEvents_ClickEvent(e.Button == MouseButtons.Right ? (short)2 : (short)1, 0, e.X, e.Y));
        }

        public void BeginInit() { }
        public void EndInit() { }
    }
}
