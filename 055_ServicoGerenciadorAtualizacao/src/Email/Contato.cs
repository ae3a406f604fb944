/*
 * Holds one e-mail address, which the constructor replaces with an empty string when
 * EmailUtil.isEmail rejects the given text.
 */
using System;

namespace ServicoGerenciadorAtualizacao.Email
{
    public class Contato
    {        
        public string Email { get; set; }

        public Contato(String aEmail)
        {
            Email = EmailUtil.isEmail(aEmail) ? aEmail : "";
        }
    }
}
