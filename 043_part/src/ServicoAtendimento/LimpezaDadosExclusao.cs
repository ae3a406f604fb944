/*
 * Runs the deleted-data cleanup based on the PortalEmpregado row with key 1. Executar checks at
 * most once per calendar day. If the row asks for cleanup, it runs the cleanup command, then
 * stores the completed status and today's date. If not, VerificarNecessidadeLimpeza may request
 * cleanup, and the day check is reset so the next call performs it. Errors are logged and never
 * rethrown.
 */
namespace ServicoAtendimento
{
    using StatusLimpezaDados = atendimento.AtendimentoOnvio.PortalEmpregado.Banco.StatusLimpezaDados;
    using SolutionCodes = atendimento.Enums.SolutionCodes;
    using ParametrosPortal = atendimento.AtendimentoOnvio.Custos.Banco.DadosSessaoCompany;

    public class LimpezaDadosExclusao
    {
        /// <summary>
        /// Starts at DateTime's default, so the first Executar call always passes the day check.
        /// </summary>
        private System.DateTime _dataUltimaVerificacao;
        private ConexoesDBODBC.Sybase.MultiConexaoSybase _conexao;
        private 꽫.AtendimentoRepositorio _repositorio;
        private Nucleo.RegistroLog _log;

        public LimpezaDadosExclusao(ConexoesDBODBC.Sybase.MultiConexaoSybase conexao)
        {
            _conexao = conexao;
            _repositorio = new 꽫.AtendimentoRepositorio(_conexao);
            _log = new Nucleo.RegistroLog();
            _log.Inicializar(_conexao);
        }

        public void Executar()
        {
            try
            {
                PortalEmpregado obj = null;
                if (_dataUltimaVerificacao < System.DateTime.Now.Date)
                {
                    // Set before querying, so any later failure or plain result suppresses checks
                    // until tomorrow, unless a branch below resets it.
                    _dataUltimaVerificacao = System.DateTime.Now.Date;

                    obj = new PortalEmpregado()
                    {
                        Chave = 1
                    };

                    string sql = obj.BuildSelect(false);
                    ConexoesDBODBC.Util.ODBCManager manager = new ConexoesDBODBC.Util.ODBCManager()
                    {
                        CommandModel = sql,
                        TableName = Constantes.Sql.TabelaPortalEmpregado
                    };

                    using (System.Data.DataTable result = _conexao.GetDataTable(manager))
                    {
                        if (result.Rows.Count > 0)
                        {
                            // A fresh object with key 1 receives the loaded row.
                            obj = new PortalEmpregado()
                            {
                                Chave = 1
                            };
                            obj.LoadFromRow(result.Rows[0]);

                            // A null status compares unequal here and takes the else branch.
                            if (obj.StatusLimpeza == StatusLimpezaDados.ExecutarLimpeza)
                            {
                                _log.Registrar(Constantes.Aviso.LimpezaIniciada, 1, 0, SolutionCodes.None);
                                // If the command fails, the status stays ExecutarLimpeza and the
                                // date is not reset, so the retry happens on the next day's check.
                                if (LimparDados())
                                {
                                    obj.StatusLimpeza = StatusLimpezaDados.LimpezaConcluida;
                                    obj.DataUltimaLimpeza = System.DateTime.Now.Date;
                                    _repositorio.Executar(obj);

                                    _log.Registrar(Constantes.Aviso.LimpezaConcluida, 1, 0, SolutionCodes.None);
                                }
                            }
                            else
                            {
                                if (VerificarNecessidadeLimpeza(obj))
                                {
                                    // Resetting to the default date lets the very next Executar
                                    // call re-read the row, now marked ExecutarLimpeza, and clean
                                    // the same day.
                                    _dataUltimaVerificacao = new System.DateTime();
                                }
                            }
                        }
                        else
                        {
                            // Without a row, each call queries again until one exists.
                            _dataUltimaVerificacao = new System.DateTime();
                        }
                    }
                }
            }
            catch (System.Exception exq)
            {
                // The date set earlier is kept, so an exception delays the next attempt to the
                // following day.
                _log.Registrar(Constantes.Aviso.ErroLimpeza + exq.Message, 1, 0, SolutionCodes.None);
            }
        }

        private bool LimparDados()
        {
            bool retorno;
            try
            {
                string sql = Constantes.Sql.LimparDadosExcluidos;
                ConexoesDBODBC.Util.ODBCManager manager = new ConexoesDBODBC.Util.ODBCManager()
                {
                    CommandModel = sql
                };

                _conexao.ExecuteCommand(manager);

                retorno = true;
            }
            catch (System.Exception exq)
            {
                // Logs the error and reports false, so the caller leaves the status unchanged.
                _log.Registrar(Constantes.Aviso.ErroExecucaoLimpeza + exq.Message, 1, 0, SolutionCodes.None);
                retorno = false;
            }
            return retorno;
        }

        private bool VerificarNecessidadeLimpeza(PortalEmpregado portal)
        {
            bool retorno = false;
            ParametrosPortal models;
            try
            {
                꽫.AtendimentoRepositorio sds = new 꽫.AtendimentoRepositorio(_conexao);
                models = new ParametrosPortal()
                {
                    Id = 1
                };
                string sql = models.BuildSelect(false);
                ConexoesDBODBC.Util.ODBCManager manager = new ConexoesDBODBC.Util.ODBCManager()
                {
                    CommandModel = sql.ToString(),
                    TableName = Constantes.Sql.TabelaParametrosPortal
                };

                using (System.Data.DataTable result = _conexao.GetDataTable(manager))
                {
                    if (result.Rows.Count > 0)
                    {
                        models = new ParametrosPortal();
                        models.LoadFromRow(result.Rows[0]);

                        // Cleanup is requested only when no earlier cleanup date exists and the
                        // parameter row reports PossuiModuloPortalDoEmpregado as false. A missing
                        // parameter row returns false.
                        if (!portal.DataUltimaLimpeza.HasValue && models.PossuiModuloPortalDoEmpregado == false)
                        {
                            portal.StatusLimpeza = StatusLimpezaDados.ExecutarLimpeza;
                            // The new status is written through a separate repository instance
                            // before reporting true to Executar.
                            sds.Executar(portal);

                            retorno = true;
                        }
                    }
                }
            }
            catch (System.Exception exq)
            {
                if (_log != null)
                {
                    _log.Registrar(Constantes.Aviso.ErroVerificacaoLimpeza + exq.Message, 1, 0, SolutionCodes.None);
                }
            }
            return retorno;
        }
    }
}
