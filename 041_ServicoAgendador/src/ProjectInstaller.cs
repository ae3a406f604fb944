/*
 * Installer found by installation tools through RunInstaller; InitializeComponent adds no
 * installers of its own.
 */
using System.ComponentModel;
using System.Configuration.Install;
using Microsoft.Win32;

namespace ServicoAgendador
{
	[RunInstaller(true)]
	public class ProjectInstaller : Installer
	{
		private System.ComponentModel.IContainer components = null;

		public ProjectInstaller()
		{
			InitializeComponent();
		}

		protected override void Dispose(bool disposing)
		{

			// Frees components only on explicit disposal and when one exists.
			if (disposing && (components != null))
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		private void InitializeComponent()
		{
		}
	}
}
