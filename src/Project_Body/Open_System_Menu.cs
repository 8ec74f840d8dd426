/*
 * A button macro that opens the system menu. The new-macro constructor records the type code; the
 * XML constructor gives the read key and type code to the base.
 */
using System.Xml;
using System.Windows.Forms;
using System.ComponentModel;

namespace PPLC_Designer.Project_Body
{
	public class Open_System_Menu : TParamMacros_Panel
	{   
		public Open_System_Menu(PropertyGrid pg) : base(pg)
		{
			Makros = (byte)MacrosTypes.eOpen_System_Menu;
		}
		public Open_System_Menu(XmlTextReader xmlIn,byte mKey,byte mMakros,PropertyGrid PgGr) : base(xmlIn,mKey,mMakros,PgGr)
		{

		}

        [Category("Тип")]
        [Description("При нажатии кнопки открывается Системное меню")]
		public override string Тип_Макроса    {get{return MacrosNames[Makros];}}

	}
}
