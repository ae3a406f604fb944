using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace EFIntegration.PGSQL.Chatbot
{
    /// <summary>
    /// Classe que cria uma tabela não versionada
    /// </summary>
    [Table("gechatbot_controle_requisicoes", Schema = "public")]
    public class ControleRequisicao
    {
        #region PROPRIEDADES

        //24/11/2021
        /// <summary>
        /// Sequencial da requisição.
        /// </summary>
        [Key]
        [Column("i_sequencial")]
        public int Sequencial { get; set; }

        //24/11/2021
        /// <summary>
        /// Data e hora da atualização da requisição.
        /// </summary>
        [Column("data_atualizacao")]
        public DateTime DataAtualizacao { get; set; }

        #endregion
    }
}
