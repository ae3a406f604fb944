using System.IO;
using System.Net;

namespace 꽷
{
    /// <summary>
    /// The client of the local WUS service that ClienteWusLocal hands files to: the primary
    /// or the secondary instance, with the headers given and the account's token; when the
    /// database says access is not allowed it sends nothing. The instances' addresses are
    /// not in the project.
    /// </summary>
    public class InstanciaWusLocal
    {
        private readonly bool permiteAcesso;
        private readonly global::꽀.LogGrupo log;
        private readonly bool secundario;
        private readonly ContaIntegracao conta;

        public InstanciaWusLocal(bool permiteAcesso, global::꽀.LogGrupo log, ContaIntegracao conta) : this(permiteAcesso, log, false, conta)
        {
        }

        public InstanciaWusLocal(bool permiteAcesso, global::꽀.LogGrupo log, bool secundario, ContaIntegracao conta)
        {
            this.permiteAcesso = permiteAcesso;
            this.log = log;
            this.secundario = secundario;
            this.conta = conta;
        }

        /// <summary>
        /// Posts to a service of the instance: the file at caminhoArquivo when enviarArquivo is
        /// set, with the headers given. (The last flag is false in every call.)
        /// </summary>
        public global::꽀.ResultadoOperacao 꽀(string servico, string caminhoArquivo, 꼻.HeaderIntegration cabecalhos, bool enviarArquivo, bool compactar)
        {
            if (!this.permiteAcesso)
            {
                return new global::꽀.ResultadoOperacao(false);
            }

            global::꽀.RequisicaoRestServico pedido = this.Pedido(servico, global::꽀.RequisicaoRestServico.EMethod.POST);
            foreach (꼻.IntegrationKeyHeader cabecalho in cabecalhos.꽀())
            {
                pedido.AdicionarCabecalho(cabecalho.Key, cabecalho.Value);
            }

            global::꽀.RespostaRestServico resposta = enviarArquivo
                ? pedido.EnviarArquivo(caminhoArquivo, Path.GetFileName(caminhoArquivo), string.Empty, string.Empty, "POST")
                : pedido.Enviar(string.Empty);
            return Retorno(resposta);
        }

        /// <summary>
        /// Reads a path of the instance.
        /// </summary>
        public global::꽀.ResultadoOperacao 꼻(string caminho)
        {
            if (!this.permiteAcesso)
            {
                return new global::꽀.ResultadoOperacao(false);
            }

            return Retorno(this.Pedido(caminho, global::꽀.RequisicaoRestServico.EMethod.GET).Enviar(string.Empty));
        }

        private global::꽀.RequisicaoRestServico Pedido(string caminho, global::꽀.RequisicaoRestServico.EMethod metodo)
        {
            global::꽀.RequisicaoRestServico pedido = new global::꽀.RequisicaoRestServico(Texto(this.secundario ? 1 : 0) + caminho, metodo);
            if (this.conta != null && this.conta.꾈() != null)
            {
                pedido.AdicionarCabecalho(a.gv.꽗꽖(), string.Format(a.gv.꽖꼘(), a.gv.꽖꼣(), this.conta.꾈()));
            }
            return pedido;
        }

        private static global::꽀.ResultadoOperacao Retorno(global::꽀.RespostaRestServico resposta)
        {
            bool sucesso = resposta.GetStatusCode() == HttpStatusCode.OK || resposta.GetStatusCode() == HttpStatusCode.Created || resposta.GetStatusCode() == HttpStatusCode.Accepted;
            global::꽀.ResultadoOperacao retorno = new global::꽀.ResultadoOperacao(sucesso);
            retorno.DefinirCodigo((long)resposta.GetStatusCode());
            retorno.DefinirDados((object)resposta);
            return retorno;
        }

        /// <summary>
        /// This class's SQL and texts: values the project does not have (not one of the product's
        /// hidden tables), so reading an entry fails plainly.
        /// </summary>
        private static string Texto(int index)
        {
            throw new System.NotSupportedException("꽷.InstanciaWusLocal: o valor " + index + " (SQL, endereço ou texto) não faz parte do projeto.");
        }
    }
}
