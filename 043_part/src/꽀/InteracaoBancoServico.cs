using System;
using atendimento;
using atendimento.AtendimentoOnvio;
using atendimento.Enums;
using ConexoesDBODBC.Sybase;

namespace 꽀
{
    /// <summary>
    /// Queries and records of the office database that the workers share: the window's
    /// InteracaoBanco (058) over the service's connection (warnings of an action, the database
    /// clock, the Onvio company code, the migration state), plus the mode switches the manager
    /// reads. The action the warnings are written for is Acao. What InteracaoBanco does not hold
    /// (the connection number, the integration key kept per company, a warning per record) needs
    /// the product's SQL, which is not in the project: those members fail plainly.
    /// </summary>
    public class InteracaoBancoServico
    {
        private MultiConexaoSybase conexao;

        /// <summary>The action a warning is written for.</summary>
        public DadosAcaoServico Acao;

        public InteracaoBancoServico()
        {
        }

        public InteracaoBancoServico(MultiConexaoSybase conexao)
        {
            this.conexao = conexao;
        }

        public void DefinirConexao(MultiConexaoSybase conexao)
        {
            this.conexao = conexao;
        }

        /// <summary>
        /// Single-thread mode: each group's worker takes its turn (the window's mono-user mode),
        /// which is the data-center mode of the connection.
        /// </summary>
        public bool ModoMonoUsuario()
        {
            return this.conexao != null && this.conexao.IsDataCenter;
        }

        /// <summary>
        /// Whether the database may be read now: no update user connected, no audit running, the
        /// agent's version the one the database asks for (InteracaoBanco.isPermiteConsultarBanco).
        /// </summary>
        public bool PermiteConsultarBanco()
        {
            return this.Banco(null).isPermiteConsultarBanco();
        }

        /// <summary>Whether the office is migrating to Onvio with its data.</summary>
        public bool EmMigracaoComDados()
        {
            return this.Banco(null).isEmMigracaoComDados();
        }

        /// <summary>Whether the office is served through Onvio.</summary>
        public bool AtendidoPorOnvio()
        {
            return this.Banco(null).isAtendimentoOnvio();
        }

        /// <summary>The number of this connection in the database.</summary>
        public int NumeroConexao()
        {
            throw NaoNoProjeto("o SQL do número da conexão");
        }

        /// <summary>The Onvio company code of a company's GUID; 0 when it has none.</summary>
        public int CodigoOnvioEmpresa(Guid empresa)
        {
            return this.Banco(null).getCodiSeqOnvioEmpresa(empresa);
        }

        /// <summary>The database's clock, plus the given seconds.</summary>
        public DateTime DataHoraBanco(int segundos)
        {
            return this.Banco(null).GetDatabaseDateTime(segundos);
        }

        /// <summary>
        /// Writes a warning of the action Acao for a destination (InteracaoBanco.insereAviso): an
        /// error, a document-publication warning or a plain one, in the destination's warnings
        /// table.
        /// </summary>
        public void InserirAviso(DestinationType destino, WarningType aviso, bool erro, string mensagem, bool avisoPublicacao)
        {
            this.Banco(this.Acao).insereAviso(destino, aviso, erro, mensagem, avisoPublicacao);
        }

        /// <summary>
        /// Writes a warning for one record (its identifier) of an action (its code).
        /// </summary>
        public void InserirAvisoRegistro(long codigoAcao, string identificador, WarningType aviso, string mensagem)
        {
            throw NaoNoProjeto("o SQL do aviso de um registro da ação");
        }

        /// <summary>Removes the proxy warnings (InteracaoBanco.removerAvisoProxy).</summary>
        public void RemoverAvisoProxy()
        {
            this.Banco(null).removerAvisoProxy();
        }

        /// <summary>The integration key (its address) kept for a company.</summary>
        public string ChaveIntegracao(long codigoEmpresa)
        {
            throw NaoNoProjeto("a tabela da chave de integração");
        }

        /// <summary>Keeps the integration key of a company, with its name and kind.</summary>
        public bool GravarChaveIntegracao(long codigoEmpresa, string url, string nome, atendimento.Models.TabelaToken.TypeTable tipo)
        {
            throw NaoNoProjeto("a tabela da chave de integração");
        }

        /// <summary>
        /// Whether the company uses the client portal (the Domínio Web module); false when the office
        /// is not served through Onvio (InteracaoBanco.isEmpresaUsaPortalDoCliente).
        /// </summary>
        public bool EmpresaUsaPortalDoCliente(long codigoEmpresa)
        {
            return this.Banco(null).isEmpresaUsaPortalDoCliente(codigoEmpresa);
        }

        /// <summary>
        /// Records the company of the action as one whose Onvio registration error is ignored: one
        /// row per accounting GUID (InteracaoBanco.registraEmpresaOnvioErroIgnorado). False, with
        /// the error in the log of the action's group, when it cannot be written.
        /// </summary>
        public bool RegistrarEmpresaOnvioErroIgnorado(global::꽷.DadosAcaoOnvioServico acaoOnvio)
        {
            InteracaoBanco banco = this.Banco(acaoOnvio);
            return banco.registraEmpresaOnvioErroIgnorado((DadosAcaoOnvio)banco.iDadosAcao);
        }

        /// <summary>
        /// The window's InteracaoBanco on this connection as it stands now (each reconnection opens
        /// a new one), with the action, when one is given, as the window's DadosAcao (an Onvio
        /// action with its accounting GUID), its table and the group log of that table.
        /// </summary>
        private InteracaoBanco Banco(DadosAcaoServico acao)
        {
            global::ConexoesDBODBC.MultiConexaoSybase conexaoJanela = new global::ConexoesDBODBC.MultiConexaoSybase(this.conexao);
            InteracaoBanco banco = new InteracaoBanco(conexaoJanela);
            if (acao != null)
            {
                global::꽷.DadosAcaoOnvioServico acaoOnvio = acao as global::꽷.DadosAcaoOnvioServico;
                DadosAcao dados = acaoOnvio != null ? new DadosAcaoOnvio { iGuidContabil = acaoOnvio.GuidContabil() } : new DadosAcao();
                dados.ilCodigoAcao = acao.CodigoAcao();
                dados.isClausula = acao.Clausula();
                dados.ilCodigoEmpresa = acao.CodigoEmpresa();
                dados.isErro = acao.Erro();
                dados.iDadosTabela = new DadosTabela { iExecutionGroup = acao.Tabela() != null ? acao.Tabela().Grupo() : ExecutionGroup.None, iTransferTables = acao.Tabela() != null ? acao.Tabela().Tabela() : TransferTables.Indefinida };
                dados.iDadosTabela.iGravaLog.iConexao = conexaoJanela;
                dados.iDadosTabela.iGravaLog.iiGrupo = dados.iDadosTabela.iExecutionGroup;
                dados.iDadosTabela.iGravaLog.iiTabela = dados.iDadosTabela.iTransferTables;
                banco.iDadosAcao = dados;
            }
            return banco;
        }

        private static NotSupportedException NaoNoProjeto(string valor)
        {
            return new NotSupportedException("꽀.InteracaoBancoServico: " + valor + " não faz parte do projeto.");
        }
    }
}
