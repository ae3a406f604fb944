/*
 * Sends deletion-history records to a web endpoint one row at a time and marks each accepted row
 * as sent. Executar initializes the service and queries for unsent history. For each row it sets
 * the command's current table and row, builds JSON and posts it through ClienteHistoricoExclusao.
 * A successful response updates that row by its sequential key; a failed one flags the
 * configuration with an error and picks Error or RetryRequest from the HTTP status.
 */
using atendimento.Comum;
using atendimento.Enums;
using atendimento.Recursos;
using atendimento.Servicos.Onvio;
using atendimento.Threads;
using ConexoesDBODBC.Util;
using System;
using System.Data;
using System.Net;
using System.Text;

namespace atendimento.Servicos
{
    public class ServicoEnvioHistoricoExclusao : ServicoOnvioBase
    {
        /// <summary>
        /// Both casts throw InvalidCastException if the base members hold other types.
        /// </summary>
        protected ConfiguracaoOnvio ObterConfiguracao()
        {
            return (ConfiguracaoOnvio)ConfiguracaoServico;
        }

        protected ClienteHistoricoExclusao ObterCliente()
        {
            return (ClienteHistoricoExclusao)Cliente;
        }

        public ServicoEnvioHistoricoExclusao()
        {
            DataCommand = new ComandoHistoricoExclusao();
        }

        /// <summary>
        /// The destino argument is not used; every call sends to the URL taken from Textos.
        /// </summary>
        public override GeneralReturns Executar(DestinationType destino)
        {
            Inicializar();
            return Iniciar();
        }

        private GeneralReturns Iniciar()
        {
            Retorno.AdicionarMensagem(Textos.InicioEnvioHistoricoExclusao(), 1, 0, SolutionCodes.None);
            return EnviarHistoricos();
        }

        /// <summary>
        /// result holds the outcome of the last row processed, so later rows can overwrite an
        /// earlier failure: a 500 response gives RetryRequest, and a following accepted row resets
        /// it to Success. Only an incompatible-version state stops the loop early.
        /// </summary>
        private GeneralReturns EnviarHistoricos()
        {
            GeneralReturns result = GeneralReturns.Success;
            try
            {
                string consulta = MontarConsulta();
                using (DataTable dados = DataCommand.GetDataTable(consulta))
                {
                    if (dados.Rows.Count > 0)
                    {
                        ((ComandoHistoricoExclusao)DataCommand).DefinirTabela(dados);
                        foreach (DataRow linha in dados.Rows)
                        {
                            if (global::꽀.EstadoProcesso.VersaoIncompativel())
                            {
                                result = GeneralReturns.Error;
                                break;
                            }

                            ((ComandoHistoricoExclusao)DataCommand).DefinirLinha(linha);

                            string json;
                            DataCommand.GetJson(consulta, out json, false);

                            ResultadoRequisicao resposta = ObterCliente().Enviar(ObterUrl(), json, HttpRequestHelper.EMethod.POST, true);
                            RespostaServico retornoServico = (RespostaServico)resposta.ObterRetorno();

                            if (resposta.IsSucesso())
                            {
                                ODBCManager odbc = new ODBCManager
                                {
                                    CommandModel = Textos.AtualizarHistoricoEnviado()
                                };

                                odbc.AddArgumentsValue(Textos.ColunaSequencial(), linha[dados.Columns[Textos.ColunaSequencial()]].ToString());
                                Conexao.ExecuteCommand(odbc, false);
                                result = GeneralReturns.Success;
                            }
                            else
                            {
                                ObterConfiguracao().DefinirErro(true);
                                HttpStatusCode status = retornoServico.ObterStatusCode();
                                // A 401 or 403 maps to Error and any other failure status to
                                // RetryRequest; neither one ends the loop.
                                if (status == HttpStatusCode.Unauthorized || status == HttpStatusCode.Forbidden)
                                {
                                    result = GeneralReturns.Error;
                                }
                                else
                                {
                                    result = GeneralReturns.RetryRequest;
                                }
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // Any exception, whether from the query, the post or the update, ends the batch
                // with Error and appends its message.
                Retorno.AdicionarMensagem(Textos.ErroEnvioHistoricoExclusao() + ex.Message, 1, 0, SolutionCodes.None);
                result = GeneralReturns.Error;
            }

            return result;
        }

        private string MontarConsulta()
        {
            StringBuilder sb = new StringBuilder();
            sb.Append(Textos.SelectHistoricoExclusao());
            sb.Append(Textos.FromHistoricoExclusao());
            sb.Append(Textos.FiltroHistoricoNaoEnviado());
            return sb.ToString();
        }

        private string ObterUrl()
        {
            return Textos.UrlHistoricoExclusao();
        }
    }
}
