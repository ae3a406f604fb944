/*
 * Applies the outcome of a Reinf lot submission or query to the stored send status. Processar maps
 * the return code held in the ReinfEnvioLote parameters to a send situation and then uses the
 * indicator character to decide whether to write it. AtualizarSituacao runs the update with the
 * parameters' sequential number and lot identifier. The connection, log group and parameters are
 * set once by the constructor and shared by both methods. Database errors other than concurrency
 * conflicts are logged and do not reach the caller.
 */
namespace 꼻
{
    /// 
    /// Respostas Envio Inicial e Consulta de Envio
    /// 
    internal class RetornoEnvioReinf
    {
        /// 
        /// Comando de Conexão
        /// 
        private ConexoesDBODBC.Sybase.MultiConexaoSybase conexao;

        /// 
        /// Monitoramento utilizado para o log de erros
        /// 
        private 꽀.LogGrupo monitoramento;

        /// 
        /// Parametros Eventos R-1000
        /// 
        private ReinfEnvioLote parametros;

        #region Propriedades

        /// 
        /// Comando de Conexão
        /// 
        private ConexoesDBODBC.Sybase.MultiConexaoSybase GetConexao()
        {
            return conexao;
        }

        /// 
        /// Comando de Conexão
        /// 
        private void SetConexao(ConexoesDBODBC.Sybase.MultiConexaoSybase valor)
        {
            conexao = valor;
        }

        /// 
        /// Monitoramento utilizado para o log de erros
        /// 
        private 꽀.LogGrupo GetMonitoramento()
        {
            return monitoramento;
        }

        /// 
        /// Monitoramento utilizado para o log de erros
        /// 
        private void SetMonitoramento(꽀.LogGrupo valor)
        {
            monitoramento = valor;
        }

        /// 
        /// Parametros Eventos R-1000
        /// 
        private ReinfEnvioLote GetParametros()
        {
            return parametros;
        }

        /// 
        /// Parametros Eventos R-1000
        /// 
        private void SetParametros(ReinfEnvioLote valor)
        {
            parametros = valor;
        }
        #endregion

        #region Construtor
        /// 
        /// Processa Retorno Reinf Envio Inicial
        /// 
        public RetornoEnvioReinf(ConexoesDBODBC.Sybase.MultiConexaoSybase conexao, 꽀.LogGrupo monitoramento, ReinfEnvioLote parametros)
        {
            this.SetConexao(conexao);
            this.SetMonitoramento(monitoramento);
            this.SetParametros(parametros);
        }
        #endregion

        /// <summary>
        /// Always returns Success, whether or not a status was written.
        /// </summary>
        public atendimento.Enums.GeneralReturns Processar()
        {
            // Starts as Processando, so a return code that matches none of the three cases is
            // treated as still processing.
            atendimento.Transmissao.Reinf.ReinfSituacaoEnvioArquivos situacao = atendimento.Transmissao.Reinf.ReinfSituacaoEnvioArquivos.Processando;

            switch (this.GetParametros().GetCdRetorno())
            {
                // OK
                case atendimento.Transmissao.Reinf.ReinfCdRetorno.Sucesso:
                    situacao = atendimento.Transmissao.Reinf.ReinfSituacaoEnvioArquivos.Sucesso;
                    break;
                // ERRO
                case atendimento.Transmissao.Reinf.ReinfCdRetorno.Erro:
                    situacao = atendimento.Transmissao.Reinf.ReinfSituacaoEnvioArquivos.Invalidado;
                    break;
                // EM PROCESSAMENTO
                case atendimento.Transmissao.Reinf.ReinfCdRetorno.EmProcessamento:
                    situacao = atendimento.Transmissao.Reinf.ReinfSituacaoEnvioArquivos.Processando;
                    break;
            }


            // Worked cases: 'A' or 'I' with Erro writes Invalidado. 'E' with Sucesso writes
            // NaoEnviado. 'E' with Erro or EmProcessamento writes nothing. Any indicator other
            // than 'A', 'I' or 'E' also writes nothing.
            switch (this.GetParametros().GetIndicador())
            {
                case 'A':
                case 'I':
                    this.AtualizarSituacao(situacao);
                    break;
                case 'E':
                    if (situacao == atendimento.Transmissao.Reinf.ReinfSituacaoEnvioArquivos.Sucesso)
                    {
                        situacao = atendimento.Transmissao.Reinf.ReinfSituacaoEnvioArquivos.NaoEnviado;
                        this.AtualizarSituacao(situacao);
                    }
                    break;
            }

            return atendimento.Enums.GeneralReturns.Success;
        }

        /// <summary>
        /// Always returns Success, even when the update failed and was only logged.
        /// </summary>
        private atendimento.Enums.GeneralReturns AtualizarSituacao(atendimento.Transmissao.Reinf.ReinfSituacaoEnvioArquivos situacao)
        {
            try
            {
                string comando = 꼻꾓.꾑();
                ConexoesDBODBC.Util.ODBCManager odbc = new ConexoesDBODBC.Util.ODBCManager();
                odbc.CommandModel = comando.ToString();
                // The situation is passed as its enum's integer value; the other two arguments
                // come from the lot parameters.
                odbc.AddArgumentsValue(a.gv.꼨꼟(), System.Convert.ToInt32(situacao));
                odbc.AddArgumentsValue(a.gv.꾃꽱(), this.GetParametros().GetSequencial());
                odbc.AddArgumentsValue(a.gv.꼹꽼(), this.GetParametros().GetIdentificadorLote());

                ((ConexoesDBODBC.ConexoesDBBase.ConexaoDBODBC)this.GetConexao()).ExecuteCommand(odbc, false);
            }
            catch (System.Data.DBConcurrencyException)
            {
                // A concurrency conflict goes on to the caller as a new DBConcurrencyException,
                // without the original message or an inner exception.
                throw new System.Data.DBConcurrencyException();
            }
            // Log de Gravação e Processamento
            catch (System.Exception ex)
            {
                // The log text joins fixed message pieces with the value of GetResponsavel, the
                // company value and the exception message. The exception is swallowed after
                // logging.
                this.GetMonitoramento().GravarLog(a.gv.꼹꽵() + this.GetParametros().GetResponsavel() + a.gv.꽼꽻() + this.GetParametros().GetEmpresa().꽀().ToString() + a.gv.꽷꼲() + ex.Message, 1, 0, atendimento.Enums.SolutionCodes.None);
            }

            return atendimento.Enums.GeneralReturns.Success;
        }
    }
}
