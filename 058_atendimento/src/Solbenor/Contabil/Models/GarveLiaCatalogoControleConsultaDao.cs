using atendimento.Solbenor.Contabil.Database;
using atendimento.Solbenor.Contabil.Database.Attributes;
using System;
using System.Collections.Generic;
using System.Globalization;

namespace atendimento.Solbenor.Contabil.Models
{
    /// <summary>
    /// Tabela BETHADBA.EFGARVELIA_CATALOGO_CONTROLE_CONSULTA.
    /// </summary>
    [DbTable("BETHADBA.EFGARVELIA_CATALOGO_CONTROLE_CONSULTA")]
    public class GarveLiaCatalogoControleConsultaDao : BaseDao<GarveLiaCatalogoControleConsultaDao>
    {
        /// <summary>
        /// Propriedade Código de Empresa.
        /// </summary>
        [DbColumn(DbType.Number, "CODI_EMP", Property = DbProperty.PrimaryKey)]
        public long CodigoEmpresa { get; set; }

        /// <summary>
        /// Propriedade Última consulta de notas.
        /// </summary>
        [DbColumn(DbType.String, "ULTIMA_CONSULTA_NOTAS_SERVICO")]
        public string UltimaConsultaNotasServico { get; set; }

        /// <summary>
        /// Propriedade Última consulta de liberados para exportação.
        /// </summary>
        [DbColumn(DbType.DateTime, "ULTIMA_CONSULTA_DADOS_LIBERADOS")]
        public DateTime? UltimaConsultaDadosLiberados { get; set; }

        /// <summary>
        /// Propriedade Última versão de liberados para exportação.
        /// </summary>
        [DbColumn(DbType.Number, "ULTIMA_VERSAO_CONSULTA_DADOS")]
        public int? UltimaVersaoConsultaDados { get; set; }

        /// <summary>
        /// Propriedade Última consulta de notas de saída.
        /// </summary>
        [DbColumn(DbType.String, "ULTIMA_CONSULTA_NOTAS_SAIDA")]
        public string UltimaConsultaNotasSaida { get; set; }

        /// <summary>
        /// Propriedade Última consulta de liberados para exportação de notas de saída.
        /// </summary>
        [DbColumn(DbType.DateTime, "ULTIMA_CONSULTA_DADOS_LIBERADOS_SAIDA")]
        public DateTime? UltimaConsultaDadosLiberadosSaida { get; set; }

        /// <summary>
        /// Propriedade Última versão de liberados para exportação de notas de saída.
        /// </summary>
        [DbColumn(DbType.Number, "ULTIMA_VERSAO_CONSULTA_PRODUTOS")]
        public int? UltimaVersaoConsultaProdutos { get; set; }

        /// <summary>
        /// Propriedade Última consulta de notas inutilizadas.
        /// </summary>
        [DbColumn(DbType.String, "ULTIMA_CONSULTA_NOTAS_INUTILIZADAS")]
        public string UltimaConsultaNotasInutilizadas { get; set; }

        /// <summary>
        /// Propriedade Última consulta de liberados para exportação dos pagamentos.
        /// </summary>
        [DbColumn(DbType.DateTime, "ULTIMA_CONSULTA_DADOS_LIBERADOS_PAGAMENTO")]
        public DateTime? UltimaConsultaDadosLiberadosPagamento { get; set; }

        /// <summary>
        /// Propriedade Última versão de liberados para exportação dos pagamentos.
        /// </summary>
        [DbColumn(DbType.Number, "ULTIMA_VERSAO_CONSULTA_PAGAMENTOS")]
        public int? UltimaVersaoConsultaPagamentos { get; set; }

        /// <summary>
        /// Propriedade Última consulta de liberados para exportação dos produtos dos pagamentos.
        /// </summary>
        [DbColumn(DbType.DateTime, "ULTIMA_CONSULTA_DADOS_LIBERADOS_PRODUTO_PAGAMENTO")]
        public DateTime? UltimaConsultaDadosLiberadosProdutoPagamento { get; set; }

        /// <summary>
        /// Propriedade Última versão de liberados para exportação dos dados dos produtos dos pagamentos.
        /// </summary>
        [DbColumn(DbType.Number, "ULTIMA_VERSAO_CONSULTA_PRODUTO_PAGAMENTOS")]
        public int? UltimaVersaoConsultaProdutoPagamentos { get; set; }

        #region MÉTODOS

        /// <summary>
        /// Retorna o valor de <see cref="UltimaConsultaNotasServico"/> como <see cref="DateTime"/>.
        /// </summary>
        public DateTime GetUltimaConsultaNotasServico()
        {
            // A null, empty or unparseable string leaves result at DateTime.MinValue, so callers
            // get default rather than an exception; parsing uses the current culture.
            DateTime.TryParse(UltimaConsultaNotasServico, out DateTime result);
            return result;
        }

        /// <summary>
        /// Retorna o valor de <see cref="UltimaConsultaNotasSaida"/> como <see cref="DateTime"/>.
        /// </summary>
        public DateTime GetUltimaConsultaNotasSaida()
        {
            // Same rule as the service getter: anything that fails to parse comes back as
            // DateTime.MinValue.
            DateTime.TryParse(UltimaConsultaNotasSaida, out DateTime result);
            return result;
        }

        /// <summary>
        /// Retorna o valor de <see cref="UltimaConsultaNotasInutilizadas"/> como <see cref="DateTime"/>.
        /// </summary>
        public DateTime GetUltimaConsultaNotasInutilizadas()
        {
            // Same rule: a missing or unparseable value comes back as DateTime.MinValue.
            DateTime.TryParse(UltimaConsultaNotasInutilizadas, out DateTime result);
            return result;
        }

        /// <summary>
        /// Atribui o valor de <see cref="DateTime"/> a <see cref="UltimaConsultaNotasServico"/> como <see cref="string"/> com formato iso 8601.
        /// </summary>
        /// <param name="ultimaConsultaNotasServico">Parametro como <see cref="DateTime"/>.</param>
        public void SetUltimaConsultaNotasServico(DateTime ultimaConsultaNotasServico)
        {
            // The default DateTime is stored as null, so it round-trips with the getter returning
            // MinValue. Example: 5 March 2024 14:07:09.5 becomes "2024-03-05T14:07:09.500000", six
            // fractional digits in the invariant culture.
            UltimaConsultaNotasServico = ultimaConsultaNotasServico == default ? null : string.Format(CultureInfo.InvariantCulture, "{0:yyyy-MM-ddTHH:mm:ss.ffffff}", ultimaConsultaNotasServico);
        }

        /// <summary>
        /// Atribui o valor de <see cref="DateTime"/> a <see cref="UltimaConsultaNotasSaida"/> como <see cref="string"/> com formato iso 8601.
        /// </summary>
        /// <param name="ultimaConsultaNotasSaida">Parametro como <see cref="DateTime"/>.</param>
        public void SetUltimaConsultaNotasSaida(DateTime ultimaConsultaNotasSaida)
        {
            // Default becomes null; any other value is written with microsecond precision and the
            // invariant culture, like the service setter.
            UltimaConsultaNotasSaida = ultimaConsultaNotasSaida == default ? null : string.Format(CultureInfo.InvariantCulture, "{0:yyyy-MM-ddTHH:mm:ss.ffffff}", ultimaConsultaNotasSaida);
        }

        /// <summary>
        /// Atribui o valor de <see cref="DateTime"/> a <see cref="UltimaConsultaNotasInutilizadas"/> como <see cref="string"/> com formato iso 8601.
        /// </summary>
        /// <param name="ultimaConsultaNotasInutilizadas">Parametro como <see cref="DateTime"/>.</param>
        public void SetUltimaConsultaNotasInutilizadas(DateTime ultimaConsultaNotasInutilizadas)
        {
            // Default becomes null; any other value uses the same six-digit fraction format as the
            // other setters.
            UltimaConsultaNotasInutilizadas = ultimaConsultaNotasInutilizadas == default ? null : string.Format(CultureInfo.InvariantCulture, "{0:yyyy-MM-ddTHH:mm:ss.ffffff}", ultimaConsultaNotasInutilizadas);
        }

        /// <summary>
        /// Stores the text as given, with no parsing or reformatting, so its format is up to the
        /// caller.
        /// </summary>
        public void SetUltimaConsultaNotasSaida(string ultimaConsultaNotasSaida)
        {
            UltimaConsultaNotasSaida = ultimaConsultaNotasSaida;
        }

        /// <summary>
        /// Stores the text as given, with no parsing or reformatting, so its format is up to the
        /// caller.
        /// </summary>
        public void SetUltimaConsultaNotasInutilizadas(string ultimaConsultaNotasInutilizadas)
        {
            UltimaConsultaNotasInutilizadas = ultimaConsultaNotasInutilizadas;
        }

        /// <summary>
        /// Merges only the fields set in novaConsulta, so a partial result never erases a stored
        /// timestamp. Returns true if any field was copied, which tells the caller whether a save
        /// is needed.
        /// </summary>
        public bool AtualizaUltimaConsulta(GarveLiaCatalogoControleConsultaDao novaConsulta)
        {
            var modificado = false;
            // Null or empty means this kind was not queried, so the stored value stays.
            if (!string.IsNullOrEmpty(novaConsulta.UltimaConsultaNotasServico))
            {
                modificado = true;
                this.UltimaConsultaNotasServico = novaConsulta.UltimaConsultaNotasServico;
            }
            // A null or default date means no new release query. The version travels with its
            // date, so both are copied together even when the version is null.
            if (novaConsulta.UltimaConsultaDadosLiberados.GetValueOrDefault(default) != default)
            {
                modificado = true;
                this.UltimaConsultaDadosLiberados = novaConsulta.UltimaConsultaDadosLiberados;
                // Copied together with the date above so the stored version always matches its
                // timestamp.
                this.UltimaVersaoConsultaDados = novaConsulta.UltimaVersaoConsultaDados;
            }
            if (!string.IsNullOrEmpty(novaConsulta.UltimaConsultaNotasSaida))
            {
                modificado = true;
                this.UltimaConsultaNotasSaida = novaConsulta.UltimaConsultaNotasSaida;
            }
            if (novaConsulta.UltimaConsultaDadosLiberadosSaida.GetValueOrDefault(default) != default)
            {
                modificado = true;
                this.UltimaConsultaDadosLiberadosSaida = novaConsulta.UltimaConsultaDadosLiberadosSaida;
                // The products version goes with the outgoing-notes release date, as in the
                // pairing above.
                this.UltimaVersaoConsultaProdutos = novaConsulta.UltimaVersaoConsultaProdutos;
            }
            if (novaConsulta.UltimaConsultaDadosLiberadosPagamento.GetValueOrDefault(default) != default)
            {
                modificado = true;
                this.UltimaConsultaDadosLiberadosPagamento = novaConsulta.UltimaConsultaDadosLiberadosPagamento;
                // The payments version goes with the payments release date.
                this.UltimaVersaoConsultaPagamentos = novaConsulta.UltimaVersaoConsultaPagamentos;
            }
            if (novaConsulta.UltimaConsultaDadosLiberadosProdutoPagamento.GetValueOrDefault(default) != default)
            {
                modificado = true;
                this.UltimaConsultaDadosLiberadosProdutoPagamento = novaConsulta.UltimaConsultaDadosLiberadosProdutoPagamento;
                // The payment-products version goes with its own release date.
                this.UltimaVersaoConsultaProdutoPagamentos = novaConsulta.UltimaVersaoConsultaProdutoPagamentos;
            }
            if (!string.IsNullOrEmpty(novaConsulta.UltimaConsultaNotasInutilizadas))
            {
                modificado = true;
                this.UltimaConsultaNotasInutilizadas = novaConsulta.UltimaConsultaNotasInutilizadas;
            }
            return modificado;
        }

        #endregion
    }
}
