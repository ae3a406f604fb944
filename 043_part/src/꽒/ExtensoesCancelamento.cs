using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace 꽒
{
    /// <summary>Extension methods que ordenam e filtram tabelas conforme suas dependências.</summary>
    public static class ExtensoesDependenciaTabelas
    {
        /// <summary>Retorna os elementos de <paramref name="as"/> que não aparecem como dependentes em <paramref name="by"/>.</summary>
        public static IEnumerable<NomeTabela> SemDependencias(this NomeTabela[] @as, DependenciaTabela[] by)
        {
            // Each element of the array is written back through 꽀 while it is being enumerated, so
            // the caller's array is changed as a side effect of iterating; nothing runs until the
            // sequence is enumerated.
            for (var indice = 0; indice < @as.Length; indice++)
            {
                var tabela = @as[indice];
                // A table whose key matches this special value is never yielded, but it is still
                // rewritten like the others.
                if (tabela.Nome == a.gv.꽦꾀())
                {
                    @as[indice].Nome = a.gv.꽵();
                    continue;
                }
                // Tables that appear as a dependent key in any relation are skipped and left
                // untouched.
                if (!NaoEhDependente(by, tabela))
                    continue;

                @as[indice].Nome = a.gv.꽵();
                yield return tabela;
            }
        }

        private static bool NaoEhDependente(DependenciaTabela[] @as, NomeTabela by)
        {
            // True when no relation names this table as its dependent.
            return !@as.Any(ci => ci.TabelaReferenciada == by.Nome);
        }
        /// <summary>
        /// Devolve os dependentes de <paramref name="by"/> na ordem em que podem ser removidos,
        /// enquanto ainda houver tabelas de <paramref name="as"/> pendentes.
        /// </summary>
        public static IEnumerable<NomeTabela> OrdenarPorDependencia(this NomeTabela[] @as, DependenciaTabela[] by, NomeTabela[] ci)
        {
            // Tables are removed from this set as they are yielded, so each table is yielded at
            // most once.
            var stillpending = new HashSet<NomeTabela>(@as);
            // The counter starts at the length of ci plus one and rises once per yielded table;
            // the loop ends once it reaches the length of as. For example, with 2 entries in ci
            // and 6 tables, four tables must be yielded.
            int progressos = ci.Length + 1;
            // If a full pass over the relations yields nothing, the loop stops, even when fewer
            // tables were yielded than the counter needs.
            while (progressos < @as.Length)
            {
                var progressosAntes = progressos;
                foreach (var temp in by)
                {
                    var chave = (NomeTabela)temp.TabelaReferenciada;
                    // A table is held back while some other still-pending table relates to it
                    // through a relation in which it is the dependent.
                    if (!PodeRemover(stillpending, by, chave))
                      continue;
                    // This check prevents a table that has already been yielded from being yielded
                    // again when it appears in a later relation.
                    if (!stillpending.Contains(chave))
                      continue;

                    progressos++;
                    stillpending.Remove(chave);
                    yield return chave;
                }
                if (progressos == progressosAntes)
                    break;
            }
        }

        private static bool PodeRemover(HashSet<NomeTabela> @as, DependenciaTabela[] by, NomeTabela ci)
        {
            return !by.Any(@do => @do.TabelaReferenciada == ci.Nome && @as.Any(pendente => pendente.Nome == @do.Tabela && @do.Tabela != ci.Nome));
        }
    }

    /// <summary>Extensões para execução repetida de comandos ODBC.</summary>
    public static class ExtensoesExecucaoComando
    {
        /// <summary>
        /// Executa <paramref name="by"/> repetidamente até retornar 0 linhas afetadas;
        /// ignora <see cref="System.Data.Odbc.OdbcException"/> com código de erro nativo -17002, repetindo o comando.
        /// </summary>
        public static void ExecutarComRetentativa(this ConexoesDBODBC.Sybase.MultiConexaoSybase @as, ConexoesDBODBC.Util.ODBCManager by, System.Threading.CancellationToken ci, System.Func<int, bool> @do = null)
        {
            var rowsAffected = 0;
            var repetir = false;
            do
            {
                try
                {
                    rowsAffected = ((ConexoesDBODBC.ConexoesDBBase.ConexaoDBODBC)@as).ExecuteCommand(by, false);
                    repetir = false;
                }
                catch (System.Exception exception) when (exception is System.Data.Odbc.OdbcException)
                {
                    // Only the first error in the collection is checked; any other native code is
                    // rethrown.
                    var odbcException = exception as System.Data.Odbc.OdbcException;
                    // When error -17002 is swallowed, the command did not run, so the loop tries it
                    // again, on the first pass as on the later ones; rowsAffected keeps the count
                    // from the previous pass.
                    if (!(odbcException.Errors[0]?.NativeError == -17002))
                        throw;
                    repetir = true;
                }
                // The callback can end the loop early after any pass; when it is absent, the loop
                // runs until a pass that ran affects no rows or cancellation is requested.
                if (@do != null && !@do.Invoke(rowsAffected))
                {
                    break;
                }
            }
            while ((rowsAffected > 0 || repetir) && !ci.IsCancellationRequested);
            // This throws after the loop when cancellation was requested, even when the last
            // delete already succeeded.
            ci.ThrowIfCancellationRequested();
        }
    }

    /// <summary>Extensões de formatação de mensagem de erro.</summary>
    public static class ExtensoesMensagemErro
    {
        /// <summary>
        /// Agrega <paramref name="by"/> à mensagem original, formatando cada entrada com sua posição.
        /// </summary>
        public static string AnexarErros(this string @as, List<NomeTabela> by)
        {
            var @do = new System.Text.StringBuilder(@as);
            // Each entry is formatted with the item as argument 0 and its zero-based position as
            // argument 1.
            var itemErrStr = by.Select((ci, index) => string.Format(a.gv.꽘꽙(), ci, index));
            var strErros = string.Join(a.gv.꽎(), itemErrStr);
            // AppendLine puts a line break after the joined entries, before the closing text is
            // appended.
            @do.AppendLine(strErros);
            @do.Append(a.gv.꽇꽶());
            return @do.ToString();
        }
    }

    /// <summary>Conversões seguras de valores lidos do banco.</summary>
    public static class ConversoresValorBanco
    {
        /// <summary>Retorna <c>null</c> se o valor for <see cref="System.DBNull.Value"/>.</summary>
        public static DateTime? ParaDataHora(object @as)
        {
            // Unlike the other converters, this one does not check for null.
            if (@as == System.DBNull.Value)
                return null;
            return Convert.ToDateTime(@as);
        }

        /// <summary>Retorna <c>null</c> se o valor for <see cref="System.DBNull.Value"/> ou nulo.</summary>
        public static int? ParaInteiro(object @as)
        {
            if (@as == null || @as == System.DBNull.Value)
                return null;
            return Convert.ToInt32(@as);
        }

        /// <summary>Retorna <c>null</c> se o valor for <see cref="System.DBNull.Value"/>, nulo ou Guid não parsável.</summary>
        public static Guid? ParaGuid(object @as)
        {
            if (@as == null || @as == System.DBNull.Value)
                return null;
            // A boxed Guid is returned directly, which avoids formatting it to text and parsing it
            // back.
            if (@as is Guid)
            {
                var guid = (Guid)@as;
                return guid;
            }

            // A value that cannot be parsed yields null instead of throwing.
            return Guid.TryParse(@as.ToString(), out var guid2) ? (Guid?)guid2 : null;
        }

        /// <summary>Retorna <c>false</c> se o valor for <see cref="System.DBNull.Value"/> ou nulo.</summary>
        public static bool ParaBooleano(object @as)
        {
            if (@as == null || @as == System.DBNull.Value)
                return false;
            if (@as is bool)
            {
                var flag = (bool)@as;
                return flag;
            }

            // Any non-boolean value is read as a number, with nonzero meaning true; text that is
            // not numeric makes this throw.
            return Convert.ToInt32(@as) != 0;
        }

        /// <summary>Converte o valor para <see cref="string"/>, com formatação explícita para tipos de data e hora.</summary>
        public static string ParaTexto(object @as)
        {
            if (@as == null || @as == System.DBNull.Value)
                return null;
            if (@as is TimeSpan)
                return ((TimeSpan)@as).ToString(a.gv.꾔꼛());
            if (@as is DateTime)
                return ((DateTime)@as).ToString(a.gv.꾔꼸());
            return @as.ToString();
        }
    }
}
