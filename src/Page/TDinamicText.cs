using System;
using System.ComponentModel;
using System.Drawing;
using PPLC_Designer.Project_Body;

namespace PPLC_Designer.Page
{
	/// <summary>
	/// A text chosen by a value in the controller: up to 8 states, each with its text, the value
	/// that selects it and whether it is shown. The page shows the text of the chosen state.
	/// </summary>
	public class TDinamicText : TStaticText, IBase
	{
		public enum Да_Нет{Нет,Да}

		[Browsable(false)]
		public uint Addres;
		[Browsable(false)]
		public string[] Texts=new string[XmlBase.MAX_COUNT_STRING];
		[Browsable(false)]
		public byte[] Код_включения=new byte[XmlBase.MAX_COUNT_STRING];
		private byte[] visible=new byte[XmlBase.MAX_COUNT_STRING];
		private int state;

		public TDinamicText(ScrBoard board,bool show):base(board,show)
		{
			_type="TDinamicText";
			color=Color.Aqua;
			for(int j=0;j<Texts.Length;j++)
			{
				Texts[j]="";
				Код_включения[j]=(byte)j;
				visible[j]=1;
			}
		}

		[Description("Текст по данным")]
		[Category("Тип")]
		public override string Тип_Элемента{get{return "Текст по данным";}}

		protected override int MaxText{get{return XmlBase.MAX_LIGHT_STRING_DATA;}}

		/// <summary>
		/// On the page: the text of the chosen state, or a sample as wide as the longest one.
		/// </summary>
		[Browsable(false)]
		public new string Text
		{
			get{return base.Text;}
			set{base.Text=value;}
		}

		[Description("Адрес значения в контроллере(восьмиричный)")]
		[Category("Контроллер")]
		public string Адрес
		{
			get{return Convert.ToString(Addres,8);}
			set{Addres=Convert.ToUInt32(value,8);}
		}

		[Description("Номер состояния 0..7, показанного ниже и на странице")]
		[Category("Состояния")]
		public int Выбор_состояния
		{
			get{return state;}
			set
			{
				state=Math.Max(0,Math.Min(Texts.Length-1,value));
				PutText(Texts[state]);
			}
		}

		[Description("Текст состояния (не более 23 символов; пустое состояние не пишется)")]
		[Category("Состояния")]
		public string Текст_состояния
		{
			get{return Texts[state];}
			set
			{
				Texts[state]=Limit(value,MaxText);
				PutText(Texts[state]);
			}
		}

		[Description("Значение в контроллере, при котором показан текст состояния")]
		[Category("Состояния")]
		public byte Код_состояния
		{
			get{return Код_включения[state];}
			set{Код_включения[state]=value;}
		}

		[Description("Показывать ли текст состояния")]
		[Category("Состояния")]
		public Да_Нет Показывать
		{
			get{return (Да_Нет)visible[state];}
			set{visible[state]=(byte)value;}
		}

		public byte OnOff(int j)
		{
			return visible[j];
		}

		public void FillData(uint Adres,byte[] Bits,byte[] Visible,string[] Text)
		{
			Addres=Adres;
			for(int j=0;j<Texts.Length;j++)
			{
				Код_включения[j]=j<Bits.Length?Bits[j]:(byte)0;
				visible[j]=j<Visible.Length?Visible[j]:(byte)0;
				Texts[j]=Limit(j<Text.Length?Text[j]:"",MaxText);
			}
		}
	}
}
