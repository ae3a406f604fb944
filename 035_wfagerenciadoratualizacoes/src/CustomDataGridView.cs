using System.Windows.Forms;

namespace wfa_gerenciador_atualizacoes
{
    /// <summary>The grid of the download screen; the designer sets it up like a DataGridView.</summary>
    public class CustomDataGridView : DataGridView
    {
    }
}
