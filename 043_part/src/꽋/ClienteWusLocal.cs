/*
 * Runs integration operations through two InstanciaWusLocal instances and copies job and file rows
 * between database tables through queries built from gv fragments. The principal instance is built
 * once in the constructor, while the secondary one is rebuilt on every call that uses it. Each
 * such build re-checks access and re-reads the client configuration. The row-copy methods form two
 * chains. In one, 꾈 expands a listing into commands for 꽫(string), which filters rows by 꽫(long),
 * copies each kept row through 꽀(ArquivoWus) and then calls RegistrarExcecao. In the other, 꽷
 * expands a listing into commands for 꼻(string), which hands rows to 꽀(DataRow).
 */
using System;
using System.Data;
using System.Text;
using a;
using ConexoesDBODBC;
using ConexoesDBODBC.ConexoesDBBase;
using ConexoesDBODBC.Sybase;
using MultiConexaoSybase = ConexoesDBODBC.Sybase.MultiConexaoSybase;
using ConexoesDBODBC.Util;
using 꽀;
using 꽷;
using 꽫;
using 꼻;
using atendimento.Enums;

namespace 꽋
{
    /// <summary>
    /// Database reads go through GetDataTable on the object from 꽰(). Writes cast that object to
    /// ConexaoDBODBC and call ExecuteCommand, so it must be of that type for any write path to
    /// work.
    /// </summary>
    public class ClienteWusLocal : 꽇.AtendimentoOnvioMethods
    {
        /// <summary>
        /// Assigned once in the constructor and never replaced; used by 꽀(string, string) and
        /// 꼨(string, string).
        /// </summary>
        private InstanciaWusLocal clientePrincipal;
        /// <summary>
        /// Null until the first call to 꽫, 꼻, 꽒 (each with two strings) or 꼨(string); each of those
        /// replaces it with a new instance, so it only ever holds the most recently built one.
        /// </summary>
        private InstanciaWusLocal clienteSecundario;

        private InstanciaWusLocal ObterClientePrincipal()
        {
            return this.clientePrincipal;
        }

        private void DefinirClientePrincipal(InstanciaWusLocal Value)
        {
            this.clientePrincipal = Value;
        }

        private InstanciaWusLocal ObterClienteSecundario()
        {
            return this.clienteSecundario;
        }

        private void DefinirClienteSecundario(InstanciaWusLocal Value)
        {
            this.clienteSecundario = Value;
        }

        /// <summary>
        /// The two base 꽀 calls run first, and the principal instance is built after them. Its
        /// access flag is therefore evaluated once, at construction, and never refreshed for the
        /// principal.
        /// </summary>
        public ClienteWusLocal(LogGrupo Configuracao, MultiConexaoSybase MultiConexaoSybase)
        {
            this.꽀(Configuracao);
            this.꽀(MultiConexaoSybase);
            this.DefinirClientePrincipal(new InstanciaWusLocal(this.PermiteAcesso(), this.꼲(), ObterConfiguracaoCliente()));
        }

        /// <summary>
        /// Yields true only when ModoMonoUsuario reports false. Any exception, whether thrown while
        /// building the verifier or during the check, is swallowed and yields false, so a failed
        /// check denies access instead of propagating.
        /// </summary>
        private bool PermiteAcesso()
        {
            try
            {
                InteracaoBancoServico verificador = new InteracaoBancoServico(base.꽰());

                return !verificador.ModoMonoUsuario();
            }
            catch
            {
                return false;
            }
        }

        /// <summary>
        /// Puts PathFtp into the header under a gv key, runs the principal instance's 꽀 with flags
        /// true and false, then logs a fixed entry. The log line is reached only if the call
        /// returns; an exception skips it and propagates to the caller.
        /// </summary>
        public ResultadoOperacao 꽀(string CelPath, string PathFtp)
        {
            HeaderIntegration parametros = new HeaderIntegration();
            parametros.꽀(a.gv.꾕꼵(), PathFtp);
            ResultadoOperacao retorno = this.ObterClientePrincipal().꽀(a.gv.꾕꾐(), CelPath, parametros, true, false);
            this.꼲().GravarLog(gv.꼘꽻(), 1L, 0L, SolutionCodes.None);
            return retorno;
        }

        /// <summary>
        /// Builds a fresh secondary instance, passing the extra true argument and a newly evaluated
        /// access flag, then runs it with a header that has no entries. The log entry written
        /// afterwards differs from the one used by the principal paths.
        /// </summary>
        public ResultadoOperacao 꽫(string CelPath, string PathFtp)
        {
            HeaderIntegration parametros = new HeaderIntegration();

            this.DefinirClienteSecundario(new InstanciaWusLocal(this.PermiteAcesso(), this.꼲(), true, ObterConfiguracaoCliente()));
            ResultadoOperacao retorno = this.ObterClienteSecundario().꽀(gv.꾕꽪(), CelPath, parametros, true, false);
            this.꼲().GravarLog(a.gv.꾕꼰(), 1L, 0L, SolutionCodes.None);
            return retorno;
        }

        /// <summary>
        /// Performs exactly the same steps and arguments as 꽫(string, string).
        /// </summary>
        public ResultadoOperacao 꼻(string CelPath, string PathFtp)
        {
            HeaderIntegration parametros = new HeaderIntegration();

            this.DefinirClienteSecundario(new InstanciaWusLocal(this.PermiteAcesso(), this.꼲(), true, ObterConfiguracaoCliente()));
            ResultadoOperacao retorno = this.ObterClienteSecundario().꽀(a.gv.꾕꽪(), CelPath, parametros, true, false);
            this.꼲().GravarLog(a.gv.꾕꼰(), 1L, 0L, SolutionCodes.None);
            return retorno;
        }

        /// <summary>
        /// Follows the same steps as 꽀(string, string) on the principal instance but selects a
        /// different operation key from gv.
        /// </summary>
        public ResultadoOperacao 꼨(string CelPath, string PathFtp)
        {
            HeaderIntegration parametros = new HeaderIntegration();
            parametros.꽀(a.gv.꾕꼵(), PathFtp);
            ResultadoOperacao retorno = this.ObterClientePrincipal().꽀(a.gv.꾕꾃(), CelPath, parametros, true, false);
            this.꼲().GravarLog(gv.꼘꽻(), 1L, 0L, SolutionCodes.None);
            return retorno;
        }

        /// <summary>
        /// Performs exactly the same steps and arguments as 꽫(string, string).
        /// </summary>
        public ResultadoOperacao 꽒(string CelPath, string PathFtp)
        {
            HeaderIntegration parametros = new HeaderIntegration();
            this.DefinirClienteSecundario(new InstanciaWusLocal(this.PermiteAcesso(), this.꼲(), true, ObterConfiguracaoCliente()));
            ResultadoOperacao retorno = this.ObterClienteSecundario().꽀(a.gv.꾕꽪(), CelPath, parametros, true, false);
            this.꼲().GravarLog(a.gv.꾕꼰(), 1L, 0L, SolutionCodes.None);
            return retorno;
        }

        /// <summary>
        /// Runs PathFtp as command text. For each returned row, it appends a gv separator and that
        /// row's column value to CelPath and passes the result to 꽫(string). For example, rows
        /// holding A and B produce two calls: CelPath+sep+A, then CelPath+sep+B. An empty result
        /// makes no calls.
        /// </summary>
        public void 꾈(string CelPath, string PathFtp)
        {
            string caminhoBase = CelPath.Clone().ToString();
            ODBCManager consulta = new ODBCManager();
            consulta.CommandModel = PathFtp.ToString();
            consulta.TableName = a.gv.꾍꼠();
            using (DataTable tabela = this.꽰().GetDataTable(consulta, false))
            {
                if (tabela.Rows.Count > 0)
                {
                    foreach (DataRow row in tabela.Rows)
                    {
                        string caracteristica = row[a.gv.꾔()].ToString();
                        string comando = caminhoBase + a.gv.꽦꼾() + caracteristica;
                        this.꽫(comando);
                    }
                }
            }
        }

        /// <summary>
        /// Runs CelPath as a query and processes each row in turn. A row is skipped unless 꽫(long)
        /// returns gv.꽓() for its id. Kept rows are converted into an ArquivoWus, copied through
        /// 꽀(ArquivoWus), and then recorded through RegistrarExcecao with type code 1.
        /// </summary>
        public void 꽫(string CelPath)
        {
            string comando = CelPath.Clone().ToString();
            string caracteristica = a.gv.꽵();
            int codigo = 0;
            ODBCManager consulta = new ODBCManager();
            consulta.CommandModel = comando.ToString();
            consulta.TableName = a.gv.꾍꼠();
            // Disposal happens in the finally block, so the early return on zero rows and any
            // exception thrown mid-loop both release the table. Rows processed before such an
            // exception keep their writes.
            DataTable tabela = this.꽰().GetDataTable(consulta, false);
            try
            {
                if (tabela.Rows.Count <= 0)
                {
                    return;
                }
                foreach (DataRow row in tabela.Rows)
                {
                    int? idOrigem;
                    DateTime? data;
                    // Convert.ToInt32 throws on an empty or non-numeric id, which ends the whole
                    // loop. The same id column is parsed again when the ArquivoWus is built.
                    if (this.꽫((long)Convert.ToInt32(row[a.gv.꽷()].ToString())) != a.gv.꽓())
                    {
                        continue;
                    }
                    // A column equal to the gv.꽵() marker maps to a null origin id. Any other
                    // value must parse as an integer, or the row throws.
                    if (row[a.gv.꽗꽮()].ToString() != null && row[a.gv.꽗꽮()].ToString() != a.gv.꽵())
                    {
                        idOrigem = new int?(Convert.ToInt32(row[a.gv.꽗꽮()].ToString()));
                    }
                    else
                    {
                        idOrigem = null;
                    }
                    // Missing dates become DateTime.MinValue, never null. This matters because
                    // 꽀(ArquivoWus) later parses both dates unconditionally.
                    if (row[a.gv.꽗꼴()].ToString() != null && row[a.gv.꽗꼴()].ToString() != a.gv.꽵())
                    {
                        data = new DateTime?(DateTime.Parse(row[a.gv.꽗꼴()].ToString()));
                    }
                    else
                    {
                        data = new DateTime?(DateTime.MinValue);
                    }
                    // The variable data is reused for the second date, so the first value must be
                    // copied out before it is overwritten.
                    DateTime? dataInicial = data;
                    if (row[a.gv.꽗꽎()].ToString() != null && row[a.gv.꽗꽎()].ToString() != a.gv.꽵())
                    {
                        data = new DateTime?(DateTime.Parse(row[a.gv.꽗꽎()].ToString()));
                    }
                    else
                    {
                        data = new DateTime?(DateTime.MinValue);
                    }
                    DateTime? dataFinal = data;
                    // The code is reset to 0 on every row, so a value from an earlier row cannot
                    // carry over into a row whose column holds the marker.
                    if (row[a.gv.꽗꽩()].ToString() != null && row[a.gv.꽗꽩()].ToString() != a.gv.꽵())
                    {
                        codigo = Convert.ToInt32(row[a.gv.꽗꽩()].ToString());
                    }
                    else
                    {
                        codigo = 0;
                    }
                    // This value is used only in the text passed to RegistrarExcecao, not in the
                    // copied file record.
                    if (!string.IsNullOrEmpty(row[a.gv.꾔()].ToString()))
                    {
                        caracteristica = row[a.gv.꾔()].ToString();
                    }
                    else
                    {
                        caracteristica = a.gv.꽵();
                    }
                    // Most fields are plain string copies of columns. 꽐꽂 is always set to the
                    // gv.꽵() marker rather than read from the row.
                    ArquivoWus arquivo = new ArquivoWus
                    {
                        꽐꾁 = row[a.gv.꽗꼠()].ToString(),
                        꽐꼼 = Convert.ToInt32(row[a.gv.꽷()].ToString()),
                        꽐꽑 = idOrigem,
                        꽐꽧 = codigo,
                        꽐꽳 = row[a.gv.꽫꾓()].ToString(),
                        꽐꽛 = row[a.gv.꽗꽵()].ToString(),
                        꽐꼸 = dataInicial,
                        꽐꽁 = dataFinal,
                        꽐꼛 = row[a.gv.꽗꽦()].ToString(),
                        꽐꽚 = row[a.gv.꼨꽘()].ToString(),
                        꽐꽂 = a.gv.꽵(),
                        꽐꽨 = row[a.gv.꽒꼰()].ToString(),
                        꽐꾆 = row[a.gv.꽗꽗()].ToString(),
                        꽐꽅 = row[a.gv.꽗꼻()].ToString(),
                        꽐꼭 = row[a.gv.꽗꽍()].ToString()
                    };
                    // The copy runs before the exception record. If the copy throws, this row gets
                    // no record and the remaining rows are not processed.
                    this.꽀(arquivo);
                    this.RegistrarExcecao(1, CelPath, caracteristica);
                }
            }
            finally
            {
                if (tabela != null)
                {
                    tabela.Dispose();
                }
            }
        }

        /// <summary>
        /// Starts from the default gv.꼻꽽() and appends wuaId as decimal digits to the filter text.
        /// With no matching row the default is returned; with several rows, the value from the last
        /// row wins.
        /// </summary>
        public string 꽫(long wuaId)
        {
            string result = gv.꼻꽽();
            string consulta = gv.꾕꽩();
            string filtro = gv.꽰꽱() + wuaId.ToString();
            ODBCManager manager = new ODBCManager
            {
                CommandModel = consulta.ToString() + filtro.ToString(),
                TableName = gv.꼾꽓()
            };
            using (DataTable table = this.꽰().GetDataTable(manager, false))
            {
                if (table.Rows.Count > 0)
                {
                    foreach (DataRow row in table.Rows)
                    {
                        result = row[gv.꾕꼠()].ToString();
                    }
                }
            }
            return result;
        }

        /// <summary>
        /// Looks up rows for Arq.꽐꼼. For every returned row whose status column equals gv.꽓(), it
        /// executes one command combining Arq's fields with that row's folder and country values.
        /// Rows with any other status are skipped, so one ArquivoWus can produce zero, one or
        /// several commands.
        /// </summary>
        public void 꽀(ArquivoWus Arq) 
        {
            // Passed unchanged as the final argument of every command this method executes.
            long indicador = 1;
            string consulta = gv.꾕꽍();
            string filtro = gv.꽰꽱() + Arq.꽐꼼.ToString() + gv.꾕꼴();
            string JobQueueStatus = gv.꽵();
            string Folder = gv.꽵();
            string Pais = gv.꽵();
            StringBuilder sb = new StringBuilder();
            ODBCManager manager = new ODBCManager
            {
                CommandModel = consulta + filtro,
                TableName = gv.꾕꽗()
            };
            using (DataTable table = this.꽰().GetDataTable(manager, false))
            {
                if (table.Rows.Count > 0)
                {
                    foreach (DataRow row in table.Rows)
                    {
                        JobQueueStatus = gv.꽵();
                        JobQueueStatus = row[gv.꾕꽮()].ToString();
                        Folder = row[gv.꼨꽘()].ToString();
                        Pais = row[gv.꾕꽣()].ToString();
                        if (JobQueueStatus == gv.꽓())
                        {
                            sb = new StringBuilder();
                            sb.Append(gv.꾕꽃());
                            sb.Append(gv.꾕꽦());
                            ODBCManager manager2 = new ODBCManager
                            {
                                CommandModel = sb.ToString(),
                                TableName = gv.꽒꽪()
                            };
                            manager2.AddArgumentsValue(gv.꽷(), Arq.꽐꼼.ToString());
                            manager2.AddArgumentsValue(gv.꽗꼻(), Arq.꽐꽅.ToString());
                            manager2.AddArgumentsValue(gv.꽗꽩(), Arq.꽐꽧.ToString());
                            manager2.AddArgumentsValue(gv.꽗꼠(), Arq.꽐꾁.ToString());
                            manager2.AddArgumentsValue(gv.꽗꽍(), Arq.꽐꼭.ToString());
                            manager2.AddArgumentsValue(gv.꽗꽦(), Arq.꽐꼛.ToString());
                            // The date is converted to text, parsed back, and formatted with the
                            // gv.꼻꽕() pattern. A null 꽐꼸 would give empty text and make
                            // DateTime.Parse throw, but 꽫(string) always sets it to a value.
                            manager2.AddArgumentsValue(gv.꽗꼴(), DateTime.Parse(Arq.꽐꼸.ToString()).ToString(gv.꼻꽕()));
                            manager2.AddArgumentsValue(gv.꽗꽗(), Arq.꽐꾆.ToString());
                            manager2.AddArgumentsValue(gv.꽗꽎(), DateTime.Parse(Arq.꽐꽁.ToString()).ToString(gv.꼻꽕()));
                            manager2.AddArgumentsValue(gv.꽫꾓(), Arq.꽐꽳.ToString());
                            manager2.AddArgumentsValue(gv.꽗꽵(), Arq.꽐꽛.ToString());
                            manager2.AddArgumentsValue(gv.꼨꽘(), Arq.꽐꽚.ToString());
                            // A null nullable origin id turns into an empty string here rather
                            // than throwing.
                            manager2.AddArgumentsValue(gv.꽗꽮(), Arq.꽐꽑.ToString());
                            manager2.AddArgumentsValue(gv.꽗꼹(), Folder);
                            // Convert.ToInt32 throws FormatException on an empty or non-numeric
                            // country column. The throw happens before ExecuteCommand, so no
                            // command is sent for that row.
                            manager2.AddArgumentsValue(gv.꽗꽣(), Convert.ToInt32(Pais));
                            manager2.AddArgumentsValue(gv.꽗꽃(), indicador);
                            ((ConexaoDBODBC)this.꽰()).ExecuteCommand(manager2, false);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Runs Url as a query and forwards to 꽀(DataRow) each row whose column differs from
        /// gv.꽍꽒(). Rows matching that value are ignored.
        /// </summary>
        public void 꼻(string Url)
        {
            string comando = Url.Clone().ToString();
            ODBCManager consulta = new ODBCManager();
            consulta.CommandModel = comando.ToString();
            consulta.TableName = a.gv.꾍꼠();
            using (DataTable tabela = this.꽰().GetDataTable(consulta, false))
            {
                if (tabela.Rows.Count > 0)
                {
                    foreach (DataRow row in tabela.Rows)
                    {
                        if (row[a.gv.꽗꼻()].ToString() != a.gv.꽍꽒())
                        {
                            this.꽀(row);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Follows the same expansion as 꾈, suffixing path with each row's column value, but hands
        /// each resulting command to 꼻(string) instead.
        /// </summary>
        public void 꽷(string path, string PathFtp)
        {
            string caminhoBase = path.Clone().ToString();
            ODBCManager consulta = new ODBCManager();
            consulta.CommandModel = PathFtp.ToString();
            consulta.TableName = a.gv.꾍꼠();
            using (DataTable tabela = this.꽰().GetDataTable(consulta, false))
            {
                if (tabela.Rows.Count > 0)
                {
                    foreach (DataRow row in tabela.Rows)
                    {
                        string caracteristica = row[a.gv.꾔()].ToString();
                        string Path = caminhoBase + a.gv.꽦꼾() + caracteristica;
                        this.꼻(Path);
                    }
                }
            }
        }

        /// <summary>
        /// Builds the lookup text from fixed gv fragments and binds the source row's id as its
        /// single argument. For each result row, it executes one command. That command takes its
        /// new id and folder from the result row, takes most other values from the source row, and
        /// passes the source id under the gv.꽗꽮() key.
        /// </summary>
        public void 꽀(DataRow row)
        {
            StringBuilder sb = new StringBuilder();
            sb.Append(a.gv.꽗꼳());
            sb.Append(a.gv.꾕꽎());
            sb.Append(a.gv.꾕꽼());
            sb.Append(a.gv.꾕꽵());
            sb.Append(a.gv.꾕꼹());
            sb.Append(a.gv.꾕꼺());
            sb.Append(a.gv.꾕꼥());
            sb.Append(a.gv.꾕꼦());
            sb.Append(a.gv.꾕꽆());
            sb.Append(a.gv.꾕꽏());
            sb.Append(a.gv.꾕꾑());
            sb.Append(a.gv.꾕꼱());
            sb.Append(a.gv.꾕꾊());
            sb.Append(a.gv.꾕꽟());
            sb.Append(a.gv.꾕꽌());
            sb.Append(a.gv.꾕꼫());
            sb.Append(a.gv.꾕꽤());
            sb.Append(a.gv.꾕꾂());
            sb.Append(a.gv.꾕꽖());
            sb.Append(a.gv.꾕꾔());
            sb.Append(a.gv.꾕꽢());
            sb.Append(a.gv.꾕꾋());
            sb.Append(a.gv.꾕꽐());
            sb.Append(a.gv.꾕꼾());
            sb.Append(a.gv.꾕꼩());
            sb.Append(a.gv.꾕꼘());
            sb.Append(a.gv.꾕꼣());
            sb.Append(a.gv.꾕꼮());
            ODBCManager consulta = new ODBCManager();
            consulta.CommandModel = sb.ToString();
            consulta.TableName = a.gv.꼱꽄();
            consulta.AddArgumentsValue(a.gv.꾕꾗(), row[a.gv.꽷()].ToString());
            using (DataTable tabela = this.꽰().GetDataTable(consulta, false))
            {
                if (tabela.Rows.Count > 0)
                {
                    string pasta = a.gv.꽵();
                    string novoId = a.gv.꽵();
                    foreach (DataRow linha in tabela.Rows)
                    {
                        pasta = linha[a.gv.꼨꽣()].ToString();
                        novoId = linha[a.gv.꾃꽱()].ToString();
                        string situacao = linha[a.gv.꾕꽯()].ToString();
                        string indicador = linha[a.gv.꾕꽻()].ToString();
                        StringBuilder comandoInsercao = new StringBuilder();
                        comandoInsercao = new StringBuilder();
                        comandoInsercao.Append(a.gv.꾕꽥());
                        comandoInsercao.Append(a.gv.꾕꽸());
                        ODBCManager insercao = new ODBCManager();
                        insercao.CommandModel = comandoInsercao.ToString();
                        insercao.TableName = a.gv.꽒꽪();
                        // Both dates default to DateTime.MinValue and are replaced only when the
                        // source column is not the gv.꽵() marker. A non-empty value that is not a
                        // date makes DateTime.Parse throw.
                        DateTime dataFinal = DateTime.MinValue;
                        DateTime dataInicial = DateTime.MinValue;
                        if (row[a.gv.꽗꽎()].ToString() != null && row[a.gv.꽗꽎()].ToString() != a.gv.꽵())
                        {
                            dataFinal = DateTime.Parse(row[a.gv.꽗꽎()].ToString());
                        }
                        if (row[a.gv.꽗꼴()].ToString() != null && row[a.gv.꽗꼴()].ToString() != a.gv.꽵())
                        {
                            dataInicial = DateTime.Parse(row[a.gv.꽗꼴()].ToString());
                        }
                        // The marker is -1 only when the result row's status equals gv.꽓() and its
                        // indicator equals gv.꼻꽽(); in every other case it is 0.
                        long marcador = 0L;
                        if ((situacao == a.gv.꽓()) && (indicador == a.gv.꼻꽽()))
                        {
                            marcador = -1L;
                        }
                        insercao.AddArgumentsValue(a.gv.꽷(), novoId.ToString());
                        insercao.AddArgumentsValue(a.gv.꽗꼻(), row[a.gv.꽗꼻()].ToString());
                        insercao.AddArgumentsValue(a.gv.꽗꼨(), marcador.ToString());
                        insercao.AddArgumentsValue(a.gv.꽗꽩(), row[a.gv.꽗꽩()].ToString());
                        insercao.AddArgumentsValue(a.gv.꽗꼠(), row[a.gv.꽗꼠()].ToString());
                        insercao.AddArgumentsValue(a.gv.꽗꽍(), row[a.gv.꽗꽍()].ToString());
                        insercao.AddArgumentsValue(a.gv.꽗꽦(), row[a.gv.꽗꽦()].ToString());
                        insercao.AddArgumentsValue(a.gv.꽗꼴(), DateTime.Parse(dataInicial.ToString()).ToString(a.gv.꼻꽕()));
                        insercao.AddArgumentsValue(a.gv.꽗꽗(), row[a.gv.꽗꽗()].ToString());
                        insercao.AddArgumentsValue(a.gv.꽗꽎(), DateTime.Parse(dataFinal.ToString()).ToString(a.gv.꼻꽕()));
                        insercao.AddArgumentsValue(a.gv.꽫꾓(), row[a.gv.꽫꾓()].ToString());
                        insercao.AddArgumentsValue(a.gv.꽗꽵(), row[a.gv.꽗꽵()].ToString());
                        insercao.AddArgumentsValue(a.gv.꼨꽘(), row[a.gv.꼨꽘()].ToString());
                        insercao.AddArgumentsValue(a.gv.꽗꽮(), row[a.gv.꽷()].ToString());
                        insercao.AddArgumentsValue(a.gv.꽗꼹(), pasta);
                        ((ConexaoDBODBC)this.꽰()).ExecuteCommand(insercao, false);
                    }
                }
            }
        }

        /// <summary>
        /// Prefixes PathXML with a fixed gv value, rebuilds the secondary instance and returns its
        /// 꼻 result. Any exception, including one thrown while building the instance, is logged
        /// with its message and turned into a false ResultadoOperacao.
        /// </summary>
        public ResultadoOperacao 꼨(string PathXML)
        {
            ResultadoOperacao resultado = new ResultadoOperacao(false);
            try
            {
                string CelPath = a.gv.꾕꼚() + PathXML;
                this.DefinirClienteSecundario(new InstanciaWusLocal(this.PermiteAcesso(), this.꼲(), true, ObterConfiguracaoCliente()));
                return this.ObterClienteSecundario().꼻(CelPath);
            }
            catch (Exception exception)
            {
                base.꼲().GravarLog(gv.꾕꽹() + exception.Message, 1L, 0L, SolutionCodes.None);
                return resultado;
            }
        }

        /// <summary>
        /// Parametros spans from the first marker A up to, but not including, the character just
        /// before marker B. For example, with A at index 10 and B at index 25, the length is
        /// 25-1-10=14, covering indices 10 to 23. If A is absent, IndexOf returns -1 and Substring
        /// throws.
        /// </summary>
        private void RegistrarExcecao(int JobExceptionTypeCode, string strPath, string strCaracteristica1)
        {
            StringBuilder sb = new StringBuilder();
            string Parametros = strPath.Substring(strPath.IndexOf(a.gv.꼲꽷()), (strPath.IndexOf(a.gv.꽗꾈()) - 1) - strPath.IndexOf(a.gv.꼲꽷()));
            // Each single quote in the text is doubled before it is appended into the command
            // text.
            string complemento = a.gv.꽗꽷() + strCaracteristica1.Replace("'", "''");
            // The detail runs from marker B to the end of strPath, followed by the complement. If
            // B is absent, this Substring throws.
            string JobExceptionDetail = strPath.Substring(strPath.IndexOf(a.gv.꽗꾈())) + complemento;
            sb.Append(a.gv.꽍꽝());
            sb.Append(Parametros);
            sb.Append(a.gv.꾕꽜());
            sb.Append(JobExceptionDetail);
            ODBCManager comando = new ODBCManager();
            comando.CommandModel = sb.ToString();
            comando.AddArgumentsValue(a.gv.꽗꽃(), JobExceptionTypeCode);
            ((ConexaoDBODBC)this.꽰()).ExecuteCommand(comando, false);
        }

        /// <summary>
        /// Reads the process data each time it is called, so every new secondary instance sees the
        /// current value. A value of any other type makes the cast throw InvalidCastException.
        /// </summary>
        private ContaIntegracao ObterConfiguracaoCliente()
        {
            return (ContaIntegracao)base.Processo().Dados();
        }
    }
}
