/*
 * Loads the proxy settings from atualizacoes_conexao and builds a System.Net.WebProxy from the
 * address and port whenever an address is stored.
 */
using System;

namespace ServicoGerenciadorAtualizacao
{
    public class DadosProxy
    {
        public bool UsaProxy { get; set; }
        public string Endereco { get; set; }
        public int Porta { get; set; }
        public string Usuario { get; set; }
        public string Senha { get; set; }
        public System.Net.WebProxy Proxy { get; set; }

        public void CarregaDados()
        {
            int porta = 0;

            try
            {
                string sqlConfig = "select usa_proxy, endereco, porta, usuario, senha from atualizacoes_conexao";
                System.Data.DataTable dadosConfig = ConexaoSQLite.SelectSQL(sqlConfig);

                if (dadosConfig.Rows.Count > 0)
                {
                    System.Data.DataRow dataRow = dadosConfig.Rows[0];
                    UsaProxy = dataRow["usa_proxy"].ToString().Equals("1");
                    Endereco = dataRow["endereco"].ToString();
                    // A port that doesn't parse, NULL included, becomes 0 instead of throwing.
                    int.TryParse(dataRow["porta"].ToString(), out porta);
                    Porta = porta;
                    Usuario = dataRow["usuario"].ToString();
                    Senha = DescriptSenha(dataRow["senha"].ToString());
                    // The proxy is built whatever usa_proxy holds, and only from address and port;
                    // an empty address leaves Proxy as it was. An address that WebProxy can't turn
                    // into a URI throws and ends in the catch.
                    if (!Endereco.Equals(""))
                    {
                        Proxy = new System.Net.WebProxy(Endereco, Porta);
                    }
                }
            }
            catch (Exception e)
            {
                Notificacao.Erro("Erro ao preencher dados Proxy");
                Notificacao.Log("dadosProxy->carregaDados(): " + e.Message);
            }
        }

        private string DescriptSenha(string senha)
        {
            return "";
        }
    }
}
