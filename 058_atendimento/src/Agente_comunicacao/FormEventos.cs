/*
 * Fills a list with entries from one Windows event log whose source matches a fixed name. The
 * newest entry is on top, and each entry's icon depends on its type. The list loads on form Load
 * and reloads on F5.
 */
namespace Agente_comunicacao
{
	using a;
	using System;
	using System.Collections.Generic;
	using System.ComponentModel;
	using System.Diagnostics;
	using System.Drawing;
	using System.Windows.Forms;

	public class FormEventos : Form
	{
		private IContainer components;

		private ImageList imageListEventos;

		private ColumnHeader colMensagem;

		private ListView listEventos;

		public FormEventos()
		{
			try
			{
				this.InitializeComponent();
			}
			catch
			{
			}
		}

		private void FormEventos_Load(object sender, EventArgs e)
		{
			listEventos.Items.Clear();
			this.CarregarEventos();
		}

		/// <summary>
		/// Collects matching entries in log order and keeps the last 100; for example, 130 matches
		/// lose the first 30. Each entry is inserted at index 0, so the last one read ends on top.
		/// Text already listed is skipped, so F5 adds only new lines. Any exception is written to
		/// the console, and what was loaded so far stays.
		/// </summary>
		private void CarregarEventos()
		{
			long quantidade = 0L;
			long limite = 100L;
			try
			{
				EventLog log = new EventLog(hj.굶굤());
				List<EventLogEntry> entradas = new List<EventLogEntry>();
				foreach (EventLogEntry entrada in log.Entries)
				{
					if (entrada.Source == hj.굶귐())
					{
						entradas.Add(entrada);
					}
				}
				listEventos.SmallImageList = imageListEventos;
				if (entradas.Count > limite)
				{
					entradas.RemoveRange(0, entradas.Count - (int)limite);
				}
				foreach (EventLogEntry entrada in entradas)
				{
					if (quantidade >= limite)
					{
						break;
					}
					string texto = Convert.ToString(entrada.TimeWritten) + hj.굥() + entrada.Message;
					if (listEventos.FindItemWithText(texto) == null)
					{
						listEventos.Items.Insert(0, texto, this.ObterImagem(Convert.ToString(entrada.EntryType)));
					}
					quantidade++;
				}
			}
			catch (Exception ex)
			{
				Console.WriteLine(ex);
			}
		}

		/// <summary>
		/// Maps an entry-type name to an image key in imageListEventos. Types that do not match
		/// keep the default key.
		/// </summary>
		private string ObterImagem(string tipo)
		{
			string imagem = hj.궨궢();
			if (tipo == hj.궨굨())
			{
				imagem = hj.궨궅();
			}
			else if (tipo == hj.궨궝())
			{
				imagem = hj.궨굹();
			}
			else if (tipo == hj.궨궔())
			{
				imagem = hj.궨궚();
			}
			return imagem;
		}

		private void FormEventos_KeyDown(object sender, KeyEventArgs e)
		{
			if (e.KeyCode == Keys.F5)
			{
				this.CarregarEventos();
			}
		}

		protected override void Dispose(bool disposing)
		{
			if (disposing && components != null)
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		private void InitializeComponent()
		{
			this.components = new Container();
			ComponentResourceManager resources = new ComponentResourceManager(typeof(FormEventos));
			this.imageListEventos = new ImageList(this.components);
			this.listEventos = new ListView();
			this.colMensagem = new ColumnHeader();
			this.SuspendLayout();
			this.imageListEventos.ImageStream = (ImageListStreamer)resources.GetObject(hj.궨굕());
			this.imageListEventos.TransparentColor = Color.Transparent;
			this.imageListEventos.Images.SetKeyName(0, hj.궨궅());
			this.imageListEventos.Images.SetKeyName(1, hj.궨궚());
			this.imageListEventos.Images.SetKeyName(2, hj.궨궢());
			this.imageListEventos.Images.SetKeyName(3, hj.궨궿());
			this.imageListEventos.Images.SetKeyName(4, hj.궨굹());
			this.listEventos.AutoArrange = false;
			this.listEventos.BorderStyle = BorderStyle.None;
			this.listEventos.Columns.AddRange(new ColumnHeader[]
			{
				this.colMensagem
			});
			this.listEventos.Dock = DockStyle.Fill;
			this.listEventos.FullRowSelect = true;
			this.listEventos.HeaderStyle = ColumnHeaderStyle.Nonclickable;
			this.listEventos.LabelWrap = false;
			this.listEventos.Location = new Point(0, 0);
			this.listEventos.MultiSelect = false;
			this.listEventos.Name = hj.궨굽();
			this.listEventos.ShowGroups = false;
			this.listEventos.Size = new Size(785, 418);
			this.listEventos.SmallImageList = this.imageListEventos;
			this.listEventos.TabIndex = 1;
			this.listEventos.UseCompatibleStateImageBehavior = false;
			this.listEventos.View = View.Details;
			this.colMensagem.Text = hj.궨궵();
			this.colMensagem.Width = 762;
			this.AutoScaleDimensions = new SizeF(6f, 13f);
			this.AutoScaleMode = AutoScaleMode.Font;
			this.ClientSize = new Size(785, 418);
			this.Controls.Add(this.listEventos);
			this.KeyPreview = true;
			this.Name = hj.궨궈();
			this.StartPosition = FormStartPosition.CenterParent;
			this.Text = hj.궨궛();
			this.Load += new EventHandler(this.FormEventos_Load);
			this.KeyDown += new KeyEventHandler(this.FormEventos_KeyDown);
			this.ResumeLayout(false);
		}
	}
}
