/*
 * Uploads a document described by a DataRow in two HTTP steps and records the result. 꽀 checks the
 * token, the JSON metadata column and the document column. 꼻 does the work: MontarJsonEnvio builds
 * the request body, _api.DtoPost sends it with token headers, and LerDadosUpload reads the reply
 * into cv. EnviarDocumento then decodes the document into a temporary file, and EnviarArquivoPost
 * posts that file to the returned upload_url. Only after a successful upload does RegistrarTrilha
 * run an ODBC command tied to the row. Each step logs through _log and reports failure as a
 * GeneralReturns value rather than throwing.
 */
using atendimento.Enums;
using ConexoesDBODBC.Sybase;
using ConexoesDBODBC.Util;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;
using System.Data;
using System.IO;
using System.Net;
using System.Text;

using gv = a.gv;

namespace 꽷
{
    /// <summary>
    /// Overrides the base class hooks 꽀, 꽫 and 꼻 for one action type; the numeric code is handed to
    /// the base constructor.
    /// </summary>
    public class AnexarDocumento : 꼻.ControlePublicar
    {
        public const string 꼱꽞 = "api/br-employee-portal/v2/onvio-bff/document";

        private const string HeaderAutorizacao = "Authorization";
        private const string ChaveTokenUds = "UDSLongToken";

        /// <summary>
        /// Shared sink for every message this class writes; every call passes 1L, 0L and
        /// SolutionCodes.None.
        /// </summary>
        private readonly 꽀.LogGrupo _log;
        /// <summary>
        /// Supplies the token check, the token itself and the DtoPost call to the document
        /// endpoint.
        /// </summary>
        private readonly 꽇.AtendimentoOnvioMethods _api;
        /// <summary>
        /// Session data read for the error text of a failed DtoPost and for the GuidContabil bound
        /// in RegistrarTrilha.
        /// </summary>
        private readonly DadosAcaoOnvioServico _sessao;
        /// <summary>
        /// Connection used only by RegistrarTrilha to run its command.
        /// </summary>
        private readonly MultiConexaoSybase _conexao;

        /// <summary>
        /// Stores the references exactly as given; nothing is checked here, so a null argument only
        /// shows up when that member is first used.
        /// </summary>
        public AnexarDocumento(꽀.LogGrupo log, 꽇.AtendimentoOnvioMethods api, DadosAcaoOnvioServico sessao, MultiConexaoSybase conexao,
            int codigo) : base(codigo)
        {
            this._log = log;
            this._api = api;
            this._sessao = sessao;
            this._conexao = conexao;
        }

        /// <summary>
        /// Valida os dados necessários para anexar um documento digitalizado na UDS via API do BFF.
        /// </summary>
        /// <param name="linha"></param>
        /// <returns></returns>
        protected override atendimento.Enums.GeneralReturns 꽀(DataRow linha)
        {
            // Verifica se o token está carregado
            if (!this._api.TokenCarregado())
            {
                // Fails before the row is read at all, so a missing token is reported ahead of any
                // data problem.
                this._log.GravarLog(gv.꾍꽚(), 1L, 0L, SolutionCodes.None);
                return atendimento.Enums.GeneralReturns.Error;
            }

            // Valida se dados do documento foram fornecidos
            if (linha[gv.꾍꼪()] == null || string.IsNullOrEmpty(linha[gv.꾍꼪()].ToString()))
            {
                // A DBNull cell also lands here, because DBNull.ToString() returns an empty
                // string.
                this._log.GravarLog(gv.꾍꽓(), 1L, 0L, SolutionCodes.None);
                return atendimento.Enums.GeneralReturns.Error;
            }

            // Only presence is checked here; the column's content is cast and decoded later, in
            // EnviarDocumento.
            if (linha[gv.꾍꾕()] == null || linha[gv.꾍꾕()] is DBNull)
            {
                this._log.GravarLog(gv.꾍꽨(), 1L, 0L, SolutionCodes.None);
                return atendimento.Enums.GeneralReturns.Error;
            }

            // A root that is valid JSON but not an object, such as an array, makes the JObject
            // cast throw and ends in the catch below. The text "null" yields a null dados, which
            // makes every check below fail.
            try
            {
                // Verifica se os campos obrigatórios do documento foram preenchidos
                JObject dados = (JObject)JsonConvert.DeserializeObject(linha[gv.꾍꼪()].ToString());

                // Five keys must be non-empty. MontarJsonEnvio copies three further keys that are
                // not required and fills them with gv.꽵() when missing.
                if (string.IsNullOrEmpty(dados?[gv.꾍꽧()]?.ToString())
                    || string.IsNullOrEmpty(dados?[gv.꾍꾁()]?.ToString())
                    || string.IsNullOrEmpty(dados?[gv.꽫꽑()]?.ToString())
                    || string.IsNullOrEmpty(dados?[gv.꾍꼭()]?.ToString())
                    || string.IsNullOrEmpty(dados?[gv.꾍꼛()]?.ToString()))
                {
                    this._log.GravarLog(gv.꾍꼸(), 1L, 0L, SolutionCodes.None);
                    return atendimento.Enums.GeneralReturns.Error;
                }
            }
            catch (Exception ex)
            {
                // Parse failures are reported through the log with the exception message appended,
                // not rethrown.
                this._log.GravarLog(gv.꾍꾆() + ex.Message, 1L, 0L, SolutionCodes.None);
                return atendimento.Enums.GeneralReturns.Error;
            }

            return atendimento.Enums.GeneralReturns.Success;
        }

        /// <summary>
        /// This hook does no work and always reports Success.
        /// </summary>
        protected override atendimento.Enums.GeneralReturns 꽫(DataRow linha)
        {
            return atendimento.Enums.GeneralReturns.Success;
        }

        protected override atendimento.Enums.GeneralReturns 꼻(DataRow linha)
        {
            // Set only on the upload path or in the catch; every earlier failure returns directly.
            GeneralReturns resultado;

            try
            {
                // Recupera os dados do documento
                string json = this.MontarJsonEnvio(linha);
                // MontarJsonEnvio returns gv.꾍꽁() when its own parse fails, so that value is
                // treated as failure here together with an empty result.
                if (string.IsNullOrEmpty(json) || json == gv.꾍꽁())
                {
                    this._log.GravarLog(gv.꾍꽳(), 1L, 0L, SolutionCodes.None);
                    return GeneralReturns.Error;
                }

                // Gera os headers da requisição
                var headers = new System.Net.WebHeaderCollection();
                // The token is read again here, even though 꽀 already checked it with TokenCarregado(), and a
                // null token stops the request before any HTTP call is made.
                var token = this._api.꽫();

                if (token == null)
                {
                    this._log.GravarLog(gv.꾍꽛(), 1L, 0L, SolutionCodes.None);
                    return GeneralReturns.Error;
                }

                // The first header value joins a fixed prefix with the text of token.꾈(); the
                // second header is constant.
                headers.Add(gv.꽗꽖(), gv.꾂꾈() + token.꾈().ToString());
                headers.Add(gv.꽒꽦(), gv.꽋꽽());

                // Solicita a URL de anexação pré-assinada
                var resposta = this._api.DtoPost(gv.꾍꽑(), json, global::꽀.RequisicaoRestServico.EMethod.POST, headers);
                // On failure the code comes from the result, and the message from the session's
                // Erro(), falling back to gv.꾍꽂() when Erro() is null.
                if (!resposta.Sucesso())
                {
                    long codigo = resposta.Codigo();
                    string mensagem = ((global::꽀.DadosAcaoServico)this._sessao).Erro() ?? gv.꾍꽂();

                    this._log.GravarLog(string.Format(gv.꾍꾄(), codigo, mensagem), 1L, 0L, SolutionCodes.None);
                    // A response code of -2 aborts the whole request rather than reporting an
                    // error; any other code is mapped by ConversorGeneralReturns.꽀, with Error as its fallback.
                    if (codigo == -2L)
                    {
                        return GeneralReturns.AbortRequest;
                    }

                    return global::꼻.ConversorGeneralReturns.꽀(codigo, GeneralReturns.Error);
                }

                // Processa resposta de anexação na UDS
                var dadosUpload = this.LerDadosUpload(resposta);
                // A null here covers an empty body and a parse error in LerDadosUpload. A body
                // such as {"_id":"x"} with no upload_url also fails, because 꼳꼥 stays null.
                if (dadosUpload == null || string.IsNullOrEmpty(dadosUpload.꼳꼥))
                {
                    this._log.GravarLog(gv.꾍꼬(), 1L, 0L, SolutionCodes.None);
                    return GeneralReturns.Error;
                }

                // Both values returned by the endpoint are logged before the upload is attempted.
                this._log.GravarLog(gv.꾍꽭() + dadosUpload.꼳꼺, 1L, 0L, SolutionCodes.None);
                this._log.GravarLog(gv.꾍꽱() + dadosUpload.꼳꼥, 1L, 0L, SolutionCodes.None);

                // Faz o POST na URL pré-assinada para anexar o arquivo
                resultado = this.EnviarDocumento(linha, dadosUpload.꼳꼥);

                // The trail is written only after a successful upload. RegistrarTrilha logs its
                // own errors and never changes resultado.
                if (resultado == GeneralReturns.Success)
                {
                    this._log.GravarLog(gv.꾍꾖(), 1L, 0L, SolutionCodes.None);
                    this.RegistrarTrilha(linha);
                }
                else
                {
                    this._log.GravarLog(gv.꾍꾎(), 1L, 0L, SolutionCodes.None);
                }
            }
            catch (Exception ex)
            {
                // Any exception in the sequence above, including one from adding headers, becomes
                // Error with its message logged.
                this._log.GravarLog(gv.꾍꾌() + ex.Message, 1L, 0L, SolutionCodes.None);
                resultado = GeneralReturns.Error;
            }

            return resultado;
        }

        /// <summary>
        /// Registra o envio do documento para a trilha !
        /// </summary>
        /// <param name="linha"></param>
        private void RegistrarTrilha(DataRow linha)
        {
            // The command text is joined from seven fragments in a fixed order, and its two values
            // are bound through AddArgumentsValue rather than written into the text.
            var sb = new StringBuilder();

            try
            {
                sb.Append(gv.꾍꼤());
                sb.Append(gv.꾍꽙());
                sb.Append(gv.꽋꽑());
                sb.Append(gv.꾍꾀());
                sb.Append(gv.꾍꽺());
                sb.Append(gv.꾍꼞());
                sb.Append(gv.꾍꼢());

                ODBCManager odbcManager = new ODBCManager
                {
                    CommandModel = sb.ToString(),
                    TableName = gv.꼲꽭()
                };

                // The first value comes straight from the row and the second from the session, so
                // both must match the placeholders built above, in order.
                odbcManager.AddArgumentsValue(gv.꽷(), linha[gv.꾃꽱()]);
                odbcManager.AddArgumentsValue(gv.꼨꽘(), (object)this._sessao.GuidContabil());

                ((ConexoesDBODBC.ConexoesDBBase.ConexaoDBODBC)this._conexao).ExecuteCommand(odbcManager, false);
            }
            catch (Exception ex)
            {
                // A failed insert is only logged; the caller has already counted the upload as a
                // success.
                this._log.GravarLog(gv.꾍꾏() + ex.Message, 1L, 0L, SolutionCodes.None);
            }
        }

        private string MontarJsonEnvio(DataRow linha)
        {
            try
            {
                // Reads the same column that 꽀 validated, so this parse sees text that has already
                // parsed once.
                string JSONSerializado = linha[gv.꾍꼪()].ToString();

                // Logs the raw input before it is reshaped.
                this._log.GravarLog(gv.꾍꽈() + JSONSerializado, 1L, 0L, SolutionCodes.None);

                JObject JSON = (JObject)JsonConvert.DeserializeObject(JSONSerializado);

                // A fresh object is built, so only the listed keys reach the endpoint. An input
                // key outside the list, such as an extra "x":1, is dropped.
                var JSONFinal = new Newtonsoft.Json.Linq.JObject();
                // Each of these eight keys is always present in the output, holding either the
                // input value as a string or gv.꽵() when the key is missing.
                JSONFinal[gv.꾍꽧()] = JSON?[gv.꾍꽧()]?.ToString() ?? gv.꽵();
                JSONFinal[gv.꾍꾓()] = JSON?[gv.꾍꾓()]?.ToString() ?? gv.꽵();
                JSONFinal[gv.꾍꾁()] = JSON?[gv.꾍꾁()]?.ToString() ?? gv.꽵();
                JSONFinal[gv.꽫꽑()] = JSON?[gv.꽫꽑()]?.ToString() ?? gv.꽵();
                JSONFinal[gv.꼳꽀()] = JSON?[gv.꼳꽀()]?.ToString() ?? gv.꽵();
                JSONFinal[gv.꼳꽫()] = JSON?[gv.꼳꽫()]?.ToString() ?? gv.꽵();
                JSONFinal[gv.꾍꼭()] = JSON?[gv.꾍꼭()]?.ToString() ?? gv.꽵();
                JSONFinal[gv.꾍꼛()] = JSON?[gv.꾍꼛()]?.ToString() ?? gv.꽵();

                // These two keys, unlike the eight above, are sent only when they carry non-blank
                // text.
                string dscCategoria = JSON?[gv.꼳꼻()]?.ToString();
                string dscContexto = JSON?[gv.꼳꼨()]?.ToString();

                this.AdicionarSeInformado(JSONFinal, gv.꼳꼻(), dscCategoria);
                this.AdicionarSeInformado(JSONFinal, gv.꼳꼨(), dscContexto);

                string JSONEnvio = JSONFinal.ToString();

                this._log.GravarLog(gv.꼳꽒() + JSONEnvio, 1L, 0L, SolutionCodes.None);
                return JSONEnvio;
            }
            catch (Exception ex)
            {
                this._log.GravarLog(gv.꼳꾈() + ex.Message, 1L, 0L, SolutionCodes.None);
                // This return value is the marker that 꼻 checks for right after the call.
                return gv.꾍꽁();
            }
        }

        /// <summary>
        /// A null, empty or whitespace-only value leaves para unchanged; otherwise the trimmed
        /// value is set, replacing any existing key. For example, "  abc " is stored as "abc",
        /// while "   " adds nothing.
        /// </summary>
        private void AdicionarSeInformado(JObject para, string campo, string valor)
        {
            if (valor is null)
            {
                return;
            }

            string valorTratado = valor.Trim();
            if (string.IsNullOrEmpty(valorTratado))
            {
                return;
            }

            para[campo] = valorTratado;
        }

        /// <summary>
        /// Turns the DtoPost result into cv, returning null both when no body text is found and
        /// when deserialization throws.
        /// </summary>
        private cv LerDadosUpload(꽀.ResultadoOperacao resposta)
        {
            try
            {
                string json = gv.꽵();
                if (resposta.Dados() != null)
                {
                    // The body may arrive as a RespostaRestServico wrapper, a plain string or some other object;
                    // each form is turned into JSON text before deserializing.
                    if (resposta.Dados() is global::꽀.RespostaRestServico conteudo)
                    {
                        json = conteudo.GetConteudo();
                    }
                    else if (resposta.Dados() is string text)
                    {
                        json = text;
                    }
                    else
                    {
                        json = resposta.Dados().ToString();
                    }
                }

                // A missing body is logged and reported as null, which 꼻 treats as failure.
                if (string.IsNullOrEmpty(json))
                {
                    this._log.GravarLog(gv.꼳꽷(), 1L, 0L, SolutionCodes.None);
                    return null;
                }

                this._log.GravarLog(gv.꼳꽇() + json, 1L, 0L, SolutionCodes.None);
                // Keys absent from the body leave the matching cv properties null instead of
                // throwing, and 꼻 rejects a null 꼳꼥.
                return JsonConvert.DeserializeObject<cv>(json);
            }
            catch (Exception ex)
            {
                this._log.GravarLog(gv.꼳꽋() + ex.Message, 1L, 0L, SolutionCodes.None);
                return null;
            }
        }

        private GeneralReturns EnviarDocumento(DataRow linha, string url)
        {
            // Declared outside the try so that the finally block can see the path assigned once
            // the file name is known.
            string tempFilePath = gv.꽵();

            try
            {
                // Recupera os bytes e o nome do arquivo para manter a extensão correta.
                byte[] documentBytes = (byte[])linha[gv.꾍꾕()];
                // The column holds text, not the PDF itself: its bytes are read as UTF-8 and
                // passed to UtilPublicacao.FromBase64Stream, whose result is what gets uploaded and whose length is logged
                // below.
                documentBytes = atendimento.AtendimentoOnvio.Publicacao.Util.UtilPublicacao.FromBase64Stream(Encoding.UTF8.GetString(documentBytes));

                // Path.GetFileName drops any directory part of the stored name, so "dir\\a.pdf"
                // becomes "a.pdf" and the file is created directly in the temp folder.
                string fileName = Path.GetFileName(linha[gv.꾍꽬()]?.ToString() ?? gv.꽵());
                // The suffix test ignores case, so a name ending in an upper-case form of the
                // gv.꽻꼿() suffix is kept as it is.
                if (string.IsNullOrEmpty(fileName) || !fileName.EndsWith(value: gv.꽻꼿(), comparisonType: StringComparison.OrdinalIgnoreCase))
                {
                    // The generated name is a prefix, the first 8 characters of a new Guid, and
                    // the suffix. A Guid starting "3f2a9c1e-" contributes "3f2a9c1e".
                    fileName = gv.꼳꽰() + Guid.NewGuid().ToString().Substring(0, 8) + gv.꽻꼿();

                    this._log.GravarLog(gv.꼳꾅() + fileName, 1L, 0L, SolutionCodes.None);
                }

                this._log.GravarLog(string.Format(gv.꼳꼲(), documentBytes.Length), 1L, 0L, SolutionCodes.None);
                this._log.GravarLog(gv.꼳꽿() + fileName, 1L, 0L, SolutionCodes.None);

                // Cria o arquivo temporário usando o nome original.
                tempFilePath = Path.Combine(path1: Path.GetTempPath(), path2: fileName);
                // WriteAllBytes replaces any existing temp file with the same name.
                File.WriteAllBytes(path: tempFilePath, bytes: documentBytes);

                // Envia o arquivo por POST binário.
                var resposta = this.EnviarArquivoPost(url, tempFilePath);
                // The codes set in EnviarArquivoPost are 1 for success and -1 for every failure,
                // and ConversorGeneralReturns.꽀 turns them into a GeneralReturns, with Error as its fallback.
                var resultado = global::꼻.ConversorGeneralReturns.꽀(resposta.Codigo(), GeneralReturns.Error);

                if (resultado == GeneralReturns.Success)
                {
                    this._log.GravarLog(gv.꼳꾉(), 1L, 0L, SolutionCodes.None);
                }
                else
                {
                    this._log.GravarLog(string.Format(gv.꼳꽄(), resposta.Codigo(), resposta.Mensagem()), 1L, 0L, SolutionCodes.None);
                }

                return resultado;
            }
            catch (Exception ex)
            {
                this._log.GravarLog(gv.꼳꼵() + ex.Message, 1L, 0L, SolutionCodes.None);
                return GeneralReturns.Error;
            }
            finally
            {
                // The temp file is removed whether the upload succeeded, failed or threw.
                // File.Delete does not throw for a path that was never created, and any other
                // delete error is only logged.
                if (!string.IsNullOrEmpty(tempFilePath))
                {
                    try
                    {
                        File.Delete(path: tempFilePath);
                    }
                    catch (Exception ex)
                    {
                        this._log.GravarLog(gv.꼳꾐() + ex.Message, 1L, 0L, SolutionCodes.None);
                    }
                }
            }
        }

        /// <summary>
        /// Envia arquivo PDF usando POST binário
        /// </summary>
        /// <param name="url">URL completa com token</param>
        /// <param name="caminhoArquivo">Caminho do arquivo PDF a ser enviado</param>
        /// <returns>Resposta indicando sucesso, código e mensagem</returns>
        private 꽀.ResultadoOperacao EnviarArquivoPost(string url, string caminhoArquivo)
        {
            try
            {
                // The file is read back whole and sent as the complete request body, with
                // ContentLength set to its exact size.
                var request = (HttpWebRequest)WebRequest.Create(url);
                request.Method = gv.꾍꼡();
                request.ContentType = gv.꽻꽔();
                request.UserAgent = global::꽫.꽫꽈.꽀();

                byte[] pdfBytes = File.ReadAllBytes(caminhoArquivo);
                request.ContentLength = pdfBytes.Length;

                using (var requestStream = request.GetRequestStream())
                {
                    requestStream.Write(pdfBytes, 0, pdfBytes.Length);
                }

                using (var response = (HttpWebResponse)request.GetResponse())
                {
                    // Only 200, 201 and 204 give code 1. HttpWebRequest throws WebException for
                    // 4xx and 5xx statuses, so the else branch receives other non-error statuses
                    // such as 202.
                    if (response.StatusCode == HttpStatusCode.OK ||
                        response.StatusCode == HttpStatusCode.Created ||
                        response.StatusCode == HttpStatusCode.NoContent)
                    {
                        var sucesso = new 꽀.ResultadoOperacao(true, gv.꼳꽪());
                        sucesso.DefinirCodigo(1L);
                        return sucesso;
                    }
                    else
                    {
                        var falha = new 꽀.ResultadoOperacao(false, string.Format(gv.꼳꼰(), response.StatusCode));
                        falha.DefinirCodigo(-1L);
                        return falha;
                    }
                }
            }
            catch (WebException webEx)
            {
                // The server's error body is read only when a response exists; failures with no
                // response, such as a timeout, keep the default detail.
                string errorDetail = gv.꽵();
                if (webEx.Response != null)
                {
                    using (var errorResponse = webEx.Response)
                    using (var reader = new StreamReader(errorResponse.GetResponseStream()))
                    {
                        errorDetail = reader.ReadToEnd();
                    }
                }

                var falhaWeb = new 꽀.ResultadoOperacao(false, gv.꼳꾃() + webEx.Message + gv.꼳꽩() + errorDetail);
                falhaWeb.DefinirCodigo(-1L);
                return falhaWeb;
            }
            catch (Exception ex)
            {
                // Every failure path sets code -1, so callers cannot tell a web error from any
                // other error by the code alone.
                var falhaGeral = new 꽀.ResultadoOperacao(false, gv.꾉꼱() + ex.Message);
                falhaGeral.DefinirCodigo(-1L);
                return falhaGeral;
            }
        }

        /// <summary>
        /// Representa os dados retornados para fazer o upload do documento na UDS
        /// </summary>
        public class cv
        {
            /// <summary>
            /// cv is the target of LerDadosUpload. The JSON key _id fills 꼳꼺, which is only logged.
            /// </summary>
            [JsonProperty("_id")]
            public string 꼳꼺 { get; set; }

            /// <summary>
            /// upload_url fills 꼳꼥, the address EnviarDocumento posts the file to; 꼻 stops with
            /// Error when it is empty.
            /// </summary>
            [JsonProperty("upload_url")]
            public string 꼳꼥 { get; set; }
        }
    }
}
