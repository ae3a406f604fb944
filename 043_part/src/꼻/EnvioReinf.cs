using System;
using System.Data;
using ConexoesDBODBC.Sybase;
using ConexoesDBODBC.Util;

namespace 꼻
{
    /// <summary>
    /// The EFD-Reinf submission of one period (the end date of the job's parameters): its record
    /// code and the identifier and sequence of its batch, read once from the database when first
    /// asked for.
    /// </summary>
    public class EnvioReinf
    {
        private readonly MultiConexaoSybase conexao;
        private readonly DateTime? periodo;
        private bool carregado;
        private int codigo;
        private int identificador;
        private int sequencial;
        private char ambiente;
        private long certificado;
        private int tipoInscricao;
        private string numeroInscricao;

        public EnvioReinf(MultiConexaoSybase conexao, DateTime? periodo)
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

        public int 꼻()
        {
            this.Carregar();
            return this.sequencial;
        }

        /// <summary>The environment the company sends to ('O' production, 'T' test; another value
        /// keeps the base address).</summary>
        public char 꼨()
        {
            this.Carregar();
            return this.ambiente;
        }

        /// <summary>The company's digital certificate (Certificado, by its code in the company's
        /// record), the one the Reinf lot is signed and sent with.</summary>
        public Certificado 꾈()
        {
            this.Carregar();
            return new Certificado(this.conexao, this.certificado);
        }

        /// <summary>The company's inscription (its type and number), as the Reinf lot's envelope names it.</summary>
        public int GetTipoInscricao()
        {
            this.Carregar();
            return this.tipoInscricao;
        }

        public string GetNumeroInscricao()
        {
            this.Carregar();
            return this.numeroInscricao;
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
                    this.sequencial = Convert.ToInt32(tabela.Rows[0][Texto(4)]);
                    string ambienteTexto = Convert.ToString(tabela.Rows[0][Texto(5)]);
                    this.ambiente = string.IsNullOrEmpty(ambienteTexto) ? ' ' : ambienteTexto[0];
                    this.certificado = Convert.ToInt64(tabela.Rows[0][Texto(6)]);
                    this.tipoInscricao = Convert.ToInt32(tabela.Rows[0][Texto(7)]);
                    this.numeroInscricao = Convert.ToString(tabela.Rows[0][Texto(8)]);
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
            throw new System.NotSupportedException("꼻.EnvioReinf: o valor " + index + " (SQL, endereço ou texto) não faz parte do projeto.");
        }
    }
}
