using System.Data;
using ConexoesDBODBC.Sybase;
using ConexoesDBODBC.Util;

namespace atendimento.Servicos
{
    /// <summary>
    /// Reads the stored answers of the registry actions (by NIRE) on the service's connection;
    /// null when there is none.
    /// </summary>
    public class AtendimentoMongo
    {
        private readonly MultiConexaoSybase conexao;

        public AtendimentoMongo(MultiConexaoSybase conexao)
        {
            this.conexao = conexao;
        }

        public atendimento.Models.AcaoResponseModel GetAcaoResponse(string nire)
        {
            ODBCManager consulta = new ODBCManager
            {
                CommandModel = TextosServicos.SelectAcaoResposta(),
                TableName = TextosServicos.TabelaAcaoResposta()
            };
            consulta.AddArgumentsValue("NIRE", nire);
            using (DataTable tabela = this.conexao.GetDataTable(consulta, false))
            {
                if (tabela.Rows.Count == 0)
                {
                    return null;
                }
                return new atendimento.Models.AcaoResponseModel { Resposta = System.Convert.ToString(tabela.Rows[0][0]) };
            }
        }
    }
}
