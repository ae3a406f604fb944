using ConexoesDBODBC.Sybase;
using ConexoesDBODBC.Util;
using Recursos;
using System;
using System.Collections.Generic;
using System.Data;

namespace Mensageria
{
    /// <summary>
    /// Classifies flow codes from INVOICE_CAT_OPN_FLOW and issues processing sequence numbers.
    /// </summary>
    public class MensageriaHelpers
    {       

        /// <summary>
        /// TipoNenhum, TipoProcessamento and TipoOutros are not read by any method in this class.
        /// </summary>
        public const int TipoNenhum = 0;
        public const int TipoProcessamento = 1;
        public const int TipoOutros = 99;

        

        // Set estático para evitar alocação repetida em cada chamada
        private static readonly HashSet<string> TiposProcessamento = new HashSet<string>(StringComparer.OrdinalIgnoreCase)
        {
            Textos.CodigoProcessamento1(),
            Textos.CodigoProcessamento2(),
            Textos.CodigoProcessamento3(),
            Textos.CodigoProcessamento4(),
            Textos.CodigoProcessamento5()
        };

        /// <summary>
        /// Identifica se o tipo passado é de processamento.
        /// </summary>
        /// <param name="sInvoiceCatOpnFlowCode">
        /// Tipos de processamento da tabela INVOICE_CAT_OPN_FLOW
        /// </param>
        /// <returns>
        /// Se identificado retorna TRUE, caso contrário retorna FALSE
        /// </returns>
        public static bool EhProcessamento(string sInvoiceCatOpnFlowCode)
        {
            // Null or empty codes return false, because HashSet.Contains would throw on a null
            // key.
            if (string.IsNullOrEmpty(sInvoiceCatOpnFlowCode))
                return false;

            // The comparison ignores case, so "abc" and "ABC" give the same answer.
            return TiposProcessamento.Contains(sInvoiceCatOpnFlowCode);
        }

        /// <summary>
        /// Identifica o tipo de operação do processamento
        /// </summary>
        /// <param name="sInvoiceCatOpnFlowCode">
        /// Tipos de processamento da tabela INVOICE_CAT_OPN_FLOW
        /// </param>
        /// <returns>
        /// Retorna o tipo de operação
        /// </returns>
        public int ObterTipoOperacao(string sInvoiceCatOpnFlowCode)
        {
            // Null or empty codes and unknown codes fall back to type 1, so this method never
            // signals an unrecognised code.
            if (string.IsNullOrEmpty(sInvoiceCatOpnFlowCode))
                return 1;

            // ToUpper uses the current culture; the codes from Textos are compared with ordinal
            // equality after this step.
            string sCodigoOperacao = sInvoiceCatOpnFlowCode.ToUpper();

            if (sCodigoOperacao == Textos.CodigoOperacaoTipo1())
                return 1;

            if (sCodigoOperacao == Textos.CodigoOperacaoTipo2())
                return 2;

            if (sCodigoOperacao == Textos.CodigoOperacaoTipo3())
                return 3;

            if (sCodigoOperacao == Textos.CodigoOperacaoTipo4())
                return 4;

            return 1;
        }

        /// <summary>
        /// Obtém o próximo sequencial para a tabela de processamento.
        /// </summary>
        /// <param name="idProcessamento">Id do Processamento</param>
        /// <param name="multi">Conexão</param>
        /// <returns>
        /// Retorna o próximo seqencial baseado no último sequencial encontrado na tabela de processamento.
        /// </returns>
        public long ObterProximoSequencial(long idProcessamento, MultiConexaoSybase multi)
        {
            // When the query returns no rows the result stays 0, not 1, so callers receive 0 for a
            // process with no sequence yet.
            long iSequencial = 0;
            ODBCManager cmdSelectProc = new ODBCManager()
            {
                CommandModel = Textos.SqlUltimoSequencial(),
                TableName = Textos.TabelaSequencialProcessamento()
            };
            cmdSelectProc.AddArgumentsValue(Textos.ParametroIdProcessamento(), idProcessamento);
            using (DataTable dtSeq = multi.GetDataTable(cmdSelectProc, false))
            {
                if (dtSeq.Rows.Count > 0)
                {
                    // int.Parse limits the last sequence to the int range even though the result
                    // is a long, and a null column becomes an empty string and throws.
                    iSequencial = int.Parse(dtSeq.Rows[0][Textos.CampoUltimoSequencial()].ToString());
                    iSequencial++;
                }
            }
            return iSequencial;
        }
    }
}
