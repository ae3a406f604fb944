/*
 * Builds one dependency injection container for the invoice event services on first use and hands
 * out scopes from it, optionally binding a database connection to each scope.
 */
using ConexoesDBODBC.Sybase;
using RENRATOR.InvoiceEvents.Application.Ports;
using RENRATOR.InvoiceEvents.Infrastructure.DependencyInjection;
using Microsoft.Extensions.DependencyInjection;
using System;
using System.Threading;

namespace 꼻
{
    public static class EventosServiceProvider
    {
        /// <summary>
        /// ExecutionAndPublication lets only one thread run ConstruirProvedor. If it throws, Lazy
        /// caches the exception and rethrows it on every later access.
        /// </summary>
        private static readonly Lazy<IServiceProvider> provedor = new Lazy<IServiceProvider>(ConstruirProvedor, LazyThreadSafetyMode.ExecutionAndPublication);

        public static IServiceProvider ObterProvedor()
        {
            return provedor.Value;
        }

        public static IServiceScope CriarEscopo()
        {
            return ObterProvedor().GetRequiredService<IServiceScopeFactory>().CreateScope();
        }

        public static IServiceScope CriarEscopo(MultiConexaoSybase conexao)
        {
            if (conexao == null)
            {
                throw new ArgumentNullException(a.gv.꽷꽶());
            }

            IServiceScope scope = ObterProvedor().GetRequiredService<IServiceScopeFactory>().CreateScope();
            // Sets the connection on the IConnectionAccessor resolved from this scope. The caller
            // owns the returned scope and must dispose it.
            scope.ServiceProvider.GetRequiredService<IConnectionAccessor>().Conexao = conexao;
            return scope;
        }

        private static IServiceProvider ConstruirProvedor()
        {
            ServiceCollection services = new ServiceCollection();
            services.AddInvoiceEvents();
            return services.BuildServiceProvider();
        }
    }
}
