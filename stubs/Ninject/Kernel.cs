// Stand-in for Ninject's kernel (Ninject is not served here): only the members the project calls
// (Bind<T>().To/ToSelf/ToMethod/ToConstant, Get<T>, IServiceProvider), handed on to
// Microsoft.Extensions.DependencyInjection. Bindings are transient unless bound to a constant.
using System;
using Microsoft.Extensions.DependencyInjection;
using Ninject.Activation;

namespace Ninject
{
    public interface IKernel : IServiceProvider, IDisposable
    {
        BindingBuilder<T> Bind<T>();
        T Get<T>();
    }

    public class StandardKernel : IKernel
    {
        private readonly IServiceCollection services = new ServiceCollection();
        private ServiceProvider provider;

        public BindingBuilder<T> Bind<T>() => new BindingBuilder<T>(this);

        internal void Add(ServiceDescriptor descriptor)
        {
            lock (services)
            {
                services.Add(descriptor);
                // The provider is rebuilt on the next resolution, so later bindings are seen.
                provider = null;
            }
        }

        private IServiceProvider Provider
        {
            get { lock (services) return provider ?? (provider = services.BuildServiceProvider()); }
        }

        /// <summary>Throws InvalidOperationException where Ninject throws ActivationException.</summary>
        public T Get<T>() => Provider.GetRequiredService<T>();

        public object GetService(Type serviceType) => Provider.GetService(serviceType);

        public void Dispose() => provider?.Dispose();
    }

    public class BindingBuilder<T>
    {
        private readonly StandardKernel kernel;

        internal BindingBuilder(StandardKernel kernel) { this.kernel = kernel; }

        public void To<TImplementation>() where TImplementation : T
            => kernel.Add(ServiceDescriptor.Transient(typeof(T), typeof(TImplementation)));

        public void ToSelf() => kernel.Add(ServiceDescriptor.Transient(typeof(T), typeof(T)));

        public void ToMethod(Func<IContext, T> method)
            => kernel.Add(ServiceDescriptor.Transient(typeof(T), _ => method(new Context(kernel))));

        public void ToConstant(T value) => kernel.Add(ServiceDescriptor.Singleton(typeof(T), value));
    }
}

namespace Ninject.Activation
{
    public interface IContext
    {
        IKernel Kernel { get; }
    }

    internal class Context : IContext
    {
        public Context(IKernel kernel) { Kernel = kernel; }
        public IKernel Kernel { get; }
    }
}

// Namespaces that the project's files import without using a member of them (036, 043).
namespace Ninject.Modules { public interface INinjectModule { } }
namespace Ninject.Parameters { public interface IParameter { } }
