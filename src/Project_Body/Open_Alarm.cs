/*
 * A button macro that opens the alarm window. The first constructor stamps the type code; the XML
 * constructor passes the read key and type code to the base.
 */
using System.Xml;
using System.Windows.Forms;
using System.ComponentModel;

namespace PPLC_Designer.Project_Body
{
	public class Open_Alarm : TParamMacros_Panel
	{   
		public Open_Alarm(PropertyGrid pg) : base(pg) { Makros = (byte)MacrosTypes.eOpen_Alarm; }
		public Open_Alarm(XmlTextReader xmlIn,byte mKey,byte mMakros,PropertyGrid PgGr) : base(xmlIn,mKey,mMakros,PgGr) {}

        [Category("Тип")]
        [Description("При нажатии кнопки вызывается окно аварий")]
		public override string Тип_Макроса    {get{return MacrosNames[Makros];}}
	}
}
