/*
 * Runs one banking integration pass: it configures a log record from the execution parameters,
 * queries the integration connection for pending counts and, only when a count is positive, runs
 * the inclusion and alteration transmissions before writing a conclusion entry. The caller must
 * set Parametros and both connections before Executar. One log record is passed to both
 * transmission steps and rewritten between stages, so its group, table and action code change
 * during a pass.
 */
using System;
using System.Data;
using ConexoesDBODBC.Util;
using ConexoesDBODBC.Sybase;
using atendimento.Enums;
using a;
using 꽋;

namespace 꽷
{
    public class ProcessadorIntegracaoBancaria
    {
        #region Propriedades

        public MultiConexaoSybase ConexaoServico { get; set; }
        public MultiConexaoSybase ConexaoIntegracao { get; set; }
        public ClienteIntegracaoBancaria Gerenciador { get; set; }
        public 꽇.LogIntegracaoBancaria Registro { get; set; }
        public ParametrosIntegracao Parametros { get; set; }
        public ServicoIntegracaoBancaria Servico { get; set; }
        #endregion

        #region Construtor e Destrutor

        public ProcessadorIntegracaoBancaria(ClienteIntegracaoBancaria gerenciador, ServicoIntegracaoBancaria servico)
        {
            this.Registro = new 꽇.LogIntegracaoBancaria();
            this.Gerenciador = gerenciador;
            this.Servico = servico;
        }

        #endregion

        #region Métodos Virtuais
        public virtual void Executar()
        {
            // Runs outside the try, so a null Parametros throws out of Executar to the caller
            // instead of being logged.
            this.Registro.DefinirGrupo(this.Parametros.GrupoExecucao);
            this.Registro.DefinirTabela(this.Parametros.TabelaTransferencia);
            this.Registro.DefinirConexao(this.ConexaoServico);

            try
            {
                // When the check fails or finds nothing, the pass ends with no transmission and no
                // conclusion entry.
                if (PossuiRegistrosIntegracao())
                {
                    // BankingTransmissaoInclusao runs before BankingTransmissaoAlteracao; an exception in the first stops the second and skips the
                    // conclusion record.
                    new 꽇.BankingTransmissaoInclusao(this.ConexaoIntegracao, this.ConexaoServico, this.Gerenciador, this.Registro).꽀();

                    new 꽇.BankingTransmissaoAlteracao(this.ConexaoIntegracao, this.ConexaoServico, this.Gerenciador, this.Registro).꽀();

                    RegistrarConclusao();
                }
            }
            catch (Exception ex)
            {
                this.Registro.GravarLog(gv.꼘꽇() + ex.Message.ToString(), 1, 0, SolutionCodes.None);
            }
        }

        #endregion

        #region Métodos Locais e Privados

        private void RegistrarConclusao()
        {
            // Resets action code, group and table to the values PossuiRegistrosIntegracao uses, so
            // the conclusion entry is tagged IntegrationBanking with table Indefinida.
            this.Registro.DefinirCodigoAcao(0L);
            this.Registro.DefinirGrupo(ExecutionGroup.IntegrationBanking);
            this.Registro.DefinirTabela(TransferTables.Indefinida);
            this.Registro.GravarLog(gv.꼘꽋(), 1, 0, SolutionCodes.None);
        }

        private Boolean PossuiRegistrosIntegracao()
        {
            Boolean registrosIntegracaoContabil = false;

            String command = 꽷꽋.꽫();

            try
            {
                // These settings replace the group and table copied from Parametros, and the
                // record still carries them when handed to the transmission steps.
                this.Registro.DefinirCodigoAcao(0L);
                this.Registro.DefinirGrupo(ExecutionGroup.IntegrationBanking);
                this.Registro.DefinirTabela(TransferTables.Indefinida);

                ODBCManager oODBCManager = new ODBCManager();
                oODBCManager.CommandModel = command;
                oODBCManager.TableName = gv.꼘꽰();

                using (DataTable dtEmDia = this.ConexaoIntegracao.GetDataTable(oODBCManager, false))
                {
                    if (dtEmDia.Rows.Count > 0)
                    {
                        for (Int32 i = 0; i < dtEmDia.Rows.Count; i++)
                        {
                            // TryParse leaves a count at 0 for null or non-numeric cells. Example:
                            // counts 3 and 0 give true; 0 and 0 give false.
                            int.TryParse(dtEmDia.Rows[i][gv.꼘꾅()].ToString(), out int qtdLogInconsistenciaCPF);
                            int.TryParse(dtEmDia.Rows[i][gv.꼘꼲()].ToString(), out int qtdLogInconsistencia);

                            registrosIntegracaoContabil = qtdLogInconsistenciaCPF > 0 || qtdLogInconsistencia > 0;
                        }
                    }
                }
                this.Registro.GravarLog(gv.꼘꽿(), 1, 0, SolutionCodes.None);
                // The second entry records whether pending records were found, choosing one of two
                // texts by the flag.
                this.Registro.GravarLog(gv.꼘꾉() + (registrosIntegracaoContabil ? gv.꽐꾇() : gv.꽐꾕()), 1, 0, SolutionCodes.None);

            }
            catch (Exception ex)
            {
                // A failure is logged rather than thrown; if it happens before any row sets the
                // flag, false is returned and Executar skips the transmissions.
                this.Registro.GravarLog(gv.꼘꽄() + ex.Message.ToString() + gv.꼘꼵(), 1, 0, SolutionCodes.None);
            }
            return registrosIntegracaoContabil;
        }
        #endregion
    }
}
