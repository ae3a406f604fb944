/*
 * Reads and writes company-deletion records (HistoricoExclusaoEmpresa) through a shared Sybase
 * multi-connection. It can insert a new request, fetch one by id or the first one in a given
 * situation, and update a request's progress fields. It can also store a JSON report that combines
 * a request with installation, settings, session-user and company values. Each of those values
 * comes from its own private query, which returns null when no row is found.
 */
namespace 꽒
{
    using System.Linq;
    using 꾈;

    public class RepositorioExclusaoEmpresa
    {
        private readonly ConexoesDBODBC.Sybase.MultiConexaoSybase _connection;

        public RepositorioExclusaoEmpresa(ConexoesDBODBC.Sybase.MultiConexaoSybase connection)
        {
            _connection = connection;
        }

        /// <summary>
        /// Inserts the company code, name, inscription, scheduled date and user, and returns true
        /// when at least one row was affected.
        /// </summary>
        public bool 꽀(HistoricoExclusaoEmpresa request)
        {
            var manager = new ConexoesDBODBC.Util.ODBCManager { TableName = a.gv.꽢꼦() , CommandModel = a.gv.꽢꽆() };
            manager.AddArgumentsValue(a.gv.꾃꾏() , request.CodigoEmpresa);
            manager.AddArgumentsValue(a.gv.꽢꽏() , request.NomeEmpresa);
            manager.AddArgumentsValue(a.gv.꽼꾍() , request.Inscricao);
            manager.AddArgumentsValue(a.gv.꽢꾑() , request.DataAgendamento);
            manager.AddArgumentsValue(a.gv.꼨꼸() , request.Usuario);
            return ((ConexoesDBODBC.ConexoesDBBase.ConexaoDBODBC)_connection).ExecuteCommand(manager, false) > 0;
        }

        /// <summary>
        /// Returns null when no row matches the id; otherwise each row is mapped with FromDataRow
        /// and only the first result is kept.
        /// </summary>
        public HistoricoExclusaoEmpresa 꽀(int id)
        {
            var manager = new ConexoesDBODBC.Util.ODBCManager { TableName = a.gv.꽢꼦() , CommandModel = a.gv.꽢꼱() };
            manager.AddArgumentsValue(a.gv.꾔() , id);
            var table = _connection.GetDataTable(manager, false);
            if (table.Rows.Count == 0)
            {
                return null;
            }
            var requests = from System.Data.DataRow row in table.Rows
                      select HistoricoExclusaoEmpresa.FromDataRow(row);
            return requests?.FirstOrDefault();
        }

        /// <summary>
        /// Without an argument this looks up Aguardando. As with the id lookup, an empty result
        /// gives null and only the first mapped row is returned.
        /// </summary>
        public HistoricoExclusaoEmpresa 꽀(atendimento.Transmissao.Threads.Empresas.Exclusoes.Models.SituacaoExclusao situation = atendimento.Transmissao.Threads.Empresas.Exclusoes.Models.SituacaoExclusao.Aguardando)
        {
            var manager = new ConexoesDBODBC.Util.ODBCManager { TableName = a.gv.꽢꼦() , CommandModel = a.gv.꽢꾊() };
            manager.AddArgumentsValue(a.gv.꼨꼟() , situation);
            var table = _connection.GetDataTable(manager, false);
            if (table.Rows.Count == 0)
            {
                return null;
            }
            var requests = from System.Data.DataRow row in table.Rows
                      select HistoricoExclusaoEmpresa.FromDataRow(row);
            return requests?.FirstOrDefault();
        }

        /// <summary>
        /// Writes the exclusion date, start date, user, removed flag, situation and observation,
        /// with the record's Codigo bound last as the key; returns true if a row changed.
        /// </summary>
        public bool 꽫(HistoricoExclusaoEmpresa request)
        {
            var manager = new ConexoesDBODBC.Util.ODBCManager { TableName = a.gv.꽢꼦() , CommandModel = a.gv.꽢꽟() };
            manager.AddArgumentsValue(a.gv.꽗꼱() , request.DataExclusao);
            manager.AddArgumentsValue(a.gv.꽢꽌() , request.DataInicio);
            manager.AddArgumentsValue(a.gv.꼨꼸() , request.Usuario);
            manager.AddArgumentsValue(a.gv.꽢꼫() , request.Removida);
            manager.AddArgumentsValue(a.gv.꼨꼟() , request.Situacao);
            manager.AddArgumentsValue(a.gv.꽢꽤() , request.Observacao);
            manager.AddArgumentsValue(a.gv.꾔() , request.Codigo);
            return ((ConexoesDBODBC.ConexoesDBBase.ConexaoDBODBC)_connection).ExecuteCommand(manager, false) > 0;
        }

        /// <summary>
        /// Builds a CargaEmpresaModel with the whole request in Geral, serializes it as indented
        /// JSON and inserts it with a fixed first argument. The command's result is ignored, so the
        /// method gives no sign of success.
        /// </summary>
        public void 꼻(HistoricoExclusaoEmpresa request)
        {
            // Each helper runs while the object initializer is evaluated, so one report costs four
            // queries, plus a credential load when the session user is empty.
            var report = Newtonsoft.Json.JsonConvert.SerializeObject(new atendimento.Models.CargaEmpresaModel
             {
                 Escritorio = this.ReadInstallationField() ,
                 EscritorioNome = this.ReadFirstSetting() ,
                 UsuarioOnvio = this.ReadSecondSetting() ,
                 CompanyId = this.ReadGlobalIdentifier() ,
                 Horario = System.DateTime.Now.ToString(a.gv.꼲꼰()),
                 Empresa = request?.CodigoEmpresa ,
                 EmpresaGuidOnvio = this.ReadCompanyField((long)request.CodigoEmpresa) ,
                 Usuario = request.NomeUsuario ,
                 Objeto = a.gv.꽢꾂() ,
                 Funcionalidade = a.gv.꽢꽖() ,
                 Geral = request
             }
             ,Newtonsoft.Json.Formatting.Indented);

             var manager = new ConexoesDBODBC.Util.ODBCManager { TableName = a.gv.꽰꽸() , CommandModel = a.gv.꽰꽥() };
             manager.AddArgumentsValue(a.gv.꽣꼬() , a.gv.꽰꼚());
             manager.AddArgumentsValue(a.gv.꽣꾖() , report);
             ((ConexoesDBODBC.ConexoesDBBase.ConexaoDBODBC)_connection).ExecuteCommand(manager, false);
        }

        private string ReadFirstSetting()
        {
            // Takes the first row of an argument-free query and returns one named column as text.
            var manager = new ConexoesDBODBC.Util.ODBCManager { TableName = a.gv.꼴꼘() , CommandModel = a.gv.꽢꾔() };
            var table = _connection.GetDataTable(manager, false);
            if (table.Rows.Count == 0)
            {
                return null;
            }
            return table.Rows[0][a.gv.꽢꽢()].ToString();
        }

        /// <summary>
        /// Credentials are loaded through the connection only when the session user is null or
        /// empty. The method then returns whatever the session user holds after that step.
        /// </summary>
        private string ReadGlobalIdentifier()
        {
            if (string.IsNullOrEmpty(global::꽀.DadosSessaoServico.Usuario))
            {
                global::꽀.LoginServico.CarregarUsuarioSenhaDA(_connection);
            }
            return global::꽀.DadosSessaoServico.Usuario;
        }

        private string ReadCompanyField(long companyCode)
        {
            // Looks up a company row by its code and returns one named column as text, or null
            // when the code has no row.
            var manager = new ConexoesDBODBC.Util.ODBCManager { TableName = a.gv.꼴꼘() , CommandModel = a.gv.꽢꾋() };
            manager.AddArgumentsValue(a.gv.꽢꽐() , companyCode);
            var table = _connection.GetDataTable(manager, false);
            if (table.Rows.Count == 0)
            {
                return null;
            }
            return table.Rows[0][a.gv.꼨꽣()].ToString();
        }

        private string ReadSecondSetting()
        {
            // Works like ReadFirstSetting but reads a different command and column of the same
            // table.
            var manager = new ConexoesDBODBC.Util.ODBCManager { TableName = a.gv.꼴꼘() , CommandModel = a.gv.꽢꼾() };
            var table = _connection.GetDataTable(manager, false);
            if (table.Rows.Count == 0)
            {
                return null;
            }
            return table.Rows[0][a.gv.꽫꾓()].ToString();
        }

        private string ReadInstallationField()
        {
            // Reads a column from the first row of a separate table, or returns null when that
            // table yields no rows.
            var manager = new ConexoesDBODBC.Util.ODBCManager { TableName = a.gv.꽃꾈() , CommandModel = a.gv.꽢꼩() };
            var table = _connection.GetDataTable(manager, false);
            if (table.Rows.Count == 0)
            {
                return null;
            }
            return table.Rows[0][a.gv.꾃꾊()].ToString();
        }
    }
}
