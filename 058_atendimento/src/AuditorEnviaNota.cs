/*
 * Uploads note XML files to the auditor's upload service and records each accepted upload. enviar
 * runs the caller's query over a catalog table and takes each note's XML bytes either from
 * EFATENDIMENTO_NFE_XML or from the row itself. It loads the note into the shared
 * iAuditorDadosInformativo, writes the XML to a per-company folder under a temporary directory and
 * uploads that file. On an accepted upload, the returned process code is inserted into
 * GEINFORMATIVOS_AUDITOR, where the process polling reads it. The note is then marked in its own
 * catalog table and, when found, in the other one.
 */
using System;

namespace atendimento
{
    public class AuditorEnviaNota : AuditorAsis
    {
        /// <summary>
        /// Holds the note currently being sent. carregarObjetoDadosAuditor replaces it for each
        /// row, and enviarArquivo fills in the process and file codes after an accepted upload.
        /// </summary>
        AuditorDadosInformativo iAuditorDadosInformativo;
        private string isDiretorioArquivos;

        public AuditorEnviaNota(ConexoesDBODBC.MultiConexaoSybase aConexao, GravaLog aLogGeral)
            : base(aConexao, aLogGeral)
        {
            // Must run before criarArquivo, which builds every file path from isDiretorioArquivos.
            this.criarDiretorioArquivosEnvio();
        }

        /// <summary>
        /// Sets only the note fields and the send time; the process code, file code and send status
        /// are filled later by enviarArquivo.
        /// </summary>
        private void carregarObjetoDadosAuditor(string asTabelaProcessando, long alCodiEmp, long alSequencialCatalogo, string asChaveNota, long alTipoNota, long alOperacaoNota, System.DateTime adtDataEmissao)
        {
            iAuditorDadosInformativo = null;
            iAuditorDadosInformativo = new AuditorDadosInformativo();
            iAuditorDadosInformativo.isTabelaCatalogo = asTabelaProcessando;
            iAuditorDadosInformativo.ilCodiEmp = alCodiEmp;
            iAuditorDadosInformativo.ilSequencialCatalogo = alSequencialCatalogo;
            iAuditorDadosInformativo.isChaveNFe = asChaveNota;
            iAuditorDadosInformativo.ilTipoNota = alTipoNota;
            iAuditorDadosInformativo.ilOperacaoNota = alOperacaoNota;
            iAuditorDadosInformativo.idtDataEmissao = adtDataEmissao;
            iAuditorDadosInformativo.idtDataEnvio = DateTime.Now;
        }

        /// <summary>
        /// asSelect must return I_CATALOGO, CODI_EMP, CHAVE, TIPO_NOTA, TIPO and EMISSAO, plus
        /// CONTEUDO_XML for any table other than EFATENDIMENTO_NFE_CATALOGO. result is not reset
        /// per row, so the value returned is that of the last row whose file was written. It is
        /// Error when the query is empty or no row's file was written.
        /// </summary>
        public Enums.GeneralReturns enviar(string asSelect, string asTabela)
        {
            Enums.GeneralReturns result = Enums.GeneralReturns.Error;
            long llSequencialCatalogo, llCodiEmp, llTipoNota, llOperacaoNota;
            string lsChaveNOta, lsCaminhoArquivo;
            DateTime ldtDataEmissao;
            bool lbCriouArquivo = false;
            byte[] byConteudoArquivo;

            using (System.Data.DataTable dtbCatalogoNota = iConexao.getDadosSelect(asSelect, asTabela))
            {
                if (dtbCatalogoNota.Rows.Count > 0)
                {
                    for (int j = 0; j < dtbCatalogoNota.Rows.Count; j++)
                    {
                        lbCriouArquivo = false;
                        llSequencialCatalogo = Convert.ToInt64(dtbCatalogoNota.Rows[j]["I_CATALOGO"]);
                        llCodiEmp = Convert.ToInt64(dtbCatalogoNota.Rows[j]["CODI_EMP"]);
                        lsChaveNOta = dtbCatalogoNota.Rows[j]["CHAVE"].ToString();
                        llTipoNota = Convert.ToInt64(dtbCatalogoNota.Rows[j]["TIPO_NOTA"].ToString());
                        llOperacaoNota = Convert.ToInt64(dtbCatalogoNota.Rows[j]["TIPO"]);
                        ldtDataEmissao = Convert.ToDateTime(dtbCatalogoNota.Rows[j]["EMISSAO"]);

                        if (asTabela == "EFATENDIMENTO_NFE_CATALOGO") //efatendimento
                        {
                            // Returns null when the catalog has no XML row. File.WriteAllBytes
                            // then throws on the null array inside criarArquivo, which logs the
                            // error and leaves the row unsent.
                            byConteudoArquivo = getConteudoXMLCatalogoAtendimento(llSequencialCatalogo);
                        }
                        else  //efimportacao
                        {
                            byConteudoArquivo = (byte[])dtbCatalogoNota.Rows[j]["CONTEUDO_XML"];
                        }

                        // Loaded before the file is written, because enviarArquivo and the
                        // database writes after it read this object.
                        carregarObjetoDadosAuditor(asTabela, llCodiEmp, llSequencialCatalogo, lsChaveNOta, llTipoNota, llOperacaoNota, ldtDataEmissao);
                        lsCaminhoArquivo = criarArquivo(llCodiEmp, llSequencialCatalogo, lsChaveNOta, byConteudoArquivo, ref lbCriouArquivo);
                        if (lbCriouArquivo)
                            result = enviarArquivo(lsCaminhoArquivo);
                    }
                }
            }

            return result;
        }

        /// <summary>
        /// The return value comes from a fresh existence check after the attempt. A failed creation
        /// is logged and reported as false, and a folder that already exists gives true.
        /// </summary>
        private bool criarDiretorio(string asDiretorio)
        {
            bool labResultado = false;

            try
            {
                if (!System.IO.Directory.Exists(asDiretorio))
                    System.IO.Directory.CreateDirectory(asDiretorio);
            }
            catch (Exception ex)
            {
                this.iGravaLogGeral.gravarLog("AuditorEnviarNota - Erro ao criar diretório: " + asDiretorio + ". Ex: " + ex.Message, 1L);
                labResultado = false;
            }

            labResultado = System.IO.Directory.Exists(asDiretorio);

            return labResultado;
        }
        /// <summary>
        /// Joins every digit run in isCodigoControleAplicacao and seeds Random with the first nine
        /// digits, so the same code yields the same folder name each time. For example,
        /// "AB12-345-6789" gives the seed 123456789. Nine digits always fit in an int, but fewer
        /// than nine make Substring throw.
        /// </summary>
        private void criarDiretorioArquivosEnvio()
        {
            string lsCodigoAPP = "",strNomerarq;
            Random lrRandNumero;
            System.Text.RegularExpressions.MatchCollection matches = System.Text.RegularExpressions.Regex.Matches(isCodigoControleAplicacao, @"\d+");

            if (matches.Count > 0)
            {
                foreach (System.Text.RegularExpressions.Match mAtual in matches)
                {
                    lsCodigoAPP += mAtual.ToString();
                }

            }

            lrRandNumero = new System.Random(Convert.ToInt32(lsCodigoAPP.Substring(0, 9)));            
            strNomerarq = System.IO.Path.GetTempPath();
            // The folder name is the temporary path, then "arquivos_enviar", the random number and
            // a ".tmp" suffix.
            isDiretorioArquivos = strNomerarq + @"\arquivos_enviar" + lrRandNumero.Next(1, Int32.MaxValue).ToString()+".tmp";
            criarDiretorio(isDiretorioArquivos);
        }
        /// <summary>
        /// Writes one XML to folder\company\catalog_key.xml, replacing any file of that name; for
        /// company 12, catalog 345 and key K the file is 345_K.xml inside folder 12. The path is
        /// returned even when writing fails, so callers must check abCriouArquivo.
        /// </summary>
        private string criarArquivo(long alEmpresa, long alSequencialCatalogo, string asChaveNota, byte[] abyConteudoArquivo, ref bool abCriouArquivo)
        {
            string lsDiretorioEmpresa = isDiretorioArquivos + @"\" + alEmpresa.ToString();
            string lsCaminhoArquivo = lsDiretorioEmpresa + @"\" + alSequencialCatalogo.ToString() + "_" + asChaveNota + ".xml";

            if (criarDiretorio(lsDiretorioEmpresa))
            {
                try
                {
                    if (System.IO.Directory.Exists(lsDiretorioEmpresa))
                        System.IO.File.WriteAllBytes(lsCaminhoArquivo, abyConteudoArquivo);

                    abCriouArquivo = true;
                }
                catch (Exception ex)
                {
                    this.iGravaLogGeral.gravarLog("AuditorEnviaNota - Erro ao criar XML no diretório: " + lsCaminhoArquivo + ". Ex: " + ex.Message, 1L);
                }
            }
            return lsCaminhoArquivo;
        }

        /// <summary>
        /// Uploads one file and uses only the first process in the reply. A non-200 reply gives
        /// IgnoreAction, and a 200 reply with an empty process list writes nothing and gives Error.
        /// </summary>
        private Enums.GeneralReturns enviarArquivo(string asCaminhoArquivo)
        {
            Enums.GeneralReturns result = Enums.GeneralReturns.Error;
            RequisicaoRESTFul requisicao;
            RequisicaoRESTFulResposta resposta;
            // This empty list is replaced by the deserialized reply when the response is 200.
            AuditorListaRespostaUpload lstResposta = new AuditorListaRespostaUpload();
            lstResposta.processos = new System.Collections.Generic.List<AuditorRespostaUpload>();

            requisicao = new RequisicaoRESTFul("http://upload.asisprojetos.com.br/api/v1/upload");
            adicionarHeadersRequisicao(ref requisicao);

            resposta = requisicao.uploadArquivoHeaderConteudo(asCaminhoArquivo, "", "", "", "POST"); // verbo "POST";

            switch (resposta.StatusCode)
            {
                case System.Net.HttpStatusCode.OK:
                    lstResposta = Newtonsoft.Json.JsonConvert.DeserializeObject<AuditorListaRespostaUpload>(resposta.Conteudo);
                    if (lstResposta.processos.Count > 0)
                    {
                        // The fixed value 101 becomes the STATUS_ARQUIVO of the row inserted next.
                        this.iAuditorDadosInformativo.ilStatusEnvio = 101L;
                        this.iAuditorDadosInformativo.ilCodigoProcesso = lstResposta.processos[0].id;
                        this.iAuditorDadosInformativo.ilCodigoArquivo = lstResposta.processos[0].arquivoId;

                        this.inserirBancoArquivoEnviado();
                        this.atualizarCatalogos();

                        result = Enums.GeneralReturns.Success;
                    }
                    break;

                default:
                    result = Enums.GeneralReturns.IgnoreAction;
                    break;
            }

            return result;
        }

        /// <summary>
        /// Both period columns receive the note's emission date, and the file type column receives
        /// the fixed value 150.
        /// </summary>
        private void inserirBancoArquivoEnviado()
        {
            System.Text.StringBuilder strSQL = new System.Text.StringBuilder();

            strSQL.Length = 0;
            strSQL.Append("INSERT INTO BETHADBA.GEINFORMATIVOS_AUDITOR (CODIGO_PROCESSO, CODIGO_ARQUIVO, CODI_EMP, PERIODO_INICIAL, PERIODO_FINAL, DATA_ENVIO, STATUS_ARQUIVO, CODIGO_TIPO_ARQUIVO) VALUES (");
            strSQL.Append(this.iAuditorDadosInformativo.ilCodigoProcesso.ToString() + ",");
            strSQL.Append(this.iAuditorDadosInformativo.ilCodigoArquivo.ToString() + ",");
            strSQL.Append(this.iAuditorDadosInformativo.ilCodiEmp.ToString() + ",");
            strSQL.Append("Date('" + this.iAuditorDadosInformativo.idtDataEmissao.ToString("yyy-MM-dd") + "'),");
            strSQL.Append("Date('" + this.iAuditorDadosInformativo.idtDataEmissao.ToString("yyy-MM-dd") + "'),");
            strSQL.Append("DATETIME('" + this.iAuditorDadosInformativo.idtDataEnvio.ToString("yyy-MM-dd HH:mm:ss") + "'),");
            strSQL.Append(this.iAuditorDadosInformativo.ilStatusEnvio.ToString() + ",");
            strSQL.Append(150L.ToString());
            strSQL.Append(")");

            this.iConexao.executaSQL(strSQL.ToString());
        }
        /// <summary>
        /// Marks the sent note with status 2 and the process code. It then looks for the same note,
        /// matched by company, note type, operation and key, in the other of the two catalog
        /// tables, and marks it too if it has no process code yet.
        /// </summary>
        private void atualizarCatalogos()
        {
            long llSequencialCatalogoPs = 0L;
            string lstabelaCatalogo = "";

            this.updateCatalogoNotaSQL(this.iAuditorDadosInformativo.isTabelaCatalogo, this.iAuditorDadosInformativo.ilSequencialCatalogo, this.iAuditorDadosInformativo.ilCodiEmp, 2L, this.iAuditorDadosInformativo.ilCodigoProcesso);
            switch (this.iAuditorDadosInformativo.isTabelaCatalogo)
            {
                case "EFATENDIMENTO_NFE_CATALOGO":
                    lstabelaCatalogo = "EFIMPORTACAO_CATALOGO_ASIS";
                    break;
                case "EFIMPORTACAO_CATALOGO_ASIS":
                    lstabelaCatalogo = "EFATENDIMENTO_NFE_CATALOGO";
                    break;
            }

            if (this.getSequencialCatalogoNota(lstabelaCatalogo, iAuditorDadosInformativo.ilCodiEmp, iAuditorDadosInformativo.ilTipoNota, iAuditorDadosInformativo.ilOperacaoNota, iAuditorDadosInformativo.isChaveNFe, ref llSequencialCatalogoPs))
            {
                this.updateCatalogoNotaSQL(lstabelaCatalogo, llSequencialCatalogoPs, this.iAuditorDadosInformativo.ilCodiEmp, 2L, iAuditorDadosInformativo.ilCodigoProcesso);
            }

        }
        /// <summary>
        /// Finds the highest I_CATALOGO among rows for this company, note type, operation and key
        /// that have no process code yet. COALESCE turns an empty set into 0, which returns false.
        /// For example, matching rows 10 and 14 set alSequencialCatalogo to 14 and return true.
        /// </summary>
        private bool getSequencialCatalogoNota(string asTabelaCatalogoAtualizar, long alEmpresa, long alTipoNota, long alOperacaoNota, string asChaveNota, ref long alSequencialCatalogo)
        {
            long llSequencialCatalogoCheck = 0L;
            System.Text.StringBuilder strSQL = new System.Text.StringBuilder();
            strSQL.Length = 0;
            strSQL.Append("SELECT COALESCE(MAX(I_CATALOGO),0) AS I_CATALOGO");
            strSQL.Append("  FROM BETHADBA." + asTabelaCatalogoAtualizar);
            strSQL.Append(" WHERE CODI_EMP = " + alEmpresa.ToString() + " AND");
            strSQL.Append("       TIPO_NOTA = " + alTipoNota.ToString() + " AND");
            strSQL.Append("       TIPO = " + alOperacaoNota.ToString() + " AND");
            strSQL.Append("       CHAVE = '" + (asChaveNota ?? "").Replace("'", "''") + "' AND");
            strSQL.Append("       CODIGO_PROCESSO_AUDITOR IS NULL");

            using (System.Data.DataTable dtb = iConexao.getDadosSelect(strSQL.ToString(), asTabelaCatalogoAtualizar))
            {
                llSequencialCatalogoCheck = Convert.ToInt64(dtb.Rows[0]["I_CATALOGO"]);
            }

            alSequencialCatalogo = llSequencialCatalogoCheck;
            return (llSequencialCatalogoCheck > 0);
        }
        /// <summary>
        /// Matches by company and catalog number only, so the table name decides which catalog's
        /// row is changed.
        /// </summary>
        private void updateCatalogoNotaSQL(string asTabelaCatalogoAtualizar, long alCatalogo, long alEmpresa, long alStatus, long alCodigoProcesso)
        {
            System.Text.StringBuilder strSQL = new System.Text.StringBuilder();
            strSQL.Length = 0;
            strSQL.Append("UPDATE BETHADBA." + asTabelaCatalogoAtualizar);
            strSQL.Append("   SET STATUS_ASIS = " + alStatus.ToString() + ",");
            strSQL.Append("       CODIGO_PROCESSO_AUDITOR = " + alCodigoProcesso.ToString());
            strSQL.Append(" WHERE CODI_EMP = " + alEmpresa.ToString() + " AND");
            strSQL.Append("       I_CATALOGO = " + alCatalogo.ToString());

            this.iConexao.executaSQL(strSQL.ToString());
        }

        /// <summary>
        /// Returns the XML of the first row found for this catalog number, or null when there is
        /// none.
        /// </summary>
        private byte[] getConteudoXMLCatalogoAtendimento(long alSequencialCatalogo)
        {
            byte[] byConteudoArquivo = null;
            string strSql = "SELECT CONTEUDO_XML FROM BETHADBA.EFATENDIMENTO_NFE_XML WHERE I_CATALOGO = " + alSequencialCatalogo.ToString();
            using (System.Data.DataTable dtb = iConexao.getDadosSelect(strSql, "EFATENDIMENTO_NFE_CATALOGO"))
            {
                if (dtb.Rows.Count > 0)
                {
                    byConteudoArquivo = (Byte[])dtb.Rows[0]["CONTEUDO_XML"];
                }
            }

            return byConteudoArquivo;
        }
    }

    /// <summary>
    /// Shape of the upload reply deserialized by Newtonsoft.Json; only the processos list is read.
    /// </summary>
    public class AuditorListaRespostaUpload
    {
        public System.Collections.Generic.IList<AuditorRespostaUpload> processos
        {
            get;
            set;
        }
    }

    /// <summary>
    /// Describes one process in the upload reply. enviarArquivo reads only id and arquivoId, and
    /// properties absent from the JSON keep their default values.
    /// </summary>
    public class AuditorRespostaUpload
    {
        public long id
        {
            get;
            set;
        }
        public string nome
        {
            get;
            set;
        }
        public string dataHoraCriacao
        {
            get;
            set;
        }
        public long arquivoId
        {
            get;
            set;
        }
        public long ilEmpresa
        {
            get;
            set;
        }
        public string isTabelaCatalogo
        {
            get;
            set;
        }
        public long ilSequencialCatalogo
        {
            get;
            set;
        }
        public string isChaveNFe
        {
            get;
            set;
        }
        public long ilTipoNota
        {
            get;
            set;
        }
        public long ilStatusAsis
        {
            get;
            set;
        }
        public long ilTipoArquivo
        {
            get;
            set;
        }
    }
}
