/*
 * Loads one configuration row for a company, group and setting code and exposes it through
 * read-only accessors. The constructor runs the query on the given connection with true for its
 * transaction argument. When a row exists it copies thirteen columns into fields, and it records
 * whether one did; the connection is not kept. Five boolean accessors compare a stored flag with
 * one shared value, while 꽒 and 꾅 compare with another, with 꾅 testing for inequality.
 */
using ConexoesDBODBC.Sybase;
using ConexoesDBODBC.Util;
using System;
using System.Data;
using System.Text;

namespace 꼨
{
    public class 꼨꽨
    {
        private int secondNumber;
        private long companyCode;
        private long groupCode;
        private long settingCode;
        private bool found;
        private string text;
        private string firstFlag;
        private string blockedFlag;
        private string secondFlag;
        private string thirdFlag;
        private string fourthFlag;
        private string fifthFlag;
        private string sixthFlag;
        private int firstNumber;

        public 꼨꽨(long company, long group, MultiConexaoSybase connection, long setting)
        {
            StringBuilder query = new StringBuilder();

            query.Append(a.gv.꼫꼹());
            query.Append(a.gv.꼫꼺());
            query.Append(a.gv.꼫꼥());
            query.Append(a.gv.꼫꼦());
            query.Append(a.gv.꼫꽆());
            query.Append(a.gv.꼫꽏());
            query.Append(a.gv.꼫꾑());
            query.Append(a.gv.꼫꼱());
            query.Append(a.gv.꼫꾊());
            query.Append(a.gv.꼫꽟());
            query.Append(a.gv.꼫꽌());
            query.Append(a.gv.꼫꼫());
            query.Append(a.gv.꼫꽤());
            query.Append(a.gv.꼫꾂());
            query.Append(a.gv.꼫꽖());
            query.Append(a.gv.꼫꾔());

            ODBCManager odbcManager = new ODBCManager
            {
                CommandModel = query.ToString(),
                TableName = a.gv.꼱꽄()
            };
            odbcManager.AddArgumentsValue(a.gv.꼱꼲(), group.ToString());
            odbcManager.AddArgumentsValue(a.gv.꽏꽇(), setting.ToString());
            odbcManager.AddArgumentsValue(a.gv.꽷(), company.ToString());

            using (DataTable dataTable = connection.GetDataTable(odbcManager, true))
            {
                // Only the first row is read if several match; numeric columns must be non-null,
                // since Convert.ToInt64 and ToInt32 throw InvalidCastException on a database null.
                if (dataTable.Rows.Count > 0)
                {
                    // The codes are taken from the returned row, not from the constructor
                    // arguments.
                    this.companyCode = Convert.ToInt64(dataTable.Rows[0][a.gv.꼫꽢()]);
                    this.groupCode = Convert.ToInt64(dataTable.Rows[0][a.gv.꼫꾋()]);
                    this.settingCode = Convert.ToInt64(dataTable.Rows[0][a.gv.꼫꽐()]);
                    this.blockedFlag = Convert.ToString(dataTable.Rows[0][a.gv.꼫꼾()]);
                    this.secondFlag = Convert.ToString(dataTable.Rows[0][a.gv.꼫꼩()]);
                    this.thirdFlag = Convert.ToString(dataTable.Rows[0][a.gv.꼫꼘()]);
                    this.fourthFlag = Convert.ToString(dataTable.Rows[0][a.gv.꼫꼣()]);
                    this.fifthFlag = Convert.ToString(dataTable.Rows[0][a.gv.꼫꼮()]);
                    this.sixthFlag = Convert.ToString(dataTable.Rows[0][a.gv.꼫꾗()]);
                    this.firstNumber = Convert.ToInt32(dataTable.Rows[0][a.gv.꼫꽯()]);
                    this.firstFlag = Convert.ToString(dataTable.Rows[0][a.gv.꼫꽻()]);
                    this.text = Convert.ToString(dataTable.Rows[0][a.gv.꼫꽥()]);
                    this.secondNumber = Convert.ToInt32(dataTable.Rows[0][a.gv.꼫꽸()]);
                }

                // This is set whatever the row count; with no row, the strings stay null and the
                // numbers stay 0.
                this.found = dataTable.Rows.Count > 0;
            }
        }

        /// <summary>
        /// When this is false, every other accessor returns a field default rather than loaded
        /// data.
        /// </summary>
        public bool 꽀()
        {
            return this.found;
        }

        public long 꽫()
        {
            return this.companyCode;
        }

        public long 꼻()
        {
            return this.groupCode;
        }

        public long 꼨()
        {
            return this.settingCode;
        }

        /// <summary>
        /// Compares with a different value from the five flag checks that follow.
        /// </summary>
        public bool 꽒()
        {
            return this.blockedFlag == a.gv.꼻꽽();
        }

        public bool 꾈()
        {
            return this.firstFlag == a.gv.꽓();
        }

        public bool 꽷()
        {
            return this.secondFlag == a.gv.꽓();
        }

        public bool 꽇()
        {
            return this.thirdFlag == a.gv.꽓();
        }

        public bool 꽋()
        {
            return this.fourthFlag == a.gv.꽓();
        }

        public bool 꽰()
        {
            return this.fifthFlag == a.gv.꽓();
        }

        /// <summary>
        /// Being an inequality, this returns true for a null flag (no row found) as long as the
        /// compared value is not null, while the equality checks return false in that case.
        /// </summary>
        public bool 꾅()
        {
            return this.sixthFlag != a.gv.꼻꽽();
        }

        public int 꼲()
        {
            return this.firstNumber;
        }

        public string 꽿()
        {
            return this.text;
        }

        public int 꾉()
        {
            return this.secondNumber;
        }
    }
}
