using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.Runtime.InteropServices;
using System.Drawing.Text;
using System.Text;
using System.Windows.Forms;

namespace PPLC_Designer.Page
{
	/// <summary>
	/// Dots of the 128 x 64 display and its four fonts, 5, 7, 14 and 24 dots high. Cache holds 128
	/// columns of 8 bytes; bit 0 of each byte is its top dot. Text is in code page 1251.
	/// </summary>
	public class VFD_Font
	{
		private static readonly int[] Heights={5,7,14,24};
		// The panel's own font tables are not at hand: the glyphs are placeholder art, made once per
		// process from the system sans-serif font.
		private static readonly sUnitFont[,] Glyphs=MakeGlyphs();

		public byte[] Cache=new byte[1024];
		private int font=1;
		// Write position after the last character, as on the panel's LCD.
		private Point pos;

		/// <summary>
		/// The owner paints Cache itself.
		/// </summary>
		public VFD_Font(Control owner)
		{
		}

		public int CurentFont
		{
			get{return font;}
			set{font=Math.Max(0,Math.Min(3,value));}
		}

		public void Clear_Cache()
		{
			Array.Clear(Cache,0,Cache.Length);
			pos=Point.Empty;
		}

		private void Dot(int x,int y,bool on)
		{
			if(x<0 || x>127 || y<0 || y>63) return;
			if(on)
				Cache[x*8+y/8]|=(byte)(1<<y%8);
			else
				Cache[x*8+y/8]&=(byte)~(1<<y%8);
		}

		public void Line_Cache(int x1,int y1,int x2,int y2)
		{
			int n=Math.Max(Math.Abs(x2-x1),Math.Abs(y2-y1));
			double d=Math.Max(n,1);
			for(int i=0;i<=n;i++)
				Dot((int)Math.Round(x1+(x2-x1)*i/d),(int)Math.Round(y1+(y2-y1)*i/d),true);
		}

		// Lights (or clears) the dots of glyph c at the write position.
		private void Glyph(byte c,bool on)
		{
			sUnitFont g=Glyphs[font,c];
			int bpc=(g.sz.y+7)/8;
			for(int x=0;x<g.sz.x;x++)
				for(int y=0;y<g.sz.y;y++)
					if((g.b[x*bpc+y/8]>>y%8&1)==1)
						Dot(pos.X+x,pos.Y+y,on);
		}

		public void TextOut_Cache(byte x,byte y,byte[] text)
		{
			pos=new Point(x,y);
			foreach(byte c in text)
			{
				Glyph(c,true);
				pos.X+=Glyphs[font,c].sz.x;
			}
		}

		/// <summary>
		/// Width of the text in dots; each glyph's width holds its blank column on the right.
		/// </summary>
		public int TextLength(byte[] text)
		{
			int w=0;
			foreach(byte c in text)
				w+=Glyphs[font,c].sz.x;
			return w;
		}

		/// <summary>
		/// Steps the write position back over character c n times, taking its dots off the cache.
		/// </summary>
		public void putcharLCD_BACK(byte c,int n)
		{
			for(int i=0;i<n;i++)
			{
				pos.X-=Glyphs[font,c].sz.x;
				Glyph(c,false);
			}
		}

		// Each glyph is drawn smoothed at 4 x 4 pixels a dot; a dot is lit where its 16 pixels are
		// 45 % bright or more.
		private static sUnitFont[,] MakeGlyphs()
		{
			const int S=4;
			sUnitFont[,] g=new sUnitFont[4,256];
			Encoding cp=Encoding.GetEncoding(1251);
			int[] px=new int[64*S*24*S];
			using(Bitmap bmp=new Bitmap(64*S,24*S,PixelFormat.Format32bppArgb))
			using(Graphics gr=Graphics.FromImage(bmp))
			using(StringFormat sf=new StringFormat(StringFormat.GenericTypographic))
			{
				gr.TextRenderingHint=TextRenderingHint.AntiAlias;
				for(int f=0;f<4;f++)
				{
					int h=Heights[f],bpc=(h+7)/8,maxw=54/bpc;
					// Capitals fill the two small fonts; the big ones keep room for descenders, and
					// the biggest is narrowed to fit its 18 columns.
					float em=S*h/(f<2?0.73f:0.97f);
					gr.ResetTransform();
					gr.ScaleTransform(f==3?0.75f:1f,1f);
					using(Font fn=new Font(FontFamily.GenericSansSerif,em,GraphicsUnit.Pixel))
						for(int c=0;c<256;c++)
						{
							gr.Clear(Color.Black);
							gr.DrawString(cp.GetString(new byte[]{(byte)c}),fn,Brushes.White,0,-0.2f*em,sf);
							BitmapData bd=bmp.LockBits(new Rectangle(Point.Empty,bmp.Size),ImageLockMode.ReadOnly,PixelFormat.Format32bppArgb);
							Marshal.Copy(bd.Scan0,px,0,px.Length);
							bmp.UnlockBits(bd);
							byte[] b=new byte[54];
							int left=-1,w=0;
							for(int x=0;x<64;x++)
								for(int y=0;y<h;y++)
								{
									int sum=0;
									for(int i=0;i<S*S;i++)
										sum+=px[(y*S+i/S)*bmp.Width+x*S+i%S]>>8&255;
									if(sum<0.45*255*S*S) continue;
									if(left<0) left=x;
									if(x-left>=maxw-1) continue;
									b[(x-left)*bpc+y/8]|=(byte)(1<<y%8);
									w=Math.Max(w,x-left+1);
								}
							// One blank column follows each glyph; a blank glyph is a space.
							g[f,c]=new sUnitFont((byte)(w>0?w+1:h/3+1),(byte)h,b);
						}
				}
			}
			return g;
		}
	}
}
