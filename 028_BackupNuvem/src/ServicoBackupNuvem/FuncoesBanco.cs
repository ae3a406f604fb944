/*
 * Parses command-line arguments into application-wide settings and uploads a database backup file
 * to the cloud. ValidarParametros must run first. It fills DadosAplicacao with the client code and
 * connection that funcoesWeb.Postar appends to every request, sets the log file name, and records
 * the action and file path on this instance. EnviarBackup then registers the file with the web
 * service, uploads it through gerarBackup.Enviar and reports the final state back to the server.
 */
namespace ServicoBackupNuvem
{
    using System;
    using System.IO;
    using ConexoesDBODBC.Sybase;
    using ConexoesDBODBC.Util;
    using BackupNuvem;
    using BackupNuvem.Banco;
    using BackupNuvem.Comum;

    public class FuncoesBanco
    {
        public const string ParametroCliente = "cliente";
        public const string ParametroConexao = "conexao";
        public const string ParametroAcao = "acao";
        public const string ParametroArquivoBanco = "arquivo_banco";
        public const string ParametroGerarLog = "gerar_log";

        /// <summary>
        /// These are extra codes placed in Retorno.iiCodigoAdicional: -1 for bad arguments, and -15
        /// for a failed upload, which is also passed on to gerarBackup.Enviar.
        /// </summary>
        public const int ErroParametros = -1;
        public const int ErroEnvio = -15;

        private int acao;
        private string arquivoBanco;
        private readonly string[] parametros;

        public int Acao
        {
            get { return acao; }
            private set { acao = value; }
        }

        public string ArquivoBanco
        {
            get { return arquivoBanco; }
            private set { arquivoBanco = value; }
        }

        public FuncoesBanco(string[] parametros)
        {
            this.parametros = parametros;
        }

        public Retorno ValidarParametros()
        {
            Retorno retorno = new Retorno();
            int cliente = 0;

            var conexao = a.m.껫();

            // This is set from the entry assembly's location before any argument is read.
            DadosAplicacao.isDiretorioAplicacao = Path.GetDirectoryName(System.Reflection.Assembly.GetEntryAssembly().Location);

            // Arguments are read in order, so a repeated name overwrites the earlier value. Only
            // the message from the last failing argument survives.
            foreach (var parametro in parametros)
            {
                this.LerParametro(parametro, retorno, ref cliente, ref conexao);
            }

            // Both values are stored globally even when validation then fails.
            DadosAplicacao.iiCodigoCliente = cliente;
            DadosAplicacao.isConexao = conexao;

            // Success needs a non-zero client code, a non-empty connection and a non-zero action.
            // For example, passing only a client argument leaves the action at 0, so the call
            // fails with ErroParametros.
            retorno.ibSucesso = cliente != 0 && !string.IsNullOrEmpty(conexao) && this.Acao != 0;

            if (!retorno.ibSucesso)
            {
                retorno.iiCodigoAdicional = ErroParametros;

                // A message from a failed parse is kept. The generic message is used only when no
                // argument reported an error.
                if (string.IsNullOrEmpty(retorno.isMensagemRetorno))
                {
                    retorno.isMensagemRetorno = a.m.꺕();
                }
            }

            return retorno;
        }

        private void LerParametro(string parametro, Retorno retorno, ref int cliente, ref string conexao)
        {
            string nome;
            string valor = a.m.껫();

            // An argument without the separator is a bare name, and its value keeps the initial
            // value. When the argument is split, only the first two pieces are used, so text after
            // a second separator is dropped.
            if (parametro.Contains(a.m.껱()))
            {
                string[] partes = parametro.Split(new[] { a.m.껱() }, StringSplitOptions.None);
                nome = partes[0];
                valor = partes[1];
            }
            else
            {
                nome = parametro;
            }

            // Names that match no branch are ignored without any error.
            if (nome == a.m.께())
            {
                // When parsing fails, cliente keeps its previous value, because LerInteiro assigns
                // only after a successful conversion.
                if (!LerInteiro(valor, ref cliente))
                {
                    retorno.isMensagemRetorno = a.m.꺙();
                }
            }
            else if (nome == a.m.꺴())
            {
                conexao = valor;
                // The log file name is built from the connection, so each connection argument also
                // resets ControleLog's file name.
                DefinirCaminhoLog(conexao);
            }
            else if (nome == a.m.껩())
            {
                if (!this.DefinirAcao(valor))
                {
                    retorno.isMensagemRetorno = a.m.껍();
                }
            }
            else if (nome == a.m.껀())
            {
                this.ArquivoBanco = valor;
            }
            else if (nome == a.m.껢())
            {
                AtivarLog();
            }
        }

        /// <summary>
        /// Convert.ToInt32 returns 0 for null and throws for non-numeric or out-of-range text; a
        /// throw returns false here. A null value gives 0, which ValidarParametros later rejects.
        /// </summary>
        private static bool LerInteiro(string valor, ref int numero)
        {
            try
            {
                numero = Convert.ToInt32(valor);
                return true;
            }
            catch
            {
                return false;
            }
        }

        private bool DefinirAcao(string valor)
        {
            try
            {
                this.Acao = Convert.ToInt32(valor);
                return true;
            }
            catch
            {
                return false;
            }
        }

        private static void DefinirCaminhoLog(string conexao)
        {
            ControleLog.isNomeArquivoLog = a.m.꺤() + conexao + a.m.꺣();
        }

        private static void AtivarLog()
        {
            ControleLog.ibGerarLogTxt = true;
        }

        public Retorno EnviarBackup()
        {
            Retorno retorno = new Retorno(true);

            // A missing file, or an unset path (File.Exists(null) is false), is logged and
            // reported as success, so the caller does not treat it as a failed upload.
            if (!File.Exists(ArquivoBanco))
            {
                ControleLog.inserirLogBanco(null, a.m.껸() + ArquivoBanco);
                return retorno;
            }

            try
            {
                var pool = new PoolConexoes();
                pool.Criar();

                DadosBackup dados = CriarDadosBackup(ArquivoBanco);
                // The backup is first registered on the server with situacao 5. Only if that
                // succeeds is the file uploaded. The record is then sent again with situacao 8
                // whatever the upload result, and the upload's Retorno is what gets returned.
                retorno = funcoesWeb.EnviarDados(dados, 1);

                if (retorno.ibSucesso)
                {
                    retorno = gerarBackup.Enviar(ArquivoBanco, dados.sequencial, ErroEnvio);
                    dados.situacao = 8;
                    funcoesWeb.EnviarDados(dados, 1);
                }
                else if (retorno.iiCodigoAdicional == -3)
                {
                    // Extra code -3 from the server is logged and treated as success. The record
                    // is then sent with operation -3, which EnviarDados routes to its other page.
                    ControleLog.inserirLogBanco(null, retorno.isMensagemRetorno);
                    retorno.ibSucesso = true;
                    funcoesWeb.EnviarDados(dados, -3);
                }
            }
            catch (Exception ex)
            {
                // Any exception, including network errors from the web calls, is reported with
                // ErroEnvio.
                retorno = ControleLog.novoRetornoErroComLog(null, a.m.꺲(), ex);
                retorno.iiCodigoAdicional = ErroEnvio;
            }

            return retorno;
        }

        /// <summary>
        /// The type and scheduled time come from the file name through
        /// gerarBackup.MontarDadosBackup. The size and hash are taken from the file on disk.
        /// </summary>
        private static DadosBackup CriarDadosBackup(string caminho)
        {
            DadosBackup dados = gerarBackup.MontarDadosBackup(caminho);
            dados.situacao = 5;
            dados.caminhoArquivoResultado = caminho;
            dados.tamanhoArquivo = new FileInfo(caminho).Length;
            dados.hashArquivoResultado = Utils.calcularHashArquivoS3(caminho);
            return dados;
        }
    }
}
