/*
 * Entry point: hands the single ServicoAB service to ServiceBase.Run, which blocks while it runs.
 */
using System.ServiceProcess;

namespace ServicoAgendador
{
    static class Program
    {
        static void Main()
        {
            ServiceBase[] ServicesToRun;
           
            ServicesToRun = new ServiceBase[] 
			{ 
				new ServicoAB()				 
			};
			ServiceBase.Run(ServicesToRun);
        }
    }
}
