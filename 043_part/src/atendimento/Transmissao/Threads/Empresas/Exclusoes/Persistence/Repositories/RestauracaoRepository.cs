using System;
using System.Data;
using atendimento.Transmissao.Threads.Empresas.Exclusoes.Domain.Entities;
using atendimento.Transmissao.Threads.Empresas.Exclusoes.Models;
using ConexoesDBODBC.Sybase;
using ConexoesDBODBC.Util;

namespace atendimento.Transmissao.Threads.Empresas.Exclusoes.Persistence.Repositories
{
    /// <summary>
    /// The scheduled restorations: the first one in a situation, saving one's situation and dates,
    /// and recording a failed run's error (commands of the hidden texts of the restoration).
    /// </summary>
    public class RestauracaoRepository
    {
        private readonly MultiConexaoSybase conexao;

        public RestauracaoRepository(MultiConexaoSybase conexao)
        {
            this.conexao = conexao;
        }

        /// <summary>Null when no restoration is in that situation.</summary>
        public RestauracaoCliente ObterPorSituacao(SituacaoExclusao situacao)
        {
            ODBCManager consulta = new ODBCManager { CommandModel = TextosRestauracao.SelectRestauracaoPorSituacao(), TableName = TextosRestauracao.TabelaRestauracao() };
            consulta.AddArgumentsValue(TextosRestauracao.ParametroSituacao(), (int)situacao);
            using (DataTable tabela = this.conexao.GetDataTable(consulta, false))
            {
                if (tabela.Rows.Count == 0)
                {
                    return null;
                }
                DataRow linha = tabela.Rows[0];
                return new RestauracaoCliente
                {
                    Codigo = Convert.ToInt32(linha[TextosRestauracao.ColunaCodigo()]),
                    Nome = Convert.ToString(linha[TextosRestauracao.ColunaNome()]),
                    Situacao = situacao
                };
            }
        }

        public void Atualizar(RestauracaoCliente restauracao)
        {
            ODBCManager comando = new ODBCManager { CommandModel = TextosRestauracao.UpdateRestauracao(), TableName = TextosRestauracao.TabelaRestauracao() };
            comando.AddArgumentsValue(TextosRestauracao.ParametroSituacao(), (int)restauracao.Situacao);
            comando.AddArgumentsValue(TextosRestauracao.ParametroDataInicio(), (object)restauracao.DataInicio ?? DBNull.Value);
            comando.AddArgumentsValue(TextosRestauracao.ParametroDataFim(), (object)restauracao.DataFim ?? DBNull.Value);
            comando.AddArgumentsValue(TextosRestauracao.ParametroMensagem(), (object)restauracao.MensagemErro ?? DBNull.Value);
            comando.AddArgumentsValue(TextosRestauracao.ParametroCodigo(), restauracao.Codigo);
            this.conexao.ExecuteCommand(comando, false);
        }

        public void RegistrarErro(RestauracaoCliente restauracao)
        {
            ODBCManager comando = new ODBCManager { CommandModel = TextosRestauracao.InsertErroRestauracao(), TableName = TextosRestauracao.TabelaErroRestauracao() };
            comando.AddArgumentsValue(TextosRestauracao.ParametroCodigo(), restauracao.Codigo);
            comando.AddArgumentsValue(TextosRestauracao.ParametroMensagem(), restauracao.Excecao == null ? restauracao.MensagemErro : restauracao.Excecao.ToString());
            this.conexao.ExecuteCommand(comando, false);
        }
    }
}
