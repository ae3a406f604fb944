using System;
using System.Data;

namespace ServicoGerenciadorAtualizacao
{
    internal class AtualizadorSchemaSQLite
    {
        /// <summary>
        /// The order matters: the ALTER TABLE steps need the tables that CriarTabelas creates
        /// first.
        /// </summary>
        public static void Atualizar()
        {
            CriarTabelas();
            AtualizarTabelaAtualizacoesDownloadProxDownloads();
            AtualizarTabelaAtualizacoesConfiguracao();
        }

        /// <summary>
        /// Creates the tables that a new, empty database file lacks (the columns added by the steps
        /// below are left to them) and the single row that each settings and control table holds.
        /// </summary>
        private static void CriarTabelas()
        {
            // Each entry is the table name, one space, then its column list. The loop cuts the
            // name at the first space, so the name must come first. Reordering entries changes
            // which tables get a seeded row.
            string[] tabelas =
            {
                "atualizacoes_controle (verificar_agora INTEGER DEFAULT 0, ultima_verificacao DATETIME, parar_download INTEGER DEFAULT 0, realizando_download INTEGER DEFAULT 0)",
                "atualizacoes_configuracao (verifica_contabil INTEGER DEFAULT 0, verifica_ponto INTEGER DEFAULT 0, verifica_cliente INTEGER DEFAULT 0, download_iniciar INTEGER DEFAULT 0, download_horario INTEGER DEFAULT 0, horario_inicio TEXT DEFAULT '00:00', horario_final TEXT DEFAULT '00:00', caminho_salvar_em TEXT, caminho_rede INTEGER DEFAULT 1, usuario TEXT, senha TEXT, registro_importado INTEGER DEFAULT 0)",
                "atualizacoes_conexao (usa_proxy INTEGER DEFAULT 0, endereco TEXT, porta TEXT, usuario TEXT, senha TEXT)",
                "atualizacoes_email (para TEXT, cc TEXT, notificar_iniciar_download INTEGER DEFAULT 0, notificar_finalizar_download INTEGER DEFAULT 0, notificar_erros INTEGER DEFAULT 0, usuario TEXT, senha TEXT, email TEXT, pasta TEXT, smtp TEXT, port_smtp INTEGER, aut_smtp INTEGER, imap TEXT, port_imap INTEGER, aut_imap INTEGER)",
                "atualizacoes_inicializacao (tipo INTEGER DEFAULT 1)",
                "atualizacoes_download_processo (nome_sistema_download TEXT, porcentagem INTEGER DEFAULT 0, concluido INTEGER DEFAULT 0, situacao INTEGER DEFAULT 0)",
                "atualizacoes_download_velocidade (velocidade INTEGER DEFAULT 0)",
                "atualizacoes_download_prox_downloads (i_sequencial INTEGER PRIMARY KEY AUTOINCREMENT, codigo_sistema INTEGER, nome_sistema TEXT, versao TEXT, atualizacao INTEGER, status INTEGER, link TEXT, nome_arquivo_download TEXT, data_enfileiramento DATETIME, data_conclusao DATETIME)",
                "atualizacoes_download_mensagens (i_sequencial INTEGER PRIMARY KEY AUTOINCREMENT, tipo INTEGER, descricao TEXT, data_mensagem DATETIME DEFAULT (datetime('now', 'localtime')))"
            };

            for (int i = 0; i < tabelas.Length; i++)
            {
                // ExecutaSQL reports errors itself and returns -1 rather than throwing, so a
                // failure on one table doesn't stop the others.
                ConexaoSQLite.ExecutaSQL("CREATE TABLE IF NOT EXISTS " + tabelas[i]);
                // The first seven tables hold one row, which the UPDATEs without WHERE change.
                if (i < 7)
                {
                    // For example, "atualizacoes_inicializacao (tipo INTEGER DEFAULT 1)" yields
                    // atualizacoes_inicializacao.
                    string nomeTabela = tabelas[i].Substring(0, tabelas[i].IndexOf(' '));
                    // Inserts rowid 1 with every other column at its default, and only while the
                    // table is empty, so reruns never add a second row.
                    ConexaoSQLite.ExecutaSQL("INSERT INTO " + nomeTabela + " (rowid) SELECT 1 WHERE NOT EXISTS (SELECT 1 FROM " + nomeTabela + ")");
                }
            }
        }

        private static void AtualizarTabelaAtualizacoesDownloadProxDownloads()
        {
            try
            {
                string nomeColuna = "HASH_ARQUIVO";
                string nomeTabela = "ATUALIZACOES_DOWNLOAD_PROX_DOWNLOADS";

                string sqlAlterarSchemaTabela = "ALTER TABLE " + nomeTabela + " ADD COLUMN " + nomeColuna + " TEXT ";

                if (!IsColunaExiste(nomeTabela, nomeColuna))
                {
                    ConexaoSQLite.ExecutaSQL(sqlAlterarSchemaTabela);
                }
            }
            catch (Exception e)
            {
                Notificacao.Erro("Erro ao alterar tabela ATUALIZACOES_DOWNLOAD_PROX_DOWNLOADS");
                Notificacao.Log("AtualizadorVersaoSchemaBaseSQLite->AtualizarTabelaAtualizacoesDownloadProxDownloads() :" + e.Message);
            }
        }

        private static void AtualizarTabelaAtualizacoesConfiguracao()
        {
            try
            {
                string nomeTabela = "ATUALIZACOES_CONFIGURACAO";
                string nomeColuna = "IN_LIMPAR_PASTA_DOWNLOAD";

                if (!IsColunaExiste(nomeTabela, nomeColuna))
                {
                    // Rows that already exist read 'N' through the column default.
                    ConexaoSQLite.ExecutaSQL("ALTER TABLE " + nomeTabela + " ADD COLUMN " + nomeColuna + " VARCHAR(1) DEFAULT 'N' ");
                }

                nomeColuna = "NR_DIAS_MANTER_ARQUIVOS";

                if (!IsColunaExiste(nomeTabela, nomeColuna))
                {
                    // Rows that already exist read 60 from the default, which DadosConfiguracao
                    // parses into NrDiasManterArquivos.
                    ConexaoSQLite.ExecutaSQL("ALTER TABLE " + nomeTabela + " ADD COLUMN " + nomeColuna + " INTEGER DEFAULT 60 ");
                }
            }
            catch (Exception e)
            {
                Notificacao.Erro("Erro ao alterar tabela ATUALIZACOES_CONFIGURACAO");
                Notificacao.Log("AtualizadorVersaoSchemaBaseSQLite->AtualizarTabelaAtualizacoesConfiguracao() :" + e.Message);
            }
        }

        private static bool IsColunaExiste(string nomeTabela, string nomeColuna)
        {
            string comando = "PRAGMA table_info(" + nomeTabela + ")";

            DataTable dt = ConexaoSQLite.SelectSQL(comando);
            foreach (DataRow dr in dt.Rows)
            {
                if (dr["name"].ToString().Equals(nomeColuna))
                {
                    return true;
                }
            }

            return false;
        }
    }
}
