using System;
using System.Data;
using atendimento.Transmissao.OnvioMessenger.DAO;
using ConexoesDBODBC.Sybase;
using ConexoesDBODBC.Util;
using Xunit;

// Namespace 꽫: the chatbot cleanup row of MultiBasesMaintenance against the database
// stand-in (BETHADBA.GECHATBOT_LIMPEZA_DADOS, schema 092): the row's select (TB_LIMPEZA_DADOS),
// its update (LimpezaDados.Update) and the server date the cleanup compares with
// (AtendimentoServicoRelatorios).
[Collection("TorreTro")]
public class LimpezaBancoTests : IDisposable
{
    public LimpezaBancoTests()
    {
        Ambiente.Iniciar();
        Ambiente.Executar("DELETE FROM bethadba.gechatbot_limpeza_dados");
        Ambiente.Executar("INSERT INTO bethadba.gechatbot_limpeza_dados (chave, status_limpeza_dados, data_solicitacao_limpeza, data_ultima_limpeza) VALUES (1, 1, '2024-01-31', NULL)");
    }

    public void Dispose()
    {
        Ambiente.Executar("DELETE FROM bethadba.gechatbot_limpeza_dados");
    }

    [Fact]
    public void LeAtualizaELeDeNovoALinhaDeLimpeza()
    {
        MultiConexaoSybase conexao = Ambiente.Conectar();
        try
        {
            꽫.TB_LIMPEZA_DADOS linha = new 꽫.TB_LIMPEZA_DADOS { PARAM_COD = 1 };
            ODBCManager comando = new ODBCManager { CommandModel = linha.GenerateSqlQuery(false), TableName = "LIMPEZA" };
            comando.AddArgumentsValue("CHAVE", linha.PARAM_COD);
            using (DataTable t = conexao.GetDataTable(comando, false))
            {
                Assert.Equal(1, t.Rows.Count);
                linha.FillFromDataRow(t.Rows[0]);
            }
            Assert.Equal(StatusLimpezaDados.ExecutarLimpeza, linha.PARAM_VALOR);
            Assert.Equal(new DateTime(2024, 1, 31), linha.PARAM_ULT_DT);

            linha.PARAM_VALOR = StatusLimpezaDados.LimpezaConcluida;
            linha.PARAM_DT_LIMPEZA = new DateTime(2024, 3, 5);
            new 꽫.LimpezaDados(conexao).Update(linha);

            Assert.Equal(2, Convert.ToInt32(Ambiente.Valor("SELECT status_limpeza_dados FROM bethadba.gechatbot_limpeza_dados WHERE chave = 1")));
            Assert.Equal(new DateTime(2024, 3, 5), Convert.ToDateTime(Ambiente.Valor("SELECT data_ultima_limpeza FROM bethadba.gechatbot_limpeza_dados WHERE chave = 1")));
            Assert.Equal(new DateTime(2024, 1, 31), Convert.ToDateTime(Ambiente.Valor("SELECT data_solicitacao_limpeza FROM bethadba.gechatbot_limpeza_dados WHERE chave = 1")));
        }
        finally
        {
            conexao.Desconectar();
        }
    }

    [Fact]
    public void DataDoServidorVemDoBanco()
    {
        MultiConexaoSybase conexao = Ambiente.Conectar();
        try
        {
            DateTime servidor = new 꽫.AtendimentoServicoRelatorios(conexao).ObterDataServidor(0);
            Assert.InRange(servidor, DateTime.Now.AddMinutes(-5), DateTime.Now.AddMinutes(5));
            DateTime depois = new 꽫.AtendimentoServicoRelatorios(conexao).ObterDataServidor(3600);
            Assert.InRange((depois - servidor).TotalSeconds, 3590, 3610);
        }
        finally
        {
            conexao.Desconectar();
        }
    }
}
