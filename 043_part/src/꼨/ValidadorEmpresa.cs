using System;
using ConexoesDBODBC.Sybase;

namespace 꼨
{
    /// <summary>
    /// The company checks of the banking flows, written from their callers (STP_DominioPay, the
    /// webhook mapping, the order processors): whether the company has the banking module (꽫), its
    /// participant-account parameters (꽀(ParametrosContaParticipante)), and whether an account classification belongs to the
    /// group configured for an entity type (1 customer, otherwise supplier). The product's tables
    /// and SQL for them are not in the project: each check that needs them fails plainly.
    /// </summary>
    public class ValidadorEmpresa
    {
        private readonly long empresa;
        private readonly MultiConexaoSybase conexao;

        public ValidadorEmpresa(long empresa, MultiConexaoSybase conexao)
        {
            this.empresa = empresa;
            this.conexao = conexao;
        }

        /// <summary>
        /// True when the company's banking module is switched on.
        /// </summary>
        public bool 꽫()
        {
            throw new NotSupportedException("A tabela e o SQL do módulo bancário da empresa não fazem parte do projeto.");
        }

        /// <summary>
        /// Fills the parameters from the company's row; false when the company has none.
        /// </summary>
        public bool 꽀(ParametrosContaParticipante destino)
        {
            throw Ausente();
        }

        /// <summary>
        /// True when the classification starts with the group configured for the entity type.
        /// </summary>
        public bool 꽀(long tipoEntidade, string classificacao)
        {
            if (string.IsNullOrEmpty(classificacao))
            {
                return false;
            }

            throw Ausente();
        }

        private static NotSupportedException Ausente()
        {
            return new NotSupportedException("A tabela e o SQL dos parâmetros das contas de participantes da empresa não fazem parte do projeto.");
        }
    }
}
