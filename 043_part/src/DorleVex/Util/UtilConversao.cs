using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using ConexoesDBODBC.Sybase;
using ConexoesDBODBC.Util;

namespace DorleVex.Util
{
    /// <summary>
    /// Helpers of the note-batch conversion (ProcessamentoLote). Written from its caller:
    /// MontarPredicados gives the conditions a document's key is found by (its key column, by the
    /// document's code, and with the company when asked, the connection's database); the receiver of
    /// a note is the batch's emitter (DadosEnvio), except for the batch's authorized documents,
    /// whose receiver is the establishment of the note's first event, looked up by its CNPJ through
    /// the log's connection (CodigoEmpresa, UfEmpresa). Column names and the lookup's SQL are read
    /// from the hidden tables or are values the project does not have, and fail there.
    /// </summary>
    public static class UtilConversao
    {
        public static List<PredicateValue> MontarPredicados(MultiConexaoSybase banco, object valor, int documento, string colunaEmpresa, bool comEmpresa)
        {
            List<PredicateValue> predicados = new List<PredicateValue>
            {
                new PredicateValue(string.Format(Constantes.Tabelas.Colunas.CHAVE_DOCUMENTO, documento), valor) { IdPredicate = 1 }
            };
            if (comEmpresa)
            {
                predicados.Add(new PredicateValue(colunaEmpresa, banco.BDnumber) { IdPredicate = 2 });
            }
            return predicados;
        }

        /// <summary>The code the key column of a document is found by: the document's own.</summary>
        public static int ColunaChave(int documento)
        {
            return documento;
        }

        public static DadosParaEnvio DadosEnvio(Nota nota)
        {
            return new DadosParaEnvio { Codigo = nota.Lote.Codigo, Uf = nota.Lote.Uf };
        }

        public static List<int> DocumentosAutorizados(ConfiguracoesLote configuracoes)
        {
            return configuracoes == null ? new List<int>() : configuracoes.DocumentosAutorizados;
        }

        public static int CodigoEmpresa(Nota nota, MultiConexaoSybase contexto)
        {
            return Convert.ToInt32(Destinatario(nota, contexto)[Constantes.Tabelas.Colunas.CODIGO_EMPRESA]);
        }

        public static string UfEmpresa(Nota nota, MultiConexaoSybase contexto)
        {
            return Convert.ToString(Destinatario(nota, contexto)[Constantes.Tabelas.Colunas.UF]);
        }

        private static DataRow Destinatario(Nota nota, MultiConexaoSybase contexto)
        {
            ODBCManager comando = new ODBCManager
            {
                CommandModel = new RepositorioHelper().ConsultaEmpresaDestinatario(),
                TableName = Constantes.Tabelas.TABELA_ESTABELECIMENTO_FORMATACAO + nota.ID.ToString()
            };
            comando.AddArgumentsValue(Constantes.Tabelas.Colunas.CNPJ, nota.Eventos.First().Cnpj);
            using (DataTable tabela = contexto.GetDataTable(comando, false))
            {
                return tabela.Rows[0];
            }
        }
    }
}
