/*
 * Walks the matching item elements of the loaded document, stores two values per item in fields
 * and writes them through GravarRegistro, one insert per item, tagged with the batch context's
 * company, identifier and sequential number. Processar is the only caller of GravarRegistro, which
 * reads the fields set just before the call.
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
    /// <summary>
    /// Writes one row per matching item with its identifier and value. The reading rules are the
    /// same as in TotalizadorReinf2055, but there is no additional value.
    /// </summary>
    public class TotalizadorReinf2060 : MigracaoDocumentos.ImportadorXml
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

        public TotalizadorReinf2060(MultiConexaoSybase conexao, 꽀.LogGrupo log, XmlNode documento, 꼻.ReinfEnvioLote contexto)
            : base(conexao, log, documento, contexto)
        {
        }

        public override bool Processar()
        {
            // If either indexer step finds no such element it yields null, and this line throws
            // NullReferenceException before any row is written.
            foreach (XmlNode item in base.Xml[a.gv.꽡꾃()][a.gv.꾅꽎()].GetElementsByTagName(a.gv.꽡꾉()))
            {
                if (!item.HasChildNodes)
                {
                    continue;
                }
                // Nothing is reset here, so the identifier and value carry over from the previous
                // item when a child is absent; for the first item on a new instance they are null
                // and zero.
                foreach (XmlNode campo in item.ChildNodes)
                {
                    if (campo.Name == a.gv.꽡꽄())
                    {
                        this.DefinirIdentificador(campo.InnerText);
                    }
                    if (campo.Name != a.gv.꽡꼵())
                    {
                        continue;
                    }
                    // Parsing uses the current culture; bad text throws FormatException out of
                    // Processar, so later items are not imported.
                    this.DefinirValor(Convert.ToDecimal(campo.InnerText));
                }
                this.GravarRegistro();
            }
            return true;
        }

        private bool GravarRegistro()
        {
            try
            {
                // Same command pattern as the 2055 importer, minus the additional-value argument.
                string comando = global::꼻.꼻꾓.꼠();
                ConexoesDBODBC.Util.ODBCManager gerenciador = new ConexoesDBODBC.Util.ODBCManager
                {
                    CommandModel = comando.ToString()
                };
                gerenciador.AddArgumentsValue(a.gv.꾃꽱(), base.Contexto.GetEmpresa().꽀());
                gerenciador.AddArgumentsValue(a.gv.꽎꽂(), base.Contexto.GetIdentificador());
                gerenciador.AddArgumentsValue(a.gv.꽫꽃(), base.Contexto.GetSequencial());
                gerenciador.AddArgumentsValue(a.gv.꽡꾐(), this.ObterIdentificador());
                gerenciador.AddArgumentsValue(a.gv.꽡꽪(), this.ObterValor());
                ((ConexaoDBODBC)base.Conexao).ExecuteCommand(gerenciador, false);
            }
            catch (System.Data.DBConcurrencyException)
            {
                // Concurrency errors propagate to the caller; any other failure is only logged
                // with the company code and message, and Processar continues with the next item.
                throw new System.Data.DBConcurrencyException();
            }
            catch (Exception erro)
            {
                base.Log.GravarLog(
                    a.gv.꽡꽸() +
                    base.Contexto.GetEmpresa().꽀().ToString() +
                    a.gv.꾅꽺() +
                    erro.Message,
                    1L,
                    0L,
                    SolutionCodes.None
                );
            }
            return true;
        }
    }
}
