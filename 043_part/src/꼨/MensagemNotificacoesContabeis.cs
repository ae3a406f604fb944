namespace 꼨
{
    /// <summary>
    /// A message received on the accounting-notifications channel (꽇.ManipuladorNotificaContabil), written from that reader:
    /// a notification (꼮꽃), a release flag (꼮꽎), a type (꼮꽦) with its text (꼮꽣), and a message
    /// to store (꼮꽼). The wire names of these fields are not in the checkout.
    /// </summary>
    public class MensagemNotificacoesContabeis
    {
        public object 꼮꽃 { get; set; }

        public bool? 꼮꽎 { get; set; }

        public string 꼮꽦 { get; set; }

        public string 꼮꽣 { get; set; }

        public object 꼮꽼 { get; set; }
    }
}
