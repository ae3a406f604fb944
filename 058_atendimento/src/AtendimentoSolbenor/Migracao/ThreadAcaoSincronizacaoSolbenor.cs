/*
 * Drives a synchronisation action that works through every table whose ibSincroniaOnvioConcluida
 * flag is still false, using the Onvio synchronisation processor and request controller set up in
 * the constructor. RealizaLogin lets the run go ahead only while at least one table is pending.
 * executarAcoesRecebimento then calls processarRecebimento on each pending table until that table
 * finishes or a result other than Success comes back. inicializa must run before any requests,
 * because it hands the thread arguments to the request controller.
 */
using atendimento.Threads.Acao.Legado;
using atendimento.Enums;
using atendimento.AtendimentoOnvio.Migracao;
namespace atendimento.AtendimentoSolbenor.Migracao
{
    public class ThreadAcaoSincronizacaoSolbenor : ThreadAcao
    {
        public ThreadAcaoSincronizacaoSolbenor()
        {
            iProcessarAcao = new ProcessarAcaoSincronizacaoOnvio();
            iControleRequisicao = new ControleRequisicaoSincronizacaoOnvio();
        }

        protected override bool RealizaLogin()
        {
            bool lb_logado;
            // If every table is already synchronised, login is skipped and false is returned, so
            // no receiving work starts.
            if (iListTabelas.Exists(tabela => !tabela.ibSincroniaOnvioConcluida))
            {
                iControleRequisicao.iGravaLog = iGravaLogGeral;
                iControleRequisicao.iConexao = iConexao;
                // A new login is attempted only after an earlier login error was flagged;
                // otherwise the existing session is taken as valid and lb_logado is true.
                if (ControleErro.ibOcorreuErroLoginSwift)
                    lb_logado = iControleRequisicao.efetuarLogin(DestinationType.AtendimentoOnvio, false);
                else
                    lb_logado = true;
                if (!lb_logado)
                {
                    iGravaLogGeral.gravarLog(
                        "Erro realizando login: " + ControleErro.isErroLogin, TypeLog.Informacao, ComplementoLog.Sistema);
                    ControleEventLog.of_incluir_logFisicoErro("Erro realizando login: " + ControleErro.isErroLogin, ControleEventLog.DATACENTERERRO_SISTEMA, "");
                }
            }
            else
                lb_logado = false;
            return lb_logado;
        }

        protected override GeneralReturns executarAcoesRecebimento()
        {
            GeneralReturns li_retorno = GeneralReturns.Success;


            iProcessarAcao.criarAcaoPadrao();
            iProcessarAcao.iArgumento = iArgumento;
            // The pending list is built once, before the loop, so a table that finishes during the
            // run is still visited in this pass.
            foreach (var tabela in iListTabelas.FindAll(tabela => !tabela.ibSincroniaOnvioConcluida))
            {
                iProcessarAcao.iDadosAcao.iDadosTabela = tabela;
                iProcessarAcao.iGravaLog = tabela.iGravaLog;
                // The do-while calls processarRecebimento at least once per table and repeats only
                // on Success. For example, Success, Success and then the table flag turning true
                // moves on to the next table. Any other non-Error result ends this table but goes
                // on with the next one.
                do
                {
                    li_retorno = iProcessarAcao.processarRecebimento(iArgumento.ilTipoDestino);
                }
                while
                    (li_retorno != GeneralReturns.Error &&
                       !iArgumento.ibParar &&
                       li_retorno == GeneralReturns.Success &&
                       !tabela.ibSincroniaOnvioConcluida);
                
                // Error or a stop request abandons the remaining tables, and the last result is
                // what the method returns.
                if ((li_retorno == GeneralReturns.Error) || iArgumento.ibParar)
                    break;
            }

            return li_retorno;
        }

        protected override void inicializa()
        {
            // The base initialisation runs first. The cast only works because the constructor
            // assigned a ControleRequisicaoSincronizacaoOnvio.
            base.inicializa();
            ((ControleRequisicaoSincronizacaoOnvio)iControleRequisicao).iArgumentosThread = iArgumento;
        }
    }
}
