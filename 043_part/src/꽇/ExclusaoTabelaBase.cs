/*
 * Abstract base for per-table processors that keeps the Sybase multi-connection its subclasses run
 * their commands on.
 */
using System.Threading;
using System;
using 꽒;

namespace 꽇
{
    public abstract class ExclusaoTabelaBase : IProcessadorTabelaExclusao
    {
        /// <summary>
        /// Subclasses format this value into their command templates as placeholder {0}.
        /// </summary>
        protected const int 꾂꼴 = 1000;
        protected readonly ConexoesDBODBC.Sybase.MultiConexaoSybase 꾂꽗;

        public ExclusaoTabelaBase(ConexoesDBODBC.Sybase.MultiConexaoSybase conexaoSybase) => 꾂꽗 = conexaoSybase;

        public abstract void 꽀(
            HistoricoExclusaoEmpresa Object,
            NomeTabela TableParameters,
            CancellationToken CT
        );
    }
}
