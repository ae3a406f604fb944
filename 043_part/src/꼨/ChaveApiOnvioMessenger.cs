using System;
using System.Security;

namespace 꼨
{
    /// <summary>
    /// Classe com métodos e códigos de erros gerais da API Interna do Portal.
    /// </summary>
    public class ChaveApiOnvioMessenger
    {
        /// <summary>
        /// Retorna a chave API do Onvio Messenger.
        /// </summary>
        /// <param name="instancia">Indica se a chave a ser recuperada é a da instância (padrão = True)</param>
        public SecureString 꽀(bool instancia = true)
        {
            SecureString chave = new SecureString();
            꽷.ContaIntegracao configuracao;
            if (instancia == false)
            {
                configuracao = new 꽷.ListaContasCompartilhada().꽒();
            }
            else
            {
                configuracao = new 꼻.ListaContasIntegracao().꽒();
            }

            // Each check throws its own message: missing configuration, failed check, or missing
            // key.
            if (configuracao == null)
            {
                throw new Exception(a.gv.꼺꼞());
            }
            else if (!configuracao.꽋())
            {
                throw new Exception(a.gv.꼺꼢());
            }
            else if (configuracao.꾈() == null)
            {
                throw new Exception(a.gv.꼺꾏());
            }

            // Also requires 꾅() to be non-null; when it is null the key comes back empty without
            // an error.
            if (configuracao != null && configuracao.꾈() != null && configuracao.꾅() != null)
            {
                string valor = configuracao.꾈().ToString();
                for (int i = 0; i < valor.Length; i++)
                {
                    char caractere = valor[i];
                    chave.AppendChar(caractere);
                }
            }

            return chave;
        }
    }
}
