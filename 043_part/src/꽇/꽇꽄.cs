/*
 * Writes one numbered row per matching item with an identifier and a value read from the item's
 * direct children, using the batch context's company, identifier and sequential number. Processar
 * resets the sequence counter to zero and sets the fields; GravarRegistro reads the fields and
 * increments the counter.
 */
using System;
using System.Xml;

using atendimento.Util;
using atendimento.Enums;

using ConexoesDBODBC.ConexoesDBBase;
using ConexoesDBODBC.Sybase;
namespace 꽇
{
    public class 꽇꽄 : MigracaoDocumentos.ImportadorXml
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

        private decimal valor;
        private decimal ObterValor()
        {
            return valor;
        }
        private void DefinirValor(decimal novoValor)
        {
            valor = novoValor;
        }

        public 꽇꽄(MultiConexaoSybase conexao, 꽀.LogGrupo log, XmlNode documento, 꼻.ReinfEnvioLote contexto) : base(conexao, log, documento, contexto)
        {
        }

        public override bool Processar()
        {
            // Numbering restarts at each call, so the rows of one call are 1, 2, 3 in document
            // order.
            this.DefinirSequencia(0);
            // GetElementsByTagName searches every descendant of the first-level element, so
            // matching items at any depth are included, in document order.
            foreach (XmlNode item in base.Xml[a.gv.꽡꽿()].GetElementsByTagName(a.gv.꽡꼾()))
            {
                // Items without children are skipped and do not consume a sequence number.
                if (item.HasChildNodes)
                {
                    // Neither field is reset per item; a missing child reuses the previous item's
                    // text or value.
                    foreach (XmlNode campo in item.ChildNodes)
                    {
                        if (campo.Name == a.gv.꽡꼩())
                        {
                            this.DefinirIdentificador(campo.InnerText);
                        }
                        if (campo.Name != a.gv.꽡꼘())
                        {
                            continue;
                        }
                        // Current-culture parse; bad text throws a FormatException that ends
                        // Processar, leaving earlier rows written.
                        this.DefinirValor(Convert.ToDecimal(campo.InnerText));
                    }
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
                // Incremented before the insert, so a logged failure still uses its number and the
                // next row skips one.
                this.DefinirSequencia(sequenciaAtual + 1);
                string comando = global::꼻.꼻꾓.꽃();
                ConexoesDBODBC.Util.ODBCManager gerenciador = new ConexoesDBODBC.Util.ODBCManager
                {
                    CommandModel = comando.ToString()
                };
                gerenciador.AddArgumentsValue(a.gv.꾃꽱(), base.Contexto.GetEmpresa().꽀());
                gerenciador.AddArgumentsValue(a.gv.꽎꽂(), base.Contexto.GetIdentificador());
                gerenciador.AddArgumentsValue(a.gv.꽫꽃(), base.Contexto.GetSequencial());
                gerenciador.AddArgumentsValue(a.gv.꾈꽂(), this.ObterSequencia());
                gerenciador.AddArgumentsValue(a.gv.꽡꾐(), this.ObterIdentificador());
                gerenciador.AddArgumentsValue(a.gv.꽡꽪(), this.ObterValor());
                ((ConexaoDBODBC)base.Conexao).ExecuteCommand(gerenciador, false);
            }
            catch (System.Data.DBConcurrencyException)
            {
                // Only concurrency failures reach the caller; others are logged and swallowed.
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
