using System.Threading;
using 꽇;
using ConexoesDBODBC.Util;
using ConexoesDBODBC.Sybase;
using 꽒;

namespace 꽋
{
    public class 꽋꽮 : 꽇꽺
    {
        public 꽋꽮(MultiConexaoSybase conexaoSybase) : base(conexaoSybase)
        {
        }

        /// <summary>
        /// Cancellation is checked only on entry. Once a handler starts, its commands run, and the
        /// token is passed on only to 꽒꽘.꽀 and the base import.
        /// </summary>
        public override void 꽀(꽒꼶 Object, 꽒꾒 TableParameters, CancellationToken CT)
        {
            if (CT.IsCancellationRequested)
                return;

            string tableName = TableParameters.꽀();

            switch (tableName)
            {
                // These six tables share one command template, with the table name formatted in as
                // the second argument. None of them gets the standard import here.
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

        /// <summary>
        /// Two commands run in this order, and no standard import follows. The second command binds
        /// the same value under two argument names.
        /// </summary>
        private void ProcessTable01(꽒꼶 Object, CancellationToken CT)
        {
            var manager = new ODBCManager()
            {
                TableName = a.gv.꾔꽱(),
                CommandModel = string.Format(a.gv.꽬꽿(), 꾂꼴)
            };
            manager.AddArgumentsValue(a.gv.꽬꾉(), Object.꽻꼫);

            꽒꽘.꽀(꾂꽗, manager, CT, null);

            manager = new ODBCManager()
            {
                TableName = a.gv.꾔꽱(),
                CommandModel = string.Format(a.gv.꽬꽄(), 꾂꼴)
            };
            manager.AddArgumentsValue(a.gv.꽷(), Object.꽻꼫);
            manager.AddArgumentsValue(a.gv.꽬꾉(), Object.꽻꼫);

            꽒꽘.꽀(꾂꽗, manager, CT, null);
        }

        private void ProcessTable02(꽒꼶 Object, CancellationToken CT)
        {
            var manager = new ODBCManager()
            {
                TableName = a.gv.꾔꽭(),
                CommandModel = string.Format(a.gv.꽬꼵(), 꾂꼴)
            };
            manager.AddArgumentsValue(a.gv.꽷(), Object.꽻꼫);

            꽒꽘.꽀(꾂꽗, manager, CT, null);
        }

        /// <summary>
        /// Both preparatory commands run, in this order, before the standard import of this table
        /// starts.
        /// </summary>
        private void ProcessTable03(꽒꼶 Object, CancellationToken CT)
        {
            this.RunFirstStepTable03(Object, CT);
            this.RunSecondStepTable03(Object, CT);

            base.꽀(Object, (꽒꾒)a.gv.꾔꼬(), CT);
        }

        private void RunFirstStepTable03(꽒꼶 Object, CancellationToken CT)
        {
            var manager = new ODBCManager()
            {
                TableName = a.gv.꾔꼬(),
                CommandModel = string.Format(a.gv.꽬꾐(), 꾂꼴)
            };
            manager.AddArgumentsValue(a.gv.꽷(), Object.꽻꼫);

            꽒꽘.꽀(꾂꽗, manager, CT, null);
        }

        private void RunSecondStepTable03(꽒꼶 Object, CancellationToken CT)
        {
            var manager = new ODBCManager()
            {
                TableName = a.gv.꾔꼬(),
                CommandModel = string.Format(a.gv.꽬꽪(), 꾂꼴)
            };
            manager.AddArgumentsValue(a.gv.꽷(), Object.꽻꼫);

            꽒꽘.꽀(꾂꽗, manager, CT, null);
        }

        /// <summary>
        /// TableName and the second format argument both come from TableParameters, so one template
        /// serves every table routed here.
        /// </summary>
        private void ProcessTableByName(꽒꼶 Object, 꽒꾒 TableParameters, CancellationToken CT)
        {
            var manager = new ODBCManager()
            {
                TableName = TableParameters.꽀(),
                CommandModel = string.Format(a.gv.꽬꼰(), 꾂꼴, TableParameters.꽀())
            };
            manager.AddArgumentsValue(a.gv.꽷(), Object.꽻꼫);
            manager.AddArgumentsValue(a.gv.꾊꽹(), Object.꽻꼫);

            꽒꽘.꽀(꾂꽗, manager, CT, null);
        }
    }
}
