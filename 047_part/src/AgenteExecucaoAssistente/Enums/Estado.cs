namespace AgenteExecucaoAssistente.Enums
{
	public enum Estado //STEP00: determina estado no qual o serviço está
	{
		/// <summary>
		/// Nulo is zero, so it is the default for unset fields.
		/// </summary>
		Nulo,
		Parar,
		Iniciar,
		Parado,
		Iniciado,
		Aguardar,
		Aguardando,
	}
}
