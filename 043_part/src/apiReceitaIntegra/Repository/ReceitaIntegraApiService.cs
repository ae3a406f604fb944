using System;
using apiReceitaIntegra.Enums;
using apiReceitaIntegra.Models;
using apiReceitaIntegra.Models.Lgpd;
using atendimento.Enums;
using ConexoesDBODBC.Sybase;
using ConexoesDBODBC.Util;
using System.Data;
using System.Net;

namespace apiReceitaIntegra.Repository
{
    /// <summary>
    /// Base of the Receita Integra API services (the LGPD credentialing and declaration services).
    /// Written from its subclasses: the session they share (GetToken logs in when there is no valid
    /// token; RenewToken renews it with the refresh token after a 401), the sending of a request
    /// with the session's token, the count of failed logins since the last answer, the status shown
    /// to the user and the log. The login's user and password are read from the database (the
    /// manager user's registration, as the invalid-credentials message tells the user); that query,
    /// the API's addresses and field names are not in the checkout, so they are read from the
    /// table TextosReceitaIntegra (values not in the project), and fail there.
    /// </summary>
    public class ReceitaIntegraApiService
    {
        private static readonly object sessao = new object();
        private static Token token;
        private static bool tokenExpired;
        private int attempts;

        public ReceitaIntegraApiService()
        {
            this.ProcessStatus = new ProcessStatus();
            this.Loggers = new Loggers(new 꽀.LogGrupo());
        }

        public ProcessStatus ProcessStatus { get; set; }

        public Loggers Loggers { get; set; }

        /// <summary>The connection the login's credentials are read through.</summary>
        public MultiConexaoSybase DbConnection { get; set; }

        protected void SetAttempts(int value)
        {
            this.attempts = value;
        }

        protected void SetTokenExpired(bool value)
        {
            tokenExpired = value;
        }

        /// <summary>
        /// The session's token: logs in first when there is none or it expired. The result carries
        /// the token and fails when the login gets none.
        /// </summary>
        protected ReceitaIntegraHttpResult GetToken()
        {
            ReceitaIntegraHttpResult result = new ReceitaIntegraHttpResult();
            lock (sessao)
            {
                if (token == null || tokenExpired || string.IsNullOrEmpty(token.AccessToken))
                {
                    Token novo = this.Login();
                    if (novo == null)
                    {
                        this.attempts++;
                    }
                    else
                    {
                        token = novo;
                        tokenExpired = false;
                    }
                }
                result.Result = token != null && !tokenExpired && !string.IsNullOrEmpty(token.AccessToken);
                result.Content = result.Result ? token : null;
            }
            return result;
        }

        /// <summary>
        /// Renews the session with the refresh token; false when the API gives no new token.
        /// </summary>
        protected bool RenewToken(string refreshToken)
        {
            if (string.IsNullOrEmpty(refreshToken))
            {
                return false;
            }
            Token novo = this.PedirToken(TextosReceitaIntegra.REFRESH_TOKEN, Json.RefreshToken(refreshToken));
            lock (sessao)
            {
                if (novo != null)
                {
                    token = novo;
                    tokenExpired = false;
                }
            }
            return novo != null;
        }

        /// <summary>
        /// Sends the body to the endpoint with the token. The result succeeds once an answer came
        /// back, and carries it (CallReceitaIntegraApiResponse) whatever its status; a failure to
        /// send is logged and the result fails with no content.
        /// </summary>
        protected ReceitaIntegraHttpResult SendRequest(ApiServiceType tipo, CallReceitaIntegraApiRequest.EMethod metodo, Token clsToken, string endPoint, string json, string encoding, string contentType)
        {
            ReceitaIntegraHttpResult result = new ReceitaIntegraHttpResult();
            try
            {
                CallReceitaIntegraApiRequest request = new CallReceitaIntegraApiRequestFactory().Create(tipo, endPoint, metodo, clsToken.AccessToken);
                request.SetContentType(contentType);
                request.SetHeaders(ReceitaIntegraHeaders.Default());
                request.SetBody(json);
                result.Content = request.Execute(encoding);
                result.Result = true;
            }
            catch (Exception ex)
            {
                this.Loggers.WriteLog(TextosReceitaIntegra.ERRO_ENVIO + endPoint + TextosReceitaIntegra.SEPARADOR + ex.Message, 1, 0, SolutionCodes.None);
                result.Result = false;
            }
            return result;
        }

        private Token Login()
        {
            try
            {
                ODBCManager comando = new ODBCManager
                {
                    CommandModel = TextosReceitaIntegra.SQL_CREDENCIAIS,
                    TableName = TextosReceitaIntegra.TABELA_CREDENCIAIS
                };
                using (DataTable tabela = this.DbConnection.GetDataTable(comando, false))
                {
                    if (tabela.Rows.Count == 0)
                    {
                        return null;
                    }
                    string usuario = Convert.ToString(tabela.Rows[0][TextosReceitaIntegra.COLUNA_USUARIO]);
                    string senha = Convert.ToString(tabela.Rows[0][TextosReceitaIntegra.COLUNA_SENHA]);
                    return this.PedirToken(TextosReceitaIntegra.TOKEN, Json.Login(usuario, senha));
                }
            }
            catch (Exception ex)
            {
                this.Loggers.WriteLog(TextosReceitaIntegra.ERRO_LOGIN + ex.Message, 1, 0, SolutionCodes.None);
                return null;
            }
        }

        private Token PedirToken(string endPoint, string corpo)
        {
            CallReceitaIntegraApiRequest request = new CallReceitaIntegraApiRequestFactory().Create(ApiServiceType.ReceitaIntegraLgpd, endPoint, CallReceitaIntegraApiRequest.EMethod.POST, null);
            request.SetContentType("application/json");
            request.SetHeaders(ReceitaIntegraHeaders.Default());
            request.SetBody(corpo);
            CallReceitaIntegraApiResponse response = request.Execute("UTF-8");
            return response.StatusCode() == HttpStatusCode.OK ? Json.ReadToken(response.ResponseBody()) : null;
        }
    }
}
