using System;
using System.Data;
using ConexoesDBODBC.Sybase;
using ConexoesDBODBC.Util;

namespace 꼻
{
    /// <summary>
    /// The DeRE submission of one period (the end date of the job's parameters): its record code,
    /// identifier and origin, read once from the database when first asked for.
    /// </summary>
    public class EnvioDeRE
    {
        private readonly MultiConexaoSybase conexao;
        private readonly DateTime? periodo;
        private bool carregado;
        private int codigo;
        private int identificador;
        private char origem;

        public EnvioDeRE(MultiConexaoSybase conexao, DateTime? periodo)
        {
            this.conexao = conexao;
            this.periodo = periodo;
        }

        public int 꽀()
        {
            this.Carregar();
            return this.codigo;
        }

        public int 꽫()
        {
            this.Carregar();
            return this.identificador;
        }

        public char 꼻()
        {
            this.Carregar();
            return this.origem;
        }

        private void Carregar()
        {
            if (this.carregado)
            {
                return;
            }

            ODBCManager consulta = new ODBCManager { CommandModel = Texto(0) };
            consulta.AddArgumentsValue(Texto(1), this.periodo);
            using (DataTable tabela = this.conexao.GetDataTable(consulta, false))
            {
                if (tabela.Rows.Count > 0)
                {
                    this.codigo = Convert.ToInt32(tabela.Rows[0][Texto(2)]);
                    this.identificador = Convert.ToInt32(tabela.Rows[0][Texto(3)]);
                    this.origem = Convert.ToChar(tabela.Rows[0][Texto(4)]);
                }
            }
            this.carregado = true;
        }

        /// <summary>
        /// This class's SQL and texts: values the project does not have (not one of the product's
        /// hidden tables), so reading an entry fails plainly.
        /// </summary>
        private static string Texto(int index)
        {
            throw new System.NotSupportedException("꼻.EnvioDeRE: o valor " + index + " (SQL, endereço ou texto) não faz parte do projeto.");
        }
    }
}
