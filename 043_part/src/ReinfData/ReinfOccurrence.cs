namespace ReinfData
{
    /// <summary>
    /// One occurrence of a rejected Reinf lot: the service's 꼻.ReinfOcorrencia (what ReinfEnvioLote records)
    /// under the names the send service uses; its number is the event number of the location.
    /// </summary>
    public class ReinfOccurrence : 꼻.ReinfOcorrencia
    {
        public void SetType(string type)
        {
            this.꼨(type);
        }

        public void SetCode(string code)
        {
            this.꽫(code);
        }

        public void SetNumber(int number)
        {
            this.꽫(number);
        }

        public void SetDescription(string description)
        {
            this.꽀(description);
        }
    }
}
