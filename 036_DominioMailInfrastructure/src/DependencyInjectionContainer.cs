using Ninject;
using Ninject.Parameters;
using Ninject.Modules;

using DomainServices = Dominio.Mail.ApplicationCore.DomainServices;
using DomainModel = Dominio.Mail.ApplicationCore.DomainModel;
using DomainModelServices = Dominio.Mail.ApplicationCore.DomainModel.Services;

namespace Dominio.Mail.Infrastructure
{
    /// <summary>
    /// Ninject Dependency Injection on Mail Domain Infrastructure.
    /// </summary>
    public static class DependencyInjectionContainer
    {
        /// <summary>
        /// Stays null until RegisterServices runs. Calling RegisterServices again replaces the
        /// kernel and drops any earlier bindings.
        /// </summary>
        private static IKernel DependencyInjection;

        /// <summary>
        /// Register Services on Ninject.
        /// </summary>
        public static void RegisterServices()
        {
            //setup the container,
            DependencyInjection = new StandardKernel();

            //map dependencies
            DependencyInjection.Bind<DomainModelServices.IMailService>().To<DomainServices.MailService>();
        }

        /// <summary>
        /// Get Services from Ninject.
        /// </summary>
        /// <typeparam name="T">Type Service.</typeparam>
        /// <returns>Concrete Service</returns>
        public static T GetService<T>()
        {
            // Throws a NullReferenceException if RegisterServices has not run yet. With Ninject's
            // default transient scope, each call builds a new instance, and an interface without a
            // binding raises an ActivationException.
            return DependencyInjection.Get<T>();
        }
    }
}
