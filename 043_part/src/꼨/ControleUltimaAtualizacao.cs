/*
 * Keeps a stored timestamp of the latest request moving forward. AtualizaDataUltimaSolicitacao
 * reads the stored value through ObtemDataUltimaSolicitacao and compares it with the candidate. It
 * writes only when the candidate is later, and uses ExisteRegistro to choose between two commands.
 * The class holds no state: all access goes through the MultiConexaoSybase passed in on each call.
 */
using ConexoesDBODBC.ConexoesDBBase;
using ConexoesDBODBC.Sybase;
using ConexoesDBODBC.Util;
using System;
using System.Collections.Generic;
using System.Data;
using System.Text;

namespace 꼨
{
    public class ControleUltimaAtualizacao
    {
        public void AtualizaDataUltimaSolicitacao(DateTime dataSolicitacao, MultiConexaoSybase bdSybase)
        {
            StringBuilder consulta = new StringBuilder();
            ODBCManager comando;

            DateTime dataAtual;
            // Starts at DateTime.MinValue and stays there when no row or an empty value is read,
            // so any later request date gets written.
            dataAtual = new DateTime();

            ObtemDataUltimaSolicitacao(bdSybase, ref dataAtual);

            // Both dates are rebuilt from their parts down to milliseconds, which drops
            // sub-millisecond ticks and the DateTimeKind. For example, 10:00:00.5003 against a
            // stored 10:00:00.500 compares equal and nothing is written. The untrimmed
            // dataSolicitacao is still what gets bound below.
            DateTime dataNova = new DateTime(dataSolicitacao.Year, dataSolicitacao.Month, dataSolicitacao.Day, dataSolicitacao.Hour, dataSolicitacao.Minute, dataSolicitacao.Second, dataSolicitacao.Millisecond);
            DateTime dataGravada = new DateTime(dataAtual.Year, dataAtual.Month, dataAtual.Day, dataAtual.Hour, dataAtual.Minute, dataAtual.Second, dataAtual.Millisecond);

            if (DateTime.Compare(dataNova, dataGravada) > 0)
            {
                // One command text is used when the existence query returns no rows and another
                // when it returns any.
                if (!ExisteRegistro(bdSybase))
                {
                    consulta.Append(a.gv.꼥꽸());
                }
                else
                {
                    consulta.Append(a.gv.꼥꼚());
                }

                comando = new ODBCManager
                {
                    CommandModel = consulta.ToString(),
                    TableName = a.gv.꼥꽹()
                };

                comando.AddArgumentsValue(a.gv.꼥꽜(), dataSolicitacao);

                ((ConexaoDBODBC)bdSybase).ExecuteCommand(comando, false);
            }
        }

        public bool ExisteRegistro(MultiConexaoSybase bdSybase)
        {
            string sql = a.gv.꼥꽾();

            ODBCManager comando = new ODBCManager
            {
                CommandModel = sql.ToString(),
                TableName = a.gv.꼥꽹()
            };

            using (DataTable tabela = bdSybase.GetDataTable(comando, false))
            {
                if (tabela.Rows.Count > 0)
                {
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// The ref argument is left unchanged when the query returns no rows or the first row's
        /// column is null or empty. Otherwise it is replaced by DateTime.Parse of its text, which
        /// follows the current culture and throws on text it cannot parse.
        /// </summary>
        public void ObtemDataUltimaSolicitacao(MultiConexaoSybase bdSybase, ref DateTime dataUltimaSolicitacao)
        {
            string sql = a.gv.꼥꾍();

            ODBCManager comando = new ODBCManager
            {
                CommandModel = sql.ToString(),
                TableName = a.gv.꼥꽹()
            };

            using (DataTable tabela = bdSybase.GetDataTable(comando, false))
            {
                if (tabela.Rows.Count > 0)
                {
                    if (!string.IsNullOrEmpty(tabela.Rows[0][a.gv.꼥꽜()].ToString()))
                    {
                        dataUltimaSolicitacao = DateTime.Parse(tabela.Rows[0][a.gv.꼥꽜()].ToString());
                    }
                }
            }
        }

        /// <summary>
        /// Wraps the possibly null date in a one-entry dictionary keyed by a.gv.꼥꼳().
        /// </summary>
        public Dictionary<string, object> ObtemParametros(DateTime? data)
        {
            return new Dictionary<string, object>() { { a.gv.꼥꼳(), data } };
        }
    }
}
