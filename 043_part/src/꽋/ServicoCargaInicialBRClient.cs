/*
 * Attaches the 꽇꾏 action processor and a new 꽋꼱 client to this thread. It also asks the base
 * SelectAcoes for actions in Pending or WaitingPriorities status, so actions held for
 * prioritization are fetched again.
 */
namespace 꽋
{
    using ConexoesDBODBC.Util;
    using atendimento.Enums;
    using 꽇;

    /// <summary>
    /// Classe Base dos processos de Consulta
    /// </summary>
    public class ServicoCargaInicialBRClient : 꽇.ThreadAcaoOnvioServico
    {
        public ServicoCargaInicialBRClient()
        {
            this.DefinirProcessarAcao(new 꽇꾏());
            this.DefinirClienteServico(new 꽋꼱());
        }
        protected override ODBCManager SelectAcoes(int parametro, long identificador = 0)
        {
            var status = new[]
            {
                ActionStatus.Pending,
                ActionStatus.WaitingPriorities
            };
            var gerenciador = this.SelectAcoes(parametro, status, a.gv.꽶꼡(), identificador);
            return gerenciador;
        }
    }
}
