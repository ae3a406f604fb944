/*
 * Holds an error message and, optionally, the tab it relates to; both values can be set only
 * through the constructors.
 */
namespace atendimento
{
    public class ErroTransmissaoMigracao
    {
        public string mensagemErro { get; private set; }
        public string abaErro { get; private set; }

        public ErroTransmissaoMigracao(string mensagemErro)
        {
            this.mensagemErro = mensagemErro;
        }

        public ErroTransmissaoMigracao(string mensagemErro, string abaErro)
        {
            this.mensagemErro = mensagemErro;
            this.abaErro = abaErro;
        }
    }
}
