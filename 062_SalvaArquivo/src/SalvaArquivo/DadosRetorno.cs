/*
 * Holds a status code and a file path, and a new instance starts at ERRO until a caller sets
 * SUCESSO.
 */
using System;

namespace SalvaArquivo
{
    class DadosRetorno
    {
        public static readonly int SUCESSO = 1;
        public static readonly int ERRO = -1;

        public int Status { get; set; }
        public String CaminhoArquivo { get; set; }

        public DadosRetorno()
        {
            Status = ERRO;
        }
    }
}
