/*
 * Builds SQL text from fragments in Textos plus a table name, column suffix, filter, ordering and
 * conditions taken from an InvoicePrcsFiltroModel, then runs it on the connection given to the
 * constructor. Consultar and ConsultarId write into a caller-supplied ODBCManager and fill the
 * caller's InvoicePrcsModel from the first row. RemoverRegistros and RemoverProcessamento execute
 * deletes on a caller's command in the same way. Contar and Existe create their own commands and
 * bind values as parameters. Every call passes true as the connection's debug flag.
 */
using ConexoesDBODBC.Util;
using ConexoesDBODBC.Sybase;
using Recursos;
using System;
using System.Data;
using System.Linq;
using System.Text;

namespace Mensageria
{
    /// <summary>
    /// Classe de persistência na tabela INVOICE_PRCS
    /// </summary>
    public class QueueMsgHelper
    {
        /// <summary>
        /// Instância do objeto de conexão com as bases
        /// </summary>
        private MultiConexaoSybase multiConnection;

        /// <summary>
        /// Construtor da  classe
        /// </summary>
        /// <param name="multiConnection">conexão com as base através do plugin</param>
        public QueueMsgHelper(MultiConexaoSybase multiConnection)
        {
            // The connection is shared by every method of the instance and is stored without a
            // null check.
            this.multiConnection = multiConnection;
        }
        /// <summary>
        /// Verifica  a existência de um registro na INVOICE_PRCS_TEXFILE, através do ID
        /// </summary>
        /// <param name="commandPersist">Comando a ser contruído</param>
        /// <param name="filtro">Model do filtro</param>
        /// <param name="ipt">Model de persistência</param>
        /// <returns>Retornar TRUE caso seja enconrtado o arquivo</returns>
        public bool Consultar(ODBCManager commandPersist, InvoicePrcsFiltroModel filtro, ref InvoicePrcsModel ipt)
        {
            StringBuilder sbQuery = new StringBuilder();
            sbQuery.Length = 0;
            // Suffixed columns get filtro.Sufixo on both the column and its alias, so with a
            // suffix S the id comes back under CampoId() + S. The reads below build the same key,
            // so the two must stay in step.
            sbQuery.Append(Textos.SqlSelectColunaId() + filtro.Sufixo + Textos.SqlAliasId() + filtro.Sufixo + Textos.SqlFimColuna());
            sbQuery.Append(Textos.SqlColunaDescricao() + filtro.Sufixo + Textos.SqlAliasDescricao() + filtro.Sufixo + Textos.SqlFimColuna());
            sbQuery.Append(Textos.SqlColunaStatus() + filtro.Sufixo + Textos.SqlAliasStatus() + filtro.Sufixo + Textos.SqlFimColuna());

            // These two columns, like the user id below, carry no suffix and are read back by
            // their plain field names.
            sbQuery.Append(Textos.SqlColunaIdProcessamento());
            sbQuery.Append(Textos.SqlColunaCaminhoArquivo());

            sbQuery.Append(Textos.SqlColunaSequencial() + filtro.Sufixo + Textos.SqlAliasSequencial() + filtro.Sufixo + Textos.SqlFimColuna());
            sbQuery.Append(Textos.SqlColunaNomeArquivo() + filtro.Sufixo + Textos.SqlAliasNomeArquivo() + filtro.Sufixo + Textos.SqlFimColuna());
            sbQuery.Append(Textos.SqlColunaIdUsuario());
            sbQuery.Append(Textos.SqlColunaQuantidade() + filtro.Sufixo + Textos.SqlAliasQuantidade() + filtro.Sufixo + Textos.SqlFimColuna());
            sbQuery.Append(Textos.SqlColunaDataCriacao() + filtro.Sufixo + Textos.SqlAliasDataCriacao() + filtro.Sufixo + Textos.SqlFimColuna());
            // The last column has no SqlFimColuna separator because the FROM fragment follows it.
            sbQuery.Append(Textos.SqlColunaObservacao() + filtro.Sufixo + Textos.SqlAliasObservacao() + filtro.Sufixo);

            sbQuery.Append(Textos.SqlFrom() + filtro.Tabela);

            // Filtro is inserted verbatim after the SqlAnd fragment rather than a WHERE fragment,
            // and it is skipped when null or empty.
            if (!string.IsNullOrEmpty(filtro.Filtro))
            {
                sbQuery.Append(Textos.SqlAnd() + filtro.Filtro);
            }
            // Only the first returned row is used, so when several rows match, the ordering
            // decides which one fills ipt.
            if (!string.IsNullOrEmpty(filtro.Ordenacao))
            {
                sbQuery.Append(Textos.SqlOrderBy() + filtro.Ordenacao);
            }

            // Only CommandModel and TableName are set here, so any parameters the caller already
            // added to commandPersist stay on it.
            commandPersist.CommandModel = sbQuery.ToString();
            commandPersist.TableName = filtro.Tabela;
            using (DataTable dtResultado = this.multiConnection.GetDataTable(commandPersist, true))
            {
                if (dtResultado.Rows.Count > 0)
                {
                    // Each field of ipt is assigned straight from the first row, with integer
                    // columns going through Convert.ToInt64 and text columns through
                    // Convert.ToString.
                    ipt.Id = Convert.ToInt64(dtResultado.Rows[0][Textos.CampoId() + filtro.Sufixo]);
                    ipt.Descricao = Convert.ToString(dtResultado.Rows[0][Textos.CampoDescricao() + filtro.Sufixo]);
                    ipt.Status = Convert.ToString(dtResultado.Rows[0][Textos.CampoStatus() + filtro.Sufixo]);
                    ipt.IdProcessamento = Convert.ToInt64(dtResultado.Rows[0][Textos.CampoIdProcessamento()]);
                    ipt.CaminhoArquivo = Convert.ToString(dtResultado.Rows[0][Textos.CampoCaminhoArquivo()]);
                    ipt.Sequencial = Convert.ToInt64(dtResultado.Rows[0][Textos.CampoSequencial() + filtro.Sufixo]);
                    ipt.NomeArquivo = Convert.ToString(dtResultado.Rows[0][Textos.CampoNomeArquivo() + filtro.Sufixo]);
                    ipt.IdUsuario = Convert.ToInt64(dtResultado.Rows[0][Textos.CampoIdUsuario()]);
                    ipt.Quantidade = Convert.ToInt64(dtResultado.Rows[0][Textos.CampoQuantidade() + filtro.Sufixo]);
                    ipt.DataCriacao = Convert.ToString(dtResultado.Rows[0][Textos.CampoDataCriacao() + filtro.Sufixo]);
                    ipt.Observacao = Convert.ToString(dtResultado.Rows[0][Textos.CampoObservacao() + filtro.Sufixo]);
                    return true;
                }
            }
            // With no row, ipt is not touched.
            return false;
        }

        /// <summary>
        /// Método que remove os registros do processamento 
        /// </summary>
        /// <param name="cmdDelete">Comando a ser construído</param>
        /// <param name="mpt">Model de persistência</param>
        public void RemoverRegistros(ODBCManager cmdDelete, InvoicePrcsFiltroModel mpt)
        {
            StringBuilder sbDelete = new StringBuilder();
            sbDelete.Length = 0;

            // Condicao follows the WHERE fragment, and Filtro, when present, is appended with no
            // connector, so any connector it needs has to be part of its own text.
            sbDelete.Append(Textos.SqlDeleteFrom() + mpt.Tabela + Textos.SqlWhere() + mpt.Condicao);
            if (!string.IsNullOrEmpty(mpt.Filtro))
            {
                sbDelete.Append(mpt.Filtro ?? Textos.TextoVazio());
            }
            cmdDelete.CommandModel = sbDelete.ToString();
            cmdDelete.TableName = mpt.Tabela;
            // The delete runs at once through ExecuteCommand, and this method returns nothing
            // about the rows affected.
            this.multiConnection.ExecuteCommand(cmdDelete, true);
        }
        /// <summary>
        /// Método que remove o processamento
        /// </summary>
        /// <param name="cmdDelete">Comando a ser construído</param>
        /// <param name="mpt">Model de persistência</param>
        public void RemoverProcessamento(ODBCManager cmdDelete, InvoicePrcsFiltroModel mpt)
        {
            StringBuilder sbDelete = new StringBuilder();
            sbDelete.Length = 0;
            // Condicao is enclosed between the SqlWhereProcessamento and SqlWhereProcessamentoFim
            // fragments. CondicaoProcessamento is then always added after SqlAnd, even when it is
            // empty.
            sbDelete.Append(Textos.SqlDeleteProcessamento() + mpt.Tabela + Textos.SqlWhereProcessamento() + mpt.Condicao + Textos.SqlWhereProcessamentoFim());
            sbDelete.Append(Textos.SqlAnd() + mpt.CondicaoProcessamento);
            if (!string.IsNullOrEmpty(mpt.Filtro))
            {
                sbDelete.Append(mpt.Filtro ?? Textos.TextoVazio());
            }
            cmdDelete.CommandModel = sbDelete.ToString();
            cmdDelete.TableName = mpt.Tabela;
            this.multiConnection.ExecuteCommand(cmdDelete, true);
        }

        /// <summary>
        /// Conta os registros na INOVICE_PRCS
        /// </summary>
        /// <param name="sValor">Valor do filtro da contagem</param>
        /// <returns>Retorna a quantidade de registros encontrados</returns> 
        public long Contar(string sValor)
        {
            StringBuilder sbCount = new StringBuilder();

            sbCount.Length = 0;
            // The count statement is fixed, and only sValor varies, bound as a parameter.
            sbCount.Append(Textos.SqlContagem());

            ODBCManager cmdCount = new ODBCManager()
            {
                CommandModel = sbCount.ToString(),
                TableName = Textos.TabelaContagem()
            };

            cmdCount.AddArgumentsValue(Textos.ParametroContagem(), sValor.ToString());

            using (DataTable dtCount = this.multiConnection.GetDataTable(cmdCount, true))
            {
                if (dtCount.Rows.Count > 0)
                {
                    // The total is read from the first row, and with no row the method returns 0.
                    return Convert.ToInt64(dtCount.Rows[0][Textos.CampoTotal()]);
                }
            }
            return 0;
        }

        /// <summary>
        /// Consulta o Id de um registro de acordo com o filtro informado
        /// </summary>
        /// <param name="commandPersist">Comando a ser construído</param>
        /// <param name="filtro">Model do filtro</param>
        /// <param name="ipt">Model de persistência</param>
        /// <returns>Retornar TRUE caso seja encontrado o registro</returns>
        public bool ConsultarId(ODBCManager commandPersist, InvoicePrcsFiltroModel filtro, ref InvoicePrcsModel ipt)
        {
            StringBuilder sbQuery = new StringBuilder();
            sbQuery.Length = 0;
            // Selects only the suffixed id column, then applies the same optional filter and
            // ordering rules as Consultar.
            sbQuery.Append(Textos.SqlSelectId() + filtro.Sufixo + Textos.SqlAliasId() + filtro.Sufixo);
            sbQuery.Append(Textos.SqlFrom() + filtro.Tabela);

            if (!string.IsNullOrEmpty(filtro.Filtro))
            {
                sbQuery.Append(Textos.SqlAnd() + filtro.Filtro);
            }
            if (!string.IsNullOrEmpty(filtro.Ordenacao))
            {
                sbQuery.Append(Textos.SqlOrderBy() + filtro.Ordenacao);
            }

            commandPersist.CommandModel = sbQuery.ToString();
            commandPersist.TableName = filtro.Tabela;
            using (DataTable dtResultado = this.multiConnection.GetDataTable(commandPersist, true))
            {
                if (dtResultado.Rows.Count > 0)
                {
                    // Only Id is set, and the other fields of ipt keep whatever values they had.
                    ipt.Id = Convert.ToInt64(dtResultado.Rows[0][Textos.CampoId() + filtro.Sufixo]);
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Verifica a existência de um registro do processamento
        /// </summary>
        /// <param name="idProcessamento">Id do processamento</param>
        /// <param name="idRegistro">Id do registro</param>
        /// <param name="filtro">Model do filtro</param>
        /// <returns>Retornar TRUE caso seja encontrado o registro</returns>
        public bool Existe(long idProcessamento, long idRegistro, InvoicePrcsFiltroModel filtro)
        {
            ODBCManager cmdExiste = new ODBCManager()
            {
                CommandModel = Textos.SqlExisteSelect() + filtro.Sufixo + Textos.SqlExisteFrom() + filtro.Tabela + Textos.SqlExisteWhere() + filtro.Sufixo + Textos.SqlExisteFim(),
                TableName = Textos.PrefixoTabelaExiste() + filtro.Tabela
            };
            // Two values are bound as text: the processing id, and the record id under a parameter
            // named CampoId() plus the suffix, which matches the suffixed id column.
            cmdExiste.AddArgumentsValue(Textos.ParametroIdProcessamento(), idProcessamento.ToString());
            cmdExiste.AddArgumentsValue(Textos.CampoId() + filtro.Sufixo, idRegistro.ToString());

            using (DataTable dtExiste = this.multiConnection.GetDataTable(cmdExiste, true))
            {
                // Any returned row counts as existing, and only an empty result gives false.
                if (dtExiste.Rows.Count > 0)
                {
                    return true;
                }
            }
            return false;
        }
    }
}
