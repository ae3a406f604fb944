/*
 * Writes one numbered row per matching item, carrying an integer number, a description and four
 * decimal values read from the item's direct children. Processar resets the sequence, fills the
 * fields for each item and calls GravarRegistro. GravarRegistro increments the sequence and
 * inserts a row with the context's company, identifier and sequential number followed by the six
 * fields. Only the two trailing values are reset per item; the other four keep whatever the last
 * item that had them set.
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
    public class 꽇꽿 : MigracaoDocumentos.ImportadorXml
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

        private int numero;
        private int ObterNumero()
        {
            return numero;
        }
        private void DefinirNumero(int novoValor)
        {
            numero = novoValor;
        }

        private string descricao;
        private string ObterDescricao()
        {
            return descricao;
        }
        private void DefinirDescricao(string novoValor)
        {
            descricao = novoValor;
        }

        private decimal valorGrupo;
        private decimal ObterValorGrupo()
        {
            return valorGrupo;
        }
        private void DefinirValorGrupo(decimal novoValor)
        {
            valorGrupo = novoValor;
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

        private decimal valorAdicional;
        private decimal ObterValorAdicional()
        {
            return valorAdicional;
        }
        private void DefinirValorAdicional(decimal novoValor)
        {
            valorAdicional = novoValor;
        }

        private decimal valorComplementar;
        private decimal ObterValorComplementar()
        {
            return valorComplementar;
        }
        private void DefinirValorComplementar(decimal novoValor)
        {
            valorComplementar = novoValor;
        }

        public 꽇꽿(MultiConexaoSybase conexao, 꽀.LogGrupo log, XmlNode documento, 꼻.ReinfEnvioLote contexto) : base(conexao, log, documento, contexto)
        {
        }

        public override bool Processar()
        {
            // Numbering starts again at each call; the rows of one call run 1, 2, 3 in document
            // order.
            this.DefinirSequencia(0);
            // The first-level element is the same one the flag importer reads its flag from;
            // GetElementsByTagName finds matching items at any depth below it.
            foreach (XmlNode item in base.Xml[a.gv.꽡꽿()].GetElementsByTagName(a.gv.꽡꽩()))
            {
                if (!item.HasChildNodes)
                {
                    continue;
                }
                // Reset because these two children are optional. The number, description, group
                // value and base value are not reset: they carry over from the previous item when
                // absent, or are 0, null, 0 and 0 for the first item on a new instance.
                this.DefinirValorAdicional(decimal.Zero);
                this.DefinirValorComplementar(decimal.Zero);
                foreach (XmlNode campo in item.ChildNodes)
                {
                    if (campo.Name == a.gv.꽡꼠())
                    {
                        // Convert.ToInt32 rejects text such as "1.5" or empty text with
                        // FormatException, and values beyond int range with OverflowException;
                        // either ends Processar and leaves earlier rows in place.
                        this.DefinirNumero(Convert.ToInt32(campo.InnerText));
                    }
                    if (campo.Name == a.gv.꽡꽍())
                    {
                        this.DefinirDescricao(campo.InnerText);
                    }
                    if (campo.Name == a.gv.꽡꼴())
                    {
                        this.DefinirValorGrupo(Convert.ToDecimal(campo.InnerText));
                    }
                    if (campo.Name == a.gv.꽡꽗())
                    {
                        this.DefinirValorBase(Convert.ToDecimal(campo.InnerText));
                    }
                    if (campo.Name == a.gv.꽡꽮())
                    {
                        this.DefinirValorAdicional(Convert.ToDecimal(campo.InnerText));
                    }
                    // Each child is tested against every name, and a child matching none is
                    // ignored; the final inverted test only guards the last assignment.
                    if (campo.Name != a.gv.꽡꽣())
                    {
                        continue;
                    }
                    this.DefinirValorComplementar(Convert.ToDecimal(campo.InnerText));
                }
                // Every item with children produces a row, even if none of its children matched
                // any name.
                this.GravarRegistro();
            }
            return true;
        }

        private bool GravarRegistro()
        {
            try
            {
                int sequenciaAtual = this.ObterSequencia();
                // Incremented before the insert, so a logged failure still uses its number.
                this.DefinirSequencia(sequenciaAtual + 1);
                string comando = global::꼻.꼻꾓.꽮();
                ConexoesDBODBC.Util.ODBCManager gerenciador = new ConexoesDBODBC.Util.ODBCManager
                {
                    CommandModel = comando.ToString()
                };
                gerenciador.AddArgumentsValue(a.gv.꾃꽱(), base.Contexto.GetEmpresa().꽀());
                gerenciador.AddArgumentsValue(a.gv.꽎꽂(), base.Contexto.GetIdentificador());
                gerenciador.AddArgumentsValue(a.gv.꽫꽃(), base.Contexto.GetSequencial());
                gerenciador.AddArgumentsValue(a.gv.꾈꽂(), this.ObterSequencia());
                gerenciador.AddArgumentsValue(a.gv.꽡꽃(), this.ObterNumero());
                gerenciador.AddArgumentsValue(a.gv.꽡꽦(), this.ObterDescricao());
                gerenciador.AddArgumentsValue(a.gv.꽐꽼(), this.ObterValorGrupo());
                gerenciador.AddArgumentsValue(a.gv.꽡꽎(), this.ObterValorBase());
                gerenciador.AddArgumentsValue(a.gv.꽡꽼(), this.ObterValorAdicional());
                gerenciador.AddArgumentsValue(a.gv.꽡꽵(), this.ObterValorComplementar());
                ((ConexaoDBODBC)base.Conexao).ExecuteCommand(gerenciador, false);
            }
            catch (System.Data.DBConcurrencyException)
            {
                // Concurrency failures end the import; any other exception is logged and the next
                // item continues.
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
