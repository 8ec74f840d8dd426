/*
 * A button macro that moves to the next page. The first constructor stamps the type code; the XML
 * constructor passes the read key and type code to the base.
 */
using System.Xml;
using System.Windows.Forms;
using System.ComponentModel;

namespace PPLC_Designer.Project_Body
{
	public class Next_Page : TParamMacros_Panel 
	{
		public Next_Page(PropertyGrid pg) : base(pg) { Makros = (byte)MacrosTypes.eNext_Page; }
		public Next_Page(XmlTextReader xmlIn,byte mKey,byte mMakros,PropertyGrid PgGr) : base(xmlIn,mKey,mMakros,PgGr) { }

        [Category("Тип")]
        [Description("При нажатии кнопки выполняется переход на следующую страницу")]
		public override string Тип_Макроса    {get{return MacrosNames[Makros];}} 
	}
}
