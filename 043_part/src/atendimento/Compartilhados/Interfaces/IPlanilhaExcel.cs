/*
 * Contract for spreadsheet records: list them by code or as a window bounded by first, last and a
 * limit, and insert, update or delete one under a Guid. It can also list string-keyed nullable
 * Guid identifiers and log an import step with an optional exception.
 */
using System.Collections.Generic;

namespace atendimento.Compartilhados.Interfaces
{
    public interface IPlanilhaExcel
    {
        List<RegistroPlanilha> ObterRegistros(int codigo);
        List<RegistroPlanilha> ObterRegistros(int codigo, int primeiro, int ultimo, int limite);
        bool Inserir(RegistroPlanilha registro, System.Guid identificador);
        bool Atualizar(RegistroPlanilha registro, System.Guid identificador);
        bool Excluir(RegistroPlanilha registro, System.Guid identificador);
        Dictionary<string, System.Nullable<System.Guid>> ObterIdentificadores();
        void RegistrarEtapa(EtapaImportacao etapa, System.Exception excecao = null);
    }
}
