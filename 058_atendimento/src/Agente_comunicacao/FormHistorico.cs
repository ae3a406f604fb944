/*
 * Dialog that lists the history rows of one record through a history query on a connection passed
 * in by the caller. The third column holds a file value. Its cell shows a centred document icon,
 * and a click passes the value to CentralSolucoes.AbrirSolucao. Empty or marker values hide the
 * button.
 */
namespace Agente_comunicacao
{
	using atendimento;
	using a;
	using ConexoesDBODBC.Sybase;
	using ConexoesDBODBC.Util;
	using System;
	using System.ComponentModel;
	using System.Drawing;
	using System.Windows.Forms;

	public class FormHistorico : Form
	{
		public long IdRegistro;

		private MultiConexaoSybase conexao;

		private const int ColunaArquivo = 2;

		private IContainer components;

		private DataGridView gridHistorico;

		private Button btnFechar;

		private DataGridViewTextBoxColumn colData;

		private DataGridViewTextBoxColumn colDescricao;

		private DataGridViewButtonColumn colArquivo;

		private QueryBuilder consultas = new QueryBuilder();

		private atendimento.ControlApp traducao = new atendimento.ControlApp();

		/// <summary>
		/// Errors while building or translating are swallowed, so headers may keep their designer
		/// text.
		/// </summary>
		public FormHistorico()
		{
			try
			{
				this.InitializeComponent();
				btnFechar.Text = traducao.of_get_text(hj.궨궠());
				gridHistorico.Columns[0].HeaderText = traducao.of_get_text(hj.궨궉());
				gridHistorico.Columns[1].HeaderText = traducao.of_get_text(hj.궨굼());
				gridHistorico.Columns[2].HeaderText = traducao.of_get_text(hj.궨궮());
			}
			catch
			{
			}
		}

		/// <summary>
		/// Must be called before the form is shown, because it binds the grid. Any failure while
		/// querying closes the form.
		/// </summary>
		public void Carregar(long id, MultiConexaoSybase conexao)
		{
			IdRegistro = id;
			this.conexao = conexao;
			try
			{
				string comando = consultas.GetHistoryQuery();
				ODBCManager manager = new ODBCManager()
				{
					CommandModel = comando,
					TableName = hj.궨궙()
				};
				manager.AddArgumentsValue(hj.궠(), id);
				gridHistorico.DataSource = this.conexao.GetDataTable(manager, false);
			}
			catch
			{
				this.Close();
			}
		}

		private void btnFechar_Click(object sender, EventArgs e)
		{
			this.Close();
		}

		private void gridHistorico_CellContentClick(object sender, DataGridViewCellEventArgs e)
		{
			// RowIndex >= 0 excludes clicks on the column header.
			if (e.ColumnIndex == ColunaArquivo && gridHistorico.Rows.Count > 0 && e.RowIndex >= 0)
			{
				Cadastro.CentralSolucoes.AbrirSolucao(gridHistorico.Rows[e.RowIndex].Cells[e.ColumnIndex].Value.ToString());
			}
		}

		private void gridHistorico_CellPainting(object sender, DataGridViewCellPaintingEventArgs e)
		{
			if (e.ColumnIndex == ColunaArquivo && e.RowIndex > -1)
			{
				string valor = gridHistorico[e.ColumnIndex, e.RowIndex].Value.ToString();
				// The 1000-pixel right padding pushes the button content out of view, leaving the
				// cell visibly empty.
				if (string.IsNullOrEmpty(valor) || valor == hj.굶귏())
				{
					DataGridViewCellStyle estilo = new DataGridViewCellStyle();
					estilo.Padding = new Padding(0, 0, 1000, 0);
					gridHistorico[e.ColumnIndex, e.RowIndex].Style = estilo;
					return;
				}
				Image imagem = Imagens.Documento();
				e.Paint(e.CellBounds, DataGridViewPaintParts.All);
				int largura = imagem.Width;
				int altura = imagem.Height;
				// Centres the icon. For example, a 70-pixel cell with a 16-pixel icon gives x =
				// left + 27.
				int x = e.CellBounds.Left + (e.CellBounds.Width - largura) / 2;
				int y = e.CellBounds.Top + (e.CellBounds.Height - altura) / 2;
				e.Graphics.DrawImage(imagem, new Rectangle(x, y, largura, altura));
				// Marks painting as done, so the default button text is not drawn over the icon.
				e.Handled = true;
			}
		}

		private void gridHistorico_CellFormatting(object sender, DataGridViewCellFormattingEventArgs e)
		{
			if (e.ColumnIndex == ColunaArquivo)
			{
				// Replaces only the displayed text. The cell's Value, which the paint and click
				// handlers read, keeps the file reference.
				e.Value = hj.굔귎();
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
			DataGridViewCellStyle estiloData = new DataGridViewCellStyle();
			this.gridHistorico = new DataGridView();
			this.colData = new DataGridViewTextBoxColumn();
			this.colDescricao = new DataGridViewTextBoxColumn();
			this.colArquivo = new DataGridViewButtonColumn();
			this.btnFechar = new Button();
			((ISupportInitialize)this.gridHistorico).BeginInit();
			this.SuspendLayout();
			this.gridHistorico.AllowUserToAddRows = false;
			this.gridHistorico.AllowUserToDeleteRows = false;
			this.gridHistorico.AllowUserToResizeColumns = false;
			this.gridHistorico.AllowUserToResizeRows = false;
			this.gridHistorico.BackgroundColor = SystemColors.ControlLightLight;
			this.gridHistorico.ColumnHeadersHeightSizeMode = DataGridViewColumnHeadersHeightSizeMode.AutoSize;
			this.gridHistorico.Columns.AddRange(new DataGridViewColumn[]
			{
				this.colData,
				this.colDescricao,
				this.colArquivo
			});
			this.gridHistorico.Location = new Point(11, 16);
			this.gridHistorico.MultiSelect = false;
			this.gridHistorico.Name = hj.궨귎();
			this.gridHistorico.ReadOnly = true;
			this.gridHistorico.RowHeadersVisible = false;
			this.gridHistorico.RowHeadersWidthSizeMode = DataGridViewRowHeadersWidthSizeMode.DisableResizing;
			this.gridHistorico.RowTemplate.Resizable = DataGridViewTriState.False;
			this.gridHistorico.SelectionMode = DataGridViewSelectionMode.FullRowSelect;
			this.gridHistorico.ShowCellErrors = false;
			this.gridHistorico.ShowCellToolTips = false;
			this.gridHistorico.ShowEditingIcon = false;
			this.gridHistorico.ShowRowErrors = false;
			this.gridHistorico.Size = new Size(698, 461);
			this.gridHistorico.TabIndex = 2;
			this.gridHistorico.CellContentClick += new DataGridViewCellEventHandler(this.gridHistorico_CellContentClick);
			this.gridHistorico.CellFormatting += new DataGridViewCellFormattingEventHandler(this.gridHistorico_CellFormatting);
			this.gridHistorico.CellPainting += new DataGridViewCellPaintingEventHandler(this.gridHistorico_CellPainting);
			this.colData.DataPropertyName = hj.궨귌();
			estiloData.Format = hj.궨궜();
			estiloData.NullValue = null;
			this.colData.DefaultCellStyle = estiloData;
			this.colData.HeaderText = hj.궨궋();
			this.colData.Name = hj.궨궋();
			this.colData.ReadOnly = true;
			this.colData.Resizable = DataGridViewTriState.False;
			this.colData.Width = 120;
			this.colDescricao.DataPropertyName = hj.궨권();
			this.colDescricao.HeaderText = hj.궨귍();
			this.colDescricao.Name = hj.궨굥();
			this.colDescricao.ReadOnly = true;
			this.colDescricao.Resizable = DataGridViewTriState.False;
			this.colDescricao.SortMode = DataGridViewColumnSortMode.NotSortable;
			this.colDescricao.Width = 500;
			this.colArquivo.DataPropertyName = hj.궨궓();
			this.colArquivo.HeaderText = hj.궨귏();
			this.colArquivo.Name = hj.궨귏();
			this.colArquivo.ReadOnly = true;
			this.colArquivo.Resizable = DataGridViewTriState.False;
			this.colArquivo.Width = 70;
			this.btnFechar.Location = new Point(634, 486);
			this.btnFechar.Name = hj.궨궠();
			this.btnFechar.Size = new Size(75, 25);
			this.btnFechar.TabIndex = 3;
			this.btnFechar.Text = hj.궨궆();
			this.btnFechar.UseVisualStyleBackColor = true;
			this.btnFechar.Click += new EventHandler(this.btnFechar_Click);
			this.AutoScaleDimensions = new SizeF(6f, 13f);
			this.AutoScaleMode = AutoScaleMode.Font;
			this.ClientSize = new Size(721, 526);
			this.Controls.Add(this.gridHistorico);
			this.Controls.Add(this.btnFechar);
			this.MaximizeBox = false;
			this.MaximumSize = new Size(737, 565);
			this.MinimizeBox = false;
			this.MinimumSize = new Size(737, 565);
			this.Name = hj.궨귈();
			this.ShowIcon = false;
			this.ShowInTaskbar = false;
			this.StartPosition = FormStartPosition.CenterParent;
			this.Text = hj.궨궤();
			((ISupportInitialize)this.gridHistorico).EndInit();
			this.ResumeLayout(false);
		}
	}
}
