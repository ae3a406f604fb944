/*
 * Solution codes stored as strings, the form that SolutionCenterComponentsDTO takes and that the
 * URL builder appends after codigo=. Only the text of a value reaches the URL, so two names with
 * the same value would open the same page.
 */
namespace SolutionCenterComponents.Models
{
    /// <summary>
    /// Holds only constants, so nothing here is created or changed at run time.
    /// </summary>
    public class SolutionCenterCodeConstants
    {
        public const string ExisteNovaVersaoDoAgenteDeComunicacao = "5480";
        /// <summary>
        /// The exception checker returns the literal "8017" for Windows error 1060 rather than this
        /// constant, so changing this value means changing that literal as well.
        /// </summary>
        public const string ServicoEspecificadoNaoExiste = "8017";
        /// <summary>
        /// From here to the end, the codes run in ascending order from 3128 to 3327.
        /// </summary>
        public const string NecessarioQueAoMenosUmDiaSejaSelecionadoNoGrupoDias = "3128";
        public const string CampoAPartirDasDevePossuirUmaHoraMenorQueOCampoAteAs = "3130";
        public const string ConfiguracaoAtualUltrapassaOLimiteDeBackupsSemanais = "3131";
        public const string OBackupCompletoFoiConfiguradoParaSerRealizadoEmUmHorárioDeExpedienteOProcessoCausaraPerdaDePerformance = "3137";
        public const string QuantidadeDeMemoriaParaRealizarAValidacaoDoBancoDeDadosNaoPodeSerInferior = "3145";
        public const string NecessarioInformarOCaminhoParaSalvarACopiaLocalDoBackup = "3148";
        public const string CaminhoParaSalvarACopiaLocalInformadoNaoExiste = "3150";
        public const string NecessarioInformarOCaminhoDaPastaTemporariaEmQueOBackupSeraRealizado = "3152";
        public const string CaminhoDaPastaTemporariaInformadoNaoExiste = "3153";
        public const string NecessarioInformarUmEnderecoDeEmailParaReceberAsNotificacoes = "3155";
        public const string ServicoDeBackupEmNuvemEstaConfiguradoNaMesmaMaquinaQueOServidorDeBancoDeDadosIstoCausadaPerdaDePerformance = "3156";
        public const string NaoEPossivelPararOServicoEnquantoPossuirBackupsQueEstaoSendoRealizados = "3186";
        public const string AgenteDeBackupEmNuvemEstaConfiguradoParaSerExecutadoEmOutraEstacao = "3193";
        public const string NaoFoiPossivelTestarSuaConexaoComAInternet = "3197";
        public const string BackupCompletoDestaSemanaJaFoiRealizadoAConfiguracaoDoBackupCompletoSomenteSeraAlteradaParaProximaSemana = "3198";
        public const string AUnidadeEmQueOBackupSeraRealizadoTemporariamenteNaoPossuiEspacoLivreSuficiente = "3234";
        public const string EmpresaNaoPossuiOServicoDeBackupEmNuvemAtivo = "3277";
        public const string NecessarioInformarODiaDaSemanaEmQueSeraRealizadoOBackupCompleto = "3327";
    }
}
