/*
 * Plain holder that pairs a DataGridView with its execution group, tab name, name, SQL text and
 * color.
 */
using System.Windows.Forms;
using atendimento.Enums;

namespace atendimento
{
    class ControlDVG
    {
        public ExecutionGroup groupid;
        public string tabname;
        public string name;
        public string sql;
        public string color;
        public DataGridView dgvObject;
    }
}
