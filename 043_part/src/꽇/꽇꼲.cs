/*
 * Imports a two-level structure. For each matching group element it reads a code, a complement and
 * a group value, and then ProcessarItens writes one row per item child of that group with the
 * item's identifier, value and additional value. Every row repeats the current group fields, so
 * those fields must be set before ProcessarItens runs. One sequence counter, shared by all groups,
 * numbers the rows of one Processar call.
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
    public class 꽇꼲 : MigracaoDocumentos.ImportadorXml
    {
        /// <summary>
        /// Counts the rows of one Processar call; GravarRegistro increments it before the insert,
        /// so the first row gets 1.
        /// </summary>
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

        private string codigo;
        private string ObterCodigo()
        {
            return codigo;
        }
        private void DefinirCodigo(string novoValor)
        {
            codigo = novoValor;
        }

        private string complemento;
        private string ObterComplemento()
        {
            return complemento;
        }
        private void DefinirComplemento(string novoValor)
        {
            complemento = novoValor;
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

        public 꽇꼲(MultiConexaoSybase conexao, 꽀.LogGrupo log, XmlNode documento, 꼻.ReinfEnvioLote contexto) : base(conexao, log, documento, contexto)
        {
        }

        public override bool Processar()
        {
            // Reset once per call, not per group: two groups with two items each give rows 1, 2,
            // 3, 4.
            this.DefinirSequencia(0);
            foreach (XmlNode grupo in base.Xml[a.gv.꽡꽿()].GetElementsByTagName(a.gv.꽡꼺()))
            {
                if (!grupo.HasChildNodes)
                {
                    continue;
                }
                // Reset per group so that one group's complement and group value never leak into
                // the next; the code is not reset and carries over when a group lacks it.
                this.DefinirComplemento(a.gv.꽵());
                this.DefinirValorGrupo(decimal.Zero);
                // This scans all direct children, including the item elements, which match none of
                // the three names here and are skipped.
                foreach (XmlNode campo in grupo.ChildNodes)
                {
                    if (campo.Name == a.gv.꽡꼥())
                    {
                        this.DefinirCodigo(campo.InnerText);
                    }
                    if (campo.Name == a.gv.꽡꼦())
                    {
                        this.DefinirComplemento(campo.InnerText);
                    }
                    if (campo.Name != a.gv.꽡꼴())
                    {
                        continue;
                    }
                    this.DefinirValorGrupo(Convert.ToDecimal(campo.InnerText));
                }
                // Called after the group loop, so every item row sees this group's code,
                // complement and value wherever the group children sit among the items.
                this.ProcessarItens(grupo);
            }
            return true;
        }

        protected bool ProcessarItens(XmlNode grupo)
        {
            // Only direct children are checked, unlike the descendant search in Processar; a group
            // without item children writes nothing.
            foreach (XmlNode item in grupo.ChildNodes)
            {
                if (item.Name != a.gv.꽡꽆())
                {
                    continue;
                }
                // The value and additional value are reset per item; the identifier is not, so an
                // item without it repeats the previous item's identifier.
                this.DefinirValor(decimal.Zero);
                this.DefinirValorAdicional(decimal.Zero);
                foreach (XmlNode campo in item.ChildNodes)
                {
                    if (campo.Name == a.gv.꽡꽏())
                    {
                        this.DefinirIdentificador(campo.InnerText);
                    }
                    if (campo.Name == a.gv.꽡꾑())
                    {
                        this.DefinirValor(Convert.ToDecimal(campo.InnerText));
                    }
                    if (campo.Name != a.gv.꽡꼱())
                    {
                        continue;
                    }
                    this.DefinirValorAdicional(Convert.ToDecimal(campo.InnerText));
                }
                this.GravarRegistro();
            }
            return true;
        }

        private bool GravarRegistro()
        {
            try
            {
                int sequenciaAtual = this.ObterSequencia();
                // Incremented even if the insert then fails, so a logged failure leaves a gap: if
                // the second insert fails, the stored rows carry 1 and 3.
                this.DefinirSequencia(sequenciaAtual + 1);
                string comando = global::꼻.꼻꾓.꽗();
                ConexoesDBODBC.Util.ODBCManager gerenciador = new ConexoesDBODBC.Util.ODBCManager
                {
                    CommandModel = comando.ToString()
                };
                gerenciador.AddArgumentsValue(a.gv.꾃꽱(), base.Contexto.GetEmpresa().꽀());
                gerenciador.AddArgumentsValue(a.gv.꽎꽂(), base.Contexto.GetIdentificador());
                gerenciador.AddArgumentsValue(a.gv.꽫꽃(), base.Contexto.GetSequencial());
                gerenciador.AddArgumentsValue(a.gv.꾈꽂(), this.ObterSequencia());
                gerenciador.AddArgumentsValue(a.gv.꽡꾊(), this.ObterCodigo());
                gerenciador.AddArgumentsValue(a.gv.꽡꾐(), this.ObterIdentificador());
                gerenciador.AddArgumentsValue(a.gv.꽐꽼(), this.ObterValorGrupo());
                gerenciador.AddArgumentsValue(a.gv.꽡꽪(), this.ObterValor());
                gerenciador.AddArgumentsValue(a.gv.꽡꽟(), this.ObterComplemento());
                gerenciador.AddArgumentsValue(a.gv.꽡꽌(), this.ObterValorAdicional());
                ((ConexaoDBODBC)base.Conexao).ExecuteCommand(gerenciador, false);
            }
            catch (System.Data.DBConcurrencyException)
            {
                // Concurrency failures end the import; others are logged and the next item is
                // still written.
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
