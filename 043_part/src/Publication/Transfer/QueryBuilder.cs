using System.Collections.Generic;
using ConexoesDBODBC.Sybase;
using ConexoesDBODBC.Util;

namespace Transfer
{
    /// <summary>
    /// The select of the sender's current record with its filter values as parameters
    /// (OnvioPublicationProcessor.SyncPayrollReference): the service's select builder of the Onvio
    /// actions 꽷.MontarSelectOnvioServico, its record select with the clause's columns bound in order.
    /// </summary>
    public class QueryBuilder : 꽷.MontarSelectOnvioServico
    {
        public QueryBuilder(MultiConexaoSybase connection, global::꽀.DadosAcaoServico action)
            : base(connection, action)
        {
        }

        public string BuildSelect(out List<PredicateValue> predicates, bool first)
        {
            global::꽀.DadosTabelaServico table = this.Acao.Tabela();
            string filter = this.BuscarWhereComParametros(out predicates);
            return ((first ? "SELECT FIRST \n" : "SELECT \n") + this.BuscarColunas() + "\n" + " FROM " + table.Criador() + "." + table.NomeTabela() + " WHERE " + filter).ToUpper();
        }
    }
}
