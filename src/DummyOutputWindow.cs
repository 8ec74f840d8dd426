/*
 * A dockable message pane: OutputText appends text as given and OutputLine adds CRLF after it,
 * into a multiline non-wrapping box under a one-item drop-down. Closing the pane hides it rather
 * than disposing it.
 */
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using WeifenLuo.WinFormsUI.Docking;
namespace PPLC_Designer
{
	public class DummyOutputWindow : DockContent
	{
		private System.Windows.Forms.ComboBox comboBox;
		private System.Windows.Forms.TextBox textBox1;
		private System.ComponentModel.Container components = null;

		public DummyOutputWindow()
		{
		   InitializeComponent();
			// Must follow InitializeComponent, which adds the single item that index 0 selects.
			comboBox.SelectedIndex = 0;
		}

		public void OutputText(string s)
		{
			textBox1.Text += s;
		}
		public void OutputLine(string s)
		{
			textBox1.Text += s+"\r\n";
		}

		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if( components != null )
					components.Dispose();
			}
			base.Dispose( disposing );
		}

		private void InitializeComponent()
		{
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(DummyOutputWindow));
			this.comboBox = new System.Windows.Forms.ComboBox();
			this.textBox1 = new System.Windows.Forms.TextBox();
			this.SuspendLayout();
			this.comboBox.Dock = System.Windows.Forms.DockStyle.Top;
			this.comboBox.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.comboBox.Items.AddRange(new object[] {
														  "Трансляция проекта"});
			this.comboBox.Location = new System.Drawing.Point(0, 3);
			this.comboBox.Name = "comboBox";
			this.comboBox.Size = new System.Drawing.Size(307, 21);
			this.comboBox.TabIndex = 1;
			this.textBox1.Dock = System.Windows.Forms.DockStyle.Fill;
			this.textBox1.Location = new System.Drawing.Point(0, 24);
			this.textBox1.Multiline = true;
			this.textBox1.Name = "textBox1";
			this.textBox1.ScrollBars = System.Windows.Forms.ScrollBars.Both;
			this.textBox1.Size = new System.Drawing.Size(307, 367);
			this.textBox1.TabIndex = 2;
			this.textBox1.WordWrap = false;
			// 
			// DummyOutputWindow
			// 
			this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
			this.ClientSize = new System.Drawing.Size(307, 394);
			this.Controls.Add(this.textBox1);
			this.Controls.Add(this.comboBox);
			this.DockAreas = ((WeifenLuo.WinFormsUI.Docking.DockAreas)((((WeifenLuo.WinFormsUI.Docking.DockAreas.Float | WeifenLuo.WinFormsUI.Docking.DockAreas.DockLeft) | WeifenLuo.WinFormsUI.Docking.DockAreas.DockRight) | WeifenLuo.WinFormsUI.Docking.DockAreas.DockTop) | WeifenLuo.WinFormsUI.Docking.DockAreas.DockBottom));
			this.HideOnClose = true;
			this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
			this.Name = "DummyOutputWindow";
			this.Padding = new System.Windows.Forms.Padding(0, 3, 0, 3);
			this.ShowHint = WeifenLuo.WinFormsUI.Docking.DockState.DockBottomAutoHide;
			this.Text = "Сообщения";
			this.ResumeLayout(false);
			this.PerformLayout();

		}
	}
}
