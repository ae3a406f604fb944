using System;
using System.Data;
using ConexoesDBODBC.ConexoesDBBase;
using ConexoesDBODBC.Sybase;
using ConexoesDBODBC.Util;

namespace 꼨
{
    /// <summary>
    /// The accounts of the accounting company's chart that the ledger mapping looks up and creates
    /// (STP_DominioPay 꼨꼯, 꼨꽉), written from those callers: whether an account exists, the next free
    /// account number, the account found by a name or by a ledger description, and the creation of an
    /// account under the configured mask. Its table is in the stand-in schema (091-torretro-banking.sql).
    /// </summary>
    public class 꼨꼼
    {
        private readonly 꼨꽨 configuracao;

        public 꼨꼼(꼨꽨 configuracao)
        {
            this.configuracao = configuracao;
        }

        /// <summary>
        /// True when the account exists in the company's chart.
        /// </summary>
        public bool 꽀(long empresa, long conta, MultiConexaoSybase conexao)
        {
            ODBCManager comando = new ODBCManager { CommandModel = "SELECT CONTA FROM BETHADBA.TORRETRO_PLANO_CONTAS WHERE CODI_EMP = ? AND CONTA = ?", TableName = "TORRETRO_PLANO_CONTAS" };
            comando.AddArgumentsValue(a.gv.꽷(), empresa);
            comando.AddArgumentsValue("CONTA", conta);
            using (DataTable tabela = conexao.GetDataTable(comando, true))
            {
                return tabela.Rows.Count > 0;
            }
        }

        /// <summary>
        /// The first account number after the highest one of the company (1 when it has none).
        /// </summary>
        public long 꽀(long empresa, MultiConexaoSybase conexao)
        {
            ODBCManager comando = new ODBCManager { CommandModel = "SELECT MAX(CONTA) FROM BETHADBA.TORRETRO_PLANO_CONTAS WHERE CODI_EMP = ?", TableName = "TORRETRO_PLANO_CONTAS" };
            comando.AddArgumentsValue(a.gv.꽷(), empresa);
            using (DataTable tabela = conexao.GetDataTable(comando, true))
            {
                if (tabela.Rows.Count > 0 && tabela.Rows[0][0] != DBNull.Value)
                {
                    return Convert.ToInt64(tabela.Rows[0][0]) + 1;
                }
            }

            return 1;
        }

        /// <summary>
        /// Creates the account with the name under the mask; with usarCodigo the given number is the
        /// account code, otherwise the next free one is. Returns the code, or 0 when the mask is
        /// empty or nothing was written.
        /// </summary>
        public long 꽀(long empresa, long conta, string nome, string mascara, bool usarCodigo, MultiConexaoSybase conexao)
        {
            if (string.IsNullOrEmpty(mascara))
            {
                return 0;
            }

            long codigo = usarCodigo && conta != 0 && !this.꽀(empresa, conta, conexao) ? conta : this.꽀(empresa, conexao);
            ODBCManager comando = new ODBCManager { CommandModel = "INSERT INTO BETHADBA.TORRETRO_PLANO_CONTAS (CODI_EMP, CONTA, NOME, MASCARA) VALUES (?, ?, ?, ?)", TableName = "TORRETRO_PLANO_CONTAS" };
            comando.AddArgumentsValue(a.gv.꽷(), empresa);
            comando.AddArgumentsValue("CONTA", codigo);
            comando.AddArgumentsValue("NOME", nome);
            comando.AddArgumentsValue("MASCARA", mascara);
            return ((ConexaoDBODBC)conexao).ExecuteCommand(comando, true) > 0 ? codigo : 0;
        }

        /// <summary>
        /// The account linked to the description in the ledger, when there is one.
        /// </summary>
        public bool 꽀(long ledger, string descricao, out long conta, MultiConexaoSybase conexao)
        {
            conta = 0;
            ODBCManager comando = new ODBCManager { CommandModel = "SELECT CONTA FROM BETHADBA.TORRETRO_PLANO_CONTAS WHERE LEDGER = ? AND NOME = ? AND GRUPO = ?", TableName = "TORRETRO_PLANO_CONTAS" };
            comando.AddArgumentsValue("LEDGER", ledger);
            comando.AddArgumentsValue("NOME", descricao);
            comando.AddArgumentsValue("GRUPO", this.configuracao?.꼻() ?? 0L);
            using (DataTable tabela = conexao.GetDataTable(comando, true))
            {
                if (tabela.Rows.Count == 0 || tabela.Rows[0]["CONTA"] == DBNull.Value)
                {
                    return false;
                }

                conta = Convert.ToInt64(tabela.Rows[0]["CONTA"]);
                return conta != 0;
            }
        }

        /// <summary>
        /// The account of the company whose name is the participant's; fills its code, description
        /// and classification when found.
        /// </summary>
        public bool 꽀(long empresa, string nome, ref long conta, ref string descricao, ref string classificacao, MultiConexaoSybase conexao)
        {
            ODBCManager comando = new ODBCManager { CommandModel = "SELECT CONTA, NOME, CLASSIFICACAO FROM BETHADBA.TORRETRO_PLANO_CONTAS WHERE CODI_EMP = ? AND NOME = ?", TableName = "TORRETRO_PLANO_CONTAS" };
            comando.AddArgumentsValue(a.gv.꽷(), empresa);
            comando.AddArgumentsValue("NOME", nome);
            using (DataTable tabela = conexao.GetDataTable(comando, true))
            {
                if (tabela.Rows.Count == 0)
                {
                    return false;
                }

                conta = Convert.ToInt64(tabela.Rows[0]["CONTA"]);
                descricao = Convert.ToString(tabela.Rows[0]["NOME"]);
                classificacao = Convert.ToString(tabela.Rows[0]["CLASSIFICACAO"]);
                return true;
            }
        }
    }
}
