using System;
using System.Drawing.Drawing2D;
using System.Windows.Forms;

namespace BelviLor.UI
{
    /// <summary>
    /// Derives from OperationCanceledException, so code that catches cancellation also catches
    /// this, and the given token is kept on the exception.
    /// </summary>
    public sealed class ImportacaoAbandonadaException : OperationCanceledException
    {
        public ImportacaoAbandonadaException(string mensagem, System.Threading.CancellationToken token)
            : base(mensagem, token)
        {
        }
    }

    /// <summary>
    /// Derives from InvalidOperationException, so existing handlers for that type also catch it.
    /// </summary>
    public sealed class AssistenteNaoIniciadoException : InvalidOperationException
    {
        public AssistenteNaoIniciadoException(string mensagem)
            : base(mensagem)
        {
        }
    }

    internal sealed class EscapeKeyboardHandler : CefSharp.IKeyboardHandler
    {
        private const int VK_ESCAPE = 0x1B;
        private readonly Action _aoPressionarEsc;

        /// <summary>
        /// The callback is stored as given and may be null.
        /// </summary>
        public EscapeKeyboardHandler(Action aoPressionarEsc)
        {
            _aoPressionarEsc = aoPressionarEsc;
        }

        public bool OnPreKeyEvent(CefSharp.IWebBrowser chromiumWebBrowser, CefSharp.IBrowser browser, CefSharp.KeyType type, int windowsKeyCode, int nativeKeyCode, CefSharp.CefEventFlags modifiers, bool isSystemKey, ref bool isKeyboardShortcut)
        {
            // Returning false lets the browser handle every key before this handler sees it.
            return false;
        }

        public bool OnKeyEvent(CefSharp.IWebBrowser chromiumWebBrowser, CefSharp.IBrowser browser, CefSharp.KeyType type, int windowsKeyCode, int nativeKeyCode, CefSharp.CefEventFlags modifiers, bool isSystemKey)
        {
            // Apenas key-down de ESC, sem modificadores: não interfere em Ctrl+Esc (menu Windows) nem em outras teclas de outros controles.
            if (type == CefSharp.KeyType.RawKeyDown && windowsKeyCode == VK_ESCAPE && (modifiers & (CefSharp.CefEventFlags.ShiftDown | CefSharp.CefEventFlags.ControlDown | CefSharp.CefEventFlags.AltDown)) == CefSharp.CefEventFlags.None)
            {
                // A null callback is skipped and any exception it throws is discarded, so the key
                // event still completes.
                try { _aoPressionarEsc?.Invoke(); } catch { }
            }
            // False even after Esc, so the browser still processes the key normally.
            return false;
        }
    }

}
