/*
 * Downloads one named asset from the most recently published GitHub release with a given name and
 * writes it to a local directory. The constructor checks and stores the release name, token,
 * repository and file name. BaixarUltimaReleaseAsync then validates and creates the target
 * directory, collects every release page through ListarReleasesAsync, picks the release and asset
 * by case-insensitive name, and hands the asset id to BaixarAssetAsync, which streams it to disk.
 * Each HTTP phase builds its own handler and client, with proxy settings from ObterProxy and
 * ConfiguracaoProxy and the stored user agent and token headers. RegistroGitHub is a standalone
 * data holder that the client does not use.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Threading;
using System.Threading.Tasks;
using ConexoesDBODBC;
using Newtonsoft.Json;

namespace TorreTro.Observability
{
    #region Classes Auxiliares para o GitHub
    
    /// <summary>
    /// Plain record of an id, a date and a description. The two-argument constructor leaves Id at
    /// 0, and the parameterless one leaves every property at its default (0, DateTime.MinValue,
    /// null).
    /// </summary>
    public class RegistroGitHub
    {
        public int Id { get; set; }
        public DateTime Data { get; set; }
        public string Descricao { get; set; }
        
        public RegistroGitHub(DateTime data, string descricao)
        {
            this.Data = data;
            this.Descricao = descricao;
        }
        
        public RegistroGitHub(int id, DateTime data, string descricao)
        {
            this.Id = id;
            this.Data = data;
            this.Descricao = descricao;
        }
        
        public RegistroGitHub() { }
    }
    
    #endregion
    
    /// <summary>
    /// Cliente para interagir com a API do GitHub para obter informações e baixar releases.
    /// </summary>
    public class GitHubApiClient
    {
        #region Constantes da API
        
        private const string UrlApi = "https://api.github.com";
        private const string EsquemaBearer = "Bearer";
        
        #endregion
        
        #region Campos Privados
        
        /// <summary>
        /// Read once at construction from InformacoesSistema and sent as the User-Agent header on
        /// every request this instance makes.
        /// </summary>
        private readonly string userAgent; // User Agent
        private readonly string token; // Token de Autenticação
        private readonly string repositorio; // Nome do reporitorio
        /// <summary>
        /// Used twice: as the case-insensitive asset name to look for, and as the file name written
        /// inside the target directory.
        /// </summary>
        private readonly string nomeArquivo; // Nome do arquivo
        /// <summary>
        /// Compared case-insensitively against each release's Name to choose which release to
        /// download from.
        /// </summary>
        private readonly string nomeRelease;
        
        #endregion
        
        /// <summary>
        /// Inicializa uma nova instância do GithubApiClient
        /// </summary>
        /// <param name="token">Token de autenticação do GitHub</param>
        public GitHubApiClient(string nomeRelease, string token, string repositorio, string nomeArquivo)
        {
            // This is a process-wide static setting, so it also affects every other Debug listener
            // in the application, not only this client.
            Debug.AutoFlush = true;
            
            // Validation runs before any field is assigned, so a failing argument throws
            // ArgumentException and no instance is produced.
            ValidarParametros(nomeRelease, token, repositorio, nomeArquivo);
            
            this.userAgent = InformacoesSistema.ObterUserAgent();
            this.nomeRelease = nomeRelease;
            this.token = token;
            this.repositorio = repositorio;
            this.nomeArquivo = nomeArquivo;
        }

        /// <summary>
        /// Treats null and empty the same. A whitespace-only value passes these checks.
        /// </summary>
        private static void ValidarParametros(string nomeRelease, string token, string repositorio, string nomeArquivo)
        {
            if (string.IsNullOrEmpty(nomeRelease))
                throw new ArgumentException(Textos.MsgNomeReleaseVazio(), Textos.ParamNomeRelease());

            if (string.IsNullOrEmpty(token))
                throw new ArgumentException(Textos.MsgTokenVazio(), Textos.ParamToken());

            if (string.IsNullOrEmpty(repositorio))
                throw new ArgumentException(Textos.MsgRepositorioVazio(), Textos.ParamRepositorio());

            if (string.IsNullOrEmpty(nomeArquivo))
                throw new ArgumentException(Textos.MsgArquivoVazio(), Textos.ParamArquivo());
        }
        
        #region Métodos Públicos
        
        /// <summary>
        /// The download fails with FileNotFoundException when there are no releases, no release
        /// with the configured name, or no matching asset in it. HTTP failures from either request
        /// propagate out unchanged.
        /// </summary>
        public async Task BaixarUltimaReleaseAsync(string diretorio)
        {
            if (string.IsNullOrEmpty(diretorio))
                throw new ArgumentException(Textos.MsgDiretorioVazio(), Textos.ParamDiretorio());

            GerenciadorTelemetriaObservability.LogarSeAtivo(
                Textos.LogInicioPrefixo() + this.nomeRelease + Textos.SeparadorRepositorio() + this.repositorio + Textos.SeparadorDiretorio() + diretorio + Textos.Sufixo(),
                Thread.CurrentThread.Name, 
                Textos.CategoriaInicio(), 
                Textos.OrigemLog(), 
                null);

            // Validações adicionais de segurança
            if (!Path.IsPathRooted(diretorio))
                throw new ArgumentException(Textos.MsgDiretorioNaoAbsoluto(),
                    Textos.ParamDiretorio());

            // Tests each character that Path reports as invalid against the directory string. Any
            // single match rejects the whole path.
            if (Path.GetInvalidPathChars().Any(diretorio.Contains))
                throw new ArgumentException(Textos.MsgDiretorioCaracteresInvalidos(), 
                        Textos.ParamDiretorio());

            if (!Directory.Exists(diretorio))
            {
                GerenciadorTelemetriaObservability.LogarSeAtivo(
                    Textos.LogCriandoDiretorio() + diretorio, 
                    Thread.CurrentThread.Name, 
                    Textos.CategoriaCriandoDiretorio(), 
                    Textos.OrigemLog(), 
                    null);

                // CreateDirectory also creates any missing parent directories, so a deep path that
                // does not exist yet is accepted.
                Directory.CreateDirectory(diretorio);
            }

            GerenciadorTelemetriaObservability.LogarSeAtivo(
                Textos.LogBuscandoReleases() + this.repositorio + Textos.Sufixo(), 
                Thread.CurrentThread.Name, 
                Textos.CategoriaBuscandoReleases(),
                Textos.OrigemLog(), 
                null);
            
            // Returns null rather than an empty list when nothing was found, which is why the next
            // check covers both cases.
            var releases = await this.ListarReleasesAsync();

            if (releases == null || !releases.Any())
                throw new FileNotFoundException(
                    Textos.MsgNenhumaRelease() + this.repositorio + Textos.Sufixo());

            // Sorting newest-first before FirstOrDefault makes the latest published release win
            // among several sharing the name. Example: two releases named "estavel" published on
            // different days yield the later one.
            var release = releases
                .OrderByDescending(r => r.PublishedAt)
                .FirstOrDefault(r => r.Name.Equals(this.nomeRelease, StringComparison.OrdinalIgnoreCase));

            if (release == null)
                throw new FileNotFoundException(
                    Textos.MsgReleaseNaoEncontrada() + this.nomeRelease +
                    Textos.SeparadorReleaseRepositorio() + this.repositorio + Textos.Sufixo());

            var asset = release?.Assets.FirstOrDefault(a => a.Name.Equals(this.nomeArquivo, StringComparison.OrdinalIgnoreCase));

            if (asset == null)
                throw new FileNotFoundException(
                    Textos.MsgAssetNaoEncontrado() + this.nomeArquivo + 
                    Textos.SeparadorAssetRelease() + this.nomeRelease +
                    Textos.SeparadorRepositorio() + this.repositorio + Textos.Sufixo());

            GerenciadorTelemetriaObservability.LogarSeAtivo(
                Textos.LogAssetEncontrado() + asset.Name + Textos.SeparadorAssetInfo() + asset.Size + Textos.SufixoAssetInfo(),
                Thread.CurrentThread.Name, 
                Textos.CategoriaAssetEncontrado(), 
                Textos.OrigemLog(), 
                null);

            // The file is saved under the configured name, not under asset.Name, so its casing
            // follows the configuration even when the asset's casing differs.
            await this.BaixarAssetAsync(asset.Id, Path.Combine(diretorio, this.nomeArquivo));

            GerenciadorTelemetriaObservability.LogarSeAtivo(
                Textos.LogDownloadConcluido() + this.nomeArquivo + Textos.SeparadorDownloadConcluido() + this.nomeRelease + Textos.SufixoDownloadConcluido(),
                Thread.CurrentThread.Name, 
                Textos.CategoriaDownloadConcluido(), 
                Textos.OrigemLog(), 
                null);
        }
        
        #endregion

        #region Métodos Privados

        /// <summary>
        /// Requests pages 1, 2, 3… until a page comes back empty, null or with fewer than 100
        /// entries, or until 60 seconds have passed. It returns the accumulated list, or null when
        /// it is empty.
        /// </summary>
        private async Task<List<GithubUpdate.GithubRelease>> ListarReleasesAsync()
        {
            GerenciadorTelemetriaObservability.LogarSeAtivo(
                Textos.LogListandoReleases() + this.repositorio + Textos.Sufixo(),
                Thread.CurrentThread.Name, 
                Textos.CategoriaListandoReleases(), 
                Textos.OrigemLog(), 
                null);

            // Configuração do handler e cliente HTTP
            using (var httpClientHandler = new HttpClientHandler())
            {
                // Proxy is null when proxying is disabled, and UseProxy follows the same flag.
                // ObterProxy is called here, so the settings are read again each time a listing
                // starts.
                httpClientHandler.Proxy = ObterProxy();
                httpClientHandler.UseProxy = ConfiguracaoProxy.UsarProxy;

                using (var cliente = new HttpClient(httpClientHandler))
                {
                    cliente.DefaultRequestHeaders.UserAgent.ParseAdd(this.userAgent);
                    cliente.DefaultRequestHeaders.Authorization =
                        new System.Net.Http.Headers.AuthenticationHeaderValue(Textos.EsquemaAutenticacao(), this.token);

                    var releases = new List<GithubUpdate.GithubRelease>();
                    int pagina = 1;
                    var continuar = true;
                    var inicio = DateTime.UtcNow;
            
                    // Elapsed time is only checked between pages, so a single slow GetStringAsync
                    // is not cut off by the 60-second bound. When the bound is hit, the pages
                    // gathered so far are still returned.
                    while (continuar && (DateTime.UtcNow - inicio).TotalSeconds < 60)
                    {
                        var url = string.Format(Textos.UrlReleasesFormato(), Textos.UrlBaseApi(), this.repositorio, pagina);

                        // GetStringAsync throws HttpRequestException on a non-success status, so a
                        // bad token or unknown repository ends the listing with an exception, not
                        // a null result.
                        var json = await cliente.GetStringAsync(url);

                        if (string.IsNullOrEmpty(json))
                        {
                            GerenciadorTelemetriaObservability.LogarSeAtivo(
                                string.Format(Textos.LogRespostaVaziaFormato(), this.repositorio, pagina),
                                Thread.CurrentThread.Name, 
                                Textos.CategoriaSemReleases(), 
                                Textos.OrigemLog(), 
                                null);
                            // Leaving through break skips the page-size logic. Releases gathered
                            // from earlier pages are kept.
                            break;
                        }

                        var paginaReleases = 
                            JsonConvert.DeserializeObject<List<GithubUpdate.GithubRelease>>(json);
                
                        // Deserialization yields null for a JSON null body, and an empty array
                        // means the previous page was exactly full. Example: with 200 releases,
                        // pages 1 and 2 each return 100, and page 3 returns empty and stops the
                        // loop.
                        if (paginaReleases is null || paginaReleases.Count == 0)
                        {
                            continuar = false;
                        }
                        else
                        {
                            releases.AddRange(paginaReleases);
                    
                            // A short page is taken as the last one. Example: 250 releases give
                            // pages of 100, 100 and 50, so the loop stops after page 3 without
                            // requesting page 4.
                            if (paginaReleases.Count < 100) continuar = false;
                            else pagina++;
                        }
                    }

                    // Elapsed time is measured again after the loop, so this also fires when the
                    // final page simply arrived after the 60-second mark.
                    if ((DateTime.UtcNow - inicio).TotalSeconds >= 60)
                    {
                        GerenciadorTelemetriaObservability.LogarSeAtivo(
                            Textos.LogTempoEsgotado() + this.repositorio + Textos.Sufixo(),
                            Thread.CurrentThread.Name, 
                            Textos.CategoriaTempoEsgotado(), 
                            Textos.OrigemLog(), 
                            null);
                    }

                    if (releases.Count == 0)
                    {
                        GerenciadorTelemetriaObservability.LogarSeAtivo(
                            Textos.LogNenhumaRelease() + this.repositorio + Textos.Sufixo(), 
                            Thread.CurrentThread.Name, 
                            Textos.CategoriaSemReleases(),
                            Textos.OrigemLog(), 
                            null);
                
                        // Callers must handle null here. BaixarUltimaReleaseAsync turns it into a
                        // FileNotFoundException.
                        return null;
                    }

                    GerenciadorTelemetriaObservability.LogarSeAtivo(
                        Textos.LogReleasesObtidas() + this.repositorio + Textos.Sufixo(),
                        Thread.CurrentThread.Name, 
                        Textos.CategoriaReleasesObtidas(),
                        Textos.OrigemLog(), 
                        null);

                    return releases;
                }
            }
        }
        
        /// <summary>
        /// Obtém o proxy configurado, ou null quando o uso de proxy está desativado
        /// </summary>
        /// <returns>Proxy configurado</returns>
        private static WebProxy ObterProxy()
        {
            // Both HTTP methods call this. When proxying is on, every request carries a WebProxy
            // built from ConfiguracaoProxy's address, port, user and password.
            if (!ConfiguracaoProxy.UsarProxy)
            {
                GerenciadorTelemetriaObservability.LogarSeAtivo(
                    Textos.LogProxyDesativado(), 
                    Thread.CurrentThread.Name, 
                    Textos.CategoriaProxyDesativado(), 
                    Textos.OrigemLog(), 
                    null);

                return null;
            }
            else
            {
                GerenciadorTelemetriaObservability.LogarSeAtivo(
                    string.Format(Textos.LogProxyAtivoFormato() 
                                   , ConfiguracaoProxy.Endereco, ConfiguracaoProxy.Porta),
                    Thread.CurrentThread.Name, 
                    Textos.CategoriaProxyAtivo(), 
                    Textos.OrigemLog(), 
                    null);

                return new WebProxy(ConfiguracaoProxy.Endereco, ConfiguracaoProxy.Porta)
                {
                    Credentials = new NetworkCredential(ConfiguracaoProxy.Usuario, ConfiguracaoProxy.Senha)
                };
            }
        }
        
        /// <summary>
        /// Fetches the asset by numeric id from the repository's asset endpoint and copies the
        /// response body straight into the target file.
        /// </summary>
        private async Task BaixarAssetAsync(int idAsset, string caminhoArquivo)
        {
            GerenciadorTelemetriaObservability.LogarSeAtivo(
                string.Format(Textos.LogInicioDownloadAssetFormato(), idAsset, caminhoArquivo),
                Thread.CurrentThread.Name, 
                Textos.CategoriaInicioDownloadAsset(), 
                Textos.OrigemLog(), 
                null);

            // Configuração do handler e cliente HTTP
            using (var httpClientHandler = new HttpClientHandler())
            {
                httpClientHandler.Proxy = ObterProxy();
                httpClientHandler.UseProxy = ConfiguracaoProxy.UsarProxy;

                using (var TClient = new HttpClient(httpClientHandler))
                {  // Adiciona cabeçalhos necessários
                    TClient.DefaultRequestHeaders.UserAgent.ParseAdd(this.userAgent);
                    // The Accept header value comes from Textos and is sent only on this request,
                    // not on the release listing.
                    TClient.DefaultRequestHeaders.Accept.ParseAdd(Textos.CabecalhoAcceptDownload());
                    TClient.DefaultRequestHeaders.Authorization =
                        new System.Net.Http.Headers.AuthenticationHeaderValue(
                            Textos.EsquemaAutenticacao(), 
                            this.token);

                    // FileMode.Create truncates or creates the file before the request is sent. A
                    // failed response therefore leaves an empty file at the path, not the previous
                    // contents.
                    using (var TFileStream = new FileStream(caminhoArquivo, 
                                                           FileMode.Create, 
                                                           FileAccess.Write, 
                                                           FileShare.None))
                    {
                        using (var THttpResponse = await TClient.GetAsync(
                            string.Format(
                                Textos.UrlAssetFormato(),
                                Textos.UrlBaseApi(),
                                this.repositorio, 
                                idAsset)))
                        {
                            // Throws HttpRequestException for any non-2xx status before a single
                            // byte is copied into the file.
                            THttpResponse.EnsureSuccessStatusCode();

                            GerenciadorTelemetriaObservability.LogarSeAtivo(
                                string.Format(Textos.LogRespostaAssetFormato(), idAsset, caminhoArquivo),
                                Thread.CurrentThread.Name, 
                                Textos.CategoriaRespostaAsset(), 
                                Textos.OrigemLog(), 
                                null);

                            // Copies the body by streaming, so the asset does not have to fit in
                            // memory. The file is flushed and closed when the surrounding using
                            // block disposes the stream.
                            await THttpResponse.Content.CopyToAsync(TFileStream);

                            GerenciadorTelemetriaObservability.LogarSeAtivo(
                                string.Format(Textos.LogDownloadAssetConcluidoFormato(), idAsset, caminhoArquivo),
                                Thread.CurrentThread.Name, 
                                Textos.CategoriaDownloadAssetConcluido(), 
                                Textos.OrigemLog(), 
                                null);
                        }
                    }
                }
            }
        }
        #endregion
    }
}
