/*
 * Rebuilds the stored list of deletion tables in three steps, in this order: it clears the table,
 * computes the current list from the catalog, and inserts that list.
 */
using UteisExports472.Repositories;

namespace UteisExports472.Services
{
    public class EmpresasService
    {
        private readonly EmpresasRepository Empresas;

        public EmpresasService(EmpresasRepository empresas)
        {
            Empresas = empresas;
        }

        public void Remove()
        {
            Empresas.RemoveTabelasExclusao();
            var tabelas = Empresas.GetTabelasExclusao();

            Empresas.AddTabelasExclusao(tabelas);
        }
    }
}
