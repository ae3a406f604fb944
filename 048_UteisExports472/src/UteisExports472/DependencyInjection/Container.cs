/*
 * Builds a Ninject kernel for each instance and binds three things in it: EmpresasService,
 * EmpresasRepository, and a connection for the server name passed to the constructor. Callers
 * resolve the service through GetService, and Ninject builds the repository and the connection it
 * depends on.
 */
using ConexoesDBODBC.Connection;
using ConexoesDBODBC.Sybase;
using Ninject;
using UteisExports472.Extensions;
using UteisExports472.Repositories;
using UteisExports472.Services;

namespace UteisExports472.DependencyInjection
{
    public class Container
    {
        private readonly IKernel Kernel;
        private readonly string Server;

        public Container(string server)
        {
            Kernel = new StandardKernel();
            Server = server;
            ConfigureServices();
        }

        private void ConfigureServices()
        {
            RegisterConnections();
            RegisterRepositories();
            RegisterServices();
        }

        public T GetService<T>() => Kernel.Get<T>();

        private void RegisterServices()
        {
            Kernel.Bind<EmpresasService>().ToSelf();
        }

        private void RegisterRepositories()
        {
            Kernel.Bind<EmpresasRepository>().ToSelf();
        }

        private void RegisterConnections()
        {
            // The factory runs on every resolution, so each resolved object graph gets its own
            // connection object, with fixed catalog and user names and the connection-type check
            // switched off.
            Kernel.Bind<MultiConexaoSybase>().ToMethod(_ =>
            {
                var catalogo = "CONEXAO_UTILS";
                var usuario = "USUARIO_UTILS";
                var senha = "<ENCRYPTED_PASSWORD>".ToSecureString();

                var conexao = new ConnectionString(Server, usuario, senha, catalogo);
                return new MultiConexaoSybase(conexao) { IsVerificarTipoConexao = false };
            });
        }
    }
}
