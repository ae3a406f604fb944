using System;
using System.Collections.Generic;
using System.IO;
using ConexoesDBODBC.Configurador;
using BackupNuvem.Banco;
using Newtonsoft.Json;
using Internet;
using System.Web;
using Textos;

namespace BackupNuvem.Comum
{
    /// <summary>
    /// Client for the backup backend. It registers an upload, gets a presigned address for each
    /// part, uploads and checks parts, lists the sent parts and finalizes.
    /// </summary>
    public class API
    {
        private const string URL_API = "https://backupnuvemapi.example";
        public  const  string DOMINIO_AMAZON = "*.amazonaws.com";
        public  const    int PARTE_INICIAL = 0;
        /// <summary>
        /// 10 MiB per part. With MAXIMO_PARTES of 10000, the largest file is about 100,000 MiB.
        /// </summary>
        public  const    int TAMANHO_PARTE = (1024 * 1024) * 10;
        public  const    int MAXIMO_PARTES = 10000;
        public  const    int MAXIMO_TENTATIVAS = 6;
        public  const    int MAXIMO_THREADS = 3;
        public  const    int INTERVALO_TENTATIVAS = 2;
        
        /// <summary>
        /// Page size for listing sent parts.
        /// </summary>
        private const    int REGISTROS_POR_PAGINA = 1000;

        private string _chaveApi;
        private string _urlApi;
        private string _ambiente;
        private string _caminhoArquivo;
        private string _nomeArquivo;
        private string _idBackup;
        private Guid _identificadorCliente;

        private string ChaveApi { get => _chaveApi; set => _chaveApi = value; }

        public string UrlApi { get => _urlApi; set => _urlApi = value; }

        private string Ambiente { get => _ambiente; set => _ambiente = value; }

        private string CaminhoArquivo { get => _caminhoArquivo; set => _caminhoArquivo = value; }

        private string NomeArquivo { get => _nomeArquivo; set => _nomeArquivo = value; }

        public string IdBackup { get => _idBackup; set => _idBackup = value; }

        private Guid IdentificadorCliente { get => _identificadorCliente; set => _identificadorCliente = value; }

        /// <summary>
        /// Use this constructor for uploads. The parameterless one leaves the file name and client
        /// empty and fits only calls like TestaConexao.
        /// </summary>
        public API(string pCaminhoArquivo, Guid pIdentificador)
        {
            this.CaminhoArquivo = pCaminhoArquivo;
            this.NomeArquivo = Path.GetFileName(this.CaminhoArquivo);
            this.IdentificadorCliente = pIdentificador;
            this.Inicializa();
        }

        public API()
        {
            this.Inicializa();
        }

        private void Inicializa()
        {
            this.Ambiente = ConfiguracaoAmbiente.Obtem();
            this.UrlApi = this.ObtemUrlApi();
            this.ChaveApi = this.ObtemChaveApi();
            // Proxy settings go into static DadosProxy, so they affect every request in the
            // process, not just this instance.
            if (!Execucao.IgnoraProxy())
            {
                DadosInternet dadosInternet = ConfiguracaoInternet.Carrega();
                if (dadosInternet != null)
                {
                    DadosProxy.ibUtilizaProxy = dadosInternet.ibUsaProxy;
                    if (DadosProxy.ibUtilizaProxy)
                    {
                        DadosProxy.isEndereco = dadosInternet.isEndereco;
                        // If the port does not parse, the previous DadosProxy.iiPorta is kept.
                        if (int.TryParse(dadosInternet.isPorta, out int porta))
                        {
                            DadosProxy.iiPorta = porta;
                        }
                        DadosProxy.isUsuario = dadosInternet.isUsuario;
                        DadosProxy.isSenha = dadosInternet.isSenha;
                    }
                }
            }
        }

        private string ObtemChaveApi()
        {
            string retorno = Texto.textoInicial();
            string ambiente = this.Ambiente;
            if (ambiente == Texto.ambienteDesenvolvimento())
            {
                retorno = ChavesApi.Desenvolvimento();
            }
            else if (ambiente == Texto.ambienteHomologacao())
            {
                retorno = ChavesApi.Homologacao();
            }
            else
            {
                retorno = ChavesApi.Producao();
            }
            return retorno;
        }

        private string ObtemUrlApi()
        {
            string retorno = Texto.textoInicial();
            string valorConfigurado = Configuracao.LeValor(Texto.chaveConfiguracaoUrl(), 1);
            // A configured URL takes priority over the built-in default.
            if (!string.IsNullOrEmpty(valorConfigurado))
            {
                retorno = valorConfigurado;
            }
            else
            {
                retorno = Texto.urlApiPadrao();
            }
            return retorno;
        }

        private string MontaDadosRegistro()
        {
            EnvioRequisicao q = new EnvioRequisicao();
            DadosCliente w = new DadosCliente();
            q.NomeArquivo = this.NomeArquivo;
            w.Identificador = this.IdentificadorCliente.ToString();
            w.Ambiente = this.Ambiente;
            w.NomeArquivo = this.NomeArquivo;
            w.Aplicacao = Texto.nomeAplicacao();
            w.Versao = Execucao.Versao().ToString();
            q.Cliente = w;

            return JsonConvert.SerializeObject(q);
        }

        public RetornoOperacao RegistraEnvio()
        {
            RetornoOperacao retorno = new RetornoOperacao();
            RequisicaoResposta resp = null;
            Requisicao r = new Requisicao(this.UrlApi + Texto.rotaRegistro());
            r.addHeader(Texto.cabecalhoChave(), this.ChaveApi);
            r.Method = Requisicao.EMethod.POST;
            r.ContentType = Texto.tipoConteudoJson();
            r.PostData = this.MontaDadosRegistro();
            // Only 201 Created counts as a successful registration. IdBackup is set only then, and
            // every later route depends on it.
            resp = r.ExecutaRequisicao(true, false);
            bool bRetOk = (resp.StatusCode == 201);
            if (bRetOk)
            {
                RespostaEnvio obj = JsonConvert.DeserializeObject<RespostaEnvio>(resp.Conteudo);
                this.IdBackup = obj.IdBackup;
                retorno.Mensagem = this.IdBackup;
            }
            retorno.Sucesso = bRetOk;
            return retorno;
        }

        private RetornoOperacao ObtemUrlUpload(int p)
        {
            RetornoOperacao retorno = new RetornoOperacao();
            RequisicaoResposta resp = null;
            // The backup id is URL-encoded but the file name is inserted as is.
            Requisicao r = new Requisicao(this.UrlApi + Texto.rotaBackups() + HttpUtility.UrlEncode(this.IdBackup) + Texto.rotaArquivo() + this.NomeArquivo + Texto.rotaParte() + p.ToString());
            r.Method = Requisicao.EMethod.GET;
            r.addHeader(Texto.cabecalhoChave(), this.ChaveApi);

            resp = r.ExecutaRequisicao(true, false);
            bool bRetOk = (resp.StatusCode == 200);
            if (bRetOk)
            {
                // Strips the given character from the returned address before using it.
                string conteudoRet = resp.Conteudo.Replace(Texto.caractereRemovido(), Texto.textoInicial());
                retorno.Mensagem = conteudoRet;
            }
            retorno.Sucesso = bRetOk;
            return retorno;
        }

        /// <summary>
        /// Gets a presigned address for part p, uploads c with PUT, then checks the returned ETag
        /// against the MD5 of c. A 200 with a different hash still counts as failure.
        /// </summary>
        public RetornoOperacao EnviaParte(int p, byte[] c, ref bool ir_bProcessando, int pParametroEnvio = 0)
        {
            RetornoOperacao retorno = new RetornoOperacao();
            bool Continua = true;
            RequisicaoResposta resp = null;
            try
            {
                // If getting the address throws, Sucesso stays false, so the upload is skipped and
                // the message holds the exception text.
                retorno = this.ObtemUrlUpload(p);
            }
            catch (Exception e)
            {
                retorno.Mensagem = Texto.msgErroUrlUpload() + e.Message;
            }
            if (retorno.Sucesso)
            {
                Requisicao r = new Requisicao(retorno.Mensagem);
                r.Method = Requisicao.EMethod.PUT;
                resp = r.ExecutaUploadAmazonS3(c, ref ir_bProcessando, pParametroEnvio);
                Continua = (resp.StatusCode == 200);
                retorno.StatusCode = resp.StatusCode;
                if (!Continua)
                {
                    ErroAmazon objRet = null;
                    // -1 is the status used when there was no HTTP response, so there is no error
                    // body to parse and the raw details are reported.
                    if (resp.StatusCode == -1)
                    {
                        retorno.Mensagem = Texto.msgFalhaCabecalhos() + resp.Headers?.ToString() + Texto.msgFalhaMensagem() + resp.Mensagem + Texto.msgFalhaStatus() + resp.StatusCode.ToString() + Texto.msgFalhaConteudo() + resp.Conteudo;
                    }
                    else
                    {
                        objRet = this.LeErro(resp.Conteudo);
                        retorno.Mensagem = Texto.msgErroCodigo() + objRet.Codigo + Texto.msgErroMensagem() + objRet.Mensagem + Texto.msgErroRecurso() + objRet.Recurso + Texto.msgErroIdRequisicao() + objRet.IdRequisicao;
                    }
                }
                else
                {
                    retorno.Mensagem = resp.Headers[Texto.cabecalhoETag()].ToString();
                    // The ETag comes back quoted, so the quotes are trimmed before comparing it to
                    // the lowercase hex MD5.
                    string sHead = retorno.Mensagem?.Trim('"');
                    string sMD5 = CalculaMd5(c, c.Length);
                    if (sHead != sMD5)
                    {
                        Continua = false;
                        retorno.Mensagem = Texto.msgHashDivergente() + retorno.Mensagem + Texto.msgHashCalculado() + sMD5;
                    }
                }
                retorno.Sucesso = Continua;
            }
            return retorno;
        }

        /// <summary>
        /// Lowercase hex MD5 of the first c bytes of p, with separators removed, so it matches the
        /// ETag format.
        /// </summary>
        internal static string CalculaMd5(byte[] p, int c)
        {
            using (var md5 = System.Security.Cryptography.MD5.Create())
            {
                return BitConverter.ToString(md5.ComputeHash(p, 0, c)).Replace(Texto.separadorHash(), Texto.textoInicial()).ToLowerInvariant();
            }
        }

        public ConexaoEnvio CriaConexaoEnvio()
        {
            return new ConexaoEnvio(this.UrlApi, this.ChaveApi, this.IdBackup, this.NomeArquivo);
        }

        /// <summary>
        /// Pages through the sent parts REGISTROS_POR_PAGINA at a time, starting at ProximoRegistro
        /// each time. Paging stops when PossuiMais is false. Any non-200 status or missing paging
        /// field fails the whole listing, and the pages already gathered stay in the list.
        /// </summary>
        public RetornoOperacao ListaArquivosEnviados(ref List<RespostaEnvio> qr_lstObjRetorno)
        {
            RetornoOperacao retorno = new RetornoOperacao();
            bool bCheckLocal = true;
            bool bRetOk = false;
            int RegAtual = 0;
            string sURI = Texto.textoInicial();
            qr_lstObjRetorno = new List<RespostaEnvio>();
            while (bCheckLocal)
            {
                bool blForceFail = false;

                RequisicaoResposta resp = null;
                sURI = Texto.rotaBackups() + HttpUtility.UrlEncode(this.IdBackup) + Texto.rotaListaArquivo() +
                        this.NomeArquivo + Texto.parametroQuantidade() + REGISTROS_POR_PAGINA.ToString() + Texto.parametroInicio() + RegAtual.ToString();

                Requisicao r = new Requisicao(this.UrlApi + sURI);
                r.Method = Requisicao.EMethod.GET;
                r.addHeader(Texto.cabecalhoChave(), this.ChaveApi);

                resp = r.ExecutaRequisicao(true, false);
                bRetOk = (resp.StatusCode == 200);
                if (bRetOk)
                {
                    RespostaEnvio objRet = JsonConvert.DeserializeObject<RespostaEnvio>(resp.Conteudo);
                    qr_lstObjRetorno.Add(objRet);
                    
                    if (objRet.PossuiMais.HasValue)
                    {
                        bCheckLocal = objRet.PossuiMais.Value;
                        if (objRet.ProximoRegistro.HasValue)
                        {
                            RegAtual = (int)objRet.ProximoRegistro.Value;
                        }
                        else
                        {
                            blForceFail = true;
                        }
                    }
                    else
                    {
                        blForceFail = true;
                    }
                }
                else
                {
                    blForceFail = true;
                }
                if (blForceFail)
                {
                    bRetOk = false;
                    break;
                }
            }
            retorno.Sucesso = bRetOk;
            return retorno;
        }

        /// <summary>
        /// Finalize body: every part number and hash from all pages. If the listing fails, the body
        /// is empty text.
        /// </summary>
        private string MontaListaArquivos()
        {
            string retorno = Texto.textoInicial();

            EnvioRequisicao objEnvio = new EnvioRequisicao();
            ListaArquivosEnvio envioPai = new ListaArquivosEnvio();
            objEnvio.NomeArquivo = this.NomeArquivo;
            envioPai.Arquivos = new List<ArquivoEnvio>();
            List<RespostaEnvio> lstObjRetorno = null;
            if (this.ListaArquivosEnviados(ref lstObjRetorno).Sucesso)
            {
                if (lstObjRetorno != null)
                {
                    foreach (RespostaEnvio itemRetorno in lstObjRetorno)
                    {
                        if (itemRetorno.Arquivos == null)
                        {
                            continue;
                        }
                        foreach (ArquivoEnviado itemPendente in itemRetorno.Arquivos)
                        {
                            ArquivoEnvio envioArquivoAtual = new ArquivoEnvio();
                            envioArquivoAtual.Hash = itemPendente.Hash;
                            envioArquivoAtual.Parte = itemPendente.Parte;
                            envioPai.Arquivos.Add(envioArquivoAtual);
                        }
                    }
                }
                objEnvio.Arquivos = envioPai;
                retorno = JsonConvert.SerializeObject(objEnvio);
            }
            return retorno;
        }

        /// <summary>
        /// Sends the list of sent parts so the backend can finalize the backup; Resultado holds its
        /// reply.
        /// </summary>
        public RetornoOperacao FinalizaEnvio()
        {
            RetornoOperacao retorno = new RetornoOperacao();
            bool bRetOk = true;
            RequisicaoResposta resp = null;

            string sURI = Texto.rotaBackups() + HttpUtility.UrlEncode(this.IdBackup) + Texto.rotaFinaliza();

            Requisicao r = new Requisicao(this.UrlApi + sURI);
            r.Method = Requisicao.EMethod.PUT;
            r.addHeader(Texto.cabecalhoChave(), this.ChaveApi);
            r.ContentType = Texto.tipoConteudoJson();
            r.PostData = this.MontaListaArquivos();

            resp = r.ExecutaRequisicao(true, false);
            bRetOk = (resp.StatusCode == 200);
            if (bRetOk)
            {
                RespostaEnvio envioDestino = JsonConvert.DeserializeObject<RespostaEnvio>(resp.Conteudo);
                retorno.Mensagem = envioDestino.Resultado;
            }
            retorno.Sucesso = bRetOk;
            return retorno;
        }

        private RetornoOperacao ObtemUrlTeste()
        {
            RetornoOperacao retorno = new RetornoOperacao();
            RequisicaoResposta resp = null;
            Requisicao r = new Requisicao(this.UrlApi + Texto.rotaTeste());
            r.Method = Requisicao.EMethod.GET;
            r.addHeader(Texto.cabecalhoChave(), this.ChaveApi);
            resp = r.ExecutaRequisicao(true, false);
            bool bRetOk = (resp.StatusCode == 200);
            if (bRetOk)
            {
                string conteudoRet = resp.Conteudo.Replace(Texto.caractereRemovido(), Texto.textoInicial());
                retorno.Mensagem = conteudoRet;
            }
            retorno.Sucesso = bRetOk;
            return retorno;
        }


        /// <summary>
        /// Two steps: gets a test address from the API, then does a plain GET on it without the key
        /// header. Success needs 200 on both.
        /// </summary>
        public RetornoOperacao TestaConexao()
        {
            RetornoOperacao retorno = new RetornoOperacao();
            retorno = this.ObtemUrlTeste();
            if (retorno.Sucesso)
            {
                RequisicaoResposta resp = null;
                Requisicao r = new Requisicao(retorno.Mensagem);
                r.Method = Requisicao.EMethod.GET;
                resp = r.ExecutaRequisicao(true, false);
                retorno.Sucesso = (resp.StatusCode == 200);
            }
            return retorno;
        }

        /// <summary>
        /// Map of part number to size for parts already sent. A part that appears more than once
        /// keeps the last value.
        /// </summary>
        public RetornoOperacao ObtemPartesEnviadas(out Dictionary<int, long> codigosAgendados)
        {
            codigosAgendados = new Dictionary<int, long>();
            List<RespostaEnvio> lstObjRetorno = null;
            RetornoOperacao retorno = this.ListaArquivosEnviados(ref lstObjRetorno);
            if (retorno.Sucesso && lstObjRetorno != null)
            {
                foreach (RespostaEnvio envioPai in lstObjRetorno)
                {
                    AdicionaPartes(envioPai, codigosAgendados);
                }
            }
            return retorno;
        }

        private static void AdicionaPartes(RespostaEnvio v, Dictionary<int, long> w)
        {
            if (v.Arquivos == null)
            {
                return;
            }
            foreach (ArquivoEnviado k in v.Arquivos)
            {
                // Entries without a part number or size are skipped.
                if (k.Parte.HasValue
                     && k.Tamanho.HasValue)
                {
                    w[(int)k.Parte.Value] = k.Tamanho.Value;
                }
            }
        }

        private ErroAmazon LeErro(string r_sResposta)
        {
            ErroAmazon objEnvioDestino = new ErroAmazon();
            objEnvioDestino = (ErroAmazon)Utilitarios.Deserializa(r_sResposta, objEnvioDestino.GetType());
            return objEnvioDestino;
        }
    }
}
