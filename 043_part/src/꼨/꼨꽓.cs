/*
 * Records postings for an integration. The constructor loads the integration's type, mode and host
 * parameter for a date taken from the transaction context, then picks the four table names that
 * type uses. LoadIntegration must therefore run before ResolveTables. 꽀 maps each entry's site ids
 * to host ids through a join query. Unless the mode and type forbid posting, it then inserts one
 * posting row per resolved host, each under a key fetched just before the insert. All reads and
 * writes on the shared connection pass true for the transaction argument.
 */
using ConexoesDBODBC.Sybase;
using ConexoesDBODBC.Util;
using System;
using System.Collections.Generic;
using System.Data;
using System.Text;

namespace 꼨
{
    public class 꼨꽓
    {
        private long integrationCode;
        private long hostCompanyCode;
        /// <summary>
        /// Read from configuration; it stays 0 when no configuration row matched, which leaves
        /// every table name null.
        /// </summary>
        private long integrationType;
        /// <summary>
        /// Bound into the host lookup only for types 1 and 5.
        /// </summary>
        private string hostParameter;
        private string integrationMode;
        private string siteTable;
        private string hostTable;
        private string postingTable;
        private string linkTable;
        private ConteudoTransacao context;
        private MultiConexaoSybase connection;

        public 꼨꽓(ConteudoTransacao context, long integrationCode, long hostCompanyCode, MultiConexaoSybase connection)
        {
            this.context = context;
            this.connection = connection;
            this.integrationCode = integrationCode;
            this.hostCompanyCode = hostCompanyCode;

            // ResolveTables switches on the type loaded here, so this order is required.
            this.LoadIntegration(integrationCode);
            this.ResolveTables();
        }

        public bool 꽀(List<꼨꽚> entries, string mode)
        {
            long account, operation, firstHost, secondHost, firstSite, secondSite;
            double amount;
            bool found = true;
            bool firstFound, secondFound;

            // In this mode only entries[0] is used, so an empty list throws
            // ArgumentOutOfRangeException; two postings are written, one carrying only the first
            // host and one only the second.
            if (mode == a.gv.꽍꼧())
            {
                account = entries[0].꽫();
                operation = entries[0].꽀();
                amount = entries[0].꼻();
                firstSite = entries[0].꽒();
                secondSite = entries[0].꾈();
                // Both lookups run before the permission check; if either site has no host,
                // nothing is inserted, but the method still returns true.
                firstFound = this.FindHost(firstSite, out firstHost);
                secondFound = this.FindHost(secondSite, out secondHost);

                if (this.IsPostingAllowed() & firstFound & secondFound)
                {
                    this.InsertPosting(account, operation, amount, firstHost, 0);
                    this.InsertPosting(account, operation, amount, 0, secondHost);
                }
            }
            else
            {
                // The first pass resolves every site id above zero; a site of zero or less is not
                // looked up, and no host is passed to the entry for it.
                for (int i = 0; i < entries.Count; i++)
                {
                    firstSite = entries[i].꽒();
                    secondSite = entries[i].꾈();

                    // found carries over between entries, and the first failed lookup returns
                    // false before any posting is inserted.
                    if (firstSite > 0 & found)
                    {
                        found = this.FindHost(firstSite, out firstHost);
                        entries[i].꽇(firstHost);
                    }

                    if (secondSite > 0 & found)
                    {
                        found = this.FindHost(secondSite, out secondHost);
                        entries[i].꽋(secondHost);
                    }

                    if (!found)
                    {
                        return false;
                    }
                }

                // The second pass runs only after every lookup in the first pass succeeded, so no
                // insert happens for a batch that has an unresolved site.
                if (found && this.IsPostingAllowed())
                {
                    for (int i = 0; i < entries.Count; i++)
                    {
                        account = entries[i].꽫();
                        operation = entries[i].꽀();
                        amount = entries[i].꼻();
                        firstHost = entries[i].꼲();
                        secondHost = entries[i].꽿();

                        // Example: an entry whose first host value is 12 and whose second is 0
                        // yields a single posting with hosts (12, 0).
                        if (firstHost > 0)
                            this.InsertPosting(account, operation, amount, firstHost, 0);

                        if (secondHost > 0)
                            this.InsertPosting(account, operation, amount, 0, secondHost);
                    }
                }
            }

            return true;
        }

        private void LoadIntegration(long code)
        {
            StringBuilder query = new StringBuilder();
            query.Append(a.gv.꽌꼼());
            query.Append(a.gv.꽌꽚());
            query.Append(a.gv.꽌꼪());
            query.Append(a.gv.꽌꽓());
            query.Append(a.gv.꽌꽨());
            query.Append(a.gv.꽌꽅());
            
            ODBCManager odbcManager = new ODBCManager
            {
                CommandModel = query.ToString(),
                TableName = a.gv.꽌꽧()
            };
            odbcManager.AddArgumentsValue(a.gv.꽷(), code.ToString());
            // The date comes from the transaction context and is formatted as text, so the
            // configuration row chosen depends on that date.
            odbcManager.AddArgumentsValue(a.gv.꽌꾁(), this.context.꾗꽮.꾗꽎.꾗꼺.ToString(a.gv.꼥꼫()));

            using (DataTable dataTable = this.connection.GetDataTable(odbcManager, true))
            {
                // With no row, the type stays 0 and the mode and host parameter stay null.
                if (dataTable.Rows.Count > 0)
                {
                    this.integrationType = Convert.ToInt64(dataTable.Rows[0][a.gv.꽌꼭()]);
                    this.integrationMode = Convert.ToString(dataTable.Rows[0][a.gv.꽌꼛()]);
                    this.hostParameter = Convert.ToString(dataTable.Rows[0][a.gv.꽌꼸()]);
                }
            }
        }

        /// <summary>
        /// Returns true only when the first row's status column equals 1; hostId is still set from
        /// that row when the status is not 1, and stays 0 when no row is returned.
        /// </summary>
        private bool FindHost(long siteId, out long hostId)
        {
            StringBuilder query = new StringBuilder();
            long result = 0;
            hostId = 0;

            query.Append(a.gv.꽌꾆());
            // The site, link and host tables of the current integration type are joined by
            // splicing their names into the query text.
            query.Append($"{a.gv.꽌꽁()}{this.siteTable}{a.gv.꼻꽊()}{this.linkTable}{a.gv.꽌꽳()}");
            query.Append($"{a.gv.꽒꼫()}{this.siteTable}{a.gv.꼵꼜()}{this.siteTable}{a.gv.꽌꽛()}");
            query.Append($"{a.gv.꽌꽑()}{this.hostTable}{a.gv.꼵꼜()}{this.hostTable}{a.gv.꼻꾕()}");
            query.Append($"{a.gv.꽌꽂()}{this.hostTable}{a.gv.꼻꽊()}{this.linkTable}{a.gv.꾈꽠()}{this.siteTable}{a.gv.꼻꽊()}{this.linkTable}{a.gv.꼻꽴()}");
            query.Append($"{a.gv.꽷꽼()}{this.hostTable}{a.gv.꽌꾄()}");
            query.Append($"{a.gv.꽰꾁()}{this.hostTable}{a.gv.꽌꼬()}");
            query.Append($"{a.gv.꽰꾁()}{this.siteTable}{a.gv.꽌꽭()}");
            query.Append($"{a.gv.꽌꽱()}{this.siteTable}{a.gv.꽌꾖()}{this.siteTable}{a.gv.꽌꾎()}");
            query.Append($"{a.gv.꽌꽱()}{this.siteTable}{a.gv.꽌꾌()}{this.siteTable}{a.gv.꽌꼤()}");

            // Types 1 and 5 add three more clauses; under the same condition the host parameter is
            // bound three times below.
            if (this.integrationType == 1L || this.integrationType == 5L)
            {
                query.Append(a.gv.꽌꽙());
                query.Append(a.gv.꽌꾀());
                query.Append(a.gv.꽌꽺());
            }

            ODBCManager odbcManager = new ODBCManager
            {
                CommandModel = query.ToString(),
                TableName = this.siteTable
            };
            odbcManager.AddArgumentsValue(a.gv.꽷(), this.hostCompanyCode.ToString());
            odbcManager.AddArgumentsValue(a.gv.꽏꾊(), siteId.ToString());
            // The context date is bound twice, under two different names.
            odbcManager.AddArgumentsValue(a.gv.꽌꼞(), this.context.꾗꽮.꾗꽎.꾗꼺.ToString(a.gv.꼥꼫()));
            odbcManager.AddArgumentsValue(a.gv.꽌꼢(), this.context.꾗꽮.꾗꽎.꾗꼺.ToString(a.gv.꼥꼫()));

            if (this.integrationType == 1L || this.integrationType == 5L)
            {
                odbcManager.AddArgumentsValue(a.gv.꽌꾏(), this.hostParameter.ToString());
                odbcManager.AddArgumentsValue(a.gv.꽌꾏(), this.hostParameter.ToString());
                odbcManager.AddArgumentsValue(a.gv.꽌꾏(), this.hostParameter.ToString());
            }

            using (DataTable dataTable = this.connection.GetDataTable(odbcManager, true))
            {
                if (dataTable.Rows.Count > 0)
                {
                    result = Convert.ToInt64(dataTable.Rows[0][a.gv.꽌꽈()]);
                    hostId = Convert.ToInt64(dataTable.Rows[0][a.gv.꽌꾓()]);
                }
            }

            return result == 1;
        }

        private bool IsPostingAllowed()
        {
            // Posting is refused only for types 3 and 5 when the mode matches one particular
            // value; any other combination, including a null mode, allows it.
            if (this.integrationMode == a.gv.꼱꽩() &&
               (this.integrationType == 3L || this.integrationType == 5L))
                return false;

            return true;
        }

        /// <summary>
        /// Each call inserts one row; callers pass one host and 0 for the other side.
        /// </summary>
        private void InsertPosting(long account, long operation, double amount, long firstHost, long secondHost)
        {
            long nextKey = 0;
            StringBuilder command = new StringBuilder();
            command.Append(a.gv.꼨꽊() + this.postingTable + a.gv.꼫꽀());
            command.Append(a.gv.꽌꾈());

            ODBCManager odbcManager = new ODBCManager
            {
                CommandModel = command.ToString(),
                TableName = this.postingTable
            };
            // The key is fetched separately for each insert, right before it runs, so two postings
            // for the same account in one batch each query it anew.
            nextKey = GetMaxKey(this.postingTable, account);

            odbcManager.AddArgumentsValue(a.gv.꽷(), this.integrationCode.ToString());
            odbcManager.AddArgumentsValue(a.gv.꾊꽜(), account.ToString());
            odbcManager.AddArgumentsValue(a.gv.꾅꽫(), nextKey.ToString());
            odbcManager.AddArgumentsValue(a.gv.꽟꽁(), operation.ToString());
            // The amount is bound as a double, while every other argument is converted to a
            // string.
            odbcManager.AddArgumentsValue(a.gv.꼪(), amount);
            odbcManager.AddArgumentsValue(a.gv.꼥꽤(), firstHost.ToString());
            odbcManager.AddArgumentsValue(a.gv.꼥꾂(), secondHost.ToString());
            
            this.connection.ExecuteCommand(odbcManager, true);
        }

        /// <summary>
        /// The result defaults to 1 when the query returns no row.
        /// </summary>
        private long GetMaxKey(string table, long account)
        {
            long result = 1;
            StringBuilder query = new StringBuilder();

            // The query is scoped to this integration code and the given account, so keys are
            // tracked per account within each table.
            query.Append(a.gv.꼫꽫() + table + a.gv.꼫꼻());
            query.Append(a.gv.꽒꼫() + table + a.gv.꼵꼜() + table);
            query.Append(a.gv.꽷꽼() + table + a.gv.꽌꾄());
            query.Append(a.gv.꽰꾁() + table + a.gv.꼫꼨());
            
            ODBCManager odbcManager = new ODBCManager
            {
                CommandModel = query.ToString(),
                TableName = table
            };
            odbcManager.AddArgumentsValue(a.gv.꽷(), this.integrationCode.ToString());
            odbcManager.AddArgumentsValue(a.gv.꾊꽜(), account.ToString());

            using (DataTable dataTable = this.connection.GetDataTable(odbcManager, true))
            {
                if (dataTable.Rows.Count > 0)
                {
                    // Convert.ToInt32 throws OverflowException for values outside the int range
                    // before the result is widened to long.
                    result = Convert.ToInt32(dataTable.Rows[0][a.gv.꾅꽫()]);
                }
            }

            return result;
        }

        private void ResolveTables()
        {
            // Types 1 and 5 share one set of four tables, and 2, 3, 4, 8, 9 and 10 each have their
            // own; any other value, including 0, leaves all four names null.
            switch (this.integrationType)
            {
                case 1:
                case 5:
                    this.siteTable = a.gv.꼫꽒();
                    this.hostTable = a.gv.꼫꾈();
                    this.postingTable = a.gv.꼫꽷();
                    this.linkTable = a.gv.꼫꽇();
                    break;

                case 2:
                    this.siteTable = a.gv.꼫꽋();
                    this.hostTable = a.gv.꼫꽰();
                    this.postingTable = a.gv.꼫꾅();
                    this.linkTable = a.gv.꼫꼲();
                    break;

                case 3:
                    this.siteTable = a.gv.꼫꽿();
                    this.hostTable = a.gv.꼫꾉();
                    this.postingTable = a.gv.꼫꽄();
                    this.linkTable = a.gv.꼫꼵();
                    break;

                case 4:
                    this.siteTable = a.gv.꼫꾐();
                    this.hostTable = a.gv.꼫꽪();
                    this.postingTable = a.gv.꼫꼰();
                    this.linkTable = a.gv.꼫꾃();
                    break;

                case 8:
                    this.siteTable = a.gv.꼫꽩();
                    this.hostTable = a.gv.꼫꼠();
                    this.postingTable = a.gv.꼫꽍();
                    this.linkTable = a.gv.꼫꼴();
                    break;

                case 9:
                    this.siteTable = a.gv.꼫꽗();
                    this.hostTable = a.gv.꼫꽮();
                    this.postingTable = a.gv.꼫꽣();
                    this.linkTable = a.gv.꼫꽃();
                    break;

                case 10:
                    this.siteTable = a.gv.꼫꽦();
                    this.hostTable = a.gv.꼫꽎();
                    this.postingTable = a.gv.꼫꽼();
                    this.linkTable = a.gv.꼫꽵();
                    break;
                default:
                    break;
            }
        }
    }
}
