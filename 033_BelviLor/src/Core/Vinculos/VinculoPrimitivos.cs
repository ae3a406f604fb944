/*
 * Declares the Json.NET shapes for account records, plan records, candidate account–plan pairs and
 * the returned pairings, plus a counter object for a run. JsonProperty fixes each wire name
 * independently of the C# property name. Properties marked NullValueHandling.Ignore are left out
 * of the serialized JSON when null, rather than written as null. The pairing results carry bare
 * long codes of the same type as ContaContabil.CodigoConta and PlanoReferencial.CodigoPlano, not
 * nested objects.
 */
using Newtonsoft.Json;
using System.Collections.Generic;

namespace BelviLor.Core.Vinculos
{
    public sealed class ContaContabil
    {
        [JsonProperty("codigoConta")]
        public long CodigoConta { get; set; }

        [JsonProperty("classificacao")]
        public string Classificacao { get; set; }

        [JsonProperty("tipoConta")]
        public string TipoConta { get; set; }

        [JsonProperty("nomeConta")]
        public string NomeConta { get; set; }

        [JsonProperty("naturezaConta")]
        public string NaturezaConta { get; set; }

        /// <summary>
        /// When reading JSON, a missing optional key simply leaves the property null.
        /// </summary>
        [JsonProperty("classificacaoContaPai", NullValueHandling = NullValueHandling.Ignore)]
        public string ClassificacaoContaPai { get; set; }

        [JsonProperty("nomeContaPai", NullValueHandling = NullValueHandling.Ignore)]
        public string NomeContaPai { get; set; }

        [JsonProperty("ramoConta", NullValueHandling = NullValueHandling.Ignore)]
        public string RamoConta { get; set; }

        [JsonProperty("grupoContaContabil", NullValueHandling = NullValueHandling.Ignore)]
        public string GrupoContaContabil { get; set; }

        [JsonProperty("credorDevedorConta", NullValueHandling = NullValueHandling.Ignore)]
        public string CredorDevedorConta { get; set; }
    }

    public sealed class PlanoReferencial
    {
        [JsonProperty("codigoPlano")]
        public long CodigoPlano { get; set; }

        [JsonProperty("classificacao")]
        public string Classificacao { get; set; }

        [JsonProperty("descricao")]
        public string Descricao { get; set; }

        [JsonProperty("naturezaPlano")]
        public string NaturezaPlano { get; set; }

        [JsonProperty("tipoPlano")]
        public string TipoPlano { get; set; }

        [JsonProperty("permissaoLancamento", NullValueHandling = NullValueHandling.Ignore)]
        public string PermissaoLancamento { get; set; }

        [JsonProperty("permissaoRelacionamento", NullValueHandling = NullValueHandling.Ignore)]
        public string PermissaoRelacionamento { get; set; }
    }

    /// <summary>
    /// Flattens one account and one plan into a single JSON object. Both source types use the key
    /// "classificacao", so here they become "classificacaoConta" and "classificacaoPlano" to avoid
    /// a clash.
    /// </summary>
    public sealed class CandidatoVinculo
    {
        [JsonProperty("codigoConta")]
        public long CodigoConta { get; set; }

        [JsonProperty("classificacaoConta")]
        public string ClassificacaoConta { get; set; }

        [JsonProperty("tipoConta")]
        public string TipoConta { get; set; }

        [JsonProperty("nomeConta")]
        public string NomeConta { get; set; }

        [JsonProperty("naturezaConta")]
        public string NaturezaConta { get; set; }

        [JsonProperty("nomeContaPai", NullValueHandling = NullValueHandling.Ignore)]
        public string NomeContaPai { get; set; }

        [JsonProperty("classificacaoContaPai", NullValueHandling = NullValueHandling.Ignore)]
        public string ClassificacaoContaPai { get; set; }

        [JsonProperty("ramoConta", NullValueHandling = NullValueHandling.Ignore)]
        public string RamoConta { get; set; }

        [JsonProperty("codigoPlano")]
        public long CodigoPlano { get; set; }

        [JsonProperty("classificacaoPlano")]
        public string ClassificacaoPlano { get; set; }

        [JsonProperty("descricao")]
        public string Descricao { get; set; }

        [JsonProperty("naturezaPlano")]
        public string NaturezaPlano { get; set; }

        [JsonProperty("tipoPlano")]
        public string TipoPlano { get; set; }

        /// <summary>
        /// Always serialized; if the key is absent on input the value is 0.
        /// </summary>
        [JsonProperty("ordem")]
        public int Ordem { get; set; }

        /// <summary>
        /// Conta and Plano are in-memory links only: never written or read, so after
        /// deserialization they stay null until code assigns them.
        /// </summary>
        [JsonIgnore]
        public ContaContabil Conta { get; set; }

        [JsonIgnore]
        public PlanoReferencial Plano { get; set; }
    }

    /// <summary>
    /// One account code paired with any number of plan codes; PlanosReferenciais is null, not
    /// empty, when the key is missing.
    /// </summary>
    public sealed class VinculoContabil
    {
        [JsonProperty("conta")]
        public long Conta { get; set; }

        [JsonProperty("planosReferenciais")]
        public List<long> PlanosReferenciais { get; set; }
    }

    public sealed class ResultadoVinculacao
    {
        [JsonProperty("vinculos")]
        public List<VinculoContabil> Vinculos { get; set; }
    }

    /// <summary>
    /// Has no JSON attributes; its integer fields are plain tallies that stay 0 unless set.
    /// </summary>
    public sealed class VinculacaoDiagnostico
    {
        public string InstituicaoResponsavel { get; set; }

        public string Grupo { get; set; }

        public int Contas { get; set; }

        public int Planos { get; set; }

        public int Candidatos { get; set; }

        public int ContasComCandidato { get; set; }

        public int VinculosPorExemplo { get; set; }

        public int Lotes { get; set; }

        public int LotesComFalha { get; set; }

        public int LotesComFalhaNaAuditoria { get; set; }

        public int VinculosReprovadosNaAuditoria { get; set; }

        public int VinculosRetornados { get; set; }

        /// <summary>
        /// Getter-only and initialised here, so it is never null and callers add to it rather than
        /// replace it.
        /// </summary>
        public List<string> Descartes { get; } = new List<string>();

        /// <summary>
        /// Descartes appears only as a count; its entries are not printed.
        /// </summary>
        public override string ToString()
        {
            return $"instituicao='{InstituicaoResponsavel}' grupo={Grupo} contas={Contas} planos={Planos} " +
                   $"candidatos={Candidatos} contasComCandidato={ContasComCandidato} vinculosPorExemplo={VinculosPorExemplo} " +
                   $"lotes={Lotes} lotesComFalha={LotesComFalha} lotesComFalhaNaAuditoria={LotesComFalhaNaAuditoria} " +
                   $"vinculosReprovadosNaAuditoria={VinculosReprovadosNaAuditoria} " +
                   $"vinculos={VinculosRetornados} descartes={Descartes.Count}";
        }
    }
}
