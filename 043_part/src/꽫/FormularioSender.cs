/*
 * Sends one integration form through ContabilIntegrationApi, choosing the call from the form's
 * state and type, and logs each failure with GarveLiaMessages. Send does anything only when
 * context.꼻() is true. If formulario.꽷() is true, the form goes to Update; otherwise
 * formulario.꽀() selects the Aviso or Etiquetas call. An Aviso that was sent is then registered
 * through the repository by Confirm.
 */
using System;
using System.Net;
using ConexoesDBODBC.Sybase;


namespace 꽫
{
    internal class FormularioSender
    {
        private readonly AtendimentoRepositorio _client;

        public FormularioSender(AtendimentoRepositorio client)
        {
            _client = client;
        }


        /// <summary>
        /// Returns false, with id Guid.Empty and statusCode Continue, when context.꼻() is false or
        /// formulario.꽀() matches neither case; statusCode changes only on the Aviso path, and on
        /// the Update path id stays Guid.Empty.
        /// </summary>
        public bool Send(꽷.EmpresaIntegradaGarveLia context, FormularioIntegracao formulario, out Guid id, out HttpStatusCode statusCode)
        {
            Guid sentId = Guid.Empty;
            bool sent = false;
            statusCode = HttpStatusCode.Continue;
            if (context.꼻())
            {
                if (formulario.꽷())
                {
                    // When Update fails it has already logged its own message, so this adds a
                    // second entry.
                    sent = Update(context, formulario);
                    if (!sent)
                    {
                        GarveLiaMessages.LogSystemError(a.gv.꽍꽉(), null, sentId.ToString());
                    }
                }
                else
                {
                    switch (formulario.꽀())
                    {
                        case (int)Formularios.Aviso:
                            sent = ContabilIntegrationApi.SendDocument(context, formulario, _client, out sentId, out statusCode);
                            if (sent)
                            {
                                // A sent Aviso counts as sent only if Registrar also succeeds; a
                                // failed registration returns false without a log entry.
                                sent = Confirm(formulario);
                            }
                            else
                            {
                                GarveLiaMessages.LogSystemError(a.gv.꽍꼷(), null, sentId.ToString());
                            }
                            break;
                        case (int)Formularios.Etiquetas:
                            sent = ContabilIntegrationApi.UpdateDocument(context, formulario, _client, out sentId);
                            if (!sent)
                            {
                                GarveLiaMessages.LogSystemError(a.gv.꽍꽉(), null, sentId.ToString());
                            }
                            break;
                    }
                } 

            }
            id = sentId;
            return sent;
        }

        public bool Confirm(FormularioIntegracao formulario)
        {
            return _client.Registrar(formulario);
        }

        public bool Update(꽷.EmpresaIntegradaGarveLia context, FormularioIntegracao formulario)
        {
            Guid id = Guid.Empty;
            bool sent = false;
            if (context.꼻())
            {
                sent = ContabilIntegrationApi.SendDocumentContent(context, formulario, _client, out id); 
            }
            if (!sent)
            {
                GarveLiaMessages.LogSystemError(a.gv.꽍꼼(), null, id.ToString());
            }
            return sent;
        }
    }

}
