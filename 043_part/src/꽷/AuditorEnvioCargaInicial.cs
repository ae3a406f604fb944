/*
 * Reads one database row, sends the body built by RegistrosAuditoria to a REST service, and
 * records the outcome. Executar stores the row's company code in the shared RegistrosAuditoria
 * instance and calls EnviarCargaInicial. That method either POSTs a first body or, when the row is
 * flagged, GETs the existing entries and PUTs an update for each one. TratarResposta maps the HTTP
 * status to a GeneralReturns value and writes the load status on OK and on some 401 replies. For
 * server errors it sets a retry value through fnControleDestino, scaled by the attempt number that
 * Executar stored. Executar must run first, so that tentativaAtual and the company code are set.
 */
using a;
using atendimento.Enums;
using ConexoesDBODBC.Sybase;
using ConexoesDBODBC.Util;
using System.Text;
using System;
using System.Net;
using System.Collections.Generic;
using 꽀;
using Newtonsoft.Json;

namespace 꽷
{
    #pragma warning disable IDE1006
    public class AuditorEnvioCargaInicial : 꽀.RoteadorSolicitacoes
    {
        /// <summary>
        /// Equals the literal 1 that Executar writes back through DefinirIdGrupoExecucao.
        /// </summary>
        private const int IntervaloPadrao = 1;

        /// <summary>
        /// For a 500 reply, TratarResposta picks one of the three ErroInterno values by attempt: 60
        /// up to attempt 3, 180 up to 6, and 360 beyond.
        /// </summary>
        private const int IntervaloErroInternoCurto = 60;

        /// <summary>
        /// Applied to both 503 and 504 replies.
        /// </summary>
        private const int IntervaloServicoIndisponivel = 10;

        private const int IntervaloErroInternoMedio = 180;

        /// <summary>
        /// HttpStatusCode has no named member for 509, so TratarResposta matches it by its integer
        /// code in the default branch.
        /// </summary>
        private const int StatusLimiteBandaExcedido = 509;

        /// <summary>
        /// These limits hold the same values as the 3 and 6 literals that TratarResposta compares
        /// against tentativaAtual.
        /// </summary>
        private const long LimiteTentativasCurto = 3L;

        private const long LimiteTentativasMedio = 6L;

        private const int IntervaloLimiteBanda = 180;

        private const int IntervaloErroInternoLongo = 360;
		
        /// <summary>
        /// Set by each Executar call and read only by TratarResposta. Calling EnviarCargaInicial
        /// directly therefore uses the attempt number from the previous Executar, or 0 if Executar
        /// has not run.
        /// </summary>
        private long tentativaAtual = 0L;

        /// <summary>
        /// Shared by every request in this instance. DefinirEmpresa fills it from the database row,
        /// and it then supplies the company text for URLs, the request bodies and the status
        /// writes.
        /// </summary>
        private readonly 꽀.RegistrosAuditoria cargaInicial;

        public AuditorEnvioCargaInicial(MultiConexaoSybase conexao, 꽀.LogGrupo dependencia, 꽀.ControleDestino configuracao)
            : base(conexao, dependencia, configuracao)
        {
            cargaInicial = new 꽀.RegistrosAuditoria(conexao);
        }
        /// <summary>
        /// Returns Error when the query yields no rows and AbortRequest when the query or row
        /// reading throws. Otherwise it returns whatever EnviarCargaInicial returns.
        /// </summary>
        public GeneralReturns Executar(string comando, string tabela, long tentativa)
        {
            StringBuilder mensagem = new StringBuilder();
            GeneralReturns retorno = GeneralReturns.Error;
            tentativaAtual = tentativa;
            // Overwrites any retry value that an earlier TratarResposta call set, so each run
            // starts from 1.
            if (fnControleDestino.IdGrupoExecucao() != 1)
            {
                fnControleDestino.DefinirIdGrupoExecucao(1);
            }

            ODBCManager oDBCManager = new ODBCManager
            {
                CommandModel = comando,
                TableName = tabela
            };
            try
            {
                System.Data.DataTable dataTable = fnBaseConexões.GetDataTable(oDBCManager, false);
                try
                {
                    // Only the first row is used; any further rows are ignored.
                    if (dataTable.Rows.Count > 0)
                    {
                        long num = Convert.ToInt64(dataTable.Rows[0][gv.꼠()]);
                        long num2 = Convert.ToInt64(dataTable.Rows[0][gv.꽷()]);
                        // True only when the column text exactly equals the gv comparison string.
                        // True takes the update path and false the first POST.
                        bool flag = dataTable.Rows[0][gv.꼣꼫()].ToString() == gv.꽓();
                        // Must come before sending, because the GET URL and the request bodies are
                        // built from the company stored here.
                        cargaInicial.DefinirEmpresa(num2);
                        retorno = EnviarCargaInicial(num, num2, flag);
                    }
                }
                finally
                {
                    // If GetDataTable returned null, reading Rows already threw before this point,
                    // and the outer catch logs it.
                    if (dataTable != null)
                    {
                        ((System.IDisposable)dataTable).Dispose();
                    }
                }
            }
            catch (Exception ex)
            {
                mensagem.Append(gv.꼣꽤());
                mensagem.Append(ex.Message);
                RegistrarLog(mensagem.ToString());
                fnAmbiente.DefinirTabela(TransferTables.AuditorEnvioCargaInicial);
                fnAmbiente.DefinirGrupo(ExecutionGroup.AuditorSendsInitialLoad);
                retorno = GeneralReturns.AbortRequest;
            }

            return retorno;
        }

        /// <summary>
        /// jaEnviado picks the path: true runs AtualizarCadastros, false POSTs with atualizacao
        /// false. An exception from either path is logged and becomes AbortRequest.
        /// </summary>
        public GeneralReturns EnviarCargaInicial(long codigoRegistro, long codigoEmpresa, bool jaEnviado)
        {
            GeneralReturns retorno;
            RespostaRestServico resposta;
            StringBuilder stringBuilder = new StringBuilder();

            try
            {
                if (jaEnviado)
                {
                    resposta = AtualizarCadastros();
                }
                else
                {
                    resposta = EnviarRequisicao(RequisicaoRestServico.EMethod.POST, gv.꼣꾂(), false);
                }

                retorno = TratarResposta(resposta, codigoRegistro, codigoEmpresa);
            }
            catch (Exception ex)
            {
                stringBuilder.Append(gv.꼣꽤());
                stringBuilder.Append(ex.Message);
                RegistrarLog(stringBuilder.ToString());
                fnAmbiente.DefinirTabela(TransferTables.AuditorEnvioCargaInicial);
                fnAmbiente.DefinirGrupo(ExecutionGroup.AuditorSendsInitialLoad);
                retorno = GeneralReturns.AbortRequest;
            }

            return retorno;
        }

        private RespostaRestServico AtualizarCadastros()
        {
            int num;
            string url;
            // Puts the company text into the placeholder of the lookup URL before the GET.
            string urlConsulta = gv.꼣꽖().Replace(gv.꼣꾔(), cargaInicial.EmpresaTexto());
            RespostaRestServico resposta = EnviarRequisicao(RequisicaoRestServico.EMethod.GET, urlConsulta, false);
            // A failed lookup is returned unchanged, so TratarResposta classifies its status.
            if (resposta.GetStatusCode() != HttpStatusCode.OK)
            {
                return resposta;
            }

            // When nothing comes back from the lookup, the update falls back to the same POST that
            // a first send uses.
            if (string.IsNullOrEmpty(resposta.GetConteudo()) || cargaInicial.ListaCadastrosVazia(resposta.GetConteudo()))
            {
                return EnviarRequisicao(RequisicaoRestServico.EMethod.POST, gv.꼣꾂(), false);
            }

            List<IdentificadorCadastro> list = JsonConvert.DeserializeObject<List<IdentificadorCadastro>>(resposta.GetConteudo());
            // Each id gets its own PUT with atualizacao true, and the first non-OK reply is
            // returned at once. A stop request is checked after each successful PUT and ends the
            // loop early. Example: for ids 4, 7 and 9, if the second PUT returns 503, two PUTs are
            // sent and the 503 reply is returned.
            foreach (IdentificadorCadastro item in list)
            {
                num = item.Id;
                url = gv.꼣꽢().Replace(gv.꼣꾋(), num.ToString());
                resposta = EnviarRequisicao(RequisicaoRestServico.EMethod.PUT, url, true);
                if (resposta.GetStatusCode() != HttpStatusCode.OK)
                {
                    return resposta;
                }

                if (fnControleDestino.Parado())
                {
                    break;
                }
            }

            // Here resposta is the last OK reply: a PUT reply, or the GET reply if the list
            // deserialized empty.
            return resposta;
        }

        public RespostaRestServico EnviarRequisicao(RequisicaoRestServico.EMethod metodo, string url, bool atualizacao)
        {
            RequisicaoRestServico requisicaoEnviada;
            string text = string.Empty;
            // GET requests carry an empty body, while POST and PUT get the body from
            // RegistrosAuditoria with atualizacao passed through.
            if (metodo != RequisicaoRestServico.EMethod.GET)
            {
                text = cargaInicial.CorpoCadastroEmpresa(atualizacao);
            }

            RequisicaoRestServico requisicao = new RequisicaoRestServico(url);
            requisicao.SetMethod(metodo);
            requisicao.SetPostData(text);
            requisicao.SetEncodingPost(Encoding.UTF8.BodyName);
            requisicao.SetContentType(gv.꽋꽽());
            requisicaoEnviada = requisicao;
            // The request is passed by reference, so what gets sent is whatever SetGlobalConfigs
            // leaves in requisicaoEnviada.
            SetGlobalConfigs(ref requisicaoEnviada);
            return requisicaoEnviada.Enviar(gv.꽵());
        }

        private GeneralReturns TratarResposta(RespostaRestServico resposta, long codigoRegistro, long codigoEmpresa)
        {
            StringBuilder stringBuilder = new StringBuilder();
            // The integer is kept because 509 can only be matched by number in the default branch.
            int num = (int)resposta.GetStatusCode();
            switch (resposta.GetStatusCode())
            {
                case HttpStatusCode.OK:
                    // A success writes load status 2; a 401 carrying the gv marker writes 3
                    // instead.
                    cargaInicial.GravarStatusCarga(codigoRegistro, codigoEmpresa, 2L);
                    return GeneralReturns.Success;
                case HttpStatusCode.BadRequest:
                    RegistrarErro(gv.꼣꽐(), gv.꼣꾂());
                    return GeneralReturns.AbortRequest;
                case HttpStatusCode.Unauthorized:
                    // Only a 401 whose body contains the gv marker clears the company, logs the
                    // body and returns IgnoreAction. Any other 401 aborts like the other errors.
                    if (resposta.GetConteudo().Contains(gv.꼣꼾()))
                    {
                        cargaInicial.LimparEmpresa();
                        cargaInicial.GravarStatusCarga(codigoRegistro, codigoEmpresa, 3L);
                        stringBuilder.Append(resposta.GetConteudo().ToString());
                        RegistrarLog(stringBuilder.ToString());
                        return GeneralReturns.IgnoreAction;
                    }

                    RegistrarErro(gv.꼣꼩(), gv.꼣꾂());
                    return GeneralReturns.AbortRequest;
                case HttpStatusCode.Forbidden:
                    RegistrarErro(gv.꼣꼘(), gv.꼣꾂());
                    return GeneralReturns.AbortRequest;
                case HttpStatusCode.NotFound:
                    RegistrarErro(gv.꼣꼣(), gv.꼣꾂());
                    return GeneralReturns.AbortRequest;
                case HttpStatusCode.PreconditionFailed:
                    RegistrarErro(gv.꼣꼮(), gv.꼣꾂());
                    return GeneralReturns.AbortRequest;
                case HttpStatusCode.InternalServerError:
                    // Example: attempt 2 sets 60, attempt 5 sets 180 and attempt 7 sets 360.
                    if (tentativaAtual <= 3)
                    {
                        fnControleDestino.DefinirIdGrupoExecucao(IntervaloErroInternoCurto);
                    }
                    else if (tentativaAtual <= 6)
                    {
                        fnControleDestino.DefinirIdGrupoExecucao(IntervaloErroInternoMedio);
                    }
                    else
                    {
                        fnControleDestino.DefinirIdGrupoExecucao(IntervaloErroInternoLongo);
                    }

                    RegistrarErro(gv.꼣꾗(), gv.꼣꾂());
                    return GeneralReturns.AbortRequest;
                case HttpStatusCode.BadGateway:
                    RegistrarErro(gv.꼣꽯(), gv.꼣꾂());
                    return GeneralReturns.AbortRequest;
                case HttpStatusCode.ServiceUnavailable:
                    fnControleDestino.DefinirIdGrupoExecucao(IntervaloServicoIndisponivel);
                    RegistrarErro(gv.꼣꽻(), gv.꼣꾂());
                    return GeneralReturns.AbortRequest;
                case HttpStatusCode.GatewayTimeout:
                    fnControleDestino.DefinirIdGrupoExecucao(IntervaloServicoIndisponivel);
                    RegistrarErro(gv.꼣꽥(), gv.꼣꾂());
                    return GeneralReturns.AbortRequest;
                default:
                    // A 509 sets 180 and aborts. Any other unlisted status, such as 201 or 302, is
                    // only logged and returns Success without writing a load status.
                    if (num == 509)
                    {
                        fnControleDestino.DefinirIdGrupoExecucao(IntervaloLimiteBanda);
                        RegistrarLog(gv.꼣꽸());
                        return GeneralReturns.AbortRequest;
                    }

                    stringBuilder.Append(gv.꼣꼚());
                    stringBuilder.Append(resposta.GetStatusCode().ToString());
                    RegistrarLog(stringBuilder.ToString());
                    return GeneralReturns.Success;
            }
        }

        /// <summary>
        /// formato is a composite format string whose {0}, if present, receives parametro. Every
        /// caller passes the same gv value that serves as the POST URL.
        /// </summary>
        private void RegistrarErro(string formato, string parametro = "")
        {
            StringBuilder stringBuilder = new StringBuilder();
            stringBuilder.Append(string.Format(formato, parametro));
            RegistrarLog(stringBuilder.ToString());
        }

        /// <summary>
        /// Sets this table and group before writing, so every message from this class is logged
        /// under them.
        /// </summary>
        private void RegistrarLog(string mensagem)
        {
            fnAmbiente.DefinirTabela(TransferTables.AuditorEnvioCargaInicial);
            fnAmbiente.DefinirGrupo(ExecutionGroup.AuditorSendsInitialLoad);
            fnAmbiente.GravarLog(mensagem.ToString(), 1L, 0L, SolutionCodes.None);
        }
    }
    #pragma warning restore IDE1006
}

namespace 꽀
{
    /// <summary>
    /// Receives one element of the lookup's JSON array. Only "id" is read, and it is placed into
    /// the PUT URL.
    /// </summary>
    public class IdentificadorCadastro
    {
        private int id;

        [Newtonsoft.Json.JsonProperty("id")]
        public int Id
        {
            get { return id; }
            set { id = value; }
        }
    }
}
