using System.IO;
using System.Windows.Forms;
using Xunit;

namespace PPLC_Designer.Tests
{
	public class ControllerTests
	{
		[Fact]
		public void WriteToControllerDeliversTheImageThroughTheExchangeServer()
		{
			using (Designer d = new Designer())
			{
				// The static path puts the written image inside the folder that Dispose deletes.
				FSimulator.ImageFile = Path.Combine(d.Dir, "image.bin");
				FSimHost.Start(8989);
				d.Click(d.PagesNode.Nodes[0], "Добавить: Кнопка F1");
				d.Click(d.PagesNode.Nodes[0].Nodes[0], "Добавить Макрос Следующая страница");

				d.Form.WriteToController();
				Assert.Equal(d.SlExp.ProjToArray(), File.ReadAllBytes(FSimulator.ImageFile));
				Assert.Contains("Проект записан в контроллер",
					((TextBox)Designer.Field(d.Form.m_outputWindow, "textBox1")).Text);
			}
		}
	}
}
