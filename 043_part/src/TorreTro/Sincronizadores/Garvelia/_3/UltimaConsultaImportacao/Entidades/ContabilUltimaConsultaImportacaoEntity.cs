/*
 * Keeps, for each company code, the points up to which several kinds of import queries last ran.
 * The note checkpoints live as text: the DefinirData methods write a DateTime in invariant
 * "yyyy-MM-dd HH:mm:ss.fff" form or null, the DefinirUltima methods store a string as given, and
 * the ObterData methods parse it back to a DateTime. The released-data checkpoints are DateTime?
 * columns, each paired with an int? version column. Atualizar merges another record into this one,
 * copying only the fields that record has set and reporting whether it copied any.
 */
using atendimento.Solbenor.Contabil.Database;
using atendimento.Solbenor.Contabil.Database.Attributes;
using System;
using System.Collections.Generic;
using System.Globalization;

namespace TorreTro.Sincronizadores.Garvelia._3.UltimaConsultaImportacao.Entidades
{
    // Inside the namespace, so DbTable/DbColumn and DbEntity bind to 꽷's (the attributes DbEntity
    // reads) rather than to the same-named ones of atendimento...Attributes.
    using 꽷;

    [DbTable("BETHADBA.EFGARVELIA_CATALOGO_CONTROLE_CONSULTA")]
    public class ContabilUltimaConsultaImportacaoEntity : DbEntity<ContabilUltimaConsultaImportacaoEntity>
    {
        #region Propriedades 

        private long cCodigoPessoa;

        /// <summary>
        /// CODI_EMP is mapped to a long here, where the other entities map it to int.
        /// </summary>
        [DbColumn(DbType.Number, "CODI_EMP", Property = DbProperty.PrimaryKey)]
        public long CodigoPessoa
        {
            get { return cCodigoPessoa; }
            set { cCodigoPessoa = value; }
        }

        /// <summary>
        /// This is a text column rather than a date column, and whatever a raw setter stored is
        /// what ObterDataUltimaConsultaNotasServico later tries to parse.
        /// </summary>
        private string cUltimaConsultaNotasServico;

        [DbColumn(DbType.String, "ULTIMA_CONSULTA_NOTAS_SERVICO")]
        public string UltimaConsultaNotasServico
        {
            get { return cUltimaConsultaNotasServico; }
            set { cUltimaConsultaNotasServico = value; }
        }

        private DateTime? cUltimaConsultaDadosLiberados;

        /// <summary>
        /// Paired with ULTIMA_VERSAO_CONSULTA_DADOS below; Atualizar copies the two together.
        /// </summary>
        [DbColumn(DbType.DateTime, "ULTIMA_CONSULTA_DADOS_LIBERADOS")]
        public DateTime? UltimaConsultaDadosLiberados
        {
            get { return cUltimaConsultaDadosLiberados; }
            set { cUltimaConsultaDadosLiberados = value; }
        }

        private int? cUltimaVersaoConsultaDados;

        [DbColumn(DbType.Number, "ULTIMA_VERSAO_CONSULTA_DADOS")]
        public int? UltimaVersaoConsultaDados
        {
            get { return cUltimaVersaoConsultaDados; }
            set { cUltimaVersaoConsultaDados = value; }
        }

        private string cUltimaConsultaNotasSaida;

        [DbColumn(DbType.String, "ULTIMA_CONSULTA_NOTAS_SAIDA")]
        public string UltimaConsultaNotasSaida
        {
            get { return cUltimaConsultaNotasSaida; }
            set { cUltimaConsultaNotasSaida = value; }
        }

        private DateTime? cUltimaConsultaDadosLiberadosSaida;

        [DbColumn(DbType.DateTime, "ULTIMA_CONSULTA_DADOS_LIBERADOS_SAIDA")]
        public DateTime? UltimaConsultaDadosLiberadosSaida
        {
            get { return cUltimaConsultaDadosLiberadosSaida; }
            set { cUltimaConsultaDadosLiberadosSaida = value; }
        }

        private int? cUltimaVersaoConsultaDadosProduto;

        /// <summary>
        /// Despite its name, Atualizar pairs this version with UltimaConsultaDadosLiberadosSaida,
        /// not with a product date of its own.
        /// </summary>
        [DbColumn(DbType.Number, "ULTIMA_VERSAO_CONSULTA_PRODUTOS")]
        public int? UltimaVersaoConsultaDadosProduto
        {
            get { return cUltimaVersaoConsultaDadosProduto; }
            set { cUltimaVersaoConsultaDadosProduto = value; }
        }

        private string cUltimaConsultaNotasInutilizadas;

        [DbColumn(DbType.String, "ULTIMA_CONSULTA_NOTAS_INUTILIZADAS")]
        public string UltimaConsultaNotasInutilizadas
        {
            get { return cUltimaConsultaNotasInutilizadas; }
            set { cUltimaConsultaNotasInutilizadas = value; }
        }

        private DateTime? cUltimaConsultaDadosLiberadosPagamento;

        /// <summary>
        /// Paired with ULTIMA_VERSAO_CONSULTA_PAGAMENTOS, just as the produto-pagamento date below
        /// is paired with ULTIMA_VERSAO_CONSULTA_PRODUTO_PAGAMENTOS.
        /// </summary>
        [DbColumn(DbType.DateTime, "ULTIMA_CONSULTA_DADOS_LIBERADOS_PAGAMENTO")]
        public DateTime? UltimaConsultaDadosLiberadosPagamento
        {
            get { return cUltimaConsultaDadosLiberadosPagamento; }
            set { cUltimaConsultaDadosLiberadosPagamento = value; }
        }

        private int? cUltimaVersaoConsultaDadosPagamento;

        [DbColumn(DbType.Number, "ULTIMA_VERSAO_CONSULTA_PAGAMENTOS")]
        public int? UltimaVersaoConsultaDadosPagamento
        {
            get { return cUltimaVersaoConsultaDadosPagamento; }
            set { cUltimaVersaoConsultaDadosPagamento = value; }
        }

        private DateTime? cUltimaConsultaDadosLiberadosProdutoPagamento;

        [DbColumn(DbType.DateTime, "ULTIMA_CONSULTA_DADOS_LIBERADOS_PRODUTO_PAGAMENTO")]
        public DateTime? UltimaConsultaDadosLiberadosProdutoPagamento
        {
            get { return cUltimaConsultaDadosLiberadosProdutoPagamento; }
            set { cUltimaConsultaDadosLiberadosProdutoPagamento = value; }
        }

        private int? cUltimaVersaoConsultaDadosProdutoPagamento;

        [DbColumn(DbType.Number, "ULTIMA_VERSAO_CONSULTA_PRODUTO_PAGAMENTOS")]
        public int? UltimaVersaoConsultaDadosProdutoPagamento
        {
            get { return cUltimaVersaoConsultaDadosProdutoPagamento; }
            set { cUltimaVersaoConsultaDadosProdutoPagamento = value; }
        }

        private string cUltimaConsultaNotasConsumidorSaida;

        [DbColumn(DbType.String, "ULTIMA_CONSULTA_NOTAS_CONSUMIDOR_SAIDA")]
        public string UltimaConsultaNotasConsumidorSaida
        {
            get { return cUltimaConsultaNotasConsumidorSaida; }
            set { cUltimaConsultaNotasConsumidorSaida = value; }
        }

        #endregion

        #region Metodos

        /// <summary>
        /// DateTime.TryParse uses the current culture, and its bool result is dropped. On null,
        /// empty or unparseable text the out value stays default(DateTime), which is
        /// DateTime.MinValue, and that is returned, so callers cannot tell a missing checkpoint
        /// from one at MinValue.
        /// </summary>
        public DateTime ObterDataUltimaConsultaNotasServico()
        {
            DateTime.TryParse(this.UltimaConsultaNotasServico, out DateTime dataUltimaConsulta);
            return dataUltimaConsulta;
        }

        /// <summary>
        /// Same parse rule as ObterDataUltimaConsultaNotasServico, applied to the output-notes
        /// text.
        /// </summary>
        public DateTime ObterDataUltimaConsultaNotasSaida()
        {
            DateTime.TryParse(this.UltimaConsultaNotasSaida, out DateTime dataUltimaConsulta);
            return dataUltimaConsulta;
        }

        public DateTime ObterDataUltimaConsultaNotasInutilizadas()
        {
            DateTime.TryParse(this.UltimaConsultaNotasInutilizadas, out DateTime dataUltimaConsulta);
            return dataUltimaConsulta;
        }

        public DateTime ObterDataUltimaConsultaNotasConsumidorSaida()
        {
            DateTime.TryParse(this.UltimaConsultaNotasConsumidorSaida, out DateTime dataUltimaConsulta);
            return dataUltimaConsulta;
        }


        /// <summary>
        /// default(DateTime) is stored as null, so it reads back as default again: MinValue becomes
        /// null, TryParse fails, and MinValue returns. Any other value is written to the
        /// millisecond in invariant culture with no offset or Kind, so ticks below a millisecond
        /// and the UTC or local marker are dropped.
        /// </summary>
        public void DefinirDataUltimaConsultaNotasServico(DateTime data)
        {
            this.UltimaConsultaNotasServico = data == default ? null : string.Format(CultureInfo.InvariantCulture, "{0:yyyy-MM-dd HH:mm:ss.fff}", data);
        }

        public void DefinirDataUltimaConsultaNotasSaida(DateTime data)
        {
            this.UltimaConsultaNotasSaida = data == default ? null : string.Format(CultureInfo.InvariantCulture, "{0:yyyy-MM-dd HH:mm:ss.fff}", data);
        }

        public void DefinirDataUltimaConsultaNotasInutilizadas(DateTime data)
        {
            this.UltimaConsultaNotasInutilizadas = data == default ? null : string.Format(CultureInfo.InvariantCulture, "{0:yyyy-MM-dd HH:mm:ss.fff}", data);
        }


        public void DefinirDataUltimaConsultaNotasConsumidorSaida(DateTime data)
        {
            this.UltimaConsultaNotasConsumidorSaida = data == default ? null : string.Format(CultureInfo.InvariantCulture, "{0:yyyy-MM-dd HH:mm:ss.fff}", data);
        }

        /// <summary>
        /// Stores the text unchecked; if it does not parse, the matching ObterData method returns
        /// DateTime.MinValue.
        /// </summary>
        public void DefinirUltimaConsultaNotasServico(string ultimaConsulta)
        {
            this.UltimaConsultaNotasServico = ultimaConsulta;
        }

        public void DefinirUltimaConsultaNotasInutilizadass(string ultimaConsulta)
        {
            this.UltimaConsultaNotasInutilizadas = ultimaConsulta;
        }

        public void DefinirUltimaConsultaNotasConsumidorSaida(string ultimaConsulta)
        {
            this.UltimaConsultaNotasConsumidorSaida = ultimaConsulta;
        }

        /// <summary>
        /// Copies each text checkpoint when registro's value is neither null nor empty, and each
        /// date checkpoint, together with its version, when the date is set and not MinValue.
        /// Fields that registro leaves empty never clear this record's fields, and CodigoPessoa is
        /// never copied, so this record's key stays. Example: a registro with only
        /// UltimaConsultaDadosLiberadosPagamento set and a null version gives this record that
        /// date, a null UltimaVersaoConsultaDadosPagamento and a true result.
        /// </summary>
        public bool Atualizar(ContabilUltimaConsultaImportacaoEntity registro)
        {
            var atualizado = false;

            if (!string.IsNullOrEmpty(registro.UltimaConsultaNotasServico))
            {
                atualizado = true;
                this.UltimaConsultaNotasServico = registro.UltimaConsultaNotasServico;
            }

            // GetValueOrDefault turns null into MinValue, so this one comparison skips both a null
            // date and a MinValue date.
            if (registro.UltimaConsultaDadosLiberados.GetValueOrDefault() != default(DateTime))
            {
                atualizado = true;
                this.UltimaConsultaDadosLiberados = registro.UltimaConsultaDadosLiberados;
                // The version is copied without a check of its own, so a null version in registro
                // replaces a set one here.
                this.UltimaVersaoConsultaDados = registro.UltimaVersaoConsultaDados;
            }

            if (!string.IsNullOrEmpty(registro.UltimaConsultaNotasSaida))
            {
                atualizado = true;
                this.UltimaConsultaNotasSaida = registro.UltimaConsultaNotasSaida;
            }

            if (registro.UltimaConsultaDadosLiberadosSaida.GetValueOrDefault() != default(DateTime))
            {
                atualizado = true;
                this.UltimaConsultaDadosLiberadosSaida = registro.UltimaConsultaDadosLiberadosSaida;
                // The Saida date brings across UltimaVersaoConsultaDadosProduto as its version.
                this.UltimaVersaoConsultaDadosProduto = registro.UltimaVersaoConsultaDadosProduto;
            }

            if (registro.UltimaConsultaDadosLiberadosPagamento.GetValueOrDefault() != default(DateTime))
            {
                atualizado = true;
                this.UltimaConsultaDadosLiberadosPagamento = registro.UltimaConsultaDadosLiberadosPagamento;
                this.UltimaVersaoConsultaDadosPagamento = registro.UltimaVersaoConsultaDadosPagamento;
            }

            if (registro.UltimaConsultaDadosLiberadosProdutoPagamento.GetValueOrDefault() != default(DateTime))
            {
                atualizado = true;
                this.UltimaConsultaDadosLiberadosProdutoPagamento = registro.UltimaConsultaDadosLiberadosProdutoPagamento;
                this.UltimaVersaoConsultaDadosProdutoPagamento = registro.UltimaVersaoConsultaDadosProdutoPagamento;
            }
            // Each block stands alone, so the order of these checks does not change the result.
            if (!string.IsNullOrEmpty(registro.UltimaConsultaNotasConsumidorSaida))
            {
                atualizado = true;
                this.UltimaConsultaNotasConsumidorSaida = registro.UltimaConsultaNotasConsumidorSaida;
            }

            if (!string.IsNullOrEmpty(registro.UltimaConsultaNotasInutilizadas))
            {
                atualizado = true;
                this.UltimaConsultaNotasInutilizadas = registro.UltimaConsultaNotasInutilizadas;
            }



            // False means registro had nothing set and this record is unchanged.
            return atualizado;
        }
        #endregion


    }
}
