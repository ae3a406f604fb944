/*
 * Reads each matching item element of the loaded document, takes an identifier, a value and an
 * optional additional value from its direct children, and writes one database row per item through
 * GravarRegistro. Processar fills the three fields and then calls GravarRegistro, which reads them
 * back, so the fields are the only link between the two and must be set before each write. Every
 * row also carries the company, identifier and sequential number of the shared batch context.
 */
using System;
using System.Xml;

using atendimento.Util;
using atendimento.Enums;

using ConexoesDBODBC.ConexoesDBBase;
using ConexoesDBODBC.Sybase;

// using OnvioMessengerCommons.Message; (049 has no such namespace and nothing here uses it)
namespace 꽇
{
    public class TotalizadorReinf2055 : MigracaoDocumentos.ImportadorXml
    {
        private string identificador;
        private string ObterIdentificador()
        {
            return identificador;
        }
        private void DefinirIdentificador(string novoValor)
        {
            identificador = novoValor;
        }

        private decimal valor;
        private decimal ObterValor()
        {
            return valor;
        }
        private void DefinirValor(decimal novoValor)
        {
            valor = novoValor;
        }

        private decimal valorAdicional;
        private decimal ObterValorAdicional()
        {
            return valorAdicional;
        }
        private void DefinirValorAdicional(decimal novoValor)
        {
            valorAdicional = novoValor;
        }

        public TotalizadorReinf2055(MultiConexaoSybase conexao, 꽀.LogGrupo log, XmlNode documento, 꼻.ReinfEnvioLote contexto) : base(conexao, log, documento, contexto)
        {
        }

        public override bool Processar()
        {
            // Each indexer returns the first child element with that name; GetElementsByTagName
            // then searches all descendants of that element, not only its direct children.
            foreach (XmlNode item in base.Xml[a.gv.꽡꾃()][a.gv.꾅꽎()].GetElementsByTagName(a.gv.꽡꼮()))
            {
                if (!item.HasChildNodes)
                {
                    continue;
                }
                // Reset per item because the additional value is optional; the identifier and
                // value are not reset, so an item missing them writes the previous item's values.
                this.DefinirValorAdicional(decimal.Zero);
                foreach (XmlNode campo in item.ChildNodes)
                {
                    if (campo.Name == a.gv.꽡꾗())
                    {
                        this.DefinirIdentificador(campo.InnerText);
                    }
                    if (campo.Name == a.gv.꽡꽯())
                    {
                        // Convert.ToDecimal parses with the current culture and throws
                        // FormatException on empty or non-numeric text; this happens outside
                        // GravarRegistro's try, so it ends Processar and skips the remaining
                        // items.
                        this.DefinirValor(Convert.ToDecimal(campo.InnerText));
                    }
                    if (campo.Name != a.gv.꽡꽻())
                    {
                        continue;
                    }
                    this.DefinirValorAdicional(Convert.ToDecimal(campo.InnerText));
                }
                // The return value is ignored; a failed insert is logged inside GravarRegistro and
                // the loop goes on with the next item.
                this.GravarRegistro();
            }
            return true;
        }

        private bool GravarRegistro()
        {
            try
            {
                string comando = global::꼻.꼻꾓.꽩();
                ConexoesDBODBC.Util.ODBCManager gerenciador = new ConexoesDBODBC.Util.ODBCManager
                {
                    CommandModel = comando.ToString()
                };
                gerenciador.AddArgumentsValue(a.gv.꾃꽱(), base.Contexto.GetEmpresa().꽀());
                gerenciador.AddArgumentsValue(a.gv.꽎꽂(), base.Contexto.GetIdentificador());
                gerenciador.AddArgumentsValue(a.gv.꽫꽃(), base.Contexto.GetSequencial());
                gerenciador.AddArgumentsValue(a.gv.꽡꾐(), this.ObterIdentificador());
                gerenciador.AddArgumentsValue(a.gv.꽡꽪(), this.ObterValor());
                gerenciador.AddArgumentsValue(a.gv.꽡꽌(), this.ObterValorAdicional());
                ((ConexaoDBODBC)base.Conexao).ExecuteCommand(gerenciador, false);
            }
            catch (System.Data.DBConcurrencyException)
            {
                // Only concurrency failures leave this method, as a new exception, so they stop
                // the whole import; all other exceptions are logged below and swallowed.
                throw new System.Data.DBConcurrencyException();
            }
            catch (Exception erro)
            {
                base.Log.GravarLog(
                    a.gv.꽡꽥() +
                    base.Contexto.GetEmpresa().꽀().ToString() +
                    a.gv.꾅꽺() +
                    erro.Message,
                    1L,
                    0L,
                    SolutionCodes.None
                );
            }
            // Returns true even after a logged failure.
            return true;
        }
    }
}
