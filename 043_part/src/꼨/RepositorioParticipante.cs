using System;
using System.Data;
using ConexoesDBODBC.ConexoesDBBase;
using ConexoesDBODBC.Sybase;
using ConexoesDBODBC.Util;

namespace 꼨
{
    /// <summary>
    /// Runs the participant commands that STP_DominioPay (ResolvedorContaParticipante) builds in a TabelaEntidadeParticipante (the entity table, its
    /// column suffix and its select/update/insert texts) and reads the found participant back,
    /// written from that caller. Column names are the caller's: the service's fragments (a.gv) with
    /// the table's suffix. The code-in-use check and the municipalities need the product's SQL and
    /// table, which are not in the project: they fail plainly.
    /// </summary>
    public class RepositorioParticipante
    {
        private readonly MultiConexaoSybase conexao;

        public RepositorioParticipante(MultiConexaoSybase conexao)
        {
            this.conexao = conexao;
        }

        /// <summary>
        /// Runs the table's select; when a row comes back the participant's code, account and name
        /// are read from it.
        /// </summary>
        public bool 꽀(ODBCManager comando, TabelaEntidadeParticipante tabela, ref ParticipanteContabil participante)
        {
            comando.CommandModel = tabela.Consulta();
            comando.TableName = tabela.꽀();
            using (DataTable dados = this.conexao.GetDataTable(comando, true))
            {
                if (dados.Rows.Count == 0)
                {
                    return false;
                }

                DataRow linha = dados.Rows[0];
                participante.Carregar(
                    Convert.ToInt64(linha[a.gv.꽵꽧() + tabela.꽒()]),
                    linha[a.gv.꽏꾊()] == DBNull.Value ? 0L : Convert.ToInt64(linha[a.gv.꽏꾊()]),
                    Convert.ToString(linha[a.gv.꼻꽋() + tabela.꽒()]));
                return true;
            }
        }

        /// <summary>
        /// Runs the table's select of the highest participant code; when a row comes back the code is
        /// read from it.
        /// </summary>
        public bool 꽫(ODBCManager comando, TabelaEntidadeParticipante tabela, ref ParticipanteContabil participante)
        {
            comando.CommandModel = tabela.Consulta();
            comando.TableName = tabela.꽀();
            using (DataTable dados = this.conexao.GetDataTable(comando, true))
            {
                if (dados.Rows.Count == 0 || dados.Rows[0][0] == DBNull.Value)
                {
                    return false;
                }

                participante.Carregar(Convert.ToInt64(dados.Rows[0][0]), participante.꼨(), participante.꽇());
                return true;
            }
        }

        /// <summary>
        /// Runs the table's update command.
        /// </summary>
        public void 꽀(ODBCManager comando, TabelaEntidadeParticipante tabela)
        {
            comando.CommandModel = tabela.Atualizacao();
            comando.TableName = tabela.꽀();
            ((ConexaoDBODBC)this.conexao).ExecuteCommand(comando, true);
        }

        /// <summary>
        /// Runs the table's insert command.
        /// </summary>
        public void 꽫(ODBCManager comando, TabelaEntidadeParticipante tabela)
        {
            comando.CommandModel = tabela.Inclusao();
            comando.TableName = tabela.꽀();
            ((ConexaoDBODBC)this.conexao).ExecuteCommand(comando, true);
        }

        /// <summary>
        /// True when a participant of the company already uses the code.
        /// </summary>
        public bool 꽀(long empresa, long codigo, TabelaEntidadeParticipante tabela)
        {
            throw new NotSupportedException("O SQL que procura o código do participante na tabela da empresa não faz parte do projeto.");
        }

        /// <summary>
        /// The code of the municipality the registry gives for the participant (empty when unknown).
        /// </summary>
        public string 꽀(string municipio)
        {
            throw new NotSupportedException("A tabela e o SQL dos códigos dos municípios não fazem parte do projeto.");
        }
    }
}
