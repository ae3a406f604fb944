/*
 * Writes log entries for eSocial processing. Each inserirLog overload picks a type (general, batch
 * or event), and the core overload inserts a row with the time, employer, optional batch and event
 * codes, the description followed by the process memory figures, and the cycle number. In A3 mode
 * the same text, time-stamped and padded, is also prepended to a RichTextBox. When the caller asks
 * for the agent log, the text also goes to GravaLog and through exibirMensagem, which fills
 * ibEmitirMensagemA3 and isMensagemA3 and remembers whether an error was seen.
 */
using ConexoesDBODBC;
using System;
using System.Diagnostics;
using System.Text;
using System.Windows.Forms;

namespace atendimento
{
    /// <summary>
    /// All public fields must be assigned by the caller before logging; ESocialGerenciar does this
    /// in gerenciar.
    /// </summary>
    public class ESocialLog
    {
        public MultiConexaoSybase iConexao;

        public GravaLog iGravaLog;

        /// <summary>
        /// Written into the CICLO column of every row.
        /// </summary>
        public int iCicloThread;

        public bool ibA3;

        public RichTextBox iRTBLogA3;

        public bool ibEmitirMensagemA3 { get; set; }
        public string isMensagemA3 { get; set; }

        private const int TIPO_LOTE = 1;
        private const int TIPO_EVENTO = 2;
        private const int TIPO_GERAL = 3;
        /// <summary>
        /// Once a non-final message sets it, it stays set for this instance, so the later end
        /// message produces no success text.
        /// </summary>
        private bool ibTeveErro = false;
        /// <summary>
        /// Both branches yield true, so every call writes. Types 1 and 2 need their matching object
        /// non-null; type 3 leaves employer, batch and event at 0.
        /// </summary>
        public bool inserirLog(int aiTipo, ESocialDadosLote aLote, ESocialDadosEventos aDadosEventos,
            string asDescricao)
        {
            int liEmpresa = 0; int liLote = 0; int liDadoEvento = 0;
            bool lbRetorno = false;

            if (!ibA3)
            {
                lbRetorno = true;
            }
            else
            {
                lbRetorno = true;
            }

            if (lbRetorno)
            {
                switch (aiTipo)
                {
                    case TIPO_LOTE:
                        liEmpresa = aLote.codigoEmpresa;
                        liLote = aLote.codigoLote;
                        break;
                    case TIPO_EVENTO:
                        liEmpresa = aDadosEventos.codigoEmpresa;
                        liLote = aDadosEventos.codigoLote;
                        liDadoEvento = aDadosEventos.codigoDadosEventos;
                        break;
                }

                // Quotes are doubled after the memory text is appended, keeping the SQL literal
                // intact: "d'água" becomes "d''água"; errors from executaSQL reach the caller.
                iConexao.executaSQL(getSQLInsertLog(aiTipo, liEmpresa, liLote, liDadoEvento,
                                        GetDescricao(asDescricao).Replace("'", "''")));

                if (ibA3)
                {
                    // The box gets the original description, without memory figures or doubled
                    // quotes.
                    inserirLogA3(asDescricao.ToString(), liLote, liDadoEvento, System.DateTime.Now, liEmpresa, iCicloThread);
                }
            }
            return lbRetorno;
        }

        private String GetDescricao(String asDescricao)
        {
            return asDescricao + "   " + Environment.NewLine + GetMemoryInfo();
        }

        private String GetMemoryInfo()
        {
            using (Process proc = Process.GetCurrentProcess())
            {
                string memoria = "PrivateMemorySize64: " + FormatBytesInKB(proc.PrivateMemorySize64)
                               + " - WorkingSet64: " + FormatBytesInKB(proc.WorkingSet64);

                return memoria;
            }
        }

        private String FormatBytesInKB(long bytes)
        {
            string unit = "";
            // Scales at most once: 512 stays "512 B", while 5,242,880 becomes 5120 and prints as
            // "5,120 KB" with the current culture's separator.
            if (bytes >= 1024) { bytes /= 1024; unit = "K"; }
            return string.Format("{0:0,0} {1}B", bytes, unit);
            
        }

        private void exibirMensagem(string asDescricao)
        {
            // Only A3 mode reacts, and the start-of-cycle message is ignored.
            if ((!asDescricao.Contains("Inicio processo de gerenciamento de dados do eSocial.")) && ibA3)
            {
                if ((!asDescricao.EndsWith(".")) && (!asDescricao.EndsWith("!")) && (!asDescricao.EndsWith("?")))
                {
                    asDescricao = asDescricao + ".";
                }
                // The end message becomes a success text only if no other message was seen during
                // this instance's life.
                if (asDescricao.Contains("Fim processo de gerenciamento de dados do eSocial."))
                {
                    if (!ibTeveErro)
                    {
                        this.ibEmitirMensagemA3 = true;
                        this.isMensagemA3 = "Dados enviados com sucesso.";
                    }
                }
                else
                {
                    // A certificate-not-found text is replaced by a shorter instruction to check
                    // that the certificate is connected or installed.
                    if (asDescricao.Contains("Não foi possível encontrar o certificado"))
                    {
                        asDescricao = "Não foi possível acessar o certificado. Verifique se o mesmo encontra-se conectado ou instalado.";
                    }


                    // Any other message reaching here counts as an error and becomes the text to
                    // show.
                    this.ibEmitirMensagemA3 = true;
                    this.isMensagemA3 = asDescricao;
                    ibTeveErro = true;
                }

            }
        }

        public void inserirLog(string asDescricao, bool abAddLogAgente = false)
        {
            // The database row is written first; GravaLog and the message follow only when
            // abAddLogAgente is true.
            inserirLog(TIPO_GERAL, null, null, asDescricao);
            if (abAddLogAgente)
            {
                iGravaLog.gravarLog(asDescricao, 1, 0);
                this.exibirMensagem(asDescricao);
            }
        }

        public void inserirLog(ESocialDadosLote aLote, string asDescricao, bool abAddLogAgente = false)
        {
            inserirLog(TIPO_LOTE, aLote, null, asDescricao);
            if (abAddLogAgente)
            {
                iGravaLog.gravarLog(asDescricao, 1, 0);
                this.exibirMensagem(asDescricao);
            }
        }

        public void inserirLog(ESocialDadosEventos aDadosEventos, string asDescricao, bool abAddLogAgente = false)
        {
            inserirLog(TIPO_EVENTO, null, aDadosEventos, asDescricao);
            if (abAddLogAgente)
            {
                iGravaLog.gravarLog(asDescricao, 1, 0);
                this.exibirMensagem(asDescricao);
            }
        }

        private string getSQLInsertLog(int aiTipo, int aiEmpresa, int aiLote, int aiDadosEventos, string asDescricao)
        {

            StringBuilder sb = new StringBuilder();
            System.DateTime ldDataAtual = System.DateTime.Now;
            sb.Append(" INSERT INTO BETHADBA.FOESOCIAL_LOG(HORARIO, TIPO, CODI_EMP,");
            // Optional columns appear only when their code is nonzero, and the value list applies
            // the same tests so both lists line up; batch 12 with no event gives columns HORARIO,
            // TIPO, CODI_EMP, I_LOTE, DESCRICAO, CICLO.
            if (aiLote != 0)
            {
                sb.Append(" I_LOTE,");
            }
            if (aiDadosEventos != 0)
            {
                sb.Append(" I_DADOS_EVENTO,");
            }
            sb.Append(" DESCRICAO, CICLO)");
            sb.Append(" VALUES ( ");
            // The time is formatted by the application and wrapped in DATETIME instead of using
            // the server's clock.
            sb.Append(" DATETIME('" + ldDataAtual.ToString("yyyy-MM-dd HH:mm:ss") + "'), ");
            sb.Append(aiTipo.ToString() + ", ");
            sb.Append(aiEmpresa.ToString() + ", ");
            if (aiLote != 0)
            {
                sb.Append(aiLote.ToString() + ", ");
            }
            if (aiDadosEventos != 0)
            {
                sb.Append(aiDadosEventos.ToString() + ", ");
            }
            sb.Append("'" + asDescricao.ToString() + "', ");
            sb.Append(iCicloThread.ToString());
            sb.Append(" )");

            return sb.ToString();
        }

        private void inserirLogA3(string asDescricao, int aiLote, int aiDadosEventos
            , DateTime adDataHoraAtual, int aiEmpresa, int aiCiclo)
        {
            StringBuilder lsTextLog = new StringBuilder();
            lsTextLog.Append(adDataHoraAtual.ToString("HH:mm:ss:fff"));
            if (aiLote != 0)
            {
                lsTextLog.Append(" (Lote=" + aiLote.ToString() + ")");
            }
            if (aiDadosEventos != 0)
            {
                lsTextLog.Append("(Evento=" + aiDadosEventos.ToString() + ")");
            }
            bool ibInserirMensagemLog = true;
            // Continuation notices are kept out of the box but are still written to the database
            // by the caller.
            if ((asDescricao.ToString() == "Continuar execução: Não.")
                || (asDescricao.ToString() == "Continuar execução: Sim."))
                ibInserirMensagemLog = false;


            if (ibInserirMensagemLog)
            {
                // Pads to column 47: "10:15:30:123 (Lote=12)" is 22 characters, so 25 spaces
                // follow; a prefix of 47 or more gets none.
                int liEspacosComplementares = 47;
                if (lsTextLog.Length < 47)
                {
                    liEspacosComplementares = liEspacosComplementares - lsTextLog.Length;
                }
                else
                {
                    liEspacosComplementares = 0;
                }
                lsTextLog.Append(new string(' ', liEspacosComplementares) + asDescricao.ToString().TrimEnd());
                lsTextLog.Append(Environment.NewLine);

                // An extra blank line separates start and end messages from surrounding entries.
                bool lbInicioProcessamento = (asDescricao.Contains("Processamento iniciado.")
                    || asDescricao.Contains("Fim processo de gerenciamento de dados do eSocial."));
                if (lbInicioProcessamento)
                {
                    lsTextLog.Append(Environment.NewLine);
                }
                // The "no batch ready" text is removed before the first real entry is added.
                if (iRTBLogA3.Text == "Não há lote pronto para envio.")
                {
                    iRTBLogA3.Clear();
                }
                // Entries are prepended, so the newest line appears at the top.
                iRTBLogA3.Text = lsTextLog + iRTBLogA3.Text;
                iRTBLogA3.Refresh();
            }
        }

    }
}
