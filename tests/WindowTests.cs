using System;
using System.IO;
using System.Linq;
using System.Text;
using System.Windows.Forms;
using Xunit;
using PPLC_Designer.Project_Body;

namespace PPLC_Designer.Tests
{
	/// <summary>
	/// The Пароли and Аварии windows, through their grids' own handlers.
	/// </summary>
	public class WindowTests
	{
		static int AddRow(object form, DataGridView grid)
		{
			int row = grid.Rows.Add();
			grid.CurrentCell = grid.Rows[row].Cells[1];
			Designer.Call(form, "dataGridView1_UserAddedRow", grid, new DataGridViewRowEventArgs(grid.Rows[row]));
			return row;
		}

		[Fact]
		public void PasswordsAreAddedEditedAndDeletedUpToEight()
		{
			using (Designer d = new Designer())
			{
				FormPassword form = (FormPassword)d.Document("Пароли");
				DataGridView grid = (DataGridView)Designer.Field(form, "dataGridView1");
				// Applying the edits on the grid's new row adds nothing.
				grid.CurrentCell = grid.Rows[0].Cells[1];
				form.SaveChanges();
				Assert.Empty(form.Password_List.PasswordList);
				for (int i = 0; i < 8; i++)
				{
					grid.Rows[AddRow(form, grid)].Cells[1].Value = "1" + i;
					form.SaveChanges();
				}
				// The new row goes once the grid is done with the eighth.
				Application.DoEvents();
				Assert.Equal(8, form.Password_List.PasswordList.Count);
				Assert.False(grid.AllowUserToAddRows);
				// All eight reach the image: a count byte and 16 bytes each.
				Assert.Equal(1 + 8 * 16, BitConverter.ToUInt16(d.SlExp.ProjToArray(), 4 + 2 * (d.Project.Pages.Count + 1)));

				DataGridViewRow row = grid.Rows[2];
				row.Cells[1].Value = "1234";
				row.Cells[3].Value = "1"; // EVENT, bit 1
				row.Cells[8].Value = "1"; // ALOG_I, bit 15
				row.Cells[9].Value = "1";
				row.Cells[10].Value = "3";
				grid.CurrentCell = row.Cells[1];
				form.SaveChanges();
				TPasswords password = (TPasswords)form.Password_List.PasswordList[2];
				Assert.Equal("1234", password.Password);
				Assert.Equal(0x8002u, password.Access_mask);
				Assert.Equal(1, password.StartPage);
				Assert.Equal(3, password.StopPage);
				Assert.Same(d.Project.Passwords, form.Password_List);

				// As the grid deletes a row that is not the current one: UserDeletingRow, then the
				// row leaves.
				grid.CurrentCell = grid.Rows[0].Cells[1];
				Designer.Call(form, "dataGridView1_UserDeletingRow", grid, new DataGridViewRowCancelEventArgs(grid.Rows[1]));
				grid.Rows.RemoveAt(1);
				Assert.Equal(7, form.Password_List.PasswordList.Count);
				Assert.Equal("10", ((TPasswords)form.Password_List.PasswordList[0]).Password);
				Assert.Same(password, form.Password_List.PasswordList[1]);
				Assert.True(grid.AllowUserToAddRows);

				string file = Path.Combine(d.Dir, "p.pls");
				d.Form.SaveProject(file);
				d.Form.OpenProject(file);
				grid = (DataGridView)Designer.Field(d.Document("Пароли"), "dataGridView1");
				Assert.True(grid.AllowUserToDeleteRows);
				Assert.Equal(new object[] { "1234", false, true, true, "1", "3" },
					new[] { 1, 2, 3, 8, 9, 10 }.Select(c => grid.Rows[1].Cells[c].Value));
			}
		}

		static void EditAlarm(object form, DataGridView grid, int row, string adres, string bit, string edge, string text)
		{
			grid.Rows[row].Cells[1].Value = adres;
			grid.Rows[row].Cells[2].Value = bit;
			grid.Rows[row].Cells[3].Value = edge;
			grid.Rows[row].Cells[4].Value = text;
			Designer.Call(form, "dataGridView1_CellEndEdit", grid, new DataGridViewCellEventArgs(4, row));
		}

		[Fact]
		public void AlarmsReachTheListTheImageAndTheFile()
		{
			using (Designer d = new Designer())
			{
				FormAlarm form = (FormAlarm)d.Document("Аварии");
				DataGridView grid = (DataGridView)Designer.Field(form, "dataGridView1");
				EditAlarm(form, grid, AddRow(form, grid), "4000", "3", "1", "Перегрев");
				EditAlarm(form, grid, AddRow(form, grid), "9", "x", "0", "Текст длиннее восемнадцати байт");
				TAlarm second = (TAlarm)d.Project.Alarms.AlarmList[1];
				// An address that is not octal and a bit that is no number keep the stored values;
				// the text is cut to the 18 bytes that the panel keeps.
				Assert.Equal(0u, second.Adres);
				Assert.Equal(0, second.NomBit);
				Assert.Equal("Текст длиннее восе", second.Text);

				// Mono's Delete key just removes the row.
				grid.Rows.RemoveAt(1);
				TAlarm alarm = (TAlarm)Assert.Single(d.Project.Alarms.AlarmList);
				Assert.Equal(2048u, alarm.Adres);
				Assert.Equal(3, alarm.NomBit);
				Assert.Equal(1, alarm.FallingEdge);

				// In the image the alarm block follows the passwords' block.
				byte[] image = d.SlExp.ProjToArray();
				int at = 4 + 2 * (d.Project.Pages.Count + 1);
				at += 2 + BitConverter.ToUInt16(image, at);
				Assert.Equal(25, BitConverter.ToUInt16(image, at));
				Assert.Equal(1, image[at + 2]);
				Assert.Equal(2048u, BitConverter.ToUInt32(image, at + 3));
				Assert.Equal(new byte[] { 3, 1 }, new[] { image[at + 7], image[at + 8] });
				Assert.Equal(Encoding.GetEncoding(1251).GetBytes("Перегрев"), new ArraySegment<byte>(image, at + 9, 8));

				string file = Path.Combine(d.Dir, "a.pls");
				d.Form.SaveProject(file);
				d.Form.OpenProject(file);
				grid = (DataGridView)Designer.Field(d.Document("Аварии"), "dataGridView1");
				Assert.Equal(new object[] { 1, "4000", "3", true, "Перегрев" },
					new[] { grid.Rows[0].Cells[0].Value, grid.Rows[0].Cells[1].Value, grid.Rows[0].Cells[2].Value,
						grid.Rows[0].Cells[3].Value, grid.Rows[0].Cells[4].Value });
			}
		}
	}
}
