using System;
using System.ComponentModel;
using System.Drawing;
using System.Text;
using System.Windows.Forms;
using PPLC_Designer.Project_Body;

namespace PPLC_Designer.Page
{
	/// <summary>
	/// A fixed text of the page, drawn in the dots of its font.
	/// </summary>
	public class TStaticText : CBase, IBase
	{
		protected static readonly Encoding Cp1251=Encoding.GetEncoding(1251);
		private static int count;
		protected ScrBoard board;

		/// <summary>
		/// show: a new element at the board's cursor, selected and shown in the property window;
		/// otherwise one of the project, placed by ReCreate.
		/// </summary>
		public TStaticText(ScrBoard board,bool show)
		{
			this.board=board;
			_type="TStaticText";
			// Names must differ: the board finds its elements by name.
			_name="Text_"+count++;
			_font=board.FontIndex;
			uc=new UControl(board,this);
			if(show)
			{
				uc.Visible=true;
				// Selected once the derived constructors have set the size and filled what the
				// property window shows.
				if(board.IsHandleCreated)
					board.BeginInvoke(new MethodInvoker(delegate{uc.SetOriginal();uc.Wire();}));
				else
					uc.Wire();
			}
		}

		[Description("Текст (не более 21 символа)")]
		[Category("Индикация")]
		public string Text
		{
			get{return _text;}
			set{PutText(value);}
		}

		[Description("Статический текст")]
		[Category("Тип")]
		public override string Тип_Элемента{get{return "Статический текст";}}

		protected Color color=Color.Lime;
		Color IBase.cColor{get{return color;}}
		[Browsable(false)]
		public string cName{get{return _name;}}
		[Browsable(false)]
		public UControl cObject{get{return uc;}}
		[Browsable(false)]
		public bool cSizable{get{return _sizable;}}

		public void ShowProperty()
		{
			board.SelectedObject=this;
		}

		public void ShowControl()
		{
			uc.Visible=true;
			uc.Invalidate();
		}

		/// <summary>
		/// Longest text in bytes of code page 1251.
		/// </summary>
		protected virtual int MaxText{get{return XmlBase.MAX_LIGHT_STRING_CONST;}}

		public static string Limit(string s,int max)
		{
			byte[] b=Cp1251.GetBytes(s??"");
			return Cp1251.GetString(b,0,Math.Min(b.Length,max));
		}

		public string GetText()
		{
			return _text;
		}

		public void PutText(string s)
		{
			_text=Limit(s,MaxText);
			Draw();
		}

		public void PutChar(byte c)
		{
			PutText(_text+Cp1251.GetString(new byte[]{c}));
		}

		/// <summary>
		/// The text in dots at the element's corner; the element is as wide as the text (square
		/// when empty) and as high as the font. A sizable element keeps its size and draws itself.
		/// </summary>
		protected override void Draw()
		{
			if(!_sizable)
			{
				VFD_Font f=uc.ucVFD_Font;
				byte[] b=Cp1251.GetBytes(_text);
				f.CurentFont=_font;
				f.Clear_Cache();
				f.TextOut_Cache(0,0,b);
				int h=board.CulcFontSizeInVFDPixels(_font),w=f.TextLength(b);
				cSize=new Size(Math.Min(w>0?w:h,128),h);
				uc.ReScale();
			}
			uc.Invalidate();
		}

		public void ReCreate(int X,int Y,int Font,string Text)
		{
			_font=Font;
			uc.ReCreate(X,Y,Font);
			uc.Visible=true;
			PutText(Text);
		}

		public void ReCreate(int X,int Y,int W,int H,int Font)
		{
			_font=Font;
			uc.ReCreate(X,Y,W,H,Font);
			uc.Visible=true;
		}

		public void ReScale()
		{
			uc.ReScale();
			uc.Invalidate();
		}
	}
}
