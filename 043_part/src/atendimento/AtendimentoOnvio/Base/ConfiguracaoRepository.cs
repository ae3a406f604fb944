using atendimento.AtendimentoOnvio.Core;
using atendimento.AtendimentoOnvio.Custos.Banco;
using ConexoesDBODBC.Sybase;
using ConexoesDBODBC.Util;

namespace atendimento.AtendimentoOnvio.Base
{
    /// <summary>
    /// The office's session settings (DadosSessaoCompany, the row whose key is 1): the modules the
    /// office has, as the cost module's cleanup checks them.
    /// </summary>
    public class ConfiguracaoRepository
    {
        private readonly MultiConexaoSybase conexao;

        public ConfiguracaoRepository(MultiConexaoSybase pConexao)
        {
            this.conexao = pConexao;
        }

        /// <summary>The office's session row; null when there is none.</summary>
        public DadosSessaoCompany ObterSessao()
        {
            DadosSessaoCompany sessao = new DadosSessaoCompany { Id = 1 };
            ODBCManager odbcManager = new ODBCManager
            {
                CommandModel = sessao.BuildSelect(false),
                TableName = StringsValue._strTableGEONVIO_DADOS_SESSAO_COMPANY
            };
            using (var tabela = this.conexao.GetDataTable(odbcManager, false))
            {
                if (tabela.Rows.Count == 0)
                {
                    return null;
                }
                sessao = new DadosSessaoCompany { Id = 1 };
                sessao.LoadFromRow(tabela.Rows[0]);
                return sessao;
            }
        }

        public bool ValidaModuloCustos()
        {
            DadosSessaoCompany sessao = this.ObterSessao();
            return sessao != null && sessao.PossuiModuloCustos == true;
        }
    }
}
