/*
 * Stores the current download speed in the single row of atualizacoes_download_velocidade, and
 * logs through Notificacao instead of throwing on failure.
 */
using System;
using System.Collections.Generic;

namespace ServicoGerenciadorAtualizacao
{
    internal class AtualizacoesDownloadVelocidadeRepository
    {
        public void AtualizaVelocidadeDownload(int velocidade)
        {
            try
            {
                SqliteBuilderCommand sqliteBuilderCommand = new SqliteBuilderCommand(SqliteBuilderCommand.Method.UPDATE);
                sqliteBuilderCommand.Table.Add("atualizacoes_download_velocidade");
                List<ColumnValues> listaColumnValues = new List<ColumnValues>();
                // The speed is passed as its decimal string. Because the column is declared
                // INTEGER, SQLite's integer affinity stores a text such as 512 back as an integer.
                listaColumnValues.Add(new ColumnValues()
                {
                    Column = "velocidade",
                    Value = velocidade.ToString()
                });
                sqliteBuilderCommand.Values = listaColumnValues;
                ConexaoSQLite.ExecuteSQL(sqliteBuilderCommand);
            }
            catch (Exception e)
            {
                Notificacao.Log("Download->atualizaVelocidadeDownload() : " + e.Message);
            }
        }
    }
}
