/*
 * Pairs the accounting-entry route with its client and runs it once per cycle with the task's
 * general log. After each run it rewrites the interval stored in Argumento through
 * IdGrupoExecucao. The first value it sees is cached as the base. Successful runs with no items
 * and no pending signal raise a backoff level, and any item or pending signal resets the level to
 * zero. CalcularIntervalo and PassosAteMaximo hold the arithmetic so that base plus level times 10
 * is capped at 60.
 */
using 꽇;
using atendimento.Enums;
using System;

namespace 꽋
{
    /// <summary>
    /// Execução da rota de lançamentos contábeis do Onvio.
    /// Aumenta o intervalo entre ciclos (backoff) quando o remoto não tem novos documentos,
    /// limitado ao intervalo máximo.
    /// </summary>
    public class TarefaLancamentosContabeis : global::꽇.ThreadAcaoOnvioServico
    {
        private const int PASSO_BACKOFF = 10;
        private const int INTERVALO_MAXIMO = 60;

        /// <summary>
        /// Captured once on the first adjustment and never refreshed; later external changes to
        /// IdGrupoExecucao do not move it.
        /// </summary>
        private int? intervaloBase;
        /// <summary>
        /// Counts consecutive empty successful runs, capped at PassosAteMaximo.
        /// </summary>
        private int nivelBackoff;

        public TarefaLancamentosContabeis()
        {
            // Route and client are set once per task instance and reused on every cycle.
            this.DefinirProcessarAcao((global::꽀.ProcessarAcaoServico)new RotaLancamentosContabeis());
            this.DefinirClienteServico((global::꽷.RequisicaoOnvioServico)new ClienteOnvioLancamentosContabeis());
        }

        protected override GeneralReturns ExecutarAcoesRecebimento()
        {
            GeneralReturns retorno;

            // The cast relies on the route set in the constructor.
            RotaLancamentosContabeis rota = (RotaLancamentosContabeis)this.ProcessarAcao();
            this.ClienteServico().꽀(this.LogGeral);
            this.ProcessarAcao().Log = this.LogGeral;
            retorno = rota.ProcessarLinhaAcao(DestinationType.AtendimentoOnvio);
            // Adjustment runs after every execution, whatever the result.
            this.AjustarIntervalo(retorno, rota);
            return retorno;
        }

        /// <summary>Intervalo base do grupo; o backoff só aumenta quando o remoto não tem novos documentos.</summary>
        private void AjustarIntervalo(GeneralReturns resultado, RotaLancamentosContabeis rota)
        {
            // While ControleFalha is true, the interval is left as it is.
            if (this.Argumento.ControleFalha())
            {
                return;
            }

            if (!intervaloBase.HasValue)
            {
                intervaloBase = this.Argumento.IdGrupoExecucao();
            }
            // A non-positive base turns backoff off entirely.
            if (intervaloBase.Value <= 0)
            {
                return;
            }

            // Any activity returns the interval to the base at once.
            if (rota.totalItens > 0 || rota.haPendentes)
            {
                nivelBackoff = 0;
            }
            else if (resultado == GeneralReturns.Success)
            {
                // Failed or retried runs keep the current level. For example, with base 30:
                // PassosAteMaximo = (30+9)/10 = 3, so levels 1, 2 and 3 give 40, 50 and 60.
                nivelBackoff = Math.Min(nivelBackoff + 1, PassosAteMaximo(intervaloBase.Value, PASSO_BACKOFF, INTERVALO_MAXIMO));
            }

            int intervalo = CalcularIntervalo(intervaloBase.Value, nivelBackoff, PASSO_BACKOFF, INTERVALO_MAXIMO);
            // A log entry is written only when the interval changes from the stored value or is
            // above the base.
            if (intervalo != this.Argumento.IdGrupoExecucao() || intervalo > intervaloBase.Value)
            {
                if (nivelBackoff == 0)
                {
                    ((global::꽫.ThreadAcaoBase)this).GravarLog(a.gv.꽬꽣() + intervalo + a.gv.꽬꽃());
                }
                else
                {
                    ((global::꽫.ThreadAcaoBase)this).GravarLog(a.gv.꽬꽦() + nivelBackoff + a.gv.꽬꽎() + intervalo + a.gv.꽬꽼() + intervaloBase.Value + a.gv.꽬꽵() + INTERVALO_MAXIMO + a.gv.꽰꼤());
                }
            }

            this.Argumento.DefinirIdGrupoExecucao(intervalo);
        }

        /// <summary>Intervalo com backoff, limitado ao máximo (ou ao intervalo base, se este for maior).</summary>
        public static int CalcularIntervalo(int intervaloBase, int nivel, int passo, int maximo)
        {
            // Level zero or below returns the base unchanged.
            if (nivel <= 0)
            {
                return intervaloBase;
            }

            // When the base exceeds the maximum, the cap becomes the base. For example, base 90
            // always yields 90.
            return Math.Min(
                intervaloBase + (nivel * passo),
                Math.Max(maximo, intervaloBase));
        }

        public static int PassosAteMaximo(int intervaloBase, int passo, int maximo)
        {
            // No levels are possible when the base already reaches the maximum or the step is not
            // positive.
            if (maximo <= intervaloBase || passo <= 0)
            {
                return 0;
            }

            // Ceiling division. For base 25: (35+9)/10 = 4, giving 35, 45, 55, then 65, which
            // CalcularIntervalo caps to 60.
            return ((maximo - intervaloBase) + (passo - 1)) / passo;
        }
    }
}
