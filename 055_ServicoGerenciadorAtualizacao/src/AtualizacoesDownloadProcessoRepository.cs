/*
 * Reads and writes the single progress row of atualizacoes_download_processo: the percentage
 * downloaded, the concluido and situacao flags, and the name of the system being downloaded. The
 * read falls back to 0 on any failure, and the first update logs its own errors.
 * SetNomeSistemaDownload has no try block of its own.
 */
using System;
using System.Collections.Generic;
using System.Data;

namespace ServicoGerenciadorAtualizacao
{
    internal class AtualizacoesDownloadProcessoRepository
    {
        public int GetPorcentagemJaBaixado()
        {
            // Stays 0 when the table is empty (Rows[0] throws), when SelectSQL returned null, or
            // when the stored value doesn't parse.
            int retorno = 0;
            try
            {
                DataTable table = ConexaoSQLite.SelectSQL("select porcentagem from atualizacoes_download_processo");
                retorno = int.Parse(table.Rows[0]["porcentagem"].ToString());
            }
            catch (Exception e)
            {
                Notificacao.Log("GerenciaDownload->getPorcentagemJaBaixado(): " + e.Message);
            }

            return retorno;
        }

        public void AtualizaPorcentagemDownload(int porcentagem)
        {
            try
            {
                // Clamps the value into 0..100 before storing it; for example, 130 is stored as
                // 100 and -5 as 0.
                if (porcentagem > 100)
                {
                    porcentagem = 100;
                }

                if (porcentagem < 0)
                {
                    porcentagem = 0;
                }

                SqliteBuilderCommand sqliteBuilder = new SqliteBuilderCommand(SqliteBuilderCommand.Method.UPDATE);
                sqliteBuilder.Table.Add("atualizacoes_download_processo");
                List<ColumnValues> listaColumnValues = new List<ColumnValues>();
                listaColumnValues.Add(new ColumnValues()
                {
                    Column = "porcentagem",
                    Value = porcentagem.ToString()
                });
                // Every progress update also resets concluido to 0 and situacao to 1, so writing
                // any percentage, even 100, leaves the row marked as not concluded.
                listaColumnValues.Add(new ColumnValues()
                {
                    Column = "concluido",
                    Value = 0
                });
                listaColumnValues.Add(new ColumnValues()
                {
                    Column = "situacao",
                    Value = 1
                });
                sqliteBuilder.Values = listaColumnValues;
                ConexaoSQLite.ExecuteSQL(sqliteBuilder);
            }
            catch (Exception ex)
            {
                Notificacao.Log("Download->atualizaPorcentagemDownload() :" + ex.Message);
            }
        }

        public void SetNomeSistemaDownload(string sistema)
        {
            // As with the other updates of this single-row table, no ClausulaWhere is set.
            SqliteBuilderCommand sqliteBuilder = new SqliteBuilderCommand(SqliteBuilderCommand.Method.UPDATE);
            sqliteBuilder.Table.Add("atualizacoes_download_processo");
            List<ColumnValues> listaColumnValues = new List<ColumnValues>();
            listaColumnValues.Add(new ColumnValues()
            {
                Column = "nome_sistema_download",
                Value = sistema
            });
            sqliteBuilder.Values = listaColumnValues;
            ConexaoSQLite.ExecuteSQL(sqliteBuilder);
        }
    }
}
