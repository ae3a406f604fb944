/*
 * Builds the SQL text for the agent's status, error and history queries against its database
 * tables. No method here opens a connection or runs anything; each one only returns a string for
 * the caller to execute. Codes are spliced in as numbers through (int) casts or default long
 * formatting. The one free-text input, the group name, has its single quotes doubled. Action and
 * error table names come from Selects by destination type, so one query shape serves every
 * destination.
 */
using System;

namespace atendimento
{
    class ControlSQL
    {
        #region Methods
        /// <summary>
        /// Selects the description, code and destination type of the active group whose description
        /// equals asGroupName. A null name is treated as "", and each ' becomes '', so D'Agua ends
        /// up as 'D''Agua' inside the literal.
        /// </summary>
        public string of_get_GroupStatusList(string asGroupName = "")
        {
            string retorno = "";

            retorno = @"SELECT GEATENDIMENTOGRUPOEXECUCAO.DESCRICAO_GRUPO, GEATENDIMENTOGRUPOEXECUCAO.CODIGO, GEATENDIMENTOGRUPOEXECUCAO.TIPO_DESTINO FROM BETHADBA.GEATENDIMENTOGRUPOEXECUCAO AS GEATENDIMENTOGRUPOEXECUCAO WHERE GEATENDIMENTOGRUPOEXECUCAO.DESCRICAO_GRUPO = '" + (asGroupName ?? "").Replace("'", "''") + @"'   AND GEATENDIMENTOGRUPOEXECUCAO.ATIVO = 1";

            return retorno;
        }

        /// <summary>
        /// Lists the descriptions of active groups whose STATUS equals the numeric value of
        /// aiGroupStatus, which defaults to WithError.
        /// </summary>
        public string of_get_HaveErrorOnGroup(Enums.ExecutionGroupStatus aiGroupStatus = Enums.ExecutionGroupStatus.WithError)
        {
            string retorno = "";

            retorno = "SELECT GEATENDIMENTOGRUPOEXECUCAO.DESCRICAO_GRUPO " +
                    "FROM BETHADBA.GEATENDIMENTOGRUPOEXECUCAO AS GEATENDIMENTOGRUPOEXECUCAO " +
                    "WHERE GEATENDIMENTOGRUPOEXECUCAO.STATUS = " + (int)aiGroupStatus +
                    "   AND ATIVO = 1";

            return retorno;
        }

        /// <summary>
        /// Returns at most one error row for the group: because of ORDER BY with FIRST, it is the
        /// row with the lowest ERRO.CODIGO, joined to its transfer table description. The error
        /// table name is spliced in unquoted, so it must be a plain identifier.
        /// </summary>
        public string of_get_ComunicationError(Enums.ExecutionGroup aiGroupCode,
                                                Enums.DestinationType aiTipoDestino)
        {
            string retorno;
            string stabelaErro = Selects.getNomeTabelaErros(aiTipoDestino);

            retorno = "SELECT FIRST ERRO.CODI_EMP "
                    + ",ERRO.MENSAGEM "
                    + ",GEATENDIMENTOTABELASTRANSFERIR.DESCRICAO_TABELA " +
            "FROM BETHADBA." + stabelaErro + " AS ERRO " +
            "INNER JOIN BETHADBA.GEATENDIMENTOTABELASTRANSFERIR AS GEATENDIMENTOTABELASTRANSFERIR ON " +
            "(ERRO.CODIGO_TABELA = GEATENDIMENTOTABELASTRANSFERIR.CODIGO) " +
            "WHERE ERRO.CODIGO_GRUPO = '" + (int)aiGroupCode + "' " +
            "ORDER BY ERRO.CODIGO";

            return retorno;
        }

        /// <summary>
        /// Counts the actions still in NaoExecutado status for each transfer table of the group.
        /// Both joins are inner, so tables with no such actions produce no row at all.
        /// </summary>
        public string of_get_ComunicationItemsErrors(Enums.ExecutionGroup aiGroupCode,
                                                    Enums.DestinationType aiTipoDestino)
        {
            string retorno;
            string statabela = Selects.getNomeTabelaAcoes(aiTipoDestino);
            Enums.Departamento statusdepart = Enums.Departamento.NaoExecutado; //0

            retorno = @"SELECT GEATENDIMENTOTABELASTRANSFERIR.DESCRICAO_TABELA " +
            ",COUNT(*) AS QUANTIDADE " +
            ",GEATENDIMENTOTABELASTRANSFERIR.TABELA " +
            "FROM BETHADBA." + statabela + " AS ACOES " +
            "INNER JOIN BETHADBA.GEATENDIMENTOTABELASTRANSFERIR AS GEATENDIMENTOTABELASTRANSFERIR ON " +
            "(ACOES.CODIGO_TABELA = GEATENDIMENTOTABELASTRANSFERIR.CODIGO AND ACOES.STATUS=" + (int)statusdepart + ") " +
            "INNER JOIN BETHADBA.GEATENDIMENTOGRUPOEXECUCAO AS GEATENDIMENTOGRUPOEXECUCAO ON " +
            "(GEATENDIMENTOTABELASTRANSFERIR.GRUPO = GEATENDIMENTOGRUPOEXECUCAO.CODIGO) " +
            "WHERE GEATENDIMENTOGRUPOEXECUCAO.CODIGO = '" + (int)aiGroupCode + "' " +
            "GROUP BY GEATENDIMENTOTABELASTRANSFERIR.TABELA, GEATENDIMENTOTABELASTRANSFERIR.DESCRICAO_TABELA " +
            "ORDER BY GEATENDIMENTOTABELASTRANSFERIR.DESCRICAO_TABELA";

            return retorno;
        }

        /// <summary>
        /// Counts completed actions per transfer table of the group. Because the status test sits
        /// inside the LEFT JOIN's ON clause, every table of the group is kept. A table with no
        /// completed actions shows QUANTIDADE_REGISTROS 0, since COUNT of ACOES.CODIGO_TABELA skips
        /// the nulls of unmatched rows.
        /// </summary>
        public string of_get_GroupData(Enums.ExecutionGroup aiGroupCode,
                                        Enums.DestinationType aiTipoDestino)
        {
            string retorno;
            string stabela = Selects.getNomeTabelaAcoes(aiTipoDestino);
            Enums.Departamento statusdepart = Enums.Departamento.ComuncicacaoConcluida;
            // Checkpoint also pulls in CheckpointProcessamento, giving GRUPO IN (a,b); any other
            // group gives GRUPO = n, with n its numeric code.
            string userQuery = aiGroupCode == Enums.ExecutionGroup.Checkpoint ?
                                                " IN (" + (int)Enums.ExecutionGroup.Checkpoint
                                                + "," + (int)Enums.ExecutionGroup.CheckpointProcessamento + ") " :
                                                " = " + (int)aiGroupCode;

            retorno = @"SELECT (GEATENDIMENTOTABELASTRANSFERIR.DESCRICAO_TABELA) AS TIPO " +
                    ",(COUNT(ACOES .CODIGO_TABELA)) AS QUANTIDADE_REGISTROS " +
                    ",(GEATENDIMENTOTABELASTRANSFERIR.TABELA) AS DETALHE " +
                    ",GEATENDIMENTOTABELASTRANSFERIR.CODIGO AS CODIGO " +
            "FROM BETHADBA.GEATENDIMENTOTABELASTRANSFERIR AS GEATENDIMENTOTABELASTRANSFERIR " +
            "LEFT JOIN BETHADBA." + stabela + " AS ACOES ON (GEATENDIMENTOTABELASTRANSFERIR.CODIGO = ACOES.CODIGO_TABELA " +
                                                "AND ACOES.STATUS=" + (int)statusdepart + ") " +
            " WHERE GEATENDIMENTOTABELASTRANSFERIR.GRUPO " + userQuery +
            " GROUP BY GEATENDIMENTOTABELASTRANSFERIR.CODIGO " +
            ",GEATENDIMENTOTABELASTRANSFERIR.DESCRICAO_TABELA " +
            ",GEATENDIMENTOTABELASTRANSFERIR.TABELA " +
            "ORDER BY TIPO";

            return retorno;
        }

        /// <summary>
        /// Reads the STATUS of a single group by its code, returned under the alias SITUACAO.
        /// </summary>
        public string of_get_GroupStatus(Enums.ExecutionGroup aiGroupCode)
        {
            string retorno = "";

            retorno = "SELECT STATUS AS SITUACAO " +
                        " FROM BETHADBA.GEATENDIMENTOGRUPOEXECUCAO AS GROUPSTATUS " +
                        " WHERE GROUPSTATUS.CODIGO=" + (int)aiGroupCode;

            return retorno;
        }

        /// <summary>
        /// alTableName is matched against the transfer table's CODIGO, not a table name. The query
        /// returns up to 1000 log messages, newest first by log code. The join on both group and
        /// table code keeps only log rows whose group matches that table's group.
        /// </summary>
        public string of_get_History(long alTableName)
        {
            string retorno = "";

            retorno = "SELECT TOP(1000) DATA_LOG AS DATAHISTORICO, MENSAGEM_LOG AS HISTORICO " +
                        "FROM BETHADBA.GEATENDIMENTOLOG TLOG " +
                        " JOIN BETHADBA.GEATENDIMENTOTABELASTRANSFERIR " +
                        "   TTRANSF ON (TTRANSF.GRUPO = TLOG.CODIGO_GRUPO " +
                        "               AND TTRANSF.CODIGO = TLOG.CODIGO_TABELA) " +
                        "WHERE TTRANSF.CODIGO = '" + alTableName + "' " +
                        "ORDER BY TLOG.CODIGO DESC";

            return retorno;
        }

        /// <summary>
        /// Reports per machine whether the service is alive. SERVICO is 0 when the STATUS_SERVICO
        /// timestamp is five or more minutes old, or when neither internet status equals 1;
        /// otherwise it is 1. For example, a timestamp 3 minutes old with STATUS_INTERNET_INTEGRA =
        /// 1 yields 1, while at 5 minutes the result is 0 whatever the statuses are.
        /// </summary>
        public string of_get_ServiceIsActive()
        {
            string retorno = "";

            retorno = @"SELECT NOME_MAQUINA, STATUS_INTERNET_ATENDIMENTO, STATUS_INTERNET_INTEGRA
								, CONVERT(INTEGER, IF(Datediff(minute, STATUS_SERVICO, CURRENT TIMESTAMP) >= 5) THEN
										 '0'
										ELSE
											IF ( (STATUS_INTERNET_ATENDIMENTO <> 1 ) and (STATUS_INTERNET_INTEGRA <> 1)) THEN
									   		 '0'
										ELSE
									    	 '1'
										ENDIF
									   ENDIF )  AS SERVICO 
						FROM BETHADBA.GEATENDIMENTO_STATUS_SERVICO 
						";

            return retorno;
        }

        /// <summary>
        /// Lists the active groups flagged with MOSTRA_TABPAGE = 1, with their status and
        /// destination type, in ORDEM_GUIA_AGENTE order.
        /// </summary>
        public string of_get_Groups()
        {
            string retorno = "";

            retorno = @"  SELECT CODIGO, DESCRICAO_GRUPO, CODIGO, STATUS, TIPO_DESTINO
    FROM BETHADBA.GEATENDIMENTOGRUPOEXECUCAO
    WHERE MOSTRA_TABPAGE = 1
      AND ATIVO = 1 ORDER BY ORDEM_GUIA_AGENTE";

            return retorno;
        }

        /// <summary>
        /// Reads the two system version columns from GEPROP, returned as VERSAO1 and VERSAO2.
        /// </summary>
        public string of_get_SystemVersion()
        {
            string retorno = "";

            retorno = "SELECT " +
                        "VSIS_CONTABIL AS VERSAO1, " +
                        "VSIS_FOLHA AS VERSAO2 FROM BETHADBA.GEPROP";

            return retorno;
        }
        #endregion
    }
}
