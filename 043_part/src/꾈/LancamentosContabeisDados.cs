/*
 * Handles Sybase access for the accounting-entry route. Registrar checks by ArquivoId whether a
 * file row exists, inserts it if not, and runs the callback. It also records the item's creation
 * date through the date repository. ObterUltimaData reads that stored date back. GrupoAtivo checks
 * an execution-group flag.
 */
using ConexoesDBODBC.Sybase;
using System;
using DU = ConexoesDBODBC.Util;
using System.Data;
using 꼨;

namespace 꾈
{
    /// <summary>
    /// Acesso a dados (Sybase) da rota de lançamentos contábeis do Onvio.
    /// </summary>
    public class LancamentosContabeisDados
    {
        private const string ROTA_API = "api/br-accounting-entry";
        private const string TABELA_LANCAMENTOS = "GEATENDIMENTOWEBSOCKET_ONVIO_ROTA_LANCAMENTOS_CONTABEIS";
        private const string TABELA_GRUPO_EXECUCAO = "GEATENDIMENTOGRUPOEXECUCAO";
        private const string FORMATO_DATA = "yyyy-MM-dd HH:mm:ss.ffff";
        /// <summary>
        /// Eight placeholders; Inserir adds exactly eight arguments before executing.
        /// </summary>
        private const string SQL_INSERIR =
            "INSERT INTO BETHADBA.GEATENDIMENTOWEBSOCKET_ONVIO_ROTA_LANCAMENTOS_CONTABEIS " +
            "(FILE_GUID, SHORT_URL, LOCATION, CREATED, SHORT_URL_CREATEDAT, HASMORE, PACKAGE, GUID_ONVIO) " +
            "VALUES ( ?, ? , ? , ? , ? , ? , ?, ?)";
        private const string SQL_EXISTE_ARQUIVO = "SELECT FILE_GUID FROM BETHADBA.GEATENDIMENTOWEBSOCKET_ONVIO_ROTA_LANCAMENTOS_CONTABEIS WHERE FILE_GUID = ?";
        private const string SQL_GRUPO_ATIVO = "SELECT ATIVO FROM BETHADBA.GEATENDIMENTOGRUPOEXECUCAO WHERE CODIGO = ?";
        /// <summary>
        /// Supplied by the route from its Conexao and used for every query and command.
        /// </summary>
        private readonly MultiConexaoSybase conexao;
        private readonly AccountingEntryLastDateRepository controleData = new AccountingEntryLastDateRepository();

        public LancamentosContabeisDados(MultiConexaoSybase conexao)
        {
            this.conexao = conexao;
        }

        public bool Registrar(
            LancamentoContabilItem item,
            bool temMais,
            Func<string, bool> aoRegistrar,
            bool somenteNovos)
        {
            bool retorno = false;
            // Existence is checked by ArquivoId first, so an item seen again on a later run is not
            // inserted twice.
            bool novo = !this.ExisteArquivo(item.ArquivoId);
            if (novo)
            {
                this.Inserir(item, temMais);
            }

            if (novo || !somenteNovos)
            {
                // A null callback counts as success; otherwise the callback's result is returned.
                retorno = (aoRegistrar == null) || aoRegistrar(item.ArquivoId);
            }

            // The creation date, when present, is recorded for every item, new or not, converted to local time.
            if (item.DataCriacao.HasValue)
                controleData.꽀(item.DataCriacao.Value.ToLocalTime(), conexao);
            // Returns false for an existing item when somenteNovos is true, because no callback
            // runs.
            return retorno;
        }

        public bool ExisteArquivo(string arquivoId)
        {
            DU.ODBCManager comando = new DU.ODBCManager
            {
                CommandModel = a.gv.꼥꼠(),
                TableName = a.gv.꼥꾈()
            };
            // One parameter is bound; any returned row means the file exists.
            comando.AddArgumentsValue(a.gv.꼥꽷(), arquivoId);
            using (DataTable tabela = conexao.GetDataTable(comando, false))
            {
                return (tabela.Rows.Count > 0);
            }
        }

        public DateTime ObterUltimaData()
        {
            DateTime data;
            // Starts as DateTime.MinValue and is returned after the repository receives it by
            // reference.
            data = default(DateTime);
            controleData.꽀(conexao, ref data);
            return data;
        }

        public static bool GrupoAtivo(MultiConexaoSybase conexao)
        {
            DU.ODBCManager comando = new DU.ODBCManager
            {
                CommandModel = a.gv.꼾꾋(),
                TableName = a.gv.꾂()
            };
            // Binds the fixed code 62 as the only query argument.
            comando.AddArgumentsValue(a.gv.꾔(), 62);
            using (DataTable tabela = conexao.GetDataTable(comando, false))
            {
                // No row or an empty value gives false; only a numeric 1 gives true, and
                // non-numeric text throws FormatException.
                if (tabela.Rows.Count > 0 &&
                    !String.IsNullOrEmpty(tabela.Rows[0][a.gv.꽖()].ToString()))
                {
                    return (Convert.ToInt16(tabela.Rows[0][a.gv.꽖()])) == 1;
                }
            }
            return false;
        }

        private void Inserir(LancamentoContabilItem item, bool temMais)
        {
            DU.ODBCManager comando = new DU.ODBCManager
            {
                CommandModel = a.gv.꼾꽐(),
                TableName = a.gv.꼥꾈()
            };
            comando.AddArgumentsValue(a.gv.꼥꽷(), item.ArquivoId);
            comando.AddArgumentsValue(a.gv.꼥꽇(), item.UrlDownload);
            // The alternate download location is built by concatenation when the row is stored.
            comando.AddArgumentsValue(a.gv.꼥꽋(), global::꽫.GarveLiaApi.UrlGarveLia + a.gv.꼾꼾() + item.CaminhoDownloadAlternativo);
            comando.AddArgumentsValue(
                a.gv.꼥꽰(),
                item.DataCriacao?.ToLocalTime().ToString(a.gv.꼺꼟()));
            comando.AddArgumentsValue(
                a.gv.꼥꼲(),
                item.UrlDownloadExpiraEm?.ToLocalTime().ToString(a.gv.꼺꼟()));
            comando.AddArgumentsValue(
                a.gv.꼥꽿(),
                (temMais ? 1 : 0).ToString());
            comando.AddArgumentsValue(
                a.gv.꼥꾉(),
                a.gv.꽳());
            comando.AddArgumentsValue(
                a.gv.꼨꽣(),
                item.ClienteId);
            ((ConexoesDBODBC.ConexoesDBBase.ConexaoDBODBC)conexao).ExecuteCommand(comando, false);
        }
    }
}
