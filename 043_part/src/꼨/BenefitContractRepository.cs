/*
 * Persists a benefit contract and its benefit entries through a Sybase ODBC connection, taking
 * every command text, table and column name from 꼨꽱. The constructor resolves Id from
 * TransmissionId, and that Id gates RemoveEntries and the follow-up command at the end of Update.
 * Save checks Exists, then runs Insert or Update, logs the outcome and returns 1, 2 or 0. Both of
 * those paths write one child row per entry in 꼮꽚. SaveBenefits works separately: it builds one
 * summary row per item in 꼮꾁, spreads each benefit's amounts over type-specific columns and sends
 * all the rows in one batch.
 */
using System;
using ConexoesDBODBC.ConexoesDBBase;
using ConexoesDBODBC.Sybase;
using ConexoesDBODBC.Util;

namespace 꼨 {
    public class BenefitContractRepository {
        /// <summary>
        /// Id is filled once, by LoadId in the constructor, and 0 means no row matched
        /// TransmissionId. The stored connection is used only by LoadId; the other methods take
        /// their connection as a parameter.
        /// </summary>
        private long id;  private Guid transmissionId;  private MultiConexaoSybase connection;  public long Id {
            get {
                return id;
            }
            set {
                id = value;
            }
        }

        public Guid TransmissionId {
            get {
                return transmissionId;
            }
            set {
                transmissionId = value;
            }
        }

        public ConexoesDBODBC.Sybase.MultiConexaoSybase Connection {
            get {
                return connection;
            }
            set {
                connection = value;
            }
        }

        /// <summary>
        /// The constructor queries the database, so a failing connection or a non-numeric id value
        /// makes it throw. TransmissionId must be assigned before LoadId runs because it is the
        /// query argument.
        /// </summary>
        public BenefitContractRepository(Guid transmissionId, ConexoesDBODBC.Sybase.MultiConexaoSybase connection) {
            TransmissionId = transmissionId;
            Connection = connection;
            Id = LoadId();
        }

        private long LoadId() {
            ConexoesDBODBC.Util.ODBCManager query = new ConexoesDBODBC.Util.ODBCManager {
                CommandModel = 꼨꽱.꽀(),  TableName = 꼨꽱.꼰()}
            ;
            query.AddArgumentsValue(꼨꽱.꽗(), TransmissionId);
            using (System.Data.DataTable table = Connection.GetDataTable(query, true)) {
                // Only the first row counts, and long.Parse throws on empty or non-numeric text
                // instead of falling back to 0.
                if (table.Rows.Count > 0) return long.Parse(table.Rows[0][꼨꽱.꼴()].ToString());
            }

            return 0;
        }

        internal void RemoveEntries(ConexoesDBODBC.Sybase.MultiConexaoSybase connection) {
            // No row matched TransmissionId at construction, so there is nothing keyed on Id to
            // remove.
            if (Id <= 0) return;
            ConexoesDBODBC.Util.ODBCManager command = new ODBCManager {
                CommandModel = 꼨꽱.꽫(),  TableName = 꼨꽱.꾐()}
            ;
            command.AddArgumentsValue(꼨꽱.꼴(), Id);
            ((ConexaoDBODBC)connection).ExecuteCommand(command, true);
        }

        /// <summary>
        /// Returns 1 when a new contract was inserted, 2 when an existing one was updated and 0
        /// when the chosen path reported failure. Each outcome is written to the event log, with
        /// the contract's 꼮꼡 value formatted into the message.
        /// </summary>
        internal long Save(꼨꽍 contract, ConexoesDBODBC.Sybase.MultiConexaoSybase connection) {
            // operation records which path ran so that the log message and the return value can
            // tell an insert from an update.
            bool succeeded;  long operation;  if (!Exists(contract, connection)) {
                succeeded = Insert(contract, connection);
                operation = 1;
            }
            else {
                succeeded = Update(contract, connection);
                operation = 2;
            }

            if (succeeded) global::꽀.EventLogServico.IncluirLog(operation == 1 ? 꼨꽱.꼻(contract.꼮꽞.꼮꽝.꼮꼡.ToString()) : 꼨꽱.꽀(contract.꼮꽞.꼮꽝.꼮꼡.ToString()),  System.Threading.Thread.CurrentThread.Name,  a.gv.꽤꽽(),  a.gv.꾓(),  connection);
            else {
                // On failure the log uses a different message and category, and the method returns
                // 0 instead of operation.
                global::꽀.EventLogServico.IncluirLog(operation == -1 ? 꼨꽱.꼨(contract.꼮꽞.꼮꽝.꼮꼡.ToString()) : 꼨꽱.꽫(contract.꼮꽞.꼮꽝.꼮꼡.ToString()),  System.Threading.Thread.CurrentThread.Name,  a.gv.꽤꽘(),  a.gv.꽤꼝(),  connection);
                return 0;
            }

            return operation;
        }

        /// <summary>
        /// Loads the existing rows for contract key 꼮꼟 and overwrites their columns from the
        /// contract. For each row it clears and rewrites the benefit children, and then it writes
        /// the edited table back. Any exception from the queries, the child commands or the
        /// write-back is swallowed and returned as false, so Save logs a failure without the cause.
        /// </summary>
        private bool Update(꼨꽍 contract, ConexoesDBODBC.Sybase.MultiConexaoSybase connection) {
            try {
                ConexoesDBODBC.Util.ODBCManager query = new ConexoesDBODBC.Util.ODBCManager {
                    CommandModel = 꼨꽱.꼨(),  TableName = 꼨꽱.꾐()}
                ;
                query.AddArgumentsValue(꼨꽱.꽼(), contract.꼮꼟);
                using (System.Data.DataTable table = connection.GetDataTable(query, true)) {
                    foreach (System.Data.DataRow row in table.Rows) {
                        row[꼨꽱.꼱()] = contract.꼮꽕;
                        row[꼨꽱.꽼()] = contract.꼮꼟;
                        row[꼨꽱.꽎()] = contract.꼮꼶;
                        row[꼨꽱.꼹()] = contract.꼮꽞.꼮꽝.꼮꼡;
                        row[꼨꽱.꾔()] = contract.꼮꽞.꼮꽝.꼮꼯;
                        row[꼨꽱.꽢()] = contract.꼮꽞.꼮꽝.꼮꼿;
                        row[꼨꽱.꾋()] = contract.꼮꽞.꼮꽝.꼮꽔;
                        row[꼨꽱.꽐()] = contract.꼮꽞.꼮꽝.꼮꽉;
                        row[꼨꽱.꼥()] = contract.꼮꽞.꼮꽝.꼮꼷;
                        row[꼨꽱.꼺()] = contract.꼮꽞.꼮꽝.꼮꼼;
                        row[꼨꽱.꽵()] = contract.꼮꽞.꼮꽝.꼮꽓;
                        row[꼨꽱.꼦()] = contract.꼮꽞.꼮꽝.꼮꼪;
                        // Converted to decimal here, while Insert passes 꼮꽨 unchanged.
                        row[꼨꽱.꼮()] = Convert.ToDecimal(contract.꼮꽞.꼮꽝.꼮꽨);
                        ConexoesDBODBC.Util.ODBCManager clearCommand = new ODBCManager {
                            CommandModel = 꼨꽱.꾈(),  TableName = 꼨꽱.꾐()}
                        ;
                        clearCommand.AddArgumentsValue(꼨꽱.꽼(), row[꼨꽱.꽼()]);
                        ((ConexaoDBODBC)connection).ExecuteCommand(clearCommand, true);
                        // A negative result from the clear command skips re-inserting benefits for
                        // that row, but the row's column edits are still written back below.
                        if (!(((ConexaoDBODBC)connection).ExecuteCommand(clearCommand, true) >= 0)) continue;
                        foreach (꼨꽃 benefit in contract.꼮꽞.꼮꽝.꼮꽚) {
                            ConexoesDBODBC.Util.ODBCManager benefitCommand = new ODBCManager {
                                CommandModel = 꼨꽱.꽷(),  TableName = 꼨꽱.꾃()}
                            ;
                            benefitCommand.AddArgumentsValue(꼨꽱.꽼(), contract.꼮꼟);
                            benefitCommand.AddArgumentsValue(꼨꽱.꽆(), global::꽫.꽫꽈.꽀<atendimento.Transmissao.Enums.BenefitContract>(benefit.꼮꽳));
                            // Benefit amounts arrive as text in hundredths, so "1250" is stored as
                            // 12.50; text that doesn't parse as a decimal is stored as 0.
                            benefitCommand.AddArgumentsValue(꼨꽱.꽏(), decimal.TryParse(benefit.꼮꽛, out decimal value) ? value / 100 : 0);
                            ((ConexaoDBODBC)connection).ExecuteCommand(benefitCommand, true);
                        }
                    }

                    ((ConexaoDBODBC)connection).UpdateDataTable(table, query, true);
                }
                // Runs only when the contract's 꼮꽓 flag is false and a row matched TransmissionId
                // at construction. This command is keyed on Id, not on the contract key.
                if (!contract.꼮꽞.꼮꽝.꼮꽓 && Id > 0) {
                    ConexoesDBODBC.Util.ODBCManager idCommand = new ODBCManager {
                        CommandModel = 꼨꽱.꼻(),  TableName = 꼨꽱.꾐()}
                    ;
                    idCommand.AddArgumentsValue(꼨꽱.꼴(), Id);
                    ((ConexaoDBODBC)connection).ExecuteCommand(idCommand, true);
                }

                return true;
            }
            catch (Exception) {
                return false;
            }
        }

        /// <summary>
        /// Returns false only when the main insert reports no affected rows. The results of the
        /// benefit inserts that follow are not checked, and exceptions are not caught here, so they
        /// propagate through Save.
        /// </summary>
        private bool Insert(꼨꽍 contract, ConexoesDBODBC.Sybase.MultiConexaoSybase connection) {
            ConexoesDBODBC.Util.ODBCManager command = new ConexoesDBODBC.Util.ODBCManager {
                CommandModel = 꼨꽱.꽒(),  TableName = 꼨꽱.꾐()}
            ;
            command.AddArgumentsValue(꼨꽱.꼱(), contract.꼮꽕);
            command.AddArgumentsValue(꼨꽱.꽼(), contract.꼮꼟);
            command.AddArgumentsValue(꼨꽱.꽎(), contract.꼮꼶);
            command.AddArgumentsValue(꼨꽱.꼹(), contract.꼮꽞.꼮꽝.꼮꼡);
            command.AddArgumentsValue(꼨꽱.꾔(), contract.꼮꽞.꼮꽝.꼮꼯);
            command.AddArgumentsValue(꼨꽱.꽢(), contract.꼮꽞.꼮꽝.꼮꼿);
            command.AddArgumentsValue(꼨꽱.꾋(), contract.꼮꽞.꼮꽝.꼮꽔);
            command.AddArgumentsValue(꼨꽱.꽐(), contract.꼮꽞.꼮꽝.꼮꽉);
            command.AddArgumentsValue(꼨꽱.꼥(), contract.꼮꽞.꼮꽝.꼮꼷);
            command.AddArgumentsValue(꼨꽱.꼺(), contract.꼮꽞.꼮꽝.꼮꼼);
            command.AddArgumentsValue(꼨꽱.꽵(), contract.꼮꽞.꼮꽝.꼮꽓);
            command.AddArgumentsValue(꼨꽱.꼦(), contract.꼮꽞.꼮꽝.꼮꼪);
            command.AddArgumentsValue(꼨꽱.꼮(), contract.꼮꽞.꼮꽝.꼮꽨);
            if (!(((ConexaoDBODBC)connection).ExecuteCommand(command, true) > 0)) return false;
            // Uses the same child-row loop as Update, with the same hundredths conversion of each
            // amount.
            foreach (꼨꽃 benefit in contract.꼮꽞.꼮꽝.꼮꽚) {
                ConexoesDBODBC.Util.ODBCManager benefitCommand = new ODBCManager {
                    CommandModel = 꼨꽱.꽷(),  TableName = 꼨꽱.꾃()}
                ;
                benefitCommand.AddArgumentsValue(꼨꽱.꽼(), contract.꼮꼟);
                benefitCommand.AddArgumentsValue(꼨꽱.꽆(), global::꽫.꽫꽈.꽀<atendimento.Transmissao.Enums.BenefitContract>(benefit.꼮꽳));
                benefitCommand.AddArgumentsValue(꼨꽱.꽏(), decimal.TryParse(benefit.꼮꽛, out decimal value) ? value / 100 : 0);
                ((ConexaoDBODBC)connection).ExecuteCommand(benefitCommand, true);
            }

            return true;
        }

        /// <summary>
        /// Reads a count column from the first result row. No rows, a non-numeric value or a count
        /// of 0 all mean the contract is treated as new.
        /// </summary>
        private bool Exists(꼨꽍 contract, MultiConexaoSybase connection) {
            ConexoesDBODBC.Util.ODBCManager query = new ODBCManager {
                CommandModel = 꼨꽱.꽇(),  TableName = 꼨꽱.꾐()}
            ;
            query.AddArgumentsValue(꼨꽱.꽼(), contract.꼮꼟);
            using (System.Data.DataTable table = connection.GetDataTable(query, true)) {
                if (table.Rows.Count > 0) return int.TryParse(table.Rows[0][꼨꽱.꾑()].ToString(), out int count) && count > 0;
            }
            return false;
        }

        /// <summary>
        /// Unlike Save, this path never updates existing rows; it only appends new ones.
        /// </summary>
        public bool SaveBenefits(꼨꽍 contract, ConexoesDBODBC.Sybase.MultiConexaoSybase connection) {
            return InsertBenefits(contract, connection);
        }

        /// <summary>
        /// The query supplies the table that new rows are added to. Rows are staged in that table's
        /// DataSet and sent in a single UpdateDataSet call, so nothing reaches the database until
        /// every item has been mapped. An error anywhere is logged with its message, and the method
        /// returns false.
        /// </summary>
        private bool InsertBenefits(꼨꽍 contract, ConexoesDBODBC.Sybase.MultiConexaoSybase connection) {
            int divisor = 100;
            try {
                ConexoesDBODBC.Util.ODBCManager query = new ODBCManager {
                    CommandModel = 꼨꽱.꼵(),  TableName = 꼨꽱.꽍()}
                ;
                using (System.Data.DataTable table = connection.GetDataTable(query, true)) {
                    var dataSet = table.DataSet;
                    // reference and referenceDate are read once and copied into every row built
                    // below.
                    var reference = contract.꼮꽞.꼮꽝.꼮꽅;
                    var referenceDate = contract.꼮꽞.꼮꽝.꼮꽧;
                    // One row is built per item. Benefit columns that no entry sets keep the new
                    // row's default value.
                    foreach (꼨꽮 item in contract.꼮꽞.꼮꽝.꼮꾁) {
                        var row = dataSet.Tables[query.TableName].NewRow();
                        row[꼨꽱.꼱()] = contract.꼮꽕;
                        row[꼨꽱.꼣()] = contract.꼮꼶;
                        row[꼨꽱.꼾()] = contract.꼮꼟;
                        row[꼨꽱.꼩()] = item.꼮꼭;
                        row[꼨꽱.꽌()] = referenceDate;
                        row[꼨꽱.꽟()] = reference;
                        foreach (꼨꽣 benefit in item.꼮꼛) {
                            // Enum.TryParse also accepts numeric text such as "999", so IsDefined
                            // is needed to reject values outside the enum. An unrecognised benefit
                            // is logged and skipped, but its item's row is still added.
                            if (!Enum.TryParse(benefit.꼮꼸, true, out atendimento.Transmissao.Enums.BenefitContract benefitType) || !Enum.IsDefined(typeof(atendimento.Transmissao.Enums.BenefitContract), benefitType)) {
                                global::꽀.EventLogServico.IncluirLog(string.Format(a.gv.꽤꽶(), benefit.꼮꼸, contract.꼮꽕), System.Threading.Thread.CurrentThread.Name, a.gv.꽤꽊(), a.gv.꼢(), connection);
                                continue;
                            }
                            // Each type fills its own pair of columns, or a single column for the
                            // last four types. A type that repeats within one item overwrites the
                            // earlier value.
                            switch (benefitType) {
                                case atendimento.Transmissao.Enums.BenefitContract.VALE_ALIMENTACAO:
                                    // Amounts are divided by 100 to turn hundredths into units.
                                    // The first three cases divide the nullable value directly,
                                    // while the later cases substitute 0 for a missing amount
                                    // first.
                                    row[꼨꽱.꾂()] = benefit.꼮꾆 / divisor;
                                    row[꼨꽱.꽖()] = benefit.꼮꽁 / divisor;
                                    break;
                                case atendimento.Transmissao.Enums.BenefitContract.VALE_REFEICAO:
                                    row[꼨꽱.꼫()] = benefit.꼮꾆 / divisor;
                                    row[꼨꽱.꽤()] = benefit.꼮꽁 / divisor;
                                    break;
                                case atendimento.Transmissao.Enums.BenefitContract.VR_VA:
                                    row[꼨꽱.꾗()] = benefit.꼮꾆 / divisor;
                                    row[꼨꽱.꽯()] = benefit.꼮꽁 / divisor;
                                    break;
                                case atendimento.Transmissao.Enums.BenefitContract.VA_PAT:
                                    row[꼨꽱.꽻()] = benefit.꼮꾆.GetValueOrDefault() / 100;
                                    row[꼨꽱.꽥()] = benefit.꼮꽁.GetValueOrDefault() / 100;
                                    break;
                                case atendimento.Transmissao.Enums.BenefitContract.VR_PAT:
                                    row[꼨꽱.꽸()] = benefit.꼮꾆.GetValueOrDefault() / 100;
                                    row[꼨꽱.꼚()] = benefit.꼮꽁.GetValueOrDefault() / 100;
                                    break;
                                case atendimento.Transmissao.Enums.BenefitContract.MOBILIDADE:
                                    row[꼨꽱.꽹()] = benefit.꼮꾆.GetValueOrDefault() / 100;
                                    row[꼨꽱.꽜()] = benefit.꼮꽁.GetValueOrDefault() / 100;
                                    break;
                                case atendimento.Transmissao.Enums.BenefitContract.SAUDE:
                                    row[꼨꽱.꽾()] = benefit.꼮꾆.GetValueOrDefault() / 100;
                                    row[꼨꽱.꾍()] = benefit.꼮꽁.GetValueOrDefault() / 100;
                                    break;
                                case atendimento.Transmissao.Enums.BenefitContract.HOME_OFFICE:
                                    row[꼨꽱.꼳()] = benefit.꼮꾆.GetValueOrDefault() / 100;
                                    break;
                                case atendimento.Transmissao.Enums.BenefitContract.COMBUSTIVEL:
                                    row[꼨꽱.꼙()] = benefit.꼮꾆.GetValueOrDefault() / 100;
                                    break;
                                case atendimento.Transmissao.Enums.BenefitContract.EDUCACAO:
                                    row[꼨꽱.꽡()] = benefit.꼮꾆.GetValueOrDefault() / 100;
                                    break;
                                case atendimento.Transmissao.Enums.BenefitContract.PREMIACAO:
                                    row[꼨꽱.꽽()] = benefit.꼮꾆.GetValueOrDefault() / 100;
                                    break;
                                // Reached by enum members that pass IsDefined but have no column
                                // here. Here continue moves to the next benefit, with the same
                                // effect a break would have.
                                default:
                                    global::꽀.EventLogServico.IncluirLog(string.Format(a.gv.꽤꽲(), benefitType, contract.꼮꽕), System.Threading.Thread.CurrentThread.Name, a.gv.꽤꾇(), a.gv.꼢(), connection);
                                    continue;
                            }
                        }

                        dataSet.Tables[query.TableName].Rows.Add(row);
                    }

                    // Sends every staged row in one call. If this throws, the success log is
                    // skipped and the catch returns false.
                    connection.UpdateDataSet(dataSet, query, true);

                    global::꽀.EventLogServico.IncluirLog(꼨꽱.꽋(string.Format(a.gv.꽤꽴(), referenceDate, contract.꼮꽞.꼮꽝.꼮꽅) + string.Format(a.gv.꽤꾕(), Id)),  System.Threading.Thread.CurrentThread.Name,  a.gv.꽤꽬(),  a.gv.꾓(),  connection);
                    return true;
                }
            }
            catch (Exception e) {
                global::꽀.EventLogServico.IncluirLog(꼨꽱.꽰(e.Message),  System.Threading.Thread.CurrentThread.Name,  a.gv.꽤꽕(),  a.gv.꽤꼝(),  connection);
                return false;
            }
        }
    }
}
