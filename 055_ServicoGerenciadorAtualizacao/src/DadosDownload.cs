/*
 * Represents one entry of the atualizacoes_download_prox_downloads queue. It fills itself from a
 * query row, writes its fields back to the same row by i_sequencial, and derives where on disk its
 * file goes. Paths come from the per-system folders in DadosAplicacao.DadosConfiguracao, so that
 * configuration must be loaded first. Only system codes 1, 4 and 5 map to a folder and a name; any
 * other code gives empty strings.
 */
using System;
using System.Data;

namespace ServicoGerenciadorAtualizacao
{
    public class DadosDownload
    {
        /// <summary>
        /// System codes as stored in codigo_sistema; the switches below use the same literal
        /// values.
        /// </summary>
        public const int Contabil = 1;
        public const int Ponto = 4;
        public const int Cliente = 5;
        public const int Utilitarios = 6;

        public const int Continua = 1;
        public const int Pausa = 0;

        /// <summary>
        /// Values of Status, which UpdateDadosDB writes to the status column; for example,
        /// GerenciaDownloads sets Erro after a HashInvalido result.
        /// </summary>
        public const int NaoBaixado = 0;
        public const int Baixado = 1;
        public const int Erro = 2;
        public const int Excluido = 3;

        public int CodigoSequencial { get; set; }
        public int CodigoSistema { get; set; }
        public string NomeSistema { get; set; }
        public string Versao { get; set; }
        public int Atualizacao { get; set; }
        public int Status { get; set; }
        public string Link { get; set; }
        public string NomeArquivoDownload { get; set; }
        public string HashArquivo { get; set; }

        public void PreencheDados(DataRow row)
        {
            try
            {
                // Fields are read in order, and a parse failure stops at that point. For example,
                // a NULL atualizacao leaves Status, Link, the file name, CodigoSequencial and
                // HashArquivo at their previous values, so UpdateDadosDB would then target the old
                // key.
                CodigoSistema = int.Parse(row["codigo_sistema"].ToString());
                NomeSistema = row["nome_sistema"].ToString();
                Versao = row["versao"].ToString();
                Atualizacao = int.Parse(row["atualizacao"].ToString());
                Status = int.Parse(row["status"].ToString());
                Link = row["link"].ToString();
                NomeArquivoDownload = row["nome_arquivo_download"].ToString();
                CodigoSequencial = int.Parse(row["i_sequencial"].ToString());

                // The row must come from a query that includes hash_arquivo, the column the schema
                // update adds; without it, the DataRow indexer throws.
                HashArquivo = row["hash_arquivo"].ToString();
            }
            catch (Exception e)
            {
                Notificacao.Erro("Erro ao preencherDados do arquivo de download");
                Notificacao.Log("dadosDownload->preencheDados(): " + e.Message);
            }
        }

        public void UpdateDadosDB()
        {
            try
            {
                // Every field except HashArquivo is written back, and data_conclusao is set to the
                // current local time on each call.
                SqliteBuilderCommand sqliteBuilder = new SqliteBuilderCommand(SqliteBuilderCommand.Method.UPDATE);
                sqliteBuilder.Table.Add("atualizacoes_download_prox_downloads");
                System.Collections.Generic.List<ColumnValues> listaColumnValues = new System.Collections.Generic.List<ColumnValues>();
                listaColumnValues.Add(new ColumnValues()
                {
                    Column = "status",
                    Value = Status
                });
                listaColumnValues.Add(new ColumnValues()
                {
                    Column = "codigo_sistema",
                    Value = CodigoSistema
                });
                listaColumnValues.Add(new ColumnValues()
                {
                    Column = "nome_sistema",
                    Value = NomeSistema
                });
                listaColumnValues.Add(new ColumnValues()
                {
                    Column = "versao",
                    Value = Versao
                });
                listaColumnValues.Add(new ColumnValues()
                {
                    Column = "atualizacao",
                    Value = Atualizacao
                });
                listaColumnValues.Add(new ColumnValues()
                {
                    Column = "link",
                    Value = Link
                });
                listaColumnValues.Add(new ColumnValues()
                {
                    Column = "nome_arquivo_download",
                    Value = NomeArquivoDownload
                });
                listaColumnValues.Add(new ColumnValues()
                {
                    Column = "data_conclusao",
                    Value = DateTime.Now
                });
                // Limits the update to this entry's row; for example, CodigoSequencial 12 gives
                // "where i_sequencial = 12".
                sqliteBuilder.ClausulaWhere = "where i_sequencial = " + CodigoSequencial.ToString();
                sqliteBuilder.Values = listaColumnValues;
                ConexaoSQLite.ExecuteSQL(sqliteBuilder);
            }
            catch (Exception ex)
            {
                Notificacao.Erro("Erro ao executar comando de banco de dados");
                Notificacao.Log("dadosDownload.UpdateDadosDB() :" + ex.Message);
            }
        }

        /// <summary>
        /// The folder for this version is the system folder plus Versao; for example, code 4 with
        /// Versao 2.1 gives CaminhoSalvarEmPonto\2.1. Unmapped codes, such as Utilitarios (6),
        /// return an empty string.
        /// </summary>
        public string DiretorioDeDownload
        {
            get
            {
                string retorno = "";
                switch (CodigoSistema)
                {
                    case 1:
                        retorno = DadosAplicacao.DadosConfiguracao.CaminhoSalvarEmContabil + "\\" + Versao;
                        break;
                    case 4:
                        retorno = DadosAplicacao.DadosConfiguracao.CaminhoSalvarEmPonto + "\\" + Versao;
                        break;
                    case 5:
                        retorno = DadosAplicacao.DadosConfiguracao.CaminhoSalvarEmCliente + "\\" + Versao;
                        break;
                }
                return retorno;
            }
        }

        /// <summary>
        /// Uses the same mapping as DiretorioDeDownload, without the version folder.
        /// </summary>
        public string DiretorioDeDownloadSemPastaVersao
        {
            get
            {
                string retorno = "";
                switch (CodigoSistema)
                {
                    case 1:
                        retorno = DadosAplicacao.DadosConfiguracao.CaminhoSalvarEmContabil;
                        break;
                    case 4:
                        retorno = DadosAplicacao.DadosConfiguracao.CaminhoSalvarEmPonto;
                        break;
                    case 5:
                        retorno = DadosAplicacao.DadosConfiguracao.CaminhoSalvarEmCliente;
                        break;
                }
                return retorno;
            }
        }

        public string GetNomeSistema()
        {
            string retorno = "";
            switch (CodigoSistema)
            {
                case 1:
                    retorno = "Sistema Contábil";
                    break;
                case 4:
                    retorno = "Sistema Ponto";
                    break;
                case 5:
                    retorno = "Sistema Cliente";
                    break;
            }
            return retorno;
        }

        public string GetTempPath()
        {
            // Replaces every ".exe" in the name, so setup.exe becomes setup.tmp. A name without
            // ".exe" gives the same path as GetPath.
            return DiretorioDeDownload + "\\" + NomeArquivoDownload.Replace(".exe", ".tmp");
        }

        public string GetPath()
        {
            return DiretorioDeDownload + "\\" + NomeArquivoDownload;
        }

        public string GetMensagemAtualizacao()
        {
            // D2 pads to two digits, so 3 gives " atualização 03"; a value of 0 or less gives an
            // empty string.
            return Atualizacao > 0 ? " atualização " + Atualizacao.ToString("D2") : "";
        }

        public bool IsValidarHash()
        {
            // True only for Contabil (1) and Cliente (5); Ponto and every other code return false.
            return CodigoSistema == Contabil || CodigoSistema == Cliente;
        }
    }
}
