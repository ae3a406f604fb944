using System;
using atendimento.AtendimentoOnvio.Publicacao.PortalEmpregado;
using atendimento.AtendimentoOnvio.Publicacao.Util;
using atendimento.AtendimentoOnvio.Publicacao.DranenexProcessos;

namespace atendimento.AtendimentoOnvio.Publicacao
{
    /// <summary>
    /// classe responsável por dar suporte para a publicação de documentos no Onvio
    /// </summary>
    public class ControlePublicacaoDocumentos
    {
        /// <summary>
        /// These values match the DESTINO_PUBLICACAO column of the publication row.
        /// </summary>
        public const int DOCUMENTS = 1;
        public const int PORTAL_EMPREGADO = 2;
        public const int DRANENEX_PROCESSOS = 3;

        private ArgumentosThread iArgumento;

        private ConexoesDBODBC.MultiConexaoSybase iConexao;
        private ControleRequisicaoOnvio iControleRequisicaoOnvio;
        private GravaLog iGravaLog;
        private DadosAcaoOnvio iDadosAcaoOnvio;

        /// <summary>
        /// construtor da classe de controle da publicação de documentos
        /// </summary>
        /// <param name="aArgumento">argumentos de execução escolhidos na thread</param>
        /// <param name="aConexao">conexão com o banco de dados para gravação de dados</param>
        /// <param name="aControleRequisicaoOnvio">objeto de controle das requisições para o onvio</param>
        /// <param name="aGravaLog">objeto para log de requisições</param>
        /// <param name="aDadosAcaoOnvio">dados da ação de envio ao Onvio</param>
        public ControlePublicacaoDocumentos(
            ArgumentosThread aArgumento,
            ConexoesDBODBC.MultiConexaoSybase aConexao,
            ControleRequisicaoOnvio aControleRequisicaoOnvio,
            GravaLog aGravaLog,
            DadosAcaoOnvio aDadosAcaoOnvio)
        {
            this.iArgumento = aArgumento;
            iConexao = aConexao;
            iControleRequisicaoOnvio = aControleRequisicaoOnvio;
            iGravaLog = aGravaLog;
            iDadosAcaoOnvio = aDadosAcaoOnvio;
        }

        /// <summary>
        /// método que inicia o processo de publicação do documento
        /// </summary>
        /// <param name="asSelect">select de busca de documentos</param>
        /// <returns>sucesso ou erro</returns>
        public atendimento.Enums.GeneralReturns publicarDocumento(string asSelect)
        {
            atendimento.Enums.GeneralReturns liRetorno;
            long liTipoDestinoPublicacao;
            System.Data.DataRow ldrDadosPublicacao = getDadosPublicacao(asSelect);
            if (ldrDadosPublicacao != null)
            {
                // Convert.ToInt16 throws if the column is empty, non-numeric, or outside the Int16
                // range.
                liTipoDestinoPublicacao = Convert.ToInt16(ldrDadosPublicacao["DESTINO_PUBLICACAO"].ToString());
                ControlePublicar lcontroleObjetoPublicacao;
                switch (liTipoDestinoPublicacao)
                {
                    case DOCUMENTS:
                        lcontroleObjetoPublicacao = new Documents.ControlePublicarDocuments(
                            iControleRequisicaoOnvio,
                            iGravaLog,
                            iDadosAcaoOnvio,
                            iConexao,
                            DOCUMENTS);
                        break;
                    case PORTAL_EMPREGADO:
                        lcontroleObjetoPublicacao = new ControlePublicarPortalEmpregado(
                            iGravaLog,
                            iControleRequisicaoOnvio,
                            iDadosAcaoOnvio,
                            PORTAL_EMPREGADO);
                        break;
                    case DRANENEX_PROCESSOS:
                        lcontroleObjetoPublicacao = new ControlePublicarDranenexProcessos(
                            iGravaLog,
                            iDadosAcaoOnvio,
                            iConexao,
                            DRANENEX_PROCESSOS);
                        break;
                    default:
                        lcontroleObjetoPublicacao = null;
                        break;
                }
                if (lcontroleObjetoPublicacao != null)
                {
                    liRetorno = lcontroleObjetoPublicacao.publicarDocumento(ldrDadosPublicacao);
                }
                else
                {
                    liRetorno = atendimento.Enums.GeneralReturns.Error;
                    iDadosAcaoOnvio.isErro = "Tipo de publicação invalido";
                }
            }
            else
            {
                liRetorno = atendimento.Enums.GeneralReturns.Error;
                iDadosAcaoOnvio.isErro = "Registro do documento à ser publicado não encontrado no banco de dados";
            }
            return liRetorno;
        }


        /// <summary>
        /// Busca os dados da publicação
        /// </summary>
        /// <param name="asSelect">select de busca do documento</param>
        /// <returns>primeira linha encontrada ou null</returns>
        private System.Data.DataRow getDadosPublicacao(string asSelect)
        {
            System.Data.DataRow ldrRetorno;
            // Extra rows are ignored, and only the first is published.
            using (var ldtDados = iConexao.getDadosSelect(asSelect, "Publicação"))
            {
                if (ldtDados.Rows.Count > 0)
                {
                    ldrRetorno = ldtDados.Rows[0];
                }
                else
                {
                    ldrRetorno = null;
                }

            }
            return ldrRetorno;
        }
    }
}
