/*
 * A button macro that erases the alarm archive. The first constructor stamps the macro type code;
 * the XML constructor passes the read key and type code to the base.
 */
using System.Xml;
using System.Windows.Forms;
using System.ComponentModel;

namespace PPLC_Designer.Project_Body
{
	public class Clear_Archiv : TParamMacros_Panel
	{   
		public Clear_Archiv(PropertyGrid pg) : base(pg) { Makros = (byte)MacrosTypes.eClear_Archiv; }

		public Clear_Archiv(XmlTextReader xmlIn,byte mKey,byte mMakros,PropertyGrid PgGr) : base(xmlIn,mKey,mMakros,PgGr) {}

        [Category("Тип")]
        [Description("При нажатии кнопки стирается архив аварий")]
		public override string Тип_Макроса    {get{return MacrosNames[Makros];}}
	}
}
