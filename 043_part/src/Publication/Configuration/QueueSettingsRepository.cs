using System;
using System.Data;
using ConexoesDBODBC.Sybase;
using ConexoesDBODBC.Util;
using Processing;

namespace Configuration
{
    /// <summary>
    /// Reads and releases the settings of the publication queues (OnvioPublicationProcessor): those
    /// of a queue by its key (none when it has none) and those of the queue being processed. It is
    /// built without a connection, so it opens its own for each read, as the service's components
    /// that own theirs do (꽀.FonteDadosServico's DSN with the service's user); the SQL and names are in the
    /// processors' hidden table, which fails plainly.
    /// </summary>
    public class QueueSettingsRepository
    {
        public QueueSettings Find(string key)
        {
            MultiConexaoSybase connection = this.Connect();
            try
            {
                ODBCManager command = new ODBCManager
                {
                    CommandModel = TextosProcessamento.SqlConfiguracaoFila(),
                    TableName = TextosProcessamento.TabelaConfiguracaoFila()
                };
                command.AddArgumentsValue(TextosProcessamento.ArgumentoChaveFila(), key);
                using (DataTable table = connection.GetDataTable(command, false))
                {
                    if (table.Rows.Count == 0)
                    {
                        return null;
                    }
                    return new QueueSettings(this, key, new QueueOptions(Convert.ToBoolean(table.Rows[0][TextosProcessamento.ColunaIgnorarTentativas()])));
                }
            }
            finally
            {
                connection.Desconectar();
            }
        }

        public QueueSettings Current()
        {
            return this.Find(TextosProcessamento.ChaveFilaAtual());
        }

        public void Release(string key)
        {
            MultiConexaoSybase connection = this.Connect();
            try
            {
                ODBCManager command = new ODBCManager { CommandModel = TextosProcessamento.SqlLiberarFila() };
                command.AddArgumentsValue(TextosProcessamento.ArgumentoChaveFila(), key);
                connection.ExecuteCommand(command, false);
            }
            finally
            {
                connection.Desconectar();
            }
        }

        private MultiConexaoSybase Connect()
        {
            MultiConexaoSybase connection = new MultiConexaoSybase();
            connection.IsDataCenter = global::꽀.EventLogServico.DataCenter;
            connection.Conectar(global::꽀.FonteDadosServico.NomeConexao(), global::꼻.꼻꼟.꽀(), global::꼻.꼻꼟.꽫(), TextosProcessamento.NomeConexaoFila());
            return connection;
        }
    }
}
