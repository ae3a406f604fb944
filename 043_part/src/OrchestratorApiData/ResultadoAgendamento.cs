/*
 * Carries the JSON reply for a scheduling operation. Criar builds it from an optional summary and
 * an optional exception.
 */
using Newtonsoft.Json;

namespace OrchestratorApiData
{
    public class ResultadoAgendamento
    {
        private string _resultado;
        private string _operacao;
        private string _motivo;
        private System.Guid? _idAgendamento;
        private ResumoAgendamento _resumo;
        private string _excecao;

        [Newtonsoft.Json.JsonProperty("resultado")]
        public string Resultado
        {
            get { return _resultado; }
            set { _resultado = value; }
        }

        [Newtonsoft.Json.JsonProperty("operacao")]
        public string Operacao
        {
            get { return _operacao; }
            set { _operacao = value; }
        }

        [Newtonsoft.Json.JsonProperty("motivo")]
        public string Motivo
        {
            get { return _motivo; }
            set { _motivo = value; }
        }

        [Newtonsoft.Json.JsonProperty("id_agendamento")]
        public System.Guid? IdAgendamento
        {
            get { return _idAgendamento; }
            set { _idAgendamento = value; }
        }

        [Newtonsoft.Json.JsonProperty("resumo")]
        public ResumoAgendamento Resumo
        {
            get { return _resumo; }
            set { _resumo = value; }
        }

        [Newtonsoft.Json.JsonProperty("exception")]
        public string Excecao
        {
            get { return _excecao; }
            set { _excecao = value; }
        }

        /// <summary>
        /// Any summary item, or any exception, marks the result as "Error". A summary item wins
        /// over the exception for Operacao and Motivo. With both null, only Resultado is set, to
        /// "Success".
        /// </summary>
        public static ResultadoAgendamento Criar(ResumoAgendamento resumo, System.Exception erro)
        {
            // Only the first item is read. A non-null resumo must also have a non-null Items list,
            // or this line throws.
            var firstItem = resumo != null && resumo.Items.Count > 0 ? resumo.Items[0] : null;
            bool hasError = erro != null || firstItem != null;

            return new ResultadoAgendamento
            {
                Resultado = hasError ? "Error" : "Success",
                Operacao = firstItem?.IDOperacao ?? (erro != null ? "ExceptionOccurred" : null),
                Motivo = firstItem?.Mensagem ?? erro?.Message,
                IdAgendamento = firstItem?.IDAgendamento,
                Resumo = resumo,
                Excecao = erro?.ToString()
            };
        }
    }
}
