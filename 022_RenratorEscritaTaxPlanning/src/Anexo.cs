using System.Linq;
using System.Collections.Generic;
using System.Runtime.InteropServices;

namespace Renrator.Escrita.Tax.Planning
{
    /// <summary>
    /// Representa um anexo do CBS, que pode ser do tipo interno, externo ou ambos, e contém múltiplas seções.
    /// </summary>
    [ClassInterface(ClassInterfaceType.AutoDual)]
    [ComVisible(true)]
    public class Anexo
    {
        /// <summary>
        /// Representa o tipo de anexo.
        /// </summary>
        public const string ANEXO_AMBOS = "A";
        public const string ANEXO_INTERNO = "I";
        public const string ANEXO_EXTERNO = "E";

        /// <summary>
        /// Obtém ou define o identificador do anexo.
        /// </summary>
        public long AnexoId { get; set; }

        /// <summary>
        /// Obtém ou define o tipo do anexo (interno, externo ou ambos).
        /// </summary>
        public string TipoAnexo { get; set; }

        /// <summary>
        /// Obtém ou define a coleção de seções pertencentes ao anexo.
        /// </summary>
        public List<Secao> Secoes { get; set; }

        /// <summary>
        /// Inicializa uma nova instância da classe <see cref="Anexo"/>.
        /// </summary>
        public Anexo()
        {
            AnexoId = 0;
            // Defaults to both internal and external; setTipoAnexo accepts any string without
            // checking.
            TipoAnexo = ANEXO_AMBOS;
            Secoes = new List<Secao>();
        }

        /// <summary>
        /// Define o identificador do anexo.
        /// </summary>
        /// <param name="anexoId">Identificador do anexo.</param>
        public void setAnexoId(long anexoId)
        {
            this.AnexoId = anexoId;
        }

        /// <summary>
        /// Define o tipo do anexo.
        /// </summary>
        /// <param name="tipoAnexo">Tipo do anexo.</param>
        public void setTipoAnexo(string tipoAnexo)
        {
            this.TipoAnexo = tipoAnexo;
        }

        /// <summary>
        /// Adiciona uma seção ao anexo.
        /// </summary>
        /// <param name="secao">Objeto da classe Secao.</param>
        public void AdicionarSecao(Secao secao)
        {
            // Nulls are skipped silently; duplicate ids are not rejected, and lookup returns the
            // first one.
            if (secao != null)
            {
                Secoes.Add(secao);
            }
        }

        /// <summary>
        /// Obtém a seção correspondente ao identificador informado.
        /// Caso o identificador não seja válido, retorna a seção padrão (0).
        /// </summary>
        /// <param name="secaoId">Identificador da seção.</param>
        /// <returns>Objeto da classe Secao correspondente.</returns>
        public Secao ObterSecaoPorId(long secaoId)
        {
            var secao = Secoes.FirstOrDefault(s => s.SecaoId == secaoId);
            // Falls back to section 0 when the id is not found; returns null if section 0 is
            // absent too.
            return secao ?? Secoes.FirstOrDefault(s => s.SecaoId == 0);
        }
    }
}
