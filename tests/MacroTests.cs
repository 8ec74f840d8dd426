/*
 * Uses the project tree's menu actions to give a page an F3 key with one macro of each kind, then
 * sets several macro and vector properties. It then saves and reopens the project. Afterwards it
 * checks that the key's bytes, property values and tree nodes come back unchanged, and that
 * changing the key's button renames only the key's node.
 */
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using Xunit;
using PPLC_Designer.Project_Body;

namespace PPLC_Designer.Tests
{
	public class MacroTests
	{
		[Fact]
		public void EveryMacroKindAndJumpSurvivesSaveAndOpen()
		{
			using (Designer d = new Designer())
			{
				d.Click(d.PagesNode, "Добавить страницу");
				TreeNode page = d.PagesNode.Nodes[0];
				d.Click(page, "Добавить: Кнопка F3");
				foreach (string name in TParamMacros_Panel.MacrosNames)
					d.Click(page.Nodes[0], "Добавить Макрос " + name);
				TKeyMacros_Panel key = (TKeyMacros_Panel)d.Page(0).KeyList[0];
				// Macros added in MacrosNames order carry the codes 0 to 14, so the fixed indexes
				// below pick out a macro by its kind.
				Assert.Equal(Enumerable.Range(0, 15).Select(i => (byte)i),
					key.Mas_Macros.Cast<TParamMacros_Panel>().Select(m => m.Makros));

				Write_To_Controller write = (Write_To_Controller)key.Mas_Macros[3];
				write.Адрес = "17";
				write.Система = Write_To_Controller.SystemC.Шестнадцатиричная;
				write.Значение = "ff";
				LED_State led = (LED_State)key.Mas_Macros[8];
				led.Светодиод = LED_State.NearC.При_F3;
				led.Действие = LED_State.OnOffC.Включить;
				((Password_Protection)key.Mas_Macros[1]).Номера_паролей = new[] { true, false, true, false, false, false, false, false };
				// The property window offers the project's pages for a page name, and only those.
				PropertyDescriptor toPage = TypeDescriptor.GetProperties(key.Mas_Macros[12])["На_страницу"];
				Assert.Equal(new[] { "Страница 1", "Страница 2" }, toPage.Converter.GetStandardValues(null).Cast<string>());
				// Because the standard values are exclusive, only the listed page names can be
				// chosen.
				Assert.True(toPage.Converter.GetStandardValuesExclusive(null));
				toPage.SetValue(key.Mas_Macros[12], "Страница 2");
				d.Click(page, "Добавить Вектор");
				TTableVec jump = (TTableVec)d.Page(0).VectorPage.TableVector[0];
				TypeDescriptor.GetProperties(jump)["На_страницу"].SetValue(jump, "Страница 2");
				// The bytes are taken before saving, because reopening builds new objects; for the
				// same reason the key is fetched again afterwards.
				byte[] macros = key.GetBytes();

				string file = Path.Combine(d.Dir, "m.pls");
				d.Form.SaveProject(file);
				d.Form.OpenProject(file);
				key = (TKeyMacros_Panel)d.Page(0).KeyList[0];
				Assert.Equal(macros, key.GetBytes());
				Assert.Equal("17", ((Write_To_Controller)key.Mas_Macros[3]).Адрес);
				Assert.Equal("ff", ((Write_To_Controller)key.Mas_Macros[3]).Значение);
				Assert.Equal("Страница 2", ((GoTo_Page)key.Mas_Macros[12]).На_страницу);
				Assert.Equal("Страница 2", ((TTableVec)d.Page(0).VectorPage.TableVector[0]).На_страницу);
				// The key's child nodes are named after its macros, in the same order.
				Assert.Equal(TParamMacros_Panel.MacrosNames,
					d.PagesNode.Nodes[0].Nodes[0].Nodes.Cast<TreeNode>().Select(n => n.Text));

				// The button of a loaded key renames the key's own node, not the page's.
				key.Кнопка = TKeyMacros_Panel.PPLC_Button.Кнопка_F4;
				Assert.Equal("Кнопка F4", d.PagesNode.Nodes[0].Nodes[0].Text);
				Assert.Equal("Страница 1", d.PagesNode.Nodes[0].Text);
			}
		}
	}
}
