/*
 * Queues actions and turns them into one command line for a separate AcoesADM.exe, which does the
 * work and reports back through its exit code. Callers add Acao objects with adicionarAcao, may
 * change isDiretorioAplicacao, then call executarAcoesADM. That call serializes the queue in
 * insertion order, starts the executable hidden and blocks until it ends. The constants give the
 * action names, their '@' parameter keys and the result codes that callers pass and compare.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;

namespace AcoesADM
{
    public class GerenciaExecucaoAcoesADM
    {
        public const String CHAVE_EXECUCAO_AUTOMATICA = @"SOFTWARE\Microsoft\Windows\CurrentVersion\Run";
        /// <summary>
        /// The command line in executarAcoesADM writes "/" and "'" literally, so editing these two
        /// constants does not change it.
        /// </summary>
        public const String SEPARADOR_ACOES = "/";
        public const String DELIMITADOR_PARAMETRO = "'";

        public const String GERAR_LOG = "GerarLog";

        public const String PERMITIR_INTERACAO_SERVICO = "PermitirInteracaoServico";
        public const String PARAMETRO_SERVICO = "@Servico";
        public const String PARAMETRO_SID = "@SID";

        public const String GRAVAR_HKLM = "GravarHKLM";
        public const String PARAMETRO_CAMINHO_CHAVE = "@CaminhoChave";
        public const String PARAMETRO_CHAVE = "@Chave";
        public const String PARAMETRO_VALOR = "@Valor";

        public const String DEFINIR_INICIALIZACAO_SERVICO = "DefinirInicializacaoServico";
        public const String PARAMETRO_INICIALIZACAO_AUTOMATICA = "@InicializacaoAutomatica";

        public const String DEFINIR_INICIALIZACAO_APLICACAO = "DefinirInicializacaoAplicacao";
        public const String PARAMETRO_CAMINHO_APLICACAO = "@CaminhoAplicacao";
        public const String PARAMETRO_DESCRICAO_APLICACAO = "@DescricaoAplicacao";

        public const String DEFINIR_LOGON_SERVICO = "DefinirLogonServico";
        public const String PARAMETRO_USUARIO = "@Usuario";
        public const String PARAMETRO_SENHA = "@Senha";
        public const String PARAMETRO_TIPO_CRIPTOGRAFIA = "@TipoCriptografia";

        public const String TIPO_CRIPTOGRAFIA_BASE64 = "Base64";

        public const String USUARIO_CONTA_LOCAL = "LocalSystem";

        public const int ERRO = -1;

        public const int ERRO_LOGON_DESCONHECIDO = -2;
        public const int ERRO_EXECUTANDO_SDSET = -3;
        public const int ERRO_GRAVANDO_CHAVE_HKLM = -4;
        public const int ERRO_DEFININDO_INICIALIZACAO_SERVICO = -5;
        public const int ERRO_DEFININDO_INICIALIZACAO_APLICACAO = -6;

        public const int ERRO_SERVICO_LOGON_CONTA_INVALIDA = 1057;
        public const int ERRO_FORMATO_USUARIO_NTRIGHTS = 13;

        public const int SUCESSO_LOGON_SERVICO = 0;
        public const int SUCESSO = 0;

        /// Diretório do aplicativo AcoesADM.exe
        public String isDiretorioAplicacao { get; set; }
        public Boolean ibGerarLog { get; set; }
        public List<Acao> iListaAcoes = new List<Acao>();

        public GerenciaExecucaoAcoesADM()
        {
            // The default is the process working directory when the object is created, not where
            // the assembly lives, and setCaminhoAplicacao in InterfaceDLL can replace it.
            this.isDiretorioAplicacao = System.Environment.CurrentDirectory;
        }

        public int executarAcoesADM()
        {
            // Example: action A with p=x, then action B with no parameters. The loop builds "/A
            // p='x' /B ", and Trim turns it into "/A p='x' /B".
            String lsAcoes = "";
            foreach (Acao lAcao in this.iListaAcoes)
            {
                lsAcoes += "/" + lAcao.isDescricaoAcao;
                foreach (ParParametroValor parametroValorAux in lAcao.iListaParametros)
                {
                    lsAcoes = lsAcoes + " " + parametroValorAux.isParametro + "='" + parametroValorAux.isValor + "'";
                }
                // The trailing space separates this action from the next "/". Trim removes the
                // last one.
                lsAcoes += " ";
            }
            lsAcoes = lsAcoes.Trim();

            Process lProcess;
            lProcess = new Process();
            // Joins with a backslash, so the directory must be given without a trailing separator
            // to get a single one.
            lProcess.StartInfo.FileName = isDiretorioAplicacao + @"\AcoesADM.exe";
            lProcess.StartInfo.Arguments = lsAcoes;
            lProcess.StartInfo.UseShellExecute = true;
            lProcess.StartInfo.CreateNoWindow = true;
            lProcess.StartInfo.WindowStyle = ProcessWindowStyle.Hidden;
            lProcess.Start();
            // Blocks the caller until the child exits, so ExitCode is available afterward. Start
            // throws if the executable cannot be launched.
            lProcess.WaitForExit();

            // The child's exit code is returned unchanged. It may be SUCESSO, one of the negative
            // codes or any other value the executable chooses.
            return lProcess.ExitCode;
        }

        public void adicionarAcao(Acao lAcao)
        {
            iListaAcoes.Add(lAcao);
        }
    }
}
