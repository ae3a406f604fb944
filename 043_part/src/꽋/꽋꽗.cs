/*
 * Runs the per-table step of ExclusaoTabelaRelacionada for one HistoricoExclusaoEmpresa, choosing
 * a handler by comparing the table name with values from a.gv accessors, one case at a time. Most
 * handlers build an ODBCManager whose template is formatted with 꾂꼴 and whose arguments are all
 * bound to Object.CodigoEmpresa, then pass it with the token to
 * ExtensoesExecucaoComando.ExecutarComRetentativa on 꾂꽗. Handlers 06, 07, 08 and 20 instead put
 * the base import between two argument-free commands sent straight to 꾂꽗 cast to ConexaoDBODBC.
 * Two tables are imported inside another table's handler (꽢꾐 in 21, 꾔꽺 in 20), so their standard
 * import does not happen when their own name arrives. Names matching no case go to the base import
 * unchanged.
 */
using System.Threading;
using 꽇;
using ConexoesDBODBC.Util;
using ConexoesDBODBC.Sybase;
using 꽒;

namespace 꽋
{
    /// <summary>
    /// Holds no state of its own: every handler reads 꾂꼴 and 꾂꽗 from the base class and takes the
    /// bound value from the Object argument, so handlers can be called in any order without sharing
    /// data.
    /// </summary>
    public class 꽋꽗 : 꽇.ExclusaoTabelaRelacionada
    {
        /// <summary>
        /// Hands the connection to the base constructor unchanged and sets up nothing else, so 꾂꽗
        /// and 꾂꼴 come entirely from the base class.
        /// </summary>
        public 꽋꽗(MultiConexaoSybase conexaoSybase) : base(conexaoSybase)
        {
        }

        /// <summary>
        /// Cancellation is checked once, on entry. Most named tables only run a command and never
        /// reach the standard import. Only the paths for 06, 07, 08, 20 and 21 call the base
        /// import.
        /// </summary>
        public override void 꽀(HistoricoExclusaoEmpresa Object, NomeTabela TableParameters, CancellationToken CT)
        {
            // The early return throws nothing, so to the caller a cancelled call looks the same as
            // a table that needed no work.
            if (CT.IsCancellationRequested)
                return;

            // A null TableParameters throws here. String == is ordinal and case-sensitive, so a
            // name differing only in letter case matches no case and falls to the default branch.
            string tableName = TableParameters.Nome;

            // Cases are tested top to bottom, so if two accessors return the same name, the
            // earlier case handles it.
            switch (tableName)
            {
                // Each guard calls its accessor when it is reached, so a name matching a late
                // case, such as 꽢꽇 in the 22nd position, first evaluates all 21 earlier accessors.
                case string _ when tableName == a.gv.꽢꽰():
                    this.ProcessTable01(Object, CT);
                    break;
                case string _ when tableName == a.gv.꼫꽑():
                    this.ProcessTable02(Object, CT);
                    break;
                case string _ when tableName == a.gv.꽢꼵():
                    this.ProcessTable03(Object, CT);
                    break;
                case string _ when tableName == a.gv.꽢꽄():
                    this.ProcessTable04(Object, CT);
                    break;
                case string _ when tableName == a.gv.꾔꾓():
                    this.ProcessTable05(Object, CT);
                    break;
                case string _ when tableName == a.gv.꽢꽪():
                    this.ProcessTable06(Object, CT);
                    break;
                case string _ when tableName == a.gv.꽢꼻():
                    this.ProcessTable07(Object, CT);
                    break;
                case string _ when tableName == a.gv.꽢꼠():
                    this.ProcessTable08(Object, CT);
                    break;
                case string _ when tableName == a.gv.꾂꼣():
                    this.ProcessTable09(Object, CT);
                    break;
                case string _ when tableName == a.gv.꽢꽼():
                    ProcessTable10(Object, CT);
                    break;
                case string _ when tableName == a.gv.꽢꽎():
                    ProcessTable11(Object, CT);
                    break;
                case string _ when tableName == a.gv.꽢꽦():
                    ProcessTable12(Object, CT);
                    break;
                case string _ when tableName == a.gv.꽢꽮():
                    ProcessTable13(Object, CT);
                    break;
                case string _ when tableName == a.gv.꾔꼢():
                    ProcessTable14(Object, CT);
                    break;
                case string _ when tableName == a.gv.꽢꽣():
                    ProcessTable15(Object, CT);
                    break;
                case string _ when tableName == a.gv.꽢꽃():
                    ProcessTable16(Object, CT);
                    break;
                case string _ when tableName == a.gv.꽢꼴():
                    ProcessTable17(Object, CT);
                    break;
                case string _ when tableName == a.gv.꽢꾉():
                    ProcessTable18(Object, CT);
                    break;
                // This case only runs a command. The standard import of this table happens in
                // ProcessTable21, when the 꾔꾖 table is processed.
                case string _ when tableName == a.gv.꽢꾐():
                    ProcessTable19(Object, CT);
                    break;
                case string _ when tableName == a.gv.꼲꽗():
                    ProcessTable20(Object, CT);
                    break;
                case string _ when tableName == a.gv.꾔꾖():
                    ProcessTable21(Object, CT);
                    break;
                case string _ when tableName == a.gv.꽢꽇():
                    ProcessTable22(Object, CT);
                    break;
                // Nothing runs for these tables. The 꾔꽺 table is imported inside ProcessTable20,
                // so removing it from this list would import it a second time through the default
                // branch.
                case string _ when tableName == a.gv.꾔꾄():
                case string _ when tableName == a.gv.꽢꽗():
                case string _ when tableName == a.gv.꽢꼰():
                case string _ when tableName == a.gv.꽢꾃():
                case string _ when tableName == a.gv.꽢꽩():
                case string _ when tableName == a.gv.꽢꽍():
                case string _ when tableName == a.gv.꽢꼨():
                case string _ when tableName == a.gv.꾔꼤():
                case string _ when tableName == a.gv.꾔꽙():
                case string _ when tableName == a.gv.꾔꾀():
                case string _ when tableName == a.gv.꾔꽺():
                    break;
                // A null Nome fails every string _ type pattern, so it reaches this branch along
                // with every unlisted name.
                default:
                    base.꽀(Object, TableParameters, CT);
                    break;
            }
        }

        /// <summary>
        /// Binds the same value under two argument names. The template is formatted with 꾂꼴 as its
        /// only argument.
        /// </summary>
        private void ProcessTable01(HistoricoExclusaoEmpresa Object, CancellationToken CT)
        {
            // 꾂꼴 fills placeholder {0} of the template. A placeholder numbered above {0} would
            // make string.Format throw here, before anything is bound or run.
            var manager = new ODBCManager()
            {
                TableName = a.gv.꽢꽰(),
                CommandModel = string.Format(a.gv.꾕꽑(), 꾂꼴)
            };
            manager.AddArgumentsValue(a.gv.꽷(), Object.CodigoEmpresa);
            manager.AddArgumentsValue(a.gv.꾕꽂(), Object.CodigoEmpresa);

            // Unlike the direct ExecuteCommand calls in 06, 07, 08, 20 and PrepareTable09, this
            // path receives the cancellation token. The last argument is always passed as null in
            // this class.
            ExtensoesExecucaoComando.ExecutarComRetentativa(꾂꽗, manager, CT, null);
        }

        /// <summary>
        /// Same pattern as ProcessTable01, with the 꾕꾄 template and 꾕꼬 as the second argument name.
        /// </summary>
        private void ProcessTable02(HistoricoExclusaoEmpresa Object, CancellationToken CT)
        {
            var manager = new ODBCManager()
            {
                TableName = a.gv.꼫꽑(),
                CommandModel = string.Format(a.gv.꾕꾄(), 꾂꼴)
            };
            manager.AddArgumentsValue(a.gv.꽷(), Object.CodigoEmpresa);
            manager.AddArgumentsValue(a.gv.꾕꼬(), Object.CodigoEmpresa);

            ExtensoesExecucaoComando.ExecutarComRetentativa(꾂꽗, manager, CT, null);
        }

        /// <summary>
        /// Tables 03, 04 and 05 bind the same two argument names, but each uses its own template.
        /// </summary>
        private void ProcessTable03(HistoricoExclusaoEmpresa Object, CancellationToken CT)
        {
            // The first argument name here is 꾈꽘 rather than the 꽷 used by 01 and 02.
            var manager = new ODBCManager()
            {
                TableName = a.gv.꽢꼵(),
                CommandModel = string.Format(a.gv.꾕꽭(), 꾂꼴)
            };
            manager.AddArgumentsValue(a.gv.꾈꽘(), Object.CodigoEmpresa);
            manager.AddArgumentsValue(a.gv.꾕꽱(), Object.CodigoEmpresa);

            ExtensoesExecucaoComando.ExecutarComRetentativa(꾂꽗, manager, CT, null);
        }

        private void ProcessTable04(HistoricoExclusaoEmpresa Object, CancellationToken CT)
        {
            var manager = new ODBCManager()
            {
                TableName = a.gv.꽢꽄(),
                CommandModel = string.Format(a.gv.꾕꾖(), 꾂꼴)
            };
            manager.AddArgumentsValue(a.gv.꾈꽘(), Object.CodigoEmpresa);
            manager.AddArgumentsValue(a.gv.꾕꽱(), Object.CodigoEmpresa);

            ExtensoesExecucaoComando.ExecutarComRetentativa(꾂꽗, manager, CT, null);
        }

        private void ProcessTable05(HistoricoExclusaoEmpresa Object, CancellationToken CT)
        {
            var manager = new ODBCManager()
            {
                TableName = a.gv.꾔꾓(),
                CommandModel = string.Format(a.gv.꾕꾎(), 꾂꼴)
            };
            manager.AddArgumentsValue(a.gv.꾈꽘(), Object.CodigoEmpresa);
            manager.AddArgumentsValue(a.gv.꾕꽱(), Object.CodigoEmpresa);

            ExtensoesExecucaoComando.ExecutarComRetentativa(꾂꽗, manager, CT, null);
        }

        /// <summary>
        /// The 꾕꾌 command runs before the standard import and 꾕꼤 runs after it, neither with
        /// arguments. Only TableName differs from ProcessTable07, 08 and 20.
        /// </summary>
        private void ProcessTable06(HistoricoExclusaoEmpresa Object, CancellationToken CT)
        {
            ((ConexoesDBODBC.ConexoesDBBase.ConexaoDBODBC)꾂꽗).ExecuteCommand(new ODBCManager()
            {
                TableName = a.gv.꽢꽪(),
                CommandModel = a.gv.꾕꾌()
            }, false);

            // The closing command runs only when this import returns without throwing.
            base.꽀(Object, (NomeTabela)a.gv.꽢꽪(), CT);

            ((ConexoesDBODBC.ConexoesDBBase.ConexaoDBODBC)꾂꽗).ExecuteCommand(new ODBCManager()
            {
                TableName = a.gv.꽢꽪(),
                CommandModel = a.gv.꾕꼤()
            }, false);
        }

        /// <summary>
        /// Same sequence as ProcessTable06, using 꽢꼻 as the table name for both commands and the
        /// import.
        /// </summary>
        private void ProcessTable07(HistoricoExclusaoEmpresa Object, CancellationToken CT)
        {
            ((ConexoesDBODBC.ConexoesDBBase.ConexaoDBODBC)꾂꽗).ExecuteCommand(new ODBCManager()
            {
                TableName = a.gv.꽢꼻(),
                CommandModel = a.gv.꾕꾌()
            }, false);

            // The import gets a NomeTabela converted from the accessor string rather than the
            // incoming TableParameters, so anything else TableParameters carried is not passed on.
            base.꽀(Object, (NomeTabela)a.gv.꽢꼻(), CT);

            ((ConexoesDBODBC.ConexoesDBBase.ConexaoDBODBC)꾂꽗).ExecuteCommand(new ODBCManager()
            {
                TableName = a.gv.꽢꼻(),
                CommandModel = a.gv.꾕꼤()
            }, false);
        }

        /// <summary>
        /// Same sequence as ProcessTable06, using 꽢꼠 as the table name.
        /// </summary>
        private void ProcessTable08(HistoricoExclusaoEmpresa Object, CancellationToken CT)
        {
            ((ConexoesDBODBC.ConexoesDBBase.ConexaoDBODBC)꾂꽗).ExecuteCommand(new ODBCManager()
            {
                TableName = a.gv.꽢꼠(),
                CommandModel = a.gv.꾕꾌()
            }, false);

            // If this import throws, the 꾕꼤 command below is skipped, just as in 06 and 07.
            base.꽀(Object, (NomeTabela)a.gv.꽢꼠(), CT);

            ((ConexoesDBODBC.ConexoesDBBase.ConexaoDBODBC)꾂꽗).ExecuteCommand(new ODBCManager()
            {
                TableName = a.gv.꽢꼠(),
                CommandModel = a.gv.꾕꼤()
            }, false);
        }

        /// <summary>
        /// The preparatory command runs before the main one. This table never gets the standard
        /// import.
        /// </summary>
        private void ProcessTable09(HistoricoExclusaoEmpresa Object, CancellationToken CT)
        {
            // No cancellation check sits between the two steps. If the preparatory command throws,
            // the main command never runs.
            PrepareTable09(Object, CT);

            var manager = new ODBCManager()
            {
                TableName = a.gv.꾂꼣(),
                CommandModel = string.Format(a.gv.꾕꽙(), 꾂꼴)
            };
            // Binds the same 꾈꽘 name that PrepareTable09 uses, but for a different template, this
            // time formatted with 꾂꼴.
            manager.AddArgumentsValue(a.gv.꾈꽘(), Object.CodigoEmpresa);

            ExtensoesExecucaoComando.ExecutarComRetentativa(꾂꽗, manager, CT, null);
        }

        /// <summary>
        /// Runs through ExecuteCommand directly, which takes no cancellation token, and uses its
        /// template unformatted.
        /// </summary>
        private void PrepareTable09(HistoricoExclusaoEmpresa Object, CancellationToken CT)
        {
            var manager = new ODBCManager()
            {
                TableName = a.gv.꾂꼣(),
                CommandModel = a.gv.꾕꾀()
            };
            // The template comes straight from a.gv.꾕꾀(), so any braces in it are left as they
            // are, unlike the formatted templates elsewhere.
            manager.AddArgumentsValue(a.gv.꾈꽘(), Object.CodigoEmpresa);

            ((ConexoesDBODBC.ConexoesDBBase.ConexaoDBODBC)꾂꽗).ExecuteCommand(manager, false);
        }

        /// <summary>
        /// Tables 10, 11 and 12 share the 꾕꼞 argument name, each with a different template.
        /// </summary>
        private void ProcessTable10(HistoricoExclusaoEmpresa Object, CancellationToken CT)
        {
            // Binds a single argument, 꾕꼞, to CodigoEmpresa, with 꾕꽺 as the template.
            var manager = new ODBCManager()
            {
                TableName = a.gv.꽢꽼(),
                CommandModel = string.Format(a.gv.꾕꽺(), 꾂꼴)
            };
            manager.AddArgumentsValue(a.gv.꾕꼞(), Object.CodigoEmpresa);

            ExtensoesExecucaoComando.ExecutarComRetentativa(꾂꽗, manager, CT, null);
        }

        private void ProcessTable11(HistoricoExclusaoEmpresa Object, CancellationToken CT)
        {
            // Same as ProcessTable10 except for the 꽢꽎 table name and the 꾕꼢 template.
            var manager = new ODBCManager()
            {
                TableName = a.gv.꽢꽎(),
                CommandModel = string.Format(a.gv.꾕꼢(), 꾂꼴)
            };
            manager.AddArgumentsValue(a.gv.꾕꼞(), Object.CodigoEmpresa);

            ExtensoesExecucaoComando.ExecutarComRetentativa(꾂꽗, manager, CT, null);
        }

        private void ProcessTable12(HistoricoExclusaoEmpresa Object, CancellationToken CT)
        {
            // Same as ProcessTable10 except for the 꽢꽦 table name and the 꾕꾏 template.
            var manager = new ODBCManager()
            {
                TableName = a.gv.꽢꽦(),
                CommandModel = string.Format(a.gv.꾕꾏(), 꾂꼴)
            };
            manager.AddArgumentsValue(a.gv.꾕꼞(), Object.CodigoEmpresa);

            ExtensoesExecucaoComando.ExecutarComRetentativa(꾂꽗, manager, CT, null);
        }

        /// <summary>
        /// The only handler that binds the 꾕꾓 argument name; its template is 꾕꽈.
        /// </summary>
        private void ProcessTable13(HistoricoExclusaoEmpresa Object, CancellationToken CT)
        {
            var manager = new ODBCManager()
            {
                TableName = a.gv.꽢꽮(),
                CommandModel = string.Format(a.gv.꾕꽈(), 꾂꼴)
            };
            manager.AddArgumentsValue(a.gv.꾕꾓(), Object.CodigoEmpresa);

            ExtensoesExecucaoComando.ExecutarComRetentativa(꾂꽗, manager, CT, null);
        }

        /// <summary>
        /// Tables 14 to 18 each bind 꽷 plus a table-specific second argument name, both to the same
        /// value.
        /// </summary>
        private void ProcessTable14(HistoricoExclusaoEmpresa Object, CancellationToken CT)
        {
            // 꽗꽣 is the second argument name here; its template is 꽬꽀.
            var manager = new ODBCManager()
            {
                TableName = a.gv.꾔꼢(),
                CommandModel = string.Format(a.gv.꽬꽀(), 꾂꼴)
            };
            manager.AddArgumentsValue(a.gv.꽷(), Object.CodigoEmpresa);
            manager.AddArgumentsValue(a.gv.꽗꽣(), Object.CodigoEmpresa);

            ExtensoesExecucaoComando.ExecutarComRetentativa(꾂꽗, manager, CT, null);
        }

        private void ProcessTable15(HistoricoExclusaoEmpresa Object, CancellationToken CT)
        {
            // Second argument name 꽬꼻, template 꽬꽫.
            var manager = new ODBCManager()
            {
                TableName = a.gv.꽢꽣(),
                CommandModel = string.Format(a.gv.꽬꽫(), 꾂꼴)
            };
            manager.AddArgumentsValue(a.gv.꽷(), Object.CodigoEmpresa);
            manager.AddArgumentsValue(a.gv.꽬꼻(), Object.CodigoEmpresa);

            ExtensoesExecucaoComando.ExecutarComRetentativa(꾂꽗, manager, CT, null);
        }

        private void ProcessTable16(HistoricoExclusaoEmpresa Object, CancellationToken CT)
        {
            // Second argument name 꽬꽒, template 꽬꼨.
            var manager = new ODBCManager()
            {
                TableName = a.gv.꽢꽃(),
                CommandModel = string.Format(a.gv.꽬꼨(), 꾂꼴)
            };
            manager.AddArgumentsValue(a.gv.꽷(), Object.CodigoEmpresa);
            manager.AddArgumentsValue(a.gv.꽬꽒(), Object.CodigoEmpresa);

            ExtensoesExecucaoComando.ExecutarComRetentativa(꾂꽗, manager, CT, null);
        }

        private void ProcessTable17(HistoricoExclusaoEmpresa Object, CancellationToken CT)
        {
            // Second argument name 꽬꽷, template 꽬꾈.
            var manager = new ODBCManager()
            {
                TableName = a.gv.꽢꼴(),
                CommandModel = string.Format(a.gv.꽬꾈(), 꾂꼴)
            };
            manager.AddArgumentsValue(a.gv.꽷(), Object.CodigoEmpresa);
            manager.AddArgumentsValue(a.gv.꽬꽷(), Object.CodigoEmpresa);

            ExtensoesExecucaoComando.ExecutarComRetentativa(꾂꽗, manager, CT, null);
        }

        private void ProcessTable18(HistoricoExclusaoEmpresa Object, CancellationToken CT)
        {
            // Second argument name 꽬꽋, template 꽬꽇.
            var manager = new ODBCManager()
            {
                TableName = a.gv.꽢꾉(),
                CommandModel = string.Format(a.gv.꽬꽇(), 꾂꼴)
            };
            manager.AddArgumentsValue(a.gv.꽷(), Object.CodigoEmpresa);
            manager.AddArgumentsValue(a.gv.꽬꽋(), Object.CodigoEmpresa);

            ExtensoesExecucaoComando.ExecutarComRetentativa(꾂꽗, manager, CT, null);
        }

        /// <summary>
        /// Unlike 14 to 18, this binds only 꽷.
        /// </summary>
        private void ProcessTable19(HistoricoExclusaoEmpresa Object, CancellationToken CT)
        {
            // Only the command for 꽢꾐 runs here. Its rows go through the standard import only when
            // the 꾔꾖 name is dispatched.
            var manager = new ODBCManager()
            {
                TableName = a.gv.꽢꾐(),
                CommandModel = string.Format(a.gv.꽬꽰(), 꾂꼴)
            };
            manager.AddArgumentsValue(a.gv.꽷(), Object.CodigoEmpresa);

            ExtensoesExecucaoComando.ExecutarComRetentativa(꾂꽗, manager, CT, null);
        }

        /// <summary>
        /// Two tables are imported between one pair of commands: this one, then the 꾔꽺 table, which
        /// the dispatcher otherwise skips. The closing command runs only if both imports return
        /// normally.
        /// </summary>
        private void ProcessTable20(HistoricoExclusaoEmpresa Object, CancellationToken CT)
        {
            ((ConexoesDBODBC.ConexoesDBBase.ConexaoDBODBC)꾂꽗).ExecuteCommand(new ODBCManager()
            {
                TableName = a.gv.꼲꽗(),
                CommandModel = a.gv.꾕꾌()
            }, false);

            // 꼲꽗 is imported first. If that import throws, 꾔꽺 is not imported and the closing
            // command does not run.
            base.꽀(Object, (NomeTabela)a.gv.꼲꽗(), CT);
            // This is the only place in this class where the 꾔꽺 table is imported, because the
            // dispatcher's skip list catches its own name.
            base.꽀(Object, (NomeTabela)a.gv.꾔꽺(), CT);

            ((ConexoesDBODBC.ConexoesDBBase.ConexaoDBODBC)꾂꽗).ExecuteCommand(new ODBCManager()
            {
                TableName = a.gv.꼲꽗(),
                CommandModel = a.gv.꾕꼤()
            }, false);
        }

        /// <summary>
        /// Imports the 꽢꾐 table before this one. The 꽢꾐 case itself runs only the ProcessTable19
        /// command, so this is where its standard import happens.
        /// </summary>
        private void ProcessTable21(HistoricoExclusaoEmpresa Object, CancellationToken CT)
        {
            // The 꽢꾐 import comes first. If it throws, 꾔꾖 is not imported in this call.
            base.꽀(Object, (NomeTabela)a.gv.꽢꾐(), CT);
            // Both imports receive the same token, and neither is preceded by a command of its
            // own.
            base.꽀(Object, (NomeTabela)a.gv.꾔꾖(), CT);
        }

        /// <summary>
        /// Binds only the 꽬꼲 argument name, and no standard import follows.
        /// </summary>
        private void ProcessTable22(HistoricoExclusaoEmpresa Object, CancellationToken CT)
        {
            // The template 꽬꾅 is formatted with 꾂꼴 like the others, and the only argument bound is
            // 꽬꼲.
            var manager = new ODBCManager()
            {
                TableName = a.gv.꽢꽇(),
                CommandModel = string.Format(a.gv.꽬꾅(), 꾂꼴)
            };
            manager.AddArgumentsValue(a.gv.꽬꼲(), Object.CodigoEmpresa);

            // Apart from the table name, template and argument name, this is the same
            // single-command path used by 10, 11, 12 and 13.
            ExtensoesExecucaoComando.ExecutarComRetentativa(꾂꽗, manager, CT, null);
        }
    }
}
