using System;
using System.Xml;

using atendimento.Util;
using atendimento.Enums;

using ConexoesDBODBC.ConexoesDBBase;
using ConexoesDBODBC.Sybase;

using OnvioMessengerCommons.Message;
namespace 꽇
{
    /// <summary>
    /// Writes one numbered row per matching item with its identifier, base value and value, plus a
    /// fixed argument from a.gv.꽵().
    /// </summary>
    public class 꽇꾉 : 꼻.꼻꽈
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

        public 꽇꾉(MultiConexaoSybase conexao, 꽀.꼝 log, XmlNode documento, 꼻.꼻꾀 contexto) : base(conexao, log, documento, contexto)
        {
        }

        public override bool 꽀()
        {
            // Numbering restarts at 1 on each call.
            this.DefinirSequencia(0);
            foreach (XmlNode item in base.꽒()[a.gv.꽡꽿()].GetElementsByTagName(a.gv.꽡꽤()))
            {
                // Only items that have child elements are read and written. Others are passed over
                // without using a sequence number.
                if (item.HasChildNodes)
                {
                    // No field is reset between items. Whatever an item omits is written with the
                    // previous item's value, or the field default for the first item.
                    foreach (XmlNode campo in item.ChildNodes)
                    {
                        if (campo.Name == a.gv.꽡꽖())
                        {
                            this.DefinirIdentificador(campo.InnerText);
                        }
                        if (campo.Name == a.gv.꽡꾔())
                        {
                            // Non-numeric text throws here, outside GravarRegistro's try, and
                            // stops the remaining items.
                            this.DefinirValorBase(Convert.ToDecimal(campo.InnerText));
                        }
                        if (campo.Name != a.gv.꽡꽢())
                        {
                            continue;
                        }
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
                // The sequence moves on before the command runs, so a failed row leaves a gap in
                // the numbering.
                int sequenciaAtual = this.ObterSequencia();
                this.DefinirSequencia(sequenciaAtual + 1);
                string comando = global::꼻.꼻꾓.꽣();
                ConexoesDBODBC.Util.ODBCManager gerenciador = new ConexoesDBODBC.Util.ODBCManager
                {
                    CommandModel = comando.ToString()
                };
                gerenciador.AddArgumentsValue(a.gv.꾃꽱(), base.꼨().꼻().꽀());
                gerenciador.AddArgumentsValue(a.gv.꽎꽂(), base.꼨().꼨());
                gerenciador.AddArgumentsValue(a.gv.꽫꽃(), base.꼨().꽒());
                gerenciador.AddArgumentsValue(a.gv.꾈꽂(), this.ObterSequencia());
                // The same shared value is passed for every row and does not come from the
                // message.
                gerenciador.AddArgumentsValue(a.gv.꽗꽼(), a.gv.꽵());
                gerenciador.AddArgumentsValue(a.gv.꽡꾐(), this.ObterIdentificador());
                gerenciador.AddArgumentsValue(a.gv.꽡꾋(), this.ObterValorBase());
                gerenciador.AddArgumentsValue(a.gv.꽡꽪(), this.ObterValor());
                ((ConexaoDBODBC)base.꽫()).ExecuteCommand(gerenciador, false);
            }
            catch (System.Data.DBConcurrencyException)
            {
                // Concurrency failures are rethrown without the original message. Other errors are
                // logged and the loop goes on.
                throw new System.Data.DBConcurrencyException();
            }
            catch (Exception erro)
            {
                base.꼻().꽀(
                    a.gv.꽡꼰() +
                    base.꼨().꼻().꽀().ToString() +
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
