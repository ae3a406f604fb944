namespace ApuracaoAssistida.Core.Shared
{
    /// <summary>
    /// SQL fragments that tie an assisted debit (alias D, or the alias given) to the note booked
    /// for its access key in the group: the best note is the non-cancelled output or service with
    /// that key, of the lowest company and then lowest note code. Its columns: NEMP (company), XSEQ
    /// (note code, NULL when the key is not booked) and NOME (client). The company list is an IN list
    /// of integer codes; the fragments hold no placeholder.
    /// </summary>
    internal static class EscrituracaoSql
    {
        /// <summary>LEFT JOIN of the best note as NB on D.CHAVE, with a trailing space.</summary>
        public static string JoinMelhorNota(string listaCodigosGrupo, System.DateTime dataApuracao)
        {
            return "LEFT JOIN " + MelhorNota(listaCodigosGrupo) + " NB ON NB.CHAVE = D.CHAVE AND NB.ORDEM = 1 ";
        }

        /// <summary>The document number, digits 26 to 34 (nNF) of the access key.</summary>
        public static string ExpressaoDocumento(string alias)
        {
            return "CAST(SUBSTRING(" + alias + ".CHAVE, 26, 9) AS DECIMAL(9))";
        }

        public static string ExpressaoEmpresa(string alias, string listaCodigosGrupo)
        {
            return "COALESCE(" + ColunaMelhorNota(alias, listaCodigosGrupo, "NEMP") + ", " + alias + ".CODI_EMP)";
        }

        public static string ExpressaoCliente(string alias, string listaCodigosGrupo)
        {
            return "COALESCE(" + ColunaMelhorNota(alias, listaCodigosGrupo, "NOME") + ", '')";
        }

        /// <summary>'S' when the key is booked in the group, else 'N'.</summary>
        public static string ExpressaoEscriturado(string alias, string listaCodigosGrupo)
        {
            return "CASE WHEN " + ColunaMelhorNota(alias, listaCodigosGrupo, "XSEQ") + " IS NULL THEN 'N' ELSE 'S' END";
        }

        private static string ColunaMelhorNota(string alias, string listaCodigosGrupo, string coluna)
        {
            return "(SELECT NB." + coluna + " FROM " + MelhorNota(listaCodigosGrupo) + " NB WHERE NB.CHAVE = " + alias + ".CHAVE AND NB.ORDEM = 1)";
        }

        private static string MelhorNota(string listaCodigosGrupo)
        {
            return "(SELECT N.CHAVE, N.NEMP, N.XSEQ, CL.NOME_CLI AS NOME, "
                + "ROW_NUMBER() OVER (PARTITION BY N.CHAVE ORDER BY N.NEMP, N.XSEQ) AS ORDEM "
                + "FROM (SELECT S.CHAVE_NFE_SAI AS CHAVE, S.CODI_EMP AS NEMP, S.CODI_SAI AS XSEQ, S.CODI_CLI AS CCLI FROM BETHADBA.EFSAIDAS S "
                + "WHERE S.CODI_EMP IN " + listaCodigosGrupo + " AND S.CANCELADA_SAI = 'N' "
                + "UNION ALL SELECT V.CHAVE_ELETRONICA, V.CODI_EMP, V.CODI_SER, V.CODI_CLI FROM BETHADBA.EFSERVICOS V "
                + "WHERE V.CODI_EMP IN " + listaCodigosGrupo + " AND V.CANCELADA_SER = 'N') N "
                + "LEFT JOIN BETHADBA.EFCLIENTES CL ON CL.CODI_EMP = N.NEMP AND CL.CODI_CLI = N.CCLI)";
        }
    }

    /// <summary>
    /// The taxable-event date of a passenger ticket (alias given): the boarding date when the
    /// company's parameters in force on the issue date say 'M', otherwise the issue date.
    /// </summary>
    internal static class BilheteFatoGerador
    {
        public static string ExpressaoDataFato(string alias)
        {
            return "CASE WHEN (SELECT PV.FATO_GERADOR_OPERACOES_BILHETE_PASSAGEM_ELETRONICO FROM BETHADBA.EFPARAMETRO_VIGENCIA PV "
                + "WHERE PV.CODI_EMP = " + alias + ".CODI_EMP "
                + "AND PV.VIGENCIA_PAR = DSDBA.D_BUSCA_VIGENCIA_PARAMETRO(" + alias + ".CODI_EMP, " + alias + ".DATA_EMISSAO)) = 'M' "
                + "THEN COALESCE(" + alias + ".DATA_EMBARQUE, " + alias + ".DATA_EMISSAO) ELSE " + alias + ".DATA_EMISSAO END";
        }
    }
}
