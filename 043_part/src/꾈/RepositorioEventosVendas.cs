using System;
using System.Data;
using ConexoesDBODBC.Sybase;
using ConexoesDBODBC.Util;
using Newtonsoft.Json;

namespace 꾈
{
    /// <summary>
    /// Where the sales events synchronizer (SincronizadorEventosVendas) keeps its work: whether the
    /// office has the integration, the date of the last event stored, and each event received,
    /// confirmed to the API once it is stored.
    /// </summary>
    public class RepositorioEventosVendas
    {
        private readonly MultiConexaoSybase conexao;

        public RepositorioEventosVendas(MultiConexaoSybase conexao)
        {
            this.conexao = conexao;
        }

        public static bool 꽀(MultiConexaoSybase conexao)
        {
            ODBCManager consulta = new ODBCManager { CommandModel = Texto(0) };
            using (DataTable tabela = conexao.GetDataTable(consulta, false))
            {
                return tabela.Rows.Count > 0;
            }
        }

        /// <summary>
        /// The date of the last event stored; DateTime.MinValue when there is none.
        /// </summary>
        public DateTime 꽀()
        {
            ODBCManager consulta = new ODBCManager { CommandModel = Texto(1) };
            using (DataTable tabela = this.conexao.GetDataTable(consulta, false))
            {
                if (tabela.Rows.Count > 0 && tabela.Rows[0][0] != DBNull.Value)
                {
                    return Convert.ToDateTime(tabela.Rows[0][0]);
                }
            }
            return DateTime.MinValue;
        }

        /// <summary>
        /// Stores the event and, when it is stored and confirmar is true, confirms it on the API.
        /// </summary>
        public void 꽀(EventoVenda evento, bool haMaisPaginas, Func<string, bool> confirmarEvento, bool confirmar)
        {
            string id = Convert.ToString(evento.Dados[Texto(2)]);
            ODBCManager comando = new ODBCManager { CommandModel = Texto(3) };
            comando.AddArgumentsValue(Texto(4), id);
            comando.AddArgumentsValue(Texto(5), JsonConvert.SerializeObject(evento));
            comando.AddArgumentsValue(Texto(6), haMaisPaginas ? 1 : 0);
            if (this.conexao.ExecuteCommand(comando, false) >= 0 && confirmar)
            {
                confirmarEvento(id);
            }
        }

        /// <summary>
        /// This class's SQL and texts: values the project does not have (not one of the product's
        /// hidden tables), so reading an entry fails plainly.
        /// </summary>
        private static string Texto(int index)
        {
            throw new System.NotSupportedException("꾈.RepositorioEventosVendas: o valor " + index + " (SQL, endereço ou texto) não faz parte do projeto.");
        }
    }
}
