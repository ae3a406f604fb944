using System;
using ConexoesDBODBC.Sybase;

namespace 꼨
{
    /// <summary>
    /// Date of the last financial transaction received (FinancialTransactionService). Written from its callers in the form of ReceiptLastDateRepository: one stored date,
    /// kept through RegistroMensagensRecebidas, whose table is not in the project.
    /// </summary>
    public class FinancialTransactionLastDateRepository
    {
        private const string Descricao = "a data da última transação financeira recebida";

        /// <summary>
        /// The stored date, or null when there is no row or the value is empty.
        /// </summary>
        public DateTime? 꽀(MultiConexaoSybase conexao, bool usarTransacao)
        {
            return RegistroMensagensRecebidas.LerData(Descricao, conexao, usarTransacao);
        }
    }
}
