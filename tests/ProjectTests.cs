using System.IO;
using System.Text;
using System.Windows.Forms;
using Xunit;
using PPLC_Designer.Project_Body;

namespace PPLC_Designer.Tests
{
	public class ProjectTests
	{
		[Fact]
		public void NewProjectSavedAndOpenedHasTheSamePages()
		{
			using (Designer d = new Designer())
			{
				Assert.NotNull(d.Document("Пароли"));
				Assert.NotNull(d.Document("Аварии"));
				Assert.NotNull(d.Document("Страница 1"));
				ToolStripItem save = ((ToolStripMenuItem)d.Form.MainMenuStrip.Items[0]).DropDownItems[2];
				Assert.False(save.Enabled);
				d.Tree.SelectedNode = d.PagesNode;
				d.SlExp.ToolStripMenuItemAdd_Pg_Click(null, null);
				Assert.True(save.Enabled);
				string file = Path.Combine(d.Dir, "p.pls");
				Assert.True(d.Form.SaveProject(file));

				d.Form.OpenProject(file);
				Assert.Equal(new[] { "Страница 1", "Страница 2" }, d.Project.GetPagesNameArrayOK());
				Assert.Equal("Страница 2", d.PagesNode.Nodes[1].Text);
				Assert.NotNull(d.Document("Страница 2"));
				Assert.Equal("p.pls", d.Tree.Nodes[0].Text);

				// A file that breaks off after its second page: a new project takes the place of the
				// part that was read.
				string broken = Path.Combine(d.Dir, "broken.pls");
				File.WriteAllText(broken, File.ReadAllText(file).Replace("Pages Count=\"2\"", "Pages Count=\"3\""), Encoding.Unicode);
				d.Form.OpenProject(broken);
				Assert.Equal(new[] { "Страница 1" }, d.Project.GetPagesNameArrayOK());
				Assert.NotNull(d.Document("Пароли"));
				Assert.Equal("Project1.pls", d.Tree.Nodes[0].Text);

				// Закрыть, then Создать: the documents close and a fresh explorer is docked again.
				Designer.Call(d.Form, "menuClose_Click", null, null);
				Assert.Empty(d.Form.dockPanel.Documents);
				d.Form.NewProject();
				Assert.NotNull(d.SlExp.Pane);
				Assert.Equal(new[] { "Страница 1" }, d.Project.GetPagesNameArrayOK());
			}
		}
	}
}
