using System;
using ConexoesDBODBC.Sybase;

namespace 꼨
{
    /// <summary>
    /// Receives what DocumentoAssinaturaTransferencia is given (the signed documents transferred): the content is stored as it came, and the time it arrived
    /// becomes the service's last event date (read back by SignatureTransferLastDateRepository). Written from its caller; the
    /// content's form is not in the checkout, so it is kept whole.
    /// </summary>
    public class SignatureTransferRecorder
    {
        private const string Descricao = "a data da última transferência de documentos assinados";

        public void 꽀(string conteudo, MultiConexaoSybase conexao)
        {
            RegistroMensagensRecebidas.Gravar(Descricao, conteudo, conexao);
            RegistroMensagensRecebidas.AvancarData(Descricao, DateTime.Now, conexao);
        }
    }
}
