using System;
using System.Collections.Generic;
using System.Data;
using ConexoesDBODBC.Sybase;
using ConexoesDBODBC.Util;
using Newtonsoft.Json;

namespace 꽀
{
    /// <summary>
    /// Records of the audit service's work in the office database: the status of each uploaded
    /// file and of the record it belongs to (GEAUDITOR_STATUS_ARQUIVO), and the initial load of the
    /// companies (GEAUDITOR_CARGA_INICIAL): the company being loaded, the body that registers it
    /// and its load status.
    /// </summary>
    public class 꾂
    {
        private readonly MultiConexaoSybase conexao;
        private long codigoEmpresa;

        public 꾂(MultiConexaoSybase conexao)
        {
            this.conexao = conexao;
        }

        /// <summary>Writes the status of an uploaded file (by its attachment) of a table.</summary>
        public void 꽀(long anexo, string tabela, long dono, long status, long? pai, DateTime data)
        {
            this.GravarStatus(tabela, anexo, dono, status, pai, data);
        }

        /// <summary>Writes the status of the record a file belongs to.</summary>
        public void 꽀(string tabela, long registro, long dono, long status, long? pai, DateTime data)
        {
            this.GravarStatus(tabela, registro, dono, status, pai, data);
        }

        /// <summary>The table an attachment's status was written for; empty when none was.</summary>
        public string 꽫(long anexo)
        {
            ODBCManager comando = new ODBCManager { CommandModel = "SELECT TABELA FROM BETHADBA.GEAUDITOR_STATUS_ARQUIVO WHERE CODIGO = ?", TableName = "STATUS" };
            comando.AddArgumentsValue("CODIGO", anexo);
            using (DataTable tabela = this.conexao.GetDataTable(comando, false))
            {
                return tabela.Rows.Count > 0 ? Convert.ToString(tabela.Rows[0][0]) : string.Empty;
            }
        }

        /// <summary>Forgets the company being loaded.</summary>
        public void 꽫()
        {
            this.codigoEmpresa = 0;
        }

        /// <summary>The company the initial load is sending.</summary>
        public void 꽀(long codigoEmpresa)
        {
            this.codigoEmpresa = codigoEmpresa;
        }

        public string 꽀()
        {
            return this.codigoEmpresa.ToString();
        }

        /// <summary>Whether the service's list of the company's registrations is empty.</summary>
        public bool 꽀(string resposta)
        {
            List<object> itens = JsonConvert.DeserializeObject<List<object>>(resposta);
            return itens == null || itens.Count == 0;
        }

        /// <summary>The body that registers (or updates) the company: its code and name.</summary>
        public string 꽀(bool atualizacao)
        {
            ODBCManager comando = new ODBCManager { CommandModel = "SELECT CODI_EMP, NOME_EMP FROM BETHADBA.GEEMPRE WHERE CODI_EMP = ?", TableName = "EMPRESA" };
            comando.AddArgumentsValue("CODI_EMP", this.codigoEmpresa);
            using (DataTable tabela = this.conexao.GetDataTable(comando, false))
            {
                Dictionary<string, object> corpo = new Dictionary<string, object>
                {
                    { "codigo", this.codigoEmpresa },
                    { "nome", tabela.Rows.Count > 0 ? Convert.ToString(tabela.Rows[0]["NOME_EMP"]) : string.Empty },
                    { "atualizacao", atualizacao }
                };
                return JsonConvert.SerializeObject(corpo);
            }
        }

        /// <summary>Writes the load status of a company's entry (2 sent, 3 refused).</summary>
        public void 꽀(long codigoRegistro, long codigoEmpresa, long status)
        {
            ODBCManager comando = new ODBCManager { CommandModel = "UPDATE BETHADBA.GEAUDITOR_CARGA_INICIAL SET STATUS = ?, DATA_HORA = CURRENT TIMESTAMP WHERE CODIGO = ? AND CODI_EMP = ?" };
            comando.AddArgumentsValue("STATUS", status);
            comando.AddArgumentsValue("CODIGO", codigoRegistro);
            comando.AddArgumentsValue("CODI_EMP", codigoEmpresa);
            this.conexao.ExecuteCommand(comando);
        }

        private void GravarStatus(string tabela, long codigo, long dono, long status, long? pai, DateTime data)
        {
            ODBCManager apagar = new ODBCManager { CommandModel = "DELETE FROM BETHADBA.GEAUDITOR_STATUS_ARQUIVO WHERE TABELA = ? AND CODIGO = ?" };
            apagar.AddArgumentsValue("TABELA", tabela);
            apagar.AddArgumentsValue("CODIGO", codigo);
            this.conexao.ExecuteCommand(apagar);

            ODBCManager gravar = new ODBCManager { CommandModel = "INSERT INTO BETHADBA.GEAUDITOR_STATUS_ARQUIVO (TABELA, CODIGO, DONO, STATUS, PAI, DATA_HORA) VALUES (?, ?, ?, ?, ?, ?)" };
            gravar.AddArgumentsValue("TABELA", tabela);
            gravar.AddArgumentsValue("CODIGO", codigo);
            gravar.AddArgumentsValue("DONO", dono);
            gravar.AddArgumentsValue("STATUS", status);
            gravar.AddArgumentsValue("PAI", pai.HasValue ? (object)pai.Value : DBNull.Value);
            gravar.AddArgumentsValue("DATA_HORA", data);
            this.conexao.ExecuteCommand(gravar);
        }
    }
}
