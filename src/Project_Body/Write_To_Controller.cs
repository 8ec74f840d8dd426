/*
 * A button macro that writes a value to a controller address. The address sits in LongParam1 and
 * is edited in octal. The value sits in LongParam2 as raw 32 bits, and it is shown and parsed
 * according to a number system and a data type that share the single byte ParamL. Тип_Данных and
 * Система each decode that byte, and each setter reuses the other's current part when writing it
 * back.
 */
using System;
using System.Xml;
using System.Windows.Forms;
using System.ComponentModel;


namespace PPLC_Designer.Project_Body
{
	public class Write_To_Controller : TParamMacros_Panel
	{   
		public Write_To_Controller(PropertyGrid pg) : base(pg)
		{
			Makros = (byte)MacrosTypes.eWrite_To_Controller;
		}
		public Write_To_Controller(XmlTextReader xmlIn,byte mKey,byte mMakros,PropertyGrid PgGr) : base(xmlIn,mKey,mMakros,PgGr)
		{

		}

        [Category("Тип")]
        [Description("При нажатии кнопки Выполняется запись введенного значения в контроллер")]
		public override string Тип_Макроса    {get{return MacrosNames[Makros];}}


        [Category("Контроллер")]
        [Description("Адрес в контроллере, в который выполняется запись (восьмиричный)")]
		public string Адрес
		{
			get{return Convert.ToString(LongParam1,8);}
			set{LongParam1 = Convert.ToUInt32(value,8);}
		}



        [Category("Контроллер")]
        [Description("Значение, передаваемое в контроллер")]
		public string Значение
		{
			get
			{
				string str = "";
				// The text form depends on the selected system, so changing Система re-displays
				// the same stored bits in a different base.
				switch(Система)
				{
					case SystemC.Восьмиричная:
					 	str =  Convert.ToString(LongParam2,8);
						break;
					case SystemC.Десятичная:
						if(Тип_Данных == DataType.Float)
						{
							// For Float the bits of LongParam2 are reinterpreted as a single, not
							// converted; for example, 0x3F800000 reads as 1.
							float t = BitConverter.ToSingle(BitConverter.GetBytes(LongParam2),0);
							str = Convert.ToString(t);
						}
						else
							str = Convert.ToString(LongParam2,10);
						break;
					case SystemC.Шестнадцатиричная:
						str = Convert.ToString(LongParam2,16);
						break;
					default:
						str = Convert.ToString(LongParam2,10);
						break;
				}
				return str;
			}
			set
			{
				 
				// Bad digits, overflow or text that is not a number end up in the message box
				// below, and LongParam2 keeps its old value.
				try
				{
					switch(Система)
					{
						case SystemC.Восьмиричная:
						
							LongParam2 = Convert.ToUInt32(value,8);
							break;
						case SystemC.Десятичная:
							if(Тип_Данных == DataType.Float)
							{
								Single fValue = Convert.ToSingle(value);
								// The float's bit pattern is stored, which mirrors the getter's
								// reinterpretation.
								LongParam2 = BitConverter.ToUInt32(BitConverter.GetBytes(fValue), 0);
							}
							else
								LongParam2 = Convert.ToUInt32(value,10);
							break;
						case SystemC.Шестнадцатиричная:
							LongParam2 = Convert.ToUInt32(value,16);
							break;
					}
				}
				catch(Exception ex)
				{
					MessageBox.Show("Введено недействительное значение :" + ex.Message);
				}
			}
		}


        [Category("Контроллер")]
        [Description("Размер в байтах")]
		public DataType Тип_Данных
		{
			get
			{
				// ParamL 9 marks Float. Otherwise ParamL%3 gives the size: 0 for byte, 1 for word,
				// 2 for double word.
				if(ParamL == 9)
					return DataType.Float;
				return (DataType)(ParamL%3);
			}
			// For example, Шестнадцатиричная (2) with Слово (1) stores 2*3+1 = 7; Float stores 9
			// whatever the system is.
			set{ParamL = (byte)(value==DataType.Float ? 9 : (int)Система*3 + ((int)value%3));}
		}


        [Category("Контроллер")]
        [Description("Система счисления - 8,10,16")]
		public SystemC Система
		{
			// Float always reads as decimal. Otherwise ParamL/3 is the system; for example, 7/3 =
			// 2 means hexadecimal.
			get	{ if (ParamL == 9) return SystemC.Десятичная; return (SystemC)(ParamL/3); }
            set	{ ParamL = (byte)(((byte)value * 3)+ParamL%3); }
		}


		/// <summary>
		/// The member order is part of the ParamL encoding, so reordering the members changes the
		/// decoded values.
		/// </summary>
		public enum DataType {Байт,Слово,Двойное_слово,Float};
		public enum SystemC {Восьмиричная,Десятичная,Шестнадцатиричная};

	}
}
