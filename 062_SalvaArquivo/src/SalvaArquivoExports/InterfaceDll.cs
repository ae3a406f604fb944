/*
 * Copies the four arguments into a ControleSalvar, runs its dialog and returns the DadosRetorno
 * result as indented JSON.
 */
using Newtonsoft.Json;

namespace SalvaArquivoExports
{
    class InterfaceDll
    {
        public static string salvaArquivo(string aTitulo, string aDiretorioInicial, string aNomeArquivoInicial, string aFiltro)
        {
            SalvaArquivo.ControleSalvar aControleSalvar = new SalvaArquivo.ControleSalvar();

            aControleSalvar.iTitulo = aTitulo;
            aControleSalvar.iDiretorioInicial = aDiretorioInicial;
            aControleSalvar.iNomeArquivoInicial = aNomeArquivoInicial;
            aControleSalvar.iFiltro = aFiltro;

            SalvaArquivo.DadosRetorno aRetorno = new SalvaArquivo.DadosRetorno();
            aRetorno = aControleSalvar.salvaArquivo();

            // On cancel, the JSON holds Status -1 and a null CaminhoArquivo, since Json.NET writes
            // null properties by default.
            return JsonConvert.SerializeObject(aRetorno, Formatting.Indented);
        }
    }
}
