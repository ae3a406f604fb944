using System;
using System.Collections.Generic;

namespace 꼨
{
    /// <summary>
    /// The content of an account-plan message (꼨꽎.꼮꽑): the client code and the text logged with the transfer.
    /// Written from its readers; the callers never name the type, so the name is this file's. The wire names are not in the checkout.
    /// </summary>
    public class MensagemPlanoContas
    {
        public string 꼮꽂 { get; set; }

        public string 꼮꼬 { get; set; }
    }
}
