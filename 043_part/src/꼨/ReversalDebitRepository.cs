using System;
using ConexoesDBODBC.Sybase;

namespace 꼨
{
    /// <summary>
    /// Records a reversal debit received by ReversalPayloadQueue, written from that caller in the form
    /// of DebitRequestRepository: one insert with the reversal date, inside the caller's transaction.
    /// The product's table and SQL for it are not in the project, so it fails plainly.
    /// </summary>
    public class ReversalDebitRepository
    {
        public bool 꽀(꽇.DocumentoEstorno.ConteudoEstorno estorno, MultiConexaoSybase conexao)
        {
            throw new NotSupportedException("A tabela e o SQL dos estornos de débito não fazem parte do projeto.");
        }
    }
}
