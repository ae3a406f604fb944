using System;
using System.Threading;
using ConexoesDBODBC.Sybase;

namespace atendimento.Services
{
    /// <summary>
    /// The execution monitor of the plain service start: until the start asks it to stop, it
    /// checks every minute that the control database and the service are in the same version and
    /// holds the workers' sending (꽀.EstadoProcesso.VersaoIncompativel) while they are not, as the workers' own check does.
    /// </summary>
    public class MonitorExecucao
    {
        private static readonly TimeSpan Intervalo = TimeSpan.FromMinutes(1);
        private readonly MultiConexaoSybase conexao;
        private readonly Func<bool> parar;

        public MonitorExecucao(MultiConexaoSybase conexao, Func<bool> parar)
        {
            this.conexao = conexao;
            this.parar = parar;
        }

        public void Executar()
        {
            while (!this.parar())
            {
                VerificaExecut verificador = new VerificaExecut(this.conexao);
                string versaoBanco;
                int resultado = verificador.CompararVersoes(true, out versaoBanco);
                global::꽀.EstadoProcesso.DefinirVersaoIncompativel(resultado != VerificaExecut.VERSAO_COMPATIVEL && resultado != VerificaExecut.VERSAO_BANCO_SUPERIOR_PERMITIDA);
                Thread.Sleep(Intervalo);
            }
        }
    }
}
