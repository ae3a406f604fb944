using System.Collections.Generic;
using System.Linq;
using Configuracoes;
using Recursos;

namespace EnvioAutomatico
{
    /// <summary>
    /// The SQL of the automatic send (ProcessadorAtendimento, EnvioMensagem). The statements are not
    /// in the checkout: they are read from the hidden table (Idiomas), and fail there. The numbers
    /// a statement is for (message, run) are put into it as numbers; a manual run's filters as
    /// quoted texts; the queries the caller binds parameters to take them as parameters.
    /// </summary>
    public class ConsultasAtendimento
    {
        public string ConsultaCodigos(int idMensagem)
        {
            return string.Format(Idiomas.SqlCodigos(), idMensagem);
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
                sql += string.Format(Idiomas.SqlFiltroPendentes(), string.Join(",", configuracao.Filtros().Select(filtro => "'" + filtro.Replace("'", "''") + "'")));
            }
            return sql;
        }

        public string ConsultaInicioProcessamento(int identificador, int idExecucaoManual)
        {
            return string.Format(Idiomas.SqlInicioProcessamento(), identificador, idExecucaoManual);
        }

        public string ConsultaFimProcessamento(int identificador, int idExecucaoManual)
        {
            return string.Format(Idiomas.SqlFimProcessamento(), identificador, idExecucaoManual);
        }

        public string ConsultaProximoId(int identificador)
        {
            return string.Format(Idiomas.SqlProximoId(), identificador);
        }

        public string ConsultaTipoEnvio() => Idiomas.SqlTipoEnvio();

        public string ConsultaCertificadoPrincipal() => Idiomas.SqlCertificadoPrincipal();

        public string ConsultaCertificadoSecundario() => Idiomas.SqlCertificadoSecundario();

        public string ConsultaCertificadoAlternativo() => Idiomas.SqlCertificadoAlternativo();

        public string ConsultaModelo() => Idiomas.SqlModelo();

        public string ConsultaDestinatarios() => Idiomas.SqlDestinatarios();

        public string ConsultaServidorEmail() => Idiomas.SqlServidorEmail();

        public string ConsultaAtualizacaoMensagem() => Idiomas.SqlAtualizacaoMensagem();
    }
}
