using System;
using System.Collections.Generic;
using System.Data;
using ConexoesDBODBC.Sybase;
using ConexoesDBODBC.Util;

namespace 꼻
{
    /// <summary>
    /// Written from its caller (ProcessadorApuracaoCbs): the CBS assessment queue. 꽀(conexao) reads
    /// the pending items, 꽀(conexao, codigo) marks one done and 꽀(conexao, codigo, tentativas)
    /// records a failed attempt (the attempts become tentativas + 1). Where the queue is is not
    /// known: its commands and column names are not in the project, so reading the
    /// queue fails there.
    /// </summary>
    public class FilaApuracaoCbs
    {
        public List<ItemFilaApuracaoCbs> 꽀(MultiConexaoSybase conexao)
        {
            List<ItemFilaApuracaoCbs> itens = new List<ItemFilaApuracaoCbs>();
            ODBCManager consulta = new ODBCManager { CommandModel = Texto(0), TableName = "FILA_APURACAO_CBS" };
            using (DataTable tabela = conexao.GetDataTable(consulta, false))
            {
                foreach (DataRow linha in tabela.Rows)
                {
                    itens.Add(new ItemFilaApuracaoCbs(
                        Convert.ToInt64(linha[Texto(3)]),
                        Convert.ToInt64(linha[Texto(4)]),
                        linha[Texto(5)] == DBNull.Value ? 0 : Convert.ToInt32(linha[Texto(5)]),
                        linha[Texto(6)] == DBNull.Value ? null : linha[Texto(6)].ToString()));
                }
            }
            return itens;
        }

        public void 꽀(MultiConexaoSybase conexao, long codigo)
        {
            ODBCManager comando = new ODBCManager { CommandModel = Texto(1) };
            comando.AddArgumentsValue(Texto(3), codigo);
            conexao.ExecuteCommand(comando, false);
        }

        public void 꽀(MultiConexaoSybase conexao, long codigo, int tentativas)
        {
            ODBCManager comando = new ODBCManager { CommandModel = Texto(2) };
            comando.AddArgumentsValue(Texto(5), tentativas + 1);
            comando.AddArgumentsValue(Texto(3), codigo);
            conexao.ExecuteCommand(comando, false);
        }

        /// <summary>
        /// This class's SQL and texts: values the project does not have (not one of the product's
        /// hidden tables), so reading an entry fails plainly.
        /// </summary>
        private static string Texto(int index)
        {
            throw new System.NotSupportedException("꼻.FilaApuracaoCbs: o valor " + index + " (SQL, endereço ou texto) não faz parte do projeto.");
        }
    }
}
