/*
 * Builds small projects and checks the bytes the panel receives. One test reads Project.GetBytes
 * at fixed offsets for a project with one password, one alarm, one static text and one key macro.
 * The other checks how macro objects pack property values into their parameter fields. From offset
 * 8 on, the passwords, alarms and page blocks follow one another.
 */
using System;
using System.Text;
using System.Windows.Forms;
using Xunit;
using PPLC_Designer.Project_Body;

namespace PPLC_Designer.Tests
{
	/// <summary>
	/// The image that the panel runs, and the parameters that macros pack into it.
	/// </summary>
	public class ImageTests
	{
		[Fact]
		public void ProjectImageHasTheDocumentedLayout()
		{
			using (Designer d = new Designer())
			{
				d.Project.Passwords.AddPassword("123", 1, 3, 1);
				d.Project.Alarms.AddAlarm(8, 2, 1, "Авария");
				TStrConst_Panel text = new TStrConst_Panel();
				text.SetValues(4, 5, 1, "Насос");
				d.Page(0).Mas_StrConst.Add(text);
				TKeyMacros_Panel key = new TKeyMacros_Panel("F1", d.SlExp.PrGr, new TreeNode());
				Set_Bit macro = new Set_Bit(d.SlExp.PrGr);
				macro.Адрес = "17";
				key.Mas_Macros.Add(macro);
				d.Page(0).KeyList.Add(key);

				byte[] image = d.Project.GetBytes();
				// size, magic, table (page count, page offset), passwords, alarms, page count,
				// page (6 counts, text 24, macro 12, vector 4), sum
				Assert.Equal(104, image.Length);
				// The total is 8 + 48 + 46 + 2 = 104: the header, the data ahead of the page, the
				// page (6 + 24 + 12 + 4) and the trailing sum.
				Assert.Equal(104, BitConverter.ToUInt16(image, 0));
				Assert.Equal(TProjectXml.MAGIC_WORD, BitConverter.ToUInt16(image, 2));
				Assert.Equal(1, BitConverter.ToInt16(image, 4));
				// The page offset 48 counts from the data start at 8, so the page begins at byte
				// 56.
				Assert.Equal(48, BitConverter.ToInt16(image, 6));
				const int data = 8;
				// The passwords block has a 2-byte length of 17: one count byte plus 16 bytes for
				// the single password.
				Assert.Equal(17, BitConverter.ToUInt16(image, data));
				Assert.Equal(new byte[] { 1, 0x31, 0x32, 0x33 }, new ArraySegment<byte>(image, data + 2, 4));
				Assert.Equal(new byte[] { 1, 3, 1, 0 }, new ArraySegment<byte>(image, data + 13, 4));
				// The alarm block starts at 8 + 2 + 17. Its length 25 is one count byte plus 24
				// bytes for the alarm, whose 4-byte address follows the count.
				Assert.Equal(25, BitConverter.ToUInt16(image, data + 19));
				Assert.Equal(1, image[data + 21]);
				Assert.Equal(8u, BitConverter.ToUInt32(image, data + 22));
				Assert.Equal(1, BitConverter.ToUInt16(image, data + 46));
				int page = data + 48;
				Assert.Equal(new byte[] { 1, 0, 0, 0, 1, 0, 4, 5, 1 }, new ArraySegment<byte>(image, page, 9));
				Assert.Equal(Encoding.GetEncoding(1251).GetBytes("Насос"), new ArraySegment<byte>(image, page + 9, 5));
				// The macro record starts 30 bytes into the page, after the six counts and the
				// 24-byte text. Its address "17", read as octal, is 15.
				Assert.Equal(new byte[] { (byte)'a', 5, 0, 0, 15, 0, 0, 0 }, new ArraySegment<byte>(image, page + 30, 8));
				// The sum is taken while the size field still holds the data length + 8 (94 + 8).
				short sum = 0;
				for (int i = 2; i < 102; i++)
					sum += image[i];
				// The size field is left out of the loop, and its interim value 102 is added
				// instead. Short addition wraps on overflow.
				sum += 102;
				Assert.Equal(sum, BitConverter.ToInt16(image, 102));
			}
		}

		[Fact]
		public void MacrosPackTheirParameters()
		{
			PropertyGrid grid = new PropertyGrid();
			Write_To_Controller write = new Write_To_Controller(grid);
			write.Система = Write_To_Controller.SystemC.Шестнадцатиричная;
			write.Тип_Данных = Write_To_Controller.DataType.Слово;
			// ParamL follows the number system and the data type together: a hexadecimal word
			// gives 7, and a decimal float gives 9.
			Assert.Equal(7, write.ParamL);
			write.Значение = "ff";
			Assert.Equal(255u, write.LongParam2);
			write.Система = Write_To_Controller.SystemC.Десятичная;
			write.Тип_Данных = Write_To_Controller.DataType.Float;
			Assert.Equal(9, write.ParamL);
			write.Значение = 2.5f.ToString();
			// A float value is stored as its IEEE bit pattern and reads back as the same string in
			// the current culture.
			Assert.Equal(BitConverter.ToUInt32(BitConverter.GetBytes(2.5f), 0), write.LongParam2);
			Assert.Equal(2.5f.ToString(), write.Значение);
			Assert.Equal(new[] { "\"ff\"", "\"17\"" }, new[] { write.IToH(255, 16), write.IToH(15, 8) });

			Password_Protection protection = new Password_Protection(grid);
			protection.Номера_паролей = new[] { true, false, true, false, false, false, false, false };
			// Each true flag sets the bit of its index, so flags 0 and 2 give 1 + 4 = 5.
			Assert.Equal(5u, protection.LongParam1);
			Assert.Equal(new[] { true, false, true, false, false, false, false, false }, protection.Номера_паролей);

			LED_State led = new LED_State(grid);
			led.Светодиод = LED_State.NearC.При_F3;
			led.Действие = LED_State.OnOffC.Включить;
			Begin_Editing editing = new Begin_Editing(grid);
			editing.Номер_Поля = 7;
			editing.Key = (byte)'c';
			Assert.Equal(new byte[] { 8, 2, 1 }, new[] { led.Makros, led.ParamL, led.ParamH });
			// The 12-byte record holds the Key byte, then the field number twice, then zeros.
			Assert.Equal(new byte[] { (byte)'c', 7, 7, 0, 0, 0, 0, 0, 0, 0, 0, 0 }, editing.GetBytes());
		}
	}
}
