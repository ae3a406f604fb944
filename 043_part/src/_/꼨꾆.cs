using System;
using ConexoesDBODBC.Sybase;

namespace 꼨
{
    /// <summary>
    /// Date of the last signature-transfer update (DocumentoAssinaturaTransferencia). Written from its callers in the form of ReceiptLastDateRepository: one stored date,
    /// kept in the control-dates table under its own key.
    /// </summary>
    public class 꼨꾆
    {
        private const string Chave = "TRANSFERENCIA_ASSINATURA";

        /// <summary>
        /// The stored date, or null when there is no row or the value is empty.
        /// </summary>
        public DateTime? 꽀(MultiConexaoSybase conexao, bool usarTransacao)
        {
            return RegistroMensagensRecebidas.LerData(Chave, conexao, usarTransacao);
        }
    }
}
