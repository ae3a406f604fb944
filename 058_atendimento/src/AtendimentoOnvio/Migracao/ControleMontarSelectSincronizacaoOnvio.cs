/*
 * Builds the SELECT that loads the local table into which received rows are merged. The statement
 * joins the column list from buscarColunas, the owner-qualified table name, an optional raw
 * filter, a WHERE/AND chain over key and filter columns, and an optional trailing filter. The
 * whole statement is upper-cased before it is returned, so literal values in filters or defaults
 * are upper-cased as well.
 */
using atendimento.Enums;
using System;
using System.Linq;
using System.Text;

namespace atendimento.AtendimentoOnvio.Migracao
{
    public class ControleMontarSelectSincronizacaoOnvio : ControleMontarSelect
    {
        public override string montarSelectTabela()
        {
            StringBuilder lsbSql = new StringBuilder();
            string lsColuna = "";
            bool lbPrimeiro = true;

            lsColuna = buscarColunas();
            lsbSql.Length = 0;

            lsbSql.Append("SELECT \n");
            lsbSql.Append(lsColuna + "\n");
            // isFiltroConsulta is appended right after the table name with no separator, so it
            // must carry its own leading space and keywords.
            lsbSql.Append(" FROM " + iDadosAcao.iDadosTabela.isNomeCriador + "." + (iDadosAcao.iDadosTabela.isNomeTabela));

            if (!string.IsNullOrEmpty(iDadosAcao.iDadosTabela.isFiltroConsulta))
            {
                lsbSql.Append(iDadosAcao.iDadosTabela.isFiltroConsulta);
            }

            // The first key or filter column opens the WHERE clause and later ones add AND. Key
            // columns must be NOT NULL. Filter columns are compared with isValorPadrao inserted
            // verbatim, so a text default must already include its quotes. Example: key ID plus
            // filter ATIVO with default 1 gives " WHERE ID IS NOT NULL AND ATIVO = 1".
            foreach (DadosColuna ldcColuna in iDadosAcao.iDadosTabela.iListaColunas.FindAll(x => x.ibColunaChave || x.ibColunaFiltro))
            {
                if (lbPrimeiro)
                {
                    if(ldcColuna.ibColunaChave)
                    {
                        lsbSql.Append(" WHERE " + ldcColuna.nomeColuna + " IS NOT NULL");
                    }
                    else
                    {
                        lsbSql.Append(" WHERE " + ldcColuna.nomeColuna + " = " + ldcColuna.isValorPadrao);
                    }

                    lbPrimeiro = false;
                }
                else
                {
                    if(ldcColuna.ibColunaChave)
                    {
                        lsbSql.Append(" AND " + ldcColuna.nomeColuna + " IS NOT NULL");
                    }
                    else
                    {
                        lsbSql.Append(" AND " + ldcColuna.nomeColuna + " = " + ldcColuna.isValorPadrao);
                    }
                }
            }

            // This is appended after the generated conditions, also with no separator.
            if (!string.IsNullOrEmpty(iDadosAcao.iDadosTabela.isFiltroConsultaPosWhere))
            {
                lsbSql.Append(iDadosAcao.iDadosTabela.isFiltroConsultaPosWhere);
            }

            return lsbSql.ToString().ToUpper();
        }
    }
}
