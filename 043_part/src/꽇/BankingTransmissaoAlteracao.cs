using System;
using System.Collections.Generic;
using System.Data;
using ConexoesDBODBC.Sybase;
using ConexoesDBODBC.Util;
using atendimento.Transmissao.Banking.Request;

namespace 꽇
{
    /// <summary>
    /// One of the two banking transmission steps ProcessadorIntegracaoBancaria runs (after BankingTransmissaoInclusao): it sends
    /// the other records the integration log marks as inconsistent (the second count), sent as changes to the records already there. Each row after the last id transferred goes to the banking API as JSON (its columns as
    /// members) with PATCH, the request is recorded (GravarRequisicao), and a row the API accepted is
    /// marked transferred (GravarControleTransferencia).
    /// Written from its caller on the base BankingTransmissaoBase (newStructerFiles.cs). The query
    /// of the rows, the transfer table and the API address are
    /// not in the project: the class's own table (Texto) fails at run time.
    /// </summary>
    public class BankingTransmissaoAlteracao : 꽷.BankingTransmissaoBase
    {
        public BankingTransmissaoAlteracao(MultiConexaoSybase conexao, MultiConexaoSybase conexaoTransferencia, 꽋.ClienteIntegracaoBancaria cliente, LogIntegracaoBancaria log)
            : base(conexao, conexaoTransferencia, cliente, log)
        {
        }

        /// <summary>The name ProcessadorIntegracaoBancaria runs the step by.</summary>
        public void 꽀()
        {
            this.Executar();
        }

        public override void Executar()
        {
            atendimento.Enums.TransferTables tabela = (atendimento.Enums.TransferTables)int.Parse(Texto(1));
            long ultimoId = this.ObterUltimoIdTransferido(tabela);
            string endereco = Texto(2);

            ODBCManager consulta = new ODBCManager { CommandModel = Texto(0), TableName = "TRANSMISSAO_BANKING" };
            consulta.AddArgumentsValue("ID", ultimoId);
            using (DataTable linhas = this.GetConexao().GetDataTable(consulta, false))
            {
                foreach (DataRow linha in linhas.Rows)
                {
                    Dictionary<string, object> conteudo = new Dictionary<string, object>();
                    foreach (DataColumn coluna in linhas.Columns)
                    {
                        conteudo[coluna.ColumnName] = linha[coluna] == DBNull.Value ? null : linha[coluna];
                    }
                    long id = Convert.ToInt64(linha[0]);

                    global::꽀.ResultadoOperacao retorno = this.EnviarRequisicao(conteudo, endereco, Method.PATCH);
                    global::꽀.RespostaRestServico resposta = retorno.Dados() as global::꽀.RespostaRestServico;
                    this.GravarRequisicao(Guid.NewGuid(), endereco, Newtonsoft.Json.JsonConvert.SerializeObject(conteudo),
                        resposta != null ? resposta.GetConteudo() : retorno.Mensagem(), Method.PATCH, retorno.Sucesso() ? 1L : 2L);
                    if (retorno.Sucesso())
                    {
                        this.GravarControleTransferencia(tabela, id);
                    }
                }
            }
        }

        /// <summary>
        /// This class's SQL, transfer table and address: values the project does not have (not one of the product's
        /// hidden tables), so reading an entry fails plainly.
        /// </summary>
        private static string Texto(int index)
        {
            throw new System.NotSupportedException("꽇.BankingTransmissaoAlteracao: o valor " + index + " (SQL, endereço ou texto) não faz parte do projeto.");
        }
    }
}
