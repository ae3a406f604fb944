using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Net;
using System.Net.Mail;
using Configuracoes;
using ConexoesDBODBC.ConexoesDBBase;
using ConexoesDBODBC.Sybase;
using ConexoesDBODBC.Util;
using Recursos;

namespace EnvioAutomatico
{
    /// <summary>
    /// Sends one pending message of the automatic send; the constructor performs the send
    /// (ProcessadorAtendimento). Written from its caller and the files beside it: a message without
    /// its main certificate does not go. Otherwise it goes by the ways its send type asks for, to the
    /// recipients it names (the company's client, accountant and/or responsible person): by e-mail,
    /// through the office's mail server, with its template's text and the message's certificate
    /// files attached (the files ProcessadorAtendimento wrote to the attachments folder); by SMS,
    /// through the SMS gateway. Then the message is marked sent, or its attempts counted. Every step
    /// is logged through the run's log. A stop asked of the service before the send leaves the
    /// message as it is. The manual run's filters already chose the message. The queries, column
    /// names, the template's fields and the gateway's address are not in the checkout: they are read
    /// from Idiomas as values the project does not have, and fail there.
    /// </summary>
    public class EnvioMensagem
    {
        private readonly MultiConexaoSybase conexao;
        private readonly ConsultasAtendimento consultas = new ConsultasAtendimento();
        private readonly RegistroAtendimento registro;

        public EnvioMensagem(MultiConexaoSybase conexao, ConfiguracaoAtendimento configuracao, ControleServico controle, MensagemPendente mensagem, RegistroAtendimento registro, List<string> filtros)
        {
            this.conexao = conexao;
            this.registro = registro;

            if (mensagem.CertificadoPrincipal() == null || mensagem.CertificadoPrincipal().Certificado() == null)
            {
                this.registro.Registrar(Idiomas.MensagemNaoEnviada() + mensagem.Id().ToString(), true);
                this.Atualizar(mensagem, false);
                return;
            }

            if (configuracao.IdExecucaoManual() == 0 && controle != null && controle.Parada.Solicitada())
            {
                return;
            }

            TipoEnvio tipo = mensagem.TipoEnvio();
            bool enviada = false;
            if (tipo != null)
            {
                List<DataRow> destinatarios = this.ListarDestinatarios(mensagem, tipo);
                string texto = this.ObterTexto(mensagem);
                if (tipo.EnviaEmail())
                {
                    enviada |= this.EnviarEmail(mensagem, destinatarios, texto);
                }
                if (tipo.EnviaSms())
                {
                    enviada |= this.EnviarSms(mensagem, destinatarios, texto);
                }
            }
            this.Atualizar(mensagem, enviada);
        }

        /// <summary>The company's recipients of the kinds the send type asks for.</summary>
        private List<DataRow> ListarDestinatarios(MensagemPendente mensagem, TipoEnvio tipo)
        {
            List<DataRow> destinatarios = new List<DataRow>();
            ODBCManager comando = new ODBCManager
            {
                CommandModel = this.consultas.ConsultaDestinatarios(),
                TableName = Idiomas.TabelaDestinatarios()
            };
            comando.AddArgumentsValue(Idiomas.ColunaEmpresa(), mensagem.IdEmpresa());
            using (DataTable tabela = this.conexao.GetDataTable(comando, false))
            {
                foreach (DataRow linha in tabela.Rows)
                {
                    string tipoDestinatario = Convert.ToString(linha[Idiomas.ColunaTipoDestinatario()]);
                    if ((tipoDestinatario == Idiomas.TipoDestinatarioCliente() && tipo.EnviaCliente())
                        || (tipoDestinatario == Idiomas.TipoDestinatarioContador() && tipo.EnviaContador())
                        || (tipoDestinatario == Idiomas.TipoDestinatarioResponsavel() && tipo.EnviaResponsavel()))
                    {
                        destinatarios.Add(linha);
                    }
                }
            }
            return destinatarios;
        }

        /// <summary>The text of the message's template.</summary>
        private string ObterTexto(MensagemPendente mensagem)
        {
            ODBCManager comando = new ODBCManager
            {
                CommandModel = this.consultas.ConsultaModelo(),
                TableName = Idiomas.TabelaModelo()
            };
            comando.AddArgumentsValue(Idiomas.ColunaModelo(), mensagem.IdModelo());
            using (DataTable tabela = this.conexao.GetDataTable(comando, false))
            {
                return tabela.Rows.Count == 0 ? string.Empty : Convert.ToString(tabela.Rows[0][Idiomas.ColunaTextoModelo()]);
            }
        }

        private bool EnviarEmail(MensagemPendente mensagem, List<DataRow> destinatarios, string texto)
        {
            try
            {
                using (MailMessage email = new MailMessage())
                {
                    foreach (DataRow destinatario in destinatarios)
                    {
                        string endereco = Convert.ToString(destinatario[Idiomas.ColunaEmail()]);
                        if (!string.IsNullOrWhiteSpace(endereco))
                        {
                            email.To.Add(endereco.Trim());
                        }
                    }
                    if (email.To.Count == 0)
                    {
                        this.registro.Registrar(Idiomas.MensagemSemDestinatario() + mensagem.Id().ToString(), false);
                        return false;
                    }
                    email.Subject = mensagem.Assunto();
                    email.Body = texto;
                    foreach (DadosCertificado certificado in new[] { mensagem.CertificadoPrincipal(), mensagem.CertificadoSecundario(), mensagem.CertificadoAlternativo() })
                    {
                        if (certificado != null && certificado.Caminho() != null && File.Exists(certificado.Caminho()))
                        {
                            email.Attachments.Add(new Attachment(certificado.Caminho()));
                        }
                    }
                    using (SmtpClient cliente = this.CriarCliente(email))
                    {
                        cliente.Send(email);
                    }
                }
                this.registro.Registrar(Idiomas.EmailEnviado() + mensagem.Id().ToString(), true);
                return true;
            }
            catch (Exception ex)
            {
                this.registro.Registrar(Idiomas.ErroEnvioEmail() + mensagem.Id().ToString() + Idiomas.Separador() + ex.Message, true);
                return false;
            }
        }

        /// <summary>The office's mail server and sender, as kept in the database.</summary>
        private SmtpClient CriarCliente(MailMessage email)
        {
            ODBCManager comando = new ODBCManager
            {
                CommandModel = this.consultas.ConsultaServidorEmail(),
                TableName = Idiomas.TabelaServidorEmail()
            };
            using (DataTable tabela = this.conexao.GetDataTable(comando, false))
            {
                DataRow servidor = tabela.Rows[0];
                email.From = new MailAddress(Convert.ToString(servidor[Idiomas.ColunaRemetente()]));
                SmtpClient cliente = new SmtpClient(Convert.ToString(servidor[Idiomas.ColunaServidorSmtp()]), Convert.ToInt32(servidor[Idiomas.ColunaPortaSmtp()]));
                cliente.EnableSsl = Convert.ToBoolean(servidor[Idiomas.ColunaSslSmtp()]);
                string usuario = Convert.ToString(servidor[Idiomas.ColunaUsuarioSmtp()]);
                if (!string.IsNullOrEmpty(usuario))
                {
                    cliente.Credentials = new NetworkCredential(usuario, Convert.ToString(servidor[Idiomas.ColunaSenhaSmtp()]));
                }
                return cliente;
            }
        }

        private bool EnviarSms(MensagemPendente mensagem, List<DataRow> destinatarios, string texto)
        {
            bool enviado = false;
            foreach (DataRow destinatario in destinatarios)
            {
                string telefone = Convert.ToString(destinatario[Idiomas.ColunaTelefone()]);
                if (string.IsNullOrWhiteSpace(telefone))
                {
                    continue;
                }
                try
                {
                    꽀.RequisicaoRestServico requisicao = new 꽀.RequisicaoRestServico(Idiomas.EnderecoGatewaySms(), 꽀.RequisicaoRestServico.EMethod.POST);
                    requisicao.SetContentType(Idiomas.TipoConteudoSms());
                    requisicao.SetPostData(string.Format(Idiomas.CorpoSms(), telefone.Trim(), texto));
                    HttpStatusCode status = requisicao.Enviar(string.Empty).GetStatusCode();
                    enviado |= (int)status >= 200 && (int)status < 300;
                    this.registro.Registrar(Idiomas.SmsEnviado() + mensagem.Id().ToString() + Idiomas.Separador() + ((int)status).ToString(), false);
                }
                catch (Exception ex)
                {
                    this.registro.Registrar(Idiomas.ErroEnvioSms() + mensagem.Id().ToString() + Idiomas.Separador() + ex.Message, true);
                }
            }
            return enviado;
        }

        /// <summary>Marks the message sent, or counts one more attempt.</summary>
        private void Atualizar(MensagemPendente mensagem, bool enviada)
        {
            try
            {
                ODBCManager comando = new ODBCManager
                {
                    CommandModel = this.consultas.ConsultaAtualizacaoMensagem()
                };
                comando.AddArgumentsValue(Idiomas.ParametroEnviada(), enviada ? 1 : 0);
                comando.AddArgumentsValue(Idiomas.ColunaTentativas(), enviada ? mensagem.Tentativas() : mensagem.Tentativas() + 1);
                comando.AddArgumentsValue(Idiomas.ColunaId(), mensagem.Id());
                ((ConexaoDBODBC)this.conexao).ExecuteCommand(comando, false);
            }
            catch (Exception ex)
            {
                this.registro.Registrar(Idiomas.ErroAtualizacaoMensagem() + mensagem.Id().ToString() + Idiomas.Separador() + ex.Message, false);
            }
        }
    }
}
