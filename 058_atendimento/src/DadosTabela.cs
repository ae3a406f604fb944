/*
 * Describes one table transferred by the service and loads its metadata from configuration tables
 * through iConexao. carregarColunas fills iListaColunas with one DadosColuna per configured column
 * and sets ibPossuiCampoControleDA. carregarTabelaAuxiliar builds a DadosTabelaAuxiliar for
 * iiCodigoTabelaBaixar and has it load its own columns over the same connection. The lookup
 * methods search iListaColunas, so they only give useful results after carregarColunas has run,
 * and iConexao must be assigned before either loader. The name getters fall back from the XML name
 * to the table name and replace {endpointversion} with iiVersaoXML.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using atendimento.Enums;
using ConexoesDBODBC;

namespace atendimento
{
    public class DadosTabela
    {
        public MultiConexaoSybase iConexao { get; set; }
        public DadosTabelaAuxiliar iDadosTabelaAuxiliar { get; set; }
        /// <summary>
        /// Filled in query order by carregarColunas. Entries are only appended, so loading twice
        /// duplicates them, and every lookup below returns the first match.
        /// </summary>
        public List<DadosColuna> iListaColunas = new List<DadosColuna>();
        public GravaLog iGravaLog = new GravaLog();
        public int iiTipoAcao { get; set; }
        public TransferTables iTransferTables { get; set; }
        public int iiCodigoTabelaBaixar { get; set; }
        public ExecutionGroup iExecutionGroup { get; set; }
        public int iiTagIdXML { get; set; }
        public int iiOrdemTabela { get; set; }
        public int iiVersaoXML { get; set; }
        public int iiUploadStaticFiles { get; set; }
        public string isNomeTabela { get; set; }
        public string isNomeXml { get; set; }
        public string isNomeCriador { get; set; }
        public string isNomeTagPaiXmlRecebimento { get; set; }
        public string isComandoCargaInicial { get; set; }
        public bool ibPossuiTabelaAuxiliar { get; set; }
        /// <summary>
        /// Set to true by carregarColunas when any column is flagged COLUNA_CONTROLE_ATENDIMENTO;
        /// it is never reset to false here.
        /// </summary>
        public bool ibPossuiCampoControleDA { get; set; }
        public string isEndPoint { get; set; }
        public bool ibLoginPorUsuario { get; set; }
        public bool ibBuscaRegistroPorGuid { get; set; }
        public bool ibExcluirRegistrosNaoRecebidos { get; set; }
        public bool ibUsaMetodoPost { get; set; }
        public ReturnBodyType iReturnBodyType { get; set; }
        public string isEndPointGarvelia { get; set; }
        public int iiTabelaBlocoInformacoes { get; set; }
        public bool ibSincroniaOnvioConcluida { get; set; }
        public string isFiltroConsulta { get; set; }
        public string isFiltroConsultaPosWhere { get; set; }
        public bool ibEnvioAssincrono { get; set; }
        public string isNomeTabelaBlocoInformacao { get; set; }

        /// <summary>
        /// Reads ULTIMO_PROTOCOLO for the row whose CODIGO is the integer value of iExecutionGroup
        /// and returns the first row's value. Returns 0 when there is no row or when anything
        /// fails. This includes a null column value, because Convert.ToInt64 throws on DBNull and
        /// the exception is swallowed.
        /// </summary>
        public long pegarUltimoProtocoloGrupo()
        {
            long llRetorno = 0;
            StringBuilder lsqlProtocoloGrupo = new StringBuilder();
            lsqlProtocoloGrupo.Append(" SELECT GEATENDIMENTOGRUPOEXECUCAO.ULTIMO_PROTOCOLO");
            lsqlProtocoloGrupo.Append(" FROM BETHADBA.GEATENDIMENTOGRUPOEXECUCAO AS GEATENDIMENTOGRUPOEXECUCAO");
            lsqlProtocoloGrupo.Append(" WHERE GEATENDIMENTOGRUPOEXECUCAO.CODIGO = " + ((int)this.iExecutionGroup));

            try
            {
                using (System.Data.DataTable ldtProtocoloGrupo = this.iConexao.getDadosSelect(lsqlProtocoloGrupo.ToString(), "ultimo_protocolo"))
                {
                    foreach (System.Data.DataRow ldrProtocoloGrupo in ldtProtocoloGrupo.Rows)
                    {
                        llRetorno = Convert.ToInt64(ldrProtocoloGrupo["ULTIMO_PROTOCOLO"]);
                        break;
                    }
                }
            }
            catch { }
            return llRetorno;
        }

        /// <summary>
        /// Any positive code counts; zero and negative values mean there is no information-block
        /// table.
        /// </summary>
        public bool ibPossuiTabelaBlocoInformacoes()
        {
            if (iiTabelaBlocoInformacoes > 0)
                return true;

            return false;
        }

        /// <summary>
        /// An empty name means there is no parent tag; isNomeTagPaiXmlRecebimento must not be null.
        /// </summary>
        public bool ibPossuiTagPaiXmlRecebimento()
        {
            if (this.isNomeTagPaiXmlRecebimento.Length == 0)
                return false;

            return true;
        }

        /// <summary>
        /// Loads the download-table row whose CODIGO equals iiCodigoTabelaBaixar into a new
        /// DadosTabelaAuxiliar. That object reuses this iConexao and loads its own columns before
        /// it is stored. Only the first row is used; with no row, iDadosTabelaAuxiliar keeps its
        /// previous value. Unlike carregarColunas, errors here are not caught and reach the caller.
        /// </summary>
        public void carregarTabelaAuxiliar()
        {
            StringBuilder lsqlTabelasBaixar = new StringBuilder();
            lsqlTabelasBaixar.Append(" SELECT GEATENDIMENTOTABELASBAIXAR.CODIGO,");
            lsqlTabelasBaixar.Append("       GEATENDIMENTOTABELASBAIXAR.TABELA,");
            lsqlTabelasBaixar.Append("       GEATENDIMENTOTABELASBAIXAR.CRIADOR,");
            lsqlTabelasBaixar.Append("       GEATENDIMENTOTABELASBAIXAR.NOME_XML,");
            lsqlTabelasBaixar.Append("       GEATENDIMENTOTABELASBAIXAR.TAG_PAI_XML_RECEBIMENTO");
            lsqlTabelasBaixar.Append(" FROM BETHADBA.GEATENDIMENTOTABELASBAIXAR AS GEATENDIMENTOTABELASBAIXAR");
            lsqlTabelasBaixar.Append(" WHERE GEATENDIMENTOTABELASBAIXAR.CODIGO = " + this.iiCodigoTabelaBaixar.ToString());

            using (System.Data.DataTable ldtqlFolha = iConexao.getDadosSelect(lsqlTabelasBaixar.ToString(), "tabelas_auxiliar"))
            {
                foreach (System.Data.DataRow ldrqlFolha in ldtqlFolha.Rows)
                {
                    DadosTabelaAuxiliar ldtTabelaBaixar = new DadosTabelaAuxiliar();
                    ldtTabelaBaixar.ilCodigoTabela = Convert.ToInt64(ldrqlFolha["CODIGO"]);
                    ldtTabelaBaixar.isNomeTabela = ldrqlFolha["TABELA"].ToString();
                    ldtTabelaBaixar.isNomeXml = ldrqlFolha["NOME_XML"].ToString();
                    ldtTabelaBaixar.isNomeCriador = ldrqlFolha["CRIADOR"].ToString();
                    ldtTabelaBaixar.isNomeTagPaiXmlRecebimento = ldrqlFolha["TAG_PAI_XML_RECEBIMENTO"].ToString();
                    // The connection must be set before carregarColunasAuxiliares, which queries
                    // through it.
                    ldtTabelaBaixar.iConexao = iConexao;
                    ldtTabelaBaixar.carregarColunasAuxiliares();
                    this.iDadosTabelaAuxiliar = ldtTabelaBaixar;
                    break;
                }
            }
        }

        /// <summary>
        /// Appends one DadosColuna for each row configured for the table code taken from
        /// iTransferTables. Rows are sorted by ATRIBUTO_XML descending, so the list groups columns
        /// by that flag in that order. A failure, such as a DBNull in a converted flag column, is
        /// logged and stops the loop, leaving the rows read so far in the list.
        /// </summary>
        public void carregarColunas()
        {
            StringBuilder lsqlFolha = new StringBuilder();
            lsqlFolha.Append("SELECT GEATENDIMENTOCOLUNASTRANSFERIR.ALIAS,");
            lsqlFolha.Append("        GEATENDIMENTOCOLUNASTRANSFERIR.NOME_XML,");
            lsqlFolha.Append("        GEATENDIMENTOCOLUNASTRANSFERIR.ATRIBUTO_XML,");
            lsqlFolha.Append("        GEATENDIMENTOCOLUNASTRANSFERIR.SUB_QUERY,");
            lsqlFolha.Append("        GEATENDIMENTOCOLUNASTRANSFERIR.CONTEUDO_SUB_QUERY,");
            lsqlFolha.Append("        GEATENDIMENTOCOLUNASTRANSFERIR.COLUNA_CONTROLE_ATENDIMENTO,");
            lsqlFolha.Append("        GEATENDIMENTOCOLUNASTRANSFERIR.CHAVE_TABELA_AUXILIAR,");
            lsqlFolha.Append("        GEATENDIMENTOCOLUNASTRANSFERIR.COLUNA_BASE_64,");
            lsqlFolha.Append("        GEATENDIMENTOCOLUNASTRANSFERIR.TIPO_COLUNA,");
            lsqlFolha.Append("        GEATENDIMENTOCOLUNASTRANSFERIR.COLUNA_CHAVE,");
            lsqlFolha.Append("        GEATENDIMENTOCOLUNASTRANSFERIR.TRANSMITIR_COLUNA,");
            lsqlFolha.Append("        GEATENDIMENTOCOLUNASTRANSFERIR.NOME_PARAMETRO_COLUNA_CONTROLE_ATENDIMENTO,");
            lsqlFolha.Append("        GEATENDIMENTOCOLUNASTRANSFERIR.VALOR_PADRAO,");
            lsqlFolha.Append("        GEATENDIMENTOCOLUNASTRANSFERIR.COLUNA_FILTRO,");
            lsqlFolha.Append("        GEATENDIMENTOCOLUNASTRANSFERIR.COLUNA_OBRIGATORIA,");
            lsqlFolha.Append("        GEATENDIMENTOCOLUNASTRANSFERIR.CODIGO_TABELA_PAI,");
            lsqlFolha.Append("        GEATENDIMENTOCOLUNASTRANSFERIR.SUB_QUERY_GUID_CONTABIL");
            lsqlFolha.Append("  FROM BETHADBA.GEATENDIMENTOCOLUNASTRANSFERIR AS GEATENDIMENTOCOLUNASTRANSFERIR");
            lsqlFolha.Append(" WHERE GEATENDIMENTOCOLUNASTRANSFERIR.CODIGO_TABELA = " + ((int)this.iTransferTables));
            lsqlFolha.Append(" ORDER BY GEATENDIMENTOCOLUNASTRANSFERIR.ATRIBUTO_XML DESC");

            try
            {
                using (System.Data.DataTable ldtqlFolha = this.iConexao.getDadosSelect(lsqlFolha.ToString(), "GEATENDIMENTOCOLUNASTRANSFERIR"))
                {
                    foreach (System.Data.DataRow ldrqlFolha in ldtqlFolha.Rows)
                    {
                        this.iListaColunas.Add(new DadosColuna()
                        {
                            nomeColuna = ldrqlFolha["ALIAS"].ToString(),
                            nomeNodeXml = ldrqlFolha["NOME_XML"].ToString(),
                            ibAtributoXml = Convert.ToBoolean(ldrqlFolha["ATRIBUTO_XML"]),
                            ibSubQuery = Convert.ToBoolean(ldrqlFolha["SUB_QUERY"]),
                            isConteudoSubQuery = ldrqlFolha["CONTEUDO_SUB_QUERY"].ToString(),
                            ibColunaControleAtendimento = Convert.ToBoolean(ldrqlFolha["COLUNA_CONTROLE_ATENDIMENTO"]),
                            ibColunaChaveTabelaAuxiliar = Convert.ToBoolean(ldrqlFolha["CHAVE_TABELA_AUXILIAR"]),
                            ibColunaBase64 = Convert.ToBoolean(ldrqlFolha["COLUNA_BASE_64"]),
                            iiTipoColuna = Convert.ToInt32(ldrqlFolha["TIPO_COLUNA"]),
                            ibColunaChave = Convert.ToBoolean(ldrqlFolha["COLUNA_CHAVE"]),
                            ibTransmitirColuna = Convert.ToBoolean(ldrqlFolha["TRANSMITIR_COLUNA"]),
                            isNomeParametroColunaControleAtendimento = ldrqlFolha["NOME_PARAMETRO_COLUNA_CONTROLE_ATENDIMENTO"].ToString(),
                            isValorPadrao = ldrqlFolha["VALOR_PADRAO"].ToString(),
                            ibColunaFiltro = Convert.ToBoolean(ldrqlFolha["COLUNA_FILTRO"]),
                            ibObrigatorio = Convert.ToBoolean(ldrqlFolha["COLUNA_OBRIGATORIA"]),
                            iiTabelaPai = Convert.ToInt32(ldrqlFolha["CODIGO_TABELA_PAI"]),
                            isSubQueryGuidContabil = ldrqlFolha["SUB_QUERY_GUID_CONTABIL"].ToString()
                        });

                        // Reads the flag again from the row, so ibPossuiCampoControleDA turns true
                        // as soon as one controlled column appears.
                        if (Convert.ToBoolean(ldrqlFolha["COLUNA_CONTROLE_ATENDIMENTO"]))
                            this.ibPossuiCampoControleDA = true;
                    }
                }
            }
            catch (Exception e)
            {
                gravaLog("Erro executando select colunas " + e.Message);
            }
        }

        /// <summary>
        /// Falls back to isNomeTabela when isNomeXml is empty; isNomeXml must not be null. Example:
        /// isNomeXml "" with isNomeTabela "CTLANCTO" gives "CTLANCTO".
        /// </summary>
        public string getNomeXmlTabela()
        {
            String lNomeRetorno = "";

            if (this.isNomeXml.Length > 0)
                lNomeRetorno = this.isNomeXml;
            else
                lNomeRetorno = this.isNomeTabela;

            return lNomeRetorno;
        }

        /// <summary>
        /// Finds the first column whose nomeColuna equals asColuna, ignoring case through ToUpper.
        /// With no match, indexing the empty result throws and the catch returns null; a null
        /// asColuna also ends in null.
        /// </summary>
        public DadosColuna getNomeXmlColuna(string asColuna)
        {
            DadosColuna ldcRetorno = null;
            try
            {
                ldcRetorno = this.iListaColunas.FindAll(x => x.nomeColuna.ToUpper() == asColuna.ToUpper())[0];
            }
            catch { }
            return ldcRetorno;
        }

        /// <summary>
        /// Matches nomeNodeXml ignoring case, not the fallback from getNomeNodeXml, so a column
        /// with an empty nomeNodeXml only matches an empty asXml. With no match, the index on the
        /// empty result throws to the caller.
        /// </summary>
        public DadosColuna getNomeColunaXml(string asXml)
        {
            DadosColuna ldcRetorno = this.iListaColunas.FindAll(x => x.nomeNodeXml.ToUpper() == asXml.ToUpper())[0];
            return ldcRetorno;
        }

        /// <summary>
        /// Returns the first column flagged as the auxiliary-table key. Throws when no column is
        /// flagged, because the empty result is indexed.
        /// </summary>
        public string getNomeColunaChaveTabelaAuxiliar()
        {
            DadosColuna ldcRetorno = this.iListaColunas.FindAll(x => x.ibColunaChaveTabelaAuxiliar == true)[0];
            return ldcRetorno.nomeColuna;
        }

        /// <summary>
        /// Name of the first column flagged ibColunaControleAtendimento, or an empty string when
        /// none is. Check ibPossuiCampoControleDA to tell the two cases apart.
        /// </summary>
        public string getNomeColunaChaveAtendimento()
        {
            String lNomeColunaControleAtendimento = "";

            foreach (DadosColuna ldcRetorno in this.iListaColunas)
            {
                if (ldcRetorno.ibColunaControleAtendimento == true)
                {
                    lNomeColunaControleAtendimento = ldcRetorno.nomeColuna;
                    break;
                }
            }
            return lNomeColunaControleAtendimento;
        }

        /// <summary>
        /// Same column as getNomeColunaChaveAtendimento, but returns its
        /// isNomeParametroColunaControleAtendimento; empty when no column is flagged.
        /// </summary>
        public string getNomeParametroColunaChaveAtendimento()
        {
            String lNomeColunaControleAtendimento = "";

            foreach (DadosColuna ldcRetorno in this.iListaColunas)
            {
                if (ldcRetorno.ibColunaControleAtendimento == true)
                {
                    lNomeColunaControleAtendimento = ldcRetorno.isNomeParametroColunaControleAtendimento;
                    break;
                }
            }
            return lNomeColunaControleAtendimento;
        }

        /// <summary>
        /// Forwards to GravaLog.gravarLog with fixed second and third arguments 1 and 0.
        /// </summary>
        public void gravaLog(string as_informacao)
        {
            iGravaLog.gravarLog(as_informacao, 1, 0);
        }

        /// <summary>
        /// Takes the name with fallback from getNomeXmlTabela, then replaces every
        /// {endpointversion} with iiVersaoXML. Example: "notas/v{endpointversion}" with iiVersaoXML
        /// 3 gives "notas/v3". A name without the placeholder is returned unchanged.
        /// </summary>
        public string getNomeXmlTabelaDTO()
        {
            return this.getNomeXmlTabela().Replace("{endpointversion}", this.iiVersaoXML.ToString());
        }

        /// <summary>
        /// Same substitution on the parent tag name, with no fallback; isNomeTagPaiXmlRecebimento
        /// must not be null.
        /// </summary>
        public string getTagPaiXMLRecebimentoDTO()
        {
            return this.isNomeTagPaiXmlRecebimento.Replace("{endpointversion}", this.iiVersaoXML.ToString());
        }

        /// <summary>
        /// First column flagged ibColunaFiltro, or null when no column is.
        /// </summary>
        public DadosColuna getDadosColunaFiltro()
        {
            DadosColuna ldcRetorno = null;
            foreach (DadosColuna ldcRetornoFiltro in this.iListaColunas)
            {
                if (ldcRetornoFiltro.ibColunaFiltro == true)
                {
                    ldcRetorno = ldcRetornoFiltro;
                    break;
                }
            }
            return ldcRetorno;
        }
    }
}
