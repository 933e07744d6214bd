// Stand-in for the mshtml interop assembly (Microsoft.mshtml, the browser control's HTML document
// interfaces), with only the members the program uses. HTMLDocument is the document's IHTMLDocument2
// dispatch interface, so a WebBrowser.Document cast to it works on Windows and its title is read through
// IDispatch. HTMLDocumentEvents2_Event is the document's events: the GPX map hears its mouse moves and
// releases (IHTMLEventObj) there.
using System.Runtime.InteropServices;

namespace mshtml
{
    [ComImport, Guid("332C4425-26CB-11D0-B483-00C04FD90119"), InterfaceType(ComInterfaceType.InterfaceIsIDispatch)]
    public interface HTMLDocument
    {
        [DispId(1012)]
        string title { get; }
    }

    [ComImport, Guid("332C4425-26CB-11D0-B483-00C04FD90119"), InterfaceType(ComInterfaceType.InterfaceIsIDispatch)]
    public interface HTMLDocumentEvents2_Event
    {
        event HTMLDocumentEvents2_onmousemoveEventHandler onmousemove;
        event HTMLDocumentEvents2_onmouseupEventHandler onmouseup;
    }

    public delegate void HTMLDocumentEvents2_onmousemoveEventHandler(IHTMLEventObj pEvtObj);
    public delegate void HTMLDocumentEvents2_onmouseupEventHandler(IHTMLEventObj pEvtObj);

    public interface IHTMLEventObj
    {
        int button { get; }
        int clientX { get; }
        int clientY { get; }
    }
}
