/*
 * Plain container for one outgoing message: a sender contact, To and Cc contact lists, a subject
 * and a body text.
 */
using System.Collections.Generic;

namespace ServicoGerenciadorAtualizacao.Email
{
    public class Email
    {
        public Contato From { get; set; }
        public List<Contato> To { get; set; }
        public List<Contato> Cc { get; set; }
        public string Assunto { get; set; }
        public string Mensagem { get; set; }
    }
}
