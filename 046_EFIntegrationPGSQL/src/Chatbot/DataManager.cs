using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Data.Entity;
using System.Linq;

namespace EFIntegration.PGSQL.Chatbot
{
    /// <summary>
    /// Classe para manipulação dos dados do Chatbot
    /// </summary>
    public class DataManager
    {
        #region PROPRIEDADES
        public static string Error { get; set; }

        #endregion

        #region MÉTODOS
        /// <summary>
        /// Cadastra uma ação no banco de dados a partir de um json.
        /// </summary>
        /// <param name="json">string</param>
        /// <returns>bool</returns>
        public static bool InsertAction(string json)
        {
            int result = 0;
            try
            {
                // Null or invalid JSON makes dto null or throws. Any GUID field that is missing or
                // malformed fails in Guid.Parse, so nothing is saved and the method returns false.
                AcaoDTO dto = JsonConvert.DeserializeObject<AcaoDTO>(json);

                //Converter AcaoDTO para Acao
                Acao novo = new Acao();
                novo.GuidOnvio = Guid.Parse(dto.GuidOnvio);
                novo.GuidExterno = Guid.Parse(dto.GuidExterno);
                novo.GuidOnvioEscritorio = Guid.Parse(dto.GuidOnvioEscritorio);
                novo.GuidOnvioEmpresa = Guid.Parse(dto.GuidOnvioEmpresa);
                novo.GuidContato = Guid.Parse(dto.GuidContato);
                // DadosContato and Parametros arrive as JSON objects and are stored as their JSON
                // text. A missing field throws NullReferenceException.
                novo.DadosContato = dto.DadosContato.ToString();
                novo.GuidRelatorio = Guid.Parse(dto.GuidRelatorio);
                novo.CodigoRelatorio = dto.CodigoRelatorio;
                novo.TempoLimiteExecucao = dto.TempoLimiteExecucao;
                novo.DependeEscritorio = dto.DependeEscritorio;
                novo.Parametros = dto.Parametros.ToString();
                novo.DataHoraSolicitacaoExterna = dto.DataHoraSolicitacaoExterna;
                novo.DataHoraSolicitacaoOnvio = dto.DataHoraSolicitacaoOnvio;
                // The local machine time is used here, not a value from the JSON.
                novo.DataHoraSolicitacaoContabil = DateTime.Now;
                novo.Conexao = dto.Conexao;

                // Situacao is not set, so it gets the enum default Pendente (0). Codigo stays 0
                // and is left for the database to assign.
                PGSQL.GetContextChatBot().Acoes.Add(novo);
                // If SaveChanges fails, the entity is detached from the shared context so it is not
                // sent again on the next save.
                try
                {
                    result = PGSQL.GetContextChatBot().SaveChanges();
                }
                catch
                {
                    PGSQL.GetContextChatBot().Entry(novo).State = EntityState.Detached;
                    throw;
                }

            }
            catch (Exception ex)
            {
                Error = ex.Message + " - " + ex.InnerException?.Message;
            }

            // SaveChanges returns the number of rows written, so a single insert gives 1. On any
            // failure result stays 0.
            return result > 0;
        }

        /// <summary>
        /// Retorna um json com a lista de ações que estão sendo processadas atualmente
        /// </summary>
        /// <returns>string</returns>
        public static string GetStartedActions()
        {
            string retorno = "";

            try
            {
                //recupera do banco de dados apenas as ações que estão sendo processadas; AsNoTracking
                //lê a situação atual, pois as cópias já rastreadas pelo contexto podem estar antigas
                var acoes = PGSQL.GetContextChatBot().Acoes.AsNoTracking().Where(c => c.Situacao == SituacaoProcessamento.EmProcessamento).ToList();

                //Converter Acao para AcaoDTO
                List<AcaoDTO> dto = new List<AcaoDTO>();
                foreach (Acao item in acoes)
                {
                    AcaoDTO novo = new AcaoDTO();
                    novo.Codigo = item.Codigo;
                    novo.GuidOnvio = item.GuidOnvio.ToString();
                    novo.GuidExterno = item.GuidExterno.ToString();
                    novo.GuidOnvioEscritorio = item.GuidOnvioEscritorio.ToString();
                    novo.GuidOnvioEmpresa = item.GuidOnvioEmpresa.ToString();
                    novo.GuidContato = item.GuidContato.ToString();
                    novo.DadosContato = item.DadosContato;
                    novo.GuidRelatorio = item.GuidRelatorio.ToString();
                    novo.CodigoRelatorio = item.CodigoRelatorio;
                    novo.TempoLimiteExecucao = item.TempoLimiteExecucao;
                    novo.Situacao = item.Situacao;
                    novo.DependeEscritorio = item.DependeEscritorio;
                    novo.Parametros = item.Parametros;
                    novo.DataHoraSolicitacaoExterna = item.DataHoraSolicitacaoExterna;
                    novo.DataHoraSolicitacaoOnvio = item.DataHoraSolicitacaoOnvio;
                    novo.DataHoraSolicitacaoContabil = item.DataHoraSolicitacaoContabil;
                    novo.DataHoraInicioProcessamento = item.DataHoraInicioProcessamento;
                    novo.DataHoraFimProcessamento = item.DataHoraFimProcessamento;
                    novo.Conexao = item.Conexao;

                    dto.Add(novo);
                }

                // With no actions this returns "[]". On failure it returns "" and Error is set.
                retorno = JsonConvert.SerializeObject(dto);
            }
            catch (Exception ex)
            {
                Error = ex.Message + " - " + ex.InnerException?.Message;
            }

            return retorno;
        }
        #endregion
    }
}
