/*
 * Describes the auxiliary download table built by DadosTabela.carregarTabelaAuxiliar and loads its
 * column list through the shared iConexao.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using ConexoesDBODBC;

namespace atendimento
{
    public class DadosTabelaAuxiliar
    {
        public MultiConexaoSybase iConexao { get; set; }
        public List<DadosColunaTabelaAuxiliar> iListaColunas = new List<DadosColunaTabelaAuxiliar>();
        public long ilCodigoTabela { get; set; }
        public long ilCodigoGrupo { get; set; }
        public string isNomeTabela { get; set; }
        public string isNomeXml { get; set; }
        public string isNomeCriador { get; set; }
        public string isNomeTagPaiXmlRecebimento { get; set; }

        /// <summary>
        /// An empty name means there is no parent tag; the name must not be null.
        /// </summary>
        public bool ibPossuiTagPaiXmlRecebimento()
        {
            if (this.isNomeTagPaiXmlRecebimento.Length == 0)
                return false;

            return true;
        }

        /// <summary>
        /// Appends one DadosColunaTabelaAuxiliar per row configured for ilCodigoTabela, in database
        /// order; ilCodigoTabela and iConexao must be set first. Nothing is caught here. A query
        /// failure, or a DBNull in COLUNA_BASE_64 that Convert.ToBoolean rejects, reaches the
        /// caller and may leave the list partly filled. Calling it again appends duplicates.
        /// </summary>
        public void carregarColunasAuxiliares()
        {
            StringBuilder lsqlColunasTabelaBaixar = new StringBuilder();
            lsqlColunasTabelaBaixar.Append("SELECT GEATENDIMENTOCOLUNASBAIXAR.COLUNA,");
            lsqlColunasTabelaBaixar.Append("      GEATENDIMENTOCOLUNASBAIXAR.NOME_ATRIBUTO_XML,");
            lsqlColunasTabelaBaixar.Append("      GEATENDIMENTOCOLUNASBAIXAR.COLUNA_BASE_64");
            lsqlColunasTabelaBaixar.Append(" FROM BETHADBA.GEATENDIMENTOCOLUNASBAIXAR AS GEATENDIMENTOCOLUNASBAIXAR ");
            lsqlColunasTabelaBaixar.Append("WHERE GEATENDIMENTOCOLUNASBAIXAR.CODIGO_TABELA_BAIXAR = " + this.ilCodigoTabela.ToString());
            using (System.Data.DataTable ldtqlFolha = iConexao.getDadosSelect(lsqlColunasTabelaBaixar.ToString(), "GEATENDIMENTOCOLUNASBAIXAR"))
            {
                foreach (System.Data.DataRow ldrqlFolha in ldtqlFolha.Rows)
                {
                    this.iListaColunas.Add(new DadosColunaTabelaAuxiliar()
                    {
                        nomeColuna = ldrqlFolha["COLUNA"].ToString(),
                        nomeNodeXml = ldrqlFolha["NOME_ATRIBUTO_XML"].ToString(),
                        ibColunaBase64 = Convert.ToBoolean(ldrqlFolha["COLUNA_BASE_64"])
                    });
                }
            }
        }
    }
}
