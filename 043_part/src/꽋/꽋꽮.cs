/*
 * Dispatches table names to handlers that run company-scoped commands through
 * ExecutarComRetentativa, passing the token to each call. Six names share one generic handler
 * whose template also receives the table name. Three names get dedicated handlers, and of these
 * only the 꾔꼬 handler then calls the base 꽀. Any other name goes straight to the base 꽀. Commands
 * inside a handler run one after another, and each waits for the previous call to return.
 */
using System.Threading;
using 꽇;
using ConexoesDBODBC.Util;
using ConexoesDBODBC.Sybase;
using 꽒;

namespace 꽋
{
    public class 꽋꽮 : 꽇.ExclusaoTabelaRelacionada
    {
        public 꽋꽮(MultiConexaoSybase conexaoSybase) : base(conexaoSybase)
        {
        }

        /// <summary>
        /// Cancellation is checked only on entry. Once a handler starts, its commands run, and the
        /// token is passed on only to ExtensoesExecucaoComando.ExecutarComRetentativa and the base import.
        /// </summary>
        public override void 꽀(HistoricoExclusaoEmpresa Object, NomeTabela TableParameters, CancellationToken CT)
        {
            if (CT.IsCancellationRequested)
                return;

            string tableName = TableParameters.Nome;

            switch (tableName)
            {
                // The stacked case labels share one body, so any of these six names is sent to
                // ProcessTableByName.
                case string _ when tableName == a.gv.꾔꾎():
                case string _ when tableName == a.gv.꾔꾌():
                case string _ when tableName == a.gv.꾔꼞():
                case string _ when tableName == a.gv.꾔꾏():
                case string _ when tableName == a.gv.꽢꽀():
                case string _ when tableName == a.gv.꽢꽫():
                    ProcessTableByName(Object, TableParameters, CT);
                    break;
                case string _ when tableName == a.gv.꾔꽱():
                    ProcessTable01(Object, CT);
                    break;
                case string _ when tableName == a.gv.꾔꼬():
                    ProcessTable03(Object, CT);
                    break;
                case string _ when tableName == a.gv.꾔꽭():
                    ProcessTable02(Object, CT);
                    break;
                default:
                    base.꽀(Object, TableParameters, CT);
                    break;
            }
        }

        private void ProcessTable01(HistoricoExclusaoEmpresa Object, CancellationToken CT)
        {
            var manager = new ODBCManager()
            {
                TableName = a.gv.꾔꽱(),
                CommandModel = string.Format(a.gv.꽬꽿(), 꾂꼴)
            };
            // The first command binds the company code only under 꽬꾉.
            manager.AddArgumentsValue(a.gv.꽬꾉(), Object.CodigoEmpresa);

            ExtensoesExecucaoComando.ExecutarComRetentativa(꾂꽗, manager, CT, null);

            // A new manager is built for the second template. It binds the company code twice,
            // under 꽷 and under 꽬꾉.
            manager = new ODBCManager()
            {
                TableName = a.gv.꾔꽱(),
                CommandModel = string.Format(a.gv.꽬꽄(), 꾂꼴)
            };
            manager.AddArgumentsValue(a.gv.꽷(), Object.CodigoEmpresa);
            manager.AddArgumentsValue(a.gv.꽬꾉(), Object.CodigoEmpresa);

            ExtensoesExecucaoComando.ExecutarComRetentativa(꾂꽗, manager, CT, null);
        }

        private void ProcessTable02(HistoricoExclusaoEmpresa Object, CancellationToken CT)
        {
            var manager = new ODBCManager()
            {
                TableName = a.gv.꾔꽭(),
                CommandModel = string.Format(a.gv.꽬꼵(), 꾂꼴)
            };
            // This handler runs a single command, and no base call follows it.
            manager.AddArgumentsValue(a.gv.꽷(), Object.CodigoEmpresa);

            ExtensoesExecucaoComando.ExecutarComRetentativa(꾂꽗, manager, CT, null);
        }

        private void ProcessTable03(HistoricoExclusaoEmpresa Object, CancellationToken CT)
        {
            // The base 꽀 for 꾔꼬 runs only after both steps have returned. ProcessTable01 and
            // ProcessTable02 make no base call.
            this.RunFirstStepTable03(Object, CT);
            this.RunSecondStepTable03(Object, CT);

            base.꽀(Object, (NomeTabela)a.gv.꾔꼬(), CT);
        }

        private void RunFirstStepTable03(HistoricoExclusaoEmpresa Object, CancellationToken CT)
        {
            // Both steps bind the same 꽷 argument but use different templates, first 꽬꾐 and then
            // 꽬꽪.
            var manager = new ODBCManager()
            {
                TableName = a.gv.꾔꼬(),
                CommandModel = string.Format(a.gv.꽬꾐(), 꾂꼴)
            };
            manager.AddArgumentsValue(a.gv.꽷(), Object.CodigoEmpresa);

            ExtensoesExecucaoComando.ExecutarComRetentativa(꾂꽗, manager, CT, null);
        }

        private void RunSecondStepTable03(HistoricoExclusaoEmpresa Object, CancellationToken CT)
        {
            var manager = new ODBCManager()
            {
                TableName = a.gv.꾔꼬(),
                CommandModel = string.Format(a.gv.꽬꽪(), 꾂꼴)
            };
            manager.AddArgumentsValue(a.gv.꽷(), Object.CodigoEmpresa);

            ExtensoesExecucaoComando.ExecutarComRetentativa(꾂꽗, manager, CT, null);
        }

        /// <summary>
        /// Placeholder {0} receives 1000 from 꾂꼴 and {1} receives the table name. For a name T,
        /// every {0} becomes 1000 and every {1} becomes T, so one template serves all six tables.
        /// </summary>
        private void ProcessTableByName(HistoricoExclusaoEmpresa Object, NomeTabela TableParameters, CancellationToken CT)
        {
            var manager = new ODBCManager()
            {
                TableName = TableParameters.Nome,
                CommandModel = string.Format(a.gv.꽬꼰(), 꾂꼴, TableParameters.Nome)
            };
            // The company code is bound twice, under 꽷 and under 꾊꽹.
            manager.AddArgumentsValue(a.gv.꽷(), Object.CodigoEmpresa);
            manager.AddArgumentsValue(a.gv.꾊꽹(), Object.CodigoEmpresa);

            ExtensoesExecucaoComando.ExecutarComRetentativa(꾂꽗, manager, CT, null);
        }
    }
}
