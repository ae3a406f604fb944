using System;
using System.Data;
using System.Net;
using System.Text;
using ConexoesDBODBC.Sybase;
using Newtonsoft.Json;

namespace 꽇
{
    /// <summary>
    /// The sender of ColetaAtendimento, written from that caller: it posts what was collected, as
    /// JSON, to the office service address of the session (꽀.DadosSessaoServico): a monthly object as its
    /// rows with the client code, object and moment, and the backup check as an InformacaoBackup
    /// with the date of the last complete backup. A failed post gives false.
    /// </summary>
    public class EnvioColetaAtendimento : atendimento.Compartilhados.Interfaces.IEnvioProtocoloWSS
    {
        private readonly MultiConexaoSybase conexao;
        private WebClient cliente;

        public EnvioColetaAtendimento(MultiConexaoSybase conexao)
        {
            this.conexao = conexao;
        }

        public bool Enviar(꽒.ObjetoColeta objeto, DataTable dados, string codigoCliente, DateTime dataHora)
        {
            var informacao = new 꽒.InformacaoBackup
            {
                CodigoCliente = codigoCliente,
                DataHoraColeta = dataHora.ToString(a.gv.꼥꾅()),
                Objeto = objeto.Identificador,
                Funcionalidade = objeto.Nome
            };
            return this.Postar(JsonConvert.SerializeObject(new { informacao, dados }));
        }

        public bool Enviar(DataTable dados, string codigoCliente, DateTime dataHora)
        {
            var informacao = new 꽒.InformacaoBackup
            {
                CodigoCliente = codigoCliente,
                DataUltimoBackupCompleto = dataHora.ToString(a.gv.꼥꾅()),
                DataHoraColeta = DateTime.Now.ToString(a.gv.꼥꾅())
            };
            return this.Postar(JsonConvert.SerializeObject(informacao));
        }

        public void Finalizar()
        {
            this.cliente?.Dispose();
            this.cliente = null;
        }

        private bool Postar(string corpo)
        {
            try
            {
                if (this.cliente == null)
                {
                    this.cliente = new WebClient { Encoding = Encoding.UTF8 };
                }

                this.cliente.Headers[HttpRequestHeader.ContentType] = "application/json";
                this.cliente.UploadString(global::꽀.DadosSessaoServico.UrlAtendimento, corpo);
                return true;
            }
            catch (WebException ex)
            {
                global::꽀.EventLogServico.IncluirLog("Coleta não enviada: " + ex.Message, System.Threading.Thread.CurrentThread.Name, "ColetaAtendimento", a.gv.꼣(), this.conexao);
                return false;
            }
        }
    }
}
