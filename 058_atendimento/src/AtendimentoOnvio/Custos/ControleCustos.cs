/*
 * Coordinates cost data cleanup through the settings row with key 1. Once a day
 * verificaLimpezaDados reads it: a pending cleanup runs a stored procedure and is marked done,
 * otherwise a successful remote cancellation newer than the last cleanup marks one as pending. The
 * class also turns HTTP failures into API error codes for ControleRequisicaoCustos and checks
 * whether a company is flagged to use costs.
 */
using System;
using atendimento.AtendimentoOnvio.Custos.Banco;
using atendimento.Enums;
using atendimento.Solbenor;
using atendimento.Solbenor.Contabil;
using ConexoesDBODBC;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace atendimento.AtendimentoOnvio.Custos
{
    public class ControleCustos
    {
        /// <summary>
        /// Starts at DateTime's default, so the first call on a new instance always checks.
        /// </summary>
        private DateTime ultimaDataVerificacao;
        private MultiConexaoSybase conexao;
        private SolbenorDadosContabil onvioDadosContabil;
        private GravaLog gravaLog;

        public ControleCustos(MultiConexaoSybase conexao)
        {
            this.conexao = conexao;
            this.onvioDadosContabil = new SolbenorDadosContabil(this.conexao);
            gravaLog = new GravaLog();
            gravaLog.iConexao = this.conexao;
        }

        public void verificaLimpezaDados()
        {
            try
            {
                // The day is stamped before any work, so a failed query or cleanup waits for the
                // next day; only the cancellation path below clears it for an immediate recheck.
                if (this.ultimaDataVerificacao < DateTime.Now.Date)
                {
                    this.ultimaDataVerificacao = DateTime.Now.Date;
                    CustosGeralDao dao = new CustosGeralDao();
                    dao.chave = 1;
                    var dt = this.conexao.getDadosSelect(dao.GetSelectSQL(), "verificaLimpezaDados");
                    using (dt)
                    {
                        if (dt.Rows.Count > 0)
                        {
                            dao = new CustosGeralDao();
                            dao.chave = 1;
                            dao.ReadDataRow(dt.Rows[0]);
                            if (dao.statusLimpezaDados == StatusLimpezaDados.ExecutarLimpeza)
                            {
                                gravaLog.gravarLog("Executar limpeza dos dados do custos.", 1, 0);
                                // The status and date are saved only when the procedure call
                                // raised nothing; on failure the row stays ExecutarLimpeza and is
                                // retried on a later day.
                                if (this.limparDados())
                                {
                                    dao.statusLimpezaDados = StatusLimpezaDados.LimpezaConcluida;
                                    dao.dataUltimaLimpeza = DateTime.Now.Date;
                                    this.onvioDadosContabil.AtualizaDados(dao);
                                    gravaLog.gravarLog("Limpeza de dados do custos realizada.", 1, 0);
                                }
                            }
                            else if (verificaDataUltimoCancelamento(dao))
                            {
                                //Zerando a data para que possa executar novamente verificação depois da alteração no banco de dados
                                ultimaDataVerificacao = new DateTime();
                            }
                        }
                    }
                }
            }
            catch (Exception e)
            {
                gravaLog.gravarLog("Ocorreu um erro ao verificar a limpeza dos dados do custos: " + e.Message, 1, 0);
            }
        }

        
        private Boolean limparDados()
        {
            try
            {
                this.conexao.executaSQL("CALL DSDBA.PG_CUSTOS_REALIZAR_LIMPEZA()");
                return true;
            }
            catch (Exception e)
            {
                gravaLog.gravarLog("Ocorreu um erro ao limpar os dados do custos: " + e.Message, 1, 0);
                return false;
            }
        }

        /// <summary>
        /// Always sets sucesso to false and returns true only when it set codigoAdicional. NotFound
        /// and Conflict are mapped only for new records, Forbidden in every case; other statuses
        /// are left for the caller.
        /// </summary>
        public Boolean verificaErroRequisicao(Retorno aRetorno, RequisicaoRESTFulResposta aResposta, DadosAcaoOnvio aDadosAcaoOnvio)
        {
            aRetorno.sucesso = false;
            Boolean llColocarErroRetorno = false;
            if (!aDadosAcaoOnvio.ibAtualizacaoRegistro)
            {
                switch (aResposta.StatusCode)
                {
                    case System.Net.HttpStatusCode.NotFound:
                        aRetorno.codigoAdicional = (int)ApiErros.PublicationNotFound;
                        llColocarErroRetorno = true;
                        break;
                    case System.Net.HttpStatusCode.Conflict:
                        aRetorno.codigoAdicional = (int)ApiErros.RecordCreationConflict;
                        // The conflict body must carry errorMessage and at least one HATEOS link,
                        // or the indexing throws out of this method; the id and first link become
                        // the delete path kept on the action.
                        var retornoConteudo = JObject.Parse(aResposta.Conteudo);

                        var resposta = JsonConvert.DeserializeObject<SimpleDtoWithIdAndHATEOS>(aResposta.Conteudo);
                        var lsDadosErro = new DadosErroOnvio();
                        lsDadosErro.error = new DadosErroOnvio.Error();
                        lsDadosErro.error.id = resposta.Id;
                        lsDadosErro.error.deletePath = resposta.HATEOS[0].href;
                        lsDadosErro.error.message = retornoConteudo["errorMessage"].ToString();
                        aDadosAcaoOnvio.iDadosErroOnvio = lsDadosErro;
                        llColocarErroRetorno = true;
                        break;
                }
            }

            //BaaSContratanteAvulsoVerificarAssinatura
            if (aResposta.StatusCode == System.Net.HttpStatusCode.Forbidden)
            {
                aRetorno.codigoAdicional = (int)ApiErros.BaaSContratanteAvulsoVerificarAssinatura;
                llColocarErroRetorno = true;
            }

            return llColocarErroRetorno;
        }

        /// <summary>
        /// True only when the company row exists with ESCRITORIO_USA_CUSTOS set to 1; the initial
        /// true is always overwritten.
        /// </summary>
        public Boolean verificaEmpresaHabilitada(DadosAcao aDadosAcao)
        {
            System.Text.StringBuilder lSQL = new System.Text.StringBuilder();
            Boolean verificaEscritorioUsaCustos = true;

            lSQL.Length = 0;
            lSQL.Append("SELECT 1 ");
            lSQL.Append("  FROM BETHADBA.GEEMPRE AS GEEMPRE");
            lSQL.Append(" WHERE GEEMPRE.ESCRITORIO_USA_CUSTOS = 1");
            lSQL.Append("   AND GEEMPRE.CODI_EMP = " + aDadosAcao.ilCodigoEmpresa);
            var lDtbConsulta = conexao.getDadosSelect(lSQL.ToString(), "escritorio_usa_custos");
            using (lDtbConsulta)
            {
                verificaEscritorioUsaCustos = lDtbConsulta.Rows.Count > 0;
            }

            return verificaEscritorioUsaCustos;
        }

        /// <summary>
        /// Needs a supervisor with a token, a session and cost permission. Sucesso only means the
        /// request raised nothing, so the body is parsed whatever the HTTP status, and parse errors
        /// reach the caller's catch. Returns true after marking and saving ExecutarLimpeza.
        /// </summary>
        private Boolean verificaDataUltimoCancelamento(CustosGeralDao custosGeralDao)
        {
            var status = string.Empty;
            DateTime? requestDate = null;
            var retorno = false;
            
            var controleRequisicao = new ControleRequisicaoCustos();
            var supervisorOnvio = controleRequisicao.getUsuarioSupervisor();

            if (supervisorOnvio != null
                && supervisorOnvio.LongToken != null
                && supervisorOnvio.dadosSessionSolbenor != null
                && supervisorOnvio.dadosSessionSolbenor.BRCustosGranted)
            {
                var resultado = controleRequisicao.executarRequisicao(SolbenorEnvironment.sessionBaseAddress, RequisicaoRESTFul.EMethod.GET, "/api/accountant-cost/v1/cancellation?last=true");
                if (resultado.sucesso)
                {
                    var resposta = (RequisicaoRESTFulResposta)resultado.objetoAdicional;
                    var respostaJson = JObject.Parse(resposta.Conteudo);
                    if (respostaJson["status"] != null)
                    {
                        status = respostaJson["status"].ToString();
                    }
                    if (respostaJson["requestDate"] != null)
                    {
                        requestDate = DateTime.Parse(respostaJson["requestDate"].ToString());
                    }
                    if (!string.IsNullOrEmpty(status) && requestDate.HasValue && status.Equals(CostItemBatchResultStatus.SUCCESS.ToString(), StringComparison.InvariantCultureIgnoreCase))
                    {
                        // With no previous cleanup date, any successful cancellation schedules cleanup.
                        if (custosGeralDao.dataUltimaLimpeza == null || requestDate > custosGeralDao.dataUltimaLimpeza)
                        {
                            custosGeralDao.statusLimpezaDados = StatusLimpezaDados.ExecutarLimpeza;
                            this.onvioDadosContabil.AtualizaDados(custosGeralDao);
                            retorno = true;
                        }
                    }
                }
            }

            return retorno;
        }
        protected Boolean isAtendimentoOnvio()
        {
            InteracaoBanco interacaoBanco = new InteracaoBanco(this.conexao);
            return interacaoBanco.isAtendimentoOnvio();
        }
    }
}
