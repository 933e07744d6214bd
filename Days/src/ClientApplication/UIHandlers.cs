using System;

namespace Days.ClientApplication
{
    // Progress callbacks of the commands and queued commands. Some callers pass only the state
    // object, so the event arguments may be left out.
    public delegate void UIBeginHandler(object obj, EventArgs e = null);
    public delegate void UIEndHander(object obj, EventArgs e = null);
    public delegate void UIUpdateHandler(object obj, EventArgs e = null);
    public delegate void UIUpdateHandler2(object obj, EventArgs e = null);

    public delegate DateTime GetDateTimeFromNumberHandler(ulong number);
    public delegate void SelectionScreenHandler(string id);
    public delegate void SetTheNumberOfPageHandler(int number);
    public delegate void SetFullScreenPositionHandler(object pos, bool bRecu);
    public delegate void SetProgressBarValue(uint current, uint total);
    public delegate void NoPramNoReturnHandler();
    public delegate void ListBarUpdateHander();
    public delegate void UpdatePriverHandle(ILrdMediaPlayer player);
    public delegate void GPXAddMapToPropertyHandler(System.Collections.Generic.List<GpxLinkResult> list);
}
