using System.Collections.Generic;
using System.Data;
using atendimento.Enums;
using ConexoesDBODBC.Sybase;
using ConexoesDBODBC.Util;
using Newtonsoft.Json;

namespace 꼻
{
    /// <summary>
    /// Written from its caller (꽷.꽷꾄 in _.6.cs, SavePublication: the publication rows): built like
    /// the worker's other save helpers (job, connection, service client, log, session), it runs the
    /// action's select and sends each row it returns, as a JSON object of its columns, to the
    /// integrations API through the service client, with POST. The resource it sends to is not
    /// known: it is hidden like the project's other URLs, so the first row fails there. No row
    /// gives None; a row the API refuses gives Error, and the rows after it are not sent.
    /// </summary>
    public class 꼻꽵
    {
        private readonly global::꽀.꼣 tarefa;
        private readonly MultiConexaoSybase conexao;
        private readonly global::꽷.꽷꽞 cliente;
        private readonly global::꽀.꼝 log;
        private readonly global::꽷.꽷꽁 sessao;

        public 꼻꽵(global::꽀.꼣 tarefa, MultiConexaoSybase conexao, global::꽷.꽷꽞 cliente, global::꽀.꼝 log, global::꽷.꽷꽁 sessao)
        {
            this.tarefa = tarefa;
            this.conexao = conexao;
            this.cliente = cliente;
            this.log = log;
            this.sessao = sessao;
        }

        public GeneralReturns 꽀(string select)
        {
            ODBCManager consulta = new ODBCManager { CommandModel = select, TableName = "꼻꽵" };
            using (DataTable tabela = this.conexao.GetDataTable(consulta, false))
            {
                if (tabela.Rows.Count == 0)
                {
                    return GeneralReturns.None;
                }
                foreach (DataRow linha in tabela.Rows)
                {
                    Dictionary<string, object> campos = new Dictionary<string, object>();
                    foreach (DataColumn coluna in tabela.Columns)
                    {
                        campos[coluna.ColumnName] = linha[coluna];
                    }
                    global::꽀.꾇 resposta = this.cliente.꽀(Texto(0), JsonConvert.SerializeObject(campos), global::꽀.꽲.EMethod.POST, true);
                    if (!resposta.꽀())
                    {
                        return GeneralReturns.Error;
                    }
                }
            }
            return GeneralReturns.Success;
        }

        private static readonly string[] hc = new string[1];

        /// <summary>
        /// This class's SQL and texts, hidden like the project's other strings: the data resource
        /// is not part of the project, so reading an entry fails.
        /// </summary>
        private static string Texto(int index)
        {
            if (hc[index] != null)
                return hc[index];
            if (typeof(꼻꽵).Assembly.GetManifestResourceStream("꼻.꼻꽵") == null)
                throw new System.Resources.MissingManifestResourceException("Tabela 꼻.꼻꽵: o recurso de dados da entrada " + index + " não faz parte do projeto.");
            throw new System.NotSupportedException("Tabela 꼻.꼻꽵: a codificação do recurso não é conhecida.");
        }
    }
}
