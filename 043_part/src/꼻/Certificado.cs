/*
 * Loads one stored certificate record by its code through the Sybase connection and, depending on
 * the storage type read from that record, keeps either a stored password or the certificate file
 * bytes together with an X509Certificate2 built from them. The constructor fixes the code and
 * connection and runs the load at once, so every getter reflects the database state at
 * construction time. Nothing in the class reloads it later.
 */
namespace 꼻
{
    /// 
    /// Certificado armazenado
    /// 
    public class Certificado
    {
        #region Propriedades

        /// 
        /// Codigo do Certificado
        /// 
        private readonly long codigo;

        /// 
        /// Forma de armazenamento do Certificado
        /// 
        private int tipoArmazenamento;

        /// 
        /// Senha do Certificado
        /// 
        private string senha;

        /// 
        /// Senha do arquivo do Certificado
        /// 
        private string senhaArquivo;

        /// 
        /// Arquivo do Certificado
        /// 
        private byte[] arquivo;

        /// 
        /// Certificado carregado do arquivo
        /// 
        private System.Security.Cryptography.X509Certificates.X509Certificate2 certificado;

        /// 
        /// Comando de Conexão
        /// 
        private ConexoesDBODBC.Sybase.MultiConexaoSybase conexao;

        public long GetCodigo()
        {
            return codigo;
        }

        public int GetTipoArmazenamento()
        {
            return tipoArmazenamento;
        }

        /// <summary>
        /// Public, unlike the other setters; changing the value after loading does not re-read or
        /// clear the senha, senhaArquivo, arquivo or certificado fields.
        /// </summary>
        public void SetTipoArmazenamento(int valor)
        {
            tipoArmazenamento = valor;
        }

        public string GetSenha()
        {
            return senha;
        }

        private void SetSenha(string valor)
        {
            senha = valor;
        }

        public string GetSenhaArquivo()
        {
            return senhaArquivo;
        }

        private void SetSenhaArquivo(string valor)
        {
            senhaArquivo = valor;
        }

        public byte[] GetArquivo()
        {
            return arquivo;
        }

        private void SetArquivo(byte[] valor)
        {
            arquivo = valor;
        }

        public System.Security.Cryptography.X509Certificates.X509Certificate2 GetCertificado()
        {
            return certificado;
        }

        private void SetCertificado(System.Security.Cryptography.X509Certificates.X509Certificate2 valor)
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
        /// <summary>
        /// Carregar runs inside the constructor and its return value is ignored, so query errors or
        /// an empty result reach the caller as exceptions thrown from here.
        /// </summary>
        public Certificado(ConexoesDBODBC.Sybase.MultiConexaoSybase conexao, long codigo)
        {
            this.codigo = codigo;
            this.SetConexao(conexao);
            this.Carregar();
        }
        #endregion

        /// <summary>
        /// Always returns Success; failures show up as exceptions rather than as a different return
        /// value.
        /// </summary>
        private atendimento.Enums.GeneralReturns Carregar()
        {
            atendimento.Enums.GeneralReturns retorno = atendimento.Enums.GeneralReturns.Success;

            string comando = 꼻꾓.꽫();

            ConexoesDBODBC.Util.ODBCManager odbc = new ConexoesDBODBC.Util.ODBCManager();
            odbc.CommandModel = comando.ToString();
            odbc.TableName = a.gv.꼹꽃();
            // The record code is the only argument bound to the query.
            odbc.AddArgumentsValue(a.gv.꽷(), this.GetCodigo());

            // Only the first row is read, and an empty table makes Rows[0] throw
            // IndexOutOfRangeException; the table is disposed when the block ends.
            using (System.Data.DataTable tabela = this.GetConexao().GetDataTable(odbc, false))
            {
                this.SetTipoArmazenamento(System.Convert.ToInt32(tabela.Rows[0][a.gv.꾅꼧()]));
                // Any storage type other than 1 or 2 leaves senha, senhaArquivo, arquivo and
                // certificado null.
                switch (this.GetTipoArmazenamento())
                {
                    // A senha do Certificado está armazenada
                    case 2:
                        this.SetSenha(System.Convert.ToString(tabela.Rows[0][a.gv.꾉꽧()]));
                        break;
                    // O arquivo do Certificado está armazenado
                    case 1:
                        // The stored file password is Base64 AES text and is decrypted before use;
                        // the plain result goes to senhaArquivo, while senha stays null in this
                        // case.
                        string senhaDescriptografada = Criptografia.CriptografiaAES.descriptografarAESBase64(System.Convert.ToString(tabela.Rows[0][a.gv.꽰꾂()]), 꼻꼟.꽄(), false);
                        byte[] arquivoCertificado = (byte[])tabela.Rows[0][a.gv.꾉꽓()];
                        this.SetArquivo(arquivoCertificado);
                        // Exportable allows the private key to be exported from the loaded
                        // certificate later. A wrong password or damaged bytes make this
                        // constructor throw CryptographicException after arquivo has already been
                        // set.
                        this.SetCertificado(new System.Security.Cryptography.X509Certificates.X509Certificate2(arquivoCertificado, senhaDescriptografada, System.Security.Cryptography.X509Certificates.X509KeyStorageFlags.Exportable));
                        this.SetSenhaArquivo(senhaDescriptografada);
                        break;
                }
            }

            return retorno;
        }
    }
}
