using System.Data;

namespace wfa_gerenciador_atualizacoes
{
    /// <summary>
    /// Values of atualizacoes_controle.parar_download, as 055's ControleDownloads uses them: the
    /// screen writes PARADO_USUARIO (pause) or FILA_ANDAMENTO (resume), the service answers with
    /// PARADO_SISTEMA (paused) or EM_ESPERA (running). EM_ESPERA is also a queued file's status.
    /// </summary>
    public enum TIPOS_STATUS_FILA
    {
        EM_ESPERA = 0,
        PARADO_USUARIO = 1,
        PARADO_SISTEMA = 2,
        FILA_ANDAMENTO = 3
    }

    /// <summary>
    /// Values of atualizacoes_download_mensagens.tipo shown to the user (055's Notificacao: 2 error,
    /// 3 information, 4 warning; 1 is the log).
    /// </summary>
    public enum TIPOS_MENSAGENS
    {
        ERRO_DOWLOAD = 2,
        MENSAGEM_DOWLOAD = 3,
        AVISO_ATUALIZACAO = 4
    }

    /// <summary>
    /// State shared by the screens: the loop flag of their workers, the service state last read,
    /// and the service's download state read from atualizacoes_controle.
    /// </summary>
    public static class GerenciaStatus
    {
        public static bool ExecutaThread { get; set; }
        public static bool ServicoIniciado { get; set; }
        public static bool RealizandoDownload => LeControle("realizando_download") == 1;
        public static int StatusDownload => LeControle("parar_download");

        private static int LeControle(string coluna)
        {
            int valor = 0;
            DataTable dt = ConexaoSQLite.SelectSQL("select " + coluna + " from atualizacoes_controle");
            if (dt != null && dt.Rows.Count > 0)
                int.TryParse(dt.Rows[0][coluna].ToString(), out valor);
            return valor;
        }
    }
}
