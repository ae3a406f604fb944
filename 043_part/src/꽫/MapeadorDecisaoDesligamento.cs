/*
 * Turns each DataRow of the load query into a DecisaoDesligamentoEsocial. Mapear reads one column
 * per field through five typed helpers that share one rule: DBNull becomes null, and any other
 * value is converted with System.Convert or rendered as trimmed text. Mapear then decides which
 * null results are kept and which get a fallback. Colunas lists upper-case names matching the 28
 * fields that Mapear fills.
 */
using System;
using System.Data;
using ConexoesDBODBC.Sybase;
using ConexoesDBODBC.Util;

namespace 꽫
{
    /// <summary>
    /// Converte as linhas da consulta de desligamentos em decisões de desligamento do eSocial.
    /// </summary>
    internal static class MapeadorDecisaoDesligamento
    {
        public const string Colunas = "GUID_EVENTO, SEQUENCIAL, CODI_EMP, I_EMPREGADOS, I_DADOS_EVENTOS, TIPO_EVENTO, MODO_ENVIO, DATA_EVENTO, ORIGEM_VALIDACAO, TENTATIVAS, EMPRESA_TIPO_INSCRICAO, EMPRESA_INSCRICAO, EMPRESA_NOME, EMPREGADO_CPF, EMPREGADO_NOME, TIPO_COLABORADOR, NUMERO_RECIBO, DATA_ADMISSAO, SALARIO_CONTRATUAL, MOTIVO_ESOCIAL_CODIGO, MOTIVO_ESOCIAL_TEXTO, DATA_DEMISSAO, TIPO_AVISO_PREVIO, DATA_PAGAMENTO, DATA_REGISTRO_RESCISAO, ESOCIAL_EMPLOYMENT_STATUS, TR_EMPLOYMENT_STATUS, TR_STATUS";

        /// <summary>
        /// Converte uma linha da consulta na decisão de desligamento correspondente.
        /// </summary>
        public static DecisaoDesligamentoEsocial Mapear(System.Data.DataRow linha)
        {
            DecisaoDesligamentoEsocial decisao = new DecisaoDesligamentoEsocial();
            decisao.SetGuidEvento(LerTexto(linha, a.gv.꽰꽗()));
            // GetValueOrDefault turns a DBNull sequence, company code or attempt count into 0
            // instead of null.
            decisao.SetSequencial(LerLongo(linha, a.gv.꾅꽫()).GetValueOrDefault());
            decisao.SetCodiEmp(LerInteiro(linha, a.gv.꽷()).GetValueOrDefault());
            decisao.SetIEmpregados(LerInteiro(linha, a.gv.꽫꾊()));
            decisao.SetIDadosEventos(LerInteiro(linha, a.gv.꾅꼻()));
            decisao.SetTipoEvento(LerTexto(linha, a.gv.꾅꼨()));
            // Only this field gets an explicit fallback: DBNull gives ModoEnvioPadrao, which is 1.
            decisao.SetModoEnvio(LerInteiro(linha, a.gv.꾅꽒()).GetValueOrDefault(DecisaoDesligamentoEsocial.ModoEnvioPadrao));
            decisao.SetDataEvento(LerData(linha, a.gv.꾅꾈()));
            decisao.SetOrigemValidacao(LerInteiro(linha, a.gv.꾅꽷()));
            decisao.SetTentativas(LerInteiro(linha, a.gv.꾅꽇()).GetValueOrDefault());
            decisao.SetEmpresaTipoInscricao(LerTexto(linha, a.gv.꾅꽋()));
            decisao.SetEmpresaInscricao(LerTexto(linha, a.gv.꾅꽰()));
            decisao.SetEmpresaNome(LerTexto(linha, a.gv.꾅꾅()));
            decisao.SetEmpregadoCpf(LerTexto(linha, a.gv.꽰꼞()));
            decisao.SetEmpregadoNome(LerTexto(linha, a.gv.꾅꼲()));
            decisao.SetTipoColaborador(LerTexto(linha, a.gv.꾅꽿()));
            decisao.SetNumeroRecibo(LerTexto(linha, a.gv.꾅꾉()));
            decisao.SetDataAdmissao(LerData(linha, a.gv.꾅꽄()));
            decisao.SetSalarioContratual(LerDecimal(linha, a.gv.꾅꼵()));
            decisao.SetMotivoEsocialCodigo(LerInteiro(linha, a.gv.꾅꾐()));
            decisao.SetMotivoEsocialTexto(LerTexto(linha, a.gv.꾅꽪()));
            decisao.SetDataDemissao(LerData(linha, a.gv.꽰꾍()));
            decisao.SetTipoAvisoPrevio(LerTexto(linha, a.gv.꽰꼳()));
            decisao.SetDataPagamento(LerData(linha, a.gv.꾅꼰()));
            decisao.SetDataRegistroRescisao(LerData(linha, a.gv.꾅꾃()));
            decisao.SetEsocialEmploymentStatus(LerTexto(linha, a.gv.꽰꼛()));
            decisao.SetTrEmploymentStatus(LerTexto(linha, a.gv.꽰꼸()));
            decisao.SetTrStatus(LerTexto(linha, a.gv.꽰꾆()));
            return decisao;
        }

        private static string LerTexto(System.Data.DataRow linha, string coluna)
        {
            // The DataRow indexer throws ArgumentException when the table has no column of that
            // name. Every column passed in must therefore exist in the result, even when its value
            // is optional.
            if (linha[coluna] == System.DBNull.Value)
            {
                return null;
            }

            // Example: "  ABC  " becomes "ABC". Non-string values are rendered with ToString under
            // the current culture before trimming.
            return linha[coluna].ToString().Trim();
        }

        private static Nullable<int> LerInteiro(System.Data.DataRow linha, string coluna)
        {
            if (linha[coluna] == System.DBNull.Value)
            {
                return null;
            }

            // Convert.ToInt32 throws OverflowException for values outside the Int32 range and
            // rounds fractional values half to even.
            return Convert.ToInt32(linha[coluna]);
        }

        private static Nullable<long> LerLongo(System.Data.DataRow linha, string coluna)
        {
            if (linha[coluna] == System.DBNull.Value)
            {
                return null;
            }

            // Same null rule as LerInteiro, but with the Int64 range.
            return Convert.ToInt64(linha[coluna]);
        }

        private static Nullable<decimal> LerDecimal(System.Data.DataRow linha, string coluna)
        {
            if (linha[coluna] == System.DBNull.Value)
            {
                return null;
            }

            return Convert.ToDecimal(linha[coluna]);
        }

        private static Nullable<DateTime> LerData(System.Data.DataRow linha, string coluna)
        {
            if (linha[coluna] == System.DBNull.Value)
            {
                return null;
            }

            // A string value is parsed with the current culture, and text that cannot be parsed
            // throws FormatException.
            return Convert.ToDateTime(linha[coluna]);
        }
    }
}
