using atendimento.Enums;

namespace 꽫
{
    /// <summary>
    /// Written from its callers (ServicoESocialOficial in ServicoESocialOficial.cs, ServicoESocialRestrito in ServicoESocialRestrito.cs, 꽇.ESocialThreadServico in ESocialThreadServico.cs): the settings
    /// of an eSocial worker (official or restricted): its group (read back by 꽀(), whose number
    /// names the worker's connection), its transfer table, two texts the flavour sets (꽫(string),
    /// 꽀(string)), the flavour's environment (꽀(int): 2 official, 1 restricted) and the working
    /// folder of its files (꼻(string)).
    /// </summary>
    public class ConfiguracaoTrabalhadorEsocial
    {
        private ExecutionGroup grupo;
        private TransferTables tabela;
        private string texto1;
        private string texto2;
        private int ambiente;
        private string pasta;

        public ExecutionGroup 꽀() => this.grupo;

        public void 꽀(ExecutionGroup grupo) => this.grupo = grupo;

        public TransferTables 꽫() => this.tabela;

        public void 꽀(TransferTables tabela) => this.tabela = tabela;

        public string 꼻() => this.texto1;

        public void 꽫(string texto) => this.texto1 = texto;

        public string 꼨() => this.texto2;

        public void 꽀(string texto) => this.texto2 = texto;

        public int 꽒() => this.ambiente;

        public void 꽀(int ambiente) => this.ambiente = ambiente;

        public string 꾈() => this.pasta;

        public void 꼻(string pasta) => this.pasta = pasta;
    }
}
