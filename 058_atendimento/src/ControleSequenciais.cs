/*
 * Keeps a running sequential number per execution group in GEATENDIMENTOSEQUENCIALGRUPO.
 * inicializaSequencial builds the group's select into isSelect and returns the next number to use.
 * insereSequencial reuses that select to store the last number used, so it must be called after
 * inicializaSequencial, with ilCodigoGrupo and ilTipoAcao already set. For an initial load neither
 * method touches the database.
 */
using atendimento.Enums;
using ConexoesDBODBC;
using System;
using System.Data;
using System.Text;

namespace atendimento
{
    public class ControleSequenciais
    {
        #region Fields
        public MultiConexaoSybase iConexao;
        private StringBuilder isSelect = new StringBuilder();
        public ControleSequenciais()
        {
        }
        public ExecutionGroup ilCodigoGrupo { get; set; }

        public ActionType ilTipoAcao { get; set; }

        #endregion Fields

        #region Methods
        /// <summary>
        /// Updates ULTIMO_SEQUENCIAL on the group's first row, or adds a row for the group when
        /// none exists. It then writes the data set back through updateDataSet using the same
        /// select text. Called before inicializaSequencial, isSelect is still empty.
        /// </summary>
        public void insereSequencial(long alCodigo)
        {
            if (ilTipoAcao != ActionType.InitialLoad)
            {
                using (DataSet ldtsDados = this.iConexao.getDataSetSelect(isSelect.ToString(), "codigo"))
                {

                    if (ldtsDados.Tables["codigo"].Rows.Count > 0)
                    {
                        ldtsDados.Tables["codigo"].Rows[0]["ULTIMO_SEQUENCIAL"] = alCodigo;

                    }
                    else
                    {
                        DataRow ldrDados = ldtsDados.Tables["codigo"].NewRow();
                        ldrDados["GRUPO"] = ilCodigoGrupo;
                        ldrDados["ULTIMO_SEQUENCIAL"] = alCodigo;
                        ldtsDados.Tables["codigo"].Rows.Add(ldrDados);

                    }
                    this.iConexao.updateDataSet(ldtsDados, "codigo", isSelect.ToString());
                }
            }
        }
        /// <summary>
        /// isSelect is cleared before rebuilding, so repeated calls do not pile up text. The group
        /// is embedded as its integer enum value.
        /// </summary>
        public long inicializaSequencial()
        {
            long llRetorno = 0;
            isSelect.Length = 0;

            isSelect.Append("SELECT CODIGO,\n");
            isSelect.Append("       GRUPO,\n");
            isSelect.Append("       ULTIMO_SEQUENCIAL\n");
            isSelect.Append(" FROM BETHADBA.GEATENDIMENTOSEQUENCIALGRUPO\n");
            isSelect.Append(" WHERE GRUPO = " + (int)ilCodigoGrupo);



            if (ilTipoAcao != ActionType.InitialLoad)
            {
                using (DataSet ldtsDados = this.iConexao.getDataSetSelect(isSelect.ToString(), "codigo"))
                {

                    if (ldtsDados.Tables["codigo"].Rows.Count > 0)
                    {
                        llRetorno = Convert.ToInt64(ldtsDados.Tables["codigo"].Rows[0]["ULTIMO_SEQUENCIAL"]); ;

                    }
                    
                }
                // The increment runs whether or not a row was found. Example: a stored 41 gives
                // 42, and a missing row gives 1. For an initial load the method returns 0.
                llRetorno++;
            }

            return llRetorno;
        }
        #endregion Methods
    }
}
