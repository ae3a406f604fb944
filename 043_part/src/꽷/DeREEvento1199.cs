/*
 * Handles a successful event with code 1199. Processar resets its fields, reads Identificador and
 * DataHoraEvento from an optional info element, reads Cpf, Cnpj and Inscricao from one nested
 * element and five document counts from another, then stores them. GravarDados adds these values
 * and two values from the event as arguments of a command and runs it; GravarCabecalho then runs
 * two further processors over the same node and event. Because GravarDados rethrows after logging,
 * a failed write stops Processar before GravarCabecalho runs, and the exception reaches the
 * caller.
 */
using atendimento.Enums;
using ConexoesDBODBC.Sybase;
using ConexoesDBODBC.Util;
using System;
using System.Globalization;
using System.Xml;

namespace 꽷
{

    public class DeREEvento1199 : 꼻.DeREEventoRetorno
    {
        #region Propriedades Locais

        /// <summary>CPF.</summary>
        private string Cpf { get; set; }

        /// <summary>CNPJ.</summary>
        private string Cnpj { get; set; }

        /// <summary>
        /// Read from the same child list as Cpf and Cnpj; keeps its reset value when absent.
        /// </summary>
        private string Inscricao { get; set; }

        /// <summary>
        /// Read from the info element alongside DataHoraEvento; both are kept as raw text.
        /// </summary>
        private string Identificador { get; set; }

        /// <summary> Data e hora do Evento. </summary>
        private string DataHoraEvento { get; set; }

        /// <summary> Qtde de documentos baixados. </summary>
        private decimal QtdeBaixados { get; set; }

        /// <summary> Qtde de documentos baixados com erro. </summary>
        private decimal QtdeBaixadosErro { get; set; }

        /// <summary> Qtde de documentos aguardando. </summary>
        private decimal QtdeAguardando { get; set; }

        /// <summary> Qtde de documentos com erro. </summary>
        private decimal QtdeErro { get; set; }

        /// <summary> Qtde total de documentos. </summary>
        private decimal QtdeTotal { get; set; }

        #endregion

        #region Construtor

        public DeREEvento1199(MultiConexaoSybase conexao, 꽀.LogGrupo log, XmlNode node, 꼻.DeREEvento evento) : base(conexao, log, node, evento)
        {
        }

        #endregion

        #region Métodos Locais

        public override bool Processar()
        {
            // Every field is reset on each call, so nothing from an earlier call on the same
            // instance reaches the write; fields missing from the reply are written with these
            // defaults.
            this.Identificador = a.gv.꽵();
            this.DataHoraEvento = a.gv.꽵();
            this.Cpf = a.gv.꽵();
            this.Cnpj = a.gv.꽵();
            this.Inscricao = a.gv.꽵();
            this.QtdeBaixados = Decimal.Zero;
            this.QtdeBaixadosErro = Decimal.Zero;
            this.QtdeAguardando = Decimal.Zero;
            this.QtdeErro = Decimal.Zero;
            this.QtdeTotal = Decimal.Zero;

            // Without this element, Identificador and DataHoraEvento keep their defaults.
            XmlNode node = this.Node[a.gv.꽼꽓()];

            if (node != null)
            {
                foreach (XmlNode childNode in node.ChildNodes)
                {
                    if (childNode.Name == a.gv.꼙꾉())
                    {
                        // Text is taken as is; DataHoraEvento is never parsed into a date.
                        this.Identificador = childNode.InnerText;
                    }
                    if (childNode.Name == a.gv.꼙꽄())
                    {
                        this.DataHoraEvento = childNode.InnerText;
                    }
                }
            }

            // The outer element must be present, because indexing its result is not guarded; only
            // the inner element may be missing.
            node = this.Node[a.gv.꼙꼵()][a.gv.꼙꾐()];
            if (node != null)
            {
                foreach (XmlNode childNode in node.ChildNodes)
                {
                    // If a child name repeats, the last occurrence wins.
                    if (childNode.Name == a.gv.꼙꽪())
                    {
                        this.Cpf = childNode.InnerText;
                    }
                    if (childNode.Name == a.gv.꼙꼰())
                    {
                        this.Cnpj = childNode.InnerText;
                    }
                    if (childNode.Name == a.gv.꼙꾃())
                    {
                        this.Inscricao = childNode.InnerText;
                    }
                }
            }

            node = this.Node[a.gv.꼙꼵()][a.gv.꼙꽩()];
            if (node != null)
            {
                foreach (XmlNode childNode in node.ChildNodes)
                {
                    if (childNode.Name == a.gv.꼙꼠())
                    {
                        // Invariant culture fixes '.' as the decimal separator, so 1.5 reads as
                        // 1.5 whatever the server culture; unparsable text throws out of
                        // Processar.
                        this.QtdeBaixados = Convert.ToDecimal(childNode.InnerText, NumberFormatInfo.InvariantInfo);
                    }
                    if (childNode.Name == a.gv.꼙꽍())
                    {
                        this.QtdeBaixadosErro = Convert.ToDecimal(childNode.InnerText, NumberFormatInfo.InvariantInfo);
                    }
                    if (childNode.Name == a.gv.꼙꼴())
                    {
                        this.QtdeAguardando = Convert.ToDecimal(childNode.InnerText, NumberFormatInfo.InvariantInfo);
                    }
                    if (childNode.Name == a.gv.꼙꽗())
                    {
                        this.QtdeErro = Convert.ToDecimal(childNode.InnerText, NumberFormatInfo.InvariantInfo);
                    }
                    if (childNode.Name == a.gv.꼙꽮())
                    {
                        this.QtdeTotal = Convert.ToDecimal(childNode.InnerText, NumberFormatInfo.InvariantInfo);
                    }
                }
            }

            // GravarDados runs first; if it throws, GravarCabecalho is skipped and the exception
            // leaves Processar.
            GravarDados();
            GravarCabecalho();

            return true;
        }
        /// <summary>
        /// Grava as informações complementares do evento
        /// </summary>
        /// <returns></returns>
        private bool GravarCabecalho()
        {
            // Both processors receive the same node and event and run in this order; their results
            // are ignored.
            new 꽇.꽇꽀(this.Conexao, this.Log, this.Node, this.Evento).Processar();

            new 꽇.꽇꽫(this.Conexao, this.Log, this.Node, this.Evento).Processar();

            return true;
        }
        /// <summary>
        /// Realiza a atualização dos dados do evento
        /// </summary>
        /// <returns></returns>
        private bool GravarDados()
        {
            try
            {
                // The command text comes from 꼻꼛.꽩(), and its arguments are added below in this
                // order.
                string xSql = global::꼻.꼻꼛.꽩();

                //Monta SQL e propriedades
                ODBCManager odbc = new ODBCManager
                {
                    CommandModel = xSql.ToString()
                };

                // The first two arguments come from the event and the rest from the values
                // Processar parsed.
                odbc.AddArgumentsValue(a.gv.꾃꽱(), this.Evento.꼻().꽀());
                odbc.AddArgumentsValue(a.gv.꽎꽂(), this.Evento.꼨());
                odbc.AddArgumentsValue(a.gv.꼙꽣(), this.Cpf);
                odbc.AddArgumentsValue(a.gv.꼙꽃(), this.Cnpj);
                odbc.AddArgumentsValue(a.gv.꼙꽦(), this.Inscricao);
                odbc.AddArgumentsValue(a.gv.꼙꽎(), this.Identificador);
                odbc.AddArgumentsValue(a.gv.꾅꽔(), this.DataHoraEvento);
                odbc.AddArgumentsValue(a.gv.꼙꽼(), this.QtdeBaixados);
                odbc.AddArgumentsValue(a.gv.꼙꽵(), this.QtdeBaixadosErro);
                odbc.AddArgumentsValue(a.gv.꼙꼹(), this.QtdeAguardando);
                odbc.AddArgumentsValue(a.gv.꼙꼺(), this.QtdeErro);
                odbc.AddArgumentsValue(a.gv.꼙꼥(), this.QtdeTotal);

                // Runs the command without reading any result; failures go to the handlers below.
                this.Conexao.ExecuteCommand(odbc, false);
            }
            catch (System.Data.DBConcurrencyException)
            {
                // Concurrency conflicts are rethrown as a new exception without the original
                // details, while every other failure is logged and rethrown.
                throw new System.Data.DBConcurrencyException();
            }
            #region "Try/Catch"
            catch (Exception ex)
            {
                this.Log.GravarLog(a.gv.꼙꼦() + this.Evento.꼻().꽀().ToString() + a.gv.꾅꽺() + ex.Message, 1, 0, SolutionCodes.None);
                throw;
            }
            #endregion "Try/Catch"

            return true;
        }

        #endregion
    }
}
