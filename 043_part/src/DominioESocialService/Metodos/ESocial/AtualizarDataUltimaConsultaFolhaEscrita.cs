/*
 * Runs the Folha/Escrita last-query-date routine. GerarParametros reads the stored date, fills an
 * AtualizarDataUltimaConsultaDTO with client, account and company ids, a version read from the
 * registry and the service name, and returns the endpoint text followed by that JSON. Endpoint,
 * return endpoint, service, path and identifier are composed from TextosRotinas pieces chained
 * through ObterNome and ObterModulo. Execute passes the hash and connection to
 * AtualizarDataUltimaConsultaFolhaEscritaMetodos, which can report a connection error through the
 * ref flag.
 */
using DominioESocialService.DTO;
using DominioESocialService.Util;
using ConexoesDBODBC.Sybase;
using Microsoft.Win32;
using System;
using System.Net.WebSockets.Managed;
using System.Threading;
using Newtonsoft.Json;
using System.Net.Http;

namespace DominioESocialService.Metodos.ESocial
{
    public class AtualizarDataUltimaConsultaFolhaEscrita : IRotinaAutomatica
    {
        public string GerarParametros(DadosRotina dados, MultiConexaoSybase conexao)
        {
            // Starting value; if ObterDataUltimaConsulta does not overwrite it through ref,
            // FormatarData receives DateTime.MinValue.
            DateTime dataUltimaConsulta = default(DateTime);
            DataUltimaConsultaFolhaEscritaMetodos consulta = new DataUltimaConsultaFolhaEscritaMetodos();
            consulta.ObterDataUltimaConsulta(conexao, ref dataUltimaConsulta);

            AtualizarDataUltimaConsultaDTO parametros = new AtualizarDataUltimaConsultaDTO();
            // Guid.Parse throws on a null or malformed id, so bad routine data aborts before any
            // JSON is built.
            parametros.ClienteId = Guid.Parse(dados.ObterClienteId());
            parametros.Versao = this.ObterVersao();
            parametros.Servico = this.ObterServico();
            parametros.DataUltimaConsulta = consulta.FormatarData(dataUltimaConsulta);
            parametros.Origem = TextosRotinas.OrigemPadrao;
            // Filled from the client id as well, so ContaId and ClienteId hold the same Guid.
            parametros.ContaId = Guid.Parse(dados.ObterClienteId());
            parametros.EmpresaId = Guid.Parse(dados.ObterEmpresaId());
            // The JSON is appended straight after the endpoint text with no separator added here.
            return this.ObterEndpoint() + JsonConvert.SerializeObject(parametros);
        }

        public string ObterIdentificador()
        {
            return this.ObterCaminho();
        }

        public string ObterEndpoint()
        {
            // Prefix plus ObterServico plus suffix, where ObterServico is ObterModulo plus its own
            // suffix.
            return TextosRotinas.PrefixoEndpoint + this.ObterServico() + TextosRotinas.SufixoEndpoint;
        }

        public string ObterEndpointRetorno()
        {
            return this.ObterNome() + TextosRotinas.SufixoEndpointRetorno;
        }

        public string ObterServico()
        {
            return this.ObterModulo() + TextosRotinas.SufixoServico;
        }

        public string ObterNome()
        {
            return TextosRotinas.NomeRotinaFolhaEscrita;
        }

        public string ObterModulo()
        {
            return TextosRotinas.ModuloFolhaEscrita;
        }

        public string ObterCaminho()
        {
            return TextosRotinas.PrefixoCaminho + this.ObterNome();
        }

        private string ObterVersao()
        {
            string versao = TextosRotinas.VersaoPadrao;
            try
            {
                // A missing key part way along the chain returns null and the next OpenSubKey call
                // throws, which the outer catch turns into the default version; the null check
                // covers only the last key.
                RegistryKey chave = Registry.LocalMachine.OpenSubKey(TextosRotinas.ChaveRegistroSoftware).OpenSubKey(TextosRotinas.ChaveRegistroFabricante).OpenSubKey(TextosRotinas.ChaveRegistroProduto);
                if (chave != null)
                {
                    try
                    {
                        // GetValue returns null for an absent value, so ToString throws and the
                        // inner catch restores the default.
                        versao = chave.GetValue(TextosRotinas.ValorRegistroVersao).ToString();
                        if (versao == TextosRotinas.VersaoVazia)
                        {
                            versao = TextosRotinas.VersaoPadrao;
                        }
                    }
                    catch
                    {
                        versao = TextosRotinas.VersaoPadrao;
                    }
                }
            }
            catch
            {
                versao = TextosRotinas.VersaoPadrao;
            }
            return versao;
        }

        public void Execute(string hash, MultiConexaoSybase conexao, out bool erroConexao)
        {
            erroConexao = false;
            AtualizarDataUltimaConsultaFolhaEscritaMetodos metodos = new AtualizarDataUltimaConsultaFolhaEscritaMetodos();
            // Passed by ref so the helper can set the connection-error flag seen by the caller.
            metodos.Execute(hash, conexao, ref erroConexao);
        }

        public bool TokenValido()
        {
            return false;
        }

        public void Execute(MultiConexaoSybase conexao, ClientWebSocket webSocket, CancellationToken cancellationToken)
        {
        }
    }
}
