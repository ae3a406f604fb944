/*
 * Keeps a static list of ContaIntegracao accounts in step with the database and lets callers look
 * accounts up in it. The loading method runs a parameterised query, decodes each row's secret, and
 * adds a new account or replaces the cached one that matches. Both lookups then scan that list in
 * order. The last method calls 꽫(false) on one account and writes false into column 꼻() of that
 * account's row. Subclasses can redirect the column names, the query and the list through the
 * protected virtual members.
 */
using System;
using System.Collections.Generic;
using atendimento.Enums;
using ConexoesDBODBC.Sybase;
using ConexoesDBODBC.Util;
using 꽀;
using 꽷;

namespace 꼻
{
    public class ListaContasIntegracao
    {
        /// <summary>
        /// Because it is static, every instance shares it. 꼨() returns this list unless a subclass
        /// overrides 꼨().
        /// </summary>
        public static List<꽷.ContaIntegracao> 꾉꼟 = new List<꽷.ContaIntegracao>();
        public static List<꽷.ContaIntegracao> 꾉꾒 = new List<꽷.ContaIntegracao>();

        public virtual GeneralReturns 꽀(MultiConexaoSybase connection, int id = 0, bool applyFilter = true)
        {
            int accountId;
            GeneralReturns result = GeneralReturns.None;
            // Set before the loop, so every Decodificar call below runs after it.
            global::꽀.CodificadorSenha.ChaveComplemento = 꼻꼟.꾃();

            // The query comes from 꽫(id), the SelectGruposIntegracaoContasTodos variant. The same
            // id is bound twice below, under two parameter names.
            string command = 꽫(id);
            int connectionId = new 꽀.InteracaoBancoServico(connection).NumeroConexao();
            string name, secret;
            bool pending, active;

            꽷.ContaIntegracao account;

            ODBCManager manager = new ODBCManager
            {
                CommandModel = command.ToString(),
                TableName = a.gv.꽃꾎(),
            };
            manager.AddArgumentsValue(a.gv.꽷꽪(), a.gv.꾉꾂());
            manager.AddArgumentsValue(a.gv.꽃꾌(), 1);
            if (applyFilter)
            {
                manager.AddArgumentsValue(a.gv.꽷꼴(), 1);
            }

            manager.AddArgumentsValue(a.gv.꽃꼤(), id);
            manager.AddArgumentsValue(a.gv.꽃꽙(), id);
            using (System.Data.DataTable table = connection.GetDataTable(manager, false))
            {
                foreach (System.Data.DataRow row in table.Rows)
                {
                    // Each value is converted from its text form. Convert.ToBoolean accepts only
                    // True or False in any case and throws on other text such as 1, which stops
                    // the load.
                    accountId = Convert.ToInt32(row[a.gv.꽃꾀()].ToString());
                    name = row[꽀()].ToString();
                    secret = row[꽫()].ToString();
                    active = Convert.ToBoolean(row[a.gv.꽃꽺()].ToString());
                    pending = Convert.ToBoolean(row[꼻()].ToString());

                    secret = global::꽀.CodificadorSenha.Decodificar(secret);

                    account = 꼻(accountId);
                    // An account that is already cached is replaced only when its name, secret,
                    // pending flag or active flag has changed.
                    if (account != null)
                    {
                        if (!account.꽷().Equals(name, StringComparison.InvariantCulture) ||
                            !account.꽇().Equals(secret, StringComparison.InvariantCulture) ||
                            account.꽋() != pending ||
                            account.꽒() != active)
                        {
                            // Remove followed by Add puts the new object at the end of the list.
                            // The old object is not changed, so references taken earlier from 꼻 or
                            // 꽒 keep the old values.
                            꼨().Remove(account);
                            꼨().Add(new 꽷.ContaIntegracao(name, secret, accountId, active, pending, connectionId.ToString()));
                        }
                    }
                    else
                    {
                        꼨().Add(new 꽷.ContaIntegracao(name, secret, accountId, active, pending, connectionId.ToString()));
                    }

                    // Success means at least one row was read. With no rows the result stays None.
                    // Cached accounts that are absent from the query result are not removed here.
                    result = GeneralReturns.Success;
                }
            }

            return result;
        }

        protected virtual string 꽀()
        {
            return a.gv.꽷꾃();
        }

        protected virtual string 꽫()
        {
            return a.gv.꽷꽩();
        }

        protected virtual string 꼻()
        {
            return a.gv.꽷꼠();
        }

        protected virtual List<꽷.ContaIntegracao> 꼨()
        {
            return 꾉꼟;
        }

        protected virtual string 꽀(int id)
        {
            return global::꽀.SelectsServico.SelectGruposIntegracaoContas(id);
        }
        protected virtual string 꽫(int id)
        {
            return global::꽀.SelectsServico.SelectGruposIntegracaoContasTodos(id);
        }

        /// <summary>
        /// Returns the first account in list order whose 꽒() is true, or null if there is none.
        /// </summary>
        public ContaIntegracao 꽒()
        {
            꽷.ContaIntegracao found = null;

            foreach (꽷.ContaIntegracao account in 꼨())
            {
                if (account.꽒())
                {
                    found = account;
                    break;
                }
            }

            return found;
        }

        /// <summary>
        /// Linear search by 꼨(). With duplicate ids the earliest entry wins, and null means the id
        /// is not in the list.
        /// </summary>
        public 꽷.ContaIntegracao 꼻(int id)
        {
            꽷.ContaIntegracao found = null;

            foreach (꽷.ContaIntegracao account in 꼨())
            {
                if (account.꼨() == id)
                {
                    found = account;
                    break;
                }
            }

            return found;
        }

        /// <summary>
        /// A null account does nothing. Otherwise the object is changed first, then its row is read
        /// again with the loader's query and parameters. Column 꼻() is set to false and
        /// UpdateDataTable writes the table back. If no row comes back, only the object changes.
        /// </summary>
        public void 꽀(MultiConexaoSybase connection, 꽷.ContaIntegracao account, bool applyFilter = true)
        {
            if (account != null)
            {
                account.꽫(false);

                string command = 꽫(account.꼨());
                ODBCManager manager = new ODBCManager
                {
                    CommandModel = command.ToString(),
                    TableName = a.gv.꽃꾎(),
                };
                manager.AddArgumentsValue(a.gv.꽷꽪(), a.gv.꾉꾂());
                manager.AddArgumentsValue(a.gv.꽃꾌(), 1);
                if (applyFilter)
                {
                    manager.AddArgumentsValue(a.gv.꽷꼴(), 1);
                }

                manager.AddArgumentsValue(a.gv.꽃꼤(), account.꼨());
                manager.AddArgumentsValue(a.gv.꽃꽙(), account.꼨());
                using (System.Data.DataTable table = connection.GetDataTable(manager, false))
                {
                    if (table.Rows.Count > 0)
                    {
                        table.Rows[0][꼻()] = false;
                    }
                    connection.UpdateDataTable(table, manager, false);
                }
            }
        }
    }
}
