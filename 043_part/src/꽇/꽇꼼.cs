/*
 * Turns the rows of an ODBC query into JSON text for a REST request and reports the outcome as a
 * GeneralReturns code. MontarJson runs the command against the action's table and builds one
 * JObject per row, keyed by each column's node name, with formatted and stripped values. When the
 * table has a control field, CompletarJson adds to each object; columns not marked for
 * transmission are then dropped. The objects are joined into the out parameter. Two results are
 * left on DadosAcaoOnvio: the record-update flag, which MetodoOnvio reads to choose PUT for an
 * insert, and the list of required columns left empty.
 */
using System;
using System.Collections.Generic;
using Newtonsoft.Json.Linq;
using System.Text;
using atendimento.Enums;
using System.Data;
using ConexoesDBODBC.Util;

namespace 꽇
{
    public class 꽇꼼 : 꽷.ControleXmlOnvioServico
    {
        public override GeneralReturns MontarJson(string @as, out string by, bool ci = false)
        {
            string col = a.gv.꽵(), line;
            DataTable tb;
            꽀.DadosColunaServico sp;
            GeneralReturns err = GeneralReturns.Success;
            List<꽀.DadosColunaServico> errs = new List<꽀.DadosColunaServico>();
            by = a.gv.꽵();
            try
            {
                JObject jo;
                ODBCManager odbc = new ODBCManager
                {
                    CommandModel = @as,
                    TableName = ((global::꽀.DadosAcaoServico)this.DadosAcaoOnvio()).Tabela().NomeTabela()
                };
                tb = ((global::꽀.ControleXmlServico)this).Conexao().GetDataTable(odbc, false);
                try
                {
                    // With no rows the method returns RecordNotFound at once. The finally block
                    // still disposes the table.
                    if (tb.Rows.Count > 0)
                    {
                        StringBuilder txtJson = new StringBuilder();
                        foreach (DataRow dr in tb.Rows)
                        {
                            jo = new JObject();
                            foreach (DataColumn dc in tb.Columns)
                            {
                                col = dc.ToString();
                                line = dr[col].ToString();
                                sp = ((global::꽀.ControleXmlServico)this).Acao().Tabela().ColunaPorNome(col);
                                col = sp.NomeNodeXml();
                                // Empty values are never written, so such columns are left out of
                                // the object rather than sent as empty strings.
                                if (!string.IsNullOrEmpty(line))
                                {
                                    line = this.FormatarValor(line, dc.DataType.ToString(), sp, false, false);
                                    line = this.RetirarCaracteresEspeciais(line);
                                    jo.Add(col, line);
                                    // A value in the column matched by a.gv.꾅꼴() marks the action
                                    // as an update, and an empty value clears that mark. The flag
                                    // is overwritten on every row, so with several rows the last
                                    // row decides.
                                    if(col.Equals(a.gv.꾅꼴(),StringComparison.InvariantCultureIgnoreCase))
                                    {
                                        this.DadosAcaoOnvio().DefinirAtualizacaoRegistro(true);
                                    }
                                }
                                else
                                {
                                    if (sp.Obrigatoria())
                                    {
                                        // Added once per row, so a required column that is empty
                                        // in three rows appears three times in the list.
                                        errs.Add(sp);
                                    }
                                    if (col.Equals(a.gv.꾅꼴(), StringComparison.InvariantCultureIgnoreCase))
                                    {
                                        this.DadosAcaoOnvio().DefinirAtualizacaoRegistro(false);
                                    }
                                }
                            }
                            if (((global::꽀.ControleXmlServico)this).Acao().Tabela().PossuiCampoControle())
                            {
                                // err is reassigned on every row, so after the loop it holds the
                                // last row's result. Any result other than Success or
                                // AbortRequestDontVerifyRetry becomes Error.
                                err = this.CompletarJson(jo); // called on this (ControleXmlServico.꽀(JObject) is protected)
                                if (err != GeneralReturns.Success && err != GeneralReturns.AbortRequestDontVerifyRetry)
                                {
                                    err = GeneralReturns.Error;
                                }
                            }
                            // Non-transmitted columns are removed only after CompletarJson, so
                            // that call can still read them. Removing a column that was never
                            // added because its value was empty does nothing.
                            foreach (DataColumn dc in tb.Columns)
                            {
                                col = dc.ToString();
                                sp = ((global::꽀.ControleXmlServico)this).Acao().Tabela().ColunaPorNome(col);
                                if (!sp.TransmitirColuna())
                                {
                                    col = sp.NomeNodeXml();
                                    jo.Remove(col);
                                }
                            }
                            // The separator goes before every object except the first. Three rows
                            // give obj1, sep, obj2, sep, obj3, and the a.gv values then wrap that
                            // text.
                            if (txtJson.Length > 0)
                            {
                                txtJson.Append(a.gv.꾈꽦());
                            }
                            txtJson.Append(jo);
                        }
                        by = string.Concat(a.gv.꾈꼧(), txtJson.ToString(), a.gv.꾈꽝());
                        by = by.Replace(a.gv.꽒꽟(), a.gv.꽵());
                    }
                    else
                    {
                        err = GeneralReturns.RecordNotFound;
                        by = a.gv.꽵();
                        return err;
                    }
                    // Checked last, so MissingRequiredFields replaces an Error from CompletarJson.
                    // The JSON in by is still built and returned.
                    if (errs.Count > 0)
                    {
                        this.DadosAcaoOnvio().DefinirColunasObrigatoriasVazias(errs);
                        err = GeneralReturns.MissingRequiredFields;
                    }
                }
                finally
                {
                    ((IDisposable)tb)?.Dispose();
                }
            }
            catch
            {
                err = GeneralReturns.Error;
            }
            return err;
        }
    }
}
