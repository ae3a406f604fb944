/*
 * Holds one service entry as a plain mutable record: a name, a path, a description and a selected
 * flag, each kept in a private field behind a get/set property with no checks.
 */
using ConexoesDBODBC.Sybase;
using BackupNuvem.BancoBase;

namespace ServicoBackupNuvem
{
	internal class DadosServico
	{
		private string nome;

		private string caminho;

		private string descricao;

		private bool selecionado;

		public string Nome
		{
			get {
				return nome;
			}
			set {
				nome = value ;
			}
		}

		public string Caminho
		{
			get {
				return caminho;
			}
			set {
				caminho = value ;
			}
		}

		public string Descricao
		{
			get {
				return descricao;
			}
			set {
				descricao = value ;
			}
		}

		public bool Selecionado
		{
			get {
				return selecionado;
			}
			set {
				selecionado = value ;
			}
		}
	}
}
