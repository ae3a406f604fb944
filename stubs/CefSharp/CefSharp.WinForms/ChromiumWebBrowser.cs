// Stand-in for CefSharp.WinForms (CefSharp is not served here, and Chromium can't run): the
// control renders nothing. It counts as initialized once its window exists, and Load navigates
// only in name: it asks the RequestHandler first, then sets Address and raises AddressChanged.
// Keys pressed on the control go to the KeyboardHandler as raw key-down events.
using System;
using System.Windows.Forms;

namespace CefSharp.WinForms
{
    public class CefSettings : CefSettingsBase { }

    public class ChromiumWebBrowser : Control, IWebBrowser
    {
        private class Request : IRequest
        {
            public string Url { get; set; }
        }

        public ChromiumWebBrowser(string address, IRequestContext requestContext = null)
        {
            Address = address;
            RequestContext = requestContext;
        }

        public string Address { get; private set; }
        public IRequestContext RequestContext { get; }
        public IJsDialogHandler JsDialogHandler { get; set; }
        public IContextMenuHandler MenuHandler { get; set; }
        public IRequestHandler RequestHandler { get; set; }
        public IKeyboardHandler KeyboardHandler { get; set; }
        public bool IsBrowserInitialized { get; private set; }

        public event EventHandler<AddressChangedEventArgs> AddressChanged;
        public event EventHandler IsBrowserInitializedChanged;

        protected override void OnHandleCreated(EventArgs e)
        {
            base.OnHandleCreated(e);
            IsBrowserInitialized = true;
            IsBrowserInitializedChanged?.Invoke(this, EventArgs.Empty);
        }

        protected override void OnKeyDown(KeyEventArgs e)
        {
            base.OnKeyDown(e);
            var modifiers = (e.Shift ? CefEventFlags.ShiftDown : 0) | (e.Control ? CefEventFlags.ControlDown : 0) | (e.Alt ? CefEventFlags.AltDown : 0);
            KeyboardHandler?.OnKeyEvent(this, null, KeyType.RawKeyDown, (int)e.KeyCode, 0, modifiers, e.Alt);
        }

        public void Load(string url)
        {
            if (RequestHandler != null && RequestHandler.OnBeforeBrowse(this, null, null, new Request { Url = url }, false, false))
            {
                return;
            }

            Address = url;
            AddressChanged?.Invoke(this, new AddressChangedEventArgs(this, url));
        }
    }
}
