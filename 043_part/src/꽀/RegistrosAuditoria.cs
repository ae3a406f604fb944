using System;
using System.Collections.Generic;
using ConexoesDBODBC.Sybase;
using Newtonsoft.Json;

namespace 꽀
{
    /// <summary>
    /// Records of the audit service's work in the office database: the status of each uploaded
    /// file and of the record it belongs to, and the initial load of the companies: the company
    /// being loaded, the body that registers it and its load status. The product's tables, SQL and
    /// body for them are not in the project: the members that need them fail plainly.
    /// </summary>
    public class RegistrosAuditoria
    {
        private readonly MultiConexaoSybase conexao;
        private long codigoEmpresa;

        public RegistrosAuditoria(MultiConexaoSybase conexao)
        {
            this.conexao = conexao;
        }

        /// <summary>Writes the status of an uploaded file (by its attachment) of a table.</summary>
        public void GravarStatusArquivo(long anexo, string tabela, long dono, long status, long? pai, DateTime data)
        {
            this.GravarStatus(tabela, anexo, dono, status, pai, data);
        }

        /// <summary>Writes the status of the record a file belongs to.</summary>
        public void GravarStatusRegistro(string tabela, long registro, long dono, long status, long? pai, DateTime data)
        {
            this.GravarStatus(tabela, registro, dono, status, pai, data);
        }

        /// <summary>The table an attachment's status was written for; empty when none was.</summary>
        public string TabelaDoAnexo(long anexo)
        {
            throw Ausente("O SQL do status dos arquivos enviados ao auditor");
        }

        /// <summary>Forgets the company being loaded.</summary>
        public void LimparEmpresa()
        {
            this.codigoEmpresa = 0;
        }

        /// <summary>The company the initial load is sending.</summary>
        public void DefinirEmpresa(long codigoEmpresa)
        {
            this.codigoEmpresa = codigoEmpresa;
        }

        public string EmpresaTexto()
        {
            return this.codigoEmpresa.ToString();
        }

        /// <summary>Whether the service's list of the company's registrations is empty.</summary>
        public bool ListaCadastrosVazia(string resposta)
        {
            List<object> itens = JsonConvert.DeserializeObject<List<object>>(resposta);
            return itens == null || itens.Count == 0;
        }

        /// <summary>The body that registers (or updates) the company: its code and name.</summary>
        public string CorpoCadastroEmpresa(bool atualizacao)
        {
            throw Ausente("O corpo que cadastra a empresa no auditor");
        }

        /// <summary>Writes the load status of a company's entry (2 sent, 3 refused).</summary>
        public void GravarStatusCarga(long codigoRegistro, long codigoEmpresa, long status)
        {
            throw Ausente("O SQL da carga inicial das empresas no auditor");
        }

        private static NotSupportedException Ausente(string valor)
        {
            return new NotSupportedException(valor + " não faz parte do projeto.");
        }

        private void GravarStatus(string tabela, long codigo, long dono, long status, long? pai, DateTime data)
        {
            throw Ausente("O SQL do status dos arquivos enviados ao auditor");
        }
    }
}
