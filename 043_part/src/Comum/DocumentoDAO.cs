/*
 * Writes a document and its follow-up rows through Sybase ODBC commands whose SQL text and column
 * names come from Textos. Gravar finds the document by company, key, date and type. If a row is
 * found it updates that row by its code; if not, it inserts one and looks it up again to get its
 * code. It then adds a processing entry and, when the document has one, a detail row under that
 * code. Each helper builds its own ODBCManager, adds named arguments and executes it. The helpers
 * are public, but Gravar is what fixes their order.
 */
namespace Comum
{
    using System;
    using System.Data;
    using ConexoesDBODBC.ConexoesDBBase;
    using ConexoesDBODBC.Sybase;
    using ConexoesDBODBC.Util;
    using Recursos;

    public class DocumentoDAO
    {
        /// <summary>
        /// The value text and the numeric form of the key are converted once and shared by the
        /// insert and update paths. The key is also used as text for the lookup and stored as text
        /// by Inserir.
        /// </summary>
        public void Gravar(MultiConexaoSybase conexao, long empresa, Participante participante, string data, Documento documento)
        {
            DateTime dataDocumento = Conversor.ParaData(data);
            string valor = Conversor.ParaTexto(documento.Valor);
            decimal? chaveNumerica = Conversor.ParaDecimal(documento.Chave);
            int? codigo = this.Localizar(conexao, empresa, documento.Chave, dataDocumento, documento.Tipo);
            if (codigo.HasValue)
            {
                this.Atualizar(conexao, empresa, codigo.Value, participante, dataDocumento, documento, valor, chaveNumerica);
            }
            else
            {
                this.Inserir(conexao, empresa, participante, dataDocumento, documento, valor, chaveNumerica);
                // Inserir returns nothing, so the code is read back with the same four-column
                // match. If that still finds no row, an InvalidOperationException carrying the key
                // stops Gravar before any entry is written without a code.
                codigo = this.Localizar(conexao, empresa, documento.Chave, dataDocumento, documento.Tipo);
                if (!codigo.HasValue)
                {
                    throw new InvalidOperationException(Textos.MensagemDocumentoNaoLocalizado() + documento.Chave);
                }
            }
            // Runs on both the update and insert paths, so each Gravar call adds one processing
            // entry. Likewise, a present Detalhe adds a new detail row on every call.
            this.RegistrarProcessamento(conexao, empresa, codigo.Value);
            if (documento.Detalhe != null)
            {
                this.InserirDetalhe(conexao, empresa, codigo.Value, documento.Detalhe);
            }
        }

        /// <summary>
        /// Returns the code from the first matching row only, or null when no row matches. If
        /// several rows share company, key, date and type, the first one the query returns is used.
        /// </summary>
        public int? Localizar(MultiConexaoSybase conexao, long empresa, string chave, DateTime data, int tipo)
        {
            ODBCManager manager = new ODBCManager()
            {
                CommandModel = Textos.SqlLocalizarDocumento(),
                TableName = Textos.TabelaDocumentos()
            };
            manager.AddArgumentsValue(Textos.ColunaEmpresa(), empresa);
            manager.AddArgumentsValue(Textos.ColunaChave(), chave);
            manager.AddArgumentsValue(Textos.ColunaData(), data);
            manager.AddArgumentsValue(Textos.ColunaTipo(), tipo);
            using (DataTable tabela = conexao.GetDataTable(manager, true))
            {
                if (tabela.Rows.Count == 0)
                {
                    return default(int?);
                }
                return new int?(Convert.ToInt32(tabela.Rows[0][Textos.ColunaCodigoDocumento()]));
            }
        }

        /// <summary>
        /// Optional values (Complemento and the numeric key) are sent as DBNull.Value when null, so
        /// the command gets a database NULL. The remaining fields are passed as they are.
        /// </summary>
        public void Inserir(MultiConexaoSybase conexao, long empresa, Participante participante, DateTime data, Documento documento, string valor, decimal? chaveNumerica)
        {
            ODBCManager manager = new ODBCManager()
            {
                CommandModel = Textos.SqlInserirDocumento(),
                TableName = Textos.TabelaDocumentos()
            };
            manager.AddArgumentsValue(Textos.ColunaEmpresa(), empresa);
            manager.AddArgumentsValue(Textos.ColunaInscricao(), participante.Inscricao);
            manager.AddArgumentsValue(Textos.ColunaNome(), participante.Nome);
            manager.AddArgumentsValue(Textos.ColunaComplemento(), (object)participante.Complemento ?? DBNull.Value);
            manager.AddArgumentsValue(Textos.ColunaTipoParticipante(), participante.Tipo);
            manager.AddArgumentsValue(Textos.ColunaData(), data);
            manager.AddArgumentsValue(Textos.ColunaTipo(), documento.Tipo);
            manager.AddArgumentsValue(Textos.ColunaValor(), valor);
            manager.AddArgumentsValue(Textos.ColunaChaveNumerica(), (object)chaveNumerica ?? DBNull.Value);
            manager.AddArgumentsValue(Textos.ColunaChave(), documento.Chave);
            manager.AddArgumentsValue(Textos.ColunaDescricao(), documento.Descricao);
            manager.AddArgumentsValue(Textos.ColunaOrigem(), documento.Origem);
            manager.AddArgumentsValue(Textos.ColunaObservacao(), documento.Observacao);
            ((ConexaoDBODBC)conexao).ExecuteCommand(manager, true);
        }

        /// <summary>
        /// Key, date and type are not among the arguments, so an update never changes the columns
        /// Localizar matches on. Company and code are added after the changed fields, and the
        /// target row is selected by those two.
        /// </summary>
        public void Atualizar(MultiConexaoSybase conexao, long empresa, int codigo, Participante participante, DateTime data, Documento documento, string valor, decimal? chaveNumerica)
        {
            ODBCManager manager = new ODBCManager()
            {
                CommandModel = Textos.SqlAtualizarDocumento(),
                TableName = Textos.TabelaDocumentos()
            };
            manager.AddArgumentsValue(Textos.ColunaInscricao(), participante.Inscricao);
            manager.AddArgumentsValue(Textos.ColunaNome(), participante.Nome);
            manager.AddArgumentsValue(Textos.ColunaComplemento(), (object)participante.Complemento ?? DBNull.Value);
            manager.AddArgumentsValue(Textos.ColunaTipoParticipante(), participante.Tipo);
            manager.AddArgumentsValue(Textos.ColunaValor(), valor);
            manager.AddArgumentsValue(Textos.ColunaChaveNumerica(), (object)chaveNumerica ?? DBNull.Value);
            manager.AddArgumentsValue(Textos.ColunaDescricao(), documento.Descricao);
            manager.AddArgumentsValue(Textos.ColunaOrigem(), documento.Origem);
            manager.AddArgumentsValue(Textos.ColunaObservacao(), documento.Observacao);
            manager.AddArgumentsValue(Textos.ColunaEmpresa(), empresa);
            manager.AddArgumentsValue(Textos.ColunaCodigoDocumento(), codigo);
            ((ConexaoDBODBC)conexao).ExecuteCommand(manager, true);
        }

        /// <summary>
        /// Writes to the same Textos table as InserirDetalhe, with only the company and the
        /// document code as arguments.
        /// </summary>
        public void RegistrarProcessamento(MultiConexaoSybase conexao, long empresa, int codigo)
        {
            ODBCManager manager = new ODBCManager()
            {
                CommandModel = Textos.SqlRegistrarProcessamento(),
                TableName = Textos.TabelaRegistros()
            };
            manager.AddArgumentsValue(Textos.ColunaEmpresa(), empresa);
            manager.AddArgumentsValue(Textos.ColunaCodigoDocumento(), codigo);
            ((ConexaoDBODBC)conexao).ExecuteCommand(manager, true);
        }

        public void InserirDetalhe(MultiConexaoSybase conexao, long empresa, int codigo, DetalheDocumento detalhe)
        {
            ODBCManager manager = new ODBCManager()
            {
                CommandModel = Textos.SqlInserirDetalhe(),
                TableName = Textos.TabelaRegistros()
            };
            manager.AddArgumentsValue(Textos.ColunaEmpresa(), empresa);
            manager.AddArgumentsValue(Textos.ColunaCodigoDocumento(), codigo);
            manager.AddArgumentsValue(Textos.ColunaDetalheTipo(), detalhe.Tipo);
            // Only Descricao, Valor, Data and Observacao are mapped to DBNull when null. Tipo,
            // Situacao and Origem go in unchanged.
            manager.AddArgumentsValue(Textos.ColunaDetalheDescricao(), (object)detalhe.Descricao ?? DBNull.Value);
            manager.AddArgumentsValue(Textos.ColunaDetalheValor(), (object)detalhe.Valor ?? DBNull.Value);
            manager.AddArgumentsValue(Textos.ColunaDetalheData(), (object)detalhe.Data ?? DBNull.Value);
            manager.AddArgumentsValue(Textos.ColunaDetalheObservacao(), (object)detalhe.Observacao ?? DBNull.Value);
            manager.AddArgumentsValue(Textos.ColunaDetalheSituacao(), detalhe.Situacao);
            manager.AddArgumentsValue(Textos.ColunaDetalheOrigem(), detalhe.Origem);
            ((ConexaoDBODBC)conexao).ExecuteCommand(manager, true);
        }
    }
}
