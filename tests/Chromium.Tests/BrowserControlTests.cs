using System;
using System.Collections.Concurrent;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using System.Windows.Forms;
using CefSharp;
using Chromium;
using Xunit;

// The control as the host uses it: in a Form, its COM methods called on the form's thread, its
// events (raised on that thread) written down as "name(args)". The pages come from a small HTTP
// server of the test, which writes down each request with its headers.
public sealed class BrowserControlTests : IDisposable
{
    private readonly HttpListener _server = new HttpListener();
    private readonly string _url;
    private readonly ConcurrentQueue<string> _requests = new ConcurrentQueue<string>();
    private readonly ConcurrentQueue<string> _events = new ConcurrentQueue<string>();
    private readonly Form _form = new Form();
    private readonly BrowserControl _browser = new BrowserControl { Dock = DockStyle.Fill };

    public BrowserControlTests()
    {
        var probe = new TcpListener(IPAddress.Loopback, 0);
        probe.Start();
        _url = "http://127.0.0.1:" + ((IPEndPoint)probe.LocalEndpoint).Port;
        probe.Stop();
        _server.Prefixes.Add(_url + "/");
        _server.Start();
        new Thread(Serve) { IsBackground = true }.Start();

        _browser.ue_address_changed += url => _events.Enqueue("address(" + url + ")");
        _browser.ue_frame_load_start += url => _events.Enqueue("start(" + url + ")");
        _browser.ue_frame_load_end += (url, status) => _events.Enqueue("end(" + url + "," + status + ")");
        _browser.ue_load_error += (url, code, text) => _events.Enqueue("error(" + url + "," + code + "," + text + ")");
        _browser.ue_loading_state_changed += loading => _events.Enqueue("loading(" + loading + ")");
        _browser.ue_title_changed += title => _events.Enqueue("title(" + title + ")");
        _browser.ue_before_browse += url => _events.Enqueue("browse(" + url + ")");
        _browser.ue_before_download_fired += () => _events.Enqueue("download()");
        _browser.ue_download_update_fired += (name, url, path, cancelled, complete, inProgress, valid) =>
            _events.Enqueue("update(" + name + "," + path + "," + cancelled + "," + complete + "," + inProgress + ")");
        _browser.ue_after_execute_script += (ok, message) => _events.Enqueue("script(" + ok + "," + message + ")");
        _browser.ue_jsdialog_open += message => _events.Enqueue("dialog(" + message + ")");
        _form.Controls.Add(_browser);
        _form.Show();
        // Its own cookies per test: the global context would share them between tests.
        _browser.setRecreateContext(true);
        _browser.initializeBrowser();
        Assert.True(_browser.getBrowserInitialized());
    }

    public void Dispose()
    {
        _form.Dispose();
        _server.Close();
    }

    private void Serve()
    {
        while (_server.IsListening)
        {
            HttpListenerContext context;
            try { context = _server.GetContext(); } catch (Exception) { return; }
            var request = context.Request;
            var response = context.Response;
            _requests.Enqueue(request.Url.PathAndQuery + " " + string.Join(" ", request.Headers.AllKeys.Select(k => k + "=" + request.Headers[k])));
            string path = request.Url.AbsolutePath;
            string body = "<html><head><title>" + path.Trim('/') + "</title></head><body>pagina " + path + "</body></html>";
            if (path.StartsWith("/ir-"))
            {
                // /ir-destino -> /destino, /ir-fechada -> /proibida
                response.StatusCode = 302;
                response.RedirectLocation = _url + (path == "/ir-destino" ? "/destino" : "/proibida");
                body = string.Empty;
            }
            else if (path == "/login")
            {
                response.AddHeader("Set-Cookie", "sessao=s42; Path=/");
            }
            else if (path == "/relatorio")
            {
                response.AddHeader("Content-Disposition", "attachment; filename=\"relatorio.csv\"");
                response.ContentType = "text/csv";
                body = "a;b\n1;2\n";
            }
            else
            {
                response.ContentType = "text/html; charset=utf-8";
            }
            byte[] bytes = Encoding.UTF8.GetBytes(body);
            response.OutputStream.Write(bytes, 0, bytes.Length);
            response.Close();
        }
    }

    /// <summary>Pumps the form's messages until an event matches (the events come on this thread).</summary>
    private string Wait(string start)
    {
        for (int i = 0; i < 400; i++)
        {
            string found = _events.FirstOrDefault(e => e.StartsWith(start));
            if (found != null) return found;
            Application.DoEvents();
            Thread.Sleep(25);
        }
        throw new Xunit.Sdk.XunitException("no event " + start + "; got:\n" + string.Join("\n", _events));
    }

    private void Navigate(string path)
    {
        while (_events.TryDequeue(out _)) { }
        Assert.True(_browser.navigate(_url + path));
    }

    [Fact]
    public void TwoPagesGiveTheirEventsInTheBrowsersOrder()
    {
        foreach (string page in new[] { "/primeira", "/segunda" })
        {
            Navigate(page);
            Wait("loading(False)");
            string url = _url + page;
            Assert.Equal(new[]
            {
                "browse(" + url + ")", "loading(True)", "address(" + url + ")", "start(" + url + ")",
                "title(" + page.Trim('/') + ")", "end(" + url + ",200)", "loading(False)"
            }, _events.ToArray());
        }
        Assert.True(_browser.back());
        Wait("address(" + _url + "/primeira)");
        Assert.False(_browser.back());
    }

    [Fact]
    public void BlockedAddressIsRefusedBeforeAnyRequest()
    {
        // The match ignores case and takes any part of the address.
        _browser.addURLNotAllowed("/PROIBIDA");
        Navigate("/area/proibida?x=1");
        Assert.Equal("error(" + _url + "/area/proibida?x=1,-3,ERR_ABORTED)", Wait("error("));
        Assert.Equal("browse(" + _url + "/area/proibida?x=1)", _events.First());
        Assert.Empty(_requests);
    }

    [Fact]
    public void RedirectIsAskedAgainAndFollowedOnlyWhenAllowed()
    {
        _browser.addURLNotAllowed("proibida");
        Navigate("/ir-destino");
        Assert.Equal("address(" + _url + "/destino)", Wait("address("));
        Wait("browse(" + _url + "/destino)");

        Navigate("/ir-fechada");
        Assert.Equal("error(" + _url + "/proibida,-3,ERR_ABORTED)", Wait("error("));
        Assert.DoesNotContain(_requests, r => r.StartsWith("/proibida"));
        Assert.DoesNotContain(_events, e => e.StartsWith("address("));
    }

    [Fact]
    public void HeadersSetForAnAddressReachTheServerOnlyThere()
    {
        _browser.addURLToChangeUserAgent("/pgdas/", "PGDAS-D");
        _browser.setHeaderByName("/pgdas/", "X-Empresa=42");
        Navigate("/pgdas/inicio");
        Wait("loading(False)");
        Navigate("/outra");
        Wait("loading(False)");
        string[] requests = _requests.ToArray();
        Assert.Contains("User-Agent=PGDAS-D", requests[0]);
        Assert.Contains("X-Empresa=42", requests[0]);
        Assert.DoesNotContain("PGDAS-D", requests[1]);
        Assert.DoesNotContain("X-Empresa", requests[1]);
    }

    [Fact]
    public void ScriptRunsInThePageAndAnswersThroughTheEvent()
    {
        // No page yet: no script context, the call fails.
        Assert.False(_browser.executeScriptAsync("1"));
        Navigate("/pagina");
        Wait("loading(False)");
        Assert.True(_browser.getV8ContextCreated());

        Assert.True(_browser.executeScriptAsync("document.title + ' ' + (6 * 7)"));
        Assert.Equal("script(True,pagina 42)", Wait("script("));
        Assert.False(_browser.executeScript("naoExiste()", out string erro));
        Assert.Contains("naoExiste is not defined", erro);
        Assert.True(_browser.executeScriptAsync("alert('salvo')"));
        Assert.Equal("dialog(salvo)", Wait("dialog("));
    }

    [Fact]
    public void CookiesSetByTheHostAndTheServerAreSentAndRead()
    {
        Assert.True(_browser.setCookie(_url + "/", "tema", "escuro", "/"));
        Navigate("/login");
        Wait("loading(False)");
        Navigate("/painel");
        Wait("loading(False)");
        Assert.Contains("Cookie=", _requests.Last());
        Assert.Contains("tema=escuro", _requests.Last());
        Assert.Contains("sessao=s42", _requests.Last());

        _browser.visitAllCookies();
        for (int i = 0; i < 200 && _browser.getCookieValue("sessao") == ""; i++) Thread.Sleep(25);
        Assert.True(_browser.isCookieVisitorReady());
        Assert.Equal("s42", _browser.getCookieValue("sessao"));
        Assert.Equal("{\"tema\": escuro,\"sessao\": s42}", _browser.getCookieList());

        Assert.True(_browser.deleteCookies(_url + "/", "tema"));
        _browser.visitURLCookies(_url + "/painel");
        for (int i = 0; i < 200 && _browser.getCookieValue("sessao") == ""; i++) Thread.Sleep(25);
        Assert.Equal("{\"sessao\": s42}", _browser.getCookieList());
    }

    [Fact]
    public void DownloadGoesToTheHostsFolderUnderTheSuggestedName()
    {
        string folder = Path.Combine(Path.GetTempPath(), "chromium-tests-" + Guid.NewGuid().ToString("N"));
        Directory.CreateDirectory(folder);
        try
        {
            _browser.setDadosDownload(folder, false);
            Navigate("/relatorio");
            string file = Path.Combine(folder, "relatorio.csv");
            Wait("update(relatorio.csv," + file + ",False,True");
            Assert.Equal("a;b\n1;2\n", File.ReadAllText(file));
            Assert.Contains("download()", _events);
            Assert.Contains("error(" + _url + "/relatorio,-3,ERR_ABORTED)", _events);
        }
        finally
        {
            Directory.Delete(folder, true);
        }
    }

    [Fact]
    public void PrintToPdfWritesThePage()
    {
        string pdf = Path.Combine(Path.GetTempPath(), "chromium-tests-" + Guid.NewGuid().ToString("N") + ".pdf");
        Navigate("/impressao");
        Wait("loading(False)");
        try
        {
            Assert.True(_browser.printToPDF(pdf));
            string text = Encoding.GetEncoding(28591).GetString(File.ReadAllBytes(pdf));
            Assert.StartsWith("%PDF-", text);
            Assert.Contains("(pagina /impressao)", text);
        }
        finally
        {
            File.Delete(pdf);
        }
    }

    [Fact]
    public void UnreachableAddressGivesLoadError()
    {
        var probe = new TcpListener(IPAddress.Loopback, 0);
        probe.Start();
        string closed = "http://127.0.0.1:" + ((IPEndPoint)probe.LocalEndpoint).Port + "/";
        probe.Stop();
        while (_events.TryDequeue(out _)) { }
        Assert.True(_browser.navigate(closed));
        Assert.Equal("error(" + closed + ",-102,ERR_CONNECTION_REFUSED)", Wait("error("));
        Wait("loading(False)");
    }
}

