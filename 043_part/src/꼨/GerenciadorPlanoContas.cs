using System;
using ConexoesDBODBC.Sybase;

namespace 꼨
{
    /// <summary>
    /// The accounts of the accounting company's chart that the ledger mapping looks up and creates
    /// (STP_DominioPay ResolvedorContaParticipante, 꼨꽉), written from those callers: whether an account exists, the next free
    /// account number, the account found by a name or by a ledger description, and the creation of an
    /// account under the configured mask. The chart's table and SQL are the product's and not in the
    /// project: each member fails plainly.
    /// </summary>
    public class GerenciadorPlanoContas
    {
        private readonly 꼨꽨 configuracao;

        public GerenciadorPlanoContas(꼨꽨 configuracao)
        {
            this.configuracao = configuracao;
        }

        /// <summary>
        /// True when the account exists in the company's chart.
        /// </summary>
        public bool 꽀(long empresa, long conta, MultiConexaoSybase conexao)
        {
            throw Ausente();
        }

        /// <summary>
        /// The first account number after the highest one of the company (1 when it has none).
        /// </summary>
        public long 꽀(long empresa, MultiConexaoSybase conexao)
        {
            throw Ausente();
        }

        /// <summary>
        /// Creates the account with the name under the mask; with usarCodigo the given number is the
        /// account code, otherwise the next free one is. Returns the code, or 0 when the mask is
        /// empty or nothing was written.
        /// </summary>
        public long 꽀(long empresa, long conta, string nome, string mascara, bool usarCodigo, MultiConexaoSybase conexao)
        {
            if (string.IsNullOrEmpty(mascara))
            {
                return 0;
            }

            throw Ausente();
        }

        /// <summary>
        /// The account linked to the description in the ledger, when there is one.
        /// </summary>
        public bool 꽀(long ledger, string descricao, out long conta, MultiConexaoSybase conexao)
        {
            throw Ausente();
        }

        /// <summary>
        /// The account of the company whose name is the participant's; fills its code, description
        /// and classification when found.
        /// </summary>
        public bool 꽀(long empresa, string nome, ref long conta, ref string descricao, ref string classificacao, MultiConexaoSybase conexao)
        {
            throw Ausente();
        }

        private static NotSupportedException Ausente()
        {
            return new NotSupportedException("A tabela e o SQL do plano de contas da empresa, que o mapeamento bancário consulta e grava, não fazem parte do projeto.");
        }
    }
}
