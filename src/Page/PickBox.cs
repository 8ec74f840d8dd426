using System; 
using System.Drawing; 
using System.Windows.Forms; 

namespace PPLC_Designer.Page
{ 
	/// <summary>
	/// Puts eight handle labels around one selected control on its parent. Dragging the control
	/// moves it in CurPixelSize steps, and dragging a handle resizes it down to MIN_SIZE.
	/// </summary>
	public class PickBox 
	{ 
		/// <summary>
		/// Serves both as the handle side in pixels and as the handle count, so arrArrow and the
		/// position arrays need eight entries.
		/// </summary>
		private const int BOX_SIZE=8; 
		private const int MIN_SIZE=20; 
		private System.Drawing.Color BOX_COLOR=Color.White; 
		//This is the currently selected control 
		private Control m_control; 
		//These are the original size/location of the control 
		private int startl,startt,startw,starth; 
		//This is the original size/locaton of the mouse pointer 
		private int startx,starty; 
		//Indicated whether the mouse is down 
		private bool dragging; 
		//This is the cursor that was in use before the control was selected 
		private System.Windows.Forms.Cursor oldCursor; 

		private ScrBoard        FsbP;

		//This is the array of resize boxes 
		private Label[] lbl=new Label[BOX_SIZE]; 
		//The arrow cursors that are assigned to the resize boxes 
		private Cursor[] arrArrow=new Cursor[] 
		{ 
			Cursors.SizeNWSE, 
			Cursors.SizeNS, 
			Cursors.SizeNESW, 
			Cursors.SizeWE, 
			Cursors.SizeNWSE, 
			Cursors.SizeNS, 
			Cursors.SizeNESW, 
			Cursors.SizeWE 
		}; 

		public PickBox(ScrBoard sbP) 
		{ 
			wired = false;
			FsbP=sbP; 
			//Create the resize boxes and put them in the array 
			for (int i=0; i<BOX_SIZE ; i++) 
			{ 
				lbl[i]=new Label(); 
				// TabIndex is the handle number that lbl_MouseMove switches on. 0 is top-left, and
				// the numbers run clockwise to 7 at the left middle.
				lbl[i].TabIndex=i; 
				lbl[i].FlatStyle=FlatStyle.Flat; 
				lbl[i].BorderStyle=BorderStyle.FixedSingle;  
				lbl[i].BackColor=BOX_COLOR; 
				lbl[i].Cursor=arrArrow[i]; 
				lbl[i].Text=""; 
				lbl[i].BringToFront(); 
				//Add mouse event handlers for the resize boxes 
				lbl[i].MouseDown+=new MouseEventHandler(lbl_MouseDown); 
				lbl[i].MouseMove+=new MouseEventHandler(lbl_MouseMove); 
				lbl[i].MouseUp+=new MouseEventHandler(lbl_MouseUp); 
			} 
		} 

		private bool wired;
		/// <summary>
		/// Возвращает true если ctl обернут в пикбокс
		/// </summary>
		public bool isWired
		{
			get
			{
				return wired;
			}
		}

		//Wire an individual control. When the control is selected, 
		//add the resize boxes 
		public void WireControl(Control ctl) 
		{ 
			ctl.Click+=new EventHandler(SelectControl); 
		} 

		public void ForceWire(object sender)
		{
			wired = true;
			// The previous control is unhooked first, so clicking the same control again does not
			// stack its mouse handlers.
			if (m_control != null) 
			{ 
				m_control.Cursor=oldCursor; 
				m_control.MouseDown-=new MouseEventHandler(ctl_MouseDown); 
				m_control.MouseMove-=new MouseEventHandler(ctl_MouseMove); 
				m_control.MouseUp-=new MouseEventHandler(ctl_MouseUp); 
				// The control must have a parent. Clicking the parent deselects the control.
				m_control.Parent.Click-=new EventHandler(Parent_Click); 
				m_control=null; 
			} 

			//Select the control that was clicked and record its original 
			//size/position 
			m_control=(Control)sender; 

			m_control.MouseDown+=new MouseEventHandler(ctl_MouseDown); 
			m_control.MouseMove+=new MouseEventHandler(ctl_MouseMove); 
			m_control.MouseUp+=new MouseEventHandler(ctl_MouseUp); 
			m_control.Parent.Click+=new EventHandler(Parent_Click); 

			//Add the handles to the parent control (Form) 
			for (int i=0; i<BOX_SIZE ; i++) 
			{ 
				// Handles sit in the parent's Controls, so they share the control's coordinate
				// space.
				m_control.Parent.Controls.Add(lbl[i]); 
				lbl[i].BringToFront(); 
			} 

			MoveHandles(); 
			ShowHandles(); 
			// Read after the previous control's cursor is restored, so Remove puts back the cursor
			// it had before SizeAll.
			oldCursor=m_control.Cursor; 
			m_control.Cursor=Cursors.SizeAll; 
		} 

		private void SelectControl(object sender, EventArgs e) 
		{ 
			ForceWire(sender);
		} 

		//Deselect when the form is clicked 
		private void Parent_Click(object sender, EventArgs e) 
		{ 
			Remove(); 
		} 

		//Deselect 
		public void Remove() 
		{ 
			// Only the handles are hidden. m_control and its mouse handlers stay attached.
			if (m_control!= null) 
			{ 
				HideHandles(); 
				m_control.Cursor=oldCursor; 
			} 

			wired = false;
		} 

		private void ShowHandles() 
		{ 
			if (m_control!= null) 
			{ 
				{ 
					for (int i=0; i<BOX_SIZE ; i++) 
					{ 
						lbl[i].Visible=true; 
					} 
				}

			} 
		} 

		private void HideHandles() 
		{ 
			for (int i=0; i<BOX_SIZE ; i++) 
			{ 
				lbl[i].Visible=false; 
			} 
		} 

		public void MoveHandles() 
		{ 
			if (m_control!=null) 
			{ 
				int l,t,w,h; 
				// Handles are centred on the control's corners and edge midpoints. Example: a
				// control at (100,50) of size 40x30 gives l=92, t=42, w=48, h=38, so handle 0 is
				// at (96,46) and handle 4 at (136,76).
				l=m_control.Left-BOX_SIZE; 
				t=m_control.Top-BOX_SIZE; 
				w=m_control.Width+BOX_SIZE; 
				h=m_control.Height+BOX_SIZE; 
				

				//array of x positions for each handle 
				int[] arrX=new int[] 
				{
					l+BOX_SIZE/2,
					l+w/2,
					l+w-BOX_SIZE/2,
					l+w-BOX_SIZE/2,
					l+w-BOX_SIZE/2,
					l+w/2,
					l+BOX_SIZE/2,
					l+BOX_SIZE/2
				};
				//array of y positions for each handle 
				int[] arrY=new int[] 
				{
					t+BOX_SIZE/2,
					t+BOX_SIZE/2,
					t+BOX_SIZE/2,
					t+h/2,
					t+h-BOX_SIZE/2,
					t+h-BOX_SIZE/2,
					t+h-BOX_SIZE/2,
					t+h/2
				};
				for (int i=0; i<BOX_SIZE ; i++) 
				{
					lbl[i].SetBounds(arrX[i],arrY[i],BOX_SIZE,BOX_SIZE); 

				}

			} 
		} 

		//Handler for mouse down on one of the resize boxes 
		private void lbl_MouseDown(object sender, MouseEventArgs e) 
		{ 
			// m_control must be a UControl. If it is not sizable, handle drags are ignored.
			if((((UControl) m_control).isSizable()))
			{
				dragging = true; 
				startl = m_control.Left; 
				startt = m_control.Top; 
				startw = m_control.Width; 
				starth = m_control.Height; 
				// Handles are hidden while resizing and redrawn on mouse up.
				HideHandles(); 
			}
		} 

		//Handler for mouse move on one of the resize boxes 
		private void lbl_MouseMove(object sender, MouseEventArgs e) 
		{ 
			//Variables for the new size of the control's bounding box 
			int l=m_control.Left,w=m_control.Width,t=m_control.Top,h=m_control.Height;
			// Mono gives the moves of a hidden handle relative to other controls; the pointer is
			// taken from the screen, relative to the handle as e is meant to be.
			Point p=((Label)sender).PointToClient(Control.MousePosition);
			e=new MouseEventArgs(e.Button,e.Clicks,p.X,p.Y,e.Delta);
			if((((UControl) m_control).isSizable()) && (dragging))
			{
				switch (((Label)sender).TabIndex)
				{
					case 0:                    
						// e is relative to the handle label. Left and top are capped so width and
						// height never fall below MIN_SIZE. Example: startl=100 and startw=40 give
						// a left of at most 120.
						l = startl + e.X < (startl + startw - MIN_SIZE) ? startl + e.X : (startl + startw - MIN_SIZE);
						t = startt + e.Y < (startt + starth - MIN_SIZE) ? startt + e.Y : (startt + starth - MIN_SIZE);
						w = startl + startw - l;
						h = startt + starth - t;
						break;
					case 1:
						t = startt + e.Y < (startt + starth - MIN_SIZE) ? startt + e.Y : (startt + starth - MIN_SIZE);
						h = startt + starth - t;
						break;
					case 2:
						// For right-side handles the width grows by the pointer offset, with a
						// floor of MIN_SIZE.
						w = startw + e.X > MIN_SIZE ? startw + e.X : MIN_SIZE;
						t = startt + e.Y < (startt + starth - MIN_SIZE) ? startt + e.Y : (startt + starth - MIN_SIZE);
						h = startt + starth - t;
						break;
					case 3:
						w = startw + e.X > MIN_SIZE ? startw + e.X : MIN_SIZE;
						break;
					case 4:
						w = startw + e.X > MIN_SIZE ? startw + e.X : MIN_SIZE;
						h = starth + e.Y > MIN_SIZE ? starth + e.Y : MIN_SIZE;
						break;
					case 5:
						h = starth + e.Y > MIN_SIZE ? starth + e.Y : MIN_SIZE;
						break;
					case 6:
						l = startl + e.X < (startl + startw - MIN_SIZE) ? startl + e.X : (startl + startw - MIN_SIZE);
						w = startl + startw - l;
						h = starth + e.Y > MIN_SIZE ? starth + e.Y : MIN_SIZE;
						break;
					case 7:
						l = startl + e.X < (startl + startw - MIN_SIZE) ? startl + e.X : (startl + startw - MIN_SIZE);
						w = startl + startw - l;
						break;
				}

				// Bounds are kept inside the parent's client area. Left and top do not go below 0,
				// and width and height are cut at the right and bottom edges.
				if (l < 0)
					l = 0; 

				if (t < 0)
					t = 0; 

				if ((w + l) > (m_control.Parent.ClientRectangle.Width))
				{
					Rectangle rc = m_control.Parent.ClientRectangle;
					w = rc.Width-l;
				}
                
				
				if ((h + t) > (m_control.Parent.ClientRectangle.Height))
				{
					h = m_control.Parent.ClientRectangle.Height-t;
				}

                m_control.SetBounds(l, t, w, h);


                UControl Q = (UControl)m_control;
                // Called after every SetBounds, so the UControl sees each resize step.
                Q.SetFromOriginalToPixel();

			}
		} 
		private void lbl_MouseUp(object sender, MouseEventArgs e) 
		{ 
			if((((UControl) m_control).isSizable()))
			{
				dragging = false; 
				MoveHandles(); 
				ShowHandles(); 
			}
		} 

		//Enable moving the control by the mouse 
		private void ctl_MouseDown(object sender, MouseEventArgs e) 
		{ 
			dragging = true; 
			// The grab point is in control coordinates. Because the control follows the mouse,
			// e.X-startx stays the offset from that point.
			startx = e.X; 
			starty = e.Y; 
			HideHandles(); 
		} 
		private void ctl_MouseMove(object sender, MouseEventArgs e) 
		{ 
			if (dragging) 
			{
				int x = FsbP.CurPixelSize;
				int l,t,w,h;
				// The offset is truncated to whole multiples of CurPixelSize, which must not be
				// zero. Example: with x=4, an offset of 10 gives 8 and an offset of -3 gives 0.
				l = m_control.Left+(e.X-startx)/x*x;
				t = m_control.Top+(e.Y-starty)/x*x;
				w = m_control.Width;
				h = m_control.Height;

				// Keeps the whole control inside the parent. A control wider than the parent ends
				// up with a negative left.
				l = l < 0 ? 0 : l + w > m_control.Parent.ClientRectangle.Width ? 
					m_control.Parent.ClientRectangle.Width - w : l;
				t = t < 0 ? 0 : t + h > m_control.Parent.ClientRectangle.Height ?
					m_control.Parent.ClientRectangle.Height - h : t;

				m_control.Left = l;
				m_control.Top  = t;

				UControl Q = (UControl)m_control;
				// The position is passed in CurPixelSize units. Example: l=40 and x=4 give 10.
				Q.FixPosition(new Point(l/x,t/x));


			}
		} 
		private void ctl_MouseUp(object sender, MouseEventArgs e) 
		{ 
			dragging = false; 
			MoveHandles(); 
			ShowHandles(); 
		} 
	} 
}
