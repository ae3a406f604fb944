/*
 * Queries a remote service for whether access is allowed and stores the answer as 1 or 0 in a
 * control table. Executar first calls ConsultarVigencia, which sends an authenticated GET to a
 * base URL taken from the registry or a default. It checks the reply and deserializes its XML into
 * DominioVigenciaModelo. Only then does AtualizarControle run the update and log the affected row
 * count. Every failure along the way surfaces as ExcecaoAtendimento before the database is
 * touched, so the table keeps its previous value.
 */
using System;
using System.IO;
using System.Net;
using System.Security.Cryptography;
using System.Text;
using System.Xml.Serialization;
using atendimento.Comum;
using atendimento.Domain;
using atendimento.Enums;
using atendimento.Recursos;
using ConexoesDBODBC.Sybase;
using ConexoesDBODBC.Util;
using Microsoft.Win32;

namespace TorreTro.Vigencia
{
    public class DominioVigenciaServico
    {
        private const System.String UrlPadrao = "https://app01.rallatix.com.br";

        private const System.String ChaveRegistro = "SOFTWARE\\Domínio Sistemas Ltda.\\SGD";

        private const System.String ValorRegistroUrl = "url_app01";

        private const System.String RotaPacotesIA = "/informacoesPacotesIA";

        private const System.String CampoNumeroSerie = "numeroDeSerie";

        private const System.String CabecalhoAutorizacao = "Authorization-Dominio";

        private const System.String Segredo = "<SEGREDO>";

        private const System.String TabelaControle = "BETHADBA.TRIA_CONTROLE";

        private const System.Int32 AcessoPermitido = 1;

        private const System.Int32 AcessoNegado = 0;

        private readonly MultiConexaoSybase _conexao;

        private readonly IHelper _helper;

        public DominioVigenciaServico(MultiConexaoSybase conexao,
            IHelper helper)
        {
            _conexao = conexao;
            _helper = helper;
        }

        public void Executar()
        {
            DominioVigenciaModelo modelo = ConsultarVigencia();
            // Anything but an explicit true, including a missing element, stores AcessoNegado.
            AtualizarControle(modelo.PermiteAcesso == true ? AcessoPermitido : AcessoNegado);
        }

        private static DominioVigenciaModelo ConsultarVigencia()
        {
            RespostaHttp resposta = EnviarRequisicao();

            // Three checks in order: a reply must exist, have status 200 and carry a non-empty
            // body; each failure throws with its own message.
            if (resposta == null)
            {
                throw new ExcecaoAtendimento(Textos.RespostaNaoRecebida());
            }

            if (resposta.ObterStatus() != HttpStatusCode.OK)
            {
                throw new ExcecaoAtendimento(Textos.StatusInesperadoInicio() + ((System.Int32)resposta.ObterStatus()).ToString() + Textos.StatusInesperadoMeio() + resposta.ObterDescricaoStatus() + Textos.StatusInesperadoFim());
            }

            if (System.String.IsNullOrEmpty(resposta.ObterConteudo()))
            {
                throw new ExcecaoAtendimento(Textos.RespostaVazia());
            }

            return LerModelo(resposta.ObterConteudo());
        }

        private static RespostaHttp EnviarRequisicao()
        {
            System.Boolean usandoUrlPadrao;

            // A registry value replaces only the base address; the route part is the same in both
            // cases.
            String url = ObterUrlBase(out usandoUrlPadrao) +
                Textos.PrefixoRota() +
                Rotas.PacotesIA;

            try
            {
                RequisicaoHttp requisicao =
                    new RequisicaoHttp(url, RequisicaoHttp.EMethod.GET);

                requisicao.AdicionarCabecalho(Textos.CabecalhoAutorizacao(),
                    GerarAutorizacao(usandoUrlPadrao));

                // Proxy settings come from ConfiguracaoProxy before the request is sent.
                requisicao.DefinirProxy(ConfiguracaoProxy.Obter());

                return requisicao.Executar(Textos.Vazio());
            }
            catch (ExcecaoWeb excecao)
            {
                // Web errors keep their message with one text fragment replaced, and any other
                // exception is wrapped with a prefix, so callers only ever see ExcecaoAtendimento.
                throw new ExcecaoAtendimento(excecao.Message.Replace(
                    Textos.TextoErroOriginal(), Textos.TextoErroSubstituto()));
            }
            catch (System.Exception excecao)
            {
                throw new ExcecaoAtendimento(Textos.ErroConsultaInicio() + excecao.Message);
            }
        }

        private static DominioVigenciaModelo LerModelo(String conteudo)
        {
            try
            {
                XmlSerializer serializador = new XmlSerializer(typeof(DominioVigenciaModelo));

                using (StringReader leitor = new StringReader(conteudo))
                {
                    // Malformed or mismatched XML throws from Deserialize and is wrapped below.
                    return ((DominioVigenciaModelo)serializador.Deserialize(leitor));
                }
            }
            catch (System.Exception excecao)
            {
                throw new ExcecaoAtendimento(Textos.ErroLeituraXml() + excecao.Message);
            }
        }

        private void AtualizarControle(System.Int32 valor)
        {
            ODBCManager comando = new ODBCManager
            {
                TableName = Textos.TabelaControle(),
                CommandModel = Textos.ComandoAtualizacao()
            };

            comando.AddArgumentsValue(Textos.ArgumentoValor(),
                valor);

            // The affected-row count is only logged; zero rows is not treated as an error.
            System.Int32 linhasAfetadas = _conexao.ExecuteCommand(comando, false);

            _helper.RegistrarLog(Textos.LogAtualizacaoInicio() + valor.ToString() +
                Textos.LogAtualizacaoMeio() + linhasAfetadas.ToString() +
                Textos.LogAtualizacaoFim(),
                1L, 0L, SolutionCodes.None);
        }

        private static System.String ObterUrlBase(out Boolean usandoUrlPadrao)
        {
            usandoUrlPadrao = true;

            try
            {
                // Read from HKEY_LOCAL_MACHINE. A missing key, a missing or empty value, or any
                // exception such as denied access falls back to the default URL with
                // usandoUrlPadrao left true.
                using (RegistryKey chave = Registry.LocalMachine.OpenSubKey(
                    Textos.ChaveRegistro()))
                {
                    if (chave != null)
                    {
                        Object valor = chave.GetValue(Textos.ValorRegistroUrl());

                        if (valor != null && String.IsNullOrEmpty(valor.ToString()) == false)
                        {
                            usandoUrlPadrao = false;
                            return valor.ToString();
                        }
                    }
                }
            }
            catch (System.Exception)
            {
                usandoUrlPadrao = true;
            }

            return Textos.UrlPadrao();
        }

        private static System.String GerarAutorizacao(System.Boolean usandoUrlPadrao)
        {
            // The header value is the MD5 hex of three parts joined: the MD5 hex of a base text,
            // today's date in Textos.FormatoData, and "true" or "false". The token therefore
            // changes each local day and differs between the default and the registry URL.
            return CalcularHash(String.Concat(CalcularHash(Textos.BaseAutorizacao()),
                DateTime.Today.ToString(Textos.FormatoData()),
                usandoUrlPadrao.ToString().ToLower()));
        }

        private static System.String CalcularHash(System.String texto)
        {
            using (MD5 md5 = MD5.Create())
            {
                // MD5 over ASCII bytes, where characters outside ASCII become '?'.
                // BitConverter.ToString yields hyphen-joined uppercase byte pairs, from which
                // Textos.SeparadorHash is removed before lowercasing.
                return BitConverter.ToString(md5.ComputeHash(Encoding.ASCII.GetBytes(texto)))
                    .Replace(Textos.SeparadorHash(), Textos.Vazio())
                    .ToLower();
            }
        }
    }
}
