/*
 * Writes one numbered row per matching item with an identifier, a base value and a value taken
 * from its direct children. Processar resets the sequence and fills the fields. GravarRegistro
 * increments the sequence and inserts the context's company, identifier and sequential number, the
 * new sequence, one fixed argument and the three fields.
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
    public class 꽇꾉 : MigracaoDocumentos.ImportadorXml
    {
        private int sequencia;
        private int ObterSequencia()
        {
            return sequencia;
        }
        private void DefinirSequencia(int novoValor)
        {
            sequencia = novoValor;
        }

        private string identificador;
        private string ObterIdentificador()
        {
            return identificador;
        }
        private void DefinirIdentificador(string novoValor)
        {
            identificador = novoValor;
        }

        private decimal valorBase;
        private decimal ObterValorBase()
        {
            return valorBase;
        }
        private void DefinirValorBase(decimal novoValor)
        {
            valorBase = novoValor;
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

        public 꽇꾉(MultiConexaoSybase conexao, 꽀.LogGrupo log, XmlNode documento, 꼻.ReinfEnvioLote contexto) : base(conexao, log, documento, contexto)
        {
        }

        public override bool Processar()
        {
            // Numbering restarts at each call, so rows run 1, 2, 3 in document order.
            this.DefinirSequencia(0);
            foreach (XmlNode item in base.Xml[a.gv.꽡꽿()].GetElementsByTagName(a.gv.꽡꽤()))
            {
                if (item.HasChildNodes)
                {
                    // None of the three fields is reset per item, so an item without one of the
                    // children repeats the previous item's value; on a new instance the first item
                    // falls back to null or zero.
                    foreach (XmlNode campo in item.ChildNodes)
                    {
                        if (campo.Name == a.gv.꽡꽖())
                        {
                            this.DefinirIdentificador(campo.InnerText);
                        }
                        if (campo.Name == a.gv.꽡꾔())
                        {
                            // Both decimal parses use the current culture and throw
                            // FormatException on empty or malformed text, which ends Processar
                            // with earlier rows already written.
                            this.DefinirValorBase(Convert.ToDecimal(campo.InnerText));
                        }
                        if (campo.Name != a.gv.꽡꽢())
                        {
                            continue;
                        }
                        this.DefinirValor(Convert.ToDecimal(campo.InnerText));
                    }
                    // Runs for each item with children, even when no child matched.
                    this.GravarRegistro();
                }
            }
            return true;
        }

        private bool GravarRegistro()
        {
            try
            {
                int sequenciaAtual = this.ObterSequencia();
                // Incremented before the insert, so a failed insert is logged yet still consumes
                // its number: if the second fails, the stored rows are 1 and 3.
                this.DefinirSequencia(sequenciaAtual + 1);
                string comando = global::꼻.꼻꾓.꽣();
                ConexoesDBODBC.Util.ODBCManager gerenciador = new ConexoesDBODBC.Util.ODBCManager
                {
                    CommandModel = comando.ToString()
                };
                gerenciador.AddArgumentsValue(a.gv.꾃꽱(), base.Contexto.GetEmpresa().꽀());
                gerenciador.AddArgumentsValue(a.gv.꽎꽂(), base.Contexto.GetIdentificador());
                gerenciador.AddArgumentsValue(a.gv.꽫꽃(), base.Contexto.GetSequencial());
                gerenciador.AddArgumentsValue(a.gv.꾈꽂(), this.ObterSequencia());
                // This argument's value does not depend on the item; it comes from the same call
                // that 꽇꼲 uses to reset its complement per group.
                gerenciador.AddArgumentsValue(a.gv.꽗꽼(), a.gv.꽵());
                gerenciador.AddArgumentsValue(a.gv.꽡꾐(), this.ObterIdentificador());
                gerenciador.AddArgumentsValue(a.gv.꽡꾋(), this.ObterValorBase());
                gerenciador.AddArgumentsValue(a.gv.꽡꽪(), this.ObterValor());
                ((ConexaoDBODBC)base.Conexao).ExecuteCommand(gerenciador, false);
            }
            catch (System.Data.DBConcurrencyException)
            {
                // Only concurrency failures leave the method; others are logged with the company
                // code and swallowed.
                throw new System.Data.DBConcurrencyException();
            }
            catch (Exception erro)
            {
                base.Log.GravarLog(
                    a.gv.꽡꼰() +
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
