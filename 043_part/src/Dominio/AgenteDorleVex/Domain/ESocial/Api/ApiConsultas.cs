namespace Dominio.AgenteDorleVex.Domain.ESocial.Api
{
    /// <summary>
    /// Groups HTTP status codes by their hundreds digit, so each check covers a whole class of
    /// responses without listing codes one by one.
    /// </summary>
    internal static class ApiStatus
    {
        /// <summary>
        /// Representa a categoria de sucesso (HTTP 200).
        /// </summary>
        private const int CategoriaSucesso = 2;

        /// <summary>
        /// Representa a categoria de erro de servidor (HTTP 500).
        /// </summary>
        private const int CategoriaErroServidor = 5;

        /// <summary>
        /// Representa um valor de divisão com 3 dígitos.
        /// </summary>
        private const int DivisorCategoria = 100;

        /// <summary>
        /// Verificar se o retorno da requisição foi bem sucedida.
        /// </summary>
        /// <param name="status">Status da requisição.</param>
        /// <returns>Verdadeiro caso a requisição tenha sido bem sucedida.</returns>
        public static bool Sucesso(System.Net.HttpStatusCode status)
        {
            // Any 2xx status counts as success. For example, 201 / 100 = 2 and 204 / 100 = 2.
            return Categoria(status) == CategoriaSucesso;
        }

        /// <summary>
        /// Verificar se a requisição teve um erro de servidor.
        /// </summary>
        /// <param name="status">Status da requisição.</param>
        /// <returns>Verdadeiro caso ocorre um erro.</returns>
        public static bool ErroServidor(System.Net.HttpStatusCode status)
        {
            // 401 is grouped with the 5xx errors because an expired token is a temporary failure
            // that renewing authentication solves. It is not a rejection of the data.
            return status == System.Net.HttpStatusCode.Unauthorized// Ocorre quando o token expirou. 
                || Categoria(status) == CategoriaErroServidor;
        }

        /// <summary>
        /// Buscar o status agrupado pela categoria do HTTP.
        /// </summary>
        /// <param name="status">Status da requisição.</param>
        /// <returns>Valor do status agruapdo.</returns>
        private static int Categoria(System.Net.HttpStatusCode status)
        {
            // Integer division drops the last two digits. For example, 503 / 100 = 5 and 401 / 100
            // = 4.
            return (int)status / DivisorCategoria;
        }
    }

    /// <summary>
    /// Result of a call to the API. PossuiErro is true only when an exception happened. An HTTP
    /// error status still comes back with PossuiErro false, so callers must check Status as well.
    /// </summary>
    internal class ApiResultadoConsulta
    {
        /// <summary>
        /// Retorno do indicador se ocorreu um erro na consulta.
        /// </summary>
        private bool possuiErro;

        /// <summary>
        /// Retorno do status da consulta.
        /// </summary>
        private System.Net.HttpStatusCode status;

        /// <summary>
        /// Retorno da resposta da consulta em JSON.
        /// </summary>
        private string resposta;

        /// <summary>
        /// Retorno da mensagem de erro da consulta.
        /// </summary>
        private string mensagemErro;

        /// <summary>
        /// Obtém e defini o indicador se ocorreu um erro na consulta.
        /// </summary>
        public bool PossuiErro
        {
            get { return this.possuiErro; }
            set { this.possuiErro = value; }
        }

        /// <summary>
        /// Obtém e defini o status da consulta.
        /// </summary>
        public System.Net.HttpStatusCode Status
        {
            get { return this.status; }
            set { this.status = value; }
        }

        /// <summary>
        /// Obtém e defini a resposta da consulta.
        /// </summary>
        public string Resposta
        {
            get { return this.resposta; }
            set { this.resposta = value; }
        }

        /// <summary>
        /// Obtém e defini a mensagem de erro da consulta.
        /// </summary>
        public string MensagemErro
        {
            get { return this.mensagemErro; }
            set { this.mensagemErro = value; }
        }
    }
}
