/*
 * Holds compile-time constants for bank transaction handling: numeric codes, single-letter flags,
 * English and Portuguese labels for transaction kinds and fees, and two fourteen-digit strings. It
 * also holds an enum of transaction codes and an enum of entry origins. Every field is const, so
 * its value is copied into calling code at compile time. Callers in other assemblies keep the old
 * value until they are recompiled.
 */
namespace 꼨 {
    public class ConstantesTransacaoBancaria {
        /// <summary>
        /// Values repeat across constants. The value 1 is held by 꼠꽞, 꼠꽝, 꼠꽠, 꼠꽔, 꼠꽂 and 꽍꽸, so a
        /// comparison against any of them matches the same number.
        /// </summary>
        public const int 꼠꽞 = 1;
        public const int 꼠꼧 = 4;
        public const long 꼠꽝 = 1;
        public const long 꼠꼜 = 2;
        public const long 꼠꽠 = 1L;
        public const long 꼠꼽 = 2L;
        public const long 꼠꼡 = 3L;
        public const long 꼠꼯 = 4L;
        public const long 꼠꼿 = 5L;
        public const int 꼠꽔 = 1;
        public const int 꼠꽉 = 2;
        public const int 꼠꼷 = 3;
        /// <summary>
        /// 꼠꽓 to 꼠꼭 form two series that step by ten: 107, 117, 127 and 106, 116, 126.
        /// </summary>
        public const long 꼠꼼 = 0L;
        public const long 꼠꽚 = 4L;
        public const long 꼠꼪 = 5L;
        public const long 꼠꽓 = 107L;
        public const long 꼠꽨 = 117L;
        public const long 꼠꽅 = 127L;
        public const long 꼠꽧 = 106L;
        public const long 꼠꾁 = 116L;
        public const long 꼠꼭 = 126L;
        /// <summary>
        /// These three labels use the same words as the multa, juros and desconto field groups kept
        /// by 꼨꽉.
        /// </summary>
        public const string 꼠꼛 = "Multa";
        public const string 꼠꼸 = "Juros";
        public const string 꼠꾆 = "Desconto";
        /// <summary>
        /// Single-letter codes appear here and again from 꼠꼬 onward. 꼠꽱 and 꼠꾌 both hold "S", and
        /// 꼠꽳 and 꼠꼤 both hold "C", so a value read back cannot show which constant produced it.
        /// </summary>
        public const string 꼠꽁 = "D";
        public const string 꼠꽳 = "C";
        public const string 꼠꽛 = "CREDIT";
        public const string 꼠꽑 = "DEBIT";
        public const long 꼠꽂 = 1L;
        public const long 꼠꾄 = 2L;
        public const string 꼠꼬 = "X";
        public const string 꼠꽭 = "V";
        public const string 꼠꽱 = "S";
        public const string 꼠꾖 = "N";
        public const string 꼠꾎 = "A";
        public const string 꼠꾌 = "S";
        public const string 꼠꼤 = "C";
        public const string 꼠꽙 = "L";
        public const string 꼠꾀 = "contracted";
        public const string 꼠꽺 = "Devolvida";
        public const string 꼠꼞 = "PENDING";
        /// <summary>
        /// Upper-case kind identifiers. P2P is a prefix of P2P_IN and P2P_OUT, so an equality test
        /// tells the three apart, but a Contains or prefix test on P2P also matches the other two.
        /// </summary>
        public const string 꼠꼢 = "OPEN_FINANCE";
        public const string 꼠꾏 = "PURCHASE_CARD";
        public const string 꼠꽈 = "WITHDRAW_CARD";
        public const string 꼠꾓 = "TED_CASHIN";
        public const string 꽍꽀 = "TED_CASHOUT";
        public const string 꽍꽫 = "PIX_DEBIT";
        public const string 꽍꼻 = "PIX_CREDIT";
        public const string 꽍꼨 = "PIX_REVERSAL_DEBIT";
        public const string 꽍꽒 = "PIX_REVERSAL_CREDIT";
        public const string 꽍꾈 = "PAYMENT";
        public const string 꽍꽷 = "PAYMENT_SLIP";
        public const string 꽍꽇 = "P2P";
        public const string 꽍꽋 = "P2P_IN";
        public const string 꽍꽰 = "P2P_OUT";
        public const string 꽍꾅 = "TRANSACTION_FEE";
        public const string 꽍꼲 = "SERVICE_PLAN";
        public const string 꽍꽿 = "RENDIMENTO_APLIC_FINANCEIRA";
        public const string 꽍꾉 = "RESGATE_APLIC_FINANCEIRA";
        public const string 꽍꽄 = "ENCARGOS_JUROS_CHEQUE_ESPECIAL";
        public const string 꽍꼵 = "OUTROS";
        public const string 꽍꾐 = "CONVENIO_ARRECADACAO";
        /// <summary>
        /// Portuguese descriptions that pair with the kind identifiers above. These are display
        /// text, and comparing against them depends on exact accents and spelling.
        /// </summary>
        public const string 꽍꽪 = "Compra realizada com cartão";
        public const string 꽍꼰 = "Transferência bancária recebida";
        public const string 꽍꾃 = "Transferência bancária realizada";
        public const string 꽍꽩 = "Pix enviado";
        public const string 꽍꼠 = "Pix recebido";
        public const string 꽍꽍 = "Reversão de Pix enviado";
        public const string 꽍꼴 = "Reversão de Pix recebido";
        public const string 꽍꽗 = "Pagamento de contas";
        public const string 꽍꽮 = "Recebimento de boleto";
        public const string 꽍꽣 = "Transferência entre contas realizada";
        public const string 꽍꽃 = "Transferência entre contas recebida";
        public const string 꽍꽦 = "Tarifa";
        public const string 꽍꽎 = "Pagamento convênio arrecadação";
        /// <summary>
        /// Lower-case codes, a separate set from the upper-case identifiers. For example, p2p and
        /// P2P differ in case, so an ordinal comparison treats them as different.
        /// </summary>
        public const string 꽍꽼 = "pix_sent";
        public const string 꽍꽵 = "pix_received";
        public const string 꽍꼹 = "p2p";
        public const string 꽍꼺 = "p2p_in";
        public const string 꽍꼥 = "p2p_out";
        public const string 꽍꼦 = "ted";
        public const string 꽍꽆 = "billet";
        public const string 꽍꽏 = "deposit";
        public const string 꽍꾑 = "invoice_compensated";
        public const string 꽍꼱 = "invoice";
        public const string 꽍꾊 = "physical_card_issuance";
        public const string 꽍꽟 = "physical_card_reissuance";
        public const string 꽍꽌 = "withdraw_national";
        public const string 꽍꼫 = "withdraw_international";
        /// <summary>
        /// 꽍꽤 holds the same text, Tarifa, as 꽍꽦.
        /// </summary>
        public const string 꽍꽤 = "Tarifa";
        public const string 꽍꾂 = "Tarifa pix enviado";
        public const string 꽍꽖 = "Tarifa pix recebido";
        public const string 꽍꾔 = "Tarifa transferência entre contas";
        public const string 꽍꽢 = "Tarifa transferência bancária";
        public const string 꽍꾋 = "Tarifa emissão boleto de depósito";
        public const string 꽍꽐 = "Tarifa compensação de boleto";
        public const string 꽍꼾 = "Tarifa compensação boleto de cobrança";
        public const string 꽍꼩 = "Tarifa emissão boleto de cobrança";
        public const string 꽍꼘 = "Tarifa emissão de cartão";
        public const string 꽍꼣 = "Tarifa reemissão de cartão";
        public const string 꽍꼮 = "Tarifa saque";
        public const string 꽍꾗 = "Tarifa saque internacional";
        public const string 꽍꽯 = "Cobrança de tarifa";
        public const string 꽍꽻 = "Assinatura pacote de serviço";
        public const string 꽍꽥 = "Renovação pacote de serviço";
        /// <summary>
        /// 꽍꽡 repeats the value 3 of 꽍꽹, and 꽍꽘 is 0. The series 1, 2, 3, 4, 5, 8, 9, 10, 12 skips
        /// 6, 7 and 11.
        /// </summary>
        public const long 꽍꽸 = 1L;
        public const long 꽍꼚 = 2L;
        public const long 꽍꽹 = 3L;
        public const long 꽍꽜 = 4L;
        public const long 꽍꽾 = 5L;
        public const long 꽍꾍 = 8L;
        public const long 꽍꼳 = 9L;
        public const long 꽍꼙 = 10L;
        public const long 꽍꽡 = 3L;
        public const long 꽍꽽 = 12L;
        public const long 꽍꽘 = 0L;
        /// <summary>
        /// These values are kept as strings so that their leading zeros survive. Stored as a
        /// number, "00360305000104" would lose its first two digits.
        /// </summary>
        public const string 꽍꼝 = "00360305000104";
        public const string 꽍꽶 = "00394460005887";
        public const string 꽍꽊 = "Transação entre contas da própria empresa.";

        /// <summary>
        /// Every member is const or a nested enum, so an instance gives access to nothing beyond
        /// what the type name already reaches.
        /// </summary>
        public ConstantesTransacaoBancaria() {
        }

        /// <summary>
        /// Codes run from 1 to 23 without gaps. 꼨꽉 compares its long transaction code against
        /// ParteDoHistorico (22), Outros (20), CobrancaTarifa (13) and PagamentoContas (6).
        /// </summary>
        public enum CodigoTransacao {
            CompraRealizadaCartao = 1,
            TransferenciaBancariaRecebida = 2,
            TransferenciaBancariaRealizada = 3,
            TransferenciaEntreContasRecebida = 4,
            TransferenciaEntreContasRealizada = 5,
            PagamentoContas = 6,
            DepositoBoleto = 7,
            PixEnviado = 8,
            PixRecebido = 9,
            ReversaoPixEnviado = 10,
            ReversaoPixRecebido = 11,
            Saque = 12,
            CobrancaTarifa = 13,
            AssinaturaPacoteServico = 14,
            RenovacaoPacoteServico = 15,
            RendimentoAplicacaoFinanceiraRecebida = 16,
            RendimentoAplicacaoFinanceiraEnviada = 17,
            ResgateAplicacaoFinanceira = 18,
            JurosChequeEspecial = 19,
            Outros = 20,
            PagamentosAgrupados = 21,
            ParteDoHistorico = 22,
            AplicacaoFinanceira = 23
        }

        /// <summary>
        /// The members are 68 and 72, so default(origemLancamento), which is 0, matches neither
        /// member.
        /// </summary>
        public enum origemLancamento {
            Iceberg = 68, //D
            OpenFinance = 72 //H
        }
    }
}
