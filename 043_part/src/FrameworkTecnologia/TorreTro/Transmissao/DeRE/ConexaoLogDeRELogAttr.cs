namespace FrameworkTecnologia.TorreTro.Transmissao.DeRE
{
    /// <summary>One named value of a ConexaoLogDeRELog.</summary>
    public class ConexaoLogDeRELogAttr
    {
        public string Name { get; set; }

        public object Value { get; set; }
    }
}
