/*
 * Writes the realizando_download flag of atualizacoes_controle through the shared SQLite
 * connection. Any failure is reported through Notificacao.Erro instead of being thrown.
 */
using System;
using System.Collections.Generic;

namespace ServicoGerenciadorAtualizacao
{
    // Repositorio responsavel por acessar a tabela atualizacoes_controle
    internal class AtualizacoesControleRepository
    {
        public void SetStatusRealizandoDownload(int status)
        {
            try
            {
                // ClausulaWhere is left unset, so this update relies on the single row that
                // AtualizadorSchemaSQLite keeps in this table.
                SqliteBuilderCommand sqliteBuilder = new SqliteBuilderCommand(SqliteBuilderCommand.Method.UPDATE);
                sqliteBuilder.Table.Add("atualizacoes_controle");
                List<ColumnValues> listaColumnValues = new List<ColumnValues>();
                listaColumnValues.Add(new ColumnValues()
                {
                    Column = "realizando_download",
                    Value = status
                });
                sqliteBuilder.Values = listaColumnValues;
                ConexaoSQLite.ExecuteSQL(sqliteBuilder);
            }
            catch (Exception e)
            {
                Notificacao.Erro("Erro ao setar RealizandoDownload:" + e.Message);
            }
        }
    }
}
