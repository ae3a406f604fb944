/*
 * Carries an operation's outcome: a success flag plus an optional message, extra code, abort
 * marker and FocoTela value, set through constructors or properties.
 */
namespace BackupNuvem.Comum
{
    public class Retorno
    {
        public bool ibSucesso { get; set; }

        public string isMensagemRetorno { get; set; }

        public int iiCodigoAdicional { get; set; }

        public bool ibOperacaoAbortada { get; set; }

        public FocoTela iFocoTela { get; set; }

        /// <summary>
        /// A default-built result reports failure until ibSucesso is set, as
        /// excluirBackupsPendentesEnvio does only after finishing its work.
        /// </summary>
        public Retorno()
        {
            this.ibSucesso = false;
        }

        public Retorno(bool abSucesso)
        {
            this.ibSucesso = abSucesso;
        }

        public Retorno(bool abSucesso, string asMensagem)
        {
            this.ibSucesso = abSucesso;
            this.isMensagemRetorno = asMensagem;
        }

        public Retorno(bool abSucesso, string asMensagem, FocoTela aFocoTela)
        {
            this.ibSucesso = abSucesso;
            this.isMensagemRetorno = asMensagem;
            this.iFocoTela = aFocoTela;
        }
    }
}
