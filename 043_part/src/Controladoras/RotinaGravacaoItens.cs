/*
 * Writes each item text from the routine's XML configuration as a numbered row. Executar resets
 * the sequence and walks every item element under the items node. For each one it calls
 * GravarItem, which advances the sequence and runs the InserirItem command with the routine code,
 * execution code, sequence and item text.
 */
namespace Controladoras
{
    using System;
    using System.Data;
    using System.Xml;
    using ConexoesDBODBC.ConexoesDBBase;
    using ConexoesDBODBC.Sybase;
    using ConexoesDBODBC.Util;
    using atendimento.Enums;
    using Comum;
    using Nucleo;
    using Recursos;

    public class RotinaGravacaoItens : RotinaBase
    {
        private int _sequencia;
        private string _valor;

        private int Sequencia
        {
            get => _sequencia;
            set => _sequencia = value;
        }

        private string Valor
        {
            get => _valor;
            set => _valor = value;
        }

        public RotinaGravacaoItens(MultiConexaoSybase conexao, RegistroLog log, XmlNode configuracao, ContextoRotina contexto) : base(conexao, log, configuracao, contexto)
        {
        }

        public override bool Executar()
        {
            // The reset makes numbering restart on each run. The first item is written with 1
            // because GravarItem increments before binding.
            this.Sequencia = 0;
            // If the items node is absent, the indexer yields null and the NullReferenceException
            // leaves Executar.
            foreach (XmlNode item in this.ObterConfiguracao()[Textos.NoItens()].GetElementsByTagName(Textos.TagItem()))
            {
                this.Valor = item.InnerText;
                // The return value is ignored, and Executar returns true even when items failed
                // and were only logged.
                this.GravarItem();
            }
            return true;
        }

        private bool GravarItem()
        {
            try
            {
                // The increment happens before the command runs, so a failed insert still uses its
                // number. If the second of three items fails, the rows saved are 1 and 3.
                int sequencia = this.Sequencia;
                this.Sequencia = sequencia + 1;
                string comando = MontadorSql.InserirItem();
                ODBCManager manager = new ODBCManager()
                {
                    CommandModel = comando.ToString()
                };
                manager.AddArgumentsValue(Textos.ParametroRotina(), base.ObterExecucao().ObterRotina().ObterCodigo());
                manager.AddArgumentsValue(Textos.ParametroExecucao(), base.ObterExecucao().ObterCodigoExecucao());
                manager.AddArgumentsValue(Textos.ParametroSequencia(), this.Sequencia);
                manager.AddArgumentsValue(Textos.ParametroValor(), this.Valor);
                ((ConexaoDBODBC)base.ObterConexao()).ExecuteCommand(manager, false);
            }
            catch (DBConcurrencyException)
            {
                throw new DBConcurrencyException();
            }
            catch (Exception ex)
            {
                // A concurrency failure leaves as a new DBConcurrencyException and ends the loop.
                // Any other exception is logged with the routine code, and the next item is still
                // processed.
                base.ObterLog().Registrar(Textos.MensagemErroGravacaoItem() + base.ObterExecucao().ObterRotina().ObterCodigo().ToString() + Textos.SeparadorMensagem() + ex.Message, 1L, 0L, SolutionCodes.None);
            }
            return true;
        }
    }
}
