/*
 * Contract for schedule records: listing by company, optionally for one day given as year, month
 * and day; insert, update and delete, each with a Guid and a bool result; and error logging.
 */
using System;
using System.Collections.Generic;

namespace atendimento.Agente
{
    public interface IAgendamentoRepository
    {
        List<AgendamentoRegistro> Listar(int codigoEmpresa);
        List<AgendamentoRegistro> Listar(int codigoEmpresa, int ano, int mes, int dia);

        bool Inserir(AgendamentoRegistro agendamento, Guid identificador);
        bool Atualizar(AgendamentoRegistro agendamento, Guid identificador);
        bool Excluir(AgendamentoRegistro agendamento, Guid identificador);

        /// <summary>
        /// Values are Guid?, so a key may map to no Guid at all.
        /// </summary>
        Dictionary<string, Guid?> ObterIdentificadores();
        /// <summary>
        /// excecao defaults to null, so an execution can be logged without an exception object.
        /// </summary>
        void RegistrarErro(ExecucaoAgendamento execucao, Exception excecao = null);
    }
}
