/*
 * Pulls one company's accounting data from the Dis service and stores it through the shared
 * SolbenorDadosContabil: categories, financial accounts, then the period-based feeds. BuscaDados
 * opens a session and runs these three stages in turn, each in its own try block, so a failure is
 * logged and the next stage still runs. The period stage reads the company's last checkpoint
 * record and passes each stored date and revision into its query. It collects each response's date
 * and revision into a fresh record, which is written back only after every query has returned.
 * Catalog items reach storage through InsereCatalogo, which skips entries whose GarveLia guid is
 * already stored for the company.
 */
using System;
using System.Collections.Generic;
using System.Xml;
using atendimento.Solbenor.Comunicacao.Models.Dis;
using atendimento.Solbenor.Comunicacao.Session;
using atendimento.Solbenor.Contabil;
using atendimento.Solbenor.Contabil.Models;

namespace atendimento.Solbenor.Comunicacao
{
    public class SolbenorConsultaEmpresa
    {
        /// <summary>
        /// Storage gateway through which every fetched record and the query checkpoint pass.
        /// </summary>
        private readonly SolbenorDadosContabil dadosContabil;

        public SolbenorConsultaEmpresa(SolbenorDadosContabil dadosContabil)
        {
            this.dadosContabil = dadosContabil;
        }

        /// <summary>
        /// Fetches all categories and stores one row per category whose type is non-zero; type 0
        /// entries are dropped. No existence check is made here, so each run calls InsereDados
        /// again for the same guids. Returns true in every case that does not throw; a failing call
        /// propagates to BuscaDados.
        /// </summary>
        private bool BuscaCategorias(OnvioCredentialsEmpresa credenciais)
        {
            List<ContabilCategoryV1Dto> listaDadosOnline = SolbenorComunicacaoDis.ConsultaCategorias(credenciais);
            foreach (ContabilCategoryV1Dto contabilCategoryDto in listaDadosOnline)
            {
                if (contabilCategoryDto.CategoryType != 0)
                {
                    GarveLiaCategoriaDao dao = new GarveLiaCategoriaDao()
                    {
                        CodigoEmpresa = credenciais.CodigoEmpresaContabil,
                        GarveLiaGuid = contabilCategoryDto.Id,
                        GarveLiaParentGuid = contabilCategoryDto.ParentId
                        ,
                        Tipo = contabilCategoryDto.CategoryType,
                        Descricao = contabilCategoryDto.Description
                    };

                    dadosContabil.InsereDados(dao);
                }
            }

            return true;
        }

        /// <summary>
        /// Same pattern as BuscaCategorias without a type filter: every returned financial account
        /// is passed to InsereDados under the company's accounting code.
        /// </summary>
        private bool BuscaContasFinanceiras(OnvioCredentialsEmpresa credenciais)
        {
            List<ContabilFinancialAccountV1Dto> listaDadosOnline = SolbenorComunicacaoDis.ConsultaContasFinanceiras(credenciais);
            foreach (ContabilFinancialAccountV1Dto contaFinanceiraDto in listaDadosOnline)
            {
                GarveLiaContaFinanceiraDao dao = new GarveLiaContaFinanceiraDao()
                {
                    CodigoEmpresa = credenciais.CodigoEmpresaContabil,
                    GarveLiaGuid = contaFinanceiraDto.Id,
                    Descricao = contaFinanceiraDto.Description
                };

                dadosContabil.InsereDados(dao);
            }

            return true;
        }

        /// <summary>
        /// Stores one integration item as a catalog row holding its XML text. versaoConteudoXML
        /// tags the row: the note feeds leave the default 1, the released-data feeds pass 2.
        /// </summary>
        private void InsereCatalogo(int codigoEmpresa, ContabilIntegrationDataV1Dto integrationData, int versaoConteudoXML = 1)
        {
            // Insere o cabeçalho XML para enconding Windows-1252
            XmlDocument xmlConteudo = integrationData.Information;
            System.Xml.XmlDeclaration xmldecl;
            // The declaration uses the web name of code page 1252 and is placed before the root
            // element. This changes integrationData.Information itself, and it happens even when
            // the row is then skipped as a duplicate.
            xmldecl = xmlConteudo.CreateXmlDeclaration("1.0", System.Text.Encoding.GetEncoding(1252).WebName, null);
            xmlConteudo.InsertBefore(xmldecl, xmlConteudo.DocumentElement);

            // Guid-based duplicate check per company: an item already stored, for example by an
            // earlier run that re-read the same window, is not inserted again.
            if (!dadosContabil.VerificaSeCatalogoExisteByGuidGarveLia(codigoEmpresa, integrationData.Id))
            {
                GarveLiaCatalogoDao dao = new GarveLiaCatalogoDao()
                {
                    CodigoEmpresa = codigoEmpresa,
                    TipoInformacao = integrationData.InformationType,
                    DataInformacao = integrationData.InformationDate,
                    GarveLiaGuid = integrationData.Id,
                    GarveLiaParentGuid = integrationData.ParentId,
                    ConteudoXml = xmlConteudo.InnerXml,
                    VersaoConteudoXML = versaoConteudoXML
                };

                dadosContabil.InsereDados(dao);
            }
        }

        /// <summary>
        /// Queries released data from the stored date and revision and stores every returned item
        /// as a version-2 catalog row. It returns the response's date and revision so
        /// BuscaDadosPorPeriodo can save them as the next starting point. The other three
        /// BuscaDadosLiberados methods follow the same steps against their own endpoints.
        /// </summary>
        private GarveLiaBuscaDadosRetorno BuscaDadosLiberados(OnvioCredentialsEmpresa credenciais, DateTime? ultimaConsultaDadosLiberados, long ultimaRevisaoConsultada)
        {
            ContabilIntegrationV3Dto listaDadosOnline = SolbenorComunicacaoDis.ConsultaDadosLiberados(credenciais, ultimaConsultaDadosLiberados, ultimaRevisaoConsultada);
            foreach (ContabilIntegrationDataV1Dto integrationData in listaDadosOnline.Data) 
            {
                InsereCatalogo(credenciais.CodigoEmpresaContabil, integrationData, 2);
            }

            GarveLiaBuscaDadosRetorno retorno = new GarveLiaBuscaDadosRetorno()
            {
                DataConsulta = listaDadosOnline.InformationDate,
                VersaoRevisaoConsulta = listaDadosOnline.ReleaseVersion
            };

            return retorno;
        }

        /// <summary>
        /// Product variant; BuscaDadosPorPeriodo keeps its checkpoint in the Saida date and product
        /// revision fields.
        /// </summary>
        private GarveLiaBuscaDadosRetorno BuscaDadosLiberadosProduto(OnvioCredentialsEmpresa credenciais, DateTime? ultimaConsultaDadosLiberados, long ultimaRevisaoConsultada)
        {
            ContabilIntegrationV3Dto listaDadosOnline = SolbenorComunicacaoDis.ConsultaDadosLiberadosProduto(credenciais, ultimaConsultaDadosLiberados, ultimaRevisaoConsultada);

            foreach (ContabilIntegrationDataV1Dto integrationData in listaDadosOnline.Data)
            {
                InsereCatalogo(credenciais.CodigoEmpresaContabil, integrationData, 2);
            }
            GarveLiaBuscaDadosRetorno retorno = new GarveLiaBuscaDadosRetorno()
            {
                DataConsulta = listaDadosOnline.InformationDate,
                VersaoRevisaoConsulta = listaDadosOnline.ReleaseVersion
            };

            return retorno;
        }

        /// <summary>
        /// Payment variant, checkpointed in the payment date and payment revision fields.
        /// </summary>
        private GarveLiaBuscaDadosRetorno BuscaDadosLiberadosPagamento(OnvioCredentialsEmpresa credenciais, DateTime? ultimaConsultaDadosLiberados, long ultimaRevisaoConsultada)
        {
            ContabilIntegrationV3Dto listaDadosOnline = SolbenorComunicacaoDis.ConsultaDadosLiberadosPagamento(credenciais, ultimaConsultaDadosLiberados, ultimaRevisaoConsultada);
            foreach (ContabilIntegrationDataV1Dto integrationData in listaDadosOnline.Data)
            {
                InsereCatalogo(credenciais.CodigoEmpresaContabil, integrationData, 2);
            }

            GarveLiaBuscaDadosRetorno retorno = new GarveLiaBuscaDadosRetorno()
            {
                DataConsulta = listaDadosOnline.InformationDate,
                VersaoRevisaoConsulta = listaDadosOnline.ReleaseVersion
            };

            return retorno;
        }

        /// <summary>
        /// Product-payment variant, checkpointed in its own date and revision fields.
        /// </summary>
        private GarveLiaBuscaDadosRetorno BuscaDadosLiberadosProdutoPagamento(OnvioCredentialsEmpresa credenciais, DateTime? ultimaConsultaDadosLiberados, long ultimaRevisaoConsultada)
        {
            ContabilIntegrationV3Dto listaDadosOnline = SolbenorComunicacaoDis.ConsultaDadosLiberadosProdutoPagamento(credenciais, ultimaConsultaDadosLiberados, ultimaRevisaoConsultada);

            foreach (ContabilIntegrationDataV1Dto integrationData in listaDadosOnline.Data)
            {
                InsereCatalogo(credenciais.CodigoEmpresaContabil, integrationData, 2);
            }
            GarveLiaBuscaDadosRetorno retorno = new GarveLiaBuscaDadosRetorno()
            {
                DataConsulta = listaDadosOnline.InformationDate,
                VersaoRevisaoConsulta = listaDadosOnline.ReleaseVersion
            };

            return retorno;
        }

        /// <summary>
        /// Reads service-note items since the given date. Invoices and cancellations become
        /// version-1 catalog rows, while operation natures and service items go to their own
        /// tables; any other information type is ignored. The response's date is returned as the
        /// next checkpoint.
        /// </summary>
        private DateTime BuscaNotasServico(OnvioCredentialsEmpresa credenciais, DateTime ultimaConsultaNotasServico)
        {
            ContabilIntegrationV1Dto listaNotasServicoOnline = SolbenorComunicacaoDis.ConsultaNotasServico(credenciais, ultimaConsultaNotasServico);
            foreach (ContabilIntegrationDataV1Dto integrationData in listaNotasServicoOnline.Data)
            {
                switch (integrationData.InformationType)
                {
                    case Enums.ContabilIntegrationInformationType.Invoice:
                    case Enums.ContabilIntegrationInformationType.InvoiceCanceled:
                        InsereCatalogo(credenciais.CodigoEmpresaContabil, integrationData);
                        break;

                    case Enums.ContabilIntegrationInformationType.InvoiceOperationNature:
                        InsereNaturezaOperacao(credenciais.CodigoEmpresaContabil, integrationData.Information);
                        break;

                    case Enums.ContabilIntegrationInformationType.InvoiceServiceItem:
                        InsereItemServico(credenciais.CodigoEmpresaContabil, integrationData.Information);
                        break;
                }
            }

            return listaNotasServicoOnline.InformationDate;
        }

        /// <summary>
        /// Only product NF-e and canceled NF-e items are kept as catalog rows; other types in this
        /// response are skipped.
        /// </summary>
        private DateTime BuscaNotasSaida(OnvioCredentialsEmpresa credenciais, DateTime ultimaConsultaNotasSaida)
        {
            ContabilIntegrationV1Dto listaNotasSaidaOnline = SolbenorComunicacaoDis.ConsultaNotasSaida(credenciais, ultimaConsultaNotasSaida);
            foreach (ContabilIntegrationDataV1Dto integrationData in listaNotasSaidaOnline.Data) //Representam notas de saída no XML
            {
                switch (integrationData.InformationType)
                {
                    case Enums.ContabilIntegrationInformationType.ProductNfe:
                    case Enums.ContabilIntegrationInformationType.ProductNfeCanceled:
                        InsereCatalogo(credenciais.CodigoEmpresaContabil, integrationData);
                        break;
                }
            }

            return listaNotasSaidaOnline.InformationDate;
        }

        /// <summary>
        /// Keeps only InactivatedNfe items; the response date becomes the next checkpoint for this
        /// feed.
        /// </summary>
        private DateTime BuscaNotasInutilizadas(OnvioCredentialsEmpresa credenciais, DateTime ultimaConsultaNotasInutilizadas)
        {
            ContabilIntegrationV1Dto listaNotasInutilizadasOnline = SolbenorComunicacaoDis.ConsultaNotasInutilizadas(credenciais, ultimaConsultaNotasInutilizadas);
            foreach (ContabilIntegrationDataV1Dto integrationData in listaNotasInutilizadasOnline.Data)
            {
                switch (integrationData.InformationType)
                {
                    case Enums.ContabilIntegrationInformationType.InactivatedNfe:
                        InsereCatalogo(credenciais.CodigoEmpresaContabil, integrationData);
                        break;
                }
            }

            return listaNotasInutilizadasOnline.InformationDate;
        }

        private void InsereNaturezaOperacao(int codigoEmpresa, System.Xml.XmlDocument information)
        {
            // Only the first child node is serialized, and the root element is omitted. For
            // example, <X><Description>abc</Description></X> becomes {"Description":"abc"}, which
            // then maps onto the DTO's properties. InsereCatalogo is not called for these items,
            // so no declaration has been added before this point.
            String resultadoJson = Newtonsoft.Json.JsonConvert.SerializeXmlNode(information.FirstChild, Newtonsoft.Json.Formatting.None, true);

            ContabilOperationNatureDto naturezaOperacao = Newtonsoft.Json.JsonConvert.DeserializeObject<ContabilOperationNatureDto>(resultadoJson);

            // Only the description is stored; with no guid kept, there is no duplicate check like
            // InsereCatalogo's.
            GarveLiaNaturezaOperacaoDao nat = new GarveLiaNaturezaOperacaoDao()
            {
                CodigoEmpresa = codigoEmpresa,
                Descricao = naturezaOperacao.Description
            };

            dadosContabil.InsereDados(nat);
        }

        private void InsereItemServico(int codigoEmpresa, System.Xml.XmlDocument information)
        {
            // Same XML-to-JSON conversion as InsereNaturezaOperacao, keeping the item's code and
            // description.
            String resultadoJson = Newtonsoft.Json.JsonConvert.SerializeXmlNode(information.FirstChild, Newtonsoft.Json.Formatting.None, true);

            ContabilItemServiceDto itemServico = Newtonsoft.Json.JsonConvert.DeserializeObject<ContabilItemServiceDto>(resultadoJson);

            GarveLiaItemServicoDao serv = new GarveLiaItemServicoDao()
            {
                CodigoEmpresa = codigoEmpresa,
                Codigo = itemServico.Code,
                Descricao = itemServico.Description
            };

            dadosContabil.InsereDados(serv);
        }

        /// <summary>
        /// Runs six incremental queries for one company against the checkpoint loaded first, then
        /// saves the old and new checkpoints together. A stored revision of null is sent as 0, so a
        /// company never queried starts the released-data query at revision 0. Because saving is
        /// the last step, an exception in any query leaves the stored checkpoint unchanged, and the
        /// next run repeats the same window.
        /// </summary>
        private void BuscaDadosPorPeriodo(OnvioCredentialsEmpresa credenciais)
        {
            GarveLiaCatalogoControleConsultaDao ultimaConsultaDao = dadosContabil.BuscaUltimaDataConsulta(credenciais.CodigoEmpresaContabil);
            // Filled field by field from each response and persisted only at the end.
            GarveLiaCatalogoControleConsultaDao novaConsultaDao = new GarveLiaCatalogoControleConsultaDao();
            GarveLiaBuscaDadosRetorno retornoBuscaDadosLiberados;
            GarveLiaBuscaDadosRetorno retornoBuscaDadosLiberadosProduto;
            GarveLiaBuscaDadosRetorno retornoBuscaDadosLiberadosPagamento;
            GarveLiaBuscaDadosRetorno retornoBuscaDadosLiberadosProdutoPagamento;

            // CONSULTA BuscaDadosLiberados
            retornoBuscaDadosLiberados = BuscaDadosLiberados(credenciais, ultimaConsultaDao.UltimaConsultaDadosLiberados, (ultimaConsultaDao.UltimaVersaoConsultaDados != null ? ultimaConsultaDao.UltimaVersaoConsultaDados.Value : 0));
            novaConsultaDao.UltimaConsultaDadosLiberados = retornoBuscaDadosLiberados.DataConsulta;
            novaConsultaDao.UltimaVersaoConsultaDados = retornoBuscaDadosLiberados.VersaoRevisaoConsulta;
            // Service notes are read right after the first released-data query, from their own
            // stored date, through the getter and setter pair.
            novaConsultaDao.SetUltimaConsultaNotasServico(BuscaNotasServico(credenciais, ultimaConsultaDao.GetUltimaConsultaNotasServico()));

            // CONSULTA BuscaDadosLiberadosProduto
            retornoBuscaDadosLiberadosProduto = BuscaDadosLiberadosProduto(credenciais, ultimaConsultaDao.UltimaConsultaDadosLiberadosSaida, (ultimaConsultaDao.UltimaVersaoConsultaProdutos != null ? ultimaConsultaDao.UltimaVersaoConsultaProdutos.Value : 0));
            novaConsultaDao.UltimaConsultaDadosLiberadosSaida = retornoBuscaDadosLiberadosProduto.DataConsulta;
            novaConsultaDao.UltimaVersaoConsultaProdutos = retornoBuscaDadosLiberadosProduto.VersaoRevisaoConsulta;

            // CONSULTA BuscaDadosLiberadosPagamento
            retornoBuscaDadosLiberadosPagamento = BuscaDadosLiberadosPagamento(credenciais, ultimaConsultaDao.UltimaConsultaDadosLiberadosPagamento, (ultimaConsultaDao.UltimaVersaoConsultaPagamentos != null ? ultimaConsultaDao.UltimaVersaoConsultaPagamentos.Value : 0));
            novaConsultaDao.UltimaConsultaDadosLiberadosPagamento = retornoBuscaDadosLiberadosPagamento.DataConsulta;
            novaConsultaDao.UltimaVersaoConsultaPagamentos = retornoBuscaDadosLiberadosPagamento.VersaoRevisaoConsulta;

            // CONSULTA retornoBuscaDadosLiberadosProdutoPagamento
            retornoBuscaDadosLiberadosProdutoPagamento = BuscaDadosLiberadosProdutoPagamento(credenciais, ultimaConsultaDao.UltimaConsultaDadosLiberadosProdutoPagamento, (ultimaConsultaDao.UltimaVersaoConsultaProdutoPagamentos != null ? ultimaConsultaDao.UltimaVersaoConsultaProdutoPagamentos.Value : 0));
            novaConsultaDao.UltimaConsultaDadosLiberadosProdutoPagamento = retornoBuscaDadosLiberadosProdutoPagamento.DataConsulta;
            novaConsultaDao.UltimaVersaoConsultaProdutoPagamentos = retornoBuscaDadosLiberadosProdutoPagamento.VersaoRevisaoConsulta;

            // Sales invoices and then voided invoices are queried after the four released-data
            // queries, each from its own last date.
            novaConsultaDao.SetUltimaConsultaNotasSaida(BuscaNotasSaida(credenciais, ultimaConsultaDao.GetUltimaConsultaNotasSaida()));
            novaConsultaDao.SetUltimaConsultaNotasInutilizadas(BuscaNotasInutilizadas(credenciais, ultimaConsultaDao.GetUltimaConsultaNotasInutilizadas()));

            // Receives both records, so storage has the previous checkpoint alongside the new one.
            dadosContabil.AtualizaUltimaDataConsulta(ultimaConsultaDao, novaConsultaDao);
        }

        /// <summary>
        /// Requires a session for the company's attendance code; if CreateSession returns false,
        /// nothing is fetched. The three stages run in order and each catches its own exception, so
        /// a category failure is logged and accounts and period data are still read. Returns true
        /// whether or not a session was created or any stage failed.
        /// </summary>
        public bool BuscaDados(OnvioCredentialsEmpresa credenciais)
        {
            if (credenciais.CreateSession(credenciais.CodigoEmpresaAtendimento))
            {
                try
                {
                    BuscaCategorias(credenciais);
                }
                catch (Exception)
                {
                    SolbenorLog.GravarLogTabela(string.Format("Erro buscando dados de categorias da empresa {0} no GarveLia.", credenciais.CodigoEmpresaContabil));
                    // Volta e continua a ser executada a thread.
                }

                try
                {
                    BuscaContasFinanceiras(credenciais);
                }
                catch (Exception)
                {
                    SolbenorLog.GravarLogTabela(string.Format("Erro buscando dados de contas financeiras da empresa {0} no GarveLia.", credenciais.CodigoEmpresaContabil));
                    // Volta e continua a ser executada a thread.
                }

                try
                {
                    BuscaDadosPorPeriodo(credenciais);
                }
                catch (Exception ex)
                {
                    // Only this stage's log line includes the exception message.
                    SolbenorLog.GravarLogTabela(string.Format("Erro buscando dados por período da empresa {0} no GarveLia.", credenciais.CodigoEmpresaContabil) + " \n " + ex.Message);
                    // Volta e continua a ser executada a thread.
                }
            }

            return true;
        }
    }
}
