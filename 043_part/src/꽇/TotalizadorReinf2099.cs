/*
 * Decides from one numeric element whether the detail importers run. Processar starts with 'N',
 * turns it into 'S' when the element holds 1 or 2, writes the flag row, and only when the flag is
 * 'S' runs GravarDetalhes, which hands the same document and context to six importers in turn.
 * When the element is absent, nothing is written and no detail is imported.
 */
using System;
using System.Xml;

using atendimento.Util;
using atendimento.Enums;

using ConexoesDBODBC.ConexoesDBBase;
using ConexoesDBODBC.Sybase;

namespace 꽇
{
    public class TotalizadorReinf2099 : MigracaoDocumentos.ImportadorXml
    {
        /// <summary>
        /// Holds 'N' or 'S'; reset to 'N' at the start of every Processar call, so a second call on
        /// the same instance does not inherit an earlier 'S'.
        /// </summary>
        private char indicador;
        private char ObterIndicador()
        {
            return indicador;
        }
        private void DefinirIndicador(char novoValor)
        {
            indicador = novoValor;
        }

        public TotalizadorReinf2099(MultiConexaoSybase conexao, 꽀.LogGrupo log, XmlNode documento, 꼻.ReinfEnvioLote contexto) : base(conexao, log, documento, contexto)
        {
        }

        public override bool Processar()
        {
            this.DefinirIndicador('N');
            XmlNode noIndicador = this.Xml[a.gv.꽡꽿()][a.gv.꽡꼚()];
            if (noIndicador != null)
            {
                // Convert.ToInt32 throws FormatException on empty or non-numeric text, which
                // leaves Processar before any row is written. Example: "2" sets 'S', while "3"
                // keeps 'N', and the flag row is still written with 'N'.
                int tipo = Convert.ToInt32(noIndicador.InnerText);
                if (tipo == 1 || tipo == 2)
                {
                    this.DefinirIndicador('S');
                }
                this.GravarIndicador();
            }
            // Runs after GravarIndicador, so the flag row is inserted before any detail row.
            if (this.ObterIndicador() == 'S')
            {
                this.GravarDetalhes();
            }
            return true;
        }

        private bool GravarDetalhes()
        {
            // Each importer is a new instance, so its sequence counter starts again. An exception
            // from one of them, such as a concurrency failure, stops the importers after it, and
            // their boolean results are ignored.
            new 꽇꼲(
                base.Conexao,
                base.Log,
                this.Xml,
                base.Contexto
            ).Processar();
            new 꽇꽿(
                base.Conexao,
                base.Log,
                this.Xml,
                base.Contexto
            ).Processar();
            new 꽇꾉(
                base.Conexao,
                base.Log,
                this.Xml,
                base.Contexto
            ).Processar();
            new 꽇꽄(
                base.Conexao,
                base.Log,
                this.Xml,
                base.Contexto
            ).Processar();
            new 꽇꼵(
                base.Conexao,
                base.Log,
                this.Xml,
                base.Contexto
            ).Processar();
            new MigracaoDocumentos.Importadores.ImportadorTotalizadores(
                base.Conexao,
                base.Log,
                this.Xml,
                base.Contexto
            ).Processar();

            return true;
        }

        private bool GravarIndicador()
        {
            try
            {
                string comando = global::꼻.꼻꾓.꼴();
                ConexoesDBODBC.Util.ODBCManager gerenciador = new ConexoesDBODBC.Util.ODBCManager
                {
                    CommandModel = comando.ToString()
                };
                gerenciador.AddArgumentsValue(a.gv.꾃꽱(), base.Contexto.GetEmpresa().꽀());
                gerenciador.AddArgumentsValue(a.gv.꽎꽂(), base.Contexto.GetIdentificador());
                gerenciador.AddArgumentsValue(a.gv.꽫꽃(), base.Contexto.GetSequencial());
                gerenciador.AddArgumentsValue(a.gv.꽡꽹(), this.ObterIndicador());
                ((ConexaoDBODBC)base.Conexao).ExecuteCommand(gerenciador, false);
            }
            catch (System.Data.DBConcurrencyException)
            {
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
