/*
 * Test fixture that opens MainForm, creates a new project and gets a unique temp folder. It then
 * lets tests reach the explorer tree, the project model and the open documents, click context-menu
 * items by their text, and read fields or call methods of any visibility by reflection. Dispose
 * closes the form and deletes the folder with its contents.
 */
using System;
using System.IO;
using System.Reflection;
using System.Windows.Forms;
using WeifenLuo.WinFormsUI.Docking;
using PPLC_Designer;
using PPLC_Designer.Project_Body;

namespace PPLC_Designer.Tests
{
	/// <summary>
	/// The designer as a user starts it: the main window, then Проект → Создать.
	/// </summary>
	public class Designer : IDisposable
	{
		public MainForm Form = new MainForm();
		public string Dir = Path.Combine(Path.GetTempPath(), "pplc-test-" + Guid.NewGuid().ToString("N"));

		public Designer()
		{
			Directory.CreateDirectory(Dir);
			Form.Show();
			Form.NewProject();
		}

		public PPLC_SolutionExplorer SlExp { get { return Form.SlExp; } }
		public TProjectXml Project { get { return PPLC_SolutionExplorer.ProjectXml; } }
		public TreeView Tree { get { return SlExp.treeViewExplor; } }
		/// <summary>
		/// The pages branch is taken as the third child of the tree's first root node.
		/// </summary>
		public TreeNode PagesNode { get { return Tree.Nodes[0].Nodes[2]; } }
		public T_User_Page Page(int index) { return ((T_User_Page_View)Project.Pages[index]).User_Page; }

		public DockContent Document(string text)
		{
			foreach (IDockContent content in Form.dockPanel.Documents)
				if (((DockContent)content).Text == text)
					return (DockContent)content;
			return null;
		}

		/// <summary>
		/// Selects the node (the explorer builds its context menu) and clicks the menu item.
		/// </summary>
		public void Click(TreeNode node, string item)
		{
			Tree.SelectedNode = node;
			// FindItem gives null when no item has that text, so a wrong label ends in a
			// NullReferenceException here.
			FindItem(Tree.ContextMenuStrip.Items, item).PerformClick();
		}

		/// <summary>
		/// Depth-first through submenus: the first item whose text matches exactly wins, before the
		/// submenus of later items are searched.
		/// </summary>
		static ToolStripItem FindItem(ToolStripItemCollection items, string text)
		{
			foreach (ToolStripItem item in items)
			{
				if (item.Text == text)
					return item;
				if (item is ToolStripMenuItem)
				{
					ToolStripItem sub = FindItem(((ToolStripMenuItem)item).DropDownItems, text);
					if (sub != null)
						return sub;
				}
			}
			return null;
		}

		public static object Field(object o, string name)
		{
			// Looks up instance fields of any visibility on the object's runtime type. For an
			// unknown name GetField returns null, and the call then throws.
			return o.GetType().GetField(name, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public).GetValue(o);
		}

		public static object Call(object o, string name, params object[] args)
		{
			return o.GetType().GetMethod(name, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public).Invoke(o, args);
		}

		public void Dispose()
		{
			Form.Dispose();
			Directory.Delete(Dir, true);
		}
	}
}
