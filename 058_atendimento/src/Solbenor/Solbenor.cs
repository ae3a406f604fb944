/*
 * Fronts the GarveLia integration for one action at a time. It builds the accounting data access
 * and the query controller from a shared Sybase connection, points the static SolbenorLog at this
 * action's table, and turns query, send and delete requests into calls on OnvioControleConsulta.
 * ConsultarDados records an action row, fetches data and marks the action done. The send and
 * delete paths wrap their input in a GarveLiaDadosAcao that is set on the controller before it
 * sends. VerificarFila marks companies whose group transfer has finished.
 */
using atendimento.Solbenor.Comunicacao;
using atendimento.Solbenor.Comunicacao.Models;
using atendimento.Solbenor.Comunicacao.Session;
using atendimento.Solbenor.Contabil;
using atendimento.Solbenor.Contabil.Models;
using atendimento.Solbenor.Exceptions;
using atendimento.Threads.Acao.Legado;
using ConexoesDBODBC;
using Microsoft.Win32;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Net;
using atendimento.Enums;
using atendimento.Solbenor;

namespace atendimento.Solbenor
{
    /// <summary>
    /// Instance members share dadosContabil and controleConsultaSolbenor, and both are created once
    /// in the constructor.
    /// </summary>
    public class Solbenor
    {
        private readonly MultiConexaoSybase conexao;
        private readonly ControleStatusGrupos controleStatusGrupo;
        private readonly SolbenorDadosContabil dadosContabil;
        private readonly ThreadAcao threadAcao;
        private readonly OnvioControleConsulta controleConsultaSolbenor;
        private readonly GravaLog gravaLogGeral;
        /// <summary>
        /// Static and shared by every instance. Each new Solbenor replaces the list, so tokens
        /// cached by an earlier instance are dropped.
        /// </summary>
        public static List<DadosSessionEmpresa> ListaTokensEmpresas;

        /// <summary>
        /// Order matters here. The general log is registered first, so later log calls reach it.
        /// dadosContabil is built before the controller because the controller receives it.
        /// </summary>
        public Solbenor(MultiConexaoSybase conexao, ControleStatusGrupos controleStatusGrupo, GravaLog gravaLogGeral, ThreadAcao threadAcao)
        {
            this.conexao = conexao;
            this.controleStatusGrupo = controleStatusGrupo;
            this.gravaLogGeral = gravaLogGeral;
            this.threadAcao= threadAcao;
            SolbenorLog.SetGravaLogGeral(this.gravaLogGeral);
            dadosContabil = new SolbenorDadosContabil(conexao);
            controleConsultaSolbenor = new OnvioControleConsulta(dadosContabil, this.threadAcao);
            ListaTokensEmpresas = new List<DadosSessionEmpresa>();
        }

        /// <summary>
        /// Walks SOFTWARE\Domínio Sistemas Ltda.\DorleVex\Solbenor under HKLM one level at
        /// a time. Returns null if any level is missing, and callers must handle that.
        /// </summary>
        public static RegistryKey GetSolbenorRootRegistryKey()
        {
            var localMachine = Registry.LocalMachine.OpenSubKey(@"SOFTWARE");

            if (localMachine != null)
                localMachine = localMachine.OpenSubKey(@"Domínio Sistemas Ltda.");

            if (localMachine != null)
                localMachine = localMachine.OpenSubKey(@"DorleVex");

            if (localMachine != null)
                localMachine = localMachine.OpenSubKey(@"Solbenor");

            return localMachine;
        }

        /// <summary>
        /// Inserts the action row, copies its code into both the general log and dadosAcao, runs
        /// the query, then marks the action concluded. If any step throws, MarcarAcaoConcluida is
        /// skipped.
        /// </summary>
        public bool ConsultarDados(DadosAcao dadosAcao)
        {
            var resultado = true;
            // Set before the try so that every table log written during this action, including
            // those from the catches, lands in this action's table.
            SolbenorLog.SetDadosTabela(dadosAcao.iDadosTabela);
            try
            {
                dadosContabil.AtendimentoAcoesGarveLia.InsereAtendimentoAcoes();
                gravaLogGeral.ilCodigoAcao = dadosAcao.ilCodigoAcao = dadosContabil.AtendimentoAcoesGarveLia.GetCodigoAcao();
                // Any failure sets resultado to false. Error details show up in dadosAcao.isErro
                // and in the logs.
                resultado = controleConsultaSolbenor.BuscarDados();
                dadosContabil.AtendimentoAcoesGarveLia.MarcarAcaoConcluida();
            }
            catch (SolbenorException e)
            {
                dadosAcao.ilCodigoEmpresa = -1L;
                dadosAcao.isClausula = string.Empty;
                dadosAcao.isErro = e.Message;
                SolbenorLog.GravarLogGeral(e.Message);
                resultado = false;
            }
            catch (SGDException e)
            {
                dadosAcao.ilCodigoEmpresa = -1L;
                dadosAcao.isClausula = string.Empty;
                dadosAcao.isErro = e.Message;
                SolbenorLog.GravarLogGeral(e.Message);
                resultado = false;
            }
            catch (TLSException e)
            {
                // For example, "Falha: %mensagem_ambiente%" becomes "Falha: " followed by the
                // fixed connection message, and that text goes to both the table log and isErro.
                var asErro = e.Message.Replace("%mensagem_ambiente%", "Ocorreu um erro de conexão na comunicação com o GarveLia");
                SolbenorLog.GravarLogTabela(asErro);
                dadosAcao.isErro = asErro;
                resultado = false;
            }
            catch (Exception)
            {
                SolbenorLog.GravarLogTabela("Erro buscando dados referentes ao GarveLia.");
                dadosAcao.isErro = "Erro buscando dados referentes ao GarveLia.";
                resultado = false;
            }
            return resultado;
        }

        /// <summary>
        /// Type 1 carries the JSON body. EnviarDados takes no action argument, so the action has to
        /// be set on the controller before the call. The HTTP status comes back through
        /// aResponseStatusCode.
        /// </summary>
        public bool EnviarDadosGarvelia(string asJson, DadosAcao dadosAcao, out HttpStatusCode aResponseStatusCode)
        {

            var result = false;
            SolbenorLog.SetDadosTabela(dadosAcao.iDadosTabela);

            var GarveLiaDadosAcao = new GarveLiaDadosAcao();
            GarveLiaDadosAcao.setTipo(1);
            GarveLiaDadosAcao.setDadosAcao(dadosAcao);
            GarveLiaDadosAcao.setEndPoint(dadosAcao.iDadosTabela.isEndPointGarvelia);
            GarveLiaDadosAcao.setJson(asJson);
            controleConsultaSolbenor.setGarveLiaDadosAcao(GarveLiaDadosAcao);

            result = controleConsultaSolbenor.EnviarDados(out aResponseStatusCode);

            return result;
        }

        public void VerificarFila()
        {
           
            // Selects rows whose EnvioConcluido is anything but 1, null included. Each selected
            // company is marked only once its group transfer reports concluded, so unfinished
            // companies stay in the queue for later calls.
            List<GarveLiaEmpresaDao> listaEmpresasBanco = dadosContabil.CarregaListaEmpresasGarveLiaBanco();
            List<GarveLiaEmpresaDao> listaEmpresasNaoConcluidas = listaEmpresasBanco.FindAll(item => 
               item.EnvioConcluido != 1 || item.EnvioConcluido == null
            );

            foreach (GarveLiaEmpresaDao empresasNaoConluida in listaEmpresasNaoConcluidas)
            {
               
                if(dadosContabil.AtendimentoAcoesGarveLia.transferenciaGrupoConcluida(empresasNaoConluida.CodigoEmpresaAtendimento))
                {
                    marcaEmpresaEnvioConcluido(empresasNaoConluida.CodigoEmpresaAtendimento);
                }

            }

        }

        /// <summary>
        /// Loads the company, sets EnvioConcluido to 1 and saves it. Any exception, including a
        /// null entity, is swallowed and written only to the table log, which needs SetDadosTabela
        /// to have been called earlier.
        /// </summary>
        public void marcaEmpresaEnvioConcluido(int? alCodigoEmpresa)
        {
            try
            {
                GarveLiaEmpresaDao entity = dadosContabil.CarregaEmpresaGarveLiaBanco(alCodigoEmpresa);
                entity.EnvioConcluido = 1;
                dadosContabil.AtualizaDados(entity);
            }
            catch
            {
                SolbenorLog.GravarLogTabela("Erro marcando para concluido envio Solbenor para empresa: " + alCodigoEmpresa);
            }
        }

        /// <summary>
        /// Type 3 carries the GarveLia GUID instead of a JSON body. Otherwise it follows the same
        /// path as EnviarDadosGarvelia.
        /// </summary>
        public bool ExcluirDadosGarveLia(string asGuidSolbenor, DadosAcao dadosAcao, out HttpStatusCode aResponseStatusCode)
        {

            var result = false;
            SolbenorLog.SetDadosTabela(dadosAcao.iDadosTabela);

            var GarveLiaDadosAcao = new GarveLiaDadosAcao();
            GarveLiaDadosAcao.setTipo(3);
            GarveLiaDadosAcao.setDadosAcao(dadosAcao);
            GarveLiaDadosAcao.setEndPoint(dadosAcao.iDadosTabela.isEndPointGarvelia);
            GarveLiaDadosAcao.setGUIDGarveLia(asGuidSolbenor);
            controleConsultaSolbenor.setGarveLiaDadosAcao(GarveLiaDadosAcao);

            result = controleConsultaSolbenor.EnviarDados(out aResponseStatusCode);

            return result;

        }

    }
}
