using System;
using System.Data;
using ConexoesDBODBC.Sybase;
using ConexoesDBODBC.Util;

namespace 꼨
{
    /// <summary>
    /// The company checks of the banking flows, written from their callers (STP_DominioPay, the
    /// webhook mapping, the order processors): whether the company has the banking module (꽫), its
    /// participant-account parameters (꽀(꼨꼘)), and whether an account classification belongs to the
    /// group configured for an entity type (1 customer, otherwise supplier). Its tables are in the stand-in
    /// schema (091-torretro-banking.sql).
    /// </summary>
    public class 꼨꼶
    {
        private readonly long empresa;
        private readonly MultiConexaoSybase conexao;
        private DataRow parametros;

        public 꼨꼶(long empresa, MultiConexaoSybase conexao)
        {
            this.empresa = empresa;
            this.conexao = conexao;
        }

        /// <summary>
        /// True when the company's banking module row exists and is switched on.
        /// </summary>
        public bool 꽫()
        {
            ODBCManager comando = new ODBCManager { CommandModel = "SELECT ATIVO FROM BETHADBA.TORRETRO_MODULO_BANCARIO WHERE CODI_EMP = ?", TableName = "TORRETRO_MODULO_BANCARIO" };
            comando.AddArgumentsValue(a.gv.꽷(), this.empresa);
            using (DataTable tabela = this.conexao.GetDataTable(comando, true))
            {
                return tabela.Rows.Count > 0 && Convert.ToString(tabela.Rows[0]["ATIVO"]) == a.gv.꽓();
            }
        }

        /// <summary>
        /// Fills the parameters from the company's row; false when the company has none.
        /// </summary>
        public bool 꽀(꼨꼘 destino)
        {
            if (!this.CarregarParametros())
            {
                return false;
            }

            destino.Carregar(this.parametros);
            return true;
        }

        /// <summary>
        /// True when the classification starts with the group configured for the entity type.
        /// </summary>
        public bool 꽀(long tipoEntidade, string classificacao)
        {
            if (string.IsNullOrEmpty(classificacao) || !this.CarregarParametros())
            {
                return false;
            }

            string grupo = Convert.ToString(this.parametros[tipoEntidade == 1L ? "GRUPO_CLIENTE" : "GRUPO_FORNECEDOR"]);
            return !string.IsNullOrEmpty(grupo) && classificacao.StartsWith(grupo, StringComparison.Ordinal);
        }

        private bool CarregarParametros()
        {
            if (this.parametros != null)
            {
                return true;
            }

            ODBCManager comando = new ODBCManager { CommandModel = "SELECT * FROM BETHADBA.TORRETRO_PARAMETROS_PARTICIPANTE WHERE CODI_EMP = ?", TableName = "TORRETRO_PARAMETROS_PARTICIPANTE" };
            comando.AddArgumentsValue(a.gv.꽷(), this.empresa);
            using (DataTable tabela = this.conexao.GetDataTable(comando, true))
            {
                if (tabela.Rows.Count == 0)
                {
                    return false;
                }

                this.parametros = tabela.Rows[0];
                return true;
            }
        }
    }
}
