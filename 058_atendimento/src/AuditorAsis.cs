/*
 * Talks to the auditor service. The constructor reads the first row of BETHADBA.GEDADOS_AUDITOR
 * into the two control codes and the contract situation, and adicionarHeadersRequisicao sends
 * those codes as the account-key and app-key headers. processarEnvio picks a sender by table name.
 * processarRecebimento uses a consulting object. Both create their helper on first use and reuse
 * it afterwards.
 */
using ConexoesDBODBC;
using System;
using System.Data;
using atendimento.Enums;

namespace atendimento
{
    public class AuditorAsis
    {
        protected MultiConexaoSybase iConexao = null;
        protected GravaLog iGravaLogGeral = null;
        protected string isCodigoControleAuditor = null;
        protected string isCodigoControleAplicacao = null;
        protected long ilSituacaoContrato;

        private AuditorEnviaNota iAuditorEnvia = null;
        private AuditorConsultaProcesso iAuditorConsulta = null;

        public AuditorAsis(MultiConexaoSybase aConexao, GravaLog aGravaLogGeral)
        {
            iConexao = aConexao;
            iGravaLogGeral = aGravaLogGeral;
            carregarDadosLiberacao();
        }

        private void carregarDadosLiberacao()
        {
            using (DataTable ldtDados = iConexao.getDadosSelect("SELECT CODIGO_CONTROLE_APLICACAO, CODIGO_CONTROLE_ASIS, SITUACAO_CONTRATO FROM BETHADBA.GEDADOS_AUDITOR", "GEDADOS_AUDITOR"))
            {
                // With no row, both codes stay null and ilSituacaoContrato stays 0.
                if (ldtDados.Rows.Count > 0)
                {
                    isCodigoControleAuditor = ldtDados.Rows[0]["CODIGO_CONTROLE_ASIS"].ToString();
                    isCodigoControleAplicacao = ldtDados.Rows[0]["CODIGO_CONTROLE_APLICACAO"].ToString();
                    // ToString turns DBNull into empty text above, but Convert.ToInt64 throws on
                    // DBNull, and that exception leaves the constructor.
                    ilSituacaoContrato = Convert.ToInt64(ldtDados.Rows[0]["SITUACAO_CONTRATO"]);
                }
            }
        }

        protected void adicionarHeadersRequisicao(ref RequisicaoRESTFul aRequisicao)
        {
            aRequisicao.addHeader("account-key", isCodigoControleAuditor);
            aRequisicao.addHeader("app-key", isCodigoControleAplicacao);
        }

        public Enums.GeneralReturns processarEnvio(string asSelect, string asTabela)
        {
            Enums.GeneralReturns lenReturn = Enums.GeneralReturns.Error;
            // Both table names go to the same note sender; any other name skips the switch and
            // returns Error.
            switch (asTabela)
            {
                case "EFIMPORTACAO_CATALOGO_ASIS":
                case "EFATENDIMENTO_NFE_CATALOGO":
                    // Created on the first matching call and reused by later sends from this
                    // instance.
                    if (iAuditorEnvia == null) iAuditorEnvia = new AuditorEnviaNota(iConexao, iGravaLogGeral);
                    lenReturn = iAuditorEnvia.enviar(asSelect, asTabela);
                    break;
            }
            return lenReturn;
        }

        public Enums.GeneralReturns processarRecebimento()
        {
            Enums.GeneralReturns lenReturn = Enums.GeneralReturns.Error;
            iGravaLogGeral.gravarLog("Processar recebimento", TypeLog.Informacao);
            try
            {
                // Created lazily like the sender, then reused for every later consultation.
                if (iAuditorConsulta == null) iAuditorConsulta = new AuditorConsultaProcesso(iConexao, iGravaLogGeral);                
                lenReturn = iAuditorConsulta.consultar();
            }
            catch (Exception e)
            {
                // The exception is logged, and the method returns the Error it started with.
                iGravaLogGeral.gravarLog("Erro ao processar recebimento: " + e.Message, TypeLog.Informacao);
            }
            return lenReturn;
        }

    }
}
