using System;
using System.Drawing;
using System.Collections;
using System.ComponentModel;
using System.Windows.Forms;
using PPLC_Designer;
using PPLC_Designer.Project_Body;

namespace PPLC_Designer.Page
{

	/// <summary>
	/// Страничка с монитором
	/// </summary>
	public class ScrBoard : System.Windows.Forms.Panel
	{
		/// <summary>
		/// Units placed on the page. CBBringToFront moves an entry to the end and CBSendToBack
		/// moves it to the start; that order is kept when SaveToProject writes them out.
		/// </summary>
		public ArrayList atcb = new ArrayList();
		private int FScrScale;
		public  int FFontIndex=1;
		/// <summary>
		/// Character height in display pixels, indexed by FontIndex; the default index 1 gives 7.
		/// </summary>
		private int[] FontSize={5,7,14,24};
		/// <summary>
		/// Screen pixels per display pixel, chosen by ScrScale; the constructor starts from the
		/// last entry.
		/// </summary>
		private int[] PixSize={5,3,2};
		private int CurrentPixSize;

		public System.Drawing.Point CurPosition;
		/// <summary>
		/// Flipped on every tick; the cursor is shown only on ticks where this becomes true, so it
		/// is on and off for alternate intervals.
		/// </summary>
		private bool TickHalf;
		private bool isCursor;
		private UCursor _Cursor;
		private VFD_Font MyVFD_Font;
		private System.Windows.Forms.Timer timer1;

		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.IContainer components;

		#region контекстный интерфейс


		public ScrBoard()
		{
			InitializeComponent();
			CurrentPixSize=PixSize[2];
			_Cursor=new UCursor(this);
			this.Paint+=new PaintEventHandler(panelPage_Paint);
			this.MouseClick+=new MouseEventHandler(ctl_MouseClick);
			MyVFD_Font = new VFD_Font(this);
		}
		private DummyPropertyWindow  FPropertyWindow;
		public DummyPropertyWindow PropertyWindow
		{
			set
			{
				FPropertyWindow=value;
			}
			get
			{
				return FPropertyWindow;
			}
		}//Окно со свойствами
		public IBase FCurUnit;
		/// <summary>
		/// The setter stops the blinking cursor. When a FormPage owns the board, the unit is cast
		/// to TStaticText, so any other unit type makes the cast throw.
		/// </summary>
		public IBase CurUnit
		{
			set
			{
				FCurUnit=value;
				StopCursor();
				if(OwnerForm!=null)
				{
					OwnerForm.TextProperty=((TStaticText)FCurUnit).GetText();
					OwnerForm.XY_Position=FCurUnit.cLocation;
				}
			}
			get {return FCurUnit;}
		}//Текущий создаваемый юнит

		public void FixPosition(Point p)
		{
			OwnerForm.XY_Position=p;
		}
		#endregion
		#region обработчики событий
		private void panelPage_Paint(object sender, System.Windows.Forms.PaintEventArgs e)
		{
			System.Drawing.Graphics g=e.Graphics;
			// Cell spacing comes from the client width rather than from CurrentPixSize. Up to 129
			// vertical and 65 horizontal lines bound the 128×64 cells.
			int r=this.ClientSize.Width/128;
			System.Drawing.Point p1=new System.Drawing.Point(0,0);
			System.Drawing.Point p2=new System.Drawing.Point(r*128,0);

			System.Drawing.Point p3=new System.Drawing.Point(0,0);
			System.Drawing.Point p4=new System.Drawing.Point(0,r*64);

			for(int i=0;i<129;i++)
			{
				if(i<65)
	                g.DrawLine(System.Drawing.Pens.Black,p1,p2);
				
				g.DrawLine(System.Drawing.Pens.Black,p3,p4);
				p1.Y=p1.Y+r;
				p2.Y=p2.Y+r;

				p3.X=p3.X+r;
				p4.X=p4.X+r;
			}
			System.Drawing.SolidBrush B_LitPix=new SolidBrush(System.Drawing.Color.Lime);
			// Cache holds 8 bytes per column, one for each 8-row band, with bit 0 as the top row
			// of the band; for example Cache[3*8+2]=0x05 lights column 3 at rows 16 and 18.
			for(int x=0;x<128;x++)
			{
				for(int j=0;j<8;j++)
				{
					byte c=MyVFD_Font.Cache[x*8+j];
                    if(c!=0)
					{
						for(int k=0;k<8;k++)
						{
							if((c&1)==1)
							{
								// The +1 offset and the size less one keep the lit cell inside the
								// grid lines drawn at the cell's edges.
								e.Graphics.FillRectangle(B_LitPix,x*CurrentPixSize+1,(j*8+k)*CurrentPixSize+1,CurrentPixSize-1,CurrentPixSize-1);							
							}
							c>>=1;
						}
					}
				}
			}
			B_LitPix.Dispose();
		}
		private void ctl_MouseClick(object sender, MouseEventArgs e)
		{
			// A 1 ms interval makes the first tick come at once, so the cursor appears right after
			// the click; that tick resets the interval to 500 ms.
			timer1.Stop();	
						
			_Cursor.SetLocation(e.Location);   //устанавливаем курсор в заданном месте
			CurPosition=_Cursor.cPosition;
			OwnerForm.XY_Position=CurPosition;
			

			// Starting from false means the first toggle sets TickHalf true and shows the cursor.
			TickHalf=false;
			isCursor=true;
			timer1.Interval=1;
			timer1.Start();
		}

		public void SetPosition(Point p)
		{
			CurPosition=p;
			_Cursor.cPosition=p;
		}
		public Point GetLocation()
		{
			return _Cursor.GetLocation();
		}
		private void timer1_Tick(object sender, EventArgs e)
		{
			// по таймеру мигаем курсором
			TickHalf^=true;
			timer1.Interval=500;
			if(isCursor && TickHalf)
				_Cursor.Visible=true;
			else
				_Cursor.Visible=false;
		}
		/// <summary>
		/// Hides the cursor and halts blinking until the next click; the CurUnit setter relies on
		/// this.
		/// </summary>
		public void StopCursor()
		{
			isCursor=false;
			_Cursor.Visible=false;
			timer1.Stop();
		}
		#endregion
		#region масштабирование
		/// <summary>
		/// Passes the index to the font object and resizes the cursor to the new character height.
		/// There is no range check, so indexes outside 0–3 make the FontSize lookups throw.
		/// </summary>
		public int FontIndex
		{
			set
			{
				FFontIndex=value;
				MyVFD_Font.CurentFont = value;

				_Cursor._Resize();
			}
			get{return FFontIndex;}
		}
		public int CurPixelFontSize
		{
			// Example: font index 2 at scale 1 gives 14*3 = 42 screen pixels.
			get{return FontSize[FontIndex]*CurrentPixSize;}
		}
		public int FontSizeInVFDPixels
		{
			get{return FontSize[FontIndex];}
		}
	    
		public int CulcFontSizeInVFDPixels(int fontIndex)
		{
			return FontSize[fontIndex];
		}
		public int CurPixelSize
		{
			get{return CurrentPixSize;}
		}
		public void GetStartRec(IBase ibase)
		{
			ibase.cLocation=CurPosition;
			// New units start at the cursor position as a square one character high.
			ibase.cSize=new Size(FontSize[FontIndex],FontSize[FontIndex]);
		}
		public int ScrScale
		{
			set
			{
				FScrScale = value;
				CurrentPixSize=PixSize[FScrScale];
				// The 3 extra pixels go around the grid; scale 0 gives 5*128+3 by 5*64+3 =
				// 643×323.
				this.Size=new Size(CurrentPixSize*128+3,CurrentPixSize*64+3);
				// Each entry is cast to TStaticText, so every unit in atcb must be of that type or
				// derived from it.
				foreach (TStaticText cb in atcb)
				{
					cb.ReScale();
				}
				this.Refresh();
				// Resized last so the cursor picks up the new CurrentPixSize.
				_Cursor._Resize();
			}
			get{return FScrScale;}
		}// 0-5, 1-3, 2-2

		/// <summary>
		/// X and Y are display-pixel coordinates. The board is repainted before the cursor moves
		/// and the position is reported to the owner form.
		/// </summary>
		public void RePositWithChar(byte X,byte Y)
		{
			this.Refresh();
			_Cursor.SetPosition(new Point(X,Y));
			CurPosition=_Cursor.cPosition;
			OwnerForm.XY_Position=CurPosition;
		}
		#endregion
		#region Доступ к формам
		[Browsable(false)]
		public FormPage OwnerForm
		{
			// Returns null when there is no parent, and throws when the parent isn't a FormPage.
			// FixPosition, clicks and RePositWithChar all need a FormPage parent.
			get{return ((FormPage)this.Parent);}		
		}
		#endregion
		#region Register_Controll
		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			this.timer1 = new System.Windows.Forms.Timer(this.components);
			this.SuspendLayout();
			// 
			// timer1
			// 
			this.timer1.Interval = 500;
			this.timer1.Tick += new System.EventHandler(this.timer1_Tick);
			// 
			// ScrBoard
			// 
			this.BackColor = System.Drawing.Color.DimGray;
			this.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
			this.Size = new System.Drawing.Size(645, 325);
			this.ResumeLayout(false);

		}
		#endregion
		#region некорректный метод для процедуры отображения данных на монитор ДДД
		private void DrawPixel(int X,int Y,int PixSize,System.Windows.Forms.PaintEventArgs e)
		{
			System.Drawing.SolidBrush B_Pix=new SolidBrush(System.Drawing.Color.Blue);
			e.Graphics.FillRectangle(B_Pix,X*PixSize,Y*PixSize,PixSize,PixSize);
		}
        public void Write_Data(byte b)
		{			
			for(int i=0;i<8;i++)
			{
				new SolidBrush(System.Drawing.Color.Lime);
				if((b&1)==1)
				 {
					 b>>=1;
				 }
			 }
		}

		#endregion
		#region Работа с UNITs
		public void PutText(string Text)
		{
			((TStaticText)CurUnit).PutText(Text);
		}
		public void PutGraph(string Text)
		{
			((TGraph)CurUnit).PutGraph();
		}
		
		public void PutChar(byte c)
		{
			((TStaticText)CurUnit).PutChar(c);
		}

		
		public void UnPutChar(byte c)
		{
			MyVFD_Font.putcharLCD_BACK(c,1);
		}

		[Description("Текущий выбранный обьект")]
		[Category("Misc")]
		[Browsable(true)]
		public object SelectedObject
		{
			// Write-only; the property window must be assigned first.
			set
			{
				FSelectedObject=value;
				FPropertyWindow.PropertySet(value);
			}
		}
		private object FSelectedObject;
		public void PropertySet(string Text,object aobject)
		{
			FPropertyWindow.PropertySet(Text,aobject);
		}
		#endregion
		#region Создать юнит
		/// <summary>
		/// Each New* method builds its unit with show set to true, appends it to atcb and makes it
		/// CurUnit, which also stops the cursor. Only the static and dynamic text variants open
		/// their properties.
		/// </summary>
		public IBase NewStatTextUnit()
		{
			CurUnit=new TStaticText(this,true);
			atcb.Add(CurUnit);
			CurUnit.ShowProperty();
			return CurUnit;
		}
		public IBase NewStrDataUnit()
		{
			CurUnit=new TDinamicText(this,true);
			atcb.Add(CurUnit);
			CurUnit.ShowProperty();
			return CurUnit;
		}
		public IBase NewEditDataUnit()
		{
			CurUnit=new TEditData(this,true);
			atcb.Add(CurUnit);
			return CurUnit;
		}
		public IBase NewGraphUnit()
		{
			CurUnit=new TGraph(this,true);
			atcb.Add(CurUnit);
			return CurUnit;
		}
		/// <summary>
		/// The Activate* methods rebuild units from saved project data with show false, append them
		/// and make them current.
		/// </summary>
		public void ActivateStatTextUnit(int X,int Y,int Font,string Text)
		{
			TStaticText Unit=new TStaticText(this,false);
			Unit.ReCreate(X,Y,Font,Text);
			Unit.PutText(Text);
			atcb.Add(Unit);
			CurUnit=Unit;
		}
		public void ActivateDinamicTextUnit(uint Adres,byte[] Bits,byte[] Visible,	byte X,byte Y,byte Font,string[] Text,int MaxStr)
		{
			TDinamicText Unit=new TDinamicText(this,false);
			Unit.ReCreate(X,Y,Font,"");
			Unit.FillData(Adres,Bits,Visible,Text);
			// The 'M' placeholder shows the widest text the field can take. Substring throws for
			// MaxStr above 32.
			string T="MMMMMMMMMMMMMMMMMMMMMMMMMMMMMMMM".Substring(0,MaxStr);
			Unit.PutText(T);
			atcb.Add(Unit);
			CurUnit=Unit;
		}
		public void ActivateNumericTextUnit(TEditData_Panel ED)
		{
			TEditData Unit=new TEditData(this,false);
			Unit.ReCreate(ED.X,ED.Y,ED.Font,"");
			Unit.FillData(ED);
			string T;
			// The 9s placeholder includes the point in its width: Width 5 with Point 2 gives
			// "9999" and then "99.99". A Point of 0, or one not below Width, gives plain digits.
			if (ED.Point!=0 && ED.Point<ED.Width)
			{
				T="999999999999999999999999999".Substring(0,ED.Width-1);
				T=T.Insert(T.Length-ED.Point,".");
			}
			else
				T="999999999999999999999999999".Substring(0,ED.Width);
			Unit.PutText(T);
			atcb.Add(Unit);
			CurUnit=Unit;
		}
		public void ActivateNumericTextUnit(TEditData Unit)
		{
			TEditData unit1=new TEditData(this,false);
			unit1.ReCreate(Unit.cLocation.X,Unit.cLocation.Y,(int)Unit.Шрифт,"");
			unit1.FillData(Unit.EditData);
			
			// Setting the width also redraws the placeholder through ShowText.
			unit1.Количество_знаков=Unit.EditData.Width;
			atcb.Add(unit1);
			CurUnit=unit1;
		}
		public void ActivateGraphUnit(TGraph_Panel GP)
		{
			TGraph Unit=new TGraph(this,false);
			Unit.ReCreate(GP.X,GP.Y,GP.Width,GP.Height,0);
			Unit.FillData(GP);
			Unit.PutGraph();
			atcb.Add(Unit);
			CurUnit=Unit;
		}
		#endregion
		#region Вспомогательные методы
		/// <summary>
		/// Returns the first entry with a matching cName, or -1. A -1 makes RemoveAt in the callers
		/// below throw ArgumentOutOfRangeException.
		/// </summary>
		public int CBFind(IBase cb)
		{
			int j=0;
			string find=cb.cName;
			for( j=0;j<atcb.Count;j++)
			{
				IBase tbj=(IBase)atcb[j];
				if(tbj.cName==find) 
					return j;
			}
			// Такого не может быть
			return -1;		
		}
		/// <summary>
		/// Removing and re-adding moves the unit to the end of atcb.
		/// </summary>
		public void CBBringToFront(IBase ib)
		{
			atcb.RemoveAt(CBFind(ib));
			atcb.Add(ib);
		}

		public void CBSendToBack(IBase ib)
		{
			atcb.RemoveAt(CBFind(ib));
			atcb.Insert(0,ib);
		}
		/// <summary>
		/// Compared by reference; only t keeps its wiring.
		/// </summary>
		public void UnWireControls(UControl t)
		{
			for(int i=0;i<atcb.Count;i++)
			{
				UControl j=((IBase)atcb[i]).cObject;
				if (t!=j)
				{
					j.Unwire();
				}
			}
		}
		public void DeleteSelected()
		{
			// Walking backwards keeps RemoveAt from shifting entries not yet visited.
			for(int i=atcb.Count-1;i>=0;i--)
			{
				UControl j=((IBase)atcb[i]).cObject;
				if(j.isWired)
				{
					j.Unwire();
					j.Dispose();
					atcb.RemoveAt(i);
				}
			}
		}
		#endregion
		#region Перевод в прожект
		public void SaveToProject(T_User_Page_View PrjPage)
		{
			// Clearing all four lists first makes the page hold exactly the current units.
			PrjPage.User_Page.Mas_StrConst.Clear();
			PrjPage.User_Page.Mas_StrData.Clear();
			PrjPage.User_Page.Mas_EditData.Clear();
			PrjPage.User_Page.Mas_Graph.Clear();

			for (int i=0;i<atcb.Count;i++)
			{
				
				CBase TU=(CBase)atcb[i];
				// Dispatches on the type string; units with any other string are not saved. Every
				// entry must cast to CBase.
				switch (TU.Внутренний_Тип)
				{
					case "TStaticText":
						TStrConst_Panel SC=new TStrConst_Panel();
										
						// Coordinates and font are cast to byte, so values above 255 wrap, e.g.
						// 300 becomes 44.
						SC.SetValues((byte)TU.cLocation.X,(byte)TU.cLocation.Y,
							(byte)TU.Шрифт,((TStaticText)TU).Text);
						PrjPage.User_Page.Mas_StrConst.Add(SC);
						break;
					case "TDinamicText":
						// Записать туда запись для каждой непустой фразы !!
						for(int j=0;j<XmlBase.MAX_COUNT_STRING;j++)
						{
							// Index j is capped by both MAX_COUNT_STRING and the array length.
							// Null and empty phrases are skipped, and every record shares the
							// address, position and font, with j selecting the enable code and
							// on/off state.
							if(j>=((TDinamicText)TU).Texts.Length) break;
							if(((TDinamicText)TU).Texts[j]==null) continue;
							if(((TDinamicText)TU).Texts[j]=="") continue;
							TStrData_Panel SD=new TStrData_Panel();
							SD.SetValues(((TDinamicText)TU).Addres,((TDinamicText)TU).Код_включения[j],
								((TDinamicText)TU).OnOff(j),
								(byte)TU.cLocation.X,(byte)TU.cLocation.Y,(byte)TU.Шрифт,
								((TDinamicText)TU).Texts[j]);
							PrjPage.User_Page.Mas_StrData.Add(SD);
						}
						
						break;
					case "TEditData":
						// Position and font are written into the unit's EditData before it is
						// added.
						TEditData_Panel ED=((TEditData)TU).EditData;
						ED.X=(byte)TU.cLocation.X;
						ED.Y=(byte)TU.cLocation.Y;
						ED.Font=(byte)TU.Шрифт;
						PrjPage.User_Page.Mas_EditData.Add(ED);
						break;
					case "TGraph":
						TGraph_Panel TGP=((TGraph)TU).Graph;
						TGP.X=(byte)TU.cLocation.X;
						TGP.Y=(byte)TU.cLocation.Y;
						// Width and height are byte-truncated like the position.
						TGP.Width=(byte)TU.cSize.Width;
						TGP.Height=(byte)TU.cSize.Height;

						PrjPage.User_Page.Mas_Graph.Add(TGP);
						break;
				}

			}
		}
		#endregion
	}
}
