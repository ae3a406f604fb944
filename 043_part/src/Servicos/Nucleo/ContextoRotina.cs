namespace Nucleo
{
    /// <summary>
    /// The execution a routine of the service framework runs in (RotinaBase.ObterExecucao): the
    /// routine's code and the execution's code. Written from its callers (RotinaGravacaoItens
    /// writes both with each item).
    /// </summary>
    public class ContextoRotina
    {
        private readonly Rotina rotina;
        private readonly long codigoExecucao;

        public ContextoRotina(int codigoRotina, long codigoExecucao)
        {
            this.rotina = new Rotina(codigoRotina);
            this.codigoExecucao = codigoExecucao;
        }

        public Rotina ObterRotina()
        {
            return rotina;
        }

        public long ObterCodigoExecucao()
        {
            return codigoExecucao;
        }

        /// <summary>The routine being run.</summary>
        public class Rotina
        {
            private readonly int codigo;

            public Rotina(int codigo)
            {
                this.codigo = codigo;
            }

            public int ObterCodigo()
            {
                return codigo;
            }
        }
    }
}
