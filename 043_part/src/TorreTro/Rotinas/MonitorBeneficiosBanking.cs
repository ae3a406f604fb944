/*
 * Runs a long-lived loop. Each pass connects to Sybase, builds the benefit service and client
 * registry on the shared connection if needed, synchronizes benefit clients and disconnects, then
 * waits IntervaloMinutos or until cancellation. Synchronization reads the latest session row for
 * the company id and a module flag, and stops early if either is missing or the flag is off. It
 * then asks the service for clients with benefits and registers each one the registry does not
 * already know. Finally it sweeps companies with an active banking contract and passes every
 * company whose guid is absent from the service list to the registry. Each step catches and logs
 * its own exceptions, so a failed pass does not end the loop.
 */
using System;
using System.Data;
using System.Threading;
using ConexoesDBODBC.Sybase;
using ConexoesDBODBC.Util;
using 꽀;
using 꽷;
using gv = a.gv;

namespace TorreTro.Rotinas
{
    internal class MonitorBeneficiosBanking
    {
        /// <summary>
        /// Set by Parar or by cancellation during the wait. It is checked between passes and
        /// between list items, so a stop takes effect after the current item finishes.
        /// </summary>
        private bool _pararThread = false;
        /// <summary>
        /// True once both service objects exist. ProcessarBeneficios retries construction when it
        /// is false.
        /// </summary>
        private bool _servicosInicializados = false;
        /// <summary>
        /// True from loop start until the finally block runs, so outside code can tell whether the
        /// loop is still alive.
        /// </summary>
        public bool EmExecucao = false;
        /// <summary>
        /// Minutes between passes; 60 gives at most one synchronization per hour unless
        /// cancellation wakes the thread earlier.
        /// </summary>
        public const int IntervaloMinutos = 60;
        private ServicoBeneficios _servicoBeneficios;
        private RegistroClientesBeneficio _repositorioBeneficios;
        private CancellationTokenSource _cancelaThread;
        private LogGrupo _registroAtendimento;
        /// <summary>
        /// A single connection shared by the log group, the service and the registry. Every pass
        /// reconnects and disconnects it, so those objects can only use it during a pass.
        /// </summary>
        private MultiConexaoSybase _conexao = new MultiConexaoSybase();

        private const string SqlDadosSessaoCompany = @"
            SELECT TOP 1 COMPANY_ID, POSSUI_MODULO_ICEBERG
            FROM BETHADBA.GEONVIO_DADOS_SESSAO_COMPANY
            ORDER BY CHAVE DESC";

        private const string SqlEmpresasCadastradas = @"
            SELECT DISTINCT
                GE.GUID_ONVIO AS CLIENT_ID,
                GE.CODI_EMP
            FROM BETHADBA.GEEMPRE GE
            INNER JOIN BETHADBA.FODOMINIO_BENEFICIOS_CONTRATO_BANKING FB
                ON FB.GUID_ONVIO = GE.GUID_ONVIO
            WHERE FB.SITUACAO_CONTRATO = 1
              AND GE.GUID_ONVIO IS NOT NULL";

        /// <summary>
        /// Ties the log group to the shared connection and to the id of the thread running the
        /// constructor, which need not be the thread that later runs the loop. Failures are logged
        /// and leave the object partly set up.
        /// </summary>
        public MonitorBeneficiosBanking(CancellationTokenSource cancelaThread)
        {
            try
            {
                _cancelaThread = cancelaThread;
                _registroAtendimento = new LogGrupo();
                _registroAtendimento.DefinirConexao(_conexao);
                _registroAtendimento.DefinirIdThread(Thread.CurrentThread.ManagedThreadId);
            }
            catch (Exception ex)
            {
                global::꽀.FieldFormatting.LogDetail($"{gv.꼰꽡()}{ex.Message}", gv.꼰꽽());
            }
        }

        private void ExecutarLoop()
        {
            try
            {
                EmExecucao = true;
                while (!_pararThread)
                {
                    try
                    {
                        // Return values are ignored and each step logs its own failure. A failed
                        // connection therefore still lets the later steps run and log their own
                        // errors.
                        this.Conectar();
                        this.InicializarServicos();
                        this.ProcessarBeneficios();
                        this.Desconectar();
                    }
                    catch (Exception ex)
                    {
                        global::꽀.FieldFormatting.LogDetail(gv.꼰꽘() + ex.Message, gv.꼰꽽());
                    }

                    // Kept outside the inner try, so even a failed pass waits a full interval
                    // before the next attempt.
                    this.AguardarProximaExecucao();
                }
            }
            catch (Exception ex)
            {
                global::꽀.FieldFormatting.LogDetail(gv.꼰꼝() + ex.Message, gv.꼰꽽());
            }
            finally
            {
                EmExecucao = false;
            }
        }

        /// <summary>
        /// Builds both objects if either is missing, so they always share the same connection
        /// instance. Once built, they are reused on later passes.
        /// </summary>
        private void InicializarServicos()
        {
            try
            {
                if (_servicoBeneficios == null || _repositorioBeneficios == null)
                {
                    _servicoBeneficios = new ServicoBeneficios(_conexao);
                    _repositorioBeneficios = new RegistroClientesBeneficio(_conexao);
                    _servicosInicializados = true;
                }
            }
            catch (Exception ex)
            {
                global::꽀.FieldFormatting.LogDetail(gv.꼰꽶() + ex.Message, gv.꼰꽽());
                // If either constructor throws, the flag stays false. The next attempt rebuilds
                // the service because the registry is still null.
                _servicosInicializados = false;
            }
        }

        private void ProcessarBeneficios()
        {
            try
            {
                if (!_servicosInicializados)
                {
                    // A second construction attempt within the same pass. If it fails again,
                    // synchronization is skipped until the next pass.
                    this.InicializarServicos();

                    if (!_servicosInicializados)
                        return;
                }

                SincronizarClientesBeneficio();
            }
            catch (Exception ex)
            {
                global::꽀.FieldFormatting.LogDetail(gv.꼰꽊() + ex.Message, gv.꼰꽽());
            }
        }

        private bool Conectar()
        {
            try
            {
                _conexao.Conectar(global::꽀.FonteDadosServico.NomeConexao(), global::꼻.꼻꼟.꽀(), global::꼻.꼻꼟.꽫(), gv.꼰꽲());
                // Copied after every connect, so the connection follows the current data-center
                // setting of the event-log service.
                _conexao.IsDataCenter = global::꽀.EventLogServico.DataCenter;

                return true;
            }
            catch (Exception ex)
            {
                global::꽀.FieldFormatting.LogDetail(gv.꼰꾇() + ex.Message, gv.꼰꽽());
                return false;
            }
        }

        private bool Desconectar()
        {
            try
            {
                _conexao.Desconectar();
                return true;
            }
            catch (Exception ex)
            {
                global::꽀.FieldFormatting.LogDetail(gv.꼰꽴() + ex.Message, gv.꼰꽽());
                return false;
            }
        }

        private void AguardarProximaExecucao()
        {
            try
            {
                TimeSpan TimeSleepingThread = TimeSpan.FromMinutes(IntervaloMinutos);
                // WaitOne returns true only on cancellation, which stops the loop. The OR keeps a
                // stop already requested by Parar from being cleared when the wait simply times
                // out.
                _pararThread = _cancelaThread.Token.WaitHandle.WaitOne(TimeSleepingThread) || _pararThread;
            }
            catch (Exception ex)
            {
                global::꽀.FieldFormatting.LogDetail(gv.꼰꾕() + ex.Message, gv.꼰꽽());
            }
        }

        /// <summary>
        /// Disconnects right away, even if a pass is running on another thread. It does not wake a
        /// thread blocked in the wait; only cancelling the token does that, otherwise the loop ends
        /// after the interval.
        /// </summary>
        public void Parar()
        {
            try
            {
                _pararThread = true;
                _conexao.Desconectar();
            }
            catch (Exception ex)
            {
                global::꽀.FieldFormatting.LogDetail(gv.꼰꽬() + ex.Message, gv.꼰꽽());
            }
        }

        /// <summary>
        /// Runs the loop on the calling thread and returns only after it stops.
        /// </summary>
        public void Iniciar()
        {
            _pararThread = false;
            this.ExecutarLoop();
        }

        /// <summary>
        /// The parameter must be a ThreadNameRegistry, or the cast throws and the exception is logged without the
        /// loop ever starting.
        /// </summary>
        public void Iniciar(object parametro)
        {
            try
            {
                var id = global::꽷.ThreadNameRegistry.GetCurrentThreadId();
                ((global::꽷.ThreadNameRegistry)parametro).TryRegister(id, Thread.CurrentThread.Name);
                _pararThread = false;
                this.ExecutarLoop();
            }
            catch (Exception ex)
            {
                global::꽀.FieldFormatting.LogDetail(gv.꼰꽕() + ex.Message, gv.꼰꽽());
            }
        }

        /// <summary>
        /// Uses only the first row of the session query. Returns false for a null table, no rows,
        /// or a company id that is null or not a guid. The module flag is optional and stays false
        /// when null. An integer counts as true only when it is 1, so 1 gives true and 2 gives
        /// false. Otherwise the value is parsed as a boolean word, so "true" or "True" gives true
        /// and other text gives false.
        /// </summary>
        private bool ObterDadosSessaoCompany(out Guid guidCliente, out bool possuiModuloIceberg)
        {
            guidCliente = Guid.Empty;
            possuiModuloIceberg = false;
            try
            {
                var _odbcManager = new ODBCManager
                {
                    CommandModel = gv.꼰꼶(),
                    TableName = gv.꼰꼟(),
                };

                using (var _Dt = _conexao.GetDataTable(_odbcManager))
                {
                    if (_Dt == null || _Dt.Rows.Count == 0)
                        return false;

                    var _Row = _Dt.Rows[0];

                    if (_Row[gv.꽫꾓()] == DBNull.Value)
                        return false;

                    if (!Guid.TryParse(_Row[gv.꽫꾓()].ToString(), out guidCliente))
                        return false;

                    if (_Row[gv.꼰꾒()] != DBNull.Value)
                    {
                        if (int.TryParse(_Row[gv.꼰꾒()].ToString(), out var possuiModuloIcebergInt))
                            possuiModuloIceberg = possuiModuloIcebergInt == 1;
                        else
                            bool.TryParse(_Row[gv.꼰꾒()].ToString(), out possuiModuloIceberg);
                    }

                    return true;
                }
            }
            catch (Exception ex)
            {
                global::꽀.FieldFormatting.LogDetail(gv.꼰꽞() + ex.Message, gv.꼰꽽());
                return false;
            }
        }

        /// <summary>
        /// Returns null on failure, which lets the caller tell a failed query apart from an empty
        /// result table.
        /// </summary>
        private DataTable ObterEmpresasCadastradas()
        {
            try
            {
                var _odbcManager = new ODBCManager
                {
                    CommandModel = gv.꼰꼧(),
                    TableName = gv.꼰꽝(),
                };

                return _conexao.GetDataTable(_odbcManager);
            }
            catch (Exception ex)
            {
                global::꽀.FieldFormatting.LogDetail(gv.꼰꼜() + ex.Message, gv.꼰꽽());
                return null;
            }
        }

        private void SincronizarClientesBeneficio()
        {
            try
            {
                if (!this.ObterDadosSessaoCompany(out var guidCliente, out var possuiModuloIceberg))
                {
                    global::꽀.FieldFormatting.Log(gv.꼰꽠(), gv.꼰꽽());
                    return;
                }

                if (!possuiModuloIceberg)
                {
                    global::꽀.FieldFormatting.Log(gv.꼰꼽(), gv.꼰꽽());
                    return;
                }

                // The service reports success separately from the list, so a failed call stops the
                // pass while an empty answer does not.
                var clientesComBeneficio = _servicoBeneficios.꽀(guidCliente, out var sucessoCBC);

                if (!sucessoCBC)
                {
                    global::꽀.FieldFormatting.LogDetail(gv.꼰꼡(), gv.꼰꽽());
                    return;
                }

                // A null or empty list still lets the sweep run. Every contracted company then
                // counts as lacking benefits and is passed to the registry.
                if (clientesComBeneficio == null || clientesComBeneficio.Count == 0)
                    clientesComBeneficio = new System.Collections.Generic.List<ClienteBeneficio>();

                // The set ignores letter case, so a database guid differing only in case still
                // matches a client from the service.
                var guidsComBeneficio = new System.Collections.Generic.HashSet<string>(StringComparer.OrdinalIgnoreCase);
                foreach (var item in clientesComBeneficio)
                {
                    if (!string.IsNullOrEmpty(item.꽾꼾))
                        guidsComBeneficio.Add(item.꽾꼾);
                }

                foreach (var item in clientesComBeneficio)
                {
                    // Checked per item, so a stop request ends registration early and also skips
                    // the company sweep, which checks the same flag.
                    if (_pararThread)
                        break;

                    this.RegistrarClienteBeneficio(item);
                }

                var _empresasCadastradas = this.ObterEmpresasCadastradas();
                if (_empresasCadastradas == null)
                {
                    global::꽀.FieldFormatting.LogDetail(gv.꼰꼯(), gv.꼰꽽());
                    return;
                }

                foreach (DataRow row in _empresasCadastradas.Rows)
                {
                    if (_pararThread)
                        break;

                    // DBNull and empty guids are skipped rather than being sent to the registry.
                    var guidClienteCadastrado = row[gv.꽫꾏()] == DBNull.Value ? null : row[gv.꽫꾏()].ToString();
                    if (string.IsNullOrEmpty(guidClienteCadastrado))
                        continue;

                    if (guidsComBeneficio.Contains(guidClienteCadastrado))
                        continue;

                    // Convert.ToInt64 throws on a DBNull code, and the outer catch then ends the
                    // rest of the sweep for this pass.
                    long codigoEmpresa = Convert.ToInt64(row[gv.꽷()]);
                    global::꽀.FieldFormatting.Log(string.Format(gv.꼰꼿(), guidClienteCadastrado, codigoEmpresa), gv.꼰꽽());

                    // A false result is logged with the guid and company code, and the sweep moves
                    // on to the next row.
                    if (!_repositorioBeneficios.꽀(guidClienteCadastrado, codigoEmpresa))
                        global::꽀.FieldFormatting.LogDetail(string.Format(gv.꼰꽔(), guidClienteCadastrado, codigoEmpresa), gv.꼰꽽());
                }
            }
            catch (Exception ex)
            {
                global::꽀.FieldFormatting.LogDetail(gv.꼰꽉() + ex.Message, gv.꼰꽽());
            }
        }

        /// <summary>
        /// Skips a null client or empty guid with a log entry, and returns quietly when the
        /// registry already has the guid. Otherwise it stores the client. Success is written both
        /// to the text log and to the log group, with the trailing codes passed as 1, 0 and no
        /// solution code.
        /// </summary>
        private void RegistrarClienteBeneficio(ClienteBeneficio cliente)
        {
            try
            {
                if (cliente == null || string.IsNullOrEmpty(cliente.꽾꼾))
                {
                    global::꽀.FieldFormatting.LogDetail(gv.꼰꼷(), gv.꼰꽽());
                    return;
                }

                if (_repositorioBeneficios.꽀(cliente.꽾꼾))
                    return;

                if (_repositorioBeneficios.꽫(cliente))
                {
                    string message = gv.꼰꼼() + cliente.꽾꼾 + gv.꼰꽚() + cliente.꽾꽐;
                    global::꽀.FieldFormatting.Log(message, gv.꼰꽽());
                    _registroAtendimento.GravarLog(message, 1, 0, atendimento.Enums.SolutionCodes.None);
                }
                else
                {
                    global::꽀.FieldFormatting.LogDetail(gv.꼰꼪() + cliente.꽾꼾, gv.꼰꽽());
                }
            }
            catch (Exception ex)
            {
                // The client or its guid may be null here, so a fixed text takes the guid's place
                // in the error message.
                string guidCliente = cliente?.꽾꼾 ?? gv.꼰꽓();
                global::꽀.FieldFormatting.LogDetail(gv.꼰꽨() + guidCliente + gv.꽷꼲() + ex.Message, gv.꼰꽽());
            }
        }
    }
}
