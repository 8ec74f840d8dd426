/*
 * A button macro that returns to the previous page. The first constructor stamps the type code;
 * the XML constructor passes the read key and type code to the base.
 */
using System.Xml;
using System.Windows.Forms;
using System.ComponentModel;

namespace PPLC_Designer.Project_Body
{
		public class Previous_Page : TParamMacros_Panel
		{
			public Previous_Page(PropertyGrid pg) : base(pg) { Makros = (byte)MacrosTypes.ePrevious_Page; }
			public Previous_Page(XmlTextReader xmlIn,byte mKey,byte mMakros,PropertyGrid PgGr) : base(xmlIn,mKey,mMakros,PgGr) { }

            [Category("Тип")]
            [Description("При нажатии кнопки выполняется переход на предыдущую страницу")]
			public override string Тип_Макроса    {get{return MacrosNames[Makros];}}
		}
}
