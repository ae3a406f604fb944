namespace 꽫
{
    /// <summary>
    /// The kinds of form FormularioSender sends to GarveLia (a notice, or labels). The numbers
    /// the forms carry for them are not in the project; these follow the order they are named in.
    /// </summary>
    public enum Formularios
    {
        Aviso = 1,
        Etiquetas = 2
    }
}
