using atendimento.Comum;
using atendimento.Enums;

namespace atendimento {
    /// <summary>
    /// Every method returns SQL text only and runs nothing. Numeric values are spliced in as
    /// integers from enum casts or int parameters, so changing an enum's numeric value changes
    /// which rows these queries match.
    /// </summary>
    public static class Selects {
        /// <summary>
        /// Método contendo o SELECT responsável por contar os erros registrados para a aba (grupo de tabelas).
        /// </summary>
        /// <param name="alCodigoGrupo">Código do grupo de tabelas/abas do atendimento.</param>
        /// <param name="aiTipoDestino">Tipo do destino da integração.</param>
        /// <returns>Retorna o SELECT em formato de string.</returns>
        public static string getSelectRegistroErro(ExecutionGroup alCodigoGrupo, DestinationType aiTipoDestino) {
            System.Text.StringBuilder lsb = new System.Text.StringBuilder();
            // Onvio destinations log errors in a separate table, so the same group code is counted
            // in a different table depending on the destination.
            string lsNomeTabelaErros = getNomeTabelaErros(aiTipoDestino);

            lsb.Append(" SELECT COUNT(1) AS TOTAL_ERROS ");
            lsb.Append("  FROM BETHADBA." + lsNomeTabelaErros + " AS ERROS ");
            // The group is written as its enum's integer value; a group with no logged errors
            // gives TOTAL_ERROS = 0 rather than no row.
            lsb.Append("  WHERE ERROS.CODIGO_GRUPO = " + (int)alCodigoGrupo);

            return lsb.ToString();
        }

        /// <summary>
        /// Método contendo o SELECT que carrega as tabelas a transferir
        /// do grupo de tabelas informado, na ordem de execução
        /// </summary>
        /// <param name="alCodigoGrupo">Grupo de tabelas a ser pesquisado</param>
        /// <returns>Retorna o SELECT em formato de string</returns>
        public static string getSelectCarregarTabelas(ExecutionGroup alCodigoGrupo) {
            System.Text.StringBuilder lsb = new System.Text.StringBuilder();

            lsb.Append(" SELECT GEATENDIMENTOTABELASTRANSFERIR.CODIGO,");
            lsb.Append("       GEATENDIMENTOTABELASTRANSFERIR.GRUPO,");
            lsb.Append("       GEATENDIMENTOTABELASTRANSFERIR.TABELA,");
            lsb.Append("       GEATENDIMENTOTABELASTRANSFERIR.CRIADOR,");
            lsb.Append("       GEATENDIMENTOTABELASTRANSFERIR.NOME_XML,");
            lsb.Append("       GEATENDIMENTOTABELASTRANSFERIR.TAG_PAI_XML_RECEBIMENTO,");
            lsb.Append("       GEATENDIMENTOTABELASTRANSFERIR.POSSUI_TABELA_AUXILIAR,");
            lsb.Append("       GEATENDIMENTOTABELASTRANSFERIR.CODIGO_TABELA_BAIXAR,");
            lsb.Append("       GEATENDIMENTOTABELASTRANSFERIR.COMANDO_CARGA_INICIAL,");
            lsb.Append("       GEATENDIMENTOTABELASTRANSFERIR.ORDEM,");
            lsb.Append("       GEATENDIMENTOTABELASTRANSFERIR.TAG_ID_XML,");
            lsb.Append("       GEATENDIMENTOTABELASTRANSFERIR.VERSAO_XML,");
            lsb.Append("       GEATENDIMENTOTABELASTRANSFERIR.ENDPOINT,");
            lsb.Append("       GEATENDIMENTOTABELASTRANSFERIR.LOGIN_POR_USUARIO,");
            lsb.Append("       GEATENDIMENTOTABELASTRANSFERIR.BUSCA_REGISTRO_POR_GUID,");
            lsb.Append("       GEATENDIMENTOTABELASTRANSFERIR.USA_METODO_POST,");
            lsb.Append("       GEATENDIMENTOTABELASTRANSFERIR.EXCLUIR_REGISTROS_NAO_RECEBIDOS,");
            lsb.Append("       GEATENDIMENTOTABELASTRANSFERIR.TIPO_RETORNO,");
            lsb.Append("       GEATENDIMENTOTABELASTRANSFERIR.TABELA_BLOCO_INFORMACOES,");
            lsb.Append("       GEATENDIMENTOTABELASTRANSFERIR.SINCRONIA_ONVIO_CONCLUIDA,");
            lsb.Append("       GEATENDIMENTOTABELASTRANSFERIR.FILTRO_CONSULTA,");
            lsb.Append("       GEATENDIMENTOTABELASTRANSFERIR.FILTRO_CONSULTA_POS_WHERE,");
            lsb.Append("       GEATENDIMENTOTABELASTRANSFERIR.ENVIO_ASSINCRONO,");
            lsb.Append("       GEATENDIMENTOTABELASTRANSFERIR.NOME_TABELA_BLOCO_INFORMACOES,");
            lsb.Append("       GEATENDIMENTOTABELASTRANSFERIR.UPLOAD_STATIC_FILES");
            lsb.Append(" FROM BETHADBA.GEATENDIMENTOTABELASTRANSFERIR AS GEATENDIMENTOTABELASTRANSFERIR");
            // Only tables of the given group are returned, in ascending ORDEM, and callers that
            // process them in row order depend on this sort.
            lsb.Append(" WHERE GEATENDIMENTOTABELASTRANSFERIR.GRUPO = " + (int)alCodigoGrupo);
            // Removing or changing this ORDER BY changes the sequence in which the tables are
            // transferred.
            lsb.Append(" ORDER BY GEATENDIMENTOTABELASTRANSFERIR.ORDEM");

            return lsb.ToString();
        }

        /// <summary>
        /// Método contendo o SELECT que carrega a tabela a transferir
        /// informada
        /// </summary>
        /// <param name="aTransferTables">Tabela a ser pesquisada</param>
        /// <returns>Retorna o SELECT em formato de string</returns>
        public static string getSelectCarregarTabela(TransferTables aTransferTables)
        {
            System.Text.StringBuilder lsb = new System.Text.StringBuilder();
            // This column list matches getSelectCarregarTabelas, so a column added to one query
            // must also be added to the other to keep the readers of both in step.
            lsb.Append(" SELECT GEATENDIMENTOTABELASTRANSFERIR.CODIGO,");
            lsb.Append("       GEATENDIMENTOTABELASTRANSFERIR.GRUPO,");
            lsb.Append("       GEATENDIMENTOTABELASTRANSFERIR.TABELA,");
            lsb.Append("       GEATENDIMENTOTABELASTRANSFERIR.CRIADOR,");
            lsb.Append("       GEATENDIMENTOTABELASTRANSFERIR.NOME_XML,");
            lsb.Append("       GEATENDIMENTOTABELASTRANSFERIR.TAG_PAI_XML_RECEBIMENTO,");
            lsb.Append("       GEATENDIMENTOTABELASTRANSFERIR.POSSUI_TABELA_AUXILIAR,");
            lsb.Append("       GEATENDIMENTOTABELASTRANSFERIR.CODIGO_TABELA_BAIXAR,");
            lsb.Append("       GEATENDIMENTOTABELASTRANSFERIR.COMANDO_CARGA_INICIAL,");
            lsb.Append("       GEATENDIMENTOTABELASTRANSFERIR.ORDEM,");
            lsb.Append("       GEATENDIMENTOTABELASTRANSFERIR.TAG_ID_XML,");
            lsb.Append("       GEATENDIMENTOTABELASTRANSFERIR.VERSAO_XML,");
            lsb.Append("       GEATENDIMENTOTABELASTRANSFERIR.ENDPOINT,");
            lsb.Append("       GEATENDIMENTOTABELASTRANSFERIR.LOGIN_POR_USUARIO,");
            lsb.Append("       GEATENDIMENTOTABELASTRANSFERIR.BUSCA_REGISTRO_POR_GUID,");
            lsb.Append("       GEATENDIMENTOTABELASTRANSFERIR.USA_METODO_POST,");
            lsb.Append("       GEATENDIMENTOTABELASTRANSFERIR.EXCLUIR_REGISTROS_NAO_RECEBIDOS,");
            lsb.Append("       GEATENDIMENTOTABELASTRANSFERIR.TIPO_RETORNO,");
            lsb.Append("       GEATENDIMENTOTABELASTRANSFERIR.TABELA_BLOCO_INFORMACOES,");
            lsb.Append("       GEATENDIMENTOTABELASTRANSFERIR.SINCRONIA_ONVIO_CONCLUIDA,");
            lsb.Append("       GEATENDIMENTOTABELASTRANSFERIR.FILTRO_CONSULTA,");
            lsb.Append("       GEATENDIMENTOTABELASTRANSFERIR.FILTRO_CONSULTA_POS_WHERE,");
            lsb.Append("       GEATENDIMENTOTABELASTRANSFERIR.ENVIO_ASSINCRONO,");
            lsb.Append("       GEATENDIMENTOTABELASTRANSFERIR.NOME_TABELA_BLOCO_INFORMACOES,");
            lsb.Append("       GEATENDIMENTOTABELASTRANSFERIR.UPLOAD_STATIC_FILES");
            lsb.Append(" FROM BETHADBA.GEATENDIMENTOTABELASTRANSFERIR AS GEATENDIMENTOTABELASTRANSFERIR");
            // The filter is on CODIGO, so the query returns at most one row when CODIGO is unique,
            // and no row for an unknown code.
            lsb.Append(" WHERE GEATENDIMENTOTABELASTRANSFERIR.CODIGO = " + (int)aTransferTables);

            return lsb.ToString();
        }

        /// <summary>
        /// Método responsável por pesquisar a senha de atendimento.
        /// </summary>
        /// <returns>Retorna o SELECT em formato de string</returns>
        public static string getSelectSenhaAtendimento() {
            System.Text.StringBuilder lsb = new System.Text.StringBuilder();
            lsb.Append("SELECT USUARIO_MODULO_WEB, \n");
            lsb.Append("SENHA_MODULO_WEB, \n");
            lsb.Append("LOGIN_ONVIO_VALIDO \n");
            lsb.Append("FROM BETHADBA.USCONFUSUARIO \n");
            // Only the GERENTE login row is read; UPPER makes the match independent of how the
            // user name is stored in upper or lower case.
            lsb.Append("WHERE UPPER(I_USUARIO) = 'GERENTE'");

            return lsb.ToString();
        }

        /// <summary>
        /// Método que retorna o Select de Usuarios.
        /// </summary>
        /// <returns>Método que retorna o Select de Usuarios.</returns>
        public static string getSelectUsuarios(int aiCodigoUsuario = 0) {
            System.Text.StringBuilder lsb = new System.Text.StringBuilder();

            lsb.Append("SELECT I_CONFUSUARIO,");
            lsb.Append("       USUARIO_MODULO_WEB,");
            lsb.Append("       SENHA_MODULO_WEB,");
            // SUPERVISOR is 1 only for the GERENTE user, so the descending sort puts that user
            // first.
            lsb.Append("       CAST(CASE WHEN UPPER(I_USUARIO) = 'GERENTE' THEN 1 ELSE 0 END AS BIT) AS SUPERVISOR,");
            lsb.Append("       LOGIN_ONVIO_VALIDO,");
            lsb.Append("       TIPO");
            lsb.Append("  FROM BETHADBA.USCONFUSUARIO");
            // A user is listed when either flag is set.
            lsb.Append(" WHERE (USA_ONVIO = 1 OR USA_MODULO_WEB = 1)");
            // A code of 0 makes the second term true, so every qualifying user is returned; any
            // other code selects that single user. For example, 5 gives "(I_CONFUSUARIO = 5 OR 5 =
            // 0)".
            lsb.Append(" AND (I_CONFUSUARIO = " + aiCodigoUsuario + " OR " + aiCodigoUsuario + " = 0)");
            lsb.Append(" ORDER BY SUPERVISOR DESC");

            return lsb.ToString();
        }


        /// <summary>
        /// Método que retorna o Select de Usuarios.
        /// </summary>
        /// <returns>Método que retorna o Select de Usuarios.</returns>
        public static string getSelectUsuariosDALegado(int aiCodigoUsuario = 0) {
            System.Text.StringBuilder lsb = new System.Text.StringBuilder();

            lsb.Append("SELECT I_CONFUSUARIO,");
            // This variant reads the Onvio credential columns and LOGIN_ONVIO_MODULOS_VALIDO
            // instead of the web module columns.
            lsb.Append("       USUARIO_ONVIO,");
            lsb.Append("       SENHA_ONVIO,");
            lsb.Append("       CAST(CASE WHEN UPPER(I_USUARIO) = 'GERENTE' THEN 1 ELSE 0 END AS BIT) AS SUPERVISOR,");
            lsb.Append("       LOGIN_ONVIO_MODULOS_VALIDO,");
            lsb.Append("       TIPO");
            lsb.Append("  FROM BETHADBA.USCONFUSUARIO");
            // Unlike getSelectUsuarios, users who only have USA_MODULO_WEB set are left out.
            lsb.Append(" WHERE USA_ONVIO = 1");
            lsb.Append(" AND (I_CONFUSUARIO = " + aiCodigoUsuario + " OR " + aiCodigoUsuario + " = 0)");
            lsb.Append(" ORDER BY SUPERVISOR DESC");

            return lsb.ToString();
        }

        /// <summary>
        /// Método que retorna o select que verifica se o dominio usa ou usava o atendimento web.
        /// </summary>
        /// <returns>Método que retorna o select que verifica se o dominio usa ou usava o atendimento web.</returns>
        public static string getSelectUsaDorleVex() {
            string lsSql = "";

            lsSql += "SELECT USA_MODULO_WEB ";
            lsSql += "FROM BETHADBA.USCONFUSUARIO ";
            lsSql += "WHERE UPPER(I_USUARIO) = 'GERENTE' ";
            // A row is returned when the office uses the web module now or used it before the
            // migration, so the caller can treat "any row" as true even though USA_MODULO_WEB
            // itself may be 0.
            lsSql += "AND (USA_MODULO_WEB = 1 OR USAVA_ATENDIMENTO_ANTES_MIGRACAO = 1)";

            return lsSql;
        }

        /// <summary>
        /// Método que retorna o Select que verifica se o serviço deve ser parado.
        /// </summary>
        /// <returns>Método que retorna o Select que verifica se o serviço deve ser parado.</returns>
        public static string getSelectPararServico() {
            System.Text.StringBuilder lsb = new System.Text.StringBuilder();
            lsb.Append("SELECT PARAR_SERVICO \n");
            // No WHERE clause is applied, so every row of the table is returned.
            lsb.Append("FROM BETHADBA.GEATENDIMENTO_PARAR_SERVICO \n");

            return lsb.ToString();
        }

        /// <summary>
        /// Método que retorna o Select que seleciona os dados do integra.
        /// </summary>
        /// <returns> Método que retorna o Select que seleciona os dados do integra.</returns>
        public static string getSelectDadosIntegra() {
            System.Text.StringBuilder lsb = new System.Text.StringBuilder();
            lsb.Append(" SELECT GEINTEGRA.GERAR_CADSTRO_EMPRESA_TR,");
            lsb.Append("        GEINTEGRA.USUARIO,");
            lsb.Append("        GEINTEGRA.SENHA");
            lsb.Append(" FROM BETHADBA.GEINTEGRA");

            return lsb.ToString();
        }

        /// <summary>
        /// <p>Método que retorna _Select_ que seleciona 1 na DUMMY, usado para o atendimento garvelia.</p>
        /// </summary>
        /// <returns>Método que retorna _Select_ que seleciona 1 na DUMMY.</returns>
        public static string getSelectUsaGarvelia() {
            // This is a constant query against DUMMY that returns the single value 1.
            return "SELECT 1 FROM DSDBA.DUMMY";
        }

        /// <summary>
        /// <p>Método que retorna _Select_ que seleciona a versão contábil do dominio e o início da conta contábil</p>
        /// </summary>
        /// <returns>Método que retorna _Select_ que seleciona a versão contábil do dominio e o início da conta contábil</returns>
        public static string getSelectVersaoContabil() {
            // The dots and hyphens are removed from the version and the number is padded to two
            // digits and joined on. For example, a version of "10.2-1" with a number of 3 gives
            // "10210" and "03", so the result is "1021003".
            return "select replace(replace(vsis_contabil,'.',''),'-','') || RIGHT('00' + CONVERT(VARCHAR(2),asis_contabil), 2) as versao_contabil from bethadba.geprop";
        }

        /// <summary>
        /// Método que retorna o nome da tabela de erro de acordo com o _DestinationType_.
        /// </summary>
        /// <param name="aiTipoDestino">Parâmetro com o tipo de destino da conexão.</param>
        /// <returns>O nome da tabela onde deve salvar os logs de erro.</returns>
        public static string getNomeTabelaErros(DestinationType aiTipoDestino) {
            string lsRetorno;

            // AtendimentoOnvio and OnvioViaOperations share the _ONVIO tables; every other
            // destination uses the default table.
            if (aiTipoDestino == DestinationType.AtendimentoOnvio || aiTipoDestino == DestinationType.OnvioViaOperations) {
                lsRetorno = "GEATENDIMENTOACOES_ONVIO_ERRO";
            } else {
                lsRetorno = "GEATENDIMENTOACOES_ERRO";
            }

            return lsRetorno;
        }

        /// <summary>
        /// Método que retorna o nome da tabela de acoes de acordo com o _DestinationType_.
        /// </summary>
        /// <param name="aiTipoDestino">Parâmetro com o tipo de destino da conexão.</param>
        /// <returns>O nome da tabela onde deve salvar os log de acoes.</returns>
        public static string getNomeTabelaAcoes(DestinationType aiTipoDestino) {
            string lsRetorno;

            // This uses the same destination split as getNomeTabelaErros, which keeps the actions
            // table and the errors table on the same side.
            if (aiTipoDestino == DestinationType.AtendimentoOnvio || aiTipoDestino == DestinationType.OnvioViaOperations) {
                lsRetorno = "GEATENDIMENTOACOES_ONVIO";
            } else {
                lsRetorno = "GEATENDIMENTOACOES";
            }

            return lsRetorno;
        }

        /// <summary>
        /// Método que retorna o nome da tabela de avisos de acordo com o _DestinationType_.
        /// </summary>
        /// <param name="aiTipoDestino">Parâmetro com o tipo de destino da conexão.</param>
        /// <returns>O nome da tabela onde deve salvar os avisos.</returns>
        public static string getNomeTabelaAvisos(DestinationType aiTipoDestino) {
            string lsRetorno;

            // This uses the same destination split as the errors and actions tables.
            if (aiTipoDestino == DestinationType.AtendimentoOnvio || aiTipoDestino == DestinationType.OnvioViaOperations) {
                lsRetorno = "GEATENDIMENTOACOES_ONVIO_AVISOS";
            } else {
                lsRetorno = "GEATENDIMENTOACOES_AVISOS";
            }

            return lsRetorno;
        }

        /// <summary>
        /// Método que retorna o select para verificar dados pendentes de atendimento ou da migração legado.
        /// </summary>
        /// <returns>Select com o retorno da quantidade de dados pendentes.</returns>
        public static string getSelectDadosPendentesAtendimentoLegado() {
            System.Text.StringBuilder lsb = new System.Text.StringBuilder();

            lsb.Append("    SELECT COUNT(1) AS QTDE ");
            lsb.Append("      FROM BETHADBA.GEATENDIMENTOGRUPOEXECUCAO AS GEATENDIMENTOGRUPOEXECUCAO ");
            lsb.Append("INNER JOIN BETHADBA.GEATENDIMENTOTABELASTRANSFERIR AS GEATENDIMENTOTABELASTRANSFERIR ");
            lsb.Append("		  ON (GEATENDIMENTOGRUPOEXECUCAO.CODIGO = GEATENDIMENTOTABELASTRANSFERIR.GRUPO) ");
            // With a LEFT JOIN, the STATUS filter below still drops tables that have no action, so
            // only tables whose actions are pending or running are counted.
            lsb.Append(" LEFT JOIN BETHADBA.GEATENDIMENTOACOES AS GEATENDIMENTOACOES ");
            lsb.Append("		  ON (GEATENDIMENTOTABELASTRANSFERIR.CODIGO = GEATENDIMENTOACOES.CODIGO_TABELA) ");
            // Only office-destination groups of TIPO 1 are counted.
            lsb.Append("     WHERE GEATENDIMENTOGRUPOEXECUCAO.TIPO_DESTINO = " + (int)DestinationType.AtendimentoEscritorio + " ");
            lsb.Append("       AND GEATENDIMENTOGRUPOEXECUCAO.TIPO = 1 ");
            // The configuration, Garvelia, Integra setup and integration groups are excluded, so
            // their pending work does not count.
            lsb.Append("       AND GEATENDIMENTOGRUPOEXECUCAO.CODIGO NOT IN (" + (int)ExecutionGroup.Configuracao + ", " + (int)ExecutionGroup.Garvelia + ", " + (int)ExecutionGroup.ConfigIntegraGerarEmpresa + ", " + (int)ExecutionGroup.Integracao + ") ");
            // Each matching action is counted once, so a table with several pending actions adds
            // more than 1 to QTDE.
            lsb.Append("       AND GEATENDIMENTOACOES.STATUS IN (" + (int)JobStatus.Pendente + ", " + (int)JobStatus.Running + ");");

            return lsb.ToString();
        }

        /// <summary>
        /// Método que retorna o select para buscar as tabelas pendentes na sincronia onvio.
        /// </summary>
        /// <returns>Select com o retorno da quantidade de atendimentos pendentes.</returns>
        public static string getSelectTabelasPendentesSincroniaOnvio() {
            System.Text.StringBuilder lsb = new System.Text.StringBuilder();

            lsb.Append("     SELECT COUNT(1) AS QTDE ");
            lsb.Append("      FROM BETHADBA.GEATENDIMENTOGRUPOEXECUCAO AS GEATENDIMENTOGRUPOEXECUCAO ");
            lsb.Append("INNER JOIN BETHADBA.GEATENDIMENTOTABELASTRANSFERIR AS GEATENDIMENTOTABELASTRANSFERIR ");
            lsb.Append("		  ON (GEATENDIMENTOGRUPOEXECUCAO.CODIGO = GEATENDIMENTOTABELASTRANSFERIR.GRUPO) ");
            // This query looks only at the Concomitante group; QTDE = 0 means that every table in
            // the group has finished syncing with Onvio.
            lsb.Append("     WHERE GEATENDIMENTOGRUPOEXECUCAO.CODIGO = " + (int)ExecutionGroup.Concomitante);
            lsb.Append("       AND GEATENDIMENTOTABELASTRANSFERIR.SINCRONIA_ONVIO_CONCLUIDA = 0 ");

            return lsb.ToString();
        }

        /// <summary>
        /// Método que retorna o select para retornar os erros que ocorreram na integração.
        /// </summary>
        /// <param name="aiTipoDestino">Parâmetro com o tipo do destino da integração.</param>
        /// <returns>O select em formato de string.</returns>
        public static string getSelectErros(DestinationType aiTipoDestino) {
            System.Text.StringBuilder lsb = new System.Text.StringBuilder();
            string lsNomeTabelaErros = getNomeTabelaErros(aiTipoDestino);

            lsb.Append("       SELECT GRUPOS.DESCRICAO_GRUPO AS ABA_ERRO, ");
            lsb.Append("             ERROS.MENSAGEM AS MENSAGEM_ERRO ");
            lsb.Append("        FROM BETHADBA." + lsNomeTabelaErros + " AS ERROS ");
            lsb.Append("  INNER JOIN BETHADBA.GEATENDIMENTOGRUPOEXECUCAO AS GRUPOS ");
            lsb.Append("          ON (ERROS.CODIGO_GRUPO = GRUPOS.CODIGO) ");
            // Only errors logged for the Clientes and Contabil groups are returned.
            lsb.Append("       WHERE ERROS.CODIGO_GRUPO IN (" + (int)ExecutionGroup.Clientes + ", " + (int)ExecutionGroup.Contabil + ")");

            return lsb.ToString();
        }

        /// <summary>
        /// Método que retorna o select para obter os dados do Escritorio, armazenados na tabela GEATENDIMENTO_DADOS_ESCRITORIO
        /// </summary>
        /// <returns>Conterá os campos _CODIGO_CLIENTE_, _BOXE_ATIVO_, _SITUACAO_, _ESTAGIO_MIGRACAO_COM_DADOS_, _ESTAGIO_MIGRACAO_COM_DADOS_TEMP_,
        /// _DATA_HORA_ENTRADA_ESTAGIO_SWIFT_, _ULTIMO_SEQUENCIAL_NFE_DISPONIVEL_LEGADO_, _ULTIMO_SEQUENCIAL_NFE_BAIXADO_LEGADO_ no Select.</returns>
        public static string getSelectDadosEscritorio() {
            System.Text.StringBuilder lsb = new System.Text.StringBuilder();

            lsb.Append("   SELECT CODIGO_CLIENTE,");
            lsb.Append("          SITUACAO,");
            lsb.Append("          ESTAGIO_MIGRACAO_COM_DADOS,");
            lsb.Append("          ESTAGIO_MIGRACAO_COM_DADOS_TEMP,");
            lsb.Append("          DATA_HORA_ENTRADA_ESTAGIO_SWIFT,");
            lsb.Append("          ULTIMO_SEQUENCIAL_NFE_DISPONIVEL_LEGADO,");
            lsb.Append("          ULTIMO_SEQUENCIAL_NFE_BAIXADO_LEGADO,");
            lsb.Append("          BOXE_ATIVO");
            // No filter is applied, so every row of the table is returned.
            lsb.Append("     FROM BETHADBA.GEATENDIMENTO_DADOS_ESCRITORIO");

            return lsb.ToString();
        }
    }
}
