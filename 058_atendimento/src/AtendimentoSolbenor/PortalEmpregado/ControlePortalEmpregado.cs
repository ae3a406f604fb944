using ConexoesDBODBC;
using atendimento.AtendimentoOnvio.Banco;
using atendimento.AtendimentoSolbenor.PortalEmpregado.Banco;
using atendimento.Solbenor.Contabil;
using System;
using atendimento.AtendimentoOnvio.PortalEmpregado.Banco;
using atendimento.Enums;

namespace atendimento.AtendimentoSolbenor.PortalEmpregado
{
    /// <summary>
    /// Classe de controle dos processos do Portal do Empregado
    /// </summary>
	public class ControlePortalEmpregado
    {
        /// <summary>
        /// Starts at DateTime.MinValue, so the first call always checks. Resetting it to a new
        /// DateTime() makes the next call check again on the same day.
        /// </summary>
        private DateTime ultimaDataVerificacao;

        private MultiConexaoSybase conexao;
        private SolbenorDadosContabil solbenorDadosContabil;
        private GravaLog gravaLog;

        public  ControlePortalEmpregado(MultiConexaoSybase conexao) {

            this.conexao = conexao;
            solbenorDadosContabil = new SolbenorDadosContabil(this.conexao);
            gravaLog = new GravaLog();
            gravaLog.iConexao = this.conexao;
        }

        public void verificaLimpezaDados() {

            try {

                // Limits the check to once per calendar day unless a branch below resets the date.
                if (this.ultimaDataVerificacao < DateTime.Now.Date) {

                    this.ultimaDataVerificacao = DateTime.Now.Date;

                    //-- Dados gerais
                    var dao = new PortalEmpregadoGeralDao();
                    dao.chave = 1;

                    using (var dt = this.conexao.getDadosSelect(dao.GetSelectSQL(), "verificaLimpezaDados")) {

                        if (dt.Rows.Count > 0) {
                            dao = new PortalEmpregadoGeralDao();
                            dao.chave = 1;
                            // Key 1 is set before reading, so the later update targets the same
                            // row.
                            dao.ReadDataRow(dt.Rows[0]);

                            //-- Verifica se deve executar
                            if (dao.statusLimpezaDados == StatusLimpezaDados.ExecutarLimpeza) {

                                gravaLog.gravarLog("Executar limpeza dos dados do portal do empregado.", TypeLog.Informacao, ComplementoLog.Sistema);

                                //executa a limpeza dos dados
                                if (limparDados()) {

                                    dao.statusLimpezaDados = StatusLimpezaDados.LimpezaConcluida;
                                    dao.dataUltimaLimpeza = DateTime.Now.Date;
                                    this.solbenorDadosContabil.AtualizaDados(dao);

                                    gravaLog.gravarLog("Limpeza de dados do portal do empregado realizada.", TypeLog.Informacao, ComplementoLog.Sistema);
                                }
                            }
                            else {

                                //verifica se está na data para executar a limpeza
                                if (verificaDataUltimaLimpeza(dao)) {
                                    this.ultimaDataVerificacao = new DateTime();
                                }
                            }
                        }
                        else {
                            // With no settings row, the guard is reset so every call checks again
                            // until the row exists.
                            this.ultimaDataVerificacao = new DateTime();
                        }
                    }
                }

            }
            catch (Exception e) {
                // Errors are only logged. The date was already advanced, so the next attempt
                // happens the following day.
                this.gravaLog.gravarLog("Ocorreu um erro ao verificar a limpeza dos dados do portal do empregado: " + e.Message, TypeLog.Informacao, ComplementoLog.Sistema);
            }

        }

        /// <summary>
        /// Remove os dados antigos das tabelas do Portal do Empregado
        /// </summary>
        private bool limparDados() {
            try {
                conexao.executaSQL("CALL DSDBA.PG_PORTAL_EMPREGADO_REALIZAR_LIMPEZA()");
                return true;
            }
            catch (Exception e) {
                this.gravaLog.gravarLog("Ocorreu um erro ao limpar os dados do portal do empregado: " + e.Message, TypeLog.Informacao, ComplementoLog.Sistema);
                return false;
            }
        }

        /// <summary>
        /// Se os dados nunca foram limpos e o escritório não possui o módulo do Portal do Empregado,
        /// marca a flag para que a limpeza dos dados seja executada.
        /// </summary>
        private bool verificaDataUltimaLimpeza(PortalEmpregadoGeralDao portalEmpregadoGeralDao) {

            var dataEncontrada = false;
            try {

                var solbenorDadosContabil = new SolbenorDadosContabil(this.conexao);

                //-- Dados do escritório
                var dao = new DadosSessaoCompanyDao();
                dao.chave = 1;

                using (var dt = this.conexao.getDadosSelect(dao.GetSelectSQL(), "DadosSessaoCompanyDao")) {

                    if (dt.Rows.Count > 0) {

                        dao = new DadosSessaoCompanyDao();
                        dao.ReadDataRow(dt.Rows[0]);

                        //verifica se o escritorio não tem o módulo e se a data da ultima limpeza é null
                        if (portalEmpregadoGeralDao.dataUltimaLimpeza == null && dao.possuiModuloPortalEmpregado == false) {

                            //atualiza a flag para que a limpeza seja feita nos proximos dias
                            portalEmpregadoGeralDao.statusLimpezaDados = StatusLimpezaDados.ExecutarLimpeza;
                            solbenorDadosContabil.AtualizaDados(portalEmpregadoGeralDao);
                            dataEncontrada = true;
                        }
                    }
                }
            }
            catch (Exception e) {
                if (this.gravaLog != null) {
                    this.gravaLog.gravarLog("Erro ao verificar data da ultima limpeza do Portal do Empregado: " + e.Message, TypeLog.Informacao, ComplementoLog.Sistema);
                }
            }

            return dataEncontrada;
        }
    }
}
