/*
 * Wraps a request client for creating and updating entries on two fixed endpoints. The constructor
 * chooses production or homologation once, from database parameters. Each call logs a start and an
 * end message around one EnviarRequisicao and returns its SalvarRetornoBanking unchanged.
 */
using ConexoesDBODBC.Sybase;

namespace svDorleVexRotinasAutomaticas
{
    public class ServicoMidis
    {
        private MensagensOrquestrador Mensagens { get; set; }
        private ClienteMidis Cliente { get; set; }
        private MultiConexaoSybase Conexao { get; set; }

        public ServicoMidis(MensagensOrquestrador mensagensOrquestrador, MultiConexaoSybase conexao)
        {
            this.Mensagens = mensagensOrquestrador;
            this.Conexao = conexao;
            // Conexao must be set before this line, because AmbienteProducao reads the parameters
            // through it.
            this.Cliente = new ClienteMidis(this.AmbienteProducao(), this.Mensagens);
        }

        private bool AmbienteProducao()
        {
            try
            {
                ParametrosMidis parametros = new ParametrosMidis(this.Conexao);
                return !parametros.EhHomologacao();
            }
            catch
            {
                // Any failure while reading the parameters falls back to non-production.
                return false;
            }
        }

        public SalvarRetornoBanking Cadastrar(string conteudo)
        {
            RetornoMidis retornoMidis = new RetornoMidis();
            this.Mensagens.AdicionarLog(Texts.LOG_INICIO_CADASTRO_MIDIS, 1);
            SalvarRetornoBanking retorno = this.Cliente.EnviarRequisicao(Texts.URL_CADASTRO_MIDIS, conteudo, retornoMidis, true, false);
            this.Mensagens.AdicionarLog(Texts.LOG_FIM_CADASTRO_MIDIS, 1);
            return retorno;
        }

        public SalvarRetornoBanking Atualizar(string conteudo, string identificador)
        {
            RetornoMidis retornoMidis = new RetornoMidis();
            // The identifier is placed between the two fixed URL parts exactly as given, with
            // nothing added.
            string url = Texts.URL_ATUALIZACAO_MIDIS_INICIO + identificador + Texts.URL_ATUALIZACAO_MIDIS_FIM;
            this.Mensagens.AdicionarLog(Texts.LOG_INICIO_ATUALIZACAO_MIDIS, 1);
            SalvarRetornoBanking retorno = this.Cliente.EnviarRequisicao(url, conteudo, retornoMidis, true, false);
            this.Mensagens.AdicionarLog(Texts.LOG_FIM_ATUALIZACAO_MIDIS, 1);
            return retorno;
        }
    }
}
