/*
 * Loads the digital-certificate settings for a code (an id, a password, a type character and an
 * environment number) and then the matching stored certificate. The constructor runs its own
 * Carregar first and then creates a Certificado with the same connection and the same code, so
 * both records are looked up by one value. Both loads finish before the object is usable.
 */
namespace 꼻
{
    /// 
    /// Certificado Digital
    /// 
    public class CertificadoDigital
    {
        #region Propriedades

        /// 
        /// Certificado a ser utilizado na assinatura
        /// 
        private readonly long codigo;

        /// 
        /// id_certificadodigital
        /// 
        private int idCertificadoDigital;

        /// 
        /// Senha do Certificado
        /// 
        private string senha;

        /// 
        /// Tipo de Certificado
        /// 
        private char tipo;

        /// 
        /// Ambiente
        /// 
        private int ambiente;

        /// 
        /// Certificado
        /// 
        private Certificado certificado;

        /// 
        /// Comando de Conexão
        /// 
        private ConexoesDBODBC.Sybase.MultiConexaoSybase conexao;

        public long GetCodigo()
        {
            return codigo;
        }

        public int GetIdCertificadoDigital()
        {
            return idCertificadoDigital;
        }

        private void SetIdCertificadoDigital(int valor)
        {
            idCertificadoDigital = valor;
        }

        public string GetSenha()
        {
            return senha;
        }

        private void SetSenha(string valor)
        {
            senha = valor;
        }

        public char GetTipo()
        {
            return tipo;
        }

        private void SetTipo(char valor)
        {
            tipo = valor;
        }

        public int GetAmbiente()
        {
            return ambiente;
        }

        private void SetAmbiente(int valor)
        {
            ambiente = valor;
        }

        public Certificado GetCertificado()
        {
            return certificado;
        }

        private void SetCertificado(Certificado valor)
        {
            certificado = valor;
        }

        public ConexoesDBODBC.Sybase.MultiConexaoSybase GetConexao()
        {
            return conexao;
        }

        private void SetConexao(ConexoesDBODBC.Sybase.MultiConexaoSybase valor)
        {
            conexao = valor;
        }
        #endregion
        #region Construtor
        public CertificadoDigital(ConexoesDBODBC.Sybase.MultiConexaoSybase conexao, long codigo)
        {
            this.codigo = codigo;
            this.SetConexao(conexao);
            // If the settings load throws, the Certificado query never runs.
            this.Carregar();
            // The Certificado is created only here; calling Carregar again later refreshes the
            // settings fields but not this certificate.
            this.SetCertificado(new Certificado(this.GetConexao(), this.GetCodigo()));
        }
        #endregion

        /// <summary>
        /// Public, so it can be run again to re-read the settings row. It always returns Success
        /// and reports problems only as exceptions.
        /// </summary>
        public atendimento.Enums.GeneralReturns Carregar()
        {
            atendimento.Enums.GeneralReturns retorno = atendimento.Enums.GeneralReturns.Success;

            string comando = 꼻꾓.꽀();

            ConexoesDBODBC.Util.ODBCManager odbc = new ConexoesDBODBC.Util.ODBCManager();
            odbc.CommandModel = comando.ToString();
            odbc.TableName = a.gv.꽦꾀();
            odbc.AddArgumentsValue(a.gv.꽷(), this.GetCodigo());

            // Only the first row is used, and an empty result throws on Rows[0].
            using (System.Data.DataTable tabela = this.GetConexao().GetDataTable(odbc, false))
            {
                this.SetIdCertificadoDigital(System.Convert.ToInt32(tabela.Rows[0][a.gv.꾉꼷()]));
                // A DBNull password becomes an empty string here, not null.
                this.SetSenha(tabela.Rows[0][a.gv.꽼꽹()].ToString());
                // The column value must convert to a single character. For a string this means
                // exactly one character; otherwise Convert.ToChar throws FormatException.
                this.SetTipo(System.Convert.ToChar(tabela.Rows[0][a.gv.꼹꽦()]));
                this.SetAmbiente(System.Convert.ToInt32(tabela.Rows[0][a.gv.꼹꽎()]));
            }

            return retorno;
        }
    }
}
