/*
 * Orders tables from their relations. Primary tables are never the foreign side of any relation,
 * so they come first. A foreign table comes out only after the tables it points to as primary are
 * gone from the working set. Both methods are lazy iterators, so their work, including clearing
 * names in the caller's array, runs only as the sequence is enumerated.
 */
using System.Collections.Generic;
using System.Linq;
using UteisExports472.Structures;

namespace UteisExports472.Extensions
{
    public static class IEnumerableExtensions
    {
        public static IEnumerable<Tabela> GetTabelasPrimarias(this Tabela[] tabelas, Relacao[] relacoes)
        {
            for (int i = 0; i < tabelas.Length; i++)
            {
                var tabela = tabelas[i];

                if (tabela.Nome == "GEEMPRE")
                {
                    //Limpa a tabela GEEMPRE pra que ela seja desconsiderada
                    tabelas[i].Nome = "";
                }
                else if (IsTabelaPrimaria(relacoes, tabela))
                {
                    //Limpa pra que tabelas indicadas como primarias e que são reservadas não sejam processadas duas vezes
                    tabelas[i].Nome = "";

                    yield return tabela;
                }
            }
        }

        /// <summary>
        /// With an empty relations array, every table counts as primary.
        /// </summary>
        private static bool IsTabelaPrimaria(Relacao[] relacoes, Tabela tabela) =>
            !relacoes.Any(r => r.Estrangeira == tabela.Nome);

        public static IEnumerable<Tabela> GetTabelasEstrangeiras(this Tabela[] tabelas, Relacao[] relacoes, Tabela[] primarias)
        {
            var tabelasDict = new HashSet<Tabela>(tabelas);
            //pula as tabelas primarias na procura
            for (int i = primarias.Length + 1; i < tabelas.Length;)
            {
                var encontrou = false;

                foreach (var relacao in relacoes)
                {
                    var tabela = (Tabela)relacao.Estrangeira;

                    // Skips a table while one of its primary tables other than itself is still in
                    // the set, so parents come out first; e.g. with A→B and B→C, B is yielded
                    // before C.
                    if (!IsTabelaEstrangeira(tabelasDict, relacoes, tabela))
                        continue;

                    if (tabelasDict.Contains(tabela))
                    {
                        i++;
                        encontrou = true;
                        // Removing it lets tables that depend on it pass the check later.
                        tabelasDict.Remove(tabela);
                        yield return tabela;
                    }
                }

                // A full pass that yields nothing ends the sequence, so tables in a cycle such as
                // A→B and B→A are never returned.
                if (!encontrou)
                    yield break;
            }
        }

        private static bool IsTabelaEstrangeira(HashSet<Tabela> tabelas, Relacao[] relacoes, Tabela tabela) =>
            !relacoes.Any(relacao => relacao.Estrangeira == tabela.Nome && tabelas.Any(x => x.Nome == relacao.Primaria && relacao.Primaria != tabela.Nome));
    }
}
