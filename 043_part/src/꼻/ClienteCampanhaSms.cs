using System;
using System.Collections.Generic;
using System.IO;
using ConexoesDBODBC.Sybase;
using Newtonsoft.Json;

namespace 꼻
{
    /// <summary>
    /// Sends the SMS campaign data that CampanhaSms reads, one group at a time, to the
    /// campaign service: 꼨() authenticates, 꽒() tells whether the office takes part, and each
    /// 꽀(list) posts one group as JSON and keeps a copy of it in the log folder. The service's
    /// address and paths are not in the project.
    /// </summary>
    public class ClienteCampanhaSms
    {
        private readonly global::꽀.LogGrupo log;
        private readonly MultiConexaoSybase conexao;
        private readonly string caminhoLog;
        private 꽫.ChaveAutorizacao token;

        public ClienteCampanhaSms(global::꽀.LogGrupo log, MultiConexaoSybase conexao, string caminhoLog)
        {
            this.log = log;
            this.conexao = conexao;
            this.caminhoLog = caminhoLog;
        }

        /// <summary>
        /// Authenticates with the campaign service; the result succeeds when a token came back.
        /// </summary>
        public global::꽀.ResultadoOperacao 꼨()
        {
            global::꽀.RequisicaoRestServico pedido = new 꽫.ClienteHttpBase().꽀(Texto(0), Texto(1), global::꽀.RequisicaoRestServico.EMethod.POST);
            pedido.SetContentType(a.gv.꽋꽽());
            pedido.SetPostData(Texto(2));
            global::꽀.RespostaRestServico resposta = pedido.Enviar(string.Empty);
            bool autenticado = resposta.GetStatusCode() == System.Net.HttpStatusCode.OK;
            if (autenticado)
            {
                this.token = new 꽫.ChaveAutorizacao(resposta.GetConteudo());
            }

            global::꽀.ResultadoOperacao retorno = new global::꽀.ResultadoOperacao(autenticado);
            retorno.DefinirCodigo((long)resposta.GetStatusCode());
            return retorno;
        }

        /// <summary>
        /// Whether the office takes part in the campaign (its flag in the database).
        /// </summary>
        public bool 꽒()
        {
            ConexoesDBODBC.Util.ODBCManager consulta = new ConexoesDBODBC.Util.ODBCManager { CommandModel = Texto(3) };
            using (System.Data.DataTable tabela = this.conexao.GetDataTable(consulta, false))
            {
                return tabela.Rows.Count > 0;
            }
        }

        public void 꽀(List<꾈.ControleCampanhaSms> controles) => this.Enviar(Texto(4), controles);

        public void 꽀(List<꾈.UsuarioCampanhaSms> usuarios) => this.Enviar(Texto(5), usuarios);

        public void 꽀(List<꾈.ConfiguracaoCampanhaSms> configuracoes) => this.Enviar(Texto(6), configuracoes);

        public void 꽀(List<꾈.AgendamentoCampanhaSms> agendamentos) => this.Enviar(Texto(7), agendamentos);

        public void 꽀(List<꾈.EmpresaCampanhaSms> empresas) => this.Enviar(Texto(8), empresas);

        private void Enviar<T>(string caminho, List<T> itens)
        {
            string corpo = JsonConvert.SerializeObject(itens);
            File.WriteAllText(Path.Combine(this.caminhoLog, caminho.Replace('/', '_') + DateTime.Now.ToString("yyyyMMddHHmmss") + ".json"), corpo);

            global::꽀.RequisicaoRestServico pedido = new 꽫.ClienteHttpBase().꽀(Texto(0), caminho, global::꽀.RequisicaoRestServico.EMethod.POST);
            pedido.SetContentType(a.gv.꽋꽽());
            pedido.AdicionarCabecalho(a.gv.꽗꽖(), string.Format(a.gv.꽖꼘(), a.gv.꽖꼣(), this.token));
            pedido.SetPostData(corpo);
            global::꽀.RespostaRestServico resposta = pedido.Enviar(string.Empty);
            if (resposta.GetStatusCode() != System.Net.HttpStatusCode.OK)
            {
                this.log.GravarLog(Texto(9) + caminho + " - " + resposta.GetConteudo(), 1L, 0L, atendimento.Enums.SolutionCodes.None);
            }
        }

        /// <summary>
        /// This class's SQL and texts: values the project does not have (not one of the product's
        /// hidden tables), so reading an entry fails plainly.
        /// </summary>
        private static string Texto(int index)
        {
            throw new System.NotSupportedException("꼻.ClienteCampanhaSms: o valor " + index + " (SQL, endereço ou texto) não faz parte do projeto.");
        }
    }
}
