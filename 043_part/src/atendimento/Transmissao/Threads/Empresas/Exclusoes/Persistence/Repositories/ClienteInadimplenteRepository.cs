using System;
using System.Collections.Generic;
using System.Data;
using atendimento.Transmissao.Threads.Empresas.Exclusoes.Domain.Entities;
using ConexoesDBODBC.Sybase;
using ConexoesDBODBC.Util;

namespace atendimento.Transmissao.Threads.Empresas.Exclusoes.Persistence.Repositories
{
    /// <summary>The delinquent clients waiting for their data to be restored.</summary>
    public class ClienteInadimplenteRepository
    {
        private readonly MultiConexaoSybase conexao;

        public ClienteInadimplenteRepository(MultiConexaoSybase conexao)
        {
            this.conexao = conexao;
        }

        public List<ClienteInadimplente> ObterClientesParaRestaurar()
        {
            List<ClienteInadimplente> clientes = new List<ClienteInadimplente>();
            ODBCManager consulta = new ODBCManager { CommandModel = TextosRestauracao.SelectClientesParaRestaurar(), TableName = TextosRestauracao.TabelaClientes() };
            using (DataTable tabela = this.conexao.GetDataTable(consulta, false))
            {
                foreach (DataRow linha in tabela.Rows)
                {
                    clientes.Add(new ClienteInadimplente
                    {
                        CodigoEmpresa = Convert.ToInt32(linha[TextosRestauracao.ColunaCodigoEmpresa()]),
                        Nome = Convert.ToString(linha[TextosRestauracao.ColunaNome()])
                    });
                }
            }
            return clientes;
        }
    }
}
