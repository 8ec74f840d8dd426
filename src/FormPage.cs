/*
 * Shows one page of the project for editing: a ScrBoard that holds the page's elements, under a
 * tool strip that adds and deletes elements, sets the scale and font and edits text. One
 * constructor makes a new, empty page and registers it in the project and the explorer; the other
 * fills the board from a page's stored static texts, data texts, numbers and trends. SaveChanges
 * writes the board into PageView and runs when focus leaves the window and when it closes.
 * Entering the window makes it the explorer's current page.
 */
using System;
using System.Collections;
using System.Drawing;
using System.Windows.Forms;
using WeifenLuo.WinFormsUI.Docking;
using PPLC_Designer.Page;
using PPLC_Designer.Project_Body;

namespace PPLC_Designer
{
	/// <summary>
	/// Document window of one page: the screen board with its elements and a tool strip. The
	/// board's edits reach the page view through SaveChanges.
	/// </summary>
	public class FormPage : DockContent
	{
		public ScrBoard Board;
		public T_User_Page_View PageView;
		private PPLC_SolutionExplorer SlExp;
		private ToolStrip toolStrip1;
		private ToolStripComboBox comboScale;
		private ToolStripComboBox comboFont;
		private ToolStripTextBox textBoxText;
		private ToolStripLabel labelXY;
		private bool FillingText;

		/// <summary>
		/// A new page with a name that no other page has, inserted at index (-1 appends).
		/// </summary>
		public FormPage(PPLC_SolutionExplorer aSlExp, TProjectXml ProjectXml, int index)
		{
			PageView = new T_User_Page_View();
			// The count starts at the number of pages plus one and steps up past names the
			// explorer already has, e.g. with 3 pages and "Страница 4" taken the page becomes
			// "Страница 5".
			int n = ProjectXml.Pages.Count + 1;
			while (aSlExp.isPageNode("Страница " + n)) n++;
			PageView.Text = "Страница " + n;
			// The same index goes to SetNewPage, so the explorer shows the page at the place it
			// takes in ProjectXml.Pages.
			if (index == -1)
				ProjectXml.Pages.Add(PageView);
			else
				ProjectXml.Pages.Insert(index, PageView);
			aSlExp.SetNewPage(index, PageView.Text, PageView.User_Page);
			// Init must follow the setting of PageView, because it reads PageView.Text for the
			// window title.
			Init(aSlExp);
		}

		/// <summary>
		/// The window of a page of the project, its board filled from the page.
		/// </summary>
		public FormPage(PPLC_SolutionExplorer aSlExp, T_User_Page_View aPageView)
		{
			PageView = aPageView;
			Init(aSlExp);
			T_User_Page Page = PageView.User_Page;
			foreach (TStrConst_Panel SC in Page.Mas_StrConst)
				Board.ActivateStatTextUnit(SC.X, SC.Y, SC.Font, SC.Text);
			// The states of one data-driven text share its address and place.
			Hashtable Groups = new Hashtable();
			ArrayList Keys = new ArrayList();
			foreach (TStrData_Panel SD in Page.Mas_StrData)
			{
				string Key = SD.Adres + ":" + SD.X + ":" + SD.Y;
				if (!Groups.ContainsKey(Key))
				{
					Groups[Key] = new ArrayList();
					Keys.Add(Key);
				}
				((ArrayList)Groups[Key]).Add(SD);
			}
			foreach (string Key in Keys)
			{
				ArrayList States = (ArrayList)Groups[Key];
				byte[] Bits = new byte[XmlBase.MAX_COUNT_STRING];
				byte[] Visible = new byte[XmlBase.MAX_COUNT_STRING];
				string[] Text = new string[XmlBase.MAX_COUNT_STRING];
				int MaxStr = 0;
				// A group gives at most MAX_COUNT_STRING states; further records are left out, and
				// unfilled slots keep zero bytes and null texts.
				for (int j = 0; j < States.Count && j < XmlBase.MAX_COUNT_STRING; j++)
				{
					TStrData_Panel SD = (TStrData_Panel)States[j];
					Bits[j] = SD.Value;
					Visible[j] = SD.Visible;
					Text[j] = SD.Text;
					MaxStr = Math.Max(MaxStr, SD.Text.Length);
				}
				// A group holds at least one record, so States[0] exists; it gives the element's
				// address, place and font.
				TStrData_Panel First = (TStrData_Panel)States[0];
				Board.ActivateDinamicTextUnit(First.Adres, Bits, Visible, First.X, First.Y, First.Font, Text, MaxStr);
			}
			foreach (TEditData_Panel ED in Page.Mas_EditData)
				Board.ActivateNumericTextUnit(ED);
			foreach (TGraph_Panel GP in Page.Mas_Graph)
				Board.ActivateGraphUnit(GP);
			Board.StopCursor();
		}

		/// <summary>
		/// InitializeComponent must run first, since the lines after it use Board and the combo
		/// boxes. Selecting index 0 raises SelectedIndexChanged, which sets Board.ScrScale to 0
		/// (x5).
		/// </summary>
		private void Init(PPLC_SolutionExplorer aSlExp)
		{
			SlExp = aSlExp;
			InitializeComponent();
			Text = TabText = PageView.Text;
			Board.PropertyWindow = SlExp.propertyWindow;
			comboScale.SelectedIndex = 0;
			comboFont.SelectedIndex = Board.FontIndex;
		}

		private void InitializeComponent()
		{
			this.Board = new ScrBoard();
			this.toolStrip1 = new ToolStrip();
			this.comboScale = new ToolStripComboBox();
			this.comboFont = new ToolStripComboBox();
			this.textBoxText = new ToolStripTextBox();
			this.labelXY = new ToolStripLabel();
			this.SuspendLayout();
			// 
			// toolStrip1
			// 
			this.toolStrip1.Items.Add("Текст", null, delegate { Board.NewStatTextUnit(); textBoxText.Focus(); });
			this.toolStrip1.Items.Add("Текст по данным", null, delegate { Board.NewStrDataUnit(); });
			this.toolStrip1.Items.Add("Число", null, delegate { Board.NewEditDataUnit(); });
			this.toolStrip1.Items.Add("Тренд", null, delegate { Board.NewGraphUnit(); });
			this.toolStrip1.Items.Add("Удалить", null, delegate { Board.DeleteSelected(); });
			this.toolStrip1.Items.Add(new ToolStripSeparator());
			this.toolStrip1.Items.Add(new ToolStripLabel("Масштаб"));
			this.comboScale.DropDownStyle = ComboBoxStyle.DropDownList;
			this.comboScale.Items.AddRange(new object[] { "x5", "x3", "x2" });
			this.comboScale.AutoSize = false;
			this.comboScale.Width = 50;
			this.comboScale.SelectedIndexChanged += delegate { Board.ScrScale = comboScale.SelectedIndex; };
			this.toolStrip1.Items.Add(this.comboScale);
			this.toolStrip1.Items.Add(new ToolStripLabel("Шрифт"));
			this.comboFont.DropDownStyle = ComboBoxStyle.DropDownList;
			this.comboFont.Items.AddRange(new object[] { "5", "7", "14", "24" });
			this.comboFont.AutoSize = false;
			this.comboFont.Width = 50;
			this.comboFont.SelectedIndexChanged += delegate { Board.FontIndex = comboFont.SelectedIndex; };
			this.toolStrip1.Items.Add(this.comboFont);
			this.toolStrip1.Items.Add(new ToolStripLabel("Текст:"));
			this.textBoxText.AutoSize = false;
			this.textBoxText.Width = 140;
			this.textBoxText.TextChanged += new EventHandler(textBoxText_TextChanged);
			this.toolStrip1.Items.Add(this.textBoxText);
			this.toolStrip1.Items.Add(this.labelXY);
			this.toolStrip1.LayoutStyle = ToolStripLayoutStyle.Flow;
			this.toolStrip1.SizeChanged += delegate { Board.Top = toolStrip1.Bottom + 2; };
			// 
			// Board
			// 
			this.Board.Location = new Point(2, 28);
			// 
			// FormPage
			// 
			this.AutoScroll = true;
			this.ClientSize = new Size(680, 380);
			this.Controls.Add(this.Board);
			this.Controls.Add(this.toolStrip1);
			this.Enter += new EventHandler(FormPage_Enter);
			this.Leave += new EventHandler(FormPage_Leave);
			this.FormClosing += new FormClosingEventHandler(FormPage_FormClosing);
			this.ResumeLayout(false);
			this.PerformLayout();
		}

		/// <summary>
		/// Text of the current element, shown in the tool strip's text box.
		/// </summary>
		public string TextProperty
		{
			set
			{
				// While FillingText is set, textBoxText_TextChanged does not write the text back
				// into the element it came from.
				FillingText = true;
				textBoxText.Text = value;
				FillingText = false;
			}
		}

		public Point XY_Position
		{
			set { labelXY.Text = "X: " + value.X + "  Y: " + value.Y; }
		}

		/// <summary>
		/// What is typed goes into the current static text.
		/// </summary>
		private void textBoxText_TextChanged(object sender, EventArgs e)
		{
			// Only an element whose inner type is exactly "TStaticText" takes typed text; a
			// TDinamicText reports "TDinamicText" and is left alone. The property grid is
			// refreshed to show the new text.
			if (!FillingText && Board.CurUnit != null && ((CBase)Board.CurUnit).Внутренний_Тип == "TStaticText")
			{
				Board.PutText(textBoxText.Text);
				SlExp.propertyWindow.propertyGrid.Refresh();
			}
		}

		public void SaveChanges()
		{
			Board.SaveToProject(PageView);
		}

		private void FormPage_Enter(object sender, EventArgs e)
		{
			SlExp.CurrentPage = this;
		}

		private void FormPage_Leave(object sender, EventArgs e)
		{
			SaveChanges();
		}

		/// <summary>
		/// The page is saved before the window goes, and PageView is marked as not shown.
		/// </summary>
		private void FormPage_FormClosing(object sender, FormClosingEventArgs e)
		{
			SaveChanges();
			PageView.Visible = false;
		}
	}
}
