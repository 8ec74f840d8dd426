/*
 * Drives the page window's ScrBoard to place elements at given dots. It checks their size from the
 * font, text truncation and deletion. A save then turns the elements into project panels, and the
 * saved float values are checked against the current culture. Reopening rebuilds the elements.
 * Finally the element pick frame's mouse handlers are driven directly with synthetic events, to
 * move and resize elements.
 */
using System.Drawing;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;
using System.Threading;
using System.Windows.Forms;
using Xunit;
using PPLC_Designer.Page;
using PPLC_Designer.Project_Body;

namespace PPLC_Designer.Tests
{
	/// <summary>
	/// The page window: its screen elements, drawn in dots, and their way into the project.
	/// </summary>
	public class PageTests
	{
		[Fact]
		public void StaticTextIsDrawnInDotsSizedByItsTextAndDeleted()
		{
			using (Designer d = new Designer())
			{
				ScrBoard board = ((FormPage)d.Document("Страница 1")).Board;
				// SetPosition chooses the dot where the next new unit is placed.
				board.SetPosition(new Point(5, 6));
				TStaticText text = (TStaticText)board.NewStatTextUnit();
				board.PutText("Насос 1");
				VFD_Font font = text.cObject.ucVFD_Font;
				int width = font.TextLength(Encoding.GetEncoding(1251).GetBytes("Насос 1"));
				Assert.Equal(new Point(5, 6), text.cLocation);
				Assert.Equal(new Size(width, 7), text.cSize);
				// The control is CurPixelSize screen pixels wide per dot, plus one pixel.
				Assert.Equal(width * board.CurPixelSize + 1, text.cObject.Width);
				Assert.Contains(font.Cache.Take(width * 8), b => b != 0);
				Assert.All(font.Cache.Skip(width * 8), b => Assert.Equal(0, b));
				// The first width × 8 bytes of the font cache hold the drawn text: at least one is
				// nonzero and none has the 0x80 bit set, while the rest stay zero.
				Assert.All(font.Cache.Take(width * 8), b => Assert.Equal(0, b & 0x80));

				text.Шрифт = CBase.Высота.Точек_14;
				Assert.Equal(14, text.cSize.Height);
				board.PutText("Температура воды в баке");
				// The text is cut to 21 characters.
				Assert.Equal("Температура воды в ба", text.Text);

				// Pending window messages run first, so the control is wired before the deletion.
				Application.DoEvents();
				Assert.True(text.cObject.isWired);
				board.DeleteSelected();
				Assert.Empty(board.atcb);
			}
		}

		[Fact]
		public void PageElementsReachTheProjectAndSurviveSaveAndOpen()
		{
			using (Designer d = new Designer())
			{
				FormPage page = (FormPage)d.Document("Страница 1");
				ScrBoard board = page.Board;
				board.SetPosition(new Point(2, 3));
				TStaticText text = (TStaticText)board.NewStatTextUnit();
				board.PutText("Насос 1");
				board.SetPosition(new Point(2, 20));
				TDinamicText states = (TDinamicText)board.NewStrDataUnit();
				states.Адрес = "100";
				states.Текст_состояния = "Открыт";
				// Each Текст_состояния and Код_состояния applies to the state chosen by
				// Выбор_состояния; state 0 keeps code 0.
				states.Выбор_состояния = 1;
				states.Текст_состояния = "Закрыт";
				states.Код_состояния = 5;
				board.SetPosition(new Point(60, 3));
				TEditData number = (TEditData)board.NewEditDataUnit();
				number.Адрес = "200";
				number.Коэффициент = 1.5f;
				board.SetPosition(new Point(60, 20));
				board.NewGraphUnit();

				// The static text is moved 5 dots right with the mouse.
				object pick = Designer.Field(text.cObject, "pb");
				Designer.Call(pick, "ForceWire", text.cObject);
				Designer.Call(pick, "ctl_MouseDown", text.cObject, new MouseEventArgs(MouseButtons.Left, 1, 0, 0, 0));
				// A move of 5 × CurPixelSize pixels from the press point shifts the text by 5
				// dots, from X 2 to X 7.
				Designer.Call(pick, "ctl_MouseMove", text.cObject, new MouseEventArgs(MouseButtons.Left, 0, 5 * board.CurPixelSize, 0, 0));
				Assert.Equal(new Point(7, 3), text.cLocation);

				// Saving applies the page's edits to the project first. Saved where the decimal
				// separator is a comma, the file holds a point; a file with a comma opens where it
				// is a point.
				CultureInfo culture = Thread.CurrentThread.CurrentCulture;
				Thread.CurrentThread.CurrentCulture = new CultureInfo("ru-RU");
				string file = Path.Combine(d.Dir, "e.pls");
				d.Form.SaveProject(file);
				Thread.CurrentThread.CurrentCulture = new CultureInfo("en-US");
				T_User_Page project = d.Page(0);
				TStrConst_Panel sc = (TStrConst_Panel)Assert.Single(project.Mas_StrConst);
				Assert.Equal(new object[] { (byte)7, (byte)3, (byte)1, "Насос 1" }, new object[] { sc.X, sc.Y, sc.Font, sc.Text });
				// Each state becomes its own string panel at the element's position; the address
				// "100", read as octal, is 64.
				Assert.Equal(new[] { "0 Открыт", "5 Закрыт" }, project.Mas_StrData.Cast<TStrData_Panel>()
					.Where(s => s.Adres == 64 && s.X == 2 && s.Y == 20).Select(s => s.Value + " " + s.Text));
				TEditData_Panel ed = (TEditData_Panel)Assert.Single(project.Mas_EditData);
				// The address "200", read as octal, is 128.
				Assert.Equal(new uint[] { 128, 60, 3 }, new uint[] { ed.Adres, ed.X, ed.Y });
				TGraph_Panel gp = (TGraph_Panel)Assert.Single(project.Mas_Graph);
				// The trend keeps its default size of 40 × 30 dots.
				Assert.Equal(new byte[] { 60, 20, 40, 30 }, new[] { gp.X, gp.Y, gp.Width, gp.Height });

				string saved = File.ReadAllText(file);
				Assert.Contains("kofA=\"1.5\"", saved);
				File.WriteAllText(file, saved.Replace("kofA=\"1.5\"", "kofA=\"1,5\""), Encoding.Unicode);
				d.Form.OpenProject(file);
				board = ((FormPage)d.Document("Страница 1")).Board;
				// Reopening rebuilds the board's elements in the order they were created, at their
				// saved dots.
				Assert.Equal(new[] { "TStaticText{X=7,Y=3}", "TDinamicText{X=2,Y=20}", "TEditData{X=60,Y=3}", "TGraph{X=60,Y=20}" },
					board.atcb.Cast<CBase>().Select(c => c.Внутренний_Тип + c.cLocation));
				states = (TDinamicText)board.atcb[1];
				Assert.Equal(new[] { "Открыт", "Закрыт" }, states.Texts.Take(2));
				Assert.Equal(new byte[] { 0, 5 }, states.Код_включения.Take(2));
				Assert.Equal(new Size(40, 30), ((CBase)board.atcb[3]).cSize);
				// The comma in the edited file still reads as 1.5 under en-US.
				Assert.Equal(1.5f, ((TEditData)board.atcb[2]).Коэффициент);
				Thread.CurrentThread.CurrentCulture = culture;

				// The trend is widened by its left handle, in two moves: its right edge stays.
				d.Document("Страница 1").Activate();
				Application.DoEvents();
				UControl trend = ((IBase)board.atcb[3]).cObject;
				pick = Designer.Field(trend, "pb");
				Designer.Call(pick, "ForceWire", trend);
				// Index 7 of the pick frame's labels is the handle used here; the final assertion
				// shows that it moves the left edge.
				Label handle = ((Label[])Designer.Field(pick, "lbl"))[7];
				int left = trend.Left, right = trend.Right;
				Designer.Call(pick, "lbl_MouseDown", handle, new MouseEventArgs(MouseButtons.Left, 1, 0, 0, 0));
				foreach (int x in new[] { -10, -20 })
				{
					// The cursor is put at the same point that the event reports.
					Cursor.Position = handle.PointToScreen(new Point(x, 0));
					Designer.Call(pick, "lbl_MouseMove", handle, new MouseEventArgs(MouseButtons.Left, 0, x, 0, 0));
				}
				// Moves of −10 and then −20 shift the left edge by 20 pixels, not 30, so each
				// offset counts from the press point.
				Assert.Equal(new[] { left - 20, right }, new[] { trend.Left, trend.Right });
			}
		}
	}
}
