/*
 * Collects counters and failure records for one run, serialized to JSON with snake_case keys
 * through Newtonsoft.Json. Falhas is not stored but counted from the failure list, which grows
 * through AdicionarFalha or direct Add calls on ItensComFalha.
 */
namespace Orquestrador
{
    using Newtonsoft.Json;
    using System;
    using System.Collections.Generic;

    public class ResumoExecucao
    {
        #region Public Properties
        [JsonProperty("total_rotinas")]
        public int TotalRotinas { get; set; }

        [JsonProperty("conexao")]
        public string Conexao { get; set; }

        [JsonProperty("criados")]
        public int Criados { get; set; }

        [JsonProperty("reservados")]
        public int Reservados { get; set; }

        [JsonProperty("confirmados_por_get")]
        public int ConfirmadosPorGet { get; set; }

        [JsonProperty("reconciliados")]
        public int Reconciliados { get; set; }

        [JsonProperty("verificados")]
        public int Verificados { get; set; }

        [JsonProperty("atualizados")]
        public int Atualizados { get; set; }

        [JsonProperty("excluidos")]
        public int Excluidos { get; set; }

        [JsonProperty("encontrados_no_contabil")]
        public int EncontradosNoContabil { get; set; }

        [JsonProperty("orfaos_identificados")]
        public int OrfaosIdentificados { get; set; }

        [JsonProperty("orfaos_pendentes")]
        public int OrfaosPendentes { get; set; }

        [JsonProperty("reservas_orfas")]
        public int ReservasOrfas { get; set; }

        /// <summary>
        /// Computed on each read, so it always equals the number of recorded items; having no
        /// setter keeps the two from drifting apart.
        /// </summary>
        [JsonProperty("falhas")]
        public int Falhas => this.ItensComFalha.Count;

        [JsonProperty("dry_run")]
        public bool DryRun { get; set; }

        /// <summary>
        /// Returns the same list instance each time; callers can add to or clear it, and Falhas
        /// follows.
        /// </summary>
        [JsonProperty("itens_com_falha")]
        public List<ItemComFalha> ItensComFalha => this.itensComFalha;
        #endregion

        #region Methods
        /// <summary>
        /// Appends one item per call with no duplicate check, so the same key reported twice counts
        /// as two failures; operacao defaults to null.
        /// </summary>
        public void AdicionarFalha(string chaveNatural, Nullable<Guid> id, string motivo, string operacao = null)
        {
            this.ItensComFalha.Add(new ItemComFalha
            {
                ChaveNatural = chaveNatural,
                Id = id,
                Motivo = motivo,
                Operacao = operacao,
            });
        }
        #endregion

        public class ItemComFalha
        {
            #region Public Properties
            [JsonProperty("operacao")]
            public string Operacao { get; set; }

            [JsonProperty("chave_natural")]
            public string ChaveNatural { get; set; }

            [JsonProperty("id")]
            public Nullable<Guid> Id { get; set; }

            [JsonProperty("motivo")]
            public string Motivo { get; set; }
            #endregion
        }

        #region Fields

        /// <summary>
        /// Created with the object and readonly, so the list reference is never null or replaced.
        /// </summary>
        private readonly List<ItemComFalha> itensComFalha = new List<ItemComFalha>();
        #endregion
    }
}
