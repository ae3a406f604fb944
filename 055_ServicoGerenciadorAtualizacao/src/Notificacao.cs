/*
 * Records service messages as rows in atualizacoes_download_mensagens, tagging each with one of
 * the four type codes; Log, Erro, Informacao and Aviso all go through GravaRegistro.
 * GravaLogEventos writes to the Windows event log instead and is separate from that path.
 */
using System.Diagnostics;
using System.Collections.Generic;

namespace ServicoGerenciadorAtualizacao
{
    public static class Notificacao
    {
        public const int TipoLog = 1;
        public const int TipoErro = 2;
        public const int TipoInformacao = 3;
        public const int TipoAviso = 4;

        public static void Log (string log)
        {
            GravaRegistro(TipoLog, log);
        }

        public static void Erro (string mensagem)
        {
            GravaRegistro(TipoErro, mensagem);
        }

        public static void Informacao (string informacao)
        {
            GravaRegistro(TipoInformacao, informacao);
        }

        public static void Aviso (string atencao)
        {
            GravaRegistro(TipoAviso, atencao);
        }

        /// <summary>
        /// Catches nothing, so a failure in ExecuteSQL reaches the caller, including callers that
        /// are themselves reporting an earlier error from a catch block.
        /// </summary>
        static void GravaRegistro(int tipo, string mensagem)
        {
            SqliteBuilderCommand sbc = new SqliteBuilderCommand(SqliteBuilderCommand.Method.INSERT);
            sbc.Table.Add("atualizacoes_download_mensagens");
            List<ColumnValues> values = new List<ColumnValues>
            {
                new ColumnValues { Column = "tipo", Value = tipo.ToString() },
                new ColumnValues { Column = "descricao", Value = mensagem },
            };

            sbc.Values = values;
            ConexaoSQLite.ExecuteSQL(sbc);
        }

        public static void GravaLogEventos(string mensagem, int tipo)
        {
            // TipoLog and unknown codes match no case and write nothing; entries use the event
            // source ServicoGerenciadorAtualizacao.
            switch (tipo)
            {
                case TipoErro:
                    EventLog.WriteEntry("ServicoGerenciadorAtualizacao", mensagem, EventLogEntryType.Error);
                    break;
                case TipoInformacao:
                    EventLog.WriteEntry("ServicoGerenciadorAtualizacao", mensagem, EventLogEntryType.Information);
                    break;
                case TipoAviso:
                    EventLog.WriteEntry("ServicoGerenciadorAtualizacao", mensagem, EventLogEntryType.Warning);
                    break;
            }
        }
    }
}
