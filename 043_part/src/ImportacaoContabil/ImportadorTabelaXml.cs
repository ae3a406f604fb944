/*
 * Imports an XML payload into a database table by merging it with the rows already stored there.
 * AtualizarTabela normalizes and parses the XML, picks the table node and builds the base SELECT
 * through MontadorSelect. It then loads three DataSets: the schema, the XML rows and the stored
 * rows, ordered when possible. Both sides get primary keys from the action's key columns.
 * MesclarLinhas updates or adds stored rows from the XML and optionally deletes those not
 * received, and the connection writes the changes back. Failures are logged on the action and
 * reported as false.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Xml;
using ConexoesDBODBC.Util;
using atendimento.Enums;
using 꽷;

namespace ImportacaoContabil
{
    public class ImportadorTabelaXml : 꽀.RecebimentoInformacoesServico
    {
        protected const string QtdExecucoes = "PagedItems";

        protected const string replace_1 = ">true<";
        protected const string replace_2 = ">\"true\"<";
        protected const string replace_3 = ">false<";
        protected const string replace_4 = ">\"false\"<";
        protected const string replace_5 = ">0<";
        protected const string replace_6 = ">1<";
        protected const string replace_7 = "6";

        /// <summary>
        /// Holds the scenario values cached by API_CarregaCenarioValores for one merge. It is reset
        /// to null at the start of each MesclarLinhas and stays null when the group is not API or
        /// loading fails, which makes API_ExisteCenarioValor query the database per row.
        /// </summary>
        private HashSet<string> _API_CenarioValores;

        private DadosAcaoOnvioServico Tabela()
        {
            return (DadosAcaoOnvioServico)(object)Acao;
        }

        public override bool AtualizarTabela(string xml)
        {
            bool sucesso = false;

            XmlNode no;
            XmlDocument documento;

            string comando = a.gv.꽵();
            string nomeTabela = a.gv.꽵();

            List<DataColumn> chaveXml = new List<DataColumn>();
            List<DataColumn> chaveEsquema = new List<DataColumn>();
            List<DataColumn> chaveBanco = new List<DataColumn>();

            try
            {
                documento = new XmlDocument();
                // With no XmlResolver set, the parser does not fetch external resources referenced
                // by the payload.
                documento.XmlResolver = null;
                xml = this.NormalizarXml(xml);
                documento.LoadXml(xml);

                nomeTabela = ((꽀.DadosAcaoServico)this.Tabela()).Tabela().NomeTabelaDataSet();

                // With a parent tag, the node comes from the table's XML name, and names starting
                // with a given prefix go one level deeper to a child node. Without one, the
                // DataSet table name is the node path. If SelectSingleNode finds nothing, no is
                // null and the next access throws, which the catch logs and turns into false.
                if (Acao.Tabela().PossuiTagPaiXmlRecebimento())
                {
                    if (((꽀.DadosAcaoServico)this.Tabela()).Tabela().NomeXmlTabela().StartsWith(a.gv.꽾꼫()))
                    {
                        no = documento.SelectSingleNode(((꽀.DadosAcaoServico)this.Tabela()).Tabela().NomeXmlTabela()).SelectSingleNode(a.gv.꽾꽤());
                    }
                    else
                    {
                        no = documento.SelectSingleNode(((꽀.DadosAcaoServico)this.Tabela()).Tabela().NomeXmlTabela());
                    }
                }
                else
                {
                    no = documento.SelectSingleNode(nomeTabela);
                }

                꼻.OrdenacaoTabelaImportada ordenacao;
                ODBCManager gerenciador;

                // An empty node means nothing was received. Stored rows are then touched only when
                // the table deletes records not received, and in that case every Unchanged row is
                // deleted.
                if (no.HasChildNodes)
                {
                    // MontadorSelect gets this action before building the statement, so its table
                    // and filter match the current import.
                    MontadorSelect.Acao = Acao;

                    comando = MontadorSelect.MontarSelect();
                    using (DataSet esquema = this.ObterEsquema(comando))
                    {
                        using (DataSet dadosXml = this.MontarDataSetXml(no))
                        {
                            foreach (꽀.DadosColunaServico campo in Acao.Tabela().Colunas)
                            {
                                if (campo.ColunaChave())
                                {
                                    // For every key column, the schema side always gets an entry,
                                    // while the XML side gets one only if the column is present,
                                    // so the XML key may be partial or empty.
                                    if (dadosXml.Tables[nomeTabela].Columns.Contains(campo.NomeColuna()))
                                    {
                                        chaveXml.Add(dadosXml.Tables[nomeTabela].Columns[campo.NomeColuna()]);
                                    }
                                    chaveEsquema.Add(esquema.Tables[nomeTabela].Columns[campo.NomeColuna()]);
                                }
                            }

                            dadosXml.Tables[nomeTabela].PrimaryKey = chaveXml.ToArray();
                            esquema.Tables[nomeTabela].PrimaryKey = chaveEsquema.ToArray();

                            // When the XML carries no key column at all, the schema's key columns
                            // are copied over so the merge can still read key values from each
                            // incoming row.
                            if (dadosXml.Tables[nomeTabela].PrimaryKey.Length == 0)
                            {
                                this.CopiarChavePrimaria(esquema.Tables[nomeTabela], dadosXml.Tables[nomeTabela]);
                            }

                            ordenacao = new 꼻.OrdenacaoTabelaImportada(dadosXml, nomeTabela);
                            string comandoOrdenado = comando;

                            // Ordering items are appended, each after a separator fragment, only
                            // when ordenacao.꽫() returns false and the uppercased statement
                            // contains the fragment past its first character.
                            if (!ordenacao.꽫() && comando.ToUpper().IndexOf(a.gv.꽷꽼()) > 0)
                            {
                                foreach (꽫.ColunaOrdenacao item in ordenacao.꽀())
                                {
                                    comandoOrdenado += a.gv.꽪꼬() + item.ToString();
                                }
                            }

                            using (DataSet dadosBanco = this.MontarDataSetTabela(comandoOrdenado, out gerenciador))
                            {
                                foreach (꽀.DadosColunaServico campo in Acao.Tabela().Colunas)
                                {
                                    if (campo.ColunaChave())
                                    {
                                        chaveBanco.Add(dadosBanco.Tables[nomeTabela].Columns[campo.NomeColuna()]);
                                    }
                                }

                                // The stored rows need this primary key for the Rows.Find lookups
                                // in MesclarLinhas.
                                dadosBanco.Tables[nomeTabela].PrimaryKey = chaveBanco.ToArray();

                                this.MesclarLinhas(dadosBanco.Tables[nomeTabela], dadosXml.Tables[nomeTabela], Acao.Tabela().ExcluirRegistrosNaoRecebidos());

                                // Writes the merged DataSet back with the gerenciador returned
                                // when the stored rows were loaded.
                                Conexao.UpdateDataSet(dadosBanco, gerenciador, false);
                            }
                        }
                    }
                }
                else if (Acao.Tabela().ExcluirRegistrosNaoRecebidos())
                {
                    MontadorSelect.Acao = Acao;

                    comando = MontadorSelect.MontarSelect();

                    using (DataSet dadosBanco = this.MontarDataSetTabela(comando, out gerenciador))
                    {
                        this.RemoverNaoAlteradas(dadosBanco.Tables[nomeTabela]);

                        Conexao.UpdateDataSet(dadosBanco, gerenciador, false);
                    }
                }

                chaveXml.Clear();
                chaveEsquema.Clear();
                sucesso = true;
            }
            catch (Exception ex)
            {
                // Any failure, including parse errors and a missing node, is logged with its
                // message and the method returns false. Changes already written are not undone
                // here.
                Acao.Tabela().GravarLog(a.gv.꽷꽸() + ex.Message);
            }

            return sucesso;
        }

        /// <summary>
        /// Applies four textual replacements to the raw payload before parsing: two fragments map
        /// to one replacement and two to another.
        /// </summary>
        protected string NormalizarXml(string xml)
        {
            return xml.Replace(a.gv.꽾꾂(), a.gv.꽾꽖())
                     .Replace(a.gv.꽾꾔(), a.gv.꽾꽖())
                     .Replace(a.gv.꽾꽢(), a.gv.꽾꾋())
                     .Replace(a.gv.꽾꽐(), a.gv.꽾꾋());
        }

        /// <summary>
        /// ReadXml infers the table and columns from the node's markup. XML node names are then
        /// renamed to the table's column names so the XML, schema and stored DataSets share column
        /// names.
        /// </summary>
        public override DataSet MontarDataSetXml(XmlNode no)
        {
            string nomeTabela;
            DataSet dados = new DataSet();

            nomeTabela = ((꽀.DadosAcaoServico)this.Tabela()).Tabela().NomeTabelaDataSet();
            XmlTextReader leitor = new XmlTextReader(no.OuterXml, XmlNodeType.Element, null);

            dados.ReadXml(leitor);

            foreach (꽀.DadosColunaServico campo in Acao.Tabela().Colunas)
            {
                if (dados.Tables[nomeTabela].Columns.Contains(campo.NomeNodeXml()))
                {
                    dados.Tables[nomeTabela].Columns[campo.NomeNodeXml()].ColumnName = campo.NomeColuna();
                }
            }

            return dados;
        }

        /// <summary>
        /// Loads the stored rows under the DataSet table name and returns the gerenciador so the
        /// caller can write changes back with it.
        /// </summary>
        public override DataSet MontarDataSetTabela(string comando, out ODBCManager gerenciador)
        {
            gerenciador = new ODBCManager()
            {
                CommandModel = comando,
                TableName = ((꽀.DadosAcaoServico)this.Tabela()).Tabela().NomeTabelaDataSet()
            };
            return Conexao.GetDataSet(gerenciador);
        }

        /// <summary>
        /// For each incoming row, converts its key values to the destination column types, then
        /// finds or creates the matching stored row by primary key. It copies each column the
        /// incoming table has and falls back to a column's non-empty default value otherwise. Rows
        /// with an unknown scenario are logged and skipped. With no key columns configured nothing
        /// is merged, but removal still runs. Example: key text "42" for an int key column becomes
        /// 42, so Find matches the stored row keyed 42.
        /// </summary>
        protected void MesclarLinhas(DataTable destino, DataTable origem, bool removerNaoAlteradas = false)
        {
            bool novaLinha;
            object valor;
            DataRow linha;
            DataColumn coluna;
            List<object> chave;
            List<꽀.DadosColunaServico> camposChave;

            ExecutionGroup[] gruposCenario = new ExecutionGroup[]
            {
                ExecutionGroup.OnvioInvoice,
                ExecutionGroup.API
            };

            novaLinha = false;
            chave = new List<object>();
            camposChave = Acao.Tabela().Colunas.FindAll(x => x.ColunaChave());
            _API_CenarioValores = null;

            // Only the API group preloads all scenario values; OnvioInvoice checks each row with
            // its own query.
            if (Acao.Tabela().Grupo() == ExecutionGroup.API)
                this.API_CarregaCenarioValores();

            if (camposChave != null && camposChave.Count > 0)
            {
                foreach (DataRow registro in origem.Rows)
                {
                    if (Acao.Tabela().Grupo() == ExecutionGroup.API ||
                        Acao.Tabela().Grupo() == ExecutionGroup.OnvioInvoice && Acao.Tabela().Tabela() == TransferTables.ImportacaoBoxe)
                    {
                        // The start date is set from every qualifying row, so the date of the last
                        // processed row is the one that remains.
                        ControleDestino.DefinirDataInicio(Convert.ToDateTime(registro[a.gv.꽾꼾()]));
                    }

                    // A row is skipped only when its group is listed, the incoming table has the
                    // scenario column and the value is unknown. Rows from tables without that
                    // column are merged.
                    if (gruposCenario.Contains(Acao.Tabela().Grupo()) &&
                        origem.Columns.Contains(a.gv.꽦꼶()) &&
                        !this.API_ExisteCenarioValor(registro[a.gv.꽦꼶()].ToString()))
                    {
                        this.LogarCenarioNaoEncontrado(registro);
                    }
                    else
                    {
                        if (Acao.Tabela().Grupo() == ExecutionGroup.API &&
                            origem.Columns.Contains(a.gv.꼥꼽()) &&
                            registro[a.gv.꼥꼽()].ToString() != a.gv.꽰꽟())
                        {
                            // For API rows where one column differs from a given value, another
                            // column of the incoming row is cleared before copying.
                            registro[a.gv.꽾꼩()] = null;
                        }

                        foreach (꽀.DadosColunaServico campo in camposChave)
                        {
                            coluna = destino.Columns[campo.NomeColuna()];
                            valor = this.Converter(registro[campo.NomeColuna()], coluna.DataType);
                            chave.Add(valor);
                        }

                        // Find needs values in the same order and types as destino.PrimaryKey,
                        // which AtualizarTabela built from the same key columns in the same order.
                        linha = destino.Rows.Find(chave.ToArray());

                        if (linha == null)
                        {
                            linha = destino.NewRow();
                            novaLinha = true;
                        }
                        else
                        {
                            novaLinha = false;
                        }

                        // A found row is overwritten in place, while a new row is attached only
                        // after all its columns are set.
                        foreach (꽀.DadosColunaServico campo in Acao.Tabela().Colunas)
                        {
                            if (origem.Columns.Contains(campo.NomeColuna()))
                            {
                                linha[campo.NomeColuna()] = registro[campo.NomeColuna()];
                            }
                            else if (!string.IsNullOrEmpty(campo.ValorPadrao()))
                            {
                                // A column missing from the XML keeps its stored value unless a
                                // default exists, and the default then overwrites existing rows as
                                // well.
                                linha[campo.NomeColuna()] = this.Converter(campo.ValorPadrao(), destino.Columns[campo.NomeColuna()].DataType);
                            }
                        }

                        if (novaLinha)
                        {
                            destino.Rows.Add(linha);
                        }

                        // The key list is shared across iterations and must be emptied, or the
                        // next Find would receive too many values.
                        chave.Clear();
                    }
                }
            }

            // Rows the merge never wrote to keep their loaded state, so those still Unchanged are
            // deleted when records not received must be removed.
            if (removerNaoAlteradas)
            {
                this.RemoverNaoAlteradas(destino);
            }
        }

        /// <summary>
        /// Logs two identifying values and the scenario taken from the row, using a fallback text
        /// for any column the row lacks.
        /// </summary>
        private void LogarCenarioNaoEncontrado(DataRow registro)
        {
            string primeiro = registro.Table.Columns.Contains(a.gv.꽉()) ? registro[a.gv.꽉()].ToString() : a.gv.꽵();
            string segundo = registro.Table.Columns.Contains(a.gv.꽃꽎()) ? registro[a.gv.꽃꽎()].ToString() : a.gv.꽵();
            string cenario = registro.Table.Columns.Contains(a.gv.꽦꼶()) ? registro[a.gv.꽦꼶()].ToString() : a.gv.꽵();
            Acao.Tabela().GravarLog(a.gv.꽾꼘() + primeiro + a.gv.꽾꼣() + segundo + a.gv.꽾꼮() + cenario + a.gv.꽾꾗());
        }

        /// <summary>
        /// Adds each schema key column to the target by name. If the schema has rows, the column is
        /// filled from them by matching index, stopping when the target runs out of rows. If the
        /// schema has no rows, it is filled with the column's default value converted to the schema
        /// type. These columns then become the target's primary key.
        /// </summary>
        protected void CopiarChavePrimaria(DataTable origem, DataTable destino)
        {
            꽀.DadosColunaServico campo;
            List<DataColumn> chave = new List<DataColumn>();

            foreach (DataColumn coluna in origem.PrimaryKey)
            {
                // Add with only a name creates a string column, so copied values are held as text.
                destino.Columns.Add(coluna.ColumnName);

                if (origem.Rows.Count > 0)
                {
                    for (int indice = 0; indice < origem.Rows.Count; indice++)
                    {
                        if (destino.Rows.Count <= indice) break;

                        destino.Rows[indice][coluna.ColumnName] = origem.Rows[indice][coluna.ColumnName];
                    }
                }
                else
                {
                    campo = Acao.Tabela().ColunaPorNome(coluna.ColumnName);

                    if (campo != null)
                    {
                        foreach (DataRow linha in destino.Rows)
                        {
                            linha[coluna.ColumnName] = this.Converter(campo.ValorPadrao(), coluna.DataType);
                        }
                    }
                }

                chave.Add(destino.Columns[coluna.ColumnName]);
            }

            destino.PrimaryKey = chave.ToArray();
        }

        /// <summary>
        /// Only Guid and int targets are converted, and every other type passes through unchanged.
        /// Guid parses the value's text, so a DBNull or malformed value throws. Example: "7" with
        /// int gives 7.
        /// </summary>
        protected object Converter(object valor, Type tipo)
        {
            object retorno;

            if (tipo == typeof(Guid))
            {
                retorno = new Guid(valor.ToString());
            }
            else if (tipo == typeof(int))
            {
                retorno = Convert.ToInt32(valor);
            }
            else
            {
                retorno = valor;
            }

            return retorno;
        }

        /// <summary>
        /// Delete on an Unchanged row only marks it Deleted and does not remove it from Rows, so
        /// deleting while enumerating does not break the loop.
        /// </summary>
        protected void RemoverNaoAlteradas(DataTable tabela)
        {
            foreach (DataRow linha in tabela.Rows)
            {
                if (linha.RowState == DataRowState.Unchanged)
                {
                    linha.Delete();
                }
            }
        }

        /// <summary>
        /// Loads every scenario value once per merge into a case-insensitive set, normalizing each
        /// value and dropping empty ones. On failure the cache stays null and the error is logged,
        /// so lookups fall back to per-row queries.
        /// </summary>
        private void API_CarregaCenarioValores()
        {
            try
            {
                ODBCManager gerenciador = new ODBCManager()
                {
                    CommandModel = a.gv.꽾꽯(),
                    TableName = a.gv.꽦꾀()
                };

                HashSet<string> valores = new HashSet<string>(StringComparer.OrdinalIgnoreCase);

                using (DataTable tabela = Conexao.GetDataTable(gerenciador, false))
                {
                    foreach (DataRow linha in tabela.Rows)
                    {
                        string valor = this.API_Normalizar_Texto(linha[0]);
                        if (!string.IsNullOrEmpty(valor))
                        {
                            valores.Add(valor);
                        }
                    }
                }

                _API_CenarioValores = valores;
            }
            catch (Exception ex)
            {
                _API_CenarioValores = null;
                Acao.Tabela().GravarLog(a.gv.꽾꽻() + ex.Message);
            }
        }

        /// <summary>
        /// Uses the cached set for the API group when it loaded. Otherwise it runs a parameterized
        /// count query for the raw, unnormalized value and treats a count above zero as found.
        /// </summary>
        private bool API_ExisteCenarioValor(string valor)
        {
            if (Acao.Tabela().Grupo() == ExecutionGroup.API && _API_CenarioValores != null)
            {
                return this._API_CenarioValores.Contains(this.API_Normalizar_Texto(valor));
            }

            ODBCManager gerenciador = new ODBCManager()
            {
                CommandModel = a.gv.꽾꽥(),
                TableName = a.gv.꽦꾀()
            };

            gerenciador.AddArgumentsValue(a.gv.꼨꽣(), valor);

            return Convert.ToInt64(Conexao.GetDataTable(gerenciador, false).Rows[0][a.gv.꼩꽖()]) > 0;
        }

        /// <summary>
        /// Trims the text, removes three fragments and uppercases it with the invariant culture.
        /// Null yields an empty string, which the loader skips.
        /// </summary>
        private string API_Normalizar_Texto(object valor)
        {
            if (valor == null) return string.Empty;

            return valor.ToString().Trim()
                     .Replace(a.gv.꼻꼝(), a.gv.꽵())
                     .Replace(a.gv.꽷꽫(), a.gv.꽵())
                     .Replace(a.gv.꽇꽝(), a.gv.꽵())
                     .ToUpperInvariant();
        }

        /// <summary>
        /// Returns the schema of the given statement under the DataSet table name; AtualizarTabela
        /// takes its key columns from it.
        /// </summary>
        public DataSet ObterEsquema(string comando)
        {
            ODBCManager gerenciador = new ODBCManager()
            {
                CommandModel = comando,
                TableName = ((꽀.DadosAcaoServico)this.Tabela()).Tabela().NomeTabelaDataSet()
            };
            return Conexao.GetSchema(gerenciador);
        }
    }
}
