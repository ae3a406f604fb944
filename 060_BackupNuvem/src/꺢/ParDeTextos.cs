/*
 * Holds two strings that are set through the constructor and then read or replaced through getter
 * and setter method pairs, with no checks.
 */
namespace 꺢
{
	public class ParDeTextos
	{
		private string primeiro;

		private string segundo;

		/// <summary>
		/// Both values go through the setters, so null is stored as given.
		/// </summary>
		public ParDeTextos(string primeiro, string segundo)
		{
			this.Primeiro(primeiro);
			this.Segundo(segundo);
		}

		[System.Runtime.CompilerServices.SpecialName]
		public string Primeiro()
		{
			return this.primeiro;
		}

		[System.Runtime.CompilerServices.SpecialName]
		public void Primeiro(string valor)
		{
			this.primeiro = valor;
		}

		[System.Runtime.CompilerServices.SpecialName]
		public string Segundo()
		{
			return this.segundo;
		}

		[System.Runtime.CompilerServices.SpecialName]
		public void Segundo(string valor)
		{
			this.segundo = valor;
		}
	}
}
