/*
 * Blinking text cursor drawn as a label on a ScrBoard. It keeps its position in display pixels and
 * converts to and from screen pixels through the board's current pixel size. The file also defines
 * small size and font-glyph records.
 */
using System;
using System.Windows.Forms;
using System.Drawing;
using System.ComponentModel;
using PPLC_Designer.Project_Body;

namespace PPLC_Designer.Page
{
	/// <summary>
	/// UCursor.
	/// </summary>
	public class UCursor : Label
	{
		//from ancestor
		protected ScrBoard panel;
		protected int _page;//in wich page is this control
		protected Point _Position;
		protected bool _enabled;

		public object[] SerializeObject()
		{
			// 128 slots are allocated but only the first six are filled; DeserializeObject reads
			// them back in the same order.
			object[] UC = new object[128];

			UC[0]=_page;//Страница				
			UC[1]=_enabled;//Доступность
			UC[2]=Location;//Расположение на форме
			UC[3]=Size;//Размер на форме
			UC[4]=ForeColor;//Цвет текста
			UC[5]=BorderStyle;//Граница 
			return UC;
		}
		public void DeserializeObject(object[] so)
		{
			// The label is hidden while the fields are applied and shown again afterwards.
			Visible=false;
			_page=(int)so[0];
			_enabled=(bool)so[1];
			Location=(Point)so[2];
			Size=(Size)so[3];
			ForeColor=(Color)so[4];
			BorderStyle=(BorderStyle)so[5];
			Visible=true;
		}
		public virtual void ShowControl()
		{
		}

		public UCursor(ScrBoard p)
		{
			panel=p;		
			_page=0;
			this.TextAlign=System.Drawing.ContentAlignment.MiddleCenter;
			this.ImageAlign=System.Drawing.ContentAlignment.MiddleCenter;
			this.TabIndex=0;
			this.FlatStyle=FlatStyle.Flat;
			this.BorderStyle=System.Windows.Forms.BorderStyle.FixedSingle;
			this.BackColor=BOX_COLOR;
			this.Text="";
			this.BringToFront();
			_enabled=true;
			panel.Controls.Add(this);
			this.BringToFront();
			// One display pixel wide, and the character height plus 2 tall.
			this.SetBounds(0,0,PixSize,panel.CurPixelFontSize+2);
			this.Visible=false;
		}
		//Позиции
		public void SetPosition(Point p)
		{
			_Position=p;
			// x is shifted 1 pixel right to sit inside the grid line; pixel size 3 and position
			// (6,2) give (19,6).
			int px=p.X*PixSize+1;
			int py=p.Y*PixSize;
			this.Location=new Point(px,py);
		}
		public Point cPosition
		{
			get{return _Position;}
			set{SetPosition(value);}
		}
		public void SetLocation(Point p)
		{
			// Inverse of SetPosition: with pixel size 3, a click at X=20 gives (20-2)/3 = column
			// 6. Clicks at 0 or 1 map to 0.
			int x=(p.X>1)?(p.X-2)/PixSize:0;
			int y=(p.Y>1)?(p.Y-2)/PixSize:0;
			_Position=new Point(x,y);
			x=x*PixSize+1;
			y=y*PixSize;
			this.Location=new Point(x,y);
		}
		public Point GetLocation()
		{
			int x=_Position.X*PixSize+1;
			int y=_Position.Y*PixSize;

		return new Point(x,y);
		}
		// Цвет фона
		private Color BOX_COLOR=Color.White;
		// Вычисление размера пикселя 
		protected int PixSize{get{return panel.CurPixelSize;}}
		/// <summary>
		/// PixSize is read from the board on each use, so after ScrScale changes this picks up the
		/// new size. The width gains 1 only when PixSize is 1 or less.
		/// </summary>
		public void _Resize()
		{
			this.SetBounds(_Position.X*PixSize+1,_Position.Y*PixSize,PixSize+((PixSize>1)?0:1),panel.CurPixelFontSize+2);
		}

		#region свойства
		[Category("UCursor")]
		[Description("Курсор разрешен")]
		public bool _Enabled
		{get{return _enabled;}set{_enabled=value;}}
		[Category("UCursor")]
		[Description("Страница")]
		public int Page
		{get{return _page;}set{_page=value;}}		
		#endregion
	}
	public class sSizes
	{
		public byte x;
		public byte y;
		public sSizes(byte x,byte y) { this.x=x; this.y=y; }
	}
	public class sUnitFont
	{
		const int SIZE_FONT_SBIG=54;
		public sSizes sz;
		public byte[] b;
		public sUnitFont(byte x, byte y, byte[] ba)
		{
			sz = new sSizes(x,y);
			// Fixed 54-byte buffer: a longer ba makes CopyTo throw, and a shorter one leaves
			// trailing zero bytes.
			b = new byte[SIZE_FONT_SBIG];
			ba.CopyTo(b,0);
		}
	}
}
