/*
 * Groups integer and string constants into nested static classes for operation types, bank names
 * and bank codes.
 */
namespace Mensageria
{
    public class MessengerConstants
    {
        /// <summary>
        /// Constantes para os tipos de operação
        /// </summary>
        public static class TipoOperacao
        {
            /// <summary>
            /// The values 1 to 4 match the literals returned by
            /// MensageriaHelpers.ObterTipoOperacao, where 1 is also the result for empty or
            /// unrecognised codes.
            /// </summary>
            public const int Primeiro = 1;
            public const int Segundo = 2;
            public const int Terceiro = 3;
            public const int Quarto = 4;
        }

        /// <summary>
        /// Constantes com os nomes dos bancos
        /// </summary>
        public static class Bancos
        {
            /// <summary>
            /// Names are upper case with underscores, and each member here has a member of the same
            /// name in CodigosBancos that holds its code.
            /// </summary>
            public const string TrBanking = "TR_BANKING";
            public const string BancoDoBrasil = "BANCO_DO_BRASIL";
            public const string Banrisul = "BANRISUL";
            public const string Bradesco = "BRADESCO";
            public const string Caixa = "CAIXA";
            public const string Itau = "ITAU";
            public const string Nubank = "NUBANK";
            public const string Santander = "SANTANDER";
            public const string Sicoob = "SICOOB";
            public const string Sicredi = "SICREDI";
            public const string Unicred = "UNICRED";
            public const string Inter = "INTER";
            public const string C6Bank = "C6_BANK";
        }

        /// <summary>
        /// Constantes com os códigos dos bancos
        /// </summary>
        public static class CodigosBancos
        {
            /// <summary>
            /// Codes are strings so that leading zeros, as in "001", are kept, and every code here
            /// is three characters long.
            /// </summary>
            public const string TrBanking = "509";
            public const string BancoDoBrasil = "001";
            public const string Banrisul = "041";
            public const string Bradesco = "237";
            public const string Caixa = "104";
            public const string Itau = "341";
            public const string Nubank = "260";
            public const string Santander = "033";
            public const string Sicoob = "756";
            public const string Sicredi = "748";
            public const string Unicred = "136";
            public const string Inter = "077";
            public const string C6Bank = "336";
        }
    }
}
