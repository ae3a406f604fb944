using System;
using System.Collections.Generic;
using System.Data;
using System.Globalization;

namespace ApuracaoAssistida.Core.Shared
{
    /// <summary>
    /// Totals of the assisted-assessment debits (EFAPURACAO_ASSISTIDA_DEBITOS with their CBS
    /// amounts) of a list of companies, as an IN list of integer codes.
    /// </summary>
    internal static class DebitosRepository
    {
        private const string DebitosComCbs = "FROM BETHADBA.EFAPURACAO_ASSISTIDA_DEBITOS D JOIN BETHADBA.EFAPURACAO_ASSISTIDA_DEBITOS_CBS C ON C.CODI_EMP = D.CODI_EMP AND C.SEQUENCIAL = D.SEQUENCIAL ";

        /// <summary>"(1,2,3)"; an empty collection gives "(-1)", which matches no company.</summary>
        public static string MontarListaCodigos(IEnumerable<int> codigos)
        {
            string lista = string.Join(",", codigos);
            return lista.Length == 0 ? "(-1)" : "(" + lista + ")";
        }

        /// <summary>CBS debits of the companies in the competence.</summary>
        public static decimal ObterTotalPorCompetencia(NativeOdbcExecutor conexao, string listaCodigos, DateTime competencia)
        {
            var comando = Comando("SELECT SUM(C.VALOR_TOTAL) " + DebitosComCbs + "WHERE D.CODI_EMP IN " + listaCodigos + " AND D.DATA_COMPETENCIA_PA = ?", competencia);
            using (DataTable tabela = conexao.GetDataTable(comando))
            {
                return tabela.Rows.Count == 0 || tabela.Rows[0].IsNull(0) ? 0m : Convert.ToDecimal(tabela.Rows[0][0], CultureInfo.InvariantCulture);
            }
        }

        /// <summary>Balance still owed (CBS) per company in the competence.</summary>
        public static Dictionary<int, decimal> ObterTotaisPorEmpresa(NativeOdbcExecutor conexao, string listaCodigos, DateTime competencia)
        {
            var comando = Comando("SELECT D.CODI_EMP, SUM(C.VALOR_SALDO_DEVEDOR) " + DebitosComCbs + "WHERE D.CODI_EMP IN " + listaCodigos
                + " AND D.DATA_COMPETENCIA_PA = ? GROUP BY D.CODI_EMP", competencia);
            var totais = new Dictionary<int, decimal>();
            using (DataTable tabela = conexao.GetDataTable(comando))
            {
                foreach (DataRow linha in tabela.Rows)
                {
                    totais[Convert.ToInt32(linha[0], CultureInfo.InvariantCulture)] = linha.IsNull(1) ? 0m : Convert.ToDecimal(linha[1], CultureInfo.InvariantCulture);
                }
            }
            return totais;
        }

        /// <summary>Latest import (date and time) of a debit per company, for competences between the two dates.</summary>
        public static Dictionary<int, DateTime> ObterUltimaImportacaoPorEmpresa(NativeOdbcExecutor conexao, string listaCodigos, DateTime inicio, DateTime fim)
        {
            var comando = Comando("SELECT D.CODI_EMP, MAX(D.DATA_ATUALIZACAO) FROM BETHADBA.EFAPURACAO_ASSISTIDA_DEBITOS D WHERE D.CODI_EMP IN " + listaCodigos
                + " AND D.DATA_COMPETENCIA_PA BETWEEN ? AND ? GROUP BY D.CODI_EMP", inicio, fim);
            var datas = new Dictionary<int, DateTime>();
            using (DataTable tabela = conexao.GetDataTable(comando))
            {
                foreach (DataRow linha in tabela.Rows)
                {
                    if (!linha.IsNull(1)) datas[Convert.ToInt32(linha[0], CultureInfo.InvariantCulture)] = Convert.ToDateTime(linha[1], CultureInfo.InvariantCulture);
                }
            }
            return datas;
        }

        private static NativeSqlCommand Comando(string sql, params DateTime[] datas)
        {
            var comando = new NativeSqlCommand { CommandModel = sql, TableName = "EFAPURACAO_ASSISTIDA_DEBITOS" };
            foreach (DateTime data in datas) comando.AddArgumentsValue("data", data);
            return comando;
        }
    }

    /// <summary>
    /// The guide a debit belongs to: "resultado" (recorded in the assessment's result) or
    /// "saldoAtualizado" (recorded after it, in the updated balance). Fixed SQL, no placeholder;
    /// any other value filters nothing.
    /// </summary>
    internal static class DebitosSql
    {
        public static string CondicaoGuia(string guia)
        {
            switch (guia)
            {
                case "resultado": return "D.REGISTRO_POSTERIOR = 'N'";
                case "saldoAtualizado": return "D.REGISTRO_POSTERIOR = 'S'";
                default: return "1 = 1";
            }
        }
    }
}
