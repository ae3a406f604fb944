/*
 * Describes a spreadsheet source and its connection: name, status flags, server, database, SSL,
 * port, user, and a password and token held as SecureString, plus path, processing result and
 * message. Identificador is read-only, and ObterEndereco returns a Uri.
 */
using System;
using System.Security;

namespace atendimento.Compartilhados.Interfaces
{
    public interface IPlanilhaInformacoes
    {
        string Nome { get; set; }
        string Descricao { get; set; }
        bool Ativo { get; set; }
        string Servidor { get; set; }
        string BancoDados { get; set; }
        bool UsarSsl { get; set; }
        string Usuario { get; set; }
        SecureString Senha { get; set; }
        int Porta { get; set; }
        SecureString Token { get; set; }
        string Identificador { get; }
        bool Habilitado { get; set; }
        string Caminho { get; set; }
        bool Processado { get; set; }
        string Mensagem { get; set; }

        Uri ObterEndereco();
    }
}
