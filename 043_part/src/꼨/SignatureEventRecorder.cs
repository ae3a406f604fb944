using System;
using ConexoesDBODBC.Sybase;

namespace 꼨
{
    /// <summary>
    /// Receives what DocumentoAssinaturaEventos is given (the events of the documents' signatures): the content is stored as it came, and the time it arrived
    /// becomes the service's last event date (read back by SignatureEventLastDateRepository). Written from its caller; the
    /// content's form is not in the checkout, so it is kept whole.
    /// </summary>
    public class SignatureEventRecorder
    {
        private const string Descricao = "a data do último evento das assinaturas";

        public void 꽀(string conteudo, MultiConexaoSybase conexao)
        {
            RegistroMensagensRecebidas.Gravar(Descricao, conteudo, conexao);
            RegistroMensagensRecebidas.AvancarData(Descricao, DateTime.Now, conexao);
        }
    }
}
