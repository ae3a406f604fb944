/*
 * Runs a background worker that connects once to a Sybase multi-connection and then loops, waking
 * every five minutes to check whether the scheduled run time has passed. When it has, the worker
 * advances its reference date, creates a fresh ClienteCampanhaSms, and, if the client's two checks
 * pass, builds five lists from database queries and passes each one to the client. The lists go in
 * a fixed order: companies, schedules, controls, users, configurations. The schedule fields and
 * the connection are shared by every step of the loop, and each run's client lives in a field. The
 * loop ends when the token is cancelled or when 꽀() clears the running flag.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using ConexoesDBODBC.ConexoesDBBase;
using ConexoesDBODBC.Sybase;
using System.Data;
using atendimento.Enums;

namespace 꽫
{
    /// <summary>
    /// The connection, the log and the client are all bound to this one instance, so a single
    /// worker thread is expected to drive it.
    /// </summary>
    public class CampanhaSms
    {
        /// <summary>
        /// Set to true when the worker method starts and back to false in its finally block, so
        /// outside code can see whether the loop is still alive, including while it is waiting.
        /// </summary>
        public bool 꽰꼫;
        
        private 꽀.LogGrupo log;
        private MultiConexaoSybase conexao;
        private 꼻.ClienteCampanhaSms envio;
        /// <summary>
        /// proximaExecucao is the moment the next run may start, and dataReferencia is the day it
        /// was derived from; Processar advances both together.
        /// </summary>
        private DateTime proximaExecucao, dataReferencia;
        private string caminhoLog;
        /// <summary>
        /// Supplied by the caller; cancelling it wakes Aguardar at once and ends the loop.
        /// </summary>
        private CancellationTokenSource tokenSource;
        /// <summary>
        /// Starts true and is set to true again when the worker starts, so a stop request made
        /// before start does not prevent a later run.
        /// </summary>
        private bool executando = true;
        

        /// <summary>
        /// The log is bound to the same connection the queries use, so log writes go through that
        /// connection.
        /// </summary>
        public CampanhaSms(CancellationTokenSource toke)
        {
            this.conexao = new MultiConexaoSybase();
            this.꽰꼫 = false;
            this.log = new 꽀.LogGrupo();
            this.log.DefinirConexao(this.conexao);

            this.caminhoLog = atendimento.gv.꾃꽛(); //Caminho padrão

            this.tokenSource = toke;

            //Recuperando caminho de log
            try
            {
                // Opening the subkey with write access may throw when permissions are lacking; the
                // catch below then keeps the default path.
                using (Microsoft.Win32.RegistryKey key = Microsoft.Win32.Registry.LocalMachine.OpenSubKey(atendimento.gv.꾃꽑(), true))
                {
                    // Verifica se a chave existe.
                    if (key != null)
                    {
                        // If the key exists but the value is missing, GetValue returns null and
                        // ToString throws, which also falls back to the default path.
                        this.caminhoLog = key.GetValue(atendimento.gv.꾃꽂()).ToString();
                    }
                }
            }
            catch
            {
                this.caminhoLog = atendimento.gv.꾃꽛(); //Caminho padrão
            }
        }

        /// <summary>
        /// Stops the worker: the flag is cleared first, so the loop exits after its current step
        /// even if disconnecting fails, and any error from Desconectar is swallowed.
        /// </summary>
        public void 꽀()
        {
            try
            {
                this.executando = false;
                ((ConexaoDBODBC)this.conexao).Desconectar();
            }
            catch
            {
            }
        }

        /// <summary>
        /// Worker entry point; the object passed in must be a ThreadNameRegistry, otherwise the
        /// cast throws and the exception leaves the method after the finally block runs.
        /// </summary>
        public void 꽀(object estado)
        {

            try
            {
                // Despite the variable name, the value is the current thread's id, registered
                // together with the thread's name; the result of TryRegister is ignored.
                Int32 InteiroRandomico = global::꽷.ThreadNameRegistry.GetCurrentThreadId();
                ((global::꽷.ThreadNameRegistry)estado).TryRegister(InteiroRandomico, System.Threading.Thread.CurrentThread.Name);

                this.executando = true;
                this.꽰꼫 = true;

                // Conectar reports true whenever the connect call returns, and a failed connect
                // surfaces as an exception, so this early exit only matters if Conectar changes.
                if (!this.Conectar())
                {
                    return;
                }

                // The schedule is set before the first iteration, and the loop calls Processar
                // before its first wait, so a run that is already due starts immediately.
                this.dataReferencia = global::꽀.AgendaDiaria.DataReferencia();
                this.proximaExecucao = global::꽀.AgendaDiaria.ProximaExecucao(this.dataReferencia);

                while (this.executando)
                {
                    try
                    {
                        this.Processar();
                    }
                    catch (System.Exception Excecao)
                    {
                        // A failed run is logged and does not end the loop, so one bad row or
                        // query costs only that run.
                        this.log.GravarLog(atendimento.gv.꾃꾄() + Excecao.Message, 1L, 0L, SolutionCodes.None);
                        // The recalculation uses the current dataReferencia, which Processar has
                        // already advanced if the failure came after that step, so the failed day
                        // is not retried.
                        this.proximaExecucao = global::꽀.AgendaDiaria.ProximaExecucao(this.dataReferencia);
                    }

                    this.Aguardar();
                }
            }
            catch
            {
                // Rethrowing without an argument keeps the original stack trace; the finally block
                // still clears the running flag.
                throw;
            }
            finally
            {
                this.꽰꼫 = false;
            }
        }

        /// <summary>
        /// Waits up to five minutes between checks, and the wait ends early if the token is
        /// cancelled.
        /// </summary>
        private void Aguardar()
        {
            if (!this.executando)
            {
                return;
            }

            TimeSpan ts = TimeSpan.FromMinutes(5);
            // WaitOne returns true when the token is cancelled, which clears the flag; on a
            // timeout it returns false and the flag keeps its value. If 꽀() cleared the flag
            // during the wait, the && keeps it cleared.
            this.executando = !this.tokenSource.Token.WaitHandle.WaitOne(ts) && this.executando;
        }
        /// <summary>
        /// Does nothing until the scheduled time arrives, so most five-minute wakeups return
        /// without querying.
        /// </summary>
        private void Processar()
        {
            if (this.꾉())
            {
                // The date advances before the client is created or checked, so a failed check or
                // send still moves the schedule on by one day.
                this.dataReferencia = this.dataReferencia.AddDays(1);
                this.proximaExecucao = global::꽀.AgendaDiaria.ProximaExecucao(this.dataReferencia);
                // A new client is created for each run with the current log, connection and log
                // path; the previous one is discarded.
                this.envio = new 꼻.ClienteCampanhaSms(this.log, this.conexao, this.caminhoLog);

                // && short-circuits, so 꽒 is called only after 꼨() reports success; if either
                // check fails, nothing is sent this day.
                if (this.envio.꼨().Sucesso() && this.envio.꽒())
                {
                    this.log.GravarLog(atendimento.gv.꾃꼬(), 1L, 0L, SolutionCodes.None);
                    // Each step queries and sends before the next one starts, so an exception part
                    // way through leaves the earlier lists sent and the later ones unsent.
                    this.EnviarDadosEmpresas();
                    this.EnviarDadosAgendamentos();
                    this.EnviarDadosControles();
                    this.EnviarDadosUsuarios();
                    this.EnviarDadosConfiguracoes();
                    this.log.GravarLog(atendimento.gv.꾃꽭(), 1L, 0L, SolutionCodes.None);
                }
            }
        }

        private void EnviarDadosControles()
        {
            List<꾈.ControleCampanhaSms> controles = this.ObterControles();
            this.envio.꽀(controles);
        }
        private void EnviarDadosUsuarios()
        {
            List<꾈.UsuarioCampanhaSms> usuarios = this.ObterUsuarios();
            this.envio.꽀(usuarios);
        }
        private void EnviarDadosConfiguracoes()
        {
            List<꾈.ConfiguracaoCampanhaSms> configuracoes = this.ObterConfiguracoes();
            this.envio.꽀(configuracoes);
        }
        private void EnviarDadosAgendamentos()
        {
            List<꾈.AgendamentoCampanhaSms> agendamentos = this.ObterAgendamentos();
            this.envio.꽀(agendamentos);
        }
        private void EnviarDadosEmpresas()
        {
            List<꾈.EmpresaCampanhaSms> empresas = this.ObterEmpresas();
            this.envio.꽀(empresas);
        }

        /// <summary>
        /// One main query returns the rows, then two more queries run per row, keyed by that row's
        /// code, so the query count is 1 + 2 × rows.
        /// </summary>
        private List<꾈.ControleCampanhaSms> ObterControles()
        {
            List<꾈.ControleCampanhaSms> lista = new List<꾈.ControleCampanhaSms>();

            DataTable tabela = global::꼻.ConsultaCampanhaSms.꽀(this.conexao, global::꼻.꼻꽿.꽀());
            Int32 codigo;
            DataTable detalhes;

            foreach (DataRow DataRow in tabela.Rows)
            {
                // Convert.ToInt32 throws on DBNull, and so do the DateTime casts below; any such
                // value aborts the whole run through the loop's catch.
                codigo = Convert.ToInt32(DataRow[atendimento.gv.꾃꽱()]);

                꾈.ControleCampanhaSms item = new 꾈.ControleCampanhaSms();

                // All five nested objects are created before the row's columns are copied into
                // them, because the assignments below write into their members.
                item.꼚꽘 = new 꾈.꾈꽶();

                item.꼚꼝 = new 꾈.꾈꽊();

                item.꼚꽶 = new 꾈.꾈꽲();

                item.꼚꽊 = new 꾈.꾈꾇();

                item.꼚꽲 = new 꾈.꾈꽴();

                // The session serial number and the two constants are the same for every item;
                // only the code and the nested data vary by row.
                item.꼚꼳 = global::꽀.DadosSessaoServico.NumeroSerie;
                item.꼚꼙 = codigo;
                item.꼚꽡 = 1;
                item.꼚꽽 = 3;

                // A column value of exactly 1 becomes true and any other number becomes false.
                item.꼚꽘.꼚꾕 = Convert.ToInt32(DataRow[atendimento.gv.꾃꾖()]) == 1;
                item.꼚꼝.꼚꽬 = Convert.ToInt32(DataRow[atendimento.gv.꾃꾎()]);
                item.꼚꽶.꼚꽕 = Convert.ToInt32(DataRow[atendimento.gv.꾃꾌()]);
                // Every date in these lists is formatted with the same shared format string, so
                // the receiver sees one textual date format.
                item.꼚꽶.꼚꼶 = ((DateTime)DataRow[atendimento.gv.꾃꼤()]).ToString(atendimento.gv.꾃꽙());
                item.꼚꽊.꼚꼟 = Convert.ToInt32(DataRow[atendimento.gv.꾃꾀()]);
                item.꼚꽊.꼚꾒 = ((DateTime)DataRow[atendimento.gv.꾃꽺()]).ToString(atendimento.gv.꾃꽙());
                item.꼚꽲.꼚꽞 = Convert.ToInt32(DataRow[atendimento.gv.꾃꼞()]);
                item.꼚꽲.꼚꼧 = ((DateTime)DataRow[atendimento.gv.꾃꼢()]).ToString(atendimento.gv.꾃꽙());

                // The detail query is built from the row code as a string; the same variable is
                // reused below for the second detail query.
                detalhes = global::꼻.ConsultaCampanhaSms.꽀(this.conexao, global::꼻.꼻꽿.꽫(codigo.ToString()));
                // Each detail row becomes one entry, and zero rows give an empty list rather than
                // null.
                item.꼚꾇 = detalhes.Rows.Cast<DataRow>().Select(x => new 꾈.꾈꾕 { 꼚꼜 = Convert.ToInt32(x[atendimento.gv.꽹꽲()]), 꼚꽝 = ((DateTime)x[atendimento.gv.꽼꽸()]).ToString(atendimento.gv.꾃꽙()) }).ToList();

                detalhes = global::꼻.ConsultaCampanhaSms.꽀(this.conexao, global::꼻.꼻꽿.꽀(codigo.ToString()));
                item.꼚꽴 = detalhes.Rows.Cast<DataRow>().Select(x => new 꾈.꾈꽬 { 꼚꼽 = Convert.ToInt32(x[atendimento.gv.꽹꾇()]), 꼚꽠 = ((DateTime)x[atendimento.gv.꽹꽴()]).ToString(atendimento.gv.꾃꽙()) }).ToList();

                lista.Add(item);
            }

            return lista;
        }
        /// <summary>
        /// For each main row, seven detail queries run, keyed by the row code; list members always
        /// get a list, while single-record members are set only when their query returns a row.
        /// </summary>
        private List<꾈.UsuarioCampanhaSms> ObterUsuarios()
        {
            List<꾈.UsuarioCampanhaSms> lista = new List<꾈.UsuarioCampanhaSms>();

            DataTable tabela = global::꼻.ConsultaCampanhaSms.꽀(this.conexao, global::꼻.꼻꽿.꽫());
            DataTable tabelaItens, tabelaTotais, tabelaResumo, tabelaHistorico, tabelaTextoA, tabelaTextoB, tabelaTextoC;
            Int32 codigo;

            foreach (DataRow DataRow in tabela.Rows)
            {
                꾈.UsuarioCampanhaSms item = new 꾈.UsuarioCampanhaSms();

                item.꼚꾑 = new 꾈.꾈꽜();


                // The code is read first because every detail query below is keyed by it.
                codigo = Convert.ToInt32(DataRow[atendimento.gv.꾃꾏()]);

                item.꼚꼥 = global::꽀.DadosSessaoServico.NumeroSerie;
                item.꼚꼦 = codigo;
                item.꼚꽆 = 1;
                item.꼚꽏 = 19;

                item.꼚꾑.꼚꽖 = DataRow[atendimento.gv.꾃꽈()].ToString();
                item.꼚꾑.꼚꾔 = DataRow[atendimento.gv.꾃꾓()].ToString();
                item.꼚꾑.꼚꽢 = DataRow[atendimento.gv.꾉꼧()].ToString();

                tabelaItens = global::꼻.ConsultaCampanhaSms.꽀(this.conexao, global::꼻.꼻꽿.꽋(codigo.ToString()));
                item.꼚꼱 = tabelaItens.Rows.Cast<DataRow>().Select(x => new 꾈.꾈꽾 { 꼚꾋 = Convert.ToInt32(x[atendimento.gv.꽹꾕()]), 꼚꽐 = Convert.ToInt32(x[atendimento.gv.꽹꽬()]), 꼚꼾 = x[atendimento.gv.꾉꼧()].ToString() }).ToList();

                tabelaTotais = global::꼻.ConsultaCampanhaSms.꽀(this.conexao, global::꼻.꼻꽿.꽇(codigo.ToString()));
                // Only the first row of the totals query is used; if the query returns nothing, 꼚꾊
                // stays unassigned.
                if (tabelaTotais.Rows.Count > 0)
                {
                    item.꼚꾊 = new 꾈.꾈꾍();
                    item.꼚꾊.꼚꼩 = Convert.ToInt32(tabelaTotais.Rows[0][atendimento.gv.꽩꽀()]);
                    item.꼚꾊.꼚꼘 = Convert.ToInt32(tabelaTotais.Rows[0][atendimento.gv.꽩꽫()]);
                    item.꼚꾊.꼚꼣 = Convert.ToInt32(tabelaTotais.Rows[0][atendimento.gv.꽩꼻()]);
                    item.꼚꾊.꼚꼮 = Convert.ToInt32(tabelaTotais.Rows[0][atendimento.gv.꽩꼨()]);
                    item.꼚꾊.꼚꾗 = Convert.ToInt32(tabelaTotais.Rows[0][atendimento.gv.꽩꽒()]);
                    item.꼚꾊.꼚꽯 = Convert.ToInt32(tabelaTotais.Rows[0][atendimento.gv.꽩꾈()]);
                }

                tabelaResumo = global::꼻.ConsultaCampanhaSms.꽀(this.conexao, global::꼻.꼻꽿.꽷(codigo.ToString()));
                if (tabelaResumo.Rows.Count > 0)
                {
                    item.꼚꽟 = new 꾈.꾈꼳();
                    item.꼚꽟.꼚꽻 = Convert.ToInt32(tabelaResumo.Rows[0][atendimento.gv.꽩꽷()]);
                    item.꼚꽟.꼚꽥 = tabelaResumo.Rows[0][atendimento.gv.꽩꽇()].ToString();
                }

                tabelaHistorico = global::꼻.ConsultaCampanhaSms.꽀(this.conexao, global::꼻.꼻꽿.꾈(codigo.ToString()));
                // The date here uses plain ToString instead of the shared format, so its text
                // follows the column's value type and the current culture, and DBNull gives an
                // empty string.
                item.꼚꽌 = tabelaHistorico.Rows.Cast<DataRow>().Select(x => new 꾈.꾈꼙 { 꼚꽸 = Convert.ToInt32(x[atendimento.gv.꽹꽕()]), 꼚꼚 = x[atendimento.gv.꽼꽸()].ToString(), 꼚꽹 = Convert.ToInt32(x[atendimento.gv.꽹꼶()])}).ToList();

                // The three text queries follow the same rule: the first row's value fills a new
                // object, and an empty result leaves the member unassigned.
                tabelaTextoA = global::꼻.ConsultaCampanhaSms.꽀(this.conexao, global::꼻.꼻꽿.꽒(codigo.ToString()));
                if (tabelaTextoA.Rows.Count > 0)
                {
                    item.꼚꼫 = new 꾈.꾈꽡();
                    item.꼚꼫.꼚꽜 = tabelaTextoA.Rows[0][atendimento.gv.꽩꽋()].ToString();
                }

                tabelaTextoB = global::꼻.ConsultaCampanhaSms.꽀(this.conexao, global::꼻.꼻꽿.꼨(codigo.ToString()));
                if (tabelaTextoB.Rows.Count > 0)
                {
                    item.꼚꽤 = new 꾈.꾈꽽();
                    item.꼚꽤.꼚꽾 = tabelaTextoB.Rows[0][atendimento.gv.꽩꽰()].ToString();
                }

                tabelaTextoC = global::꼻.ConsultaCampanhaSms.꽀(this.conexao, global::꼻.꼻꽿.꼻(codigo.ToString()));
                if (tabelaTextoC.Rows.Count > 0)
                {
                    item.꼚꾂 = new 꾈.꾈꽘();
                    item.꼚꾂.꼚꾍 = tabelaTextoC.Rows[0][atendimento.gv.꽩꾅()].ToString();
                }

                lista.Add(item);
            }

            return lista;
        }
        /// <summary>
        /// Unlike the other builders, this one iterates the query result directly, without keeping
        /// a reference to the table.
        /// </summary>
        private List<꾈.AgendamentoCampanhaSms> ObterAgendamentos()
        {
            List<꾈.AgendamentoCampanhaSms> lista = new List<꾈.AgendamentoCampanhaSms>();

            foreach (DataRow DataRow in global::꼻.ConsultaCampanhaSms.꽀(this.conexao, global::꼻.꼻꽿.꽒()).Rows)
            {
                꾈.AgendamentoCampanhaSms item = new 꾈.AgendamentoCampanhaSms();

                item.꽸꾖 = new 꾈.꾈꾂();

                item.꽸꾄 = global::꽀.DadosSessaoServico.NumeroSerie;
                // The same code column is read twice: here as an Int32 for the item, and below as
                // text for the detail query.
                item.꽸꼬 = Convert.ToInt32(DataRow[atendimento.gv.꾃꽱()]);
                item.꽸꽭 = 1;
                item.꽸꽱 = Convert.ToInt32(DataRow[atendimento.gv.꽩꼲()]);
                // A column value of exactly 1 selects the first shared string; any other value
                // selects the second.
                item.꽸꾖.꽸꼤 = Convert.ToInt32(DataRow[atendimento.gv.꾃꾖()]) == 1 ? atendimento.gv.꽰꽿() : atendimento.gv.꽩꽿();

                // The detail result serves twice: every row becomes a list entry, and the first
                // row alone also feeds the summary object.
                DataTable detalhes = global::꼻.ConsultaCampanhaSms.꽀(this.conexao, global::꼻.꼻꽿.꼰(DataRow[atendimento.gv.꾃꽱()].ToString()));
                item.꽸꾎 = detalhes.Rows.Cast<DataRow>().Select(x => new 꾈.꾈꽖 { 꽸꽙 = ((DateTime)x[atendimento.gv.꽼꽸()]).ToString(atendimento.gv.꾃꽙()), 꽸꾀 = Convert.ToInt32(x[atendimento.gv.꼲꾇()]), 꽸꽺 = Convert.ToInt32(x[atendimento.gv.꾉꼧()])}).ToList();

                if (detalhes.Rows.Count > 0)
                {
                    item.꽸꾌 = new 꾈.꾈꾔();
                    // These three columns are checked for DBNull, unlike most reads in this file.
                    // For example, a null first column gives an empty string, and a null numeric
                    // column gives 0 instead of throwing.
                    item.꽸꾌.꽸꼞 = detalhes.Rows[0][atendimento.gv.꽩꾉()] != DBNull.Value ? ((DateTime)detalhes.Rows[0][atendimento.gv.꽩꾉()]).ToString(atendimento.gv.꾈꽽()) : String.Empty;
                    item.꽸꾌.꽸꼢 = detalhes.Rows[0][atendimento.gv.꽩꽄()] != DBNull.Value ? Convert.ToInt32(detalhes.Rows[0][atendimento.gv.꽩꽄()]) : 0;
                    item.꽸꾌.꽸꾏 = detalhes.Rows[0][atendimento.gv.꽩꼵()] != DBNull.Value ? Convert.ToInt32(detalhes.Rows[0][atendimento.gv.꽩꼵()]) : 0;
                }

                lista.Add(item);
            }

            return lista;
        }
        /// <summary>
        /// For each row, eight detail queries run, keyed by the row's code, which stays a string
        /// and is passed to the query builders unchanged.
        /// </summary>
        private List<꾈.EmpresaCampanhaSms> ObterEmpresas()
        {
            DataTable tabela = global::꼻.ConsultaCampanhaSms.꽀(this.conexao, global::꼻.꼻꽿.꼨());
            List<꾈.EmpresaCampanhaSms> lista = new List<꾈.EmpresaCampanhaSms>();
            DataTable tabelaListaA, tabelaListaB, tabelaListaC, tabelaResumo, tabelaDados, tabelaCodigos, tabelaListaD, tabelaListaE;
            String codigo;

            foreach (DataRow DataRow in tabela.Rows)
            {
                codigo = DataRow[atendimento.gv.꽷()].ToString();

                꾈.EmpresaCampanhaSms item = new 꾈.EmpresaCampanhaSms();

                item.꽸꽈 = global::꽀.DadosSessaoServico.NumeroSerie;
                item.꽸꾓 = codigo;
                item.꼚꽫 = 2;
                item.꼚꽀 = 1;

                item.꼚꼻 = new 꾈.꾈꾋();
                item.꼚꼻.꼚꽋 = DataRow[atendimento.gv.꾃꽈()].ToString();
                item.꼚꼻.꼚꽰 = DataRow[atendimento.gv.꽩꾐()].ToString();

                // tabelaDados is reused later for a second, unrelated query; here only its first
                // row matters, and 꼚꼨 is left unassigned when it is empty.
                tabelaDados = global::꼻.ConsultaCampanhaSms.꽀(this.conexao, global::꼻.꼻꽿.꽰(codigo));
                if (tabelaDados.Rows.Count > 0)
                {
                    item.꼚꼨 = new 꾈.꾈꽐();
                    item.꼚꼨.꼚꾅 = tabelaDados.Rows[0][atendimento.gv.꽩꽪()].ToString();
                }

                // The three container objects (this one, 꼚꽷 and 꼚꽇) are always created, so their
                // lists exist even when every detail query is empty.
                item.꼚꽒 = new 꾈.꾈꼮();

                tabelaListaA = global::꼻.ConsultaCampanhaSms.꽀(this.conexao, global::꼻.꼻꽿.꾅(codigo));
                item.꼚꽒.꼚꽍 = tabelaListaA.Rows.Cast<DataRow>().Select(x => new 꾈.꾈꼾 { 꼚꼲 = x[atendimento.gv.꽼꽸()].ToString(), 꼚꽿 = Convert.ToInt32(x[atendimento.gv.꼲꾇()]), 꼚꾉 = Convert.ToInt32(x[atendimento.gv.꾉꼧()])}).ToList();

                tabelaListaB = global::꼻.ConsultaCampanhaSms.꽀(this.conexao, global::꼻.꼻꽿.꼲(codigo));
                item.꼚꽒.꼚꼴 = tabelaListaB.Rows.Cast<DataRow>().Select(x => new 꾈.꾈꼩 { 꼚꽄 = x[atendimento.gv.꽼꽸()].ToString(), 꼚꼵 = Convert.ToInt32(x[atendimento.gv.꼲꾇()]), 꼚꾐 = Convert.ToInt32(x[atendimento.gv.꾉꼧()])}).ToList();

                tabelaListaC = global::꼻.ConsultaCampanhaSms.꽀(this.conexao, global::꼻.꼻꽿.꽿(codigo));
                item.꼚꽒.꼚꽗 = tabelaListaC.Rows.Cast<DataRow>().Select(x => new 꾈.꾈꼘 { 꼚꽪 = x[atendimento.gv.꽼꽸()].ToString(), 꼚꼰 = Convert.ToInt32(x[atendimento.gv.꼲꾇()]), 꼚꾃 = Convert.ToInt32(x[atendimento.gv.꾉꼧()])}).ToList();

                tabelaResumo = global::꼻.ConsultaCampanhaSms.꽀(this.conexao, global::꼻.꼻꽿.꾉(codigo));
                if (tabelaResumo.Rows.Count > 0)
                {
                    item.꼚꾈 = new 꾈.꾈꼣();
                    item.꼚꾈.꼚꽩 = Convert.ToInt32(tabelaResumo.Rows[0][atendimento.gv.꽩꼰()]);
                    item.꼚꾈.꼚꼠 = tabelaResumo.Rows[0][atendimento.gv.꽩꾃()].ToString();
                }

                item.꼚꽷 = new 꾈.꾈꽻();

                // This reassigns tabelaDados; the earlier result was already copied into 꼚꼨 and is
                // no longer needed.
                tabelaDados = global::꼻.ConsultaCampanhaSms.꽀(this.conexao, global::꼻.꼻꽿.꽄(codigo));
                item.꼚꽷.꼚꽦 = tabelaDados.Rows.Cast<DataRow>().Select(x => new 꾈.꾈꾗 { 꼚꽮 = x[atendimento.gv.꽼꽸()].ToString() }).ToList();

                tabelaCodigos = global::꼻.ConsultaCampanhaSms.꽀(this.conexao, global::꼻.꼻꽿.꼵(codigo));
                item.꼚꽷.꼚꽎 = tabelaCodigos.Rows.Cast<DataRow>().Select(x => new 꾈.꾈꽯 { 꼚꽃 = Convert.ToInt32(x[atendimento.gv.꽹꼟()]), 꼚꽣 = x[atendimento.gv.꽼꽸()].ToString()}).ToList();

                item.꼚꽇 = new 꾈.꾈꼚();

                tabelaListaD = global::꼻.ConsultaCampanhaSms.꽀(this.conexao, global::꼻.꼻꽿.꾐(codigo));
                item.꼚꽇.꼚꼹 = tabelaListaD.Rows.Cast<DataRow>().Select(x => new 꾈.꾈꽥 { 꼚꽼 = x[atendimento.gv.꽼꽸()].ToString() }).ToList();

                tabelaListaE = global::꼻.ConsultaCampanhaSms.꽀(this.conexao, global::꼻.꼻꽿.꽪(codigo));
                item.꼚꽇.꼚꼺 = tabelaListaE.Rows.Cast<DataRow>().Select(x => new 꾈.꾈꽸 { 꼚꽵 = x[atendimento.gv.꽼꽸()].ToString()}).ToList();

                lista.Add(item);
            }

            return lista;
        }
        /// <summary>
        /// Builds one configuration item per row of a single query; every flag is read straight
        /// from that row, with no detail queries.
        /// </summary>
        private List<꾈.ConfiguracaoCampanhaSms> ObterConfiguracoes()
        {
            List<꾈.ConfiguracaoCampanhaSms> lista = new List<꾈.ConfiguracaoCampanhaSms>();

            foreach (DataRow DataRow in global::꼻.ConsultaCampanhaSms.꽀(this.conexao, global::꼻.꼻꽿.꼻()).Rows)
            {
                꾈.ConfiguracaoCampanhaSms item = new 꾈.ConfiguracaoCampanhaSms();

                // All nineteen nested objects are created up front, so every flag assignment below
                // writes into an existing object.
                item.꼚꽉 = new 꾈.꾈꼶();
                item.꼚꼷 = new 꾈.꾈꼟();
                item.꼚꼼 = new 꾈.꾈꾒();
                item.꼚꽚 = new 꾈.꾈꽞();
                item.꼚꼪 = new 꾈.꾈꼧();
                item.꼚꽓 = new 꾈.꾈꽝();
                item.꼚꽨 = new 꾈.꾈꼜();
                item.꼚꽅 = new 꾈.꾈꽠();
                item.꼚꽧 = new 꾈.꾈꼽();
                item.꼚꾁 = new 꾈.꾈꼡();
                item.꼚꼭 = new 꾈.꾈꼯();
                item.꼚꼛 = new 꾈.꾈꼿();
                item.꼚꼸 = new 꾈.꾈꽔();
                item.꼚꾆 = new 꾈.꾈꽉();
                item.꼚꽁 = new 꾈.꾈꼷();
                item.꼚꽳 = new 꾈.꾈꼼();
                item.꼚꽛 = new 꾈.꾈꽚();
                item.꼚꽑 = new 꾈.꾈꼪();
                item.꼚꽂 = new 꾈.꾈꽓();

                // The session serial number and the two constants are identical for every item;
                // only the code and the flags come from the row.
                item.꼚꼡 = global::꽀.DadosSessaoServico.NumeroSerie;
                item.꼚꼯 = Convert.ToInt32(DataRow[atendimento.gv.꽷()]);
                item.꼚꼿 = 1;
                item.꼚꽔 = 17;

                // Boolean.Parse accepts only true or false text, ignoring case and surrounding
                // spaces. A bit column whose value prints as True works, but text like 1 or a
                // DBNull, which prints as empty, throws and aborts the whole run.
                item.꼚꽉.꼚꾄 = Boolean.Parse(DataRow[atendimento.gv.꽩꽩()].ToString());
                item.꼚꽉.꼚꼬 = Boolean.Parse(DataRow[atendimento.gv.꽩꼠()].ToString());
                item.꼚꼷.꼚꽭 = Boolean.Parse(DataRow[atendimento.gv.꽩꽍()].ToString());
                item.꼚꼷.꼚꽱 = Boolean.Parse(DataRow[atendimento.gv.꽩꼴()].ToString());
                item.꼚꼼.꼚꾖 = Boolean.Parse(DataRow[atendimento.gv.꽩꽗()].ToString());
                item.꼚꼼.꼚꾎 = Boolean.Parse(DataRow[atendimento.gv.꽩꽮()].ToString());
                item.꼚꽚.꼚꾌 = Boolean.Parse(DataRow[atendimento.gv.꽩꽣()].ToString());
                item.꼚꼪.꼚꼤 = Boolean.Parse(DataRow[atendimento.gv.꽩꽃()].ToString());
                item.꼚꼪.꼚꽙 = Boolean.Parse(DataRow[atendimento.gv.꽩꽦()].ToString());
                item.꼚꽓.꼚꾀 = Boolean.Parse(DataRow[atendimento.gv.꽩꽎()].ToString());
                item.꼚꽓.꼚꽺 = Boolean.Parse(DataRow[atendimento.gv.꽩꽼()].ToString());
                item.꼚꽨.꼚꼞 = Boolean.Parse(DataRow[atendimento.gv.꽩꽵()].ToString());
                item.꼚꽨.꼚꼢 = Boolean.Parse(DataRow[atendimento.gv.꽩꼹()].ToString());
                item.꼚꽨.꼚꾏 = Boolean.Parse(DataRow[atendimento.gv.꽩꼺()].ToString());
                item.꼚꽨.꼚꽈 = Boolean.Parse(DataRow[atendimento.gv.꽩꼥()].ToString());
                item.꼚꽨.꼚꾓 = Boolean.Parse(DataRow[atendimento.gv.꽩꼦()].ToString());
                item.꼚꽅.꽹꽀 = Boolean.Parse(DataRow[atendimento.gv.꽩꽆()].ToString());
                item.꼚꽅.꽹꽫 = Boolean.Parse(DataRow[atendimento.gv.꽩꽏()].ToString());
                item.꼚꽅.꽹꼻 = Boolean.Parse(DataRow[atendimento.gv.꽩꾑()].ToString());
                item.꼚꽧.꽹꼨 = Boolean.Parse(DataRow[atendimento.gv.꽩꼱()].ToString());
                item.꼚꾁.꽹꽒 = Boolean.Parse(DataRow[atendimento.gv.꽩꾊()].ToString());
                item.꼚꼭.꽹꾈 = Boolean.Parse(DataRow[atendimento.gv.꽩꽟()].ToString());
                item.꼚꼛.꽹꽷 = Boolean.Parse(DataRow[atendimento.gv.꽩꽌()].ToString());
                item.꼚꼛.꽹꽇 = Boolean.Parse(DataRow[atendimento.gv.꽩꼫()].ToString());
                item.꼚꼛.꽹꽋 = Boolean.Parse(DataRow[atendimento.gv.꽩꽤()].ToString());
                item.꼚꼸.꽹꽰 = Boolean.Parse(DataRow[atendimento.gv.꽩꾂()].ToString());
                item.꼚꼸.꽹꾅 = Boolean.Parse(DataRow[atendimento.gv.꽩꽖()].ToString());
                item.꼚꼸.꽹꼲 = Boolean.Parse(DataRow[atendimento.gv.꽩꾔()].ToString());
                item.꼚꾆.꽹꽿 = Boolean.Parse(DataRow[atendimento.gv.꽩꽢()].ToString());
                item.꼚꾆.꽹꾉 = Boolean.Parse(DataRow[atendimento.gv.꽩꾋()].ToString());
                item.꼚꽁.꽹꽄 = Boolean.Parse(DataRow[atendimento.gv.꽩꽐()].ToString());
                item.꼚꽁.꽹꼵 = Boolean.Parse(DataRow[atendimento.gv.꽩꼾()].ToString());
                item.꼚꽳.꽹꾐 = Boolean.Parse(DataRow[atendimento.gv.꽩꼩()].ToString());
                item.꼚꽳.꽹꽪 = Boolean.Parse(DataRow[atendimento.gv.꽩꼘()].ToString());
                item.꼚꽛.꽹꼰 = Boolean.Parse(DataRow[atendimento.gv.꽩꼣()].ToString());
                item.꼚꽛.꽹꾃 = Boolean.Parse(DataRow[atendimento.gv.꽩꼮()].ToString());
                item.꼚꽑.꽹꽩 = Boolean.Parse(DataRow[atendimento.gv.꽩꾗()].ToString());
                item.꼚꽑.꽹꼠 = Boolean.Parse(DataRow[atendimento.gv.꽩꽯()].ToString());
                item.꼚꽂.꽹꽍 = Boolean.Parse(DataRow[atendimento.gv.꽩꽻()].ToString());
                item.꼚꽂.꽹꼴 = Boolean.Parse(DataRow[atendimento.gv.꽩꽥()].ToString());
                item.꼚꽂.꽹꽗 = Boolean.Parse(DataRow[atendimento.gv.꽩꽸()].ToString());

                lista.Add(item);
            }

            return lista;
        }

        /// <summary>
        /// Public schedule check against local time. For example, with proximaExecucao at 02:00, a
        /// wakeup at 02:03 returns true, and it keeps returning true until Processar moves the
        /// schedule forward.
        /// </summary>
        public bool 꾉()
        {
            return DateTime.Now >= this.proximaExecucao;
        }

        /// <summary>
        /// Opens the shared connection used by both the queries and the log.
        /// </summary>
        private bool Conectar()
        {
            this.conexao.Conectar(global::꽀.FonteDadosServico.NomeConexao(), global::꼻.꼻꼟.꽀(), global::꼻.꼻꼟.꽫(), atendimento.gv.꾃꽡());
            // The data-center setting is copied onto the connection after connecting, so it
            // applies to every later query and log write.
            this.conexao.IsDataCenter = global::꽀.EventLogServico.DataCenter;
            // Always reports success; a connection failure can only reach the caller as an
            // exception thrown by Conectar above.
            return true;
        }
    }
}
