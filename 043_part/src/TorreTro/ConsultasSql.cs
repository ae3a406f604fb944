/*
 * Builds command strings by appending, in a fixed order, the strings returned by a.gv calls,
 * sometimes with an enum's integer value or a numeric constant spliced in between them. The
 * routine queries all start from the prefix built by IniciarConsultaRotinas and differ only in the
 * pieces they add after it. NomeTabela and its two sibling methods choose between two names
 * depending on whether DestinoOnvio accepts the destination, and ConsultaPorGrupoEDestino and
 * ConsultaPorTabelaDestino put that choice into their text. The methods share no state, so they
 * can be called in any order.
 */
namespace TorreTro
{
    using System.Collections.Generic;
    using System.Text;
    using atendimento.Enums;

    /// <summary>
    /// Monta os comandos SQL usados pelo serviço
    /// </summary>
    public static class ConsultasSql
    {
        public static string ConsultaPorGrupoEDestino(ExecutionGroup grupo, DestinationType destino)
        {
            StringBuilder sql = new StringBuilder();
            // The table name depends on the destination, so the same group gives different text
            // for a destination in the DestinoOnvio list and for one outside it.
            string tabela = NomeTabela(destino);
            sql.Append(a.gv.꽒꽌());
            sql.Append(a.gv.꽒꼫() + tabela + a.gv.꽒꽤());
            // The cast writes the enum's numeric value, not its member name; a group whose
            // underlying value is 3 ends the text with "3".
            sql.Append(a.gv.꽒꾂() + ((int)grupo).ToString());
            return sql.ToString();
        }

        public static string ConsultaRotinasPorGrupo(ExecutionGroup grupo)
        {
            // Each call gets its own builder from IniciarConsultaRotinas, so the pieces appended
            // here never leak into another query.
            StringBuilder sql = IniciarConsultaRotinas();
            sql.Append(a.gv.꽒꼝());
            sql.Append(a.gv.꽒꽶());
            sql.Append(a.gv.꽒꽊());
            // Only this piece and the closing piece below separate this query from
            // ConsultaRotinasPorTabela, which uses the same three middle pieces.
            sql.Append(a.gv.꽒꽲() + ((int)grupo).ToString());
            sql.Append(a.gv.꽒꾇());
            return sql.ToString();
        }

        public static string ConsultaRotinas()
        {
            StringBuilder sql = IniciarConsultaRotinas();
            // Unlike the filtered variants, two extra pieces come before the shared three and one
            // filter-free piece follows them, so there is no parameter to splice in.
            sql.Append(a.gv.꽒꽴());
            sql.Append(a.gv.꽒꾕());
            sql.Append(a.gv.꽒꽶());
            sql.Append(a.gv.꽒꽊());
            sql.Append(a.gv.꽒꽬());
            sql.Append(a.gv.꽒꾇());
            return sql.ToString();
        }

        /// <summary>
        /// Callers that pass nothing get OnvioWebSocket.
        /// </summary>
        public static string ConsultaPorDestino(DestinationType destino = DestinationType.OnvioWebSocket)
        {
            StringBuilder sql = new StringBuilder();
            sql.Append(a.gv.꽒꽕());
            sql.Append(a.gv.꽒꼶());
            sql.Append(a.gv.꽒꼟());
            sql.Append(a.gv.꽒꾒());
            sql.Append(a.gv.꽒꽞());
            sql.Append(a.gv.꽒꼧());
            // string.Format puts the destination's integer into the placeholder of the returned
            // format string; a placeholder index other than 0 would make Format throw a
            // FormatException.
            sql.Append(string.Format(a.gv.꽒꽝(), (int)destino));
            sql.Append(a.gv.꽒꾇());
            return sql.ToString();
        }

        /// <summary>
        /// Uses the same default destination and the same Format step as ConsultaPorDestino. The
        /// opening and closing pieces are shared with ComandoComPrazo.
        /// </summary>
        public static string ComandoPorDestino(DestinationType destino = DestinationType.OnvioWebSocket)
        {
            StringBuilder sql = new StringBuilder();
            sql.Append(a.gv.꽒꼜());
            sql.Append(a.gv.꽒꽠());
            sql.Append(a.gv.꾊());
            sql.Append(string.Format(a.gv.꽒꼽(), (int)destino));
            sql.Append(a.gv.꽒꼡());
            return sql.ToString();
        }

        public static string ConsultaRotinasPorTabela(TransferTables tabela)
        {
            StringBuilder sql = IniciarConsultaRotinas();
            sql.Append(a.gv.꽒꼝());
            sql.Append(a.gv.꽒꽶());
            sql.Append(a.gv.꽒꽊());
            // The transfer table's integer takes the place of the group number, and unlike
            // ConsultaRotinasPorGrupo no closing piece follows it.
            sql.Append(a.gv.꽒꼯() + ((int)tabela).ToString());
            return sql.ToString();
        }

        public static string ConsultaRotinasSemFiltro()
        {
            StringBuilder sql = IniciarConsultaRotinas();
            sql.Append(a.gv.꽒꼝());
            sql.Append(a.gv.꽒꽶());
            sql.Append(a.gv.꽒꽊());
            // The last piece carries no value, which makes this the routine query without a
            // parameter.
            sql.Append(a.gv.꽒꼿());
            return sql.ToString();
        }

        /// <summary>
        /// ComandoInicial and ComandoFinal differ only in their fifth piece, so a change to any
        /// shared piece must be made in both.
        /// </summary>
        public static string ComandoInicial()
        {
            StringBuilder sql = new StringBuilder();
            sql.Append(a.gv.꽒꽔());
            sql.Append(a.gv.꽒꽉());
            sql.Append(a.gv.꽒꼷());
            sql.Append(a.gv.꽒꼼());
            sql.Append(a.gv.꽒꽚());
            sql.Append(a.gv.꽒꼪());
            return sql.ToString();
        }

        public static string ComandoFinal()
        {
            StringBuilder sql = new StringBuilder();
            sql.Append(a.gv.꽒꽔());
            sql.Append(a.gv.꽒꽉());
            sql.Append(a.gv.꽒꼷());
            sql.Append(a.gv.꽒꼼());
            sql.Append(a.gv.꽒꽓());
            sql.Append(a.gv.꽒꼪());
            return sql.ToString();
        }

        /// <summary>
        /// When the caller omits codigo, 0 is used.
        /// </summary>
        public static string ConsultaPorCodigo(int codigo = 0)
        {
            StringBuilder sql = new StringBuilder();
            sql.Append(a.gv.꽒꽨());
            sql.Append(a.gv.꽒꽅());
            sql.Append(a.gv.꽒꽧());
            sql.Append(a.gv.꽒꾁());
            sql.Append(a.gv.꽒꼭());
            sql.Append(a.gv.꽒꼛());
            sql.Append(a.gv.꽒꼸());
            sql.Append(a.gv.꽒꾆());
            // The code is written twice inside one segment; with codigo 42 the text "42" appears
            // at both places.
            sql.Append(a.gv.꽒꽁() + codigo.ToString() + a.gv.꽒꽳() + codigo.ToString() + a.gv.꽒꽛());
            sql.Append(a.gv.꽒꽑());
            sql.Append(a.gv.꽒꽂());
            return sql.ToString();
        }

        public static string ComandoPorCodigo(int codigo = 0)
        {
            StringBuilder sql = new StringBuilder();
            sql.Append(a.gv.꽒꾄());
            sql.Append(a.gv.꽒꼬());
            sql.Append(a.gv.꽒꽭());
            sql.Append(a.gv.꽒꽱());
            sql.Append(a.gv.꽒꾖());
            sql.Append(a.gv.꽒꾎());
            sql.Append(a.gv.꽒꾌());
            sql.Append(a.gv.꽒꼤());
            sql.Append(a.gv.꽒꽙());
            sql.Append(a.gv.꽒꼪());
            sql.Append(a.gv.꽒꾀());
            return sql.ToString();
        }

        /// <summary>
        /// Matches ConsultaPorCodigo except for the second, third, fifth and eighth pieces, and
        /// splices the code twice in the same way.
        /// </summary>
        public static string ConsultaPorCodigoAlternativa(int codigo = 0)
        {
            StringBuilder sql = new StringBuilder();
            sql.Append(a.gv.꽒꽨());
            sql.Append(a.gv.꽒꽺());
            sql.Append(a.gv.꽒꼞());
            sql.Append(a.gv.꽒꾁());
            sql.Append(a.gv.꽒꼢());
            sql.Append(a.gv.꽒꼛());
            sql.Append(a.gv.꽒꼸());
            sql.Append(a.gv.꽒꾏());
            sql.Append(a.gv.꽒꽁() + codigo.ToString() + a.gv.꽒꽳() + codigo.ToString() + a.gv.꽒꽛());
            sql.Append(a.gv.꽒꽑());
            sql.Append(a.gv.꽒꽂());
            return sql.ToString();
        }

        /// <summary>
        /// Keeps the positions of ComandoPorCodigo and swaps the second, third, fifth and eighth
        /// pieces.
        /// </summary>
        public static string ComandoPorCodigoAlternativo(int codigo = 0)
        {
            StringBuilder sql = new StringBuilder();
            sql.Append(a.gv.꽒꾄());
            sql.Append(a.gv.꽒꽈());
            sql.Append(a.gv.꽒꾓());
            sql.Append(a.gv.꽒꽱());
            sql.Append(a.gv.꾈꽀());
            sql.Append(a.gv.꽒꾎());
            sql.Append(a.gv.꽒꾌());
            sql.Append(a.gv.꾈꽫());
            sql.Append(a.gv.꽒꽙());
            sql.Append(a.gv.꽒꼪());
            sql.Append(a.gv.꽒꾀());
            return sql.ToString();
        }

        public static string ComandoSimples()
        {
            // Returns one piece directly, with no builder.
            return a.gv.꾈꼻();
        }

        public static string ComandoSimplesAlternativo()
        {
            return a.gv.꾈꼨();
        }

        public static string ComandoComposto()
        {
            StringBuilder sql = new StringBuilder();
            sql.Append(a.gv.꾈꽒());
            sql.Append(a.gv.꾈꾈());
            return sql.ToString();
        }

        public static string ConsultaComposta()
        {
            StringBuilder sql = new StringBuilder();
            sql.Append(a.gv.꾈꽷());
            sql.Append(a.gv.꾈꽇());
            sql.Append(a.gv.꾈꽋());
            sql.Append(a.gv.꾈꽰());
            sql.Append(a.gv.꾈꾅());
            sql.Append(a.gv.꾈꼲());
            sql.Append(a.gv.꾈꽿());
            return sql.ToString();
        }

        public static string TextoAuxiliar()
        {
            return a.gv.꾈꾉();
        }

        public static string TextoAuxiliarAlternativo()
        {
            return a.gv.꾈꽄();
        }

        /// <summary>
        /// A destination in the DestinoOnvio list gets the first name and any other gets the
        /// second. For example, ReceitaIntegra takes the first branch and OnvioWebSocket, which is
        /// not in the list, takes the second.
        /// </summary>
        public static string NomeTabela(DestinationType destino)
        {
            if (DestinoOnvio(destino))
            {
                return a.gv.꾈꼵();
            }
            return a.gv.꽫꽻();
        }

        /// <summary>
        /// Uses the same destination test as NomeTabela, applied to a different pair of names.
        /// </summary>
        public static string NomeTabelaSecundaria(DestinationType destino)
        {
            if (DestinoOnvio(destino))
            {
                return a.gv.꾈꾐();
            }
            return a.gv.꽫꼵();
        }

        /// <summary>
        /// Again the DestinoOnvio test picks one name from a third pair.
        /// </summary>
        public static string NomeTabelaAuxiliar(DestinationType destino)
        {
            if (DestinoOnvio(destino))
            {
                return a.gv.꾈꽪();
            }
            return a.gv.꾈꼰();
        }

        public static string ConsultaComFiltros()
        {
            StringBuilder sql = new StringBuilder();
            sql.Append(a.gv.꾈꾃());
            sql.Append(a.gv.꾈꽩());
            sql.Append(a.gv.꾈꼠());
            sql.Append(a.gv.꾈꽍());
            sql.Append(a.gv.꾈꼴());
            sql.Append(a.gv.꾈꽗());
            // The constant 1 is placed between two pieces.
            sql.Append(a.gv.꾈꽮() + 1.ToString() + a.gv.꼻꾕());
            sql.Append(a.gv.꾈꽣());
            // Four numbers are written in the order 1, 10, 12, 2, each separated by the same piece
            // used as a separator elsewhere in this class.
            sql.Append(a.gv.꾈꽃() + 1.ToString() + a.gv.꾈꽦() + 10.ToString() + a.gv.꾈꽦() + 12.ToString() + a.gv.꾈꽦() + 2.ToString() + a.gv.꾈꽎());
            // The closing segment holds 0 and -1 with that separator and ends with the piece that
            // also closes ConsultaPorTabelaDestino.
            sql.Append(a.gv.꾈꽼() + 0.ToString() + a.gv.꾈꽦() + (-1).ToString() + a.gv.꼻꽴());
            return sql.ToString();
        }

        public static string ConsultaComLimite()
        {
            StringBuilder sql = new StringBuilder();
            sql.Append(a.gv.꾈꽵());
            sql.Append(a.gv.꾈꽩());
            sql.Append(a.gv.꾈꼠());
            sql.Append(a.gv.꾈꽍());
            // The constant 28 is appended straight after its piece.
            sql.Append(a.gv.꾈꼹() + 28.ToString());
            sql.Append(a.gv.꾈꼺());
            return sql.ToString();
        }

        public static string ConsultaPorTabelaDestino(DestinationType destino)
        {
            StringBuilder sql = new StringBuilder();
            string tabela = NomeTabela(destino);
            sql.Append(a.gv.꾈꼥());
            sql.Append(a.gv.꾈꼦());
            // The destination's table name, chosen by NomeTabela, is wrapped by pieces, one of
            // which also appears in ConsultaPorGrupoEDestino.
            sql.Append(a.gv.꾈꽆() + tabela + a.gv.꽒꽤());
            sql.Append(a.gv.꾈꽏());
            sql.Append(a.gv.꾈꾑());
            // Writes 5 and 6 with the shared separator and closing piece.
            sql.Append(a.gv.꾈꼱() + 5.ToString() + a.gv.꾈꽦() + 6.ToString() + a.gv.꼻꽴());
            return sql.ToString();
        }

        public static string ConsultaDetalhada()
        {
            StringBuilder sql = new StringBuilder();
            sql.Append(a.gv.꾈꾊());
            sql.Append(a.gv.꾈꽟());
            sql.Append(a.gv.꾈꽌());
            sql.Append(a.gv.꾈꼫());
            sql.Append(a.gv.꾈꽤());
            sql.Append(a.gv.꾈꾂());
            sql.Append(a.gv.꾈꽖());
            sql.Append(a.gv.꾈꾔());
            sql.Append(a.gv.꾈꽢());
            return sql.ToString();
        }

        public static string ComandoDuplo()
        {
            StringBuilder sql = new StringBuilder();
            sql.Append(a.gv.꾈꾋());
            sql.Append(a.gv.꾈꽐());
            return sql.ToString();
        }

        public static string ComandoComPrazo()
        {
            StringBuilder sql = new StringBuilder();
            sql.Append(a.gv.꽒꼜());
            sql.Append(a.gv.꾈꼾());
            sql.Append(a.gv.꾊());
            // Format inserts the constant 30 into the placeholder.
            sql.Append(string.Format(a.gv.꾈꼩(), 30));
            sql.Append(a.gv.꽒꼡());
            return sql.ToString();
        }

        public static string ComandoTriplo()
        {
            StringBuilder sql = new StringBuilder();
            sql.Append(a.gv.꾈꼘());
            sql.Append(a.gv.꾈꼣());
            sql.Append(a.gv.꾈꼮());
            return sql.ToString();
        }

        public static string ComandoExtenso()
        {
            StringBuilder sql = new StringBuilder();
            sql.Append(a.gv.꾈꾗());
            sql.Append(a.gv.꾈꽯());
            sql.Append(a.gv.꾈꽻());
            sql.Append(a.gv.꾈꽥());
            sql.Append(a.gv.꾈꽸());
            sql.Append(a.gv.꾈꽯());
            sql.Append(a.gv.꾈꼚());
            sql.Append(a.gv.꾈꽹());
            sql.Append(a.gv.꾈꽜());
            return sql.ToString();
        }

        /// <summary>
        /// Início comum das consultas de rotinas
        /// </summary>
        private static StringBuilder IniciarConsultaRotinas()
        {
            // It returns the builder rather than a string so that callers can keep appending their
            // own ending. Each call starts a new builder.
            StringBuilder sql = new StringBuilder();
            sql.Append(a.gv.꽒꽖());
            sql.Append(a.gv.꽒꾔());
            sql.Append(a.gv.꽒꽢());
            sql.Append(a.gv.꽒꾋());
            sql.Append(a.gv.꽒꽐());
            sql.Append(a.gv.꽒꼾());
            sql.Append(a.gv.꽒꼩());
            sql.Append(a.gv.꽒꼘());
            sql.Append(a.gv.꽒꼣());
            sql.Append(a.gv.꽒꼮());
            sql.Append(a.gv.꽒꾗());
            sql.Append(a.gv.꽒꽯());
            sql.Append(a.gv.꽒꽻());
            sql.Append(a.gv.꽒꽥());
            sql.Append(a.gv.꽒꽸());
            sql.Append(a.gv.꽒꼚());
            sql.Append(a.gv.꽒꽹());
            sql.Append(a.gv.꽒꽜());
            sql.Append(a.gv.꽒꽾());
            sql.Append(a.gv.꽒꾍());
            sql.Append(a.gv.꽒꼳());
            sql.Append(a.gv.꽒꼙());
            sql.Append(a.gv.꽒꽡());
            sql.Append(a.gv.꽒꽽());
            sql.Append(a.gv.꽒꽘());
            return sql;
        }

        private static bool DestinoOnvio(DestinationType destino)
        {
            // Builds a fresh five-item list on every call and checks whether destino is in it.
            // Every value outside those five, including the default OnvioWebSocket, gives false.
            return new List<DestinationType>
            {
                DestinationType.BankingAccountsPayable,
                DestinationType.AtendimentoOnvio,
                DestinationType.OnvioViaOperations,
                DestinationType.OnvioMessenger,
                DestinationType.ReceitaIntegra
            }.Contains(destino);
        }
    }
}
