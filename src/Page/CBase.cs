using System;
using System.ComponentModel;
using System.Drawing;

namespace PPLC_Designer.Page
{
	/// <summary>
	/// Base of every screen element: its kind, place, size and font, in display dots.
	/// </summary>
	public abstract class CBase
	{
		public enum Высота{Точек_5,Точек_7,Точек_14,Точек_24}

		protected UControl uc;
		protected string _type;
		protected string _name;
		protected bool _enabled;
		protected bool _sizable;
		protected string _text="";
		protected int _font;
		// Plain fields: UControl's constructor sets them before uc is assigned.
		private Point _location;
		private Size _size;

		[Browsable(false)]
		public string Внутренний_Тип
		{
			get{return _type;}
		}

		[Browsable(false)]
		public Point cLocation
		{
			get{return _location;}
			set{_location=value;}
		}

		[Browsable(false)]
		public Size cSize
		{
			get{return _size;}
			set{_size=value;}
		}

		[Description("Высота шрифта в точках")]
		[Category("Индикация")]
		public Высота Шрифт
		{
			get{return (Высота)_font;}
			set
			{
				_font=(int)value;
				Draw();
			}
		}

		[Description("Вид элемента")]
		[Category("Тип")]
		public abstract string Тип_Элемента{get;}

		/// <summary>
		/// Draws the element again after a change of its font or text.
		/// </summary>
		protected abstract void Draw();
	}
}
