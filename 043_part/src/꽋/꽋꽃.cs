/*
 * Handles one table name specially by running two commands in fixed order, each bound to the
 * company code and executed with the token. Every other name goes to the base class's 꽀.
 * Cancellation is checked only on entry, so a started pair is not stopped here between steps.
 */
using System.Threading;
using 꽇;
using ConexoesDBODBC.Util;
using ConexoesDBODBC.Sybase;
using 꽒;

namespace 꽋
{
    public class 꽋꽃 : 꽇.ExclusaoTabelaRelacionada
    {
        public 꽋꽃(MultiConexaoSybase conexaoSybase) : base(conexaoSybase)
        {
        }

        public override void 꽀(HistoricoExclusaoEmpresa Object, NomeTabela TableParameters, CancellationToken CT)
        {
            if (CT.IsCancellationRequested)
                return;

            string tableName = TableParameters.Nome;

            switch (tableName)
            {
                // The case compares against a string computed at run time, which a plain constant
                // case label cannot do, so a when guard is used.
                case string _ when tableName == a.gv.꾔꽂():
                    this.ProcessTable(Object, CT);
                    break;
                default:
                    base.꽀(Object, TableParameters, CT);
                    break;
            }
        }

        /// <summary>
        /// 꾂꼴 (1000) is formatted into the template as {0}, so each {0} in the template becomes the
        /// text 1000.
        /// </summary>
        private void RunFirstStep(HistoricoExclusaoEmpresa Object, CancellationToken CT)
        {
            var manager = new ODBCManager()
            {
                TableName = a.gv.꾔꽂(),
                CommandModel = string.Format(a.gv.꽬꼴(), 꾂꼴)
            };
            manager.AddArgumentsValue(a.gv.꽷(), Object.CodigoEmpresa);

            ExtensoesExecucaoComando.ExecutarComRetentativa(꾂꽗, manager, CT, null);
        }

        private void RunSecondStep(HistoricoExclusaoEmpresa Object, CancellationToken CT)
        {
            var manager = new ODBCManager()
            {
                TableName = a.gv.꾔꽂(),
                CommandModel = string.Format(a.gv.꽬꽗(), 꾂꼴)
            };
            manager.AddArgumentsValue(a.gv.꽷(), Object.CodigoEmpresa);

            ExtensoesExecucaoComando.ExecutarComRetentativa(꾂꽗, manager, CT, null);
        }

        private void ProcessTable(HistoricoExclusaoEmpresa Object, CancellationToken CT)
        {
            // The second step starts only after the first call returns, because both calls are
            // synchronous.
            this.RunFirstStep(Object, CT);
            this.RunSecondStep(Object, CT);
        }
    }
}
