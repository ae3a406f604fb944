/*
 * Drives the backup web API for one file's multipart upload. Inicializa picks the environment, the
 * base URL (a registry value, or the default) and the matching API key, and copies proxy settings
 * when needed. RegistraEnvio must succeed first, because it stores the UploadId in IdBackup, which
 * every later route embeds. EnviaParte sends each part by fetching a per-part URL from the API,
 * PUTting the bytes there and checking the returned ETag against a local MD5. FinalizaEnvio pages
 * through the stored parts with ListaArquivosEnviados and sends their numbers and ETags to close
 * the upload; ObtemPartesEnviadas returns that listing as part-number-to-size pairs.
 */
using System;
using System.Collections.Generic;
using System.IO;
using BackupNuvem.Banco;
using Newtonsoft.Json;
using Internet;
using System.Web;
using Textos;
using ServicoBackupNuvem;
using 꺢;

namespace BackupNuvem.Comum
{
    public class API
    {
        private const string URL_API = "https://backupnuvemapi.example";
        public  const  string DOMINIO_AMAZON = "*.amazonaws.com";
        public  const    int PARTE_INICIAL = 0;
        /// <summary>
        /// 1024 * 1024 * 10 = 10,485,760 bytes per part.
        /// </summary>
        public  const    int TAMANHO_PARTE = (1024 * 1024) * 10;
        /// <summary>
        /// Together with TAMANHO_PARTE this spans 10,485,760 × 10,000 = 104,857,600,000 bytes.
        /// </summary>
        public  const    int MAXIMO_PARTES = 10000;
        public  const    int MAXIMO_TENTATIVAS = 6;
        public  const    int MAXIMO_THREADS = 3;
        public  const    int INTERVALO_TENTATIVAS = 2;
        
        /// <summary>
        /// Page size sent with every listing request in ListaArquivosEnviados.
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
        /// The path and client identifier feed registration and the part routes. NomeArquivo keeps
        /// only the file-name portion of the path, e.g. C:\dados\base.bak gives base.bak.
        /// </summary>
        public API(string pCaminhoArquivo, Guid pIdentificador)
        {
            this.CaminhoArquivo = pCaminhoArquivo;
            this.NomeArquivo = Path.GetFileName(this.CaminhoArquivo);
            this.IdentificadorCliente = pIdentificador;
            this.Inicializa();
        }

        /// <summary>
        /// Leaves path, file name and identifier unset. TestaConexao only needs UrlApi and
        /// ChaveApi, which this constructor still sets.
        /// </summary>
        public API()
        {
            this.Inicializa();
        }

        private void Inicializa()
        {
            // Ambiente has to be set before ObtemChaveApi runs, because the key is chosen from it.
            this.Ambiente = EnvironmentInfo.GetEnvironment();
            this.UrlApi = this.ObtemUrlApi();
            this.ChaveApi = this.ObtemChaveApi();
            // Proxy settings are copied into the static DadosProxy only when
            // DadosAplicacao.ibDominioWeb is false and funcoesWeb.Internet returns data.
            if (!DadosAplicacao.ibDominioWeb)
            {
                DadosInternet dadosInternet = funcoesWeb.Internet;
                if (dadosInternet != null)
                {
                    DadosProxy.ibUtilizaProxy = dadosInternet.ibUsaProxy;
                    if (DadosProxy.ibUtilizaProxy)
                    {
                        DadosProxy.isEndereco = dadosInternet.isEndereco;
                        // A port that does not parse as an int leaves DadosProxy.iiPorta at its
                        // previous value.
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
            // Any environment that matches neither the development nor the homologation text gets
            // the production key.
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
            // A non-empty registry value takes precedence; a null or empty one falls back to
            // Texto.urlApiPadrao.
            string valorConfigurado = RegistroSistema.LerValor(Texto.chaveConfiguracaoUrl(), 1);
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

        /// <summary>
        /// Builds the registration body. key is the file name, and metadata carries the client
        /// identifier as a string, the environment, file name, product name and full version.
        /// </summary>
        private string MontaDadosRegistro()
        {
            respostaserve q = new respostaserve();
            respostaserve_chave w = new respostaserve_chave();
            q.key = this.NomeArquivo;
            w.sequencialbackup = this.IdentificadorCliente.ToString();
            w.Ambiente = this.Ambiente;
            w.nomearquivo = this.NomeArquivo;
            w.Produto = Texto.nomeAplicacao();
            w.Versao = DadosAplicacao.getVersaoAtualCompleta();
            q.metadata = w;

            return JsonConvert.SerializeObject(q);
        }

        public Retorno RegistraEnvio()
        {
            Retorno retorno = new Retorno();
            RequisicaoResposta resp = null;
            Requisicao r = new Requisicao(this.UrlApi + Texto.rotaRegistro());
            r.addHeader(Texto.cabecalhoChave(), this.ChaveApi);
            r.Method = Requisicao.EMethod.POST;
            r.ContentType = Texto.tipoConteudoJson();
            r.PostData = this.MontaDadosRegistro();
            resp = r.ExecutaRequisicao(true, false);
            // Only 201 counts as success; any other status, 200 included, leaves IdBackup
            // unchanged and ibSucesso false.
            bool bRetOk = (resp.StatusCode == 201);
            if (bRetOk)
            {
                listpart_resposta obj = JsonConvert.DeserializeObject<listpart_resposta>(resp.Conteudo);
                // IdBackup goes into every later route and into CriaConexaoEnvio, so parts cannot
                // be sent or listed until this succeeds.
                this.IdBackup = obj.UploadId;
                retorno.isMensagemRetorno = this.IdBackup;
            }
            retorno.ibSucesso = bRetOk;
            return retorno;
        }

        /// <summary>
        /// Asks the API for the URL that part p must be PUT to. On 200, the body, with the
        /// Texto.caractereRemovido text stripped out, is returned in isMensagemRetorno.
        /// </summary>
        private Retorno ObtemUrlUpload(int p)
        {
            Retorno retorno = new Retorno();
            RequisicaoResposta resp = null;
            // The backup id and the file name are both escaped before going into the path.
            Requisicao r = new Requisicao(this.UrlApi + Texto.rotaBackups() + HttpUtility.UrlEncode(this.IdBackup) + Texto.rotaArquivo() + Uri.EscapeDataString(this.NomeArquivo) + Texto.rotaParte() + p.ToString());
            r.Method = Requisicao.EMethod.GET;
            r.addHeader(Texto.cabecalhoChave(), this.ChaveApi);

            resp = r.ExecutaRequisicao(true, false);
            bool bRetOk = (resp.StatusCode == 200);
            if (bRetOk)
            {
                string conteudoRet = resp.Conteudo.Replace(Texto.caractereRemovido(), Texto.textoInicial());
                retorno.isMensagemRetorno = conteudoRet;
            }
            retorno.ibSucesso = bRetOk;
            return retorno;
        }

        /// <summary>
        /// Sends c as part p in two steps: the URL lookup, then a PUT to that URL through
        /// ExecutaUploadAmazonS3. ExecutaUploadAmazonS3 also receives ir_bProcessando by reference
        /// and pParametroEnvio.
        /// </summary>
        public Retorno EnviaParte(int p, byte[] c, ref bool ir_bProcessando, int pParametroEnvio = 0)
        {
            Retorno retorno = new Retorno();
            bool Continua = true;
            RequisicaoResposta resp = null;
            try
            {
                retorno = this.ObtemUrlUpload(p);
            }
            catch (Exception e)
            {
                // An exception from the lookup is caught, and its message is kept in the fresh
                // Retorno instead of propagating.
                retorno.isMensagemRetorno = Texto.msgErroUrlUpload() + e.Message;
            }
            if (retorno.ibSucesso)
            {
                Requisicao r = new Requisicao(retorno.isMensagemRetorno);
                r.Method = Requisicao.EMethod.PUT;
                resp = r.ExecutaUploadAmazonS3(c, ref ir_bProcessando, pParametroEnvio);
                Continua = (resp.StatusCode == 200);
                // The HTTP status is stored whatever the outcome, so callers can tell failure
                // kinds apart.
                retorno.iiCodigoAdicional = resp.StatusCode;
                if (!Continua)
                {
                    RespostaErro objRet = null;
                    // A status of -1 gets the raw headers, message, status and body. Any other
                    // failure status is parsed by LeErro as an XML error with code, message,
                    // resource and request id.
                    if (resp.StatusCode == -1)
                    {
                        retorno.isMensagemRetorno = Texto.msgFalhaCabecalhos() + resp.Headers?.ToString() + Texto.msgFalhaMensagem() + resp.Mensagem + Texto.msgFalhaStatus() + resp.StatusCode.ToString() + Texto.msgFalhaConteudo() + resp.Conteudo;
                    }
                    else
                    {
                        objRet = this.LeErro(resp.Conteudo);
                        retorno.isMensagemRetorno = Texto.msgErroCodigo() + objRet.Codigo + Texto.msgErroMensagem() + objRet.Mensagem + Texto.msgErroRecurso() + objRet.Recurso + Texto.msgErroIdRequisicao() + objRet.IdRequisicao;
                    }
                }
                else
                {
                    // On 200, the ETag header becomes the message, and the surrounding quotes are
                    // trimmed before it is compared.
                    retorno.isMensagemRetorno = resp.Headers[Texto.cabecalhoETag()].ToString();
                    string sHead = retorno.isMensagemRetorno?.Trim('"');
                    string sMD5 = CalculaMd5(c, c.Length);
                    // The part fails unless the trimmed ETag equals the lowercase hex MD5
                    // character for character, so an uppercase ETag also fails. On a mismatch the
                    // message holds both values.
                    if (sHead != sMD5)
                    {
                        Continua = false;
                        retorno.isMensagemRetorno = Texto.msgHashDivergente() + retorno.isMensagemRetorno + Texto.msgHashCalculado() + sMD5;
                    }
                }
                retorno.ibSucesso = Continua;
            }
            return retorno;
        }

        /// <summary>
        /// Hashes the first c bytes of p. BitConverter.ToString gives uppercase hex pairs with
        /// separators; the Texto.separadorHash text is removed and the result is lowercased for
        /// comparison with the ETag.
        /// </summary>
        internal static string CalculaMd5(byte[] p, int c)
        {
            using (var md5 = System.Security.Cryptography.MD5.Create())
            {
                return BitConverter.ToString(md5.ComputeHash(p, 0, c)).Replace(Texto.separadorHash(), Texto.textoInicial()).ToLowerInvariant();
            }
        }

        /// <summary>
        /// Passes the same URL, key, upload id and file name, so it needs IdBackup from
        /// RegistraEnvio.
        /// </summary>
        public S3SubidaClient CriaConexaoEnvio()
        {
            return new S3SubidaClient(this.UrlApi, this.ChaveApi, this.IdBackup, this.NomeArquivo);
        }

        /// <summary>
        /// Pages through the stored parts REGISTROS_POR_PAGINA at a time, starting at marker 0 and
        /// continuing from NextPartNumberMarker while IsTruncated is true. The list is always
        /// replaced with a new one first, and every page read is appended to it.
        /// </summary>
        public Retorno ListaArquivosEnviados(ref List<listpart_resposta> qr_lstObjRetorno)
        {
            Retorno retorno = new Retorno();
            bool bCheckLocal = true;
            bool bRetOk = false;
            int RegAtual = 0;
            string sURI = Texto.textoInicial();
            qr_lstObjRetorno = new List<listpart_resposta>();
            while (bCheckLocal)
            {
                bool blForceFail = false;

                RequisicaoResposta resp = null;
                sURI = Texto.rotaBackups() + HttpUtility.UrlEncode(this.IdBackup) + Texto.rotaListaArquivo() +
                        Uri.EscapeDataString(this.NomeArquivo) + Texto.parametroQuantidade() + REGISTROS_POR_PAGINA.ToString() + Texto.parametroInicio() + RegAtual.ToString();

                Requisicao r = new Requisicao(this.UrlApi + sURI);
                r.Method = Requisicao.EMethod.GET;
                r.addHeader(Texto.cabecalhoChave(), this.ChaveApi);

                resp = r.ExecutaRequisicao(true, false);
                bRetOk = (resp.StatusCode == 200);
                if (bRetOk)
                {
                    listpart_resposta objRet = JsonConvert.DeserializeObject<listpart_resposta>(resp.Conteudo);
                    qr_lstObjRetorno.Add(objRet);
                    
                    // A page without IsTruncated, or without NextPartNumberMarker, ends the loop
                    // as a failure. Even the last page (IsTruncated false) must carry a marker, or
                    // the whole listing reports failure while keeping the pages already read.
                    if (objRet.IsTruncated.HasValue)
                    {
                        bCheckLocal = objRet.IsTruncated.Value;
                        if (objRet.NextPartNumberMarker.HasValue)
                        {
                            // The marker is cast to int and becomes the start parameter of the
                            // next request.
                            RegAtual = (int)objRet.NextPartNumberMarker.Value;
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
            retorno.ibSucesso = bRetOk;
            return retorno;
        }

        /// <summary>
        /// Builds the completion body with one entry per listed part (its ETag and part number) in
        /// listing order, skipping pages whose Parts is null. If the listing fails, the
        /// Texto.textoInicial value is returned instead of JSON.
        /// </summary>
        private string MontaListaArquivos()
        {
            string retorno = Texto.textoInicial();

            respostaserve objEnvio = new respostaserve();
            token_multipart envioPai = new token_multipart();
            objEnvio.key = this.NomeArquivo;
            envioPai.Partes = new List<respostaserve_part_tag>();
            List<listpart_resposta> lstObjRetorno = null;
            if (this.ListaArquivosEnviados(ref lstObjRetorno).ibSucesso)
            {
                if (lstObjRetorno != null)
                {
                    foreach (listpart_resposta itemRetorno in lstObjRetorno)
                    {
                        if (itemRetorno.Parts == null)
                        {
                            continue;
                        }
                        foreach (S3Part itemPendente in itemRetorno.Parts)
                        {
                            respostaserve_part_tag envioArquivoAtual = new respostaserve_part_tag();
                            envioArquivoAtual.ETag = itemPendente.ETag;
                            envioArquivoAtual.numeroParte = itemPendente.PartNumber;
                            envioPai.Partes.Add(envioArquivoAtual);
                        }
                    }
                }
                objEnvio.multipartUpload = envioPai;
                retorno = JsonConvert.SerializeObject(objEnvio);
            }
            return retorno;
        }

        /// <summary>
        /// Closes the upload using the body from MontaListaArquivos, so a failed listing sends that
        /// initial text instead of a part list. On 200, the ETag from the response becomes the
        /// message.
        /// </summary>
        public Retorno FinalizaEnvio()
        {
            Retorno retorno = new Retorno();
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
                listpart_resposta envioDestino = JsonConvert.DeserializeObject<listpart_resposta>(resp.Conteudo);
                retorno.isMensagemRetorno = envioDestino.ETag;
            }
            retorno.ibSucesso = bRetOk;
            return retorno;
        }

        /// <summary>
        /// Works like ObtemUrlUpload, but fetches a URL from the test route, stripped the same way.
        /// </summary>
        private Retorno ObtemUrlTeste()
        {
            Retorno retorno = new Retorno();
            RequisicaoResposta resp = null;
            Requisicao r = new Requisicao(this.UrlApi + Texto.rotaTeste());
            r.Method = Requisicao.EMethod.GET;
            r.addHeader(Texto.cabecalhoChave(), this.ChaveApi);
            resp = r.ExecutaRequisicao(true, false);
            bool bRetOk = (resp.StatusCode == 200);
            if (bRetOk)
            {
                string conteudoRet = resp.Conteudo.Replace(Texto.caractereRemovido(), Texto.textoInicial());
                retorno.isMensagemRetorno = conteudoRet;
            }
            retorno.ibSucesso = bRetOk;
            return retorno;
        }


        /// <summary>
        /// Succeeds only if both steps return 200: the API hands out a test URL, then a GET to that
        /// URL is made without the API key header.
        /// </summary>
        public Retorno TestaConexao()
        {
            Retorno retorno = new Retorno();
            retorno = this.ObtemUrlTeste();
            if (retorno.ibSucesso)
            {
                RequisicaoResposta resp = null;
                Requisicao r = new Requisicao(retorno.isMensagemRetorno);
                r.Method = Requisicao.EMethod.GET;
                resp = r.ExecutaRequisicao(true, false);
                retorno.ibSucesso = (resp.StatusCode == 200);
            }
            return retorno;
        }

        /// <summary>
        /// Maps part number to size for every listed part. The dictionary is always new and stays
        /// empty when the listing fails.
        /// </summary>
        public Retorno ObtemPartesEnviadas(out Dictionary<int, long> codigosAgendados)
        {
            codigosAgendados = new Dictionary<int, long>();
            List<listpart_resposta> lstObjRetorno = null;
            Retorno retorno = this.ListaArquivosEnviados(ref lstObjRetorno);
            if (retorno.ibSucesso && lstObjRetorno != null)
            {
                foreach (listpart_resposta envioPai in lstObjRetorno)
                {
                    AdicionaPartes(envioPai, codigosAgendados);
                }
            }
            return retorno;
        }

        private static void AdicionaPartes(listpart_resposta v, Dictionary<int, long> w)
        {
            if (v.Parts == null)
            {
                return;
            }
            foreach (S3Part k in v.Parts)
            {
                // Parts missing either number or size are skipped; a repeated part number keeps
                // the last size seen.
                if (k.PartNumber.HasValue
                     && k.Size.HasValue)
                {
                    w[(int)k.PartNumber.Value] = k.Size.Value;
                }
            }
        }

        /// <summary>
        /// Parses the error body as XML into a RespostaErro through Utils.XMLParaObjeto, using the
        /// target's runtime type.
        /// </summary>
        private RespostaErro LeErro(string r_sResposta)
        {
            RespostaErro objEnvioDestino = new RespostaErro();
            objEnvioDestino = (RespostaErro)Utils.XMLParaObjeto(r_sResposta, objEnvioDestino.GetType());
            return objEnvioDestino;
        }
    }
}
