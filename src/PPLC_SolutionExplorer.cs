/*
 * A dockable project explorer that keeps a tree view in step with the shared TProjectXml model and
 * handles saving, opening and creating project files. The tree's root has three branches, and the
 * third one (index 2) holds the pages. Each page node holds key nodes and an optional "Вектор"
 * node; keys hold macro nodes and the vector holds jump nodes. Handlers turn a node's Index into
 * an index into ProjectXml.Pages, KeyList, Mas_Macros or TableVector, so the order of child nodes
 * must match the order of those lists. Selecting a node rebuilds the context menu, and every edit
 * ends in Modified().
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using System.ComponentModel;
using System.IO;
using PPLC_Designer.Project_Body;
using WeifenLuo.WinFormsUI.Docking;

namespace PPLC_Designer
{
	public class PPLC_SolutionExplorer : WeifenLuo.WinFormsUI.Docking.DockContent
	{
		public TreeView treeViewExplor;
		private System.Windows.Forms.ImageList imageList1;
		public string PrjFileName="";
		public string PrjFullName="";
		/// <summary>
		/// Static, so every instance shares it; each constructor call overwrites it with the main
		/// form's output window.
		/// </summary>
		public static DummyOutputWindow m_outputWindow;
		public DummyPropertyWindow propertyWindow;
		public PropertyGrid PrGr;
		public MainForm mainForm;
		/// <summary>
		/// Static and shared: the constructor and PrjOpen replace it, and all tree handlers read it
		/// to reach pages, keys and vectors.
		/// </summary>
		public static TProjectXml ProjectXml;
		public string PrjFileNameDefault="Project1.pls";
		FormPassword Password;
		FormAlarm Alarm;
		public FormPage CurrentPage;
		int Count;
		private IContainer components;
		private System.Windows.Forms.ToolStripMenuItem toolStripMenuItem1;
		private System.Windows.Forms.ToolStripMenuItem eeToolStripMenuItem;
		private System.Windows.Forms.ToolStripMenuItem eerToolStripMenuItem;
		private System.Windows.Forms.ContextMenuStrip ctMenuStripExplor;
		private System.Windows.Forms.Button button1;
		/// <summary>
		/// Set by Modified() and cleared only by a successful PrjSave().
		/// </summary>
		public bool IsModified=false;

		/// <summary>
		/// The main form's output and property windows must already exist, because the constructor
		/// reads them; it then builds a fresh empty project model.
		/// </summary>
		public PPLC_SolutionExplorer(MainForm aMainForm)
		{
			InitializeComponent();
			m_outputWindow = aMainForm.m_outputWindow;
			propertyWindow = aMainForm.m_propertyWindow;
			PrGr = propertyWindow.propertyGrid;
			mainForm = aMainForm;
			ProjectXml = new TProjectXml(this);
		}

		/// <summary>
		/// Stores the chosen path and then runs the normal save, so no dialog appears unless the
		/// path has no file-name part.
		/// </summary>
		public bool PrjSave(string FileName)
		{
			PrjFullName = FileName;
			PrjFileName = Path.GetFileName(FileName);
			return (PrjSave());
		}


		/// <summary>
		/// An empty PrjFileName means the project has no name yet (Create leaves it empty), so a
		/// Save dialog asks for one; cancelling it returns false and nothing is written.
		/// </summary>
		public bool PrjSave()
		{
			FileStream filestream;
			string L1;

			L1 = PrjFileName;
			if (L1 == "")
			{
				mainForm.SaveFileDialog1.FileName = PrjFileNameDefault;
				if (mainForm.SaveFileDialog1.ShowDialog() != DialogResult.OK)
					return false;
				PrjFullName = mainForm.SaveFileDialog1.FileName;
				PrjFileName = Path.GetFileName(PrjFullName);
				L1 = PrjFileName;
				if (L1 == "")
					return false;
			}
			// The target folder is created if needed; a failure is reported to the output window
			// and the save stops before the file is touched.
			string DirectoryName = Path.GetDirectoryName(PrjFullName);
			if (DirectoryName != "")
			{
				try
				{
					if (!Directory.Exists(DirectoryName))
						Directory.CreateDirectory(DirectoryName);
				}
				catch (Exception ex)
				{
					m_outputWindow.OutputLine(ex.Message);
					return false;
				}
			}


			try
			{
				// FileMode.Create truncates an existing file, so a failure during SaveProject can
				// leave it partly written.
				using (filestream = new FileStream(PrjFullName,FileMode.Create,FileAccess.Write,FileShare.None))
				{
					ProjectXml.SaveProject(filestream);
					filestream.Close();
				}
			}
			catch (Exception ex)
			{
				m_outputWindow.OutputLine(ex.Message);
				return false;
			}

			// The title, root node text and IsModified change only after the write succeeds.
			this.Text = "Менеджер проекта - PPLC 01" + " [Project: "+PrjFileName+" ]";
			treeViewExplor.Nodes[0].Text = PrjFileName;
			IsModified=false;
			return true;
		}

		/// <summary>
		/// Returns false when loading throws; the error goes to the output window and the caller
		/// puts a new project in place of the partly loaded one.
		/// </summary>
		public bool PrjOpen(string filename)
		{
			FileStream filestream;

			PrjFullName = filename;
			PrjFileName = Path.GetFileName(filename);
			// The opened name becomes the default offered by the Save dialog later.
			PrjFileNameDefault = PrjFileName;

			try
			{
				using(filestream = new FileStream(filename, FileMode.Open))
				{
					// A new model replaces the static one before loading, so a failed load leaves
					// that new model partly filled.
					ProjectXml = new TProjectXml(this);
					ProjectXml.LoadProject(filestream,this);
					filestream.Close();
					// The password and alarm windows are created again on every successful open
					// and bound to the newly loaded model.
					Password=new FormPassword(ProjectXml,this);
					Password.Show(mainForm.dockPanel);
					Alarm=new FormAlarm(ProjectXml.Alarms,this);
					Alarm.Show(mainForm.dockPanel);
					this.Text = "Менеджер проекта - PPLC 01" + " [Project: "+PrjFileName+" ]";
					treeViewExplor.Nodes[0].Text = PrjFileName;
					ProjectXml.Файл_Проекта = PrjFileName;
					propertyWindow.PropertySet(ProjectXml);
				}
			}
			catch (Exception ex)
			{
				m_outputWindow.OutputLine(ex.Message);
				return false;
			}
			return true;
		}


		public void PrjClose()
		{
			Close();
		}

		public byte[] ProjToArray()
		{
			return(ProjectXml.GetBytes());
		}

		/// <summary>
		/// Sets up a new project under the given name, shows the password, alarm and first page
		/// windows, and points the property grid at the model.
		/// </summary>
		public void Create(string filename)
		{
			PrjFullName = filename;
			PrjFileName = Path.GetFileName(filename);
			PrjFileNameDefault = PrjFileName;
			this.Text = "Менеджер проекта - PPLC 01" + " [Project: "+PrjFileName+" ]";
			treeViewExplor.Nodes[0].Text = PrjFileName;
			Password=new FormPassword(ProjectXml,this);
			Password.Show(mainForm.dockPanel);
			Alarm=new FormAlarm(ProjectXml.Alarms,this);
			Alarm.Show(mainForm.dockPanel);
			CurrentPage = new FormPage(this, ProjectXml,-1);
			CurrentPage.Show(mainForm.dockPanel);
			// Cleared last, so the first PrjSave() after creation opens the Save dialog while
			// PrjFileNameDefault still supplies the suggested name.
			PrjFileName = "";
			propertyWindow.PropertySet(ProjectXml);
		}


		public void Display()
		{

		}

		/// <summary>
		/// Every edit path calls this; it enables the main form's save command and sets the flag
		/// PrjSave clears.
		/// </summary>
		public void Modified()
		{
			mainForm.Enable("Проект,Сохранить");
			IsModified=true;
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

		/// <summary>
		/// Code elsewhere in the class refers to images by position (14 page, 15 delete, 16 key, 17
		/// macro, 18 vector, 19 jump), so the order of imageList1 must stay as it is.
		/// </summary>
		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			System.Windows.Forms.TreeNode treeNode1 = new System.Windows.Forms.TreeNode("Пароли", 12, 12);
			System.Windows.Forms.TreeNode treeNode2 = new System.Windows.Forms.TreeNode("Аварии", 10, 11);
			System.Windows.Forms.TreeNode treeNode3 = new System.Windows.Forms.TreeNode("Страницы", 2, 1);
			System.Windows.Forms.TreeNode treeNode4 = new System.Windows.Forms.TreeNode("Project1", 13, 13, new System.Windows.Forms.TreeNode[] {
					treeNode1,
					treeNode2,
					treeNode3});
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(PPLC_SolutionExplorer));
			this.treeViewExplor = new System.Windows.Forms.TreeView();
			this.ctMenuStripExplor = new System.Windows.Forms.ContextMenuStrip(this.components);
			this.toolStripMenuItem1 = new System.Windows.Forms.ToolStripMenuItem();
			this.eeToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			this.eerToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			this.imageList1 = new System.Windows.Forms.ImageList(this.components);
			this.button1 = new System.Windows.Forms.Button();
			this.ctMenuStripExplor.SuspendLayout();
			this.SuspendLayout();
			//
			// treeViewExplor
			//
			this.treeViewExplor.AllowDrop = true;
			this.treeViewExplor.ContextMenuStrip = this.ctMenuStripExplor;
			this.treeViewExplor.Dock = System.Windows.Forms.DockStyle.Fill;
			this.treeViewExplor.FullRowSelect = true;
			this.treeViewExplor.HotTracking = true;
			this.treeViewExplor.ImageIndex = 0;
			this.treeViewExplor.ImageList = this.imageList1;
			this.treeViewExplor.Indent = 19;
			this.treeViewExplor.Location = new System.Drawing.Point(0, 24);
			this.treeViewExplor.Name = "treeViewExplor";
			treeNode1.ImageIndex = 12;
			treeNode1.Name = "NodePW";
			treeNode1.SelectedImageIndex = 12;
			treeNode1.Text = "Пароли";
			treeNode2.ImageIndex = 10;
			treeNode2.Name = "NodeAlarm";
			treeNode2.SelectedImageIndex = 11;
			treeNode2.Text = "Аварии";
			treeNode3.ImageIndex = 2;
			treeNode3.Name = "NodePages";
			treeNode3.SelectedImageIndex = 1;
			treeNode3.Text = "Страницы";
			treeNode4.ImageIndex = 13;
			treeNode4.Name = "Progect";
			treeNode4.SelectedImageIndex = 13;
			treeNode4.Text = "Project1";
			this.treeViewExplor.Nodes.AddRange(new System.Windows.Forms.TreeNode[] {
				treeNode4});
			this.treeViewExplor.SelectedImageIndex = 0;
			this.treeViewExplor.Size = new System.Drawing.Size(245, 272);
			this.treeViewExplor.TabIndex = 0;
			this.treeViewExplor.BeforeExpand += new System.Windows.Forms.TreeViewCancelEventHandler(this.treeViewExplor_BeforeExpand);
			this.treeViewExplor.DoubleClick += new System.EventHandler(this.treeViewExplor_DoubleClick);
			this.treeViewExplor.AfterLabelEdit += new System.Windows.Forms.NodeLabelEditEventHandler(this.treeViewExplor_AfterLabelEdit);
			this.treeViewExplor.AfterSelect += new System.Windows.Forms.TreeViewEventHandler(this.treeView1_AfterSelect);
			this.treeViewExplor.MouseDown += new System.Windows.Forms.MouseEventHandler(this.treeViewExplor_MouseDown);
			//
			// ctMenuStripExplor
			//
			this.ctMenuStripExplor.ImeMode = System.Windows.Forms.ImeMode.NoControl;
			this.ctMenuStripExplor.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
				this.toolStripMenuItem1});
			this.ctMenuStripExplor.Name = "contextMenuStrip1";
			this.ctMenuStripExplor.Size = new System.Drawing.Size(181, 26);
			this.ctMenuStripExplor.Text = "Привет";
			this.ctMenuStripExplor.Opened += new System.EventHandler(this.ctMenuStripExplor_Opened);
			this.ctMenuStripExplor.Closed += new System.Windows.Forms.ToolStripDropDownClosedEventHandler(this.ctMenuStripExplor_Closed);
			this.ctMenuStripExplor.Opening += new System.ComponentModel.CancelEventHandler(this.ctMenuStripExplor_Opening);
			//
			// toolStripMenuItem1
			//
			this.toolStripMenuItem1.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
				this.eeToolStripMenuItem,
				this.eerToolStripMenuItem});
			this.toolStripMenuItem1.Name = "toolStripMenuItem1";
			this.toolStripMenuItem1.Size = new System.Drawing.Size(180, 22);
			this.toolStripMenuItem1.Text = "toolStripMenuItem1";
			//
			// eeToolStripMenuItem
			//
			this.eeToolStripMenuItem.Name = "eeToolStripMenuItem";
			this.eeToolStripMenuItem.Size = new System.Drawing.Size(90, 22);
			this.eeToolStripMenuItem.Text = "ee";
			//
			// eerToolStripMenuItem
			//
			this.eerToolStripMenuItem.Name = "eerToolStripMenuItem";
			this.eerToolStripMenuItem.Size = new System.Drawing.Size(90, 22);
			this.eerToolStripMenuItem.Text = "eer";
			//
			// imageList1
			//
			this.imageList1.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("imageList1.ImageStream")));
			this.imageList1.TransparentColor = System.Drawing.Color.Transparent;
			this.imageList1.Images.SetKeyName(0, "");
			this.imageList1.Images.SetKeyName(1, "");
			this.imageList1.Images.SetKeyName(2, "");
			this.imageList1.Images.SetKeyName(3, "");
			this.imageList1.Images.SetKeyName(4, "");
			this.imageList1.Images.SetKeyName(5, "");
			this.imageList1.Images.SetKeyName(6, "");
			this.imageList1.Images.SetKeyName(7, "");
			this.imageList1.Images.SetKeyName(8, "");
			this.imageList1.Images.SetKeyName(9, "");
			this.imageList1.Images.SetKeyName(10, "speaker24.bmp");
			this.imageList1.Images.SetKeyName(11, "speaker24_h.bmp");
			this.imageList1.Images.SetKeyName(12, "lock24.bmp");
			this.imageList1.Images.SetKeyName(13, "CSProject_2.bmp");
			this.imageList1.Images.SetKeyName(14, "new_Page.bmp");
			this.imageList1.Images.SetKeyName(15, "deleteblkgr.bmp");
			this.imageList1.Images.SetKeyName(16, "НАдали на клавишу.bmp");
			this.imageList1.Images.SetKeyName(17, "ToolboxWindow.ico");
			this.imageList1.Images.SetKeyName(18, "Icon_158.ico");
			this.imageList1.Images.SetKeyName(19, "Icon_119.ico");
			//
			// button1
			//
			this.button1.Dock = System.Windows.Forms.DockStyle.Bottom;
			this.button1.Location = new System.Drawing.Point(0, 296);
			this.button1.Name = "button1";
			this.button1.Size = new System.Drawing.Size(245, 25);
			this.button1.TabIndex = 1;
			this.button1.Text = "Применить изменения";
			this.button1.UseVisualStyleBackColor = true;
			this.button1.Click += new System.EventHandler(this.button1_Click);
			//
			// PPLC_SolutionExplorer
			//
			this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
			this.ClientSize = new System.Drawing.Size(245, 322);
			this.ContextMenuStrip = this.ctMenuStripExplor;
			this.Controls.Add(this.treeViewExplor);
			this.Controls.Add(this.button1);
			this.DockAreas = ((WeifenLuo.WinFormsUI.Docking.DockAreas)(((((WeifenLuo.WinFormsUI.Docking.DockAreas.Float | WeifenLuo.WinFormsUI.Docking.DockAreas.DockLeft)
				| WeifenLuo.WinFormsUI.Docking.DockAreas.DockRight)
				| WeifenLuo.WinFormsUI.Docking.DockAreas.DockTop)
				| WeifenLuo.WinFormsUI.Docking.DockAreas.DockBottom)));
			this.HideOnClose = true;
			this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
			this.Name = "PPLC_SolutionExplorer";
			this.Padding = new System.Windows.Forms.Padding(0, 24, 0, 1);
			this.ShowHint = WeifenLuo.WinFormsUI.Docking.DockState.DockRight;
			this.TabText = "Менеджер проекта";
			this.Text = "Project Explorer - PPLC 01";
			this.ctMenuStripExplor.ResumeLayout(false);
			this.ResumeLayout(false);
		}

		/// <summary>
		/// Counts the page nodes under the third root branch, which is also the number used in the
		/// next page's node key.
		/// </summary>
		public int GetPageCount()
		{
			return (treeViewExplor.Nodes[0].Nodes[2].Nodes.Count);
		}

		public string GetPageText(int Index)
		{
			return(treeViewExplor.Nodes[0].Nodes[2].Nodes[Index].Text);
		}

		/// <summary>
		/// Reads the children of the fourth child of the pages branch.
		/// </summary>
		public int GetMacrosCount()
		{
			return (treeViewExplor.Nodes[0].Nodes[2].Nodes[3].Nodes.Count);
		}

		/// <summary>
		/// Clears the context menu and rebuilds it for the newly selected node, so the menu always
		/// matches the selection. Label editing is switched on again only for page nodes at level
		/// 2.
		/// </summary>
		private void treeView1_AfterSelect(object sender,TreeViewEventArgs e)
		{
			Count++;
			ctMenuStripExplor.Items.Clear();
			treeViewExplor.LabelEdit=false;
			if(e.Node.Level>0 )
			{
				// The "Вектор" case is checked first, for the vector node and for its jump
				// children. Level > 0 ensures Parent exists, which matters because the | operator
				// evaluates both sides.
				if((e.Node.Text=="Вектор")|( e.Node.Parent.Text=="Вектор") )
				{
					if(e.Node.Text=="Вектор")
					{if(((T_User_Page_View)ProjectXml.Pages[e.Node.Parent.Index]).User_Page.VectorPage.TableVector.Count!=0)
						ctMenuStripExplor.Items.Add("Удалить Вектор",imageList1.Images[15],new EventHandler(ToolStripMenuItemDelete_Vector_Click));}
					else
					{if(((T_User_Page_View)ProjectXml.Pages[e.Node.Parent.Parent.Index]).User_Page.VectorPage.TableVector.Count!=0)
						ctMenuStripExplor.Items.Add("Удалить Переход",imageList1.Images[15],new EventHandler(ToolStripMenuItemDelete_Jump_Click));}
					ctMenuStripExplor.Items.Add("Добавить Переход",imageList1.Images[19],new EventHandler(ToolStripMenuItemAdd_Jump_Click));
				}
				else
				{
					// The pages branch itself, or any level-2 node, gets page commands.
					if((e.Node.Name=="NodePages")|(e.Node.Level==2))
					{
						ctMenuStripExplor.Items.Add("Добавить страницу",imageList1.Images[14],new EventHandler(ToolStripMenuItemAdd_Pg_Click));
						// From the pages branch, a delete entry is offered only when exactly one
						// page exists, because DeleteCurrentPage then takes that page as
						// FirstNode.
						if(((treeViewExplor.Nodes[0].Nodes[2].Nodes.Count==1)&&(e.Node.Level==1))||(e.Node.Level==2))
							ctMenuStripExplor.Items.Add("Удалить страницу",imageList1.Images[15],new EventHandler(ToolStripMenuItemDelete_Pg_Click));
						if(e.Node.Level==2)
						{
							treeViewExplor.LabelEdit=true;
							// Add and delete vector are mutually exclusive: a page offers one or
							// the other depending on whether its TableVector has rows.
							if(((T_User_Page_View)ProjectXml.Pages[e.Node.Index]).User_Page.VectorPage.TableVector.Count==0)
								ctMenuStripExplor.Items.Add("Добавить Вектор",imageList1.Images[18],new EventHandler(ToolStripMenuItemAdd_Vector_Click));
							if(((T_User_Page_View)ProjectXml.Pages[e.Node.Index]).User_Page.VectorPage.TableVector.Count!=0)
								ctMenuStripExplor.Items.Add("Удалить Вектор",imageList1.Images[15],new EventHandler(ToolStripMenuItemDelete_Vector_Click));
							((T_User_Page_View)ProjectXml.Pages[e.Node.Index]).User_Page.FillMenuStrip(ctMenuStripExplor,imageList1,new EventHandler(ToolStripMenuItemAdd_Key_Click));
						}
					}
					else if(e.Node.Level==3)
					{
						// For a key or vector node (level 3) the page is the parent node. Key
						// choices are collected in a submenu, and macro choices come from
						// TParamMacros_Panel's static list.
						ctMenuStripExplor.Items.Add("Удалить страницу",imageList1.Images[15],new EventHandler(ToolStripMenuItemDelete_Pg_Click));
						if(((T_User_Page_View)ProjectXml.Pages[e.Node.Parent.Index]).User_Page.VectorPage.TableVector.Count==0)
							ctMenuStripExplor.Items.Add("Добавить Вектор",imageList1.Images[18],new EventHandler(ToolStripMenuItemAdd_Vector_Click));
						if((((T_User_Page_View)ProjectXml.Pages[e.Node.Parent.Index]).User_Page.VectorPage.TableVector.Count!=0 && e.Node.Text=="Вектор"))
							ctMenuStripExplor.Items.Add("Удалить Вектор",imageList1.Images[15],new EventHandler(ToolStripMenuItemDelete_Vector_Click));
						ToolStripMenuItem NewMenu=new ToolStripMenuItem("Добавить Кнопки",imageList1.Images[16]);
						ToolStripMenuItem NewSubMenu=new ToolStripMenuItem("Добавить макросы",imageList1.Images[17]);
						((T_User_Page_View)ProjectXml.Pages[e.Node.Parent.Index]).User_Page.FillMenuStrip(NewMenu,imageList1,new EventHandler(ToolStripMenuItemAdd_Key_Click));
						TParamMacros_Panel.FillMenuStrip(NewSubMenu,imageList1.Images[17],new EventHandler(ToolStripMenuItemAdd_Macros_Click));
						if(e.Node.Text!="Вектор")
							ctMenuStripExplor.Items.Add("Удалить Кнопку",imageList1.Images[15],new EventHandler(ToolStripMenuItemDelete_Key_Click));
						ctMenuStripExplor.Items.Add(NewMenu);
						ctMenuStripExplor.Items.Add(NewSubMenu);
					}
					// Level 4 is a macro or jump node; here the macro list is added directly to
					// the top menu.
					if(e.Node.Level==4) //Макросы
					{
						ctMenuStripExplor.Items.Add("Удалить Макрос",imageList1.Images[15],new EventHandler(ToolStripMenuItemDelete_Macros_Click));
						TParamMacros_Panel.FillMenuStrip(ctMenuStripExplor,imageList1.Images[17],new EventHandler(ToolStripMenuItemAdd_Macros_Click));
					}
				}
			}

		}


		public TreeNode GetPageNode()
		{
			return(treeViewExplor.Nodes[0].Nodes[2]);
		}

		/// <summary>
		/// The node key is "Page N", where N is the page count before the add, and image 14 is used
		/// for both states.
		/// </summary>
		public TreeNode NewTreePage(string Atext)
		{
			TreeNode Tn=treeViewExplor.Nodes[0].Nodes[2];
			return(Tn.Nodes.Add("Page " + GetPageCount().ToString(),Atext,14,14));
		}


		public void SetNewPage(int nPage,string Atext,T_User_Page pg)
		{
			try
			{
				TreeNode Tn=treeViewExplor.Nodes[0].Nodes[2];
				// nPage == -1 appends the node; otherwise the node is inserted at that position,
				// which must match the model's page index.
				if(nPage==-1)
					Tn.Nodes.Add("Page " + GetPageCount().ToString(),Atext,14,14);
				else
					Tn.Nodes.Insert(nPage,"Page " + GetPageCount().ToString(),Atext,14,14);
				// Adjusts the menu that is already open: with one page or a page selected and only
				// the add entry present, it appends a delete entry; with several pages and the
				// branch selected, it drops the second entry. Any exception, such as from a null
				// selection, is ignored after the node has been added.
				if(((treeViewExplor.SelectedNode.Name=="NodePages")&&(treeViewExplor.Nodes[0].Nodes[2].Nodes.Count==1)||
					(treeViewExplor.SelectedNode.Parent.Name=="NodePages"))&&(ctMenuStripExplor.Items.Count==1))
					ctMenuStripExplor.Items.Add("Удалить страницу",imageList1.Images[15]);
				else if((treeViewExplor.SelectedNode.Name=="NodePages")&&(treeViewExplor.Nodes[0].Nodes[2].Nodes.Count>1))
					if(ctMenuStripExplor.Items.Count==2) ctMenuStripExplor.Items.RemoveAt(1);
			}
			catch(Exception) {}
		}


		public void DeleteCurrentPage()
		{
			// The page is the selected one, the only page when the Страницы branch is selected, or
			// the page of a selected key or vector.
			TreeNode PageNode=treeViewExplor.SelectedNode;
			if(PageNode.Level==1) PageNode=PageNode.FirstNode;
			else if(PageNode.Level==3) PageNode=PageNode.Parent;
			// The model entry is removed by the tree index first, then the open document is closed
			// by the page's text, and only then is the node removed, because both earlier steps
			// read the node.
			ProjectXml.Pages.RemoveAt(PageNode.Index);
			mainForm.CloseNamedDocument(PageNode.Text);
			treeViewExplor.Nodes[0].Nodes[2].Nodes.Remove(PageNode);
			Modified();
		}

		private void ctMenuStripExplor_Opening(object sender,System.ComponentModel.CancelEventArgs e)
		{
		}

		private void ctMenuStripExplor_Closed(object sender,ToolStripDropDownClosedEventArgs e)
		{
		}

		private void ctMenuStripExplor_Opened(object sender, System.EventArgs e)
		{
		}

		public void ToolStripMenuItemAdd_Pg_Click(object sender, System.EventArgs e)
		{
			int Index;
			// A selected page gives its own index as the insertion point for the new page form;
			// any other selection appends (-1).
			if(treeViewExplor.SelectedNode.Parent.Name=="NodePages") Index=treeViewExplor.SelectedNode.Index;
			else Index=-1;
			CurrentPage = new FormPage(this, ProjectXml,Index);
			CurrentPage.Show(mainForm.dockPanel);
			Modified();
		}

		public void ToolStripMenuItemDelete_Pg_Click(object sender, System.EventArgs e)
		{
			DeleteCurrentPage();
		}


		/// <summary>
		/// Used to validate renames. An empty label counts as already taken, so empty names are
		/// rejected along with duplicates.
		/// </summary>
		public bool isPageNode(string aLabel)
		{
			if(aLabel=="")
				return true;
			TreeNode PagesNode=treeViewExplor.Nodes[0].Nodes[2];
			foreach(TreeNode nd in PagesNode.Nodes)
				if(nd.Text==aLabel) return true;
			return false;
		}

		/// <summary>
		/// The model text is set only when Index is in range; the open document is found by its old
		/// text, and vector nodes are refreshed because jump texts show page names.
		/// </summary>
		private void SetNewPageName(int Index,string txt,string OldText)
		{
			if(ProjectXml.Pages.Count>Index)
				((T_User_Page_View)ProjectXml.Pages[Index]).Text=txt;
			mainForm.ReplaceDocumentText(OldText,txt);
			ProjectXml.FlPagesChanged=true;
			ProjectXml.CorrectVectorNodes();
			Modified();
		}


		private void treeViewExplor_AfterLabelEdit(object sender, System.Windows.Forms.NodeLabelEditEventArgs e)
		{
			// WinForms passes a null Label when the edit was cancelled or the text was left
			// unchanged.
			if(e.Label==null) {e.CancelEdit=true; return;}
			if(isPageNode(e.Label)) {MessageBox.Show("Имя страницы не должно повторяться или быть пустым","Ошибка ввода"); e.CancelEdit=true; return;}

			SetNewPageName(e.Node.Index,e.Label,e.Node.Text);
		}


		/// <summary>
		/// Turns the position of a macro's parent key among the page's children into a KeyList
		/// index. If a "Вектор" node sits at or before that position, the result is one less.
		/// Example: page children [KeyA, Вектор, KeyB]; a macro under KeyB has parent index 2, the
		/// loop finds "Вектор" at i=1, and the result is KeyList index 1.
		/// </summary>
		private int GetCorrectKeyIndex(TreeNode n)
		{
			for(int i=0;i<=n.Parent.Index;i++)
				if(n.Parent.Parent.Nodes[i].Text=="Вектор")
					return(n.Parent.Index-1);
			return(n.Parent.Index);
		}

		private void treeViewExplor_DoubleClick(object sender, System.EventArgs e)
		{
			TreeNode CurNode=treeViewExplor.SelectedNode;
			// Levels 0–2 activate the document whose title matches the node text; a page whose
			// form was hidden gets a new FormPage.
			if(CurNode.Level<=2)
			{
				mainForm.SetActiveDocument(CurNode.Text);
				if(CurNode.Level==2)
					if(CurNode.Text!="Вектор")
					{
						T_User_Page_View Upg=(T_User_Page_View)ProjectXml.Pages[CurNode.Index];
						if(!Upg.Visible) {Upg.Visible=true; CurrentPage = new FormPage(this, Upg); CurrentPage.Show(mainForm.dockPanel);}
					}
			}
			else if(CurNode.Level==3)
			{
				// At level 3 the node is either the vector, whose properties are shown, or a key,
				// whose node index is used directly as its KeyList index.
				T_User_Page_View TPg= (T_User_Page_View)ProjectXml.Pages[CurNode.Parent.Index];
				if(CurNode.Text=="Вектор")
					TPg.User_Page.VectorPage.ShowProperty();
				else
					((XmlBase)TPg.User_Page.KeyList[CurNode.Index]).ShowProperty();
			}
			else
			if(CurNode.Level==4)
			{
				T_User_Page_View TPg= (T_User_Page_View)ProjectXml.Pages[CurNode.Parent.Parent.Index];
				// At level 4 a jump under the vector maps straight to its TableVector row, while a
				// macro needs the corrected key index.
				if(CurNode.Parent.Text=="Вектор")
					((TTableVec)TPg.User_Page.VectorPage.TableVector[CurNode.Index]).ShowProperty();
				else
				{
					int k=GetCorrectKeyIndex(CurNode);
					((XmlBase)((TKeyMacros_Panel)TPg.User_Page.KeyList[k]).Mas_Macros[CurNode.Index]).ShowProperty();
				}
			}

		}

		/// <summary>
		/// A null sender tells the macro handler to add a jump instead of a macro.
		/// </summary>
		public void ToolStripMenuItemAdd_Jump_Click(object sender, System.EventArgs e)
		{
			ToolStripMenuItemAdd_Macros_Click(null,null);
		}


		/// <summary>
		/// Index == -1 appends the jump to node (the vector node); otherwise the jump goes into
		/// node's parent at Index, beside the selected jump. Each new jump's text starts with code
		/// 0 and page 0's name, and Vp receives the same TreeNode so the row can update its text
		/// later.
		/// </summary>
		public void SetNewJump(int PgIndex,int Index,TreeNode node)
		{
			try
			{
				TVectorPage_Panel Vp=((T_User_Page_View)ProjectXml.Pages[PgIndex]).User_Page.VectorPage;
				TreeNode newTN=new TreeNode("Переход Код: "+
					"0;"+" Стр: "+((T_User_Page_View)ProjectXml.Pages[0]).Text,19,19);
				if(Index==-1)
				{
					Index=node.Nodes.Add(newTN);
					Vp.Add(newTN);
				}
				else
				{
					node.Parent.Nodes.Insert(Index,newTN);
					Vp.Insert(Index,newTN);
				}
				Modified();
			}
			catch(Exception ex)
			{
				m_outputWindow.OutputLine(ex.Message);
			}
		}


		public void ToolStripMenuItemDelete_Jump_Click(object sender, System.EventArgs e)
		{
			TreeNode CurNode=treeViewExplor.SelectedNode;
			int NIndex=CurNode.Index;
			int PIndex=CurNode.Parent.Index;
			int PGIndex=CurNode.Parent.Parent.Index;
			TVectorPage_Panel Vp=((T_User_Page_View)ProjectXml.Pages[PGIndex]).User_Page.VectorPage;
			// The jump's position under the vector is used directly as its TableVector row.
			Vp.TableVector.RemoveAt(NIndex);
			treeViewExplor.Nodes[0].Nodes[2].Nodes[PGIndex].Nodes[PIndex].Nodes.Remove(CurNode);
			Modified();
		}



		/// <summary>
		/// A null sender makes the key handler create a vector instead of a key.
		/// </summary>
		public void ToolStripMenuItemAdd_Vector_Click(object sender, System.EventArgs e)
		{
			ToolStripMenuItemAdd_Key_Click(null,null);
		}


		/// <summary>
		/// Appends a "Вектор" node named after the page index, sets the vector's address (octal
		/// 4000, which is 2048), creates one initial jump, and then selects the vector and shows
		/// its properties.
		/// </summary>
		public void SetNewVec(int PgIndex, int Index, TreeNode node)
		{
			try
			{
				TreeNode newVec=new TreeNode("Вектор",18,18);
				newVec.Name="Vector_" + PgIndex.ToString();
				node.Nodes.Add(newVec);
				TVectorPage_Panel vp=((T_User_Page_View)ProjectXml.Pages[PgIndex]).User_Page.VectorPage;
				vp.Adres=Convert.ToUInt32("4000",8);
				TreeNode newTN=new TreeNode("Переход Код: "+
					"0;"+" Стр: "+
					((T_User_Page_View)ProjectXml.Pages[0]).Text,19,19);
				vp.SetPropertyGrid(PrGr);
				newVec.Nodes.Add(newTN);
				vp.Add(newTN);
				Modified();
				treeViewExplor.SelectedNode=newVec;
				vp.ShowProperty();
			}
			catch(Exception ex)
			{
				m_outputWindow.OutputLine(ex.Message);
			}
		}


		public void ToolStripMenuItemDelete_Vector_Click(object sender, System.EventArgs e)
		{
			TreeNode CurNode=treeViewExplor.SelectedNode;
			int PageIndex;
			// With the vector selected, its parent gives the page; with the page selected, the
			// vector is taken to be the page's last child.
			if(CurNode.Text=="Вектор") PageIndex=CurNode.Parent.Index;
			else
			{
				PageIndex=CurNode.Index;
				CurNode=CurNode.LastNode;
				treeViewExplor.SelectedNode=CurNode;
			}
			((T_User_Page_View)ProjectXml.Pages[PageIndex]).User_Page.VectorPage.TableVector.Clear();
			CurNode.Remove ();
			Modified();
		}


		public void ToolStripMenuItemAdd_Key_Click(object sender, System.EventArgs e)
		{
			int NodeIndex;
			int PgIndex;

			TreeNode CurNode = treeViewExplor.SelectedNode;
			// With a key selected, the new item is inserted at that key's position on its page;
			// with a page selected, it is appended (-1).
			if(CurNode.Level==3)
			{
				NodeIndex=CurNode.Index;
				PgIndex=CurNode.Parent.Index;
			}
			else
			{
				NodeIndex=-1;
				PgIndex=CurNode.Index;
			}
			if(sender==null) //Вектор
			{
				// A vector is always appended to the page, so a key selection is replaced by its
				// parent page.
				if(NodeIndex!=-1) {NodeIndex=-1; CurNode=CurNode.Parent;}
				SetNewVec(PgIndex,NodeIndex,CurNode);
			}
			else
				SetNewKey(PgIndex,NodeIndex,((ToolStripItem)sender).Text.Substring(9),CurNode);

		}



		public void SetNewKey(int PgIndex,int Index,string Atext,TreeNode node)
		{
			try
			{
				TreeNode newKey=new TreeNode(Atext,16,16);
				newKey.Name="Key";
				TKeyMacros_Panel TmpTKMP=new TKeyMacros_Panel(Atext.Substring(8),PrGr,newKey);
				if(Index==-1)
				{
					// Appending keeps the vector node last: the key goes in front of it, and Index
					// becomes its new position. Example: [K0, K1, Вектор] has Count 3; the insert
					// at 2 gives Count 4, so Index = 2, matching KeyList.Add's position.
					if(node.LastNode!=null && node.LastNode.Text=="Вектор")
					{
						node.Nodes.Insert(node.Nodes.Count-1,newKey); //Вставить перед Vector
						Index=node.Nodes.Count-2;
					}
					else
						Index=node.Nodes.Add(newKey);
					((T_User_Page_View)ProjectXml.Pages[PgIndex]).User_Page.KeyList.Add(TmpTKMP);
				}
				else
				{
					// On an insert, the selected key's node index is used for both the tree and
					// KeyList.
					node.Parent.Nodes.Insert(Index,newKey);
					((T_User_Page_View)ProjectXml.Pages[PgIndex]).User_Page.KeyList.Insert(Index,TmpTKMP);
				}
				Modified();
				// The new key is selected, which rebuilds the context menu, and its properties are
				// shown.
				treeViewExplor.SelectedNode=newKey;
				T_User_Page_View TPg= (T_User_Page_View)ProjectXml.Pages[PgIndex];
				((XmlBase)TPg.User_Page.KeyList[Index]).ShowProperty();
			}
			catch(Exception ex)
			{
				m_outputWindow.OutputLine(ex.Message);
			}
		}


		public void ToolStripMenuItemDelete_Key_Click(object sender, System.EventArgs e)
		{
			TreeNode CurNode=treeViewExplor.SelectedNode;
			int Nindex=CurNode.Index;
			int Pindex=CurNode.Parent.Index;
			((T_User_Page_View)ProjectXml.Pages[Pindex]).User_Page.KeyList.RemoveAt(Nindex);
			CurNode.Remove();
			Modified();
		}

		public void ToolStripMenuItemAdd_Macros_Click(object sender, System.EventArgs e)
		{
			int Aindex;
			int KeyIndex;
			int PgIndex;

			TreeNode CurNode=treeViewExplor.SelectedNode;
			// With a macro or jump selected (level 4), the new item is inserted at its position;
			// with a key or the vector selected, it is appended.
			if(CurNode.Level==4)
			{
				Aindex=CurNode.Index;
				KeyIndex=CurNode.Parent.Index;
				PgIndex=CurNode.Parent.Parent.Index;
			}
			else
			{
				Aindex=-1;
				KeyIndex=CurNode.Index;
				PgIndex=CurNode.Parent.Index;
			}
			// A null sender comes from the add-jump command.
			if(sender==null) //0 - переход
				SetNewJump(PgIndex,Aindex,CurNode);
			else
				SetNewMacros(PgIndex,KeyIndex,Aindex,((ToolStripItem)sender).Text.Substring(9),CurNode);
		}

		/// <summary>
		/// The parent node's index is used as the KeyList index here, with no correction for a
		/// vector node.
		/// </summary>
		public void ToolStripMenuItemDelete_Macros_Click(object sender, System.EventArgs e)
		{
			TreeNode CurNode=treeViewExplor.SelectedNode;
			int Nindex=CurNode.Index;
			int Kindex=CurNode.Parent.Index;
			int Pindex=CurNode.Parent.Parent.Index;
			((TKeyMacros_Panel)((T_User_Page_View)ProjectXml.Pages[Pindex]).User_Page.KeyList[Kindex]).Mas_Macros.RemoveAt(Nindex);
			treeViewExplor.Nodes[0].Nodes[2].Nodes[Pindex].Nodes[Kindex].Nodes.Remove(CurNode);
			Modified();
		}


		public void SetNewMacros(int PgIndex,int KeyIndex,int Index, string Atext,TreeNode node)
		{
			try
			{
				TreeNode newMacros=new TreeNode(Atext,17,17);
				TParamMacros_Panel TmpM=null;
				// The menu text, with its first nine characters removed, must match a case
				// exactly, including the trailing space after "Светодиод"; any other text creates
				// nothing and leaves the tree unchanged.
				switch(Atext)
				{
					case "Макрос Запрос пароля":
						TmpM=new Password_Enter(PrGr); break;
					case "Макрос Защита паролем":
						TmpM=new Password_Protection(PrGr);break;
					case "Макрос Вход в меню":
						TmpM=new Open_System_Menu(PrGr);break;
					case "Макрос Запись в контроллер":
						TmpM=new Write_To_Controller(PrGr);break;
					case "Макрос Инвертировать бит":
						TmpM=new Toggle_Relay(PrGr);break;
					case "Макрос Включить бит":
						TmpM=new Set_Bit(PrGr);break;
					case "Макрос Выключить бит":
						TmpM=new Clear_Bit(PrGr);break;
					case "Макрос Начать редактирование":
						TmpM=new Begin_Editing(PrGr);break;
					case "Макрос Светодиод ":
						TmpM=new LED_State(PrGr);break;
					case "Макрос Окно Аварий":
						TmpM=new Open_Alarm(PrGr);break;
					case "Макрос Следующая страница":
						TmpM=new Next_Page(PrGr);break;
					case "Макрос Предыдущая страница":
						TmpM=new Previous_Page(PrGr);break;
					case "Макрос На страницу":
						TmpM=new GoTo_Page(PrGr,ProjectXml);break;
					case "Макрос Вызов архива аварий":
						TmpM=new Call_Archiv(PrGr);break;
					case "Макрос Очистить архив аварий":
						TmpM=new Clear_Archiv(PrGr);break;
				}
				if(TmpM!=null)
				{
					{
						// The tree node and the macro object are added at the same position so
						// Mas_Macros stays in tree order.
						if(Index==-1)
						{
							Index=node.Nodes.Add(newMacros);
							((TKeyMacros_Panel)((T_User_Page_View)ProjectXml.Pages[PgIndex]).User_Page.KeyList[KeyIndex]).Mas_Macros.Add(TmpM);
						}
						else
						{
							node.Parent.Nodes.Insert(Index,newMacros);
							((TKeyMacros_Panel)((T_User_Page_View)ProjectXml.Pages[PgIndex]).User_Page.KeyList[KeyIndex]).Mas_Macros.Insert(Index,TmpM);
						}
						Modified();
					}
				}
			}
			catch(Exception ex)
			{
				m_outputWindow.OutputLine(ex.Message);
			}
		}


		/// <summary>
		/// Applies changes on the page form most recently created or reopened, not necessarily the
		/// selected page.
		/// </summary>
		public void SaveChanges()
		{
			CurrentPage.SaveChanges();
		}


		private void button1_Click(object sender, System.EventArgs e)
		{
			SaveChanges();
		}



		/// <summary>
		/// A right click first selects the node under the cursor, so AfterSelect rebuilds the
		/// context menu for that node before it opens.
		/// </summary>
		private void treeViewExplor_MouseDown(object sender, System.Windows.Forms.MouseEventArgs e)
		{
			if(e.Button == MouseButtons.Right)
			{
				TreeNode TN =treeViewExplor.GetNodeAt(e.X,e.Y);
				if(TN!=null && !TN.IsSelected) treeViewExplor.SelectedNode=TN;
			}
		}



		/// <summary>
		/// Before a vector node expands, each jump row refreshes its tree text, so renamed pages
		/// show up in the jumps.
		/// </summary>
		private void treeViewExplor_BeforeExpand(object sender, TreeViewCancelEventArgs e)
		{
			if(e.Node!=null)
				if(e.Node.Text=="Вектор")
				{
					int Pi=e.Node.Parent.Index;
					TVectorPage_Panel vp=((T_User_Page_View)ProjectXml.Pages[Pi]).User_Page.VectorPage;
					foreach(TTableVec tv in vp.TableVector)
						tv.SetNodeText();
				}
		}

	}
}
