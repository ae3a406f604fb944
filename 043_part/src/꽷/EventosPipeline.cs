/*
 * Builds a ready-to-use pipeline for sending invoice events from a loaded certificate and exposes
 * it through IEventosPipeline. The factory resolves four services from the container and creates a
 * Sybase repository on the connection it was given. It loads the client certificate from the
 * context's temp PFX path and password, then builds an HTTP handler with that certificate and the
 * current static proxy settings. The resulting pipeline forwards each command to the use case and
 * disposes the SOAP client and handler it owns.
 */
using System;
using ConexoesDBODBC.Sybase;
using RENRATOR.InvoiceEvents.Application.Models;
using RENRATOR.InvoiceEvents.Application.Ports;
using RENRATOR.InvoiceEvents.Application.UseCases.SendEvent;
using RENRATOR.InvoiceEvents.Infrastructure.Persistence;
using RENRATOR.InvoiceEvents.Infrastructure.Soap;
using 꼻;
using Microsoft.Extensions.DependencyInjection;

namespace 꽷
{
    /// <summary>
    /// Composition root of the invoice events pipeline. It wires the graph
    /// below and hands a fully built pipeline to the dispatch service, so
    /// the service layer never sees those types:
    /// <code>
    ///   SendEventUseCase  -> (ICertificateProvider, IXmlSigner,
    ///                         IEventEnvelopeBuilder, IEventResponseParser,
    ///                         IEventRepository, ISoapClient)
    ///   SybaseEventRepository -> MultiConexaoSybase
    ///   SvrsSoapClient        -> SoapClientHandlerFactory (cert + proxy)
    /// </code>
    /// </summary>
    public sealed class EventosPipelineFactory : IEventosPipelineFactory
    {
        private readonly IServiceProvider _serviceProvider;
        private readonly MultiConexaoSybase _database;

        /// <summary>
        /// Both dependencies are required, so a null throws when the factory is constructed rather
        /// than on the first build.
        /// </summary>
        public EventosPipelineFactory(IServiceProvider serviceProvider, MultiConexaoSybase database)
        {
            _serviceProvider = serviceProvider ?? throw new ArgumentNullException(nameof(serviceProvider));
            _database = database ?? throw new ArgumentNullException(nameof(database));
        }

        /// <summary>
        /// Each call creates a new repository, handler and SOAP client, so every returned pipeline
        /// must be disposed by its caller. GetRequiredService throws if any of the four services is
        /// not registered.
        /// </summary>
        public IEventosPipeline 꽀(CertificadoEventosContexto context)
        {
            if (context == null)
                throw new ArgumentNullException(nameof(context));

            ICertificateProvider certificateProvider =
                _serviceProvider.GetRequiredService<ICertificateProvider>();
            IXmlSigner signer =
                _serviceProvider.GetRequiredService<IXmlSigner>();
            IEventEnvelopeBuilder envelopeBuilder =
                _serviceProvider.GetRequiredService<IEventEnvelopeBuilder>();
            IEventResponseParser responseParser =
                _serviceProvider.GetRequiredService<IEventResponseParser>();

            var repository = new SybaseEventRepository(_database);

            // The same provider instance that loads the certificate here is also passed to the use
            // case.
            var clientCertificate = certificateProvider.Load(
                context.CaminhoArquivo,
                context.Senha);

            // Proxy values are copied at build time, so later changes to the static proxy settings
            // do not reach a pipeline that is already built.
            var proxyConfig = new ProxyConfig
            {
                Enabled  = global::꽀.DadosProxyServico.UtilizaProxy,
                Address  = global::꽀.DadosProxyServico.EnderecoProxy,
                Port     = global::꽀.DadosProxyServico.Porta,
                User     = global::꽀.DadosProxyServico.Usuario,
                Password = global::꽀.DadosProxyServico.Senha
            };

            var handler = SoapClientHandlerFactory.Create(clientCertificate, proxyConfig);
            var soapClient = new SvrsSoapClient(handler);

            var useCase = new SendEventUseCase(
                certificateProvider,
                signer,
                soapClient,
                envelopeBuilder,
                responseParser,
                repository);

            // Ownership of the SOAP client and its handler passes to the pipeline here; the
            // factory keeps no reference to either.
            return new EventosPipeline(useCase, soapClient, handler);
        }
    }

    /// <summary>
    /// Thin concrete <see cref="IEventosPipeline"/>: pure forwarding to the
    /// use case. Owns the SOAP client and its <see cref="System.Net.Http.HttpClientHandler"/>
    /// and disposes both on Dispose.
    /// </summary>
    public sealed class EventosPipeline : IEventosPipeline, IDisposable
    {
        private readonly SendEventUseCase _useCase;
        private readonly SvrsSoapClient _soapClient;
        private readonly System.Net.Http.HttpClientHandler _handler;

        public EventosPipeline(
            SendEventUseCase useCase,
            SvrsSoapClient soapClient,
            System.Net.Http.HttpClientHandler handler)
        {
            _useCase = useCase ?? throw new ArgumentNullException(nameof(useCase));
            _soapClient = soapClient ?? throw new ArgumentNullException(nameof(soapClient));
            _handler = handler ?? throw new ArgumentNullException(nameof(handler));
        }

        public SendEventResult 꽀(SendEventCommand command)
        {
            return _useCase.Execute(command);
        }

        /// <summary>
        /// The client is disposed before the handler it wraps. The constructor's guards mean the
        /// null checks never skip either call.
        /// </summary>
        public void Dispose()
        {
            _soapClient?.Dispose();
            _handler?.Dispose();
        }
    }
}
