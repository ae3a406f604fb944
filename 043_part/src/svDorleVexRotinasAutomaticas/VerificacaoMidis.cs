/*
 * Looks up one record with a query supplied by the caller and, if it is found, sends an update for
 * its identifier. The reply is mapped to a GeneralReturns value. A 400 reply counts as not found.
 * Any other failure writes an error message into the shared ResultadoTarefa and returns -1 cast to
 * GeneralReturns.
 */
using atendimento.Enums;
using ConexoesDBODBC.Sybase;
using ConexoesDBODBC.Util;
using System.Data;

namespace svDorleVexRotinasAutomaticas
{
    public class VerificacaoMidis
    {
        private BaseDados _baseDados;
        private MultiConexaoSybase _conexao;
        private ConfiguracaoBanking _configuracao;
        private ResultadoTarefa _resultado;
        private MensagensOrquestrador _mensagensOrquestrador;

        public VerificacaoMidis(BaseDados baseDados, MultiConexaoSybase conexao, ConfiguracaoBanking configuracao, MensagensOrquestrador mensagensOrquestrador, ResultadoTarefa resultado)
        {
            _baseDados = baseDados;
            _conexao = conexao;
            _configuracao = configuracao;
            _mensagensOrquestrador = mensagensOrquestrador;
            _resultado = resultado;
        }

        public GeneralReturns Processar(string command)
        {
            // The update body is a fixed text constant, not data taken from the row.
            string conteudo = PessoaJuridica.LOG_REGISTRO_SINCRONIZADO;
            // BuscarRegistro returns null when there are no rows, which is reported as not found.
            DataRow registro = this.BuscarRegistro(command);
            if (registro == null)
            {
                return GeneralReturns.RecordNotFound;
            }
            string identificador = registro[Texts.COLUMNNAME_IDENTIFICADOR].ToString();
            // A new ServicoMidis is built on each call, so the environment parameters are read
            // again every time.
            ServicoMidis servicoMidis = new ServicoMidis(_mensagensOrquestrador, _conexao);
            SalvarRetornoBanking retorno = servicoMidis.Atualizar(conteudo, identificador);
            if (retorno.Sucesso)
            {
                return GeneralReturns.Success;
            }
            if (retorno.CodigoRetorno == 400)
            {
                return GeneralReturns.RecordNotFound;
            }
            // No named member for -1 appears here, so callers receive it as a raw GeneralReturns
            // value. _resultado is written only on this path.
            int codigoErro = -1;
            _resultado.Mensagem = Texts.ERRO_ENVIO_MIDIS;
            _resultado.Erro = true;
            return (GeneralReturns)codigoErro;
        }

        private DataRow BuscarRegistro(string command)
        {
            // Clone on a string returns the same instance, so comando is simply the command text.
            string comando = command.Clone().ToString();
            ODBCManager oDBCManager = new ODBCManager { CommandModel = comando, TableName = Texts.NOME_TABELA_REGISTRO };
            using (DataTable dt = _conexao.GetDataTable(oDBCManager, false))
            {
                // Only the first row is used; any others are ignored.
                if (dt.Rows.Count > 0)
                {
                    return dt.Rows[0];
                }
                return null;
            }
        }
    }
}
