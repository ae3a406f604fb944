using System.Collections.Generic;
using System.Linq;
using ConexoesDBODBC.Util;

namespace DorleVex.Util
{
    /// <summary>
    /// The SQL of the note-batch conversion (ProcessamentoLote, Conexao, UtilConversao). The
    /// statements are not in the checkout: they are read from ComandosSql (not in the project), and
    /// fail there. The callers bind their values as parameters, and the predicates become the
    /// statement's "column = ?" conditions, in their order. The statements that would hold the
    /// selected notes' ids or the document's code are not in the project either: they fail plainly.
    /// </summary>
    public class RepositorioHelper
    {
        public string ConsultaNotasSelecionadas(List<string> notas)
        {
            throw new System.NotSupportedException("DorleVex.Util.RepositorioHelper: a consulta das notas selecionadas (SQL) não faz parte do projeto.");
        }

        /// <summary>A paged lot's query also filters by execution mode and terminal.</summary>
        public string ConsultaNotasLote(bool paginado)
        {
            return paginado ? ComandosSql.NOTAS_LOTE + ComandosSql.NOTAS_LOTE_PAGINADO : ComandosSql.NOTAS_LOTE;
        }

        public string ConsultaDadosNota() => ComandosSql.DADOS_NOTA;

        /// <summary>The note's pending events (every caller asks for them); contingency reads its own table.</summary>
        public string ConsultaEventos(bool pendentes, bool contingencia)
        {
            return contingencia ? ComandosSql.EVENTOS_CONTINGENCIA : ComandosSql.EVENTOS;
        }

        public string ConsultaEntregadores() => ComandosSql.ENTREGADORES;

        public string ConsultaEstabelecimento() => ComandosSql.ESTABELECIMENTO;

        public string ConsultaDocumento(int documento, List<PredicateValue> predicados)
        {
            throw new System.NotSupportedException("DorleVex.Util.RepositorioHelper: a consulta do documento " + documento + " (SQL) não faz parte do projeto.");
        }

        public string ConsultaChave(List<PredicateValue> predicados)
        {
            return ComandosSql.CHAVE + Condicoes(predicados);
        }

        public string ConsultaNotasVinculadas() => ComandosSql.NOTAS_VINCULADAS;

        public string ConsultaEmProcessamentoLote() => ComandosSql.EM_PROCESSAMENTO_LOTE;

        public string ConsultaEmProcessamentoGeral() => ComandosSql.EM_PROCESSAMENTO_GERAL;

        public string AtualizaLoteSincronizado() => ComandosSql.LOTE_SINCRONIZADO;

        public string InsereEvento() => ComandosSql.INSERE_EVENTO_HISTORICO;

        public string ExcluiEventoPendente() => ComandosSql.EXCLUI_EVENTO_PENDENTE;

        public string AtualizaDesacordo() => ComandosSql.DESACORDO;

        public string AtualizaStatusNota() => ComandosSql.STATUS_NOTA;

        public string AtualizaRetornoEnvio() => ComandosSql.RETORNO_ENVIO;

        public string AtualizaRecibo() => ComandosSql.RECIBO;

        public string InsereRetorno() => ComandosSql.INSERE_RETORNO;

        public string AtualizaRetornoConsulta() => ComandosSql.RETORNO_CONSULTA;

        public string AtualizaLoteProcessado() => ComandosSql.LOTE_PROCESSADO;

        public string ConfiguraConexao() => ComandosSql.CONFIGURACAO_CONEXAO;

        public string AtualizaRetornoEvento() => ComandosSql.RETORNO_EVENTO;

        public string ConsultaEmpresaDestinatario() => ComandosSql.EMPRESA_DESTINATARIO;

        private static string Condicoes(List<PredicateValue> predicados)
        {
            return predicados.Count == 0 ? string.Empty : " WHERE " + string.Join(" AND ", predicados.Select(predicado => predicado.Predicate + " = ?"));
        }
    }
}
