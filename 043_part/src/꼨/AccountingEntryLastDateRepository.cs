using System;
using ConexoesDBODBC.Sybase;

namespace 꼨
{
    /// <summary>
    /// Date of the last accounting entry received (LancamentosContabeisDados), written from that
    /// caller in the form of ControleUltimaAtualizacao: a single stored date that only moves forward,
    /// kept through RegistroMensagensRecebidas, whose table is not in the project.
    /// </summary>
    public class AccountingEntryLastDateRepository
    {
        private const string Descricao = "a data do último lançamento contábil recebido";

        /// <summary>
        /// Stores the date when it is later than the stored one, inserting the row the first time.
        /// </summary>
        public void 꽀(DateTime data, MultiConexaoSybase conexao)
        {
            RegistroMensagensRecebidas.AvancarData(Descricao, data, conexao);
        }

        /// <summary>
        /// Replaces data with the stored date when there is one; otherwise data is left unchanged.
        /// </summary>
        public void 꽀(MultiConexaoSybase conexao, ref DateTime data)
        {
            data = RegistroMensagensRecebidas.LerData(Descricao, conexao) ?? data;
        }
    }
}
