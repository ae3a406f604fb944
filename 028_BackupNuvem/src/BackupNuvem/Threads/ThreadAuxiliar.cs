namespace BackupNuvem.Threads
{
    using System;
    using ConexoesDBODBC;
    using BackupNuvem;
    using BackupNuvem.Comum;
    using BackupNuvem.Banco;
    using System.Data;
    using System.Threading;
    using System.IO;
    using Internet;
    using Newtonsoft.Json;
    using global::ServicoBackupNuvem;

    /// <summary>Thread auxiliar do serviço. Verifica periodicamente se não existe nova versão ou agendamentos novos.</summary>
    public class ThreadAuxiliar : ThreadBaseConexao
    {
        /// <summary>URL para requisição ao SGD para obter a versão mais atual.</summary>
        private const string URL_SGD_ATUALIZACAO = "http://app04.updates.example/linkAtualizacao.jsp?tipo=4&sistemaVersao=1&versao=";
        #region Variáveis

        /// <summary>Objeto para acessar as tabelas de configuração do serviço (controle).</summary>
        private ControleBanco           iControleBanco;
        /// <summary>Separado para controlar o download do arquivo sem atrapalhar o restante.</summary>
        private Internet.Download       iInternetDownload;
        /// <summary>Objeto para controlar os agendamentos de backup.</summary>
        private FuncoesBancoBackup    iControleAgendamentos;
        /// <summary>URL utilizada para consultar a versão mais atual do EXE de backup.</summary>
        private string isURLAtualizacao;

        #endregion

        #region construtores

        /// <summary>Construtor da ThreadAuxiliar. Chama o construtor da ThreadBaseConexao.</summary>
        /// <param name="asNomeThread">Nome da Thread secundária.</param>
        public ThreadAuxiliar(string asNomeThread) : base(asNomeThread, 1) { }

        #endregion

        #region métodos

        /// <summary>Retorna URL de atualização localizada no registro do windows 
        /// e, caso não exista, retorna a URL padrão do SGD.</summary>
        /// <returns>Retorna URL de atualização do EXE.</returns>
        private string GetURLAtualizacao()
            {
                string psURLAtualizacao   = "";
                string rsURLAtualizacao   = "";

                psURLAtualizacao   = RegistroSistema.LerValor("url_atualizacao", 1);
               
                //So tenta atualizar pela URL do registro quando enviada através do arquivo de configuração do backup.
                if (!String.IsNullOrEmpty(psURLAtualizacao))
                {
                    rsURLAtualizacao = psURLAtualizacao;
                }
                else
                {
                    rsURLAtualizacao = URL_SGD_ATUALIZACAO;  //URL padrão
                } 

                return rsURLAtualizacao;
            }

        /// <summary>Necessita ser sobrecarregado nas classes filhas, pois nas classes filhas o tempo de cada ciclo, usuario e senha 
        /// do banco podem ser diferentes.</summary>
        public override void OnStart()
        {
            isConexao            = DadosAplicacao.isConexao;
            isUsuario            = "USUARIO_BACKUP_NUVEM";
            isSenha              = "<DB_PASSWORD>";
            SetInterval(SecondsPerDay);
            ibConectaNoCiclo     = true; //a thread deve primeiro realizar a conexão A CADA CICLO.
            isURLAtualizacao = GetURLAtualizacao();
        }

        /// <summary>Métodos que será executado depois da primeira conexão, quando a thread tiver abrindo a conexão a cada ciclo. 
        /// Não necessita ser sobrecarregado, visto que nem todas as threads pode necessitar desse comportamento.</summary>
        public override void depoisPrimeiraConexao()
        {
            this.iControleBanco         = new ControleBanco(this.iConexao);
            this.iInternetDownload      = new Internet.Download();
            this.iInternetDownload.metodoRequest = "GET";
            this.iControleAgendamentos  = new FuncoesBancoBackup(this.iConexao);
        }

        /// <summary>Métodos que será executado depois da conexão, mas antes de settar o contexto do banco para a conexão da thread. 
        /// Não necessita ser sobrecarregado, visto que nem todas as threads pode necessitar desse comportamento.</summary>
        public override void Execute()
        {
            //raizes e filiais deleta todos agendamentos em aberto. Muitas vezes o contábil é jogado para uma filial que não estava nos agendamentos.
            this.iControleAgendamentos.GerarAgenda();

            //Tarefas mais simples que a cada ciclo precisam ser executadas
            this.iControleAgendamentos.EnviarAgenda();
            this.limparLogs();
            this.verificaVersaoNovaDisponivel();
            this.atualizarSituacaoContratoCliente();
        }

        /// <summary>Método para solicitar a parada da thread. Necessita ser sobrecarregado nas classes filhas e quando sobrecarregado
        /// necessita chamar esse método.</summary>
        public override void Stop()
        {
            if (iInternetDownload != null)
                iInternetDownload.Abortar = true;
            base.Stop();
        }

        /// <summary>Método para Deletar dados antigos do BETHADBA.GEBACKUP_NUVEM_LOGS.</summary>
        private void limparLogs()
        {
            string sSQL;

            sSQL = "DELETE FROM BETHADBA.GEBACKUP_NUVEM_LOGS WHERE TIPO = " + 1 + " AND DATA_HORA < " + Utils.getDateTimeFormatoBanco(DateTime.Now.AddDays(-15));
            this.iConexao.executaSQL(sSQL);

            sSQL = "DELETE FROM BETHADBA.GEBACKUP_NUVEM_LOGS WHERE TIPO = " + 0 + " AND DATA_HORA < " + Utils.getDateTimeFormatoBanco(DateTime.Now.AddDays(-30));
            this.iConexao.executaSQL(sSQL);

            sSQL = "DELETE FROM BETHADBA.GEBACKUP_NUVEM_LOGS WHERE TIPO = " + -1 + " AND DATA_HORA < " + Utils.getDateTimeFormatoBanco(DateTime.Now.AddDays(-60));
            this.iConexao.executaSQL(sSQL);
        }

        /// <summary>Método para Verificar nova versão do programa.</summary>
        private void verificaVersaoNovaDisponivel()
        {     
            try
            {
                inserirLogThread("Verificar nova versão disponível...");

                Retorno                 rRetorno;
                DadosVersao             rDadosVersao;
                DadosArquivoDownload    rDadosArquivoDownload   = new DadosArquivoDownload();

                rDadosVersao   = this.iControleBanco.getDadosVersao();

                DadosInternet rDadosInternet = this.iControleBanco.getDadosInternet();

                if (rDadosInternet != null)
                    iInternetDownload.Proxy = rDadosInternet.webProxy();

                if (rDadosVersao != null && rDadosVersao.novaVersaoBaixada == 0)
                {
                    rRetorno = this.isExisteVersaoNova(rDadosArquivoDownload);
                    if (rRetorno.ibSucesso)
                        rRetorno = deletarArquivoInstalacao();
                    if (rRetorno.ibSucesso)
                        rRetorno = this.realizaDownload(rDadosArquivoDownload);
                    if (rRetorno.ibSucesso)
                        rDadosVersao.novaVersaoBaixada = 1;
                    if (!rRetorno.ibSucesso)
                        this.inserirLogThread(rRetorno.isMensagemRetorno);
                }
                else
                {
                    this.inserirLogThread("Linha na tabela de controle de versão ausente.");
                }

                this.iControleBanco.salvarDadosVersao(rDadosVersao);

            }
            catch(Exception erro)
            {
                this.inserirLogThread("Erro ao verificar nova versão disponível", erro);
            }

        }

        /// <summary>Método que verifica se é possível fazer download do arquivo.</summary>
        /// <param name="aDadosArquivoDownload">Os parâmetros serão preenchidos e retornados por referência.</param>
        /// <returns>true caso seja possível realizar o download.</returns>
        /// <remarks>Quando possível realizar o download, todos os parâmetros referentes ao download serão preenchidos.</remarks>
        private Retorno isExisteVersaoNova(DadosArquivoDownload aDadosArquivoDownload)
        {
            int     iPosicao;
            string  sPackage_nfse, sPackage_folha, sVersao, sAssis_nfse, sAssis_folha;
            Retorno rRetorno;

            try
            {
                
                using (DataTable dt = this.iConexao.getDadosSelect("SELECT VSIS_CONTABIL, VSIS_FOLHA, ASIS_CONTABIL, ASIS_FOLHA FROM BETHADBA.GEPROP", "GEPROP"))
                {
                    sPackage_folha   = dt.Rows[0]["VSIS_CONTABIL"].ToString();
                    sPackage_nfse    = dt.Rows[0]["VSIS_FOLHA"].ToString();
                    sAssis_folha     = Convert.ToInt32(dt.Rows[0]["ASIS_CONTABIL"].ToString()).ToString("00");
                    sAssis_nfse      = Convert.ToInt32(dt.Rows[0]["ASIS_FOLHA"].ToString()).ToString("00");
                }            
    
                if (Utils.compararString(sPackage_folha, sPackage_nfse) > 0)
                {
                    sVersao = sPackage_folha + sAssis_folha;
                }
                else if (Utils.compararString(sPackage_folha, sPackage_nfse) < 0)
                {
                    sVersao = sPackage_nfse + sAssis_nfse;
                }
                else if (Utils.compararString(sAssis_folha , sAssis_nfse) > 0)
                {
                    sVersao = sPackage_folha + sAssis_folha; 
                }
                else
                {
                    sVersao = sPackage_nfse + sAssis_nfse;
                }
                
                sVersao = sVersao.Replace(".", "").Replace("-", "");              

                //Faz requisição do link da atualização
                rRetorno = funcoesWeb.Obter(this.isURLAtualizacao + sVersao);

                if (rRetorno.ibSucesso)
                {
                    if (!String.IsNullOrEmpty(rRetorno.isMensagemRetorno.Trim()))
                    {
                        //Espera que a resposta seja "versao|link"
                        if (rRetorno.isMensagemRetorno.Contains("|"))
                        {
                            aDadosArquivoDownload.isVersao = rRetorno.isMensagemRetorno.Split('|')[0];
                            aDadosArquivoDownload.isLink = rRetorno.isMensagemRetorno.Split('|')[1];

                            //Verifica se o padrão da resposta.
                            if (aDadosArquivoDownload.isLink.Contains("/"))
                            {
                                iPosicao = aDadosArquivoDownload.isLink.LastIndexOf("/") + 1;
                                aDadosArquivoDownload.isNomeArquivo = aDadosArquivoDownload.isLink.Substring(iPosicao, (aDadosArquivoDownload.isLink.Length - iPosicao));

                                //O nome do arquivo precisa ser um nome simples, gravado dentro do diretório da aplicação.
                                if (String.IsNullOrEmpty(aDadosArquivoDownload.isNomeArquivo)
                                    || aDadosArquivoDownload.isNomeArquivo == "." || aDadosArquivoDownload.isNomeArquivo == ".."
                                    || Path.GetFileName(aDadosArquivoDownload.isNomeArquivo) != aDadosArquivoDownload.isNomeArquivo)
                                {
                                    rRetorno.ibSucesso = false;
                                    rRetorno.isMensagemRetorno = "Formato do retorno do SGD inválido: " + rRetorno.isMensagemRetorno;
                                }
                                //Versão do link precisa ser maior que a versão do exe.
                                else if (Utils.compararString(aDadosArquivoDownload.isVersao, DadosAplicacao.getVersaoAtualSimples()) > 0)
                                {
                                    rRetorno.ibSucesso = true;
                                }
                                else
                                {
                                    rRetorno.ibSucesso = false;
                                    rRetorno.isMensagemRetorno = "Versão instalada já é a mais atual.";
                                }
                            }
                            else
                            {
                                rRetorno.ibSucesso = false;
                                rRetorno.isMensagemRetorno = "Formato do retorno do SGD inválido: " + rRetorno.isMensagemRetorno;
                            }
                        }
                        else
                        {
                            rRetorno.ibSucesso = false;
                            rRetorno.isMensagemRetorno = "Formato do retorno do SGD inválido: " + rRetorno.isMensagemRetorno;
                        }
                    }
                    else
                    {
                        rRetorno.ibSucesso = false;
                        rRetorno.isMensagemRetorno = "Resposta do SGD inválida";
                    }
                }

            }
            catch(Exception erro)
            {
                rRetorno = ControleLog.novoRetornoErroComLog(this.iConexao, "Erro ao buscar link de atualização do SGD", erro);
            }
            return rRetorno;
        }

        /// <summary>Método que deleta o instalador do computador do backup para ser baixado novamente.</summary>
        private Retorno deletarArquivoInstalacao()
        {
            try
            {
                if (File.Exists(DadosAplicacao.isDiretorioAplicacao + @"\InstalaAgenteBackup.exe"))
                    File.Delete(DadosAplicacao.isDiretorioAplicacao + @"\InstalaAgenteBackup.exe");

                return new Retorno(true);
            }
            catch(Exception erro)
            {
                return ControleLog.novoRetornoErroComLog(this.iConexao, "Erro ao excluir arquivo antigo da instalação", erro);
            }
        }

        /// <summary>Método que realiza a requisição dew download para obter o arquivo no SGD.</summary>
        private Retorno realizaDownload(DadosArquivoDownload aDadosArquivoDownload)
        {
            string  psCaminhoParaSalvar;
            Retorno rRetorno;
            rRetorno = new Retorno();
            
            psCaminhoParaSalvar = DadosAplicacao.isDiretorioAplicacao + @"\" + aDadosArquivoDownload.isNomeArquivo;

            this.inserirLogThread("Iniciando download da versão " + aDadosArquivoDownload.isVersao);
            iInternetDownload.IniciaDownload(aDadosArquivoDownload.isLink, psCaminhoParaSalvar, new Internet.Download.CallBackAtualizaPercentual(atualizaPorcentagemDownload)
                                            , new Internet.Download.CallBackAtualizaVelocidade(atualizaVelocidadeDownload), new Internet.Download.CallBackErro(mensagemErroLog));

            while (!iInternetDownload.Abortar && !iInternetDownload.Aguardar && iInternetDownload.Status == 0) { Thread.Sleep(100); }

            switch (iInternetDownload.Status)
            {
                case 1:
                    this.inserirLogThread("Download concluído.");
                    rRetorno.ibSucesso = true;
                    break;
                case 2:
                    this.inserirLogThread("Download com erro.");

                    break;
                case 0:
                    this.inserirLogThread("Download abortado.");
                    break;
            }

            iInternetDownload.reiniciaVariaveis();

            return rRetorno;
           
        }

        /// <summary>Call back para atualizar no progresso do download do arquivo.</summary>
        public void atualizaPorcentagemDownload(int aiPorcentagem)
        {
            this.inserirLogThread("Porcentagem do download: " + aiPorcentagem);
        }

        /// <summary>Call back para atualizar velocidade do download do arquivo.</summary>
        public void atualizaVelocidadeDownload(int aiVelocidade)
        {
        }

        /// <summary>Call back para erro no download do arquivo.</summary>
        public void mensagemErroLog(string asMensagemLog, int aiTipo)
        {
            this.inserirLogThread("Erro ao realizar download: " + asMensagemLog);
        }

        public void atualizarSituacaoContratoCliente()
        {
            Retorno rRetorno;
            BackupUtils rBackupUtil = new BackupUtils(this.iConexao);

            rRetorno =rBackupUtil.verificarLiberacao();

            if (rRetorno.ibSucesso)
            {
                DadosCliente rDadosCliente; 

                rDadosCliente = JsonConvert.DeserializeObject<DadosCliente>(rRetorno.isMensagemRetorno);
                this.iControleBanco.salvarDadosCliente(rDadosCliente);
            }
        }
        #endregion
    }
}
