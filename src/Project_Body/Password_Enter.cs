using System.Xml;
using System.Windows.Forms;
using System.ComponentModel;

namespace PPLC_Designer.Project_Body
{
	/// <summary>
	/// Macro code 0 with no parameters. The button asks the user for a password.
	/// </summary>
	public class Password_Enter : TParamMacros_Panel
	{   
		public Password_Enter(PropertyGrid pg) : base(pg) { Makros = (byte)MacrosTypes.ePassword_Enter; }
		public Password_Enter(XmlTextReader xmlIn,byte mKey,byte mMakros,PropertyGrid PgGr) : base(xmlIn,mKey,mMakros,PgGr) {}

        [Category("Тип")]
        [Description("При нажатии кнопки запрашивается пароль")]
		public override string Тип_Макроса    {get{return MacrosNames[Makros];}}
	}
}
