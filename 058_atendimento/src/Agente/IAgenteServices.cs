/*
 * Contract of read queries against a Sybase connection, each returning a DataTable for one office
 * code: schedules, companies, parameters, users, services, office, licences, actions and history.
 */
using System;
using System.Data;
using ConexoesDBODBC.Sybase;

namespace atendimento.Agente
{
    public interface IAgenteServices
    {
        /// <summary>
        /// data is optional and defaults to null, so callers may omit the date; how a null date
        /// affects the query is up to the implementation.
        /// </summary>
        DataTable ConsultarAgendamentos(MultiConexaoSybase conexao, string codigoEscritorio, DateTime? data = null);
        DataTable ConsultarEmpresas(MultiConexaoSybase conexao, string codigoEscritorio);
        DataTable ConsultarParametros(MultiConexaoSybase conexao, string codigoEscritorio);
        DataTable ConsultarUsuarios(MultiConexaoSybase conexao, string codigoEscritorio);
        DataTable ConsultarServicos(MultiConexaoSybase conexao, string codigoEscritorio);
        DataTable ConsultarEscritorio(MultiConexaoSybase conexao, string codigoEscritorio);
        DataTable ConsultarLicencas(MultiConexaoSybase conexao, string codigoEscritorio);
        DataTable ConsultarAcoes(MultiConexaoSybase conexao, string codigoEscritorio);
        DataTable ConsultarHistorico(MultiConexaoSybase conexao, string codigoEscritorio);
    }
}
