/*
 * Routes three table names to dedicated handlers and any other name to the base class's 꽀. Each
 * handler runs one company-scoped command directly on the connection and then calls the base 꽀
 * with the same table name, so the base work always comes after the extra command. The token is
 * checked only on entry and is not passed to the direct command.
 */
using System.Threading;
using 꽇;
using ConexoesDBODBC.Util;
using ConexoesDBODBC.Sybase;
using 꽒;

namespace 꽋
{
    public class 꽋꽣 : 꽇.ExclusaoTabelaRelacionada
    {
        public 꽋꽣(MultiConexaoSybase conexaoSybase) : base(conexaoSybase)
        {
        }

        public override void 꽀(HistoricoExclusaoEmpresa Object, NomeTabela TableParameters, CancellationToken CT)
        {
            if (CT.IsCancellationRequested)
                return;

            string tableName = TableParameters.Nome;

            switch (tableName)
            {
                case string _ when tableName == a.gv.꽢꾅():
                    this.ProcessTable01(Object, CT);
                    break;
                case string _ when tableName == a.gv.꽢꼲():
                    ProcessTable02(Object, CT);
                    break;
                case string _ when tableName == a.gv.꽢꽿():
                    this.ProcessTable03(Object, CT);
                    break;
                default:
                    base.꽀(Object, TableParameters, CT);
                    break;
            }
        }

        private void ProcessTable01(HistoricoExclusaoEmpresa Object, CancellationToken CT)
        {
            ODBCManager manager = new ODBCManager()
            {
                TableName = a.gv.꽢꾅(),
                CommandModel = a.gv.꽬꾃()
            };
            // The cast on the next statement throws InvalidCastException if 꾂꽗 is not a
            // ConexaoDBODBC, and that command runs without the token or the ExecutarComRetentativa
            // helper used in the other files.
            manager.AddArgumentsValue(a.gv.꽷(), Object.CodigoEmpresa);

            ((ConexoesDBODBC.ConexoesDBBase.ConexaoDBODBC)꾂꽗).ExecuteCommand(manager, false);

            // Reached only if the direct command returns without throwing. The table name string
            // becomes a NomeTabela through a conversion that NomeTabela defines.
            base.꽀(Object, (NomeTabela)a.gv.꽢꾅(), CT);
        }

        private void ProcessTable02(HistoricoExclusaoEmpresa Object, CancellationToken CT)
        {
            ODBCManager manager = new ODBCManager()
            {
                TableName = a.gv.꽢꼲(),
                CommandModel = a.gv.꽬꽩()
            };
            manager.AddArgumentsValue(a.gv.꽷(), Object.CodigoEmpresa);

            ((ConexoesDBODBC.ConexoesDBBase.ConexaoDBODBC)꾂꽗).ExecuteCommand(manager, false);

            base.꽀(Object, (NomeTabela)a.gv.꽢꼲(), CT);
        }

        private void ProcessTable03(HistoricoExclusaoEmpresa Object, CancellationToken CT)
        {
            ODBCManager manager = new ODBCManager()
            {
                TableName = a.gv.꽢꽿(),
                CommandModel = a.gv.꽬꼠()
            };
            // Unlike the other two handlers, this one binds the company code under the 꽬꽍 argument
            // name instead of 꽷.
            manager.AddArgumentsValue(a.gv.꽬꽍(), Object.CodigoEmpresa);

            ((ConexoesDBODBC.ConexoesDBBase.ConexaoDBODBC)꾂꽗).ExecuteCommand(manager, false);

            base.꽀(Object, (NomeTabela)a.gv.꽢꽿(), CT);
        }
    }
}
