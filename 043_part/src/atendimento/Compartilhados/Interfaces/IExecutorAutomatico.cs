/*
 * Contract of query methods, each reading one kind of data through a Sybase multi-connection,
 * narrowed by a filter string, and returning it as a DataTable. Only the executions query also
 * takes an optional date, which defaults to null.
 */
using ConexoesDBODBC.Sybase;
using System;
using System.Data;

namespace atendimento.Compartilhados.Interfaces
{
    public interface IExecutorAutomatico
    {
        DataTable ConsultarExecucoes(MultiConexaoSybase conexao, string filtro, DateTime? data = null);
        DataTable ConsultarEmpresas(MultiConexaoSybase conexao, string filtro);
        DataTable ConsultarParametros(MultiConexaoSybase conexao, string filtro);
        DataTable ConsultarAgendamentos(MultiConexaoSybase conexao, string filtro);
        DataTable ConsultarTarefas(MultiConexaoSybase conexao, string filtro);
        DataTable ConsultarHistorico(MultiConexaoSybase conexao, string filtro);
        DataTable ConsultarConfiguracoes(MultiConexaoSybase conexao, string filtro);
        DataTable ConsultarUsuarios(MultiConexaoSybase conexao, string filtro);
        DataTable ConsultarRotinas(MultiConexaoSybase conexao, string filtro);
    }
}
