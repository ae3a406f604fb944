using System;
using System.Collections.Generic;
using System.Data;
using atendimento.Transmissao.DeRE;
using ConexoesDBODBC.Sybase;
using ConexoesDBODBC.Util;

namespace 꼻
{
    /// <summary>
    /// One event of a DeRE return: the submission it belongs to, its key, code, return status,
    /// occurrences and the reply it came in; it records itself in the database (status, reply,
    /// occurrences) and lists the events already recorded for a submission.
    /// </summary>
    public class DeREEvento
    {
        private readonly MultiConexaoSybase conexao;
        private readonly 꽀.LogGrupo log;
        private readonly EnvioDeRE mensagem;
        private string xmlResposta;
        private int identificador;
        private char origem;
        private DeRECdRetorno cdRetorno;
        private string chave;
        private int protocolo;
        private int codigoEvento;
        private DateTime dataAssinatura;
        private List<DeREOcorrencia> ocorrencias = new List<DeREOcorrencia>();

        public DeREEvento(MultiConexaoSybase conexao, 꽀.LogGrupo log, EnvioDeRE mensagem)
        {
            this.conexao = conexao;
            this.log = log;
            this.mensagem = mensagem;
        }

        public EnvioDeRE 꼻() => this.mensagem;

        public void 꽇(string xmlResposta) => this.xmlResposta = xmlResposta;

        public void 꼻(int identificador) => this.identificador = identificador;

        public void 꼻(char origem) => this.origem = origem;

        public char 꽇() => this.origem;

        public void 꽀(DeRECdRetorno cdRetorno) => this.cdRetorno = cdRetorno;

        public DeRECdRetorno 꼲() => this.cdRetorno;

        public void 꽀(string chave) => this.chave = chave;

        public string 꽋() => this.chave;

        public void 꼨(string protocolo) => this.protocolo = Convert.ToInt32(protocolo);

        public int 꼨() => this.protocolo;

        public void 꾈(string codigoEvento) => this.codigoEvento = Convert.ToInt32(codigoEvento);

        public int 꾈() => this.codigoEvento;

        public DateTime 꽒() => this.dataAssinatura;

        public void 꽀(List<DeREOcorrencia> ocorrencias) => this.ocorrencias = ocorrencias;

        public List<DeREOcorrencia> 꽩() => this.ocorrencias;

        /// <summary>
        /// Whether the event belongs to a submission of the given environment.
        /// </summary>
        public bool 꽰(string ambiente)
        {
            ODBCManager consulta = this.Comando(Texto(0));
            consulta.AddArgumentsValue(Texto(1), ambiente);
            using (DataTable tabela = this.conexao.GetDataTable(consulta, false))
            {
                return tabela.Rows.Count > 0;
            }
        }

        /// <summary>
        /// Records the return status of the event.
        /// </summary>
        public void 꼴()
        {
            ODBCManager comando = this.Comando(Texto(2));
            comando.AddArgumentsValue(Texto(3), Convert.ToInt32(this.cdRetorno));
            this.Executar(comando);
        }

        /// <summary>
        /// Records the reply the event came in.
        /// </summary>
        public void 꽮()
        {
            ODBCManager comando = this.Comando(Texto(4));
            comando.AddArgumentsValue(Texto(5), this.xmlResposta);
            this.Executar(comando);
        }

        /// <summary>
        /// Records the occurrences of an event the tax authority refused.
        /// </summary>
        public void 꽼()
        {
            foreach (DeREOcorrencia ocorrencia in this.ocorrencias)
            {
                ODBCManager comando = this.Comando(Texto(6));
                comando.AddArgumentsValue(Texto(7), ocorrencia.Codigo);
                comando.AddArgumentsValue(Texto(8), ocorrencia.Mensagem);
                this.Executar(comando);
            }
        }

        /// <summary>
        /// Writes the value given onto the recorded event; false when the write fails.
        /// </summary>
        public bool 꾅(string valor)
        {
            ODBCManager comando = this.Comando(Texto(9));
            comando.AddArgumentsValue(Texto(10), valor);
            return this.Executar(comando);
        }

        /// <summary>
        /// The events recorded for this submission in the given environment.
        /// </summary>
        public List<DeREEvento> 꼲(string ambiente)
        {
            List<DeREEvento> eventos = new List<DeREEvento>();
            ODBCManager consulta = new ODBCManager { CommandModel = Texto(11) };
            consulta.AddArgumentsValue(Texto(12), this.mensagem.꽀());
            consulta.AddArgumentsValue(Texto(1), ambiente);
            using (DataTable tabela = this.conexao.GetDataTable(consulta, false))
            {
                foreach (DataRow linha in tabela.Rows)
                {
                    DeREEvento evento = new DeREEvento(this.conexao, this.log, this.mensagem);
                    evento.꽀(Convert.ToString(linha[Texto(13)]));
                    evento.꾈(Convert.ToString(linha[Texto(14)]));
                    evento.꼨(Convert.ToString(linha[Texto(15)]));
                    evento.dataAssinatura = Convert.ToDateTime(linha[Texto(16)]);
                    eventos.Add(evento);
                }
            }
            return eventos;
        }

        private ODBCManager Comando(string texto)
        {
            ODBCManager comando = new ODBCManager { CommandModel = texto };
            comando.AddArgumentsValue(Texto(12), this.mensagem.꽀());
            comando.AddArgumentsValue(Texto(17), this.chave);
            return comando;
        }

        private bool Executar(ODBCManager comando)
        {
            try
            {
                return this.conexao.ExecuteCommand(comando, false) >= 0;
            }
            catch (Exception ex)
            {
                this.log.GravarLog(Texto(18) + this.mensagem.꽀() + " - " + ex.Message, 1L, 0L, atendimento.Enums.SolutionCodes.None);
                return false;
            }
        }

        /// <summary>
        /// This class's SQL and texts: values the project does not have (not one of the product's
        /// hidden tables), so reading an entry fails plainly.
        /// </summary>
        private static string Texto(int index)
        {
            throw new System.NotSupportedException("꼻.DeREEvento: o valor " + index + " (SQL, endereço ou texto) não faz parte do projeto.");
        }
    }
}
