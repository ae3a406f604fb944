/*
 * Derives the employment situation block sent with termination events and offers a small factory
 * for SituacaoDto. Calcular compares today's local date with the termination date. Before that
 * date, a worked notice gives the notice-period situation and anything else gives the termination
 * situation, both still in exercise. On or after that date, the activity becomes ended, and a
 * missing date yields null.
 */
using Agente_comunicacao.Recursos;
using System;

namespace Agente_comunicacao.Comunicacao.Auditoria.Envio.FolhaPonto
{
    internal static class SituacaoFolhaPonto
    {
        public const string StatusAtivo = "ACTIVE";

        public const string StatusDesligado = "TERMINATED";

        public const string StatusAvisoPrevio = "NOTICE_PERIOD";

        public const string StatusDesligamentoRegistrado = "TERMINATION_REGISTERED";

        public const string SituacaoTrabalhando = "WORKING";

        public const string SituacaoAfastado = "ON_LEAVE";

        private const string TipoAvisoTrabalhado = "TRABALHADO";

        public static SituacaoDto Calcular(DateTime? dataDesligamento, string tipoAviso)
        {
            if (!dataDesligamento.HasValue)
            {
                return null;
            }
            // Compares dates only, so a termination dated today already counts as reached. For
            // example, tomorrow's date stays in exercise while today's date gives the ended
            // activity.
            if (DateTime.Now.Date < dataDesligamento.Value.Date)
            {
                if (EhAvisoTrabalhado(tipoAviso))
                {
                    return Criar(Textos.SituacaoAtiva(), Textos.SituacaoAvisoPrevio(), Textos.AtividadeEmExercicio());
                }
                return Criar(Textos.SituacaoAtiva(), Textos.TipoEventoDesligamento(), Textos.AtividadeEmExercicio());
            }
            return Criar(Textos.SituacaoAtiva(), Textos.TipoEventoDesligamento(), Textos.AtividadeEncerrada());
        }

        public static SituacaoDto Criar(string vinculo, string situacao, string atividade)
        {
            return new SituacaoDto()
            {
                Vinculo = vinculo,
                Situacao = situacao,
                Atividade = atividade
            };
        }

        /// <summary>
        /// Trims and uppercases the input before comparing, while Textos.AvisoTrabalhado is
        /// compared exactly as returned.
        /// </summary>
        private static bool EhAvisoTrabalhado(string tipoAviso)
            => !string.IsNullOrWhiteSpace(tipoAviso) && tipoAviso.Trim().ToUpperInvariant() == Textos.AvisoTrabalhado();
    }
}
