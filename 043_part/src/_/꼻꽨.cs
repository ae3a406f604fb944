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
    public class 꼻꽨
    {
        private readonly MultiConexaoSybase conexao;
        private readonly DateTime? periodo;
        private bool carregado;
        private int codigo;
        private int identificador;
        private char origem;

        public 꼻꽨(MultiConexaoSybase conexao, DateTime? periodo)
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

        private static readonly string[] hc = new string[5];

        /// <summary>
        /// This class's SQL and texts, hidden like the project's other strings: the data resource
        /// is not part of the project, so reading an entry fails.
        /// </summary>
        private static string Texto(int index)
        {
            if (hc[index] != null)
                return hc[index];
            if (typeof(꼻꽨).Assembly.GetManifestResourceStream("꼻.꼻꽨") == null)
                throw new System.Resources.MissingManifestResourceException("Tabela 꼻.꼻꽨: o recurso de dados da entrada " + index + " não faz parte do projeto.");
            throw new System.NotSupportedException("Tabela 꼻.꼻꽨: a codificação do recurso não é conhecida.");
        }
    }
}
