using System;
using System.Collections.Generic;
using System.Data;
using System.Globalization;
using System.Reflection;
using System.Text;
using BackupNuvem.Comum;

namespace BackupNuvem.BancoBase
{
    /// <summary>
    /// Base of the Banco/Dados* rows (written from their callers): each row lists its columns as
    /// ParColunaPropriedade pairs, from which the SELECT is built, the properties are read from a
    /// DataRow and written back into one, and the log INSERT is filled.
    /// </summary>
    public abstract class Dados
    {
        public Dados()
        {
        }

        public Dados(DataRow adrLinha, List<ParColunaPropriedade> aLista)
        {
            foreach (ParColunaPropriedade loPar in aLista)
            {
                PropertyInfo loPropriedade = GetType().GetProperty(loPar.isPropriedade);
                object loValor = adrLinha[loPar.isColunaBanco];
                if (loValor != DBNull.Value)
                {
                    loPropriedade.SetValue(this, converter(loValor, loPropriedade.PropertyType), null);
                }
            }
        }

        public abstract void alteraDataRow(DataRow adrLinha);

        public abstract void criaDataRow(DataTable adtTabela);

        public static string montaSQLSelect(string asTabela, List<ParColunaPropriedade> aLista)
        {
            return "SELECT " + listaColunas(aLista, false) + " FROM BETHADBA." + asTabela;
        }

        /// <summary>
        /// The key column is left to the database; each value is a {n} slot that
        /// preencheParametrosInsert fills.
        /// </summary>
        public static string montaSQLInsert(string asTabela, List<ParColunaPropriedade> aLista)
        {
            StringBuilder lsValores = new StringBuilder();
            int liIndice = 0;
            foreach (ParColunaPropriedade loPar in aLista)
            {
                if (loPar.ibChave)
                    continue;
                if (liIndice > 0)
                    lsValores.Append(", ");
                lsValores.Append("{" + liIndice++ + "}");
            }
            return "INSERT INTO BETHADBA." + asTabela + " (" + listaColunas(aLista, true) + ") VALUES (" + lsValores + ")";
        }

        /// <summary>
        /// Only values that differ from the row's are written, so an unchanged row stays unchanged
        /// and GetChanges() gives nothing for it. A key left at its default is not written.
        /// </summary>
        public static void montaDataRow(object aDados, List<ParColunaPropriedade> aLista, DataRow adrLinha)
        {
            foreach (ParColunaPropriedade loPar in aLista)
            {
                object loValor = aDados.GetType().GetProperty(loPar.isPropriedade).GetValue(aDados, null);
                if (loPar.ibChave && (loValor == null || loValor.Equals(Activator.CreateInstance(loValor.GetType()))))
                    continue;
                object loNovo = loValor ?? DBNull.Value;
                object loAtual = adrLinha[loPar.isColunaBanco];
                if (loAtual == DBNull.Value ? loNovo != DBNull.Value : !loAtual.Equals(converter(loNovo, loAtual.GetType())))
                {
                    DataColumn loColuna = adrLinha.Table.Columns[loPar.isColunaBanco];
                    adrLinha[loPar.isColunaBanco] = loNovo == DBNull.Value ? loNovo : converter(loNovo, loColuna.DataType);
                }
            }
        }

        /// <summary>
        /// Fills the slots of montaSQLInsert with this row's values as SQL literals.
        /// </summary>
        public string preencheParametrosInsert(string asSQL, List<ParColunaPropriedade> aLista)
        {
            List<object> loValores = new List<object>();
            foreach (ParColunaPropriedade loPar in aLista)
            {
                if (!loPar.ibChave)
                    loValores.Add(literal(GetType().GetProperty(loPar.isPropriedade).GetValue(this, null)));
            }
            return string.Format(asSQL, loValores.ToArray());
        }

        private static string listaColunas(List<ParColunaPropriedade> aLista, bool abSemChave)
        {
            List<string> loColunas = new List<string>();
            foreach (ParColunaPropriedade loPar in aLista)
            {
                if (!(abSemChave && loPar.ibChave))
                    loColunas.Add(loPar.isColunaBanco);
            }
            return string.Join(", ", loColunas);
        }

        private static string literal(object aoValor)
        {
            if (aoValor == null)
                return "NULL";
            if (aoValor is string)
                return "'" + ((string)aoValor).Replace("'", "''") + "'";
            if (aoValor is DateTime)
                return Utils.getDateTimeFormatoBanco((DateTime)aoValor);
            if (aoValor is Guid)
                return "'" + aoValor + "'";
            return Convert.ToString(aoValor, CultureInfo.InvariantCulture);
        }

        private static object converter(object aoValor, Type aTipo)
        {
            if (aoValor == null || aoValor == DBNull.Value || aTipo.IsInstanceOfType(aoValor))
                return aoValor;
            if (aTipo == typeof(Guid))
                return aoValor is byte[] ? new Guid((byte[])aoValor) : Guid.Parse(aoValor.ToString());
            if (aTipo == typeof(TimeSpan))
                return aoValor is DateTime ? ((DateTime)aoValor).TimeOfDay : TimeSpan.Parse(aoValor.ToString(), CultureInfo.InvariantCulture);
            if (aTipo == typeof(string))
                return aoValor.ToString();
            return Convert.ChangeType(aoValor, aTipo, CultureInfo.InvariantCulture);
        }
    }
}
