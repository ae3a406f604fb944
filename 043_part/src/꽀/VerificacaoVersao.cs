using System;
using ConexoesDBODBC.Sybase;

namespace 꽀
{
    /// <summary>
    /// Version check of the database against the service: the service's VerificaExecut, under the
    /// names its workers call it by (the comparison, its message, and the version helpers).
    /// </summary>
    public class VerificacaoVersao : atendimento.VerificaExecut
    {
        public VerificacaoVersao()
        {
        }

        public VerificacaoVersao(MultiConexaoSybase conexao)
            : base(conexao)
        {
        }

        /// <summary>The connection the versions are read from.</summary>
        public MultiConexaoSybase BancoControle
        {
            get { return this.bancoControle; }
            set { this.bancoControle = value; }
        }

        /// <summary>The service's version as major.minor (the one written to the database).</summary>
        public static string VersaoAplicativo()
        {
            return ObterVersaoAplicativo();
        }

        /// <summary>A database version text as a full version.</summary>
        public static Version VersaoDoTexto(string versao)
        {
            return ConverterVersao(versao);
        }

        /// <summary>The service's full version.</summary>
        public static Version VersaoAssembly()
        {
            return ObterVersaoAssembly();
        }

        /// <summary>Compares the database's version with the service's (VERSAO_* result).</summary>
        public int Comparar(bool permitirVersaoSuperior, out string versaoBanco)
        {
            return this.CompararVersoes(permitirVersaoSuperior, out versaoBanco);
        }

        /// <summary>The message of a comparison's result.</summary>
        public string MensagemVersao(int resultado)
        {
            return this.ObterMensagemVersao(resultado);
        }
    }
}
