/*
 * Drives the project explorer only through its tree and context menu, as a user would. The tests
 * check that pages, keys, macros, a vector and its jumps are added and removed together in the
 * project model, in the tree and among the open documents.
 */
using System.Windows.Forms;
using Xunit;
using PPLC_Designer.Project_Body;

namespace PPLC_Designer.Tests
{
	/// <summary>
	/// What the project explorer does, through its own tree and context menu.
	/// </summary>
	public class ExplorerTests
	{
		[Fact]
		public void PagesAreAddedRenamedAndDeleted()
		{
			using (Designer d = new Designer())
			{
				// Added with page 1 selected: inserted before it, in the model and in the tree.
				d.Click(d.PagesNode.Nodes[0], "Добавить страницу");
				Assert.Equal(new[] { "Страница 2", "Страница 1" }, d.Project.GetPagesNameArrayOK());
				Assert.Equal("Страница 2", d.PagesNode.Nodes[0].Text);
				Assert.NotNull(d.Document("Страница 2"));

				// Checked before the rename: an empty name and an existing page name give true,
				// while the unused new name gives false.
				Assert.True(d.SlExp.isPageNode(""));
				Assert.True(d.SlExp.isPageNode("Страница 1"));
				Assert.False(d.SlExp.isPageNode("Насосы"));
				// The rename goes through the explorer's label-edit handler, invoked by reflection
				// with the new label as the tree would raise it. It renames the page in the model
				// and retitles its document.
				Designer.Call(d.SlExp, "treeViewExplor_AfterLabelEdit", d.Tree,
					new NodeLabelEditEventArgs(d.PagesNode.Nodes[0], "Насосы"));
				Assert.Equal(new[] { "Насосы", "Страница 1" }, d.Project.GetPagesNameArrayOK());
				Assert.NotNull(d.Document("Насосы"));

				// Calling the handler directly leaves the node's text unchanged, so it is set here
				// as the tree would do after an accepted edit.
				d.PagesNode.Nodes[0].Text = "Насосы";
				d.Click(d.PagesNode.Nodes[0], "Удалить страницу");
				Assert.Equal(new[] { "Страница 1" }, d.Project.GetPagesNameArrayOK());
				Assert.Single(d.PagesNode.Nodes);
				Assert.Null(d.Document("Насосы"));

				// From a key the key's page goes; from the branch its only page.
				d.Click(d.PagesNode, "Добавить страницу");
				d.Click(d.PagesNode.Nodes[1], "Добавить: Кнопка F1");
				d.Click(d.PagesNode.Nodes[1].Nodes[0], "Удалить страницу");
				Assert.Equal(new[] { "Страница 1" }, d.Project.GetPagesNameArrayOK());
				Assert.Single(d.PagesNode.Nodes);
				d.Click(d.PagesNode, "Удалить страницу");
				Assert.Empty(d.Project.Pages);
				Assert.Empty(d.PagesNode.Nodes);
				Assert.Null(d.Document("Страница 1"));
			}
		}

		[Fact]
		public void KeysAndMacrosAreAddedAndDeleted()
		{
			using (Designer d = new Designer())
			{
				TreeNode page = d.PagesNode.Nodes[0];
				d.Click(page, "Добавить: Кнопка F2");
				TKeyMacros_Panel key = (TKeyMacros_Panel)Assert.Single(d.Page(0).KeyList);
				Assert.Equal((byte)'b', key.KeyCode);
				Assert.Equal("Кнопка F2", page.Nodes[0].Text.Trim());

				d.Click(page.Nodes[0], "Добавить Макрос Включить бит");
				Assert.IsType<Set_Bit>(Assert.Single(key.Mas_Macros));
				Assert.Equal("Макрос Включить бит", page.Nodes[0].Nodes[0].Text);

				d.Click(page.Nodes[0].Nodes[0], "Удалить Макрос");
				Assert.Empty(key.Mas_Macros);
				Assert.Empty(page.Nodes[0].Nodes);

				d.Click(page.Nodes[0], "Удалить Кнопку");
				Assert.Empty(d.Page(0).KeyList);
				Assert.Empty(page.Nodes);
			}
		}

		[Fact]
		public void VectorAndJumpsAreAddedAndDeleted()
		{
			using (Designer d = new Designer())
			{
				TreeNode page = d.PagesNode.Nodes[0];
				TVectorPage_Panel vector = d.Page(0).VectorPage;
				d.Click(page, "Добавить Вектор");
				TreeNode vectorNode = page.Nodes[0];
				Assert.Equal("Вектор", vectorNode.Text);
				// A new vector starts at address 2048 with one jump already in its table.
				Assert.Equal(2048u, vector.Adres);
				Assert.Single(vector.TableVector);

				d.Click(vectorNode, "Добавить Переход");
				Assert.Equal(2, vector.TableVector.Count);
				Assert.Equal(2, vectorNode.Nodes.Count);

				// Deleting the second jump must leave the first one, the very same object, in the
				// table.
				object first = vector.TableVector[0];
				d.Click(vectorNode.Nodes[1], "Удалить Переход");
				Assert.Same(first, Assert.Single(vector.TableVector));

				// Deleting the vector empties the table of the same VectorPage object rather than
				// replacing it, so the reference taken before the add still shows the result.
				d.Click(vectorNode, "Удалить Вектор");
				Assert.Empty(vector.TableVector);
				Assert.Empty(page.Nodes);
			}
		}
	}
}
