/*
 * Runs the validity check as a scheduled action and adapts its own run interval to repeated
 * failures. Each run builds a DominioVigenciaServico over the action's connection, and the outcome
 * updates a DominioVigenciaPoliticaRetry. That policy is created once per action instance and
 * keeps its failure count in memory. The resulting interval is written back through
 * Configuracao.DefinirIntervalo after every run, success or failure. Recoveries and interval
 * changes are logged by comparing against values captured before the attempt.
 */
using System;
using atendimento;
using atendimento.Comum;
using atendimento.Enums;
using atendimento.Recursos;
using TorreTro.Vigencia;

namespace TorreTro.Acoes
{
    public class DominioVigenciaAcao : AcaoBase
    {
        private const System.Int32 FalhasParaIntermediario = 3;

        private const System.Int32 FalhasParaMaximo = 6;

        /// <summary>
        /// 300, in the same unit as the interval returned by Configuracao.ObterIntervalo; used from
        /// the third consecutive failure.
        /// </summary>
        private const System.Int32 IntervaloIntermediario = 5 * 60;

        /// <summary>
        /// 1440, used from the sixth consecutive failure on.
        /// </summary>
        private const System.Int32 IntervaloMaximo = 24 * 60;

        private DominioVigenciaPoliticaRetry _politica;

        protected override GeneralReturns ExecutarAcao()
        {
            DominioVigenciaPoliticaRetry politica = ObterPolitica();
            // Captured before the attempt so the logs below can report what changed, since the
            // policy is mutated on both paths.
            System.Int32 intervaloAnterior = politica.IntervaloAtual;
            System.Int32 falhasAnteriores = politica.Falhas;

            try
            {
                // Inside the try, so a failure here counts as a failed run just like a failure of
                // the service itself.
                Helper.MarcarTransferencia(TransferTables.ContratacaoDominioIA);

                DominioVigenciaServico servico = new DominioVigenciaServico(Conexao,
                    Helper);

                servico.Executar();
                // Reset before saving so that the normal interval is what gets persisted.
                politica.Reiniciar();

                SalvarIntervalo(politica);
                RegistrarRecuperacao(politica, intervaloAnterior, falhasAnteriores);

                return GeneralReturns.Success;
            }
            catch (System.Exception excecao)
            {
                ((IRegistroLog)this).Registrar(Textos.ErroAcaoInicio() + excecao.Message);

                // Example with the thresholds above: going from 2 to 3 failures switches to 300
                // and logs the change; going from 3 to 4 keeps 300 and logs nothing.
                politica.RegistrarFalha();
                SalvarIntervalo(politica);
                RegistrarMudancaIntervalo(politica, intervaloAnterior);

                return GeneralReturns.Error;
            }
        }

        private DominioVigenciaPoliticaRetry ObterPolitica()
        {
            if (_politica == null)
            {
                // The normal interval is read from configuration only on the first run of this
                // instance and reused afterwards.
                _politica = new DominioVigenciaPoliticaRetry(Configuracao.ObterIntervalo(),
                    FalhasParaIntermediario,
                    IntervaloIntermediario,
                    FalhasParaMaximo,
                    IntervaloMaximo);
            }

            return _politica;
        }

        private void SalvarIntervalo(DominioVigenciaPoliticaRetry politica)
        {
            Configuracao.DefinirIntervalo(politica.IntervaloAtual);
        }

        private void RegistrarRecuperacao(DominioVigenciaPoliticaRetry politica,
            System.Int32 intervaloAnterior,
            System.Int32 falhasAnteriores)
        {
            // Nothing to report when the previous run had not failed.
            if (falhasAnteriores == 0)
            {
                return;
            }

            ((IRegistroLog)this).Registrar(Textos.RecuperacaoInicio() + falhasAnteriores.ToString() +
                Textos.RecuperacaoMeio() + intervaloAnterior.ToString() +
                Textos.IntervaloSeparador() + politica.IntervaloAtual.ToString() +
                Textos.IntervaloFim());
        }

        private void RegistrarMudancaIntervalo(DominioVigenciaPoliticaRetry politica,
            System.Int32 intervaloAnterior)
        {
            if (politica.IntervaloAtual == intervaloAnterior)
            {
                return;
            }

            ((IRegistroLog)this).Registrar(Textos.ErroAcaoInicio() + politica.Falhas.ToString() +
                Textos.FalhaMeio() + intervaloAnterior.ToString() +
                Textos.IntervaloSeparador() + politica.IntervaloAtual.ToString() +
                Textos.IntervaloFim());
        }

        protected override System.Boolean PodeExecutar()
        {
            return true;
        }

        protected override System.Boolean RequerConexao()
        {
            return true;
        }
    }
}
