namespace 꾈
{
    /// <summary>
    /// the address of a client company (꾈.Empresa) in the JSON exchanged with the online service;
    /// nothing in the project reads or fills its fields, so it declares none.
    /// </summary>
    public class EnderecoEmpresa
    {
    }
}
