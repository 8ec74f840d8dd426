/*
 * A button macro that inverts a bit at a controller address. The address is stored numerically in
 * LongParam1 and edited as octal text in the property grid.
 */
using System;
using System.Xml;
using System.Windows.Forms;
using System.ComponentModel;

namespace PPLC_Designer.Project_Body
{
	public class Toggle_Relay : TParamMacros_Panel
	{   
		public Toggle_Relay(PropertyGrid pg) : base(pg)
		{
			Makros = (byte)MacrosTypes.eToggle_Relay;
		}
		public Toggle_Relay(XmlTextReader xmlIn,byte mKey,byte mMakros,PropertyGrid PgGr) : base(xmlIn,mKey,mMakros,PgGr)
		{

		}

        [Category("Тип")]
        [Description("При нажатии кнопки бит по указанному адресу инвертируется")]
		public override string Тип_Макроса    {get{return MacrosNames[Makros];}}


        [Category("Контроллер")]
        [Description("Адрес в контроллере, по которому инвертируется бит(восьмиричный)")]
		public string Адрес
		{
			// The stored number is rendered in base 8; for example, 64 becomes "100".
			get{return Convert.ToString(LongParam1,8);}
			// Parsing is in base 8. Non-octal digits throw FormatException, and anything past 32
			// bits throws OverflowException.
			set{LongParam1 = Convert.ToUInt32(value,8);}
		}
	}
}
