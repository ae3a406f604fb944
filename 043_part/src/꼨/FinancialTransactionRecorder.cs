using System;
using System.Collections.Generic;
using ConexoesDBODBC.Sybase;
using Newtonsoft.Json.Linq;

namespace 꼨
{
    /// <summary>
    /// Receives the bank transaction notifications that FinancialTransactionService is given: the
    /// content (one FinancialTransaction or a list of them) is stored as it came, and the date of
    /// the latest transaction in it becomes the service's last event date (read back by FinancialTransactionLastDateRepository).
    /// Written from its caller.
    /// </summary>
    public class FinancialTransactionRecorder
    {
        private const string Descricao = "a data da última transação financeira recebida";

        public void 꽀(string conteudo, MultiConexaoSybase conexao)
        {
            JToken json = JToken.Parse(conteudo);
            IEnumerable<JToken> itens = json is JArray lista ? (IEnumerable<JToken>)lista : new[] { json };
            DateTime? ultima = null;
            foreach (JToken item in itens)
            {
                // The member FinancialTransaction.TransactionDate is read from (its JsonProperty);
                // the model itself is not built, its field defaults read the hidden table.
                JToken data = item.Type == JTokenType.Object ? item["transaction_date"] : null;
                if (data != null && data.Type != JTokenType.Null)
                {
                    DateTime valor = data.ToObject<DateTime>();
                    if (valor != DateTime.MinValue && (!ultima.HasValue || valor > ultima.Value))
                    {
                        ultima = valor;
                    }
                }
            }

            RegistroMensagensRecebidas.Gravar(Descricao, conteudo, conexao);
            if (ultima.HasValue)
            {
                RegistroMensagensRecebidas.AvancarData(Descricao, ultima.Value, conexao);
            }
        }
    }
}
