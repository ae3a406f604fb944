/*
 * Collects, for one table of a DataSet, the values of each primary-key column across all its rows,
 * with hyphens removed. All of the work is done by the constructor: it produces one ClausulaValor
 * per key column and sets Empty according to whether the table has rows. A table with no primary
 * key leaves the list empty and Empty false.
 */
using System;
using System.Collections.Generic;
using System.Data;
using atendimento.Comum;

namespace atendimento.AtendimentoOnvio.API
{
    class ControleNotas
    {
        public List<ClausulaValor> ClausulaValores { get; set; }
        public bool Empty { get; set; }

        private DataSet Banco;
        private String NomeTabela;

        public ControleNotas(DataSet banco, String nome_tabela)
        {
            ClausulaValores = new List<ClausulaValor>();
            Banco = banco;
            NomeTabela = nome_tabela;
            setClausulaValores();
        }

        private void setClausulaValores()
        {
            // The table must already have its PrimaryKey set; the lookup by NomeTabela throws if
            // the table is missing.
            foreach (DataColumn loPrimaryKeys in Banco.Tables[NomeTabela].PrimaryKey)
            {
                List<String> liValues = new List<String>();

                if (Banco.Tables[NomeTabela].Rows.Count > 0)
                {
                    Empty = false;

                    foreach (DataRow loRows in Banco.Tables[NomeTabela].Rows)
                    {
                       // Hyphens are removed from every value, so a key such as "12-34" is listed
                       // as "1234".
                       liValues.Add(loRows[loPrimaryKeys].ToString().Replace("-", ""));
                    }
                }
                else
                {
                    Empty = true;
                }

                // A key column is added even when the table is empty; its Values list is then
                // empty.
                ClausulaValores.Add(new ClausulaValor { Clausula = loPrimaryKeys.ColumnName, Values = liValues });
            }
        }
    }
}
