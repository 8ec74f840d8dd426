/*
 * A button macro that opens the alarm archive. The first constructor stamps the macro type code;
 * the XML constructor hands the read key and type code to the base.
 */
using System.Xml;
using System.Windows.Forms;
using System.ComponentModel;

namespace PPLC_Designer.Project_Body
{
	public class Call_Archiv : TParamMacros_Panel
	{   
		public Call_Archiv(PropertyGrid pg) : base(pg) { Makros = (byte)MacrosTypes.eCall_Archiv; }

		public Call_Archiv(XmlTextReader xmlIn,byte mKey,byte mMakros,PropertyGrid PgGr) : base(xmlIn,mKey,mMakros,PgGr) {}

        [Category("Тип")]
        [Description("При нажатии кнопки открывается архив аварий")]
		public override string Тип_Макроса    {get{return MacrosNames[Makros];}}
	}
}
