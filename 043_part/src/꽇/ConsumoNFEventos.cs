/*
 * Runs the event-queue drain as one worker-thread step. It times the run, logs the start, the
 * duration and any error, and returns Success or Error depending on whether an exception escaped.
 */
using System.Diagnostics;

namespace 꽇
{
    public class ConsumoNFEventos : 꽷.IntegrationWorker
    {
        protected override atendimento.Enums.GeneralReturns NucleoProcessoThread()
        {
            Stopwatch stopwatch = Stopwatch.StartNew();
            LogGeral.DefinirTabela(atendimento.Enums.TransferTables.NFEventos);
            try
            {
                this.RegistrarLog(global::a.gv.꽲꽳());
                // No connection is bound to this scope; the factory gets the worker's connection
                // directly, and the scope is disposed after Executar returns.
                using (var scope = global::꼻.EventosServiceProvider.CriarEscopo())
                {
                    꽷.EventosPipelineFactory repository = new 꽷.EventosPipelineFactory(scope.ServiceProvider, Conexao);
                    System.Action<string> logAction = this.RegistrarLog;
                    global::꼻.EventosDrainManager manager = new global::꼻.EventosDrainManager(Conexao, repository, logAction);
                    manager.Executar(Argumento.Cancelamento().Token);
                }
                stopwatch.Stop();
                this.RegistrarLog(string.Concat(global::a.gv.꽲꽛(), stopwatch.Elapsed.TotalSeconds.ToString(global::a.gv.꽲꽑()), global::a.gv.꽰꽄()));
                // Called on both the success path and the error path before returning.
                this.ModoMonoUsuario();
                return atendimento.Enums.GeneralReturns.Success;
            }
            catch (System.Exception exc)
            {
                stopwatch.Stop();
                this.RegistrarLog(string.Concat(global::a.gv.꽲꽂(), stopwatch.Elapsed.TotalSeconds.ToString(global::a.gv.꽲꽑()), global::a.gv.꽲꾄(), exc.Message));
                this.ModoMonoUsuario();
                return atendimento.Enums.GeneralReturns.Error;
            }
        }
        /// <summary>
        /// This same method is passed as the manager's log delegate, so every component logs
        /// through the base class's GravarLog.
        /// </summary>
        private void RegistrarLog(string message)
        {
            ((꽫.ThreadAcaoBase)this).GravarLog(message);
        }
    }
}
