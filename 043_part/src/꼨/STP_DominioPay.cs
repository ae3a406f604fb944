/*
 * Writes transaction records through ODBC commands, answers existence and value lookups, and
 * resolves an account code for a participant identified by a document. 꼨꼜 builds a parameterised
 * insert from a transaction, 꼨꽠 and 꼨꼽 run lookup queries, and 꼨꼡 sends an authorised GET request.
 * ResolvedorContaParticipante keeps per-call state in fields. Its public 꽀 tries the participant
 * table first, then a search by document in the entity tables, then the remote lookup. On the way
 * it inserts participants and creates or links accounts. The database calls go through ODBCManager
 * argument lists and the MultiConexaoSybase connection that callers pass in.
 */
using System;
using System.Linq;
using System.Net;
using System.Text;
using ConexoesDBODBC.ConexoesDBBase;
using ConexoesDBODBC.Sybase;
using ConexoesDBODBC.Util;
using Newtonsoft.Json;

namespace 꼨
{
    #region Gestores

    /// <summary>
    /// String constants naming transaction types, with the two debit-side names grouped under their
    /// own region.
    /// </summary>
    public class 꼨꽝
    {
        public const string 꽩꼬 = "PAYMENT_SLIP";
        public const string 꽩꽭 = "PIX_CREDIT";
        public const string 꽩꽱 = "PAYMENT";
        public const string 꽩꾖 = "TED_CASHOUT";
        public const string 꽩꾎 = "P2P";
        public const string 꽩꾌 = "P2P_IN";
        public const string 꽩꼤 = "P2P_OUT";


        #region ReversalDebit

        public const string 꽩꽙 = "PIX_DEBIT";
        public const string 꽩꾀 = "PIX_REVERSAL_DEBIT";

        #endregion
    }

    /// <summary>
    /// Writes one transaction row; the public 꽀 only forwards its arguments to Insert.
    /// </summary>
    public class 꼨꼜
    {
        public void 꽀(string description, 꼨꾕 account, ConteudoTransacao transaction, 꼨꼧 helper, MultiConexaoSybase connection, bool statusFlag)
        {
            this.Insert(description, account, transaction, helper, connection, statusFlag);
        }

        /// <summary>
        /// Builds the insert text from a.gv fragments around the table name, binds each column from
        /// the transaction, account and helper, and runs it as a command.
        /// </summary>
        private void Insert(string description, 꼨꾕 account, ConteudoTransacao transaction, 꼨꼧 helper, MultiConexaoSybase connection, bool statusFlag)
        {
            long num;
            bool flag1;
            bool flag2;
            // Only an 11-character value from helper.꽀 is stored in the document column; any other
            // length binds DBNull instead.
            var str = helper.꽀(transaction);
            flag2 = str.Length == 11;
            DateTime dateTime;
            var tableName = a.gv.꼱꼳();
            var stringBuilder = new StringBuilder();
            stringBuilder.Append(a.gv.꽷꼘() + tableName + a.gv.꼱꼙());
            stringBuilder.Append(a.gv.꼱꽡());
            var odbcManager1 = new ODBCManager
            {
                CommandModel = stringBuilder.ToString(),
                TableName = tableName
            };
            var transactionType = transaction.꾗꽮.꾗꽣;
            // The alternative date 꾗꽤 is used only for the a.gv.꾑꽁() type and only when it was
            // set; DateTime.MinValue means unset, so every other case falls back to 꾗꼺.
            if (transactionType == a.gv.꾑꽁() && transaction.꾗꽮.꾗꽎.꾗꽤 != DateTime.MinValue)
            {
                dateTime = transaction.꾗꽮.꾗꽎.꾗꽤;
            }
            else
            {
                dateTime = transaction.꾗꽮.꾗꽎.꾗꼺;
            }

            // flag1 is true only when account.꼨() is exactly 1, and the helper turns it into the
            // value formatted for the column.
            flag1 = account.꼨() == 0x1L;
            odbcManager1.AddArgumentsValue(a.gv.꽷(), account.꽀().ToString());
            // The raw amount goes through helper.꽀 for formatting; unlike 꼨꽠.꽫 it is not divided
            // by 100 here.
            odbcManager1.AddArgumentsValue(a.gv.꼪(), helper.꽀(Convert.ToDouble(transaction.꾗꽮.꾗꽎.꾗꽆)));
            odbcManager1.AddArgumentsValue(a.gv.꼦꼢(), transaction.꾗꽍);
            odbcManager1.AddArgumentsValue(a.gv.꾅꼰(), helper.꽀(flag1).ToString(a.gv.꼻꽕()));
            odbcManager1.AddArgumentsValue(a.gv.꼱꽽(), dateTime.ToString(a.gv.꼻꽕()));
            odbcManager1.AddArgumentsValue(a.gv.꼺꽽(), description);
            if (flag2)
            {
                odbcManager1.AddArgumentsValue(a.gv.꽫꾀(), str);
            }
            else
            {
                odbcManager1.AddArgumentsValue(a.gv.꽫꾀(), DBNull.Value);
            }

            // The status code has a fixed precedence: statusFlag gives 3, otherwise helper.꼱()
            // gives 0, otherwise 12. For example, statusFlag false and helper.꼱() false stores
            // "12".
            if (statusFlag)
            {
                num = 0x3L;
            }
            else if (helper.꼱())
            {
                num = 0x0L;
            }
            else
            {
                num = 0xcL;
            }

            odbcManager1.AddArgumentsValue(a.gv.꽩꼲(), num.ToString());
            // All three conditions must hold for the stored type to be replaced by a.gv.꾑꾌();
            // otherwise the transaction's own type string is stored unchanged.
            if (transaction.꾗꽮.꾗꽣 == a.gv.꾑꼞() && helper.꾃() && transaction.꾗꽮.꾗꽎.꾗꼘.Contains(a.gv.꼱꽘()))
            {
                odbcManager1.AddArgumentsValue(a.gv.꾉꼧(), a.gv.꾑꾌());
            }
            else
            {
                odbcManager1.AddArgumentsValue(a.gv.꾉꼧(), transaction.꾗꽮.꾗꽣);
            }

            odbcManager1.AddArgumentsValue(a.gv.꽆꽅(), account.꽫().ToString());
            ((ConexaoDBODBC)connection).ExecuteCommand(odbcManager1, true);
        }
    }

    /// <summary>
    /// Read-only checks that report whether a query returns at least one row.
    /// </summary>
    public class 꼨꽠
    {
        /// <summary>
        /// Null values for 꾗꽐 and 꾗꽌 are replaced by the a.gv.꽵() default, so the query always
        /// receives both arguments.
        /// </summary>
        public bool 꽀(long companyId, ConteudoTransacao transaction, MultiConexaoSybase connection)
        {
            var odbcManager1 = new ODBCManager
            {
                CommandModel = a.gv.꼱꼝(),
                TableName = a.gv.꼱꽶()
            };
            odbcManager1.AddArgumentsValue(a.gv.꽷(), companyId);
            odbcManager1.AddArgumentsValue(a.gv.꼱꽊(),
                transaction.꾗꽮.꾗꽎.꾗꽐 == null ? a.gv.꽵() : transaction.꾗꽮.꾗꽎.꾗꽐);
            odbcManager1.AddArgumentsValue(a.gv.꼱꽲(),
                transaction.꾗꽮.꾗꽎.꾗꽌 == null ? a.gv.꽵() : transaction.꾗꽮.꾗꽎.꾗꽌);
            using (var dataTable = connection.GetDataTable(odbcManager1, true))
            {
                return dataTable.Rows.Count > 0;
            }
        }

        /// <summary>
        /// Looks for a stored row matching company, amount, date and key, and runs the search only
        /// after the company passes the two-argument 꽀 check.
        /// </summary>
        public bool 꽫(long companyId, ConteudoTransacao transaction, MultiConexaoSybase connection)
        {
            // When the company check fails, the method returns false before any transaction field
            // is read.
            bool flag = this.꽀(companyId, connection);
            string str1 = a.gv.꽵();
            if (!flag)
            {
                return false;
            }

            DateTime dateTime;
            double num;
            var stringBuilder = new StringBuilder();
            stringBuilder.Append(a.gv.꼱꾇());
            stringBuilder.Append(a.gv.꼱꽴());
            stringBuilder.Append(a.gv.꼱꾕());
            stringBuilder.Append(a.gv.꼱꽬());
            stringBuilder.Append(a.gv.꼱꽕());
            stringBuilder.Append(a.gv.꼱꼶());
            stringBuilder.Append(a.gv.꼱꼟());
            stringBuilder.Append(a.gv.꼱꾒());
            stringBuilder.Append(a.gv.꼱꽞());
            stringBuilder.Append(a.gv.꼱꼧());
            stringBuilder.Append(a.gv.꼱꽝());
            stringBuilder.Append(a.gv.꼱꼜());
            stringBuilder.Append(a.gv.꼱꽠());
            stringBuilder.Append(a.gv.꼱꼽());
            stringBuilder.Append(a.gv.꼱꼡());
            stringBuilder.Append(a.gv.꼱꼯());
            stringBuilder.Append(a.gv.꼱꼿());
            var odbcManager1 = new ODBCManager
            {
                CommandModel = stringBuilder.ToString(),
                TableName = a.gv.꼱꽔()
            };
            // The key and date depend on the type. Four types read 꾗꼚.꾗꾒 with 꾗꼺, and a.gv.꾑꽁()
            // reads 꾗꽜.꾗꼯 with 꾗꽤 falling back to 꾗꼺. Two more types fall back to or use 꾗꽸.꾗꽲.
            var str2 = transaction.꾗꽮.꾗꽣;
            if (str2 == a.gv.꾑꽱() || str2 == a.gv.꾑꽳() || str2 == a.gv.꾑꾌() || str2 == a.gv.꾑꼤())
            {
                if (transaction.꾗꽮.꾗꽎.꾗꼚?.꾗꾒 != null)
                {
                    str1 = transaction.꾗꽮.꾗꽎.꾗꼚.꾗꾒;
                }
                else
                {
                    str1 = a.gv.꽵();
                }

                dateTime = transaction.꾗꽮.꾗꽎.꾗꼺;
            }
            else if (str2 == a.gv.꾑꽁())
            {
                // When 꾗꽜 exists but its 꾗꼯 is null, str1 becomes null rather than the default.
                if (transaction.꾗꽮.꾗꽎.꾗꽜 == null)
                {
                    str1 = a.gv.꽵();
                }
                else
                {
                    str1 = transaction.꾗꽮.꾗꽎.꾗꽜.꾗꼯;
                }

                if (transaction.꾗꽮.꾗꽎.꾗꽤 != DateTime.MinValue)
                {
                    dateTime = transaction.꾗꽮.꾗꽎.꾗꽤;
                }
                else
                {
                    dateTime = transaction.꾗꽮.꾗꽎.꾗꼺;
                }
            }
            else if (str2 == a.gv.꾑꾀())
            {
                if (transaction.꾗꽮.꾗꽎.꾗꼚?.꾗꾒 != null)
                {
                    str1 = transaction.꾗꽮.꾗꽎.꾗꼚.꾗꾒;
                }
                else
                {
                    // This fallback uses the default key if that part of the payload is missing.
                    str1 = transaction.꾗꽮.꾗꽎.꾗꽸 == null ? a.gv.꽵() : transaction.꾗꽮.꾗꽎.꾗꽸.꾗꽲;
                }

                dateTime = transaction.꾗꽮.꾗꽎.꾗꼺;
            }
            else if (str2 == a.gv.꾑꽺())
            {
                if (transaction.꾗꽮.꾗꽎.꾗꽸?.꾗꽲 != null)
                {
                    str1 = transaction.꾗꽮.꾗꽎.꾗꽸.꾗꽲;
                }
                else
                {
                    str1 = a.gv.꽵();
                }

                dateTime = transaction.꾗꽮.꾗꽎.꾗꼺;
            }
            else
            {
                // Any other type searches with the default key and DateTime.MinValue, formatted
                // like any other date.
                str1 = a.gv.꽵();
                dateTime = DateTime.MinValue;
            }

            // Amounts arrive in hundredths, so 12345 becomes 123.45 before binding.
            num = Convert.ToDouble(transaction.꾗꽮.꾗꽎.꾗꽆) / 100.0;
            odbcManager1.AddArgumentsValue(a.gv.꽷(), companyId);
            odbcManager1.AddArgumentsValue(a.gv.꼪(), num);
            odbcManager1.AddArgumentsValue(a.gv.꼱꽉(), dateTime.ToString(a.gv.꼻꽕()));
            odbcManager1.AddArgumentsValue(a.gv.꼱꼷(), str1);
            using (var dataTable = connection.GetDataTable(odbcManager1, true))
            {
                return dataTable.Rows.Count > 0;
            }
        }

        /// <summary>
        /// Checks only whether the company id yields any row in the a.gv.꾈() table.
        /// </summary>
        public bool 꽀(long companyId, MultiConexaoSybase connection)
        {
            var odbcManager1 = new ODBCManager
            {
                CommandModel = a.gv.꼱꼼(),
                TableName = a.gv.꾈()
            };
            odbcManager1.AddArgumentsValue(a.gv.꽷(), companyId);
            using (var dataTable = connection.GetDataTable(odbcManager1, true))
            {
                return dataTable.Rows.Count > 0;
            }
        }
    }

    /// <summary>
    /// Looks up a single column value by company and document and keeps it for a later call to the
    /// parameterless 꽀.
    /// </summary>
    public class 꼨꼽
    {
        /// <summary>
        /// Holds the value from the most recent successful lookup; a miss leaves it unchanged, and
        /// it is null before the first hit.
        /// </summary>
        private string foundValue;

        public bool 꽀(long companyId, string document, MultiConexaoSybase connection)
        {
            var odbcManager1 = new ODBCManager
            {
                CommandModel = a.gv.꼱꽚(),
                TableName = a.gv.꼱꼪()
            };
            odbcManager1.AddArgumentsValue(a.gv.꽷(), companyId.ToString());
            odbcManager1.AddArgumentsValue(a.gv.꽫꾀(), document.ToString());
            using (var dataTable = connection.GetDataTable(odbcManager1, true))
            {
                if (dataTable.Rows.Count > 0)
                {
                    // Only the first row is read, even when the query returns several.
                    foundValue = dataTable.Rows[0][a.gv.꼱꽓()].ToString();
                    return true;
                }
            }

            return false;
        }

        public string 꽀()
        {
            return foundValue;
        }
    }

    /// <summary>
    /// Sends GET requests through the request factory, authorising each one with a value built by
    /// the parameterless 꽀.
    /// </summary>
    public class 꼨꼡
    {
        private readonly global::꽷.FabricaRequisicoesGarveLia requestFactory = new global::꽷.FabricaRequisicoesGarveLia();

        public global::꽀.ResultadoOperacao 꽀(string url)
        {
            // A fresh authorization value is built for every request, so each call pays for that
            // construction.
            var callbackAuthorization = new 꽫.ChaveAutorizacao(this.꽀());
            var request = requestFactory.꽀(global::꽫.GarveLiaApi.UrlBlueMoonApp, url, global::꽀.RequisicaoRestServico.EMethod.GET, callbackAuthorization);
            request.SetContentType(a.gv.꽋꽽());
            request.SetUserAgent(꽫.꽫꽈.꽀());
            // The request is sent with the default value as its body, and the raw result is
            // wrapped in a ResultadoOperacao through DefinirDados.
            var executeAsync = request.Enviar(a.gv.꽵());
            var response = new global::꽀.ResultadoOperacao();
            response.DefinirDados(executeAsync);
            return response;
        }

        /// <summary>
        /// Builds the authorization value for each request from a fresh ChaveApiOnvioMessenger instance. Nothing is
        /// cached between calls.
        /// </summary>
        public string 꽀()
        {
            var clearingManager = new ChaveApiOnvioMessenger();
            return ConversorSecureString.꽀(clearingManager.꽀(true));
        }
    }

    /// <summary>
    /// Finds or creates the account for a participant. One call to the public 꽀 fills the fields
    /// that the private helpers then read and change, so an instance handles one resolution at a
    /// time.
    /// </summary>
    public class ResolvedorContaParticipante
    {
        private long companyId;
        private long accountingCompanyId;
        private long accountCode;
        private long participantCode;
        private long entityType;
        private string participantName;
        private string document;
        /// <summary>
        /// Set as a side effect of CanCreateAccount and read by CreateAccount, so CanCreateAccount
        /// must run first.
        /// </summary>
        private string accountMask;
        /// <summary>
        /// Set only by FindParticipant; CreateAccount uses it to decide whether the participant
        /// code can serve as the account number.
        /// </summary>
        private bool participantFound;
        private ParticipanteContabil participant;
        private ParametrosContaParticipante parameters;
        private RepositorioParticipante repository;
        private ValidadorEmpresa companyValidator;
        private MultiConexaoSybase connection;
        private GerenciadorPlanoContas accountManager;
        private 꼨꼧 helper;

        /// <summary>
        /// The ref arguments are written only on success. After a failure the caller's accountCode
        /// and participantName keep their previous values.
        /// </summary>
        public bool 꽀(long companyId, long accountingCompanyId, long entityType, string document, ref long accountCode, ref string participantName, 꼨꽨 settings, 꼨꼧 helper,
            MultiConexaoSybase connection)
        {
            bool flag1 = false;
            this.connection = connection;
            this.companyId = companyId;
            this.accountingCompanyId = accountingCompanyId;
            this.entityType = entityType;
            this.document = document;
            participant = new ParticipanteContabil();
            parameters = new ParametrosContaParticipante();
            accountManager = new GerenciadorPlanoContas(settings);
            repository = new RepositorioParticipante(connection);
            companyValidator = new ValidadorEmpresa(this.companyId, connection);
            this.helper = helper;
            // The second validator call receives parameters, which the later type-specific checks
            // read.
            if (!companyValidator.꽫() || !companyValidator.꽀(parameters))
            {
                return false;
            }

            if (this.FindParticipant())
            {
                // An account stored on the participant is cleared when the account manager rejects
                // it, which forces ResolveAccount to find or create another.
                if (this.accountCode != 0x0L && !accountManager.꽀(this.accountingCompanyId, this.accountCode, connection))
                {
                    this.accountCode = 0x0L;
                }

                // Success needs a nonzero account, either the stored one or one that
                // ResolveAccount produces.
                flag1 = this.accountCode != 0x0L ? true : this.ResolveAccount() && this.accountCode != 0x0L;
            }
            else if (settings.꽷())
            {
                // When no participant row exists, the settings flag decides whether to search by
                // document and then try the remote import.
                if (this.FindInEntityTable(this.entityType, false))
                {
                    flag1 = this.accountCode != 0x0L;
                }
                else
                {
                    flag1 = this.ImportFromRegistry() && this.accountCode != 0x0L;
                }
            }

            if (flag1)
            {
                accountCode = this.accountCode;
                participantName = this.participantName;
            }

            return flag1;
        }

        /// <summary>
        /// Reads the participant for this company and document into the participant field and
        /// copies its code, account and name into fields.
        /// </summary>
        private bool FindParticipant()
        {
            var table = new TabelaEntidadeParticipante();
            var odbcManager = new ODBCManager();
            this.ConfigureTable(entityType, table);
            table.꼻(a.gv.꼱꽨() + table.꽒() + a.gv.꼱꽅());
            table.꼨(a.gv.꽵꽧() + table.꽒() + a.gv.꼱꽧());
            odbcManager.AddArgumentsValue(a.gv.꽷(), companyId.ToString());
            odbcManager.AddArgumentsValue(a.gv.꽏꼫() + table.꽒(), document);
            var dataTable = repository.꽀(odbcManager, table, ref participant);
            if (dataTable)
            {
                participantCode = participant.꽀();
                accountCode = participant.꼨();
                participantName = participant.꽇();
                participantFound = true;
            }

            return dataTable;
        }

        /// <summary>
        /// First tries an existing account found by participant name, but keeps it only when the
        /// validator accepts its classification for the entity type. Otherwise it creates a new
        /// account.
        /// </summary>
        private bool ResolveAccount()
        {
            var description = a.gv.꽵();
            var classification = a.gv.꽵();
            if (accountManager.꽀(accountingCompanyId, participantName, ref accountCode, ref description, ref classification, connection))
            {
                if (companyValidator.꽀(entityType, classification))
                {
                    this.UpdateParticipantAccount(entityType, accountCode, participantCode);
                    return true;
                }

                // A rejected match is cleared so that CreateAccount does not reuse it as the
                // starting number.
                accountCode = 0x0L;
            }

            accountCode = this.CreateAccount();
            if (accountCode != 0x0L)
            {
                this.UpdateParticipantAccount(entityType, accountCode, participantCode);
                return true;
            }

            return false;
        }

        /// <summary>
        /// Writes the account code onto the participant row for the given code and company, in the
        /// table chosen by type.
        /// </summary>
        private void UpdateParticipantAccount(long type, long account, long code)
        {
            var table = new TabelaEntidadeParticipante();
            var odbcManager = new ODBCManager();
            this.ConfigureTable(type, table);
            table.꽫(a.gv.꼱꾁());
            table.꼻(a.gv.꼱꼭() + table.꽒() + a.gv.꾐꽖());
            odbcManager.AddArgumentsValue(a.gv.꽏꾊(), account.ToString());
            odbcManager.AddArgumentsValue(a.gv.꽷(), companyId.ToString());
            odbcManager.AddArgumentsValue(a.gv.꽵꽧() + table.꽒(), code.ToString());
            repository.꽀(odbcManager, table);
        }

        /// <summary>
        /// Searches by document in the type's table. When lookupOnly is false, a miss triggers a
        /// lookupOnly retry in the other table. A hit in either table is then inserted as a new
        /// participant, with a new account.
        /// </summary>
        private bool FindInEntityTable(long type, bool lookupOnly)
        {
            var table = new TabelaEntidadeParticipante();
            var odbcManager = new ODBCManager();
            this.ConfigureTable(type, table);
            // Type 1 retries in table 2, and any other type retries in table 1.
            var num = type == 1L ? 2 : 1;
            table.꼻(a.gv.꼱꼛() + table.꽒() + a.gv.꼱꽅());
            table.꼨(a.gv.꽵꽧() + table.꽒() + a.gv.꼱꽧());
            // Only the document is bound here; FindParticipant also binds the company id.
            odbcManager.AddArgumentsValue(a.gv.꽏꼫() + table.꽒(), document);
            var dataTable = repository.꽀(odbcManager, table, ref participant);
            if (!dataTable)
            {
                if (!lookupOnly)
                {
                    if (this.FindInEntityTable(num, true))
                    {
                        dataTable = true;
                    }
                }
                else
                {
                    return false;
                }
            }

            // In lookupOnly mode a hit returns true immediately and leaves the participant field
            // filled for the caller.
            if (lookupOnly)
            {
                return true;
            }

            // The insert uses entityType's table even when the row came from the other table. The
            // method returns true even if account creation yields 0, so the caller checks
            // accountCode.
            if (dataTable && this.InsertParticipant())
            {
                participantName = participant.꽇();
                accountCode = this.CreateAccount();
                if (accountCode != 0x0L)
                {
                    this.UpdateParticipantAccount(entityType, accountCode, participantCode);
                }

                return true;
            }

            return false;
        }

        /// <summary>
        /// Inserts the participant field's values under a newly chosen code. It returns true
        /// whenever the repository call completes without throwing.
        /// </summary>
        private bool InsertParticipant()
        {
            var table = new TabelaEntidadeParticipante();
            var odbcManager = new ODBCManager();
            // NextParticipantCode must run before the insert because it can also set accountCode,
            // which CreateAccount later uses as its starting number.
            participantCode = this.NextParticipantCode();
            this.ConfigureTable(entityType, table);
            table.꽫(a.gv.꼱꼸() + table.꽒() + a.gv.꼱꾆() + table.꽒() + a.gv.꼱꽁() + table.꽒() + a.gv.꼱꽳() +
                    table.꽒() + a.gv.꼱꽛() + table.꽒() + a.gv.꼱꽑() + table.꽒() + a.gv.꼱꽂() + table.꽒() +
                    a.gv.꼱꾄() + table.꽒() + a.gv.꼱꼬() + table.꽒() + a.gv.꼱꽭());
            table.꾈(a.gv.꼱꽱());
            odbcManager.AddArgumentsValue(a.gv.꽷(), companyId);
            odbcManager.AddArgumentsValue(a.gv.꽵꽧() + table.꽒(), participantCode);
            odbcManager.AddArgumentsValue(a.gv.꽏꽟(), participant.꾈());
            odbcManager.AddArgumentsValue(a.gv.꽏꽌() + table.꽒(), participant.꼻());
            odbcManager.AddArgumentsValue(a.gv.꽏꼫() + table.꽒(), participant.꽋());
            odbcManager.AddArgumentsValue(a.gv.꽏꼱() + table.꽒(), participant.꽷());
            odbcManager.AddArgumentsValue(a.gv.꼻꽋() + table.꽒(), participant.꽇());
            odbcManager.AddArgumentsValue(a.gv.꽏꽤(), participant.꽫());
            // The record date is the local time at insert, in the same format as the other dates.
            odbcManager.AddArgumentsValue(a.gv.꼱꾖() + table.꽒(), DateTime.Now.ToString(a.gv.꼻꽕()));
            odbcManager.AddArgumentsValue(a.gv.꽏꾂() + table.꽒(), participant.꽒());
            odbcManager.AddArgumentsValue(a.gv.꽏꽖() + table.꽒(), participant.꾅());
            odbcManager.AddArgumentsValue(a.gv.꽏꾔() + table.꽒(), participant.꽰());
            odbcManager.AddArgumentsValue(a.gv.꼱꾎(), 0x4);
            repository.꽫(odbcManager, table);
            return true;
        }

        /// <summary>
        /// Picks the next code as the highest existing code plus one, or 1 when none is found. It
        /// may also align the code with the account numbering.
        /// </summary>
        private long NextParticipantCode()
        {
            var table = new TabelaEntidadeParticipante();
            var odbcManager = new ODBCManager();
            long num = 0x0L;
            this.ConfigureTable(entityType, table);
            table.꼻(a.gv.꽪꼭());
            table.꼨(a.gv.꽵꽧() + table.꽒() + a.gv.꼱꽧());
            odbcManager.AddArgumentsValue(a.gv.꽷(), companyId);
            if (repository.꽫(odbcManager, table, ref participant))
            {
                num = participant.꽀();
            }

            ++num;
            if (this.CanCreateAccount())
            {
                // Alignment applies only when account creation is allowed and the type's parameter
                // equals a.gv.꽓(); parameters are chosen for type 1 or for any other type.
                if (entityType == 0x1L ? parameters.꽇() == a.gv.꽓() : parameters.꽋() == a.gv.꽓())
                {
                    if (accountManager.꽀(accountingCompanyId, num, connection))
                    {
                        num = accountManager.꽀(accountingCompanyId, connection);
                        // Starting from the account manager's value, the code steps up by one
                        // while the repository reports true for it. For example, if 50 and 51
                        // report true, the result is 52.
                        for (; repository.꽀(companyId, num, table); ++num)
                        {
                        }
                    }

                    // The chosen code is also stored as accountCode, so CreateAccount starts from
                    // it instead of 0.
                    accountCode = num;
                }
            }

            return num;
        }

        /// <summary>
        /// Fetches company data for a 14-character document from a remote service and inserts it as
        /// a type-1 participant.
        /// </summary>
        private bool ImportFromRegistry()
        {
            var url = a.gv.꼱꾌();
            if (document.Length != 14)
            {
                return false;
            }

            // The a.gv.꼱꼤() token in the URL template is replaced by the document.
            url = url.Replace(a.gv.꼱꼤(), document);
            var client = new 꼨꼡();
            // The result data is cast to RespostaRestServico; any status other than OK ends the
            // import with false.
            var response = (global::꽀.RespostaRestServico)client.꽀(url).Dados();
            if (response.GetStatusCode() == HttpStatusCode.OK)
            {
                // The record is used only when its 꾗꽑 field equals a.gv.꼱꽙().
                var company = JsonConvert.DeserializeObject<꼨꼮>(response.GetConteudo());
                if (company.꾗꽑 == a.gv.꼱꽙())
                {
                    participant.꽒(0x1L);
                    participant.꼨(document);
                    participant.꼻(company.꾗꽂);
                    participant.꽫(company.꾗꽂);
                    participant.꽒(company.꾗꼬);
                    participant.꾈(company.꾗꾄);
                    participant.꽫(30L);
                    // Takes two characters starting at index 3; for "abcdef" this gives "de". A
                    // value shorter than five characters makes Substring throw.
                    participant.꽀(company.꾗꽱.Substring(3, 2));
                    participant.꼻(repository.꽀(company.꾗꽭));
                    if (this.InsertParticipant())
                    {
                        participantName = participant.꽇();
                        accountCode = this.CreateAccount();
                        if (accountCode != 0x0L)
                        {
                            this.UpdateParticipantAccount(entityType, accountCode, participantCode);
                        }

                        return true;
                    }
                }
            }

            return false;
        }

        /// <summary>
        /// Sets the two table identifiers for type 1 or type 2; any other type leaves the table
        /// unconfigured.
        /// </summary>
        private void ConfigureTable(long type, TabelaEntidadeParticipante table)
        {
            if (type == 0x1L)
            {
                table.꽀(a.gv.꼱꾀());
                table.꽒(a.gv.꼱꽺());
                return;
            }

            if (type == 0x2L)
            {
                table.꽀(a.gv.꼱꼞());
                table.꽒(a.gv.꼱꼢());
            }
        }

        /// <summary>
        /// Creates an account starting from the current accountCode and returns 0 when creation is
        /// not allowed.
        /// </summary>
        private long CreateAccount()
        {
            var num = accountCode;
            if (this.CanCreateAccount())
            {
                // For a participant found by FindParticipant with no account yet, the participant
                // code becomes the account number when the parameter matches and the account
                // manager's check on that code returns false.
                if (num == 0x0L && participantFound && ((entityType == 0x1L ? parameters.꽇() == a.gv.꽓() : parameters.꽋() == a.gv.꽓()) &&
                                            !accountManager.꽀(accountingCompanyId, participantCode, connection)))
                {
                    num = participantCode;
                }

                // useCode comes from the type-1 parameter or from the other type's parameter, and
                // is passed through to the account manager.
                bool useCode = entityType == 0x1L ? parameters.꾈() == a.gv.꽓() : parameters.꽷() == a.gv.꽓();
                return accountManager.꽀(accountingCompanyId, num, participantName, accountMask, useCode, connection);
            }

            return 0x0L;
        }

        /// <summary>
        /// Allows account creation only when the type's flag matches, the helper permits it, and
        /// the type's mask differs from the default.
        /// </summary>
        private bool CanCreateAccount()
        {
            bool typeEnabled = entityType == 0x1L ? parameters.꼨() == a.gv.꽓() : parameters.꽒() == a.gv.꽓();
            // The helper blocks creation only when 꼠() is true and 꽟() is false.
            bool helperAllows = !helper.꼠() || helper.꽟();
            if (typeEnabled & helperAllows)
            {
                // The mask is assigned before the default check, so accountMask changes even when
                // the method returns false.
                accountMask = entityType == 0x1L ? parameters.꼻() : parameters.꽫();
                if (accountMask != a.gv.꽵())
                {
                    return true;
                }
            }

            return false;
        }
    }

    #endregion
}
