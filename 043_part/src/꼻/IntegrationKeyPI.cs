/*
 * Generates integration-key JSON for database records and sends it through a local client, either
 * for one record or for a batch of pending records. The single-record path reads the first row of
 * a command, builds JSON with ControleXmlOnvioServico and sends it with ClienteWusLocal.꼨. The
 * batch path first makes two calls on the client, then queries records, skips those whose key
 * already exists, and builds JSON per row with MontadorJsonChaveIntegracao. Each row it sends with
 * 꽒 and then marks with UpdateXmlIk. All queries share the _cn connection, and a single-record
 * failure is recorded on _log with resend allowed.
 */
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Data;
using System.Text;
using ConexoesDBODBC.Sybase;
using ConexoesDBODBC.Util;

namespace 꼻
{
    using gv = a.gv;
    using GeneralReturns = atendimento.Enums.GeneralReturns;

    /// <summary>
    /// Holds only the injected collaborators and keeps no per-call state, so both public methods
    /// may be called repeatedly on one instance.
    /// </summary>
    public class IntegrationKeyPI
    {
        #region Atributos

        private 꽀.ControleDestino _ws;
        /// <summary>
        /// Connection used for every query and update here and handed to each builder and client
        /// this class creates.
        /// </summary>
        private MultiConexaoSybase _cn;
        private 꽇.AtendimentoOnvioMethods _uc;
        /// <summary>
        /// Action log that receives the error text and resend flag; it is cast to
        /// 꽀.DadosAcaoServico wherever a builder or the error setter needs that type.
        /// </summary>
        private 꽷.DadosAcaoOnvioServico _log;
        /// <summary>
        /// Logger passed to ClienteWusLocal and to both JSON builders.
        /// </summary>
        private 꽀.LogGrupo _us;

        #endregion

        #region Construtores

        /// <summary>
        /// Stores the arguments as given, without null checks; a null connection only fails when a
        /// method first queries.
        /// </summary>
        public IntegrationKeyPI(꽀.ControleDestino pWs,
                     MultiConexaoSybase pCn,
                     꽇.AtendimentoOnvioMethods pUC,
                     꽀.LogGrupo pUs,
                     꽷.DadosAcaoOnvioServico pLog)

        {
            _ws = pWs; //ws
            _cn = pCn; //cn
            _uc = pUC; //UC
            _us = pUs;
            _log = pLog;
        }

        #endregion

        #region Métodos Púlicos

        /// <summary>
        /// Gera a integration key do registro e a envia ao orquestrador
        /// </summary>
        /// <param name="pCodScritorio">comando de consulta do registro</param>
        /// <returns>Success ou Error</returns>
        public GeneralReturns 꽀(string pCodScritorio)
        {
            // Null when the command returns no rows, which sends the method straight to the error
            // branch.
            var retm = this.GetRow(pCodScritorio);

            // Read before the send condition so the same value can go to the client as its second
            // argument; left empty when there is no row.
            var nRecCore = retm == null ? string.Empty : Convert.ToString(retm[gv.꽒꼰()].ToString());


            // Short-circuit order matters: the key is built only for an existing row, and the
            // client is called only if building reported Success.
            if (retm != null && this.TryBuildIntegrationKey(retm, out var urlIk) && new 꽋.ClienteWusLocal(_us, _cn).꼨(urlIk, nRecCore).Sucesso())
            {
                return GeneralReturns.Success;
            }

            // The -1 is cast to GeneralReturns, so the caller gets whatever member has that value.
            int retFinal = -1;
            ((꽀.DadosAcaoServico)_log).DefinirErro(gv.꽗꼦());
            // Marks the action as retryable, so the whole record can be sent again later.
            _log.DefinirPermiteReenvio(true);

            return (GeneralReturns) retFinal;
        }

        /// <summary>
        /// Gera as integration keys dos registros pendentes e as envia ao orquestrador
        /// </summary>
        /// <param name="pCodScritorio">comando base da consulta</param>
        /// <returns>Success ou Error</returns>
        public GeneralReturns 꽫(string pCodScritorio)
        {
            var ret = GeneralReturns.Success;

            long status = 0;

            var tabela0 = gv.꽗꽆();
            var tabela1 = gv.꽗꽏();
            var codigo = gv.꽵();
            var etiqueta = gv.꽵();
            var cenario = gv.꽵();
            string urlIk;

            // Both commands are the caller's base text with a fixed suffix appended: one selects
            // the records, the other is the comparison given to the client.
            var lSearch = pCodScritorio + tabela0;
            var lComparacao = pCodScritorio + tabela1;

            var objRetorno = new 꽀.ResultadoOperacao(false);

            var objUD = new 꽋.ClienteWusLocal(_us, _cn);
            // Both client calls run with the comparison command before any record is read.
            objUD.꼻(lComparacao);
            objUD.꽫(lComparacao);

            var odbcSel = new ODBCManager
            {
                CommandModel = lSearch.ToString(),
                TableName = gv.꽒꽪()
            };

            using (DataTable dtbBaseBC = _cn.GetDataTable(odbcSel, false))
            {
                if (dtbBaseBC.Rows.Count > 0)
                {
                    dtbBaseBC.DefaultView.Sort = gv.꾔();
                    dtbBaseBC.DefaultView.ToTable();

                    foreach (DataRow dtrBaseBC in dtbBaseBC.Rows)
                    {
                        var nRecCore = Convert.ToString(dtrBaseBC[gv.꽒꼰()].ToString());
                        codigo = dtrBaseBC[gv.꾔()].ToString();
                        etiqueta = dtrBaseBC[gv.꽗꽩()].ToString();
                        cenario = dtrBaseBC[gv.꽷()].ToString();
                        // Convert.ToInt32 throws if the status column is DBNull or not numeric,
                        // which aborts the rest of the loop.
                        status = Convert.ToInt32(dtrBaseBC[gv.꽗꼨()]);

                        // Rows that already have a key are neither sent nor marked again, so a
                        // rerun does not duplicate sends.
                        if (!this.HasIntegrationKey(tabela0, codigo, etiqueta, cenario))
                        {
                            // A status of -1 marks the row as done with status 1 without sending
                            // anything; otherwise the row is marked only after building and
                            // sending both succeed, so a failed send leaves it pending for the
                            // next run.
                            if (status == -1)
                            {
                                this.UpdateXmlIk(1, lSearch, codigo);
                            }
                            else if (this.TryBuildIntegrationKeyHsp(dtrBaseBC, out urlIk, dtrBaseBC) && objUD.꽒(urlIk, nRecCore).Sucesso())
                            {
                                this.UpdateXmlIk(1, lSearch, codigo);
                            }
                        }
                    }
                }
            }

            if (ret == GeneralReturns.Success)
            {
                return ret;
            }

            ret = GeneralReturns.Error;
            ((꽀.DadosAcaoServico)_log).DefinirErro(gv.꽗꾑());
            _log.DefinirPermiteReenvio(true);

            return ret;
        }

        #endregion

        #region Métodos Privados

        /// <summary>
        /// Faz o update na tabela xml_IK determinando que esse registro foi replicado
        /// </summary>
        /// <param name="status">status de erro ou sucesso (-1 temp) (1 definitivo)</param>
        /// <param name="search">comando pesquisa</param>
        /// <param name="pCodigo">código do registro</param>
        private void UpdateXmlIk(int status, string search, string pCodigo)
        {
            var scriptBuilr = new StringBuilder();

            // Takes the text from the first marker up to one character before the second. Example:
            // markers at 10 and 30 give 19 characters starting at 10. If a marker is absent,
            // IndexOf returns -1 and Substring throws.
            var tag = search.Substring(search.IndexOf(gv.꼲꽷()), search.IndexOf(gv.꽗꾈()) - 1 - search.IndexOf(gv.꼲꽷()));

            var pXmlT = gv.꽗꽷() + pCodigo;
            // Everything from the second marker to the end of the search command becomes the tail
            // of the update, followed by a fixed fragment and the record code.
            var xmlIk = search.Substring(search.IndexOf(gv.꽗꾈()));

            xmlIk += pXmlT;

            // Update text is a fixed prefix, the extracted tag, a fixed middle and the adapted
            // tail.
            scriptBuilr.Append(gv.꽍꽝());
            scriptBuilr.Append(tag);
            scriptBuilr.Append(gv.꽗꽇());
            scriptBuilr.Append(xmlIk);

            var odbcUpd = new ODBCManager();
            odbcUpd.CommandModel = scriptBuilr.ToString();
            // Status goes in as a named argument rather than as text. The command runs through a
            // cast that throws InvalidCastException if _cn is not a ConexaoDBODBC.
            odbcUpd.AddArgumentsValue(gv.꽗꼨(), status);
            ((ConexoesDBODBC.ConexoesDBBase.ConexaoDBODBC) _cn).ExecuteCommand(odbcUpd, false);
        }

        /// <summary>
        /// Faz validações para gerar a integrationkey para os PI's
        /// </summary>
        /// <param name="row">DataRow da tabela base</param>
        /// <param name="pkey">Url da IntegrationKey</param>
        /// <returns>Boleano para sucesso(true) ou não(false)</returns>
        private bool TryBuildIntegrationKey(DataRow row, out string pkey)
        {
            var lExecOrq = new 꽷.ControleXmlOnvioServico();
            var IKPI = new 꽷.MontarSelectOnvioServico(_cn, (꽀.DadosAcaoServico)_log).MontarSelectColunas(false, gv.꼨꽘());

            lExecOrq.DefinirConexao(_cn);
            lExecOrq.DefinirAcao((꽀.DadosAcaoServico)_log);
            lExecOrq.DefinirLogger(_us);

            // The builder writes its JSON into pkey, which is then parsed and reshaped below.
            var retOrc = lExecOrq.MontarJson(IKPI, out pkey, true);

            var lstIkPI = new List<꼻꽷>();
            // Only 꼘꽂 of the built model is kept; it is paired with the row's column value as a
            // one-item list.
            var modelPI = JsonConvert.DeserializeObject<꼻꽇>(pkey);
            var item = new 꼻꽷
            {
                꼘꽑 = Convert.ToString(row[gv.꽗꼱()].ToString()),
                꼘꽛 = modelPI.꼘꽂
            };
            lstIkPI.Add(item);

            // Overwrites pkey, so the caller receives a JSON array, not the builder's original
            // object.
            pkey = JsonConvert.SerializeObject(lstIkPI);

            // Success depends only on the builder's return code, not on the reshaping above.
            return retOrc == GeneralReturns.Success;
        }

        /// <summary>
        /// Faz validações para gerar a integrationkey para os PI's
        /// </summary>
        /// <param name="row">DataRow da tabela base</param>
        /// <param name="pJson">Url da IntegrationKey</param>
        /// <param name="r">DataRow da tabela base</param>
        /// <returns>Boleano para sucesso(true) ou não(false)</returns>
        private bool TryBuildIntegrationKeyHsp(DataRow row, out string pJson, DataRow r)
        {
            var objGc = new 꽷.MontadorJsonChaveIntegracao();
            var IKPI = new 꽷.MontarSelectOnvioServico(_cn, (꽀.DadosAcaoServico)_log).MontarSelectColunas(false, gv.꼨꽘());

            objGc.DefinirConexao(_cn);
            objGc.DefinirAcao((꽀.DadosAcaoServico)_log);
            objGc.DefinirLogger(_us);

            // r is the row the builder receives; the batch loop passes the same row for both row
            // parameters.
            return objGc.꽀(IKPI, out pJson, r, true) == GeneralReturns.Success;
        }

        /// <summary>
        /// retorna a primeira linha da consulta
        /// </summary>
        /// <param name="pComando">comando de consulta</param>
        /// <returns>DataRow</returns>
        private DataRow GetRow(string pComando)
        {
            DataRow dtrBase;
            string odbcAux = pComando.Clone().ToString();

            var odbcDb = new ODBCManager();
            odbcDb.CommandModel = odbcAux.ToString();
            odbcDb.TableName = gv.꽗꼲();

            // Only the first row is used; any further rows returned by the command are ignored.
            using (DataTable dt = _cn.GetDataTable(odbcDb, false))
            {
                if (dt.Rows.Count > 0)
                {
                    dtrBase = dt.Rows[0];
                }
                else
                {
                    dtrBase = null;
                }
            }

            return dtrBase;
        }

        /// <summary>
        /// Verifica se o registro já possui integration key
        /// </summary>
        /// <param name="tabela">tabela de origem</param>
        /// <param name="codigo">código do registro</param>
        /// <param name="etiqueta">etiqueta do registro</param>
        /// <param name="cenario">cenário do registro</param>
        /// <returns>Boleano para existente (true) ou não (false)</returns>
        private bool HasIntegrationKey(string tabela, string codigo, string etiqueta, string cenario)
        {
            string command = gv.꽗꾊();
            // Filter text is built by concatenating the label, scenario and code between fixed
            // fragments.
            string filter = gv.꽗꽟() + etiqueta + gv.꽗꽌() + cenario + gv.꽗꼫() + codigo + gv.꽗꽤();
            command += filter;

            var odbcSel = new ODBCManager
            {
                CommandModel = command.ToString(),
                TableName = gv.꽒꽪()
            };

            using (DataTable dt = _cn.GetDataTable(odbcSel, false))
            {
                if (dt.Rows.Count > 0)
                {
                    // Reads a count-like column from the first row; a non-numeric value makes
                    // Convert.ToInt32 throw FormatException.
                    return Convert.ToInt32(dt.Rows[0][gv.꽗꽫()].ToString()) > 0;
                }
            }

            // No result rows count as no key, so the record will be processed.
            return false;
        }

        #endregion
    }
}
