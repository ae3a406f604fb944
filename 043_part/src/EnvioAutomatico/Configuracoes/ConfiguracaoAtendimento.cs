using System.Collections.Generic;
using System.Windows.Forms;

namespace Configuracoes
{
    /// <summary>
    /// The settings of one run of the automatic send (ProcessadorAtendimento): the run's identifier
    /// and description, the manual run's id (0 for the service's run) and its filters and cancel
    /// flag, the screen's log box, the suffix of the queries' result tables, the attachments'
    /// temporary folder, and the disk-space minimum (GiB) with the flag of whether it is available.
    /// Written from its caller; whoever starts the run fills it (Definir*).
    /// </summary>
    public class ConfiguracaoAtendimento
    {
        private int identificador;
        private string descricao;
        private int idExecucaoManual;
        private List<string> filtros = new List<string>();
        private bool cancelado;
        private RichTextBox caixaLog;
        private int sufixoTabela;
        private string pastaAnexos;
        private long espacoMinimoDisco;
        private bool espacoDiscoDisponivel = true;

        public int Identificador() => this.identificador;

        public void Identificador(int valor) => this.identificador = valor;

        public string Descricao() => this.descricao;

        public void DefinirDescricao(string valor) => this.descricao = valor;

        public int IdExecucaoManual() => this.idExecucaoManual;

        public void DefinirIdExecucaoManual(int valor) => this.idExecucaoManual = valor;

        public List<string> Filtros() => this.filtros;

        public void DefinirFiltros(List<string> valor) => this.filtros = valor ?? new List<string>();

        public bool Cancelado() => this.cancelado;

        public void DefinirCancelado(bool valor) => this.cancelado = valor;

        public RichTextBox CaixaLog() => this.caixaLog;

        public void DefinirCaixaLog(RichTextBox valor) => this.caixaLog = valor;

        public int SufixoTabela() => this.sufixoTabela;

        public void DefinirSufixoTabela(int valor) => this.sufixoTabela = valor;

        public string PastaAnexos() => this.pastaAnexos;

        public void DefinirPastaAnexos(string valor) => this.pastaAnexos = valor;

        public long EspacoMinimoDisco() => this.espacoMinimoDisco;

        public void DefinirEspacoMinimoDisco(long valor) => this.espacoMinimoDisco = valor;

        public bool EspacoDiscoDisponivel() => this.espacoDiscoDisponivel;

        public void EspacoDiscoDisponivel(bool valor) => this.espacoDiscoDisponivel = valor;
    }
}
