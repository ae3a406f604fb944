using ConexoesDBODBC.Sybase;
using Dominio.Observability.ApplicationCore.DomainModel.Services;
using Dominio.Observability.ApplicationCore.DomainServices.DependencyInjection;
using Serilog;

namespace Services
{
    /// <summary>
    /// Base of the socket notification handlers: the service's telemetry base 꼨.TelemetryBase (the shared
    /// observability container, its logger and its traces service, over the handler's connection)
    /// under the names these handlers use. The customer's registration number is the office's
    /// serial (꽀.DadosSessaoServico, the session with the office service).
    /// </summary>
    public abstract class Handler : 꼨.TelemetryBase
    {
        protected Handler(MultiConexaoSybase cx = null)
            : base(cx)
        {
        }

        protected Container GetContainer()
        {
            return this.꽀();
        }

        protected ILogger GetLogger()
        {
            return this.꽫();
        }

        protected ITracesService GetSpanService()
        {
            return this.꼻();
        }

        protected string _customerRegistrationNumber
        {
            get { return global::꽀.DadosSessaoServico.NumeroSerie; }
        }
    }
}
