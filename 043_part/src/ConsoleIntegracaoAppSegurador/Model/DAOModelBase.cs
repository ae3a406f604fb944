namespace ConsoleIntegracaoAppSegurador.Model
{
    /// <summary>
    /// The model a DAO works on (DAOConsulta, DAOEspecialista): its table and the filter the
    /// record is looked up by (the values of the table's primary key, DAOFiltroPesq).
    /// </summary>
    public class DAOModelBase
    {
        private readonly ModelTable tabela;
        private readonly string filtro;

        public DAOModelBase(ModelTable tabela, string filtro)
        {
            this.tabela = tabela;
            this.filtro = filtro;
        }

        public ModelTable GetTabela() { return this.tabela; }

        public string GetFiltro() { return this.filtro; }
    }
}
