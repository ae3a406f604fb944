/*
 * XML-mapped model classes for question/answer and solution records and an error reply sit beside
 * a test-record holder and a class that works on one test record through an ODBC connection.
 * ObterItemTeste reads the first matching row into the private pSolucaoTeste item.
 * ObterDadosSegregados and ObterNomeTabelaOrigem then read that item, so they must be called after
 * a load to see real data. The scheduling methods assemble command text from appended fragments,
 * bind their arguments as strings and run the command through BD. The only state the methods share
 * is pSolucaoTeste, which each load replaces.
 */
using ConexoesDBODBC.Sybase;
using ConexoesDBODBC.Util;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using TorreTro.Modelo;
using System.Data;
using System.Text;
using System.Xml.Serialization;
using static TorreTro.Executor.ExecutorTesteEstrutura;

namespace TorreTro
{
    #region classes xml modelo Dominio Atendimentos

    /// <summary>
    /// XmlSerializer model for one question/answer record; the XmlRoot name is used only when this
    /// type is the document root.
    /// </summary>
    [XmlRoot(ElementName = "perguntaResposta")]
    public class PerguntaResposta
    {
        /// <summary>
        /// Every backing field is a string, so dates, flags and ids keep the exact text of the XML
        /// and are never parsed or validated here.
        /// </summary>
        private string idField;

        private string idFiscoField;

        private string idAssuntoField;

        private string perguntaField;

        private string respostaField;

        private string dataHoraField;

        private string replicaField;

        private string tipoAtendimentoField;

        private string dataAlteracaoField;

        private string statusField;

        private string dataVigenciaAteField;

        private string dataHoraInsercaoField;

        private string dataHoraAtualizacaoField;

        private string excluidoField;

        private string maiorDataHoraVersaoField;

        /// <summary>
        /// XmlSerializer matches element names case-sensitively, so an element spelled differently
        /// in the payload leaves the property null.
        /// </summary>
        [XmlElement(ElementName = "id")]
        public string Id
        {
            get
            {
                return idField;
            }
            set
            {
                idField = value;
            }
        }

        [XmlElement(ElementName = "idFisco")]
        public string IdFisco
        {
            get
            {
                return idFiscoField;
            }
            set
            {
                idFiscoField = value;
            }
        }

        [XmlElement(ElementName = "idAssunto")]
        public string IdAssunto
        {
            get
            {
                return idAssuntoField;
            }
            set
            {
                idAssuntoField = value;
            }
        }

        [XmlElement(ElementName = "pergunta")]
        public string Pergunta
        {
            get
            {
                return perguntaField;
            }
            set
            {
                perguntaField = value;
            }
        }

        [XmlElement(ElementName = "resposta")]
        public string Resposta
        {
            get
            {
                return respostaField;
            }
            set
            {
                respostaField = value;
            }
        }

        [XmlElement(ElementName = "dataHora")]
        public string DataHora
        {
            get
            {
                return dataHoraField;
            }
            set
            {
                dataHoraField = value;
            }
        }

        [XmlElement(ElementName = "replica")]
        public string Replica
        {
            get
            {
                return replicaField;
            }
            set
            {
                replicaField = value;
            }
        }

        [XmlElement(ElementName = "tipoAtendimento")]
        public string TipoAtendimento
        {
            get
            {
                return tipoAtendimentoField;
            }
            set
            {
                tipoAtendimentoField = value;
            }
        }

        [XmlElement(ElementName = "dataAlteracao")]
        public string DataAlteracao
        {
            get
            {
                return dataAlteracaoField;
            }
            set
            {
                dataAlteracaoField = value;
            }
        }

        [XmlElement(ElementName = "status")]
        public string Status
        {
            get
            {
                return statusField;
            }
            set
            {
                statusField = value;
            }
        }

        [XmlElement(ElementName = "dataVigenciaAte")]
        public string DataVigenciaAte
        {
            get
            {
                return dataVigenciaAteField;
            }
            set
            {
                dataVigenciaAteField = value;
            }
        }

        [XmlElement(ElementName = "dataHoraInsercao")]
        public string DataHoraInsercao
        {
            get
            {
                return dataHoraInsercaoField;
            }
            set
            {
                dataHoraInsercaoField = value;
            }
        }

        [XmlElement(ElementName = "dataHoraAtualizacao")]
        public string DataHoraAtualizacao
        {
            get
            {
                return dataHoraAtualizacaoField;
            }
            set
            {
                dataHoraAtualizacaoField = value;
            }
        }

        [XmlElement(ElementName = "excluido")]
        public string Excluido
        {
            get
            {
                return excluidoField;
            }
            set
            {
                excluidoField = value;
            }
        }

        [XmlElement(ElementName = "maiorDataHoraVersao")]
        public string MaiorDataHoraVersao
        {
            get
            {
                return maiorDataHoraVersaoField;
            }
            set
            {
                maiorDataHoraVersaoField = value;
            }
        }
    }

    /// <summary>
    /// Root wrapper that deserializes a document holding a sequence of perguntaResposta elements.
    /// </summary>
    [XmlRoot(ElementName = "perguntaRespostas")]
    public class PerguntaRespostas
    {

        private System.Collections.Generic.List<PerguntaResposta> perguntaRespostaField;

        /// <summary>
        /// XmlElement on a list makes each item a sibling perguntaResposta element directly under
        /// the root, with no extra wrapping element.
        /// </summary>
        [XmlElement(ElementName = "perguntaResposta")]
        public System.Collections.Generic.List<PerguntaResposta> PerguntaResposta
        {
            get
            {
                return perguntaRespostaField;
            }
            set
            {
                perguntaRespostaField = value;
            }
        }
    }

    /// <summary>
    /// Model for an error reply carrying a code and a message as plain text.
    /// </summary>
    [XmlRoot(ElementName = "retornoErro")]
    public class RetornoErro
    {
        private string codigoField;

        private string mensagemField;

        [XmlElement(ElementName = "codigo")]
        public string Codigo
        {
            get
            {
                return codigoField;
            }
            set
            {
                codigoField = value;
            }
        }

        [XmlElement(ElementName = "mensagem")]
        public string Mensagem
        {
            get
            {
                return mensagemField;
            }
            set
            {
                mensagemField = value;
            }
        }
    }

    /// <summary>
    /// XmlSerializer model for one solution record; counters, validity dates and the active flag
    /// are all kept as strings.
    /// </summary>
    [XmlRoot(ElementName = "perguntaSolucoes")]
    public class PerguntaSolucoes
    {
        private string idField;

        private string codigoField;

        private string sistemaField;

        private string moduloField;

        private string classificacaoField;

        private string proximaRevisaoField;

        private string validoDeField;

        private string validoAteField;

        private string perguntaField;

        private string tituloField;

        private string tipoField;

        private string tagsField;

        private string quantidadeAcessosField;

        private string quantidadeTotalAcessosField;

        private string idsTelasContabilField;

        private string ultimaAtualizacaoField;

        private string ativoField;

        [XmlElement(ElementName = "id")]
        public string Id
        {
            get
            {
                return idField;
            }
            set
            {
                idField = value;
            }
        }

        [XmlElement(ElementName = "codigo")]
        public string Codigo
        {
            get
            {
                return codigoField;
            }
            set
            {
                codigoField = value;
            }
        }

        [XmlElement(ElementName = "sistema")]
        public string Sistema
        {
            get
            {
                return sistemaField;
            }
            set
            {
                sistemaField = value;
            }
        }

        [XmlElement(ElementName = "modulo")]
        public string Modulo
        {
            get
            {
                return moduloField;
            }
            set
            {
                moduloField = value;
            }
        }

        [XmlElement(ElementName = "classificacao")]
        public string Classificacao
        {
            get
            {
                return classificacaoField;
            }
            set
            {
                classificacaoField = value;
            }
        }

        [XmlElement(ElementName = "proximaRevisao")]
        public string ProximaRevisao
        {
            get
            {
                return proximaRevisaoField;
            }
            set
            {
                proximaRevisaoField = value;
            }
        }

        [XmlElement(ElementName = "validoDe")]
        public string ValidoDe
        {
            get
            {
                return validoDeField;
            }
            set
            {
                validoDeField = value;
            }
        }

        [XmlElement(ElementName = "validoAte")]
        public string ValidoAte
        {
            get
            {
                return validoAteField;
            }
            set
            {
                validoAteField = value;
            }
        }

        [XmlElement(ElementName = "pergunta")]
        public string Pergunta
        {
            get
            {
                return perguntaField;
            }
            set
            {
                perguntaField = value;
            }
        }

        [XmlElement(ElementName = "titulo")]
        public string Titulo
        {
            get
            {
                return tituloField;
            }
            set
            {
                tituloField = value;
            }
        }

        [XmlElement(ElementName = "tipo")]
        public string Tipo
        {
            get
            {
                return tipoField;
            }
            set
            {
                tipoField = value;
            }
        }

        [XmlElement(ElementName = "tags")]
        public string Tags
        {
            get
            {
                return tagsField;
            }
            set
            {
                tagsField = value;
            }
        }

        /// <summary>
        /// The access counts are text, so any arithmetic on them needs parsing by the caller.
        /// </summary>
        [XmlElement(ElementName = "quantidadeAcessos")]
        public string QuantidadeAcessos
        {
            get
            {
                return quantidadeAcessosField;
            }
            set
            {
                quantidadeAcessosField = value;
            }
        }

        [XmlElement(ElementName = "quantidadeTotalAcessos")]
        public string QuantidadeTotalAcessos
        {
            get
            {
                return quantidadeTotalAcessosField;
            }
            set
            {
                quantidadeTotalAcessosField = value;
            }
        }

        [XmlElement(ElementName = "idsTelasContabil")]
        public string IdsTelasContabil
        {
            get
            {
                return idsTelasContabilField;
            }
            set
            {
                idsTelasContabilField = value;
            }
        }

        [XmlElement(ElementName = "ultimaAtualizacao")]
        public string UltimaAtualizacao
        {
            get
            {
                return ultimaAtualizacaoField;
            }
            set
            {
                ultimaAtualizacaoField = value;
            }
        }

        [XmlElement(ElementName = "ativo")]
        public string Ativo
        {
            get
            {
                return ativoField;
            }
            set
            {
                ativoField = value;
            }
        }
    }

    /// <summary>
    /// The root element name ends in a double s and must match the payload exactly for
    /// deserialization to succeed.
    /// </summary>
    [XmlRoot(ElementName = "perguntaSolucoess")]
    public class PerguntaSolucoess
    {
        private System.Collections.Generic.List<PerguntaSolucoes> perguntaSolucoesField;

        /// <summary>
        /// As in PerguntaRespostas, the items appear as repeated perguntaSolucoes elements with no
        /// container element.
        /// </summary>
        [XmlElement(ElementName = "perguntaSolucoes")]
        public System.Collections.Generic.List<PerguntaSolucoes> PerguntaSolucoes
        {
            get
            {
                return perguntaSolucoesField;
            }
            set
            {
                perguntaSolucoesField = value;
            }
        }
    }
    #endregion

    /// <summary>
    /// In-memory holder for one test record, filled column by column from a query row and read back
    /// through get/set pairs.
    /// </summary>
    public class ItemTesteSolucoes
    {
        /// <summary>
        /// Every field starts as an empty string, so getters on a fresh item return "" rather than
        /// null unless a caller sets null.
        /// </summary>
        private string idField = string.Empty;

        private string tituloField = string.Empty;

        private string perguntaField = string.Empty;

        private string solucaoField = string.Empty;

        private string tagsField = string.Empty;

        private string dataHoraField = string.Empty;

        public string GetId()
        {
            return idField;
        }

        public void SetId(string valor)
        {
            idField = valor;
        }

        public string GetTitulo()
        {
            return tituloField;
        }

        public void SetTitulo(string valor)
        {
            tituloField = valor;
        }

        public string GetPergunta()
        {
            return perguntaField;
        }

        public void SetPergunta(string valor)
        {
            perguntaField = valor;
        }

        public string GetSolucao()
        {
            return solucaoField;
        }

        public void SetSolucao(string valor)
        {
            solucaoField = valor;
        }

        public string GetTags()
        {
            return tagsField;
        }

        public void SetTags(string valor)
        {
            tagsField = valor;
        }

        public string GetDataHora()
        {
            return dataHoraField;
        }

        public void SetDataHora(string valor)
        {
            dataHoraField = valor;
        }

        /// <summary>
        /// Builds a new DadosDataHora on each call with the stored text as DataHora; changing the
        /// returned object does not change this item.
        /// </summary>
        public DadosDataHora ObterDataHoraAlteracao()
        {
            return new DadosDataHora
            {
                DataHora = GetDataHora()
            };
        }
    }

    /// <summary>
    /// Loads one test record, serializes it to JSON and manages the scheduling rows that drive the
    /// test.
    /// </summary>
    public class SolucoesTeste
    {
        #region variaveis Classes
        /// <summary>
        /// Connection used for every query and command; it is set once in the constructor and never
        /// replaced.
        /// </summary>
        private readonly MultiConexaoSybase BD;
        /// <summary>
        /// Current record shared by ObterItemTeste, which writes it, and ObterDadosSegregados and
        /// ObterNomeTabelaOrigem, which read it.
        /// </summary>
        private ItemTesteSolucoes pSolucaoTeste;

        #endregion

        #region Metodos e Funcoes
        /// <summary>
        /// Starts with an empty item so that the readers return empty strings instead of failing
        /// when no load has happened yet.
        /// </summary>
        public SolucoesTeste(MultiConexaoSybase p1)
        {
            BD = p1;
            pSolucaoTeste = new ItemTesteSolucoes();
        }

        /// <summary>
        /// Runs the query bound to the given control value and copies the first returned row into
        /// pSolucaoTeste.
        /// </summary>
        public void ObterItemTeste(long DieControle)
        {

            ODBCManager mt = new ODBCManager
            {
                CommandModel = gv.ComandoSolucaoTeste01(),
                TableName = gv.ClasseTabelaSolucoes(),
            };

            // The control value is bound as a named argument, not concatenated into the command
            // text.
            mt.AddArgumentsValue(gv.ParamControle(), DieControle);
            // The item is replaced before the query, so a query with no rows clears data from an
            // earlier load instead of leaving it in place.
            pSolucaoTeste = new ItemTesteSolucoes();
            // The DataTable is disposed when the block ends; only the copied strings outlive it.
            using (DataTable ds = BD.GetDataTable(mt, false))
            {
                // Rows after the first are ignored; with zero rows the item stays empty.
                if (ds.Rows.Count > 0)
                {
                    // ToString turns a DBNull cell into an empty string, while a missing column
                    // makes the indexer throw, and that exception is not caught here.
                    pSolucaoTeste.SetId(ds.Rows[0][gv.colunaid()].ToString());
                    pSolucaoTeste.SetTitulo(ds.Rows[0][gv.colunatitulo()].ToString());
                    pSolucaoTeste.SetPergunta(ds.Rows[0][gv.colunapergunta()].ToString());
                    pSolucaoTeste.SetSolucao(ds.Rows[0][gv.colunasolucao()].ToString());
                    pSolucaoTeste.SetTags(ds.Rows[0][gv.colunatag()].ToString());
                    pSolucaoTeste.SetDataHora(ds.Rows[0][gv.colunadatahora()].ToString());
                }
            }
        }

        /// <summary>
        /// Returns the loaded record as JSON, choosing the payload type by the flag, or an empty
        /// string when anything fails.
        /// </summary>
        public string ObterDadosSegregados(bool valor)
        {
            try
            {
                StrERP objTeste;
                // Both concrete types are assigned to StrERP, so the same population code fills
                // either one.
                if (valor)
                {
                    objTeste = new Teste.STokTesteSolucao();
                }
                else
                {
                    objTeste = new Teste.STokTesteNaoSolucao();
                }

                PopularDadosTeste(objTeste);
                // The JSON shape follows whatever members the chosen concrete type exposes, not
                // only the six assigned below.
                return JsonConvert.SerializeObject(objTeste);
            }
            catch
            {
                // Any exception, including one from population, yields "", which ChecarJSon
                // reports as empty, so a failure and an empty payload look alike to that check.
                return "";
            }
        }

        /// <summary>
        /// Copies the current item onto the payload; the item's id is written to the idfisco
        /// member.
        /// </summary>
        private void PopularDadosTeste(StrERP objTeste)
        {
            objTeste.idfisco = pSolucaoTeste.GetId();
            // A new DadosDataHora is created for each payload, so payloads never share the date
            // object.
            objTeste.dataHoraAlteracao = pSolucaoTeste.ObterDataHoraAlteracao();
            objTeste.titulo = pSolucaoTeste.GetTitulo();
            objTeste.pergunta = pSolucaoTeste.GetPergunta();
            objTeste.tags = pSolucaoTeste.GetTags();
            objTeste.solucao = pSolucaoTeste.GetSolucao();
        }

        /// <summary>
        /// Returns the id of the loaded record, which is an empty string before any load or after a
        /// load that found no rows.
        /// </summary>
        public string ObterNomeTabelaOrigem()
        {
            return pSolucaoTeste.GetId();
        }

        /// <summary>
        /// Reports whether text counts as empty JSON: blank text, an empty array or an empty object
        /// yields true.
        /// </summary>
        public bool ChecarJSon(string Texto)
        {
            // Null, "" and whitespace-only text count as empty without any parsing.
            if (string.IsNullOrWhiteSpace(Texto))
            {
                return true;
            }

            try
            {
                // JToken.Parse accepts any JSON value, so scalars such as 5 or "x" parse
                // successfully and reach the type checks.
                var obj = JToken.Parse(Texto);
                // "[]" and "[ ]" both parse to a JArray with no children and return true; "[1]"
                // has values and falls through.
                if (obj is JArray && !obj.HasValues)
                {
                    return true;
                }
                else if (obj is JObject && !obj.HasValues)
                {
                    return true;
                }
                // Non-empty arrays and objects land here, as do scalars and the literal null,
                // which parse to JValue rather than JArray or JObject.
                return false;
            }
            catch
            {
                // Malformed text such as "{" is reported as non-empty, not as empty.
                return false;
            }
        }

        /// <summary>
        /// Maps each of the two known names to the other; the string comparison is ordinal and
        /// case-sensitive.
        /// </summary>
        public string ObterTabelaWeb(string Tabela)
        {
            if (Tabela == gv.TabelaSolucoes())
            {
                return gv.WebPergunta();
            }
            else if (Tabela == gv.WebPergunta())
            {
                return gv.TabelaSolucoes();
            }
            // Any other name, including null, maps to an empty string.
            return "";
        }

        /// <summary>
        /// Inserts a scheduling row for the given document, control and ERP values.
        /// </summary>
        public void GravarAgendamentoTeste(long pDocto, long pControle, long pErp)
        {
            StringBuilder myCommandInsert = new StringBuilder();

            myCommandInsert.Length = 0;
            // The fragments are appended in a fixed order, and the text only forms a complete
            // command when that order is kept.
            myCommandInsert.Append(gv.OperacaoInsert());
            myCommandInsert.Append(gv.WhereDocto());
            myCommandInsert.Append(gv.WhereStatus());
            myCommandInsert.Append(gv.ComplementoComando());
            ODBCManager mt = new ODBCManager
            {
                CommandModel = myCommandInsert.ToString(),
                TableName = gv.TabelaIntegracao() //Table name.
            };
            // The long values are bound as their decimal text, for example 42 becomes "42".
            mt.AddArgumentsValue(gv.ParamErp(), pErp.ToString());
            mt.AddArgumentsValue(gv.ParamControle(), pControle.ToString());
            mt.AddArgumentsValue(gv.ParamDocto(), pDocto.ToString());
            // The command runs at once with no result returned; exceptions from the connection
            // propagate to the caller.
            BD.ExecuteCommand(mt, false);

        }


        /// <summary>
        /// Runs the pending-row delete, with the status value supplied as a bound argument.
        /// </summary>
        public void LimparAgendamentoTeste()
        {
            StringBuilder myCommandUpdate = new StringBuilder();
            myCommandUpdate.Length = 0;
            myCommandUpdate.Append(gv.DeleteSQLPendente());
            myCommandUpdate.Append(gv.WhereStatusPendente());
            ODBCManager mt = new ODBCManager
            {
                CommandModel = myCommandUpdate.ToString(),
                TableName = gv.TabelaAao()
            };
            // The status argument is always the text "-1", built from the negative literal.
            mt.AddArgumentsValue(gv.ParamStatus(), (-1).ToString());
            BD.ExecuteCommand(mt, false);
        }

        /// <summary>
        /// Builds and runs an update whose text depends on the target table, the status and the
        /// replica flag.
        /// </summary>
        public void AtualizarAgendamentoTeste(string Tabela, long pDocto, long pControle, long pStatus, long pErp, long? pforcarReplica)
        {
            string forcarReplica;
            StringBuilder myCommandUpdate = new StringBuilder();
            myCommandUpdate.Length = 0;
            // Only the web question table gets a replica marker; every other table takes a
            // different fragment below.
            if (Tabela == gv.WebPergunta())
            {
                // A null flag is treated as 1, so null and 1 pick ForcarSim and any other value,
                // such as 0 or 2, picks ForcarNao.
                if ((pforcarReplica ?? 1) == 1)
                {
                    forcarReplica = gv.ForcarSim();
                }
                else
                {
                    forcarReplica = gv.ForcarNao();
                }

                myCommandUpdate.Append(gv.AtualiDieWhere() + forcarReplica);
                myCommandUpdate.Append(gv.WhereDocto());
            }
            else
            {
                // For other tables the table name itself is concatenated onto the command text
                // right after the AtualiDieWhere fragment.
                myCommandUpdate.Append(gv.AtualiDieWhere() + Tabela);
                myCommandUpdate.Append(gv.WhereDocto());
            }

            // pStatus is only used here: status 2 on the web question table adds the exclusion
            // fragments between the document and status fragments.
            if (Tabela == gv.WebPergunta() && pStatus == 2)
            {
                myCommandUpdate.Append(gv.AndExclusao());
                myCommandUpdate.Append(gv.ChaveExclusao());
            }

            // The status fragment and the trailing complement close every variant of the command,
            // whichever branch ran above.
            myCommandUpdate.Append(gv.WhereStatus());
            myCommandUpdate.Append(gv.ComplementoComando());
            // The table name passed in is also the connection table, unlike
            // GravarAgendamentoTeste, which always uses TabelaIntegracao.
            ODBCManager mt = new ODBCManager
            {
                CommandModel = myCommandUpdate.ToString(),
                TableName = Tabela
            };
            // The ERP parameter carries pErp here;
            // GravarAgendamentoTeste binds pErp to the same parameter.
            mt.AddArgumentsValue(gv.ParamErp(), pErp.ToString());
            // Control and document values are bound as decimal text, as in GravarAgendamentoTeste.
            mt.AddArgumentsValue(gv.ParamControle(), pControle.ToString());
            mt.AddArgumentsValue(gv.ParamDocto(), pDocto.ToString());

            // Runs the assembled command directly; no rows or status are checked afterwards.
            BD.ExecuteCommand(mt, false);
        }
        #endregion
    }
}
