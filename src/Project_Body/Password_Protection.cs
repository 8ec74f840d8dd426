/*
 * A button macro that checks whether the user may run the button. The eight allowed passwords are
 * kept as a bit mask in LongParam1.
 */
using System;
using System.Xml;
using System.Windows.Forms;
using System.ComponentModel;

namespace PPLC_Designer.Project_Body
{
	public class Password_Protection : TParamMacros_Panel
	{   
		public Password_Protection(PropertyGrid pg) : base(pg)
		{
			Makros = (byte)MacrosTypes.ePassword_Protection;
		}
		public Password_Protection(XmlTextReader xmlIn,byte mKey,byte mMakros,PropertyGrid PgGr) : base(xmlIn,mKey,mMakros,PgGr)
		{

		}

        [Category("Тип")]
        [Description("При нажатии кнопки проверятся разрешено ли пользователю обработка кнопки")]
		public override string Тип_Макроса    {get{return MacrosNames[Makros];}}


        [Category("Пароли")]
        [Description("При нажатии кнопки проверятся разрешено ли пользователю обработка кнопки")]
		public Boolean[] Номера_паролей
		{
			get
			{
                // Bits 0 to 7 map to entries 0 to 7; for example, LongParam1 = 5 makes entries 0
                // and 2 true.
                Boolean[] A = new Boolean[8];
				for (int index=0; index < 8; index++)
					A[index] = ((LongParam1 & (1<<index)) != 0);
				return A;
			}
			set
			{
				// The mask is cleared first, so only the entries set in value remain. value must
				// have at least eight elements.
				LongParam1 = 0;
                for (int index = 0; index < 8; index++)
					if(value[index])
						LongParam1 |= 1u<<index;
			}
		}

	}
}
