using System;
using System.Windows.Forms;
using BackupNuvem.Comum;
using ServicoBackupNuvem;

namespace BackupNuvem.Visual
{
    /// <summary>
    /// Entry point of the agent (written from ControleAplicacao): the application object starts
    /// either the agent with its screens or, with the argument "datacenter", the hidden Domínio Web
    /// run, whose result code is the exit code.
    /// </summary>
    static class Program
    {
        [STAThread]
        static void Main(string[] args)
        {
            ControleAplicacao loAplicacao = new ControleAplicacao(args);
            Retorno loRetorno = loAplicacao.inicializarAplicacao();

            if (DadosAplicacao.ibDominioWeb)
                Environment.ExitCode = loRetorno.iiCodigoAdicional;
            else if (loRetorno.ibSucesso)
                Application.Run();
            else
                MessageBox.Show(loRetorno.isMensagemRetorno, RegistroSistema.NomeAplicacao, MessageBoxButtons.OK, MessageBoxIcon.Warning);
        }
    }
}
