/*
 * A button macro that turns one of the panel LEDs on or off. ParamL holds the LED choice and
 * ParamH holds the action, each as an enum ordinal.
 */
using System.Xml;
using System.Windows.Forms;
using System.ComponentModel;


namespace PPLC_Designer.Project_Body
{
	public class LED_State : TParamMacros_Panel
	{   
		public LED_State(PropertyGrid pg) : base(pg)
		{
			Makros = (byte)MacrosTypes.eLED_State;
		}
		public LED_State(XmlTextReader xmlIn,byte mKey,byte mMakros,PropertyGrid PgGr) : base(xmlIn,mKey,mMakros,PgGr)
		{

		}

        [Category("Тип")]
        [Description("При нажатии кнопки выполняется управление указанным светодиодом панели")]
		public override string Тип_Макроса    {get{return MacrosNames[Makros];}}


        [Category("Контроллер")]
        [Description("Номер светодиода (1-5)")]
		public NearC Светодиод 
		{
			// The NearC ordinal is stored as-is, so При_F1 is saved as 0 and При_F5 as 4.
			get{ return (NearC)ParamL; }
			set{ ParamL =(byte)value; }
		}



        [Category("Контроллер")]
        [Description("Включить или выключить")]
		public OnOffC Действие 
		{
			// ParamH is 0 for off and 1 for on.
			get{ return (OnOffC) ParamH; }
			set{ ParamH = (byte) value; }
		}

		/// <summary>
		/// The member order sets the stored byte values, so reordering the members changes what
		/// existing bytes mean.
		/// </summary>
		public enum NearC {При_F1,При_F2,При_F3,При_F4,При_F5};
		public enum OnOffC {Выключить,Включить};
	}
}
