using System;
using System.Text;
using System.Data.Odbc;
using System.IO;
using System.Security.Cryptography;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Gravacao.config;
using System.Net.NetworkInformation;
using Negocio;
using DTO;
using System.Data;
using ConexoesDBODBC;
using Microsoft.Win32;
using Mensagens;

namespace atendimento.AtendimentoOnvio
{
    public class ControlePublicacaoDocumentos
    {
        // endereço para upload de documentos
        private const string ENDPOINT_UPLOAD = "api/storage/v1/projects/{folderId}/documents";

        // endereço para excluir documento
        private const string ENDPOINT_EXCLUIR = "api/storage/v1/trash/documents";

        // endereço para criar comentários
        private const string ENDPOINT_COMENTARIOS = "api/notes/v1/comments";

        private ArgumentosThread iArgumento;

        private MultiConexaoSybase iConexao;

        private ControleRequisicaoOnvio iControleRequisicaoOnvio;

        private GravaLog iGravaLog;

        private DadosAcaoOnvio iDadosAcaoOnvio;

        /// <summary>
        /// Construtor do PublicacaoDocumentos, seta os valores das variáveis para dentro do objeto
        /// </summary>
        /// <param name="aArgumento">Parâmetros gerais da thread</param>
        /// <param name="aConexao">Conexão com o banco de dados</param>
        /// <param name="aControleRequisicaoOnvio">Classe para controlar as requisições REST</param>
        /// <param name="aGravaLog">Classe para gerar o log</param>
        /// <param name="aDadosAcaoOnvio">Parâmetros da Ação a ser executada</param>
        public ControlePublicacaoDocumentos(ArgumentosThread aArgumento, MultiConexaoSybase aConexao, ControleRequisicaoOnvio aControleRequisicaoOnvio, GravaLog aGravaLog, DadosAcaoOnvio aDadosAcaoOnvio)
        {
            iArgumento = aArgumento;
            iConexao = aConexao;
            iControleRequisicaoOnvio = aControleRequisicaoOnvio;
            iGravaLog = aGravaLog;
            iDadosAcaoOnvio = aDadosAcaoOnvio;
        }

        /// <summary>
        /// Realiza os passos de publicação, retorna 1 se executar com sucesso ou códigos negativos em caso de erro
        /// </summary>
        /// <param name="asSelect">SELECT para obter os dados da tabela CAD_PASTAS_ARQUIVOS_ONVIO</param>
        /// <returns>
        /// Retorna 1 caso execute com sucesso
        /// Retorna 2 caso exista aviso sobre a publicação (documento com o mesmo nome)
        /// Retorna códigos negativos caso ocorra erro
        /// </returns>
        public long publicarDocumento(string asSelect)
        {
            long retorno;

            DataRow dataRowPublicacao = getDadosPublicacao(asSelect);

            // se encontrou os dados da publicação, realiza cada passo da publicação
            if (dataRowPublicacao != null)
            {
                // Validation runs before the upload because, when replacement is allowed, it
                // deletes the existing file from the folder first. Any result other than 1
                // (warning 2 or a negative code) skips the upload and the comment, and that value
                // is returned as is.
                retorno = validarPublicacao(dataRowPublicacao);
            }
            else
            {
                retorno = -1L;
                iDadosAcaoOnvio.isErro = "Registro do documento à ser publicado não encontrado no banco de dados";
            }

            // Realiza o upload do arquivo
            if (retorno == 1)
            {
                retorno = uploadArquivo(dataRowPublicacao);
            }

            //SE o upload do arquivo ocorrer com sucesso, faz os demais
            if (retorno == 1)
            {
                // The comment is only added after a successful upload. A failed comment still
                // returns its own code, even though the file is already published.
                retorno = adicionarComentario(dataRowPublicacao);
            }

            return retorno;
        }

        /// <summary>
        /// Busca um dados da tabela CAD_PASTAS_ARQUIVOS_ONVIO e retorna um DataRow com os dados do registro
        /// </summary>
        /// <param name="asSelect">SELECT com os dados do registro</param>
        /// <returns>DataRow com o registro obtido</returns>
        private DataRow getDadosPublicacao(string asSelect)
        {
            DataRow dataRow;

            using (DataTable dataTable = iConexao.getDadosSelect(asSelect, "Publicação"))
            {
                if (dataTable.Rows.Count > 0)
                {
                    dataRow = dataTable.Rows[0];
                }
                else
                {
                    dataRow = null;
                }
            }

            return dataRow;
        }


        /// <summary>
        /// Realiza a validação sobre os dados da publicação atual, se já existe arquivo na pasta do Conta Azul (onvio), se poderá substituir e etc.
        /// </summary>
        /// <param name="aDataRow">Tabela com os dados da publicação na tabela CAD_PASTAS_ARQUIVOS_ONVIO</param>
        /// <returns>
        /// Retorna 1 caso tudo esteja ok e a publicação deverá continuar, 
        /// Retorna 2 caso exista aviso e a publicação não deverá continuar (por exemplo, arquivo existente na pasta do Conta Azul (Onvio)
        /// Retorna códigos negativos caso ocorra erro
        /// </returns>
        private long validarPublicacao(DataRow aDataRow)
        {
            int nValor;
            
            long retorno;
            long codigoMensagem;
            bool aguarde;

            aguarde = false;
            retorno = 1L;
            codigoMensagem = 0L;

            // se a ação de busca os dados do arquivo detectou existência prévia do arquivo, valida se deve substituir, se pode substituir e etc
            if (iDadosAcaoOnvio.dtoRetornoPublicacao.FileExists)
            {
                // cria o objeto de acesso ao banco de dados
                InteracaoBanco interacaoBanco = new InteracaoBanco();
                interacaoBanco.iConexao = iConexao;
                interacaoBanco.iDadosAcao = iDadosAcaoOnvio;

                // se o arquivo atual (que existe na pasta no Conta Azul) está travado (em operação direto no Conta Azul), 
                // avisa sobre ele e não continua a publicação
                if (iDadosAcaoOnvio.dtoRetornoPublicacao.FileLocked)
                {
                    aguarde = true;
                    // A locked file is checked before SUBSTITUIR, so a locked file is never
                    // replaced even when replacement is allowed.
                    codigoMensagem = -110L;
                }
                // verifica se pode substituir o arquivo existente ou não
                else
                {
                    // obtém o valor da coluna 'SUBSTITUIR' para verificar se o documento pode ou não ser substiuído: 0 (não), 1 (sim)
                    nValor = Convert.ToInt16(aDataRow["SUBSTITUIR"].ToString());

                    // Substituir
                    if (nValor == 1)
                    {
                        // If the deletion fails, its negative code becomes the result, so the
                        // upload does not run and the old file stays.
                        retorno = excluirArquivo();
                    }
                    // Não Substituir - informa aviso ao usuário 
                    else
                    {
                        aguarde = true;
                        codigoMensagem = -109L;
                    }
                }

                // caso deva aguardar, exibe o aviso
                if (aguarde)
                {
                    // Both warning cases share this insert, differing only in codigoMensagem (-110
                    // locked, -109 not replaceable).
                    interacaoBanco.insereAviso(5, codigoMensagem, false , "");

                    // define o retorno 2 para aguardar
                    retorno = 2L;
                }
            }

            return retorno;
        }


        private long excluirArquivo()
        {
            long retorno;

            string json;
            json = new JObject
            {
                {"Id", iDadosAcaoOnvio.dtoRetornoPublicacao.FileId.Replace("-","")},
                {"ContainerId", iDadosAcaoOnvio.dtoRetornoPublicacao.FolderId.Replace("-","")},
                {"ContainerType", "Folders"},
            }.ToString();

            // Realiza requisição - Excluir o arquivo da pasta no Conta Azul (onvio) 
            Retorno rRetornoExcluirArquivo = iControleRequisicaoOnvio.enviarRequisicaoJson(ENDPOINT_EXCLUIR, json, RequisicaoRESTFul.EMethod.POST);
            if (rRetornoExcluirArquivo.sucesso)
            {
                retorno = 1L;
            }
            else if (rRetornoExcluirArquivo.codigoAdicional != 0L)
            {
                // The specific code from the request layer is preferred when it is non-zero.
                // Otherwise -1 is the generic failure.
                retorno = rRetornoExcluirArquivo.codigoAdicional;
            }
            else
            {
                retorno = -1L;
            }

            return retorno;
        }

        private long adicionarComentario(DataRow aDataRow)
        {
            long retorno;
            string json;
            string comentario;

            // obtém o comentário que deve ser registrado para o arquivo
            object value = aDataRow["OBSERVACAO"];

            // DataRow returns DBNull rather than null for an empty column. DBNull.ToString() is
            // empty, so the IsNullOrEmpty check below is what actually skips a missing OBSERVACAO.
            if (value != null)
            {
                comentario = value.ToString();

                if (!string.IsNullOrEmpty(comentario))
                {
                    // cria o objeto de comentário
                    JArray comments = new JArray();
                    comments.Add(new JObject
                            {
                                {"EntityId", iDadosAcaoOnvio.iGuidOnvio.ToString().Replace("-","")},
                                {"NoteData", comentario},
                                {"CreatedByProduct", "Contabil"},
                                {"NoteType", "Bluemoon.DMS"}
                            });

                    // The API expects the comment inside a "Comments" array, even for a single
                    // entry.
                    json = new JObject { { "Comments", comments } }.ToString();

                    // Realiza requisição - Adicionar o comentário ao arquivo no Conta Azul (onvio)
                    Retorno rRetornoUpload = iControleRequisicaoOnvio.enviarRequisicaoJson(ENDPOINT_COMENTARIOS, json, RequisicaoRESTFul.EMethod.POST);

                    if (rRetornoUpload.sucesso)
                    {
                        retorno = 1L;
                    }
                    else if (rRetornoUpload.codigoAdicional != 0L)
                    {
                        retorno = rRetornoUpload.codigoAdicional;
                    }
                    else
                    {
                        retorno = -1L;
                    }
                }
                else
                {
                    // Having no comment to add is not an error, so publication still counts as
                    // successful.
                    retorno = 1L;
                }
            }
            else
            {
                retorno = 1L;
            }

            return retorno;
        }


        private long uploadArquivo(DataRow aDataRow)
        {
            long retorno;

            byte[] byteArray;
            string nomeArquivo;
            string url;
            string propriedades;
            string endereco = "";

            // Starts as failure so that any path that does not reach the upload call reports -1.
            retorno = -1L;

            try
            {
                // Obtém o array de bytes do pdf
                object value = aDataRow["PDF"];
                byteArray = (byte[])value;
                // The PDF column holds base64 text stored as bytes. The bytes are read as UTF-8
                // text and then base64-decoded into the real PDF content.
                byteArray = FromBase64Stream(Encoding.UTF8.GetString(byteArray));

                // obtém o nome do arquivo que será salvo no Onvio
                nomeArquivo = aDataRow["NOME_ARQUIVO_ONVIO"].ToString();

                // Gera o endereço a ser enviado o arquivo
                url = ENDPOINT_UPLOAD.Replace("{folderId}", iDadosAcaoOnvio.dtoRetornoPublicacao.FolderId.Replace("-",""));

                // Gera nome provisório para o arquivo
                endereco = Path.GetTempFileName();
                // Escreve bytes do arquivo
                File.WriteAllBytes(endereco, byteArray);

                // verifica se existe data de vencimento
                if (aDataRow["VENCIMENTO"] != null && !(aDataRow["VENCIMENTO"] is System.DBNull))
                {
                    // cria o stream de dados
                    JObject customFields = new JObject();
                    // The invariant culture keeps the separators fixed regardless of the machine's
                    // regional settings. The result has the shape yyyy-MM-ddTHH:mm:ss.fffZ, with
                    // midnight written as T00:00:00.000Z.
                    customFields.Add("dueDate", Convert.ToDateTime(aDataRow["VENCIMENTO"]).ToString("yyyy-MM-ddTHH:mm:ss.fffZ", System.Globalization.CultureInfo.InvariantCulture));
                    // This is a raw multipart section, with headers, a blank line, the JSON body
                    // and a blank line, passed to the upload call. An empty string means no custom
                    // fields part is sent.
                    propriedades = "Content-Disposition: form-data; name=\"customfields\"" + Environment.NewLine;
                    propriedades += "Content-Type: application/json" + Environment.NewLine + Environment.NewLine;
                    propriedades += customFields + Environment.NewLine + Environment.NewLine;
                }
                else
                {
                    propriedades = "";
                }

                // realiza a chamada para realizar o upload do arquivo
                retorno = iControleRequisicaoOnvio.uploadArquivo(endereco, nomeArquivo, url, propriedades);

                // Exclui o arquivo temporário que foi enviado para o Conta Azul (onvio)
                try
                {
                    File.Delete(endereco);
                }
                catch (Exception ex2)
                {
                    iGravaLog.gravarLog("Erro ao excluir o arquivo temporário '" + endereco + "' da publicação: " + ex2.Message, 1L, 0L);
                }
            }
            catch (Exception ex)
            {
                // Any exception while reading the row, decoding or writing the file ends as -1,
                // with the message written to the log.
                iGravaLog.gravarLog("Erro ao processar a publicação: " + ex.Message, 1L, 0L);
                retorno = -1L;
            }

            return retorno;
        }

        /// <summary>
        /// Converte a string em base64 passada para um array de bytes para ser incluído no arquivo temporário
        /// </summary>
        /// <param name="asBase64">String em base64</param>
        /// <returns>Array de bytes do conteúdo enviado</returns>
        private byte[] FromBase64Stream(string asBase64)
        {
            byte[] retorno;

            using (var output = new MemoryStream())
            {
                using (var cs = new CryptoStream(output, new FromBase64Transform(), CryptoStreamMode.Write))
                {
                    using (var sw = new StreamWriter(cs))
                    {
                        sw.Write(asBase64);
                        sw.Flush();
                        cs.FlushFinalBlock();
                        retorno = output.ToArray();
                    }
                }
            }

            return retorno;
        }
    }
}
