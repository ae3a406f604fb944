/*
 * Root of a lookup chain: annex, then a section inside it, then a table, then a range. Each Obter
 * method resolves one level at a time and returns null as soon as any level is missing. Annexes
 * and tables with unknown ids fall back to the entry with id 0. The string overloads also require
 * the annex's TipoAnexo to match, including in that fallback. Exposed to COM through a dual
 * interface.
 */
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;

namespace Renrator.Escrita.Tax.Planning
{
    [ComVisible(true)]
    [ClassInterface(ClassInterfaceType.AutoDual)]
    public class TabelaSimplesNacional
    {
        public DateTime Vigencia { get; set; }
        public List<Anexo> Anexo { get; set; }

        public TabelaSimplesNacional()
        {
            Vigencia = new DateTime(2024, 1, 1);
            Anexo = new List<Anexo>();
        }

        // Método para adicionar um Anexo
        public void AdicionarAnexo(Anexo anexo)
        {
            if (anexo != null)
            {
                Anexo.Add(anexo);
            }
        }

        // Método para obter um Anexo específico por AnexoId
        public Anexo ObterAnexoPorId(long anexoId)
        {
            // List.Find returns the first match or null; an unknown id falls back to the annex
            // with AnexoId 0.
            var result = Anexo.Find(a => a.AnexoId == anexoId);

            if (result == null)
            {
                result = Anexo.Find(a => a.AnexoId == 0);
            }

            return result;
        }

        public Anexo ObterAnexoPorIdeTipo(string tipoAnexo, long anexoId)
        {
            // The == comparison on strings is ordinal and case-sensitive, and a null tipoAnexo
            // matches only annexes whose TipoAnexo is null.
            var result = Anexo.Find(a => a.AnexoId == anexoId && a.TipoAnexo == tipoAnexo);

            if (result == null)
            {
                // The fallback keeps the type filter: asking for id 5 of type "B" never returns an
                // id-0 annex of type "A".
                result = Anexo.Find(a => a.AnexoId == 0 && a.TipoAnexo == tipoAnexo);
            }

            return result;
        }

        // Método para obter uma Faixa usando os valores de Anexo, Secao, Tabela e Receita Bruta
        public Faixa ObterFaixa(long anexoId, long secaoId, long tabelaId, decimal receitaBruta)
        {
            // The range lookup at the end can also return null, when receitaBruta lies below all
            // ranges or in a gap between them.
            var anexo = ObterAnexoPorId(anexoId);
            if (anexo == null) return null;

            var secao = anexo.ObterSecaoPorId(secaoId);
            if (secao == null) return null;

            var tabela = secao.ObterTabelaPorId(tabelaId);
            if (tabela == null) return null;

            return tabela.ObterFaixaPorValor(receitaBruta);
        }


        public Faixa ObterFaixa(string tipoAnexo, long anexoId, long secaoId, long tabelaId, decimal receitaBruta)
        {
            var anexo = ObterAnexoPorIdeTipo(tipoAnexo, anexoId);
            if (anexo == null) return null;

            var secao = anexo.ObterSecaoPorId(secaoId);
            if (secao == null) return null;

            var tabela = secao.ObterTabelaPorId(tabelaId);
            if (tabela == null) return null;

            return tabela.ObterFaixaPorValor(receitaBruta);
        }

        // Método para obter uma Faixa específica por FaixaId
        public Faixa ObterFaixaPorId(long anexoId, long secaoId, long tabelaId, long faixaId)
        {
            // Same chain as ObterFaixa, but the last step matches FaixaId, again falling back to
            // the range with id 0.
            var anexo = ObterAnexoPorId(anexoId);
            if (anexo == null) return null;

            var secao = anexo.ObterSecaoPorId(secaoId);
            if (secao == null) return null;

            var tabela = secao.ObterTabelaPorId(tabelaId);
            if (tabela == null) return null;

            return tabela.ObterFaixaPorId(faixaId);
        }

        public Faixa ObterFaixaPorId(string tipoAnexo, long anexoId, long secaoId, long tabelaId, long faixaId)
        {
            var anexo = ObterAnexoPorIdeTipo(tipoAnexo, anexoId);
            if (anexo == null) return null;

            var secao = anexo.ObterSecaoPorId(secaoId);
            if (secao == null) return null;

            var tabela = secao.ObterTabelaPorId(tabelaId);
            if (tabela == null) return null;

            return tabela.ObterFaixaPorId(faixaId);
        }

    }
}
