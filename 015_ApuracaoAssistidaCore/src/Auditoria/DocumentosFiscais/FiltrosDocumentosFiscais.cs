/*
 * Parses the JSON filters of the fiscal documents screen and defines the plain data carriers
 * passed into and out of MotorConferencias. Ler fills the dates from the competence when they are
 * absent, maps free text to fixed values or to digit-only strings, and limits companies to the
 * given group. Ler accepts any well-formed date, so period rules are checked only when
 * ValidarPeriodo is called afterwards. OpcaoClassificacao, EntradaConferencia, OpcaoConferida and
 * ResultadoConferencia carry the data into and out of the conference; ResultadoConferencia derives
 * its situation and highlight flags from its four divergence flags.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text;
using System.Web.Script.Serialization;
using ApuracaoAssistida.Core.Shared;

namespace ApuracaoAssistida.Core.Auditoria.DocumentosFiscais
{
    /// <summary>
    /// Filtros da tela Documentos Fiscais. Emissão e Até têm a competência como padrão; empresa
    /// restringe às do grupo; modelo, movimentação, situação, NCM/NBS e documento são opcionais.
    /// </summary>
    internal sealed class FiltrosDocumentosFiscais
    {
        public const string MensagemForaDaCompetencia = "Não é permitido listar documentos fiscais de mais de um mês ou em período diferente da competência da apuração.";
        public const string MensagemPeriodoInvertido = "A data inicial não pode ser posterior à data final.";

        /// <summary>
        /// Digit limits applied by Truncar after non-digits are removed.
        /// </summary>
        public const int MaximoDigitosNcmNbs = 14;
        public const int MaximoDigitosDocumento = 9;

        /// <summary>
        /// Defaults to an empty array; Ler replaces it with the group or a subset of it.
        /// </summary>
        public int[] Empresas = new int[0];
        public DateTime Emissao;
        public DateTime Ate;
        /// <summary>
        /// Always the last day of the competence, whatever dates the filters carry.
        /// </summary>
        public DateTime DataReferencia;
        public string Movimentacao = String.Empty;
        public string Modelo = String.Empty;
        public string Situacao = String.Empty;
        public string NcmNbs = String.Empty;
        public string Documento = String.Empty;

        /// <summary>
        /// A null or empty JSON string is read as "{}", so every field falls back to its default.
        /// </summary>
        public static FiltrosDocumentosFiscais Ler(string filtrosJson, string competencia, int[] grupo)
        {
            Dictionary<string, object> bruto = new JavaScriptSerializer().Deserialize<Dictionary<string, object>>(
                String.IsNullOrEmpty(filtrosJson) ? "{}" : filtrosJson);

            FiltrosDocumentosFiscais filtros = new FiltrosDocumentosFiscais();
            // Missing dates default to the first and last day of the competence; a present date
            // must parse or Ler throws.
            filtros.Emissao = LerData(bruto, "emissao", FormatacaoUtil.ObterPrimeiroDiaCompetencia(competencia));
            filtros.Ate = LerData(bruto, "ate", FormatacaoUtil.ObterUltimoDiaCompetencia(competencia));
            filtros.DataReferencia = FormatacaoUtil.ObterUltimoDiaCompetencia(competencia);
            // Any value other than the three known movements, ignoring case, becomes an empty
            // string.
            filtros.Movimentacao = NormalizarMovimentacao(LerTexto(bruto, "movimentacao"));
            filtros.Modelo = LerTexto(bruto, "modelo").Trim();
            filtros.Situacao = NormalizarSituacao(LerTexto(bruto, "situacao"));
            // Keeps only digits and cuts at 14, so "2202.10-00" becomes "22021000".
            filtros.NcmNbs = Truncar(SomenteDigitos(LerTexto(bruto, "ncmNbs")), MaximoDigitosNcmNbs);
            // Digits only, leading zeros removed, then cut at 9 from the left. For example,
            // "000.012.345" becomes "12345".
            filtros.Documento = Truncar(SemZerosAEsquerda(SomenteDigitos(LerTexto(bruto, "documento"))), MaximoDigitosDocumento);

            int empresa = FormatacaoUtil.ExtrairCodigoEmpresa(LerTexto(bruto, "empresa"));
            // A company code of 0 or less keeps the whole group. Otherwise the result is the
            // intersection, so with group {1, 2} and company 3 the list becomes empty, not the
            // full group.
            filtros.Empresas = empresa <= 0 ? grupo : grupo.Intersect(new int[] { empresa }).ToArray();
            return filtros;
        }

        // O período tem de ficar dentro da competência da apuração.
        public string ValidarPeriodo(string competencia)
        {
            // Returns null when the period is valid, otherwise one of the two messages. The
            // competence check runs first, so dates that are both inverted and outside the month
            // report the competence message.
            DateTime primeiroDia = FormatacaoUtil.ObterPrimeiroDiaCompetencia(competencia);
            DateTime ultimoDia = FormatacaoUtil.ObterUltimoDiaCompetencia(competencia);
            // Each date must fall inside the competence month, which also keeps the period from
            // spanning more than one month.
            if (Emissao < primeiroDia || Emissao > ultimoDia || Ate < primeiroDia || Ate > ultimoDia)
            {
                return MensagemForaDaCompetencia;
            }
            if (Emissao > Ate)
            {
                return MensagemPeriodoInvertido;
            }
            return null;
        }

        /// <summary>
        /// Trims the text and matches it case-insensitively, returning the canonical spelling. "
        /// saidas " gives "Saidas"; an accented "Saídas" matches nothing and gives an empty string.
        /// </summary>
        private static string NormalizarMovimentacao(string texto)
        {
            string valor = texto.Trim();
            if (String.Equals(valor, "Entradas", StringComparison.OrdinalIgnoreCase)) { return "Entradas"; }
            if (String.Equals(valor, "Saidas", StringComparison.OrdinalIgnoreCase)) { return "Saidas"; }
            if (String.Equals(valor, "Servicos", StringComparison.OrdinalIgnoreCase)) { return "Servicos"; }
            return String.Empty;
        }

        /// <summary>
        /// Uses the MotorConferencias constants, so the value compares directly with
        /// ResultadoConferencia.Situacao.
        /// </summary>
        private static string NormalizarSituacao(string texto)
        {
            string valor = texto.Trim();
            if (String.Equals(valor, MotorConferencias.SituacaoConferido, StringComparison.OrdinalIgnoreCase)) { return MotorConferencias.SituacaoConferido; }
            if (String.Equals(valor, MotorConferencias.SituacaoDivergente, StringComparison.OrdinalIgnoreCase)) { return MotorConferencias.SituacaoDivergente; }
            return String.Empty;
        }

        private static DateTime LerData(Dictionary<string, object> bruto, string chave, DateTime padrao)
        {
            // Only exact yyyy-MM-dd is accepted. A blank value takes the default, and any other
            // format throws an ArgumentException naming the key.
            string texto = LerTexto(bruto, chave).Trim();
            if (texto.Length == 0)
            {
                return padrao;
            }
            DateTime valor;
            if (!DateTime.TryParseExact(texto, "yyyy-MM-dd", CultureInfo.InvariantCulture, DateTimeStyles.None, out valor))
            {
                throw new ArgumentException("Filtro '" + chave + "' invalido (esperado yyyy-MM-dd): '" + texto + "'.");
            }
            return valor;
        }

        private static string LerTexto(Dictionary<string, object> bruto, string chave)
        {
            object valor;
            // A missing key or a JSON null reads as empty. Other values are converted invariantly,
            // so a number 5 becomes "5".
            if (!bruto.TryGetValue(chave, out valor) || valor == null)
            {
                return String.Empty;
            }
            return Convert.ToString(valor, CultureInfo.InvariantCulture);
        }

        private static string SomenteDigitos(string texto)
        {
            StringBuilder sb = new StringBuilder(texto.Length);
            foreach (char c in texto)
            {
                // Keeps ASCII digits 0 to 9 only.
                if (c >= '0' && c <= '9') { sb.Append(c); }
            }
            return sb.ToString();
        }

        private static string SemZerosAEsquerda(string digitos)
        {
            if (digitos.Length == 0)
            {
                return digitos;
            }
            // An all-zero input becomes "0" rather than empty, so "000" still filters by document
            // zero.
            string semZeros = digitos.TrimStart('0');
            return semZeros.Length == 0 ? "0" : semZeros;
        }

        private static string Truncar(string texto, int tamanhoMaximo)
        {
            // Keeps the leftmost characters when the text is too long.
            return texto.Length <= tamanhoMaximo ? texto : texto.Substring(0, tamanhoMaximo);
        }
    }

    /// <summary>Uma linha do select dinâmico do Classificador Tributário vinculada a um NCM/NBS.</summary>
    internal sealed class OpcaoClassificacao
    {
        /// <summary>
        /// Values are set only here; the private setters keep an option unchanged after
        /// construction.
        /// </summary>
        public OpcaoClassificacao(string cClassTrib, decimal reducaoIbs, decimal reducaoCbs)
        {
            CClassTrib = cClassTrib;
            ReducaoIbs = reducaoIbs;
            ReducaoCbs = reducaoCbs;
        }

        public string CClassTrib { get; private set; }
        public decimal ReducaoIbs { get; private set; }
        public decimal ReducaoCbs { get; private set; }
    }

    /// <summary>Dados de uma NFE, NFCE ou NFSE já extraídos do XML e do cadastro.</summary>
    internal sealed class EntradaConferencia
    {
        public string TipoFiscal;
        public string CodigoNcmNbs;
        public string CodigoModelo;
        public string CClassTribLancamento;
        /// <summary>
        /// TemIbs and TemCbs gate every IBS or CBS rate, value and check in MotorConferencias; when
        /// false, the matching results stay null or false.
        /// </summary>
        public bool TemIbs;
        public bool TemCbs;
        public decimal? AliquotaIbsInformada;
        public decimal? AliquotaCbsInformada;
        public decimal? BaseIbs;
        public decimal? BaseCbs;
        public decimal? ValorIbs;
        public decimal? ValorCbs;
        /// <summary>
        /// A null default rate gives no expected rate and no rate divergence for that tax.
        /// </summary>
        public decimal? AliquotaPadraoIbs;
        public decimal? AliquotaPadraoCbs;
        /// <summary>Vínculos de desoneração do NCM/NBS, na ordem em que aparecem no select.</summary>
        public IList<OpcaoClassificacao> Vinculados = new List<OpcaoClassificacao>();
        /// <summary>Redução de cada cClassTrib que consta no Classificador.</summary>
        public IDictionary<string, OpcaoClassificacao> Classificacao;
    }

    /// <summary>Uma opção do select dinâmico, com seu valor calculado sobre a base informada.</summary>
    internal sealed class OpcaoConferida
    {
        public string CClassTrib;
        /// <summary>
        /// True only when the launch has a cClassTrib equal to this option's.
        /// </summary>
        public bool DoLancamento;
        public decimal? AliquotaIbs;
        public decimal? AliquotaCbs;
        public decimal? ValorIbs;
        public decimal? ValorCbs;
        /// <summary>
        /// Also true when the launch cClassTrib is empty and the option's is not.
        /// </summary>
        public bool DiferenteCClassTrib;
        public bool DiferenteAliquotaIbs;
        public bool DiferenteAliquotaCbs;
        public string Divergencia;
    }

    /// <summary>
    /// Resultado da conferência de um item fiscal. Existência e compatibilidade do cClassTrib sempre
    /// marcam a linha como "Divergente" — mesmo quando as alíquotas fecham com a opção calculada.
    /// </summary>
    internal sealed class ResultadoConferencia
    {
        public bool DivergenteExistencia;
        public bool DivergenteCompatibilidade;
        public bool DivergenteAliquotaIbs;
        public bool DivergenteAliquotaCbs;

        public string CClassTribReferencia;
        public decimal? AliquotaEsperadaIbs;
        public decimal? AliquotaEsperadaCbs;
        public decimal? AliquotaInformadaIbs;
        public decimal? AliquotaInformadaCbs;
        public decimal? ValorInformadoIbs;
        public decimal? ValorInformadoCbs;
        public List<OpcaoConferida> Opcoes = new List<OpcaoConferida>();
        /// <summary>
        /// Position in Opcoes of the reference cClassTrib; it stays 0 when no option matches.
        /// </summary>
        public int IndiceInicial;
        public List<string> Mensagens = new List<string>();

        public bool Divergente
        {
            // Any of the four flags marks the item as divergent.
            get { return DivergenteExistencia || DivergenteCompatibilidade || DivergenteAliquotaIbs || DivergenteAliquotaCbs; }
        }

        public string Situacao
        {
            get { return Divergente ? MotorConferencias.SituacaoDivergente : MotorConferencias.SituacaoConferido; }
        }

        public bool DestacarCClassTrib
        {
            // Only the existence and compatibility flags highlight the cClassTrib; rate
            // differences alone do not.
            get { return DivergenteExistencia || DivergenteCompatibilidade; }
        }
    }
}
