using System.Data;
using ConexoesDBODBC.Sybase;
using ConexoesDBODBC.Util;

namespace Services
{
    /// <summary>
    /// The person responsible for a client's timeline: whether they are attending it now. Its SQL
    /// is in TextosIceberg, which the project does not have.
    /// </summary>
    public class IcebergResponsavelService
    {
        private readonly MultiConexaoSybase cx;

        public IcebergResponsavelService(MultiConexaoSybase cx)
        {
            this.cx = cx;
        }

        public bool IsResponsavelEmAtendimento(long clienteId, string responsavel, MultiConexaoSybase cx)
        {
            ODBCManager consulta = new ODBCManager
            {
                CommandModel = TextosIceberg.SelectResponsavelEmAtendimento(),
                TableName = TextosIceberg.TabelaResponsavel()
            };
            consulta.AddArgumentsValue(TextosIceberg.ParamClienteId(), clienteId);
            consulta.AddArgumentsValue(TextosIceberg.ParamResponsavel(), responsavel);
            using (DataTable tabela = (cx ?? this.cx).GetDataTable(consulta, false))
            {
                return tabela.Rows.Count > 0;
            }
        }
    }
}
