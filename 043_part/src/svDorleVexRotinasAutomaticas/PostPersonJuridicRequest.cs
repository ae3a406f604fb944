namespace atendimento.Transmissao.Banking.Request
{
    using System.Collections.Generic;

    /// <summary>The patch of a representative's person type sent to the banking partner (IncluirPessoaJuridica, PATCH).</summary>
    public class PostPersonJuridicRequest
    {
        public string Email { get; set; }

        public string Id { get; set; }

        public List<global::꽷.PatchOperation> Operations { get; set; }
    }
}
