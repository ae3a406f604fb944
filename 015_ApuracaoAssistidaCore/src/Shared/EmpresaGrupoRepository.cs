using System;
using System.Collections.Generic;
using System.Data;
using System.Globalization;
using System.Text;

namespace ApuracaoAssistida.Core.Shared
{
    /// <summary>
    /// The group of a company: every company whose head office (centralizing company) today is the
    /// same as the given company's, the head office included.
    /// </summary>
    internal static class EmpresaGrupoRepository
    {
        public static int[] ObterCodigosDoGrupo(NativeOdbcExecutor conexao, int empresa)
        {
            var codigos = new List<int>();
            using (DataTable tabela = LerGrupo(conexao, empresa))
            {
                foreach (DataRow linha in tabela.Rows)
                {
                    codigos.Add(Convert.ToInt32(linha[0], CultureInfo.InvariantCulture));
                }
            }
            return codigos.ToArray();
        }

        /// <summary>Appends the group's companies as JSON strings "code - name", comma separated.</summary>
        public static void MontarEmpresasDoGrupo(NativeOdbcExecutor conexao, int empresa, StringBuilder destino)
        {
            using (DataTable tabela = LerGrupo(conexao, empresa))
            {
                bool primeira = true;
                foreach (DataRow linha in tabela.Rows)
                {
                    if (!primeira) destino.Append(',');
                    primeira = false;
                    string rotulo = FormatacaoUtil.FormatarCodigoEmpresa(Convert.ToInt32(linha[0], CultureInfo.InvariantCulture)) + " - "
                        + (linha.IsNull(1) ? string.Empty : Convert.ToString(linha[1]).Trim());
                    destino.Append('"').Append(FormatacaoUtil.EscaparJson(rotulo)).Append('"');
                }
            }
        }

        /// <summary>The company's name; empty when the company is not found.</summary>
        public static string ObterNomeEmpresa(NativeOdbcExecutor conexao, int empresa)
        {
            var comando = new NativeSqlCommand
            {
                CommandModel = "SELECT E.RAZAO_EMP FROM BETHADBA.GEEMPRE E WHERE E.CODI_EMP = ?",
                TableName = "GEEMPRE"
            };
            comando.AddArgumentsValue("empresa", empresa);
            using (DataTable tabela = conexao.GetDataTable(comando))
            {
                return tabela.Rows.Count == 0 || tabela.Rows[0].IsNull(0) ? string.Empty : Convert.ToString(tabela.Rows[0][0]).Trim();
            }
        }

        private static DataTable LerGrupo(NativeOdbcExecutor conexao, int empresa)
        {
            var comando = new NativeSqlCommand
            {
                CommandModel = "SELECT E.CODI_EMP, E.RAZAO_EMP FROM BETHADBA.GEEMPRE E " +
                    "WHERE DSDBA.FG_BUSCA_EMPRESA_CENTRALIZADORA(E.CODI_EMP, CURRENT DATE) = DSDBA.FG_BUSCA_EMPRESA_CENTRALIZADORA(?, CURRENT DATE) " +
                    "ORDER BY E.CODI_EMP",
                TableName = "GEEMPRE"
            };
            comando.AddArgumentsValue("empresa", empresa);
            return conexao.GetDataTable(comando);
        }
    }
}
