/*
 * Holds value ranges and finds the one that covers a value or matches an id. Unknown ids fall back
 * to the entry with id 0. Lookups scan the list in insertion order and return the first match, so
 * overlapping ranges or duplicate ids resolve to whichever was added first.
 */
using System.Collections.Generic;
using System.Linq;
using System.Runtime.InteropServices;

namespace Renrator.Escrita.Tax.Planning
{
    [ComVisible(true)]
    [ClassInterface(ClassInterfaceType.AutoDual)]
    public class Tabela
    {
        public long TabelaId { get; set; }
        public List<Faixa> Faixas { get; set; }

        public Tabela()
        {
            TabelaId = 0;
            Faixas = new List<Faixa>();
        }

        public void setTabelaId(long tabelaId)
        {
            TabelaId = tabelaId;
        }

        // Método para adicionar uma Faixa
        public void AdicionarFaixa(Faixa faixa)
        {
            if (faixa != null)
            {
                Faixas.Add(faixa);
            }
        }

        // Método para obter uma Faixa específica por valores
        public Faixa ObterFaixaPorValor(decimal valor)
        {
            // Both bounds are inclusive: with ranges 0–180000 and 180000.01–360000, a value of
            // 180000 picks the first range.
            var result = Faixas.FirstOrDefault(f => f.ValorInicial <= valor && f.ValorFinal >= valor);

            // A value above every range maps to the range with the highest ValorFinal, e.g.
            // 5000000 against a top bound of 4800000. A value below all ranges or inside a gap
            // still returns null, as does any value when the list is empty.
            if ((result == null) && Faixas.Any())
            {
                Faixa ultimaFaixa = ObterUltimaFaixa();
                if (ultimaFaixa.ValorFinal < valor)
                    result = ultimaFaixa;
            }

            return result;
        }

        // Método para obter uma Faixa específica por FaixaId
        public Faixa ObterFaixaPorId(long faixaId)
        {
            var result = Faixas.FirstOrDefault(f => f.FaixaId == faixaId);

            if (result == null)
            {
                result = Faixas.FirstOrDefault(f => f.FaixaId == 0);
            }

            return result;
        }

        // Método para obter a última faixa
        private Faixa ObterUltimaFaixa()
        {
            // OrderByDescending is stable, so when ranges share a ValorFinal the one added first
            // is returned.
            return Faixas.OrderByDescending(f => f.ValorFinal).FirstOrDefault();
        }
    }
}
