namespace Seguranca
{
    /// <summary>
    /// The system key the stored encryption code is decoded with (VerificaConfigInicial): the
    /// service's own key (꼻.꼻꼟, hidden the way the project hides its keys, so reading it fails
    /// here), the one the service sets on 꽀.CodificadorSenha before decoding. The key is bytes;
    /// while the hidden accessor gives it as text, its characters are taken as the ANSI bytes that
    /// CodificadorSenha turns back into characters.
    /// </summary>
    public static class ChaveSistema
    {
        public static byte[] Obtem()
        {
            object chave = 꼻.꼻꼟.꾃();
            return chave as byte[] ?? System.Text.Encoding.Default.GetBytes((string)chave);
        }
    }
}
