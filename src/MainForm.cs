/*
 * Main window of the designer: it builds the menu, the status strip and the dock panel, then the
 * output window, the property window and the project explorer. Project commands act through the
 * current PPLC_SolutionExplorer, which NewExplorer replaces on each new or opened project. Saving
 * and writing to the controller first push the current page's edits into the project. Other code
 * finds document windows by their Text to close, rename or activate them, enables menu items by
 * path and sets the link state shown in the status strip.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using WeifenLuo.WinFormsUI.Docking;
using PPLC_Designer.Stubs;

namespace PPLC_Designer
{
	/// <summary>
	/// Main window: the dock panel with the project explorer, the property window, the output
	/// window and the documents of the project (pages, Пароли, Аварии).
	/// </summary>
	public class MainForm : Form
	{
		public DummyOutputWindow m_outputWindow;
		public DummyPropertyWindow m_propertyWindow;
		public Options m_options = new Options();
		public PPLC_SolutionExplorer SlExp;
		public DockPanel dockPanel;
		public SaveFileDialog SaveFileDialog1;
		private OpenFileDialog OpenFileDialog1;
		private MenuStrip menuStrip1;
		private StatusStrip statusStrip1;
		private ToolStripStatusLabel statusLabel;

		public MainForm()
		{
			InitializeComponent();
			m_outputWindow = new DummyOutputWindow();
			m_propertyWindow = new DummyPropertyWindow();
			// The explorer must exist before the property window is shown, since that window docks
			// into the explorer's pane.
			NewExplorer();
			m_propertyWindow.Show(SlExp.Pane, DockAlignment.Bottom, 0.5);
			m_outputWindow.Show(dockPanel, DockState.DockBottom);
		}

		private void InitializeComponent()
		{
			menuStrip1 = new MenuStrip();
			statusStrip1 = new StatusStrip();
			statusLabel = new ToolStripStatusLabel("Нет связи");
			dockPanel = new DockPanel();
			SaveFileDialog1 = new SaveFileDialog();
			OpenFileDialog1 = new OpenFileDialog();

			ToolStripMenuItem project = new ToolStripMenuItem("Проект");
			project.DropDownItems.Add("Создать", null, new EventHandler(menuNew_Click));
			project.DropDownItems.Add("Открыть…", null, new EventHandler(menuOpen_Click));
			project.DropDownItems.Add("Сохранить", null, new EventHandler(menuSave_Click)).Enabled = false;
			project.DropDownItems.Add("Сохранить как…", null, new EventHandler(menuSaveAs_Click));
			project.DropDownItems.Add("Закрыть", null, new EventHandler(menuClose_Click));
			project.DropDownItems.Add("Выход", null, new EventHandler(menuExit_Click));
			ToolStripMenuItem controller = new ToolStripMenuItem("Контроллер");
			controller.DropDownItems.Add("Записать в контроллер", null, new EventHandler(menuWrite_Click));
			controller.DropDownItems.Add("Настройки связи", null, new EventHandler(menuOptions_Click));
			menuStrip1.Items.AddRange(new ToolStripItem[] { project, controller });
			statusStrip1.Items.Add(statusLabel);

			SaveFileDialog1.Filter = OpenFileDialog1.Filter = "Проект PPLC (*.pls)|*.pls";
			SaveFileDialog1.DefaultExt = "pls";

			dockPanel.Dock = DockStyle.Fill;
			dockPanel.Theme = new PlainDockTheme();
			dockPanel.DocumentStyle = DocumentStyle.DockingWindow;

			ClientSize = new Size(1100, 720);
			Controls.Add(dockPanel);
			Controls.Add(statusStrip1);
			Controls.Add(menuStrip1);
			MainMenuStrip = menuStrip1;
			Text = "Дизайнер панели оператора";
		}

		/// <summary>
		/// An explorer holds one project: the documents of the old one close and a fresh explorer
		/// takes its place.
		/// </summary>
		private void NewExplorer()
		{
			// The old explorer is kept so the new one can take its place in the same pane before
			// it is disposed.
			PPLC_SolutionExplorer old = SlExp;
			CloseDocuments();
			SlExp = new PPLC_SolutionExplorer(this);
			if (old == null)
				SlExp.Show(dockPanel);
			else
			{
				// A closed project's explorer is hidden and has left its pane.
				if (old.Pane == null)
					SlExp.Show(m_propertyWindow.Pane, DockAlignment.Top, 0.5);
				else
					SlExp.Show(old.Pane, old);
				old.Dispose();
			}
		}

		private void CloseDocuments()
		{
			// DocumentsToArray gives a copy, because closing a document changes
			// dockPanel.Documents during the loop.
			foreach (IDockContent content in dockPanel.DocumentsToArray())
				content.DockHandler.Close();
		}

		/// <summary>
		/// Returns the first document whose Text equals text, or null when none does.
		/// </summary>
		private DockContent FindDocument(string text)
		{
			foreach (IDockContent content in dockPanel.Documents)
				if (((DockContent)content).Text == text)
					return (DockContent)content;
			return null;
		}

		public void NewProject()
		{
			NewExplorer();
			SlExp.Create(SlExp.PrjFileNameDefault);
		}

		/// <summary>
		/// A project that fails to open is replaced by a new one.
		/// </summary>
		public void OpenProject(string FileName)
		{
			NewExplorer();
			if (!SlExp.PrjOpen(FileName))
				NewProject();
		}

		/// <summary>
		/// The current page's edits reach the project first; a null name keeps the project's file
		/// (the first save asks for one).
		/// </summary>
		public bool SaveProject(string FileName)
		{
			if (SlExp.CurrentPage != null)
				SlExp.SaveChanges();
			// With a null name PrjSave() is called without a file name.
			return FileName == null ? SlExp.PrjSave() : SlExp.PrjSave(FileName);
		}

		/// <summary>
		/// The image is sent with command 0 at address 0 through a ServerExch; a reply whose first
		/// byte is 0 counts as written. The link is closed whether or not it opened.
		/// </summary>
		public void WriteToController()
		{
			if (SlExp.CurrentPage != null)
				SlExp.SaveChanges();
			byte[] image = SlExp.ProjToArray();
			m_outputWindow.OutputLine("Образ проекта: " + image.Length + " байт");
			IComm comm = new ServerExch(this);
			if (comm.Opened)
			{
				if (comm.Send(0, 0, image.Length, image)[0] == 0)
					m_outputWindow.OutputLine("Проект записан в контроллер");
				else
					m_outputWindow.OutputLine(comm.GetErrMessage());
			}
			else
				m_outputWindow.OutputLine(comm.GetErrMessage());
			comm.Close();
		}

		private void menuNew_Click(object sender, EventArgs e)
		{
			NewProject();
		}

		private void menuOpen_Click(object sender, EventArgs e)
		{
			if (OpenFileDialog1.ShowDialog() == DialogResult.OK)
				OpenProject(OpenFileDialog1.FileName);
		}

		private void menuSave_Click(object sender, EventArgs e)
		{
			SaveProject(null);
		}

		private void menuSaveAs_Click(object sender, EventArgs e)
		{
			// The dialog starts with the project's default file name.
			SaveFileDialog1.FileName = SlExp.PrjFileNameDefault;
			if (SaveFileDialog1.ShowDialog() == DialogResult.OK)
				SaveProject(SaveFileDialog1.FileName);
		}

		private void menuClose_Click(object sender, EventArgs e)
		{
			// The explorer is kept and only its project closed; NewExplorer later places a fresh
			// explorer whether or not the old one still has a pane.
			CloseDocuments();
			SlExp.PrjClose();
		}

		private void menuExit_Click(object sender, EventArgs e)
		{
			Close();
		}

		private void menuWrite_Click(object sender, EventArgs e)
		{
			WriteToController();
		}

		private void menuOptions_Click(object sender, EventArgs e)
		{
			m_propertyWindow.PropertySet("Настройки связи", m_options);
			m_propertyWindow.Activate();
		}

		/// <summary>
		/// Enables the menu item named by the path "menu,item", e.g. "Проект,Сохранить".
		/// </summary>
		public void Enable(string path)
		{
			// The part before the comma is matched to a top menu's text, the part after to an
			// item's text; every matching item is enabled.
			string[] names = path.Split(',');
			foreach (ToolStripMenuItem menu in menuStrip1.Items)
				if (menu.Text == names[0])
					foreach (ToolStripItem item in menu.DropDownItems)
						if (item.Text == names[1])
							item.Enabled = true;
		}

		public void CloseNamedDocument(string text)
		{
			DockContent document = FindDocument(text);
			if (document != null)
				document.Close();
		}

		public void ReplaceDocumentText(string oldText, string newText)
		{
			DockContent document = FindDocument(oldText);
			// Text and TabText stay equal, and FindDocument then finds the document by its new
			// name.
			if (document != null)
				document.Text = document.TabText = newText;
		}

		public void SetActiveDocument(string text)
		{
			DockContent document = FindDocument(text);
			if (document != null)
				document.Activate();
		}

		public void ShowOnline()
		{
			statusLabel.Text = "На связи";
		}

		public void ShowOnFregatServer()
		{
			statusLabel.Text = "Связь через локальный сервер обмена";
		}

		public void ShowOnRemoteFregatServer()
		{
			statusLabel.Text = "Связь через сервер обмена";
		}

		public void ShowOffFregatServer()
		{
			statusLabel.Text = "Нет связи";
		}
	}
}
