using System.Collections.Generic;
using System.Linq;
using System.Runtime.InteropServices;

namespace Renrator.Escrita.Tax.Planning
{
    [ComVisible(true)]
    [ClassInterface(ClassInterfaceType.AutoDual)]
    public class Secao
    {
        public long SecaoId { get; set; }
        public List<Tabela> Tabelas { get; set; }

        public Secao()
        {
            SecaoId = 0;
            Tabelas = new List<Tabela>();
        }

        public void setSecaoId(long secaoId)
        {
            SecaoId = secaoId;
        }

        // Método para adicionar uma Tabela
        public void AdicionarTabela(Tabela tabela)
        {
            // Null tables are skipped, so Tabelas holds no nulls and the lambdas below can read
            // TabelaId without a check.
            if (tabela != null)
            {
                Tabelas.Add(tabela);
            }
        }

        // Método para obter uma Tabela por TabelaId
        public Tabela ObterTabelaPorId(long tabelaId)
        {
            var result = Tabelas.FirstOrDefault(t => t.TabelaId == tabelaId);
            if (result == null)
            {
                // With tables {0, 3}, asking for id 7 returns table 0; with only {3} it returns
                // null. For duplicate ids, the first one added wins.
                result = Tabelas.FirstOrDefault(t => t.TabelaId == 0);
            }
            return result;
        }
    }
}
