/*
 * Registers the invoice-event pipeline with the container: stateless helpers as singletons,
 * database access per scope, and use cases as transient. Each scope picks its data-access executor
 * from the connection accessor, and the repository, the pending-send reader and the version
 * provider all resolve that same executor. Most registrations use TryAdd, so a service the host
 * registered earlier is kept. The XML generators use plain Add, so every one is kept and the
 * builder receives all of them.
 */
using System;
using RENRATOR.InvoiceEvents.Application.Eventos;
using RENRATOR.InvoiceEvents.Application.Mapeadores;
using RENRATOR.InvoiceEvents.Application.Ports;
using RENRATOR.InvoiceEvents.Application.UseCases.AssembleEventXml;
using RENRATOR.InvoiceEvents.Application.UseCases.GetOrAssembleEventXml;
using RENRATOR.InvoiceEvents.Application.UseCases.SendEvent;
using RENRATOR.InvoiceEvents.Infrastructure.Certificates;
using RENRATOR.InvoiceEvents.Infrastructure.Persistence;
using RENRATOR.InvoiceEvents.Infrastructure.Soap;
using RENRATOR.InvoiceEvents.Infrastructure.Validation;
using RENRATOR.InvoiceEvents.Infrastructure.XmlGeneration;
using RENRATOR.InvoiceEvents.Infrastructure.XmlSigning;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.DependencyInjection.Extensions;

namespace RENRATOR.InvoiceEvents.Infrastructure.DependencyInjection
{
    public static class ServiceCollectionExtensions
    {
        public static IServiceCollection AddInvoiceEvents(this IServiceCollection services)
        {
            services.TryAddSingleton<IConnectionFactory, SybaseConnectionFactory>();
            services.TryAddSingleton<IXmlSigner, SystemXmlSigner>();
            services.TryAddSingleton<ICertificateProvider, PfxCertificateProvider>();
            services.TryAddSingleton<IEventEnvelopeBuilder, SoapEnvelopeBuilder>();
            services.TryAddSingleton<IEventResponseParser, RetEnvEventoParser>();

            // Scoped: ISybaseExecutor's backend depends on a scoped
            // accessor (IConnectionAccessor).
            services.TryAddScoped<IConnectionAccessor, ConnectionAccessor>();

            // A handle that is present and non-zero selects NativeOdbcExecutor on that raw handle.
            // A missing handle or IntPtr.Zero falls through to the executor built on the
            // connection object.
            services.TryAddScoped<ISybaseExecutor>(sp =>
            {
                var accessor = sp.GetRequiredService<IConnectionAccessor>();
                return accessor.Hdbc.HasValue && accessor.Hdbc.Value != IntPtr.Zero
                    ? (ISybaseExecutor)new NativeOdbcExecutor(accessor.Hdbc.Value)
                    : new MultiConexaoSybaseExecutor(accessor.Conexao);
            });

            // This resolves ISybaseExecutor from the same scope as the reader below, so the two
            // share one executor per scope.
            services.TryAddScoped<IEventRepository>(sp =>
            {
                var executor = sp.GetRequiredService<ISybaseExecutor>();
                return new SybaseEventRepository(executor);
            });

            services.TryAddScoped<IPendingEnvioReader>(sp =>
            {
                var executor = sp.GetRequiredService<ISybaseExecutor>();
                return new SybasePendingEnvioReader(executor);
            });

            services.TryAddTransient<SendEventUseCase>();

            // Unlike the other registrations, these are not guarded by TryAdd, so calling
            // AddInvoiceEvents twice registers each generator twice. GetServices returns them in
            // this order.
            services.AddSingleton<IEventXmlGenerator, Event211124XmlGenerator>();
            services.AddSingleton<IEventXmlGenerator, Event211150XmlGenerator>();
            services.AddSingleton<IEventXmlGenerator, Event112140XmlGenerator>();
            services.AddSingleton<IEventXmlGenerator, Event112130XmlGenerator>();
            services.AddSingleton<IEventXmlGenerator, Event112150XmlGenerator>();
            services.AddSingleton<IEventXmlGenerator, Event211130XmlGenerator>();
            services.AddSingleton<IEventXmlGenerator, Event112120XmlGenerator>();
            services.AddSingleton<IEventXmlGenerator, Event110001XmlGenerator>();
            services.AddSingleton<IEventXmlGenerator, Event112110XmlGenerator>();

            services.TryAddSingleton<DhEventoFormatter>();
            services.TryAddSingleton<UfMapper>();
            // The reader is created inside a delegate that captures the scope's provider, so the
            // version query runs only when that delegate is invoked.
            services.TryAddScoped<VerAplicProvider>(sp => new VerAplicProvider(() =>
                new SybaseVerAplicReader(sp.GetRequiredService<ISybaseExecutor>()).ReadVerAplic()));

            services.TryAddSingleton<EventXmlBuilder>(sp =>
                new EventXmlBuilder(sp.GetServices<IEventXmlGenerator>()));

            // Optional .xsd validation gate (default OFF).
            services.TryAddSingleton(sp => new XsdValidationOptions { Enabled = false, EventoXsdPath = string.Empty });
            // The validator takes whichever XsdValidationOptions is registered first, so a host
            // that registers its own options beforehand replaces the disabled default.
            services.TryAddSingleton(sp => new XsdEventoValidator(sp.GetRequiredService<XsdValidationOptions>()));

            // This is scoped because it depends on the scoped VerAplicProvider; as a singleton it
            // would hold the first scope's provider forever.
            services.TryAddScoped<IEventXmlAssembler>(provider =>
                new EventXmlAssembler(
                    provider.GetRequiredService<EventXmlBuilder>(),
                    provider.GetRequiredService<UfMapper>(),
                    provider.GetRequiredService<DhEventoFormatter>(),
                    provider.GetRequiredService<VerAplicProvider>()));
            services.TryAddTransient<AssembleEventXmlUseCase>();
            // "GERAR OU REUTILIZAR O XML".
            services.TryAddTransient<GetOrAssembleEventXmlUseCase>();
            // The same collection is returned so that registration calls can be chained.
            return services;
        }
    }
}
