/*
 * Declares the two COM-visible contracts between this browser component and a COM client.
 * BrowserEvents is a dispatch-only outgoing interface whose members report navigation, loading,
 * title, status, download, script, popup, initialization and dialog activity. BrowserInterface is
 * the command surface the client calls to navigate, run scripts, manage cookies, proxy,
 * certificates, downloads, headers and developer tools. Late-bound callers find members by the
 * fixed DispId numbers and GUIDs, so changing an existing number or GUID breaks clients already
 * bound to them.
 */
using System;
using System.Runtime.InteropServices;

namespace Chromium
{
    /// <summary>
    /// Being IDispatch-only, the client receives these notifications by DispId through late
    /// binding, so each number must stay unique within this interface.
    /// </summary>
    [ComVisible(true)]
    [InterfaceType(ComInterfaceType.InterfaceIsIDispatch)]
    [Guid("039DAB7F-B15B-45BD-A33B-1686F9FA1D0B")]
    public interface BrowserEvents //Cria eventos para ser utilizado no outro projeto
    {
        [DispId(1)]
        void ue_address_changed(string asUrl);

        [DispId(2)]
        void ue_frame_load_start(string asUrl);
        
        [DispId(3)]
        void ue_frame_load_end(string asUrl, int aiStatusCode);

        [DispId(4)]
        void ue_load_error(string asUrl, int aiErrorCode, string asErrorText);

        [DispId(5)]
        void ue_loading_state_changed(bool abLoading);

        [DispId(6)]
        void ue_status_message(string asMessage);

        [DispId(7)]
        void ue_title_changed(string asTitle);

        [DispId(8)]
        void ue_before_download_fired();

        /// <summary>
        /// The download item's state arrives as four separate flags plus names and paths, since COM
        /// clients get plain values here rather than a CefSharp object.
        /// </summary>
        [DispId(9)]
        void ue_download_update_fired(string asSuggestedFileName,
                                      string asUrl,
                                      string asFullPath,
                                      Boolean abCancelled,
                                      Boolean abComplete,
                                      Boolean abInProgress,
                                      Boolean abValid);

        /// <summary>
        /// The parameter name abSucess is part of the published signature and is kept as it stands.
        /// </summary>
        [DispId(10)]
        void ue_after_execute_script(bool abSucess, string asMessage);

        [DispId(11)]
        void ue_before_browse(string asUrl);

        [DispId(12)]
        void ue_before_popup(string targetURL);
        [DispId(13)]
        void ue_browser_initialized_changed(bool isBrowserInitialized);

        [DispId(14)]
        void ue_jsdialog_open(string asMessage);
    }

    /// <summary>
    /// No InterfaceType attribute is given, so .NET's default for COM-visible interfaces applies,
    /// which exposes it as a dual interface.
    /// </summary>
    [Guid("37FC5A11-BC0F-42AD-AD0B-E43EC135E5E9")]
    [ComVisible(true)]
    public interface BrowserInterface
    {
        [DispId(1)]
        Boolean navigate(string asUrl);

        [DispId(2)]
        void dispose();

        [DispId(3)]
        bool forward();

        [DispId(4)]
        bool back();

        [DispId(5)]
        bool executeScriptAsync(string asScript);

        [DispId(6)]
        bool showDevTools();
        [DispId(7)]
        bool closeDevTools();
        [DispId(8)]
        bool stop();

        [DispId(9)]
        bool reload();

        [DispId(10)]
        bool setSize(int aiWidth, int aiHeight);

        [DispId(11)]
        bool setCookie(string asUrl, string asName, string asValue, string asPath);

        [DispId(12)]
        bool setContextMenuVisible(bool abVisible);

        [DispId(13)]
        bool setProxy(bool abEnableProxy, string asAddress, int aiPort, string asUser, string asPassword);

        /// <summary>
        /// Unlike executeScriptAsync, this member hands the script result back through the out
        /// parameter as well as returning a success flag.
        /// </summary>
        [DispId(14)]
        bool executeScript(string asScript, out string asRetorno);

        [DispId(15)]
        bool printToPDF(string asPathPDFFile);
        
        [DispId(16)]
        bool getV8ContextCreated();
        
        [DispId(17)]
        bool deleteCookies(string asUrl, string asName);
        
        [DispId(18)]
        bool getBrowserInitialized();

        [DispId(19)]
        void initializeBrowser();
        [DispId(20)]
        void navigateHTML(string asHTML,string asURL);

        [DispId(21)]
        void addURLNotAllowed(string asURL);
        [DispId(22)]
        void setRecreateContext(bool recreate);
        [DispId(23)]
        void setDadosDownload(string asDownloadPath, bool abShowDialog);

        [DispId(24)]
        void setDefaultCertificate(string asDirCertificate, string asPassword);
        [DispId(25)]
        string getCookieValue(string cookieName);

        [DispId(26)]
        bool isCookieVisitorReady();

        /// <summary>
        /// DispIds here jump from 26 to 28; numbers need only be unique, not contiguous.
        /// </summary>
        [DispId(28)]
        String getCookieList();

        [DispId(29)]
        void visitAllCookies();
        [DispId(30)]
        void visitURLCookies(string url);
        [DispId(31)]
        void addURLToChangeUserAgent(string asURL, string asUserAgent);
        [DispId(32)]
        void setHeaderByName(string asURL, string asUserAgent);
        [DispId(33)]
        void setSuppressCertificateSelection(bool suppress);
        }
}
