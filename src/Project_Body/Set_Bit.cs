/*
 * A button macro that sets a bit to 1 at a controller address. The address is kept as a number in
 * LongParam1 and is entered and shown as octal text.
 */
using System;
using System.Xml;
using System.Windows.Forms;
using System.ComponentModel;


namespace PPLC_Designer.Project_Body
{
	public class Set_Bit : TParamMacros_Panel
	{   
		public Set_Bit(PropertyGrid pg) : base(pg)
		{
			Makros = (byte)MacrosTypes.eSet_Bit;
		}
		public Set_Bit(XmlTextReader xmlIn,byte mKey,byte mMakros,PropertyGrid PgGr) : base(xmlIn,mKey,mMakros,PgGr)
		{

		}

        [Category("Тип")]
        [Description("При нажатии кнопки бит по указанному адресу устанавливается в 1")]
		public override string Тип_Макроса    {get{return MacrosNames[Makros];}}


        [Category("Контроллер")]
        [Description("Адрес в контроллере, по которому включается бит(восьмиричный)")]
		public string Адрес
		{
			// The address is formatted in base 8; for example, LongParam1 = 8 shows as "10".
			get{return Convert.ToString(LongParam1,8);}
			// Input is parsed as base 8. Digits 8 or 9 raise FormatException, and values wider
			// than 32 bits raise OverflowException.
			set{LongParam1 = Convert.ToUInt32(value,8);}
		}
	}
}
