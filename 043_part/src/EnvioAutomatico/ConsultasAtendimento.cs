using System.Collections.Generic;
using System.Linq;
using Configuracoes;
using Recursos;

namespace EnvioAutomatico
{
    /// <summary>
    /// The SQL of the automatic send (ProcessadorAtendimento, EnvioMensagem). The statements are not
    /// in the checkout: they are values the project does not have, read from Idiomas, and fail
    /// there. The statements that would hold the numbers they are for (message, run) or a manual
    /// run's filters fail plainly here; the others take the caller's values as parameters.
    /// </summary>
    public class ConsultasAtendimento
    {
        public string ConsultaCodigos(int idMensagem)
        {
            throw Ausente("dos códigos da mensagem");
        }

        /// <summary>
        /// The pending messages of the run, or only whether there are any (contagem); a manual run
        /// with filters takes only the messages they name.
        /// </summary>
        public string ConsultaMensagensPendentes(ConfiguracaoAtendimento configuracao, bool contagem)
        {
            string sql = contagem ? Idiomas.SqlExistemPendentes() : Idiomas.SqlMensagensPendentes();
            if (configuracao.IdExecucaoManual() > 0 && configuracao.Filtros().Any())
            {
                throw Ausente("das mensagens filtradas da execução manual");
            }
            return sql;
        }

        public string ConsultaInicioProcessamento(int identificador, int idExecucaoManual)
        {
            throw Ausente("do início do processamento");
        }

        public string ConsultaFimProcessamento(int identificador, int idExecucaoManual)
        {
            throw Ausente("do fim do processamento");
        }

        public string ConsultaProximoId(int identificador)
        {
            throw Ausente("do próximo identificador");
        }

        public string ConsultaTipoEnvio() => Idiomas.SqlTipoEnvio();

        public string ConsultaCertificadoPrincipal() => Idiomas.SqlCertificadoPrincipal();

        public string ConsultaCertificadoSecundario() => Idiomas.SqlCertificadoSecundario();

        public string ConsultaCertificadoAlternativo() => Idiomas.SqlCertificadoAlternativo();

        public string ConsultaModelo() => Idiomas.SqlModelo();

        public string ConsultaDestinatarios() => Idiomas.SqlDestinatarios();

        public string ConsultaServidorEmail() => Idiomas.SqlServidorEmail();

        public string ConsultaAtualizacaoMensagem() => Idiomas.SqlAtualizacaoMensagem();

        private static System.NotSupportedException Ausente(string consulta)
        {
            return new System.NotSupportedException("EnvioAutomatico.ConsultasAtendimento: a consulta " + consulta + " (SQL) não faz parte do projeto.");
        }
    }
}
