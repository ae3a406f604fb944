/*
 * Holds one pending row as read by PendenciaDAO.ListarPendencias: its code, company code, content
 * text and number of attempts so far.
 */
namespace Comum
{
    public class Pendencia
    {
        private long _codigo;
        private long _codigoEmpresa;
        private string _conteudo;
        private int _tentativas;

        public long Codigo
        {
            get => _codigo;
            set => _codigo = value;
        }

        public long CodigoEmpresa
        {
            get => _codigoEmpresa;
            set => _codigoEmpresa = value;
        }

        public string Conteudo
        {
            get => _conteudo;
            set => _conteudo = value;
        }

        /// <summary>
        /// RegistrarFalha adds one to this count, and the sixth failure onward sets the row's
        /// situation to -1.
        /// </summary>
        public int Tentativas
        {
            get => _tentativas;
            set => _tentativas = value;
        }
    }
}
