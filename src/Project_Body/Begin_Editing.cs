/*
 * A button macro that puts the panel into edit mode. The field to edit is kept as a plain byte in
 * the base class's ParamL and shown in the property grid as Номер_Поля.
 */
using System.Xml;
using System.Windows.Forms;
using System.ComponentModel;


namespace PPLC_Designer.Project_Body
{
	public class Begin_Editing : TParamMacros_Panel
	{   
		public Begin_Editing(PropertyGrid pg) : base(pg)
		{
			Makros = (byte)MacrosTypes.eBegin_Editing;
		}
		public Begin_Editing(XmlTextReader xmlIn,byte mKey,byte mMakros,PropertyGrid PgGr) : base(xmlIn,mKey,mMakros,PgGr)
		{

		}

        [Category("Тип")]
        [Description("При нажатии кнопки переходим в  режим редактирования ")]
		public override string Тип_Макроса    {get{return MacrosNames[Makros];}}



        [Category("Панель")]
        [Description("Каке поле редактировать. Задайте порядковый номер поля редактирования из его свойств")]
		public byte Номер_Поля
	    {
		    // The getter and setter pass ParamL through unchanged, so any byte value from 0 to 255
		    // is accepted here.
		    get{return ParamL;}
		    set{ParamL = value;}
	    }
	}
}
