/*
 * Numeric display and edit field on a ScrBoard, built on static text. All settings live in
 * EditData, which the property-grid properties read and write. Changes to the width or the point
 * redraw a placeholder of 9s. The data type and number base are packed into the single code
 * SystemNum.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using PPLC_Designer.Project_Body;

namespace PPLC_Designer.Page
{
	/// <summary>
	/// TEditData.
	/// </summary>
	public class TEditData : TStaticText , IBase
	{
		# region конструкторы
		public TEditData(ScrBoard pg,bool show):base(pg,show)
		{
			_type="TEditData";			
			// _num counts the existing numeric fields for the name; tb becomes the tab order.
			int _num=0,tb=0;

			propertyGrid=pg.PropertyWindow.propertyGrid;
			
			foreach (CBase t in pg.atcb)
			{ 
				if(t.Внутренний_Тип=="TEditData")_num++;
			}
			bool exit=true;
			// Finds the smallest tab order no field uses. Each pass bumps tb on a match and
			// repeats until a pass finds none; existing orders 1,0,3 give tb = 2.
			while(exit)
			{
				exit=false;
				foreach (CBase t in pg.atcb)
				{ 
					if (t.Внутренний_Тип=="TEditData" && ((TEditData)t).Порядковый_номер ==tb)
					{
						tb++;
						exit=true;
					}
				}
			}
			_name="EditData_"+_num;
			_enabled=false;
			
			EditData= new TEditData_Panel();//будет пересоздаватся при передачи со стороны PC
			EditData.Max=100;
			// The setter calls ShowText, which draws "99", so EditData must exist by this point.
			Количество_знаков = 2;
			EditData.TabOrder=(byte)tb;//Последовательность
			EditData.kofA=1;
		}
		#endregion
		#region контекстный интерфейс
		[Browsable(false)]
		public Color cColor
		{
			get{return Color.Yellow;}
			set{}
		}
		public TEditData_Panel EditData;

		public PropertyGrid propertyGrid;

		[Browsable(false)]
		new public string Text
		{
			get
			{
				return base.Text;
			}
			set
			{
				base.Text = value;
			}
		}
        /// <summary>
        /// Функция показывает текст редактируемого поля
        /// </summary>
		private void ShowText()
		{
			string T;
			// A width of 0 falls back to "99".
			if (EditData.Width!=0)
			{
				if (EditData.Point!=0 && EditData.Point<EditData.Width)
				{
					T="999999999999999999999999999".Substring(0,EditData.Width-1);
					T=T.Insert(T.Length-EditData.Point,".");
				}
				else
					T="999999999999999999999999999".Substring(0,EditData.Width);
			}
			else
				T="99";

			PutText(T);			
		}
		#endregion
		#region свойства
		/// <summary>
		/// Тип Элемента
		/// </summary>
		[Description("Поле редактирования и отображения числового значения")]	
		[Category("Тип")]
		override public string Тип_Элемента{get{return "Поле редактирования числового значения";}}		
		/// <summary>
		/// Адрес необходимой информации
		/// </summary>
		[Description("Адрес значения в контроллере(восьмиричный)")]	
		[Category("Контроллер")]
		public string Адрес
		{
			// Parsed as octal, so "17" stores 15; non-octal digits make Convert throw
			// FormatException.
			set{EditData.Adres=Convert.ToUInt32(value,8);}
			get{return Convert.ToString(EditData.Adres,8);}
		}//задается как строка восмеричного числа, берут из настроек контроллера.
		[Browsable(false)]
		[Description("Значений в плавающем формате")]
		[Category("Контроллер")]
		public float Значение
		{
			set{EditData.Value=value;}
			get{return EditData.Value;}
		}
		/// <summary>
		/// минимальное 
		/// </summary>
		[Description("Минимальное допустимое значение при редактировании (в плавающем формате)")]	
		[Category("Контроллер")]
		public float Минимальное
		{
			set{EditData.Min=value;}
			get{return EditData.Min;}
		}
		/// <summary>
		/// максимальное 
		/// </summary>
		[Description("Максимальное допустимое значение при редактировании (в плавающем формате)")]	
		[Category("Контроллер")]
		public float Максимальное
		{
			set{EditData.Max=value;}
			get{return EditData.Max;}
		}
		/// <summary>
		/// Тип данных 
		/// </summary>
		public enum DataType{Байт,Слово,Двойное_слово,
								Байт_со_знаком,Слово_со_знаком,Двойное_слово_со_знаком,Float};
		[Description("Размер в байтах 1,2,4 ")]	
		[Category("Контроллер")]
		public DataType Тип_Данных
		{
			// SystemNum codes: 0–8 are base*3 + size (0 byte, 1 word, 2 double word), unsigned;
			// 9–11 are signed byte, word and double word; 12 is float. For example hex word gives
			// 2*3+1 = 7, and signed word (4) gives 10.
			set
			{
				if (value==DataType.Float)
					EditData.SystemNum=12;
				else	
					if ((int)value>2)
						EditData.SystemNum=(byte)((int)value+6);
					else
						EditData.SystemNum=(byte)((int)Система*3+(int)value%3);            
			}
			// Decodes the same scheme: 7 gives 7%3 = 1 (word), and 10 gives 10-6 = 4 (signed
			// word).
			get
			{
				if (EditData.SystemNum==12)
					return DataType.Float;
				else
					if (EditData.SystemNum>=9)
						return (DataType)(EditData.SystemNum-6);
					else return (DataType)(EditData.SystemNum%3);           
			}
		}
		
		/// <summary>
		/// Система
		/// </summary>
		public enum SystemC{Восьмиричная,Десятичная,Шестнадцатиричная}
		[Description("Система счисления - 8,10,16...")]	
		[Category("Индикация")]
		public SystemC Система
		{
			set
			{
				// Signed and float codes are shown in decimal, so choosing decimal leaves them
				// alone. Octal or hex rewrite the code into the unsigned range, keeping
				// SystemNum%3: 10 with hex becomes 7, and 12 with hex becomes 6.
				if (EditData.SystemNum>=9 && value==SystemC.Десятичная) return;
				EditData.SystemNum=(byte)((byte)value*3+EditData.SystemNum%3);
			}
			get
			{
				if (EditData.SystemNum<9) return (SystemC)(EditData.SystemNum/3);
				return SystemC.Десятичная;
			}
		}				
		/// <summary>
		/// Разрешить редактирование
		/// </summary>
		public enum Да_Нет{Нет,Да}
		[Description("Тип поля : редактируемое / не редактируемое")]	
		[Category("Редактирование")]
		public Да_Нет Разрешить
		{
			set
			{
				// A tab order of 0 forces the field to be non-editable whatever value is set.
				if (EditData.TabOrder==0) 
					EditData.Tip=0;
				else
					EditData.Tip=(byte)value;
			}
			get{return (Да_Нет)EditData.Tip;}
		}
		[Description("Ширина редактируемого поля с учетом точки")]	
		[Category("Индикация")]
		public byte Количество_знаков
		{
			set
			{
				// The placeholder shown for the field has 27 digits.
				if(value>27) throw new ArgumentException("Неверный формат числового поля. Количество знаков больше 27.");
				EditData.Width=value;
				ShowText();
			}
			get
			{
				// Reading the width also redraws the placeholder.
				ShowText();
				return EditData.Width;
			}
		}
		[Description("Позиция точки")]	
		[Category("Индикация")]
		public byte Позиция_точки
		{
			set
			{
				// The point must fall inside the width: Width 5 allows 0–4, and 0 means no point.
				if(value>=EditData.Width) throw new ArgumentException("Неверный формат числового поля. Позиция точки больше количества цифр.");
				EditData.Point=value;
				ShowText();
			}
			get
			{
				ShowText();
				return EditData.Point;
			}
		}
		[Description("Последовательность выбора очередного поля редактирования")]	
		[Category("Порядковый номер при переборе")]
		public byte Порядковый_номер
		{
			set
			{
				EditData.TabOrder=value;
				// Setting 0 turns editing off, and the grid refresh makes the changed flag
				// visible.
				if (EditData.TabOrder==0) 
				{
					Разрешить=Да_Нет.Нет;
					propertyGrid.Refresh();
				}
			}
			get {return EditData.TabOrder;}
		}
		[Description("Коэффициент масштабирования")]	
		[Category("Масштабирование")]
		public float Коэффициент
		{get{return EditData.kofA;} set {EditData.kofA=value;}}		
		[Description("Смещение при масштабировании")]	
		[Category("Масштабирование")]
		public float Смещение
		{get{return EditData.kofC;} set {EditData.kofC=value;}}
		#endregion
		public void FillData(TEditData_Panel ED)
		{
			// ScrBoard's Activate methods call this after ReCreate to load saved field data.
			EditData=new TEditData_Panel(ED);			
		}
	}	
}
