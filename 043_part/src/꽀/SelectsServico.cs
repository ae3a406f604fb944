using atendimento;
using atendimento.Enums;

namespace 꽀
{
    /// <summary>
    /// SQL text of the service's control tables (runs nothing): the counterpart of the window's
    /// Selects (058), to which it hands on where the window has the same query; the rest is written
    /// over the same tables of the execution groups and actions. The queries that would hold a
    /// destination's or the API group's number are not in the project: they fail plainly.
    /// </summary>
    public static class SelectsServico
    {
        /// <summary>Actions table of a destination (the Onvio destinations have their own).</summary>
        public static string NomeTabelaAcoes(DestinationType destino)
        {
            return Selects.getNomeTabelaAcoes(destino);
        }

        /// <summary>Errors table of a destination.</summary>
        public static string NomeTabelaErros(DestinationType destino)
        {
            return Selects.getNomeTabelaErros(destino);
        }

        /// <summary>Warnings table of a destination.</summary>
        public static string NomeTabelaAvisos(DestinationType destino)
        {
            return Selects.getNomeTabelaAvisos(destino);
        }

        /// <summary>The transfer tables of every active group, in group and table order.</summary>
        public static string SelectTabelasGruposAtivos()
        {
            return " SELECT GEATENDIMENTOTABELASTRANSFERIR.*"
                 + " FROM BETHADBA.GEATENDIMENTOTABELASTRANSFERIR AS GEATENDIMENTOTABELASTRANSFERIR"
                 + " INNER JOIN BETHADBA.GEATENDIMENTOGRUPOEXECUCAO AS GEATENDIMENTOGRUPOEXECUCAO"
                 + "         ON (GEATENDIMENTOGRUPOEXECUCAO.CODIGO = GEATENDIMENTOTABELASTRANSFERIR.GRUPO)"
                 + " WHERE GEATENDIMENTOGRUPOEXECUCAO.ATIVO = 1"
                 + " ORDER BY GEATENDIMENTOTABELASTRANSFERIR.GRUPO, GEATENDIMENTOTABELASTRANSFERIR.ORDEM";
        }

        /// <summary>The settings of one transfer table.</summary>
        public static string SelectCarregarTabela(TransferTables tabela)
        {
            return Selects.getSelectCarregarTabela(tabela);
        }

        /// <summary>The transfer tables of a group, in execution order.</summary>
        public static string SelectCarregarTabelas(ExecutionGroup grupo)
        {
            return Selects.getSelectCarregarTabelas(grupo);
        }

        /// <summary>
        /// Whether a group is held: the count of its errors (nonzero while any error of the group
        /// is waiting in its destination's errors table).
        /// </summary>
        public static string SelectRegistroErro(ExecutionGroup grupo, DestinationType destino)
        {
            return Selects.getSelectRegistroErro(grupo, destino);
        }

        /// <summary>The active execution groups of a destination.</summary>
        public static string SelectGruposAtivosDestino(DestinationType destino)
        {
            return SelectGruposDestino(destino) + " AND GEATENDIMENTOGRUPOEXECUCAO.ATIVO = 1";
        }

        /// <summary>Every execution group of a destination (its rows are updated through this query).</summary>
        public static string SelectGruposDestino(DestinationType destino)
        {
            throw Ausente("dos grupos de execução do destino " + (int)destino);
        }

        /// <summary>
        /// The groups of the accounts' integration, by type: the rows of one group (id) or, with
        /// id 0, of every group; bound in order: description filter, type, active, id, id.
        /// </summary>
        public static string SelectGruposIntegracaoContas(int id)
        {
            return " SELECT * FROM BETHADBA.GEATENDIMENTOGRUPOEXECUCAO AS GEATENDIMENTOGRUPOEXECUCAO"
                 + " WHERE GEATENDIMENTOGRUPOEXECUCAO.DESCRICAO_GRUPO LIKE ?"
                 + "   AND GEATENDIMENTOGRUPOEXECUCAO.TIPO = ?"
                 + "   AND GEATENDIMENTOGRUPOEXECUCAO.ATIVO = ?"
                 + "   AND (GEATENDIMENTOGRUPOEXECUCAO.CODIGO = ? OR ? = 0)";
        }

        /// <summary>As SelectGruposIntegracaoContas, without the active filter when the caller leaves it out.</summary>
        public static string SelectGruposIntegracaoContasTodos(int id)
        {
            return " SELECT * FROM BETHADBA.GEATENDIMENTOGRUPOEXECUCAO AS GEATENDIMENTOGRUPOEXECUCAO"
                 + " WHERE GEATENDIMENTOGRUPOEXECUCAO.DESCRICAO_GRUPO LIKE ?"
                 + "   AND GEATENDIMENTOGRUPOEXECUCAO.TIPO = ?"
                 + "   AND (GEATENDIMENTOGRUPOEXECUCAO.CODIGO = ? OR ? = 0)";
        }

        /// <summary>The stop/start request of the service (one row).</summary>
        public static string SelectPararServico()
        {
            return Selects.getSelectPararServico();
        }

        /// <summary>The office's data, with the stages of its migration to Onvio.</summary>
        public static string SelectDadosEscritorio()
        {
            return Selects.getSelectDadosEscritorio();
        }

        /// <summary>The transfer tables of the groups of a destination.</summary>
        public static string SelectTabelasDestino(DestinationType destino)
        {
            throw Ausente("das tabelas de transferência do destino " + (int)destino);
        }

        /// <summary>How many actions of the office's groups are still pending.</summary>
        public static string SelectDadosPendentesAtendimentoLegado()
        {
            return Selects.getSelectDadosPendentesAtendimentoLegado();
        }

        /// <summary>How many tables still wait for the Onvio sync.</summary>
        public static string SelectTabelasPendentesSincroniaOnvio()
        {
            return Selects.getSelectTabelasPendentesSincroniaOnvio();
        }

        /// <summary>The API group (its row says whether it runs online).</summary>
        public static string SelectGrupoApi()
        {
            throw Ausente("do grupo da API");
        }

        /// <summary>The name of the database and the system version.</summary>
        public static string SelectNomeBancoVersao()
        {
            return "SELECT DSDBA.C_DB_PROPERTY('Name') AS NOME_BANCO, GEPROP.* FROM BETHADBA.GEPROP AS GEPROP";
        }

        private static System.NotSupportedException Ausente(string consulta)
        {
            return new System.NotSupportedException("꽀.SelectsServico: a consulta " + consulta + " (SQL) não faz parte do projeto.");
        }
    }
}
