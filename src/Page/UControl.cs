/*
 * On-screen body of one board element. It is a Label whose size is the element's logical rectangle
 * multiplied by the panel's pixel size, painted as a grid of cells with one filled cell for each
 * set bit in its VFD_Font cache. Location and size are read and written through the IBase element,
 * while the ScrBoard panel supplies the pixel size and selection calls. A PickBox provides resize
 * handles; mouse down wires it and Unwire removes it. Logical values are in display dots:
 * SetOriginal converts them to screen pixels and SetFromOriginalToPixel rounds them back.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using System.Xml.Serialization;

namespace PPLC_Designer.Page
{
	/// <summary>
	/// Summary description for UControl.
	/// </summary>
    public class UControl : System.Windows.Forms.Label
    {
        // ссылок для взаимодействия с элементами редактирования
        private IBase ibase;
        private ScrBoard panel;
        private PickBox pb;
        /// <summary>
        /// Dot cache that elements draw into and ctPicture_Paint reads; its font starts as the
        /// panel's FontIndex.
        /// </summary>
        public VFD_Font ucVFD_Font;
        /// <summary> 
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.Container components = null;
        private System.Windows.Forms.ContextMenu contextMenu1;
        private System.Windows.Forms.MenuItem menuItem1;
        private System.Windows.Forms.MenuItem menuItem2;

        public UControl(ScrBoard  sbP, IBase  i)
        {
            ibase = i;
            InitializeComponent();
            ContextMenu = contextMenu1;
            panel = sbP;
            pb = new PickBox(sbP);
            panel.Controls.Add(this);
            ucVFD_Font = new VFD_Font(this);
            ucVFD_Font.CurentFont = sbP.FontIndex;
            BringToFront();
            Click += new System.EventHandler(UControl_Click);
            MouseDown +=new MouseEventHandler(UControl_MouseDown);
            Paint += new PaintEventHandler(ctPicture_Paint);
            // ibase and panel are both set by this point, which GetStartRec's argument and
            // SetOriginal rely on.
            sbP.GetStartRec(ibase);
            SetOriginal();
            // The panel's UnWireControls runs before this control's own pick box is wired.
            panel.UnWireControls(this);
            pb.WireControl(this);
        }

        /// <summary>
        /// исходное перемещение для 
        /// изменения шрифта
        /// </summary>
        public void ReCreate(int X, int Y, int Font)
        {
            ibase.cLocation = new Point(X, Y);
            // Makes the element square, with both sides set to the panel's computed size for Font
            // in dots.
            ibase.cSize = new Size(panel.CulcFontSizeInVFDPixels(Font),panel.CulcFontSizeInVFDPixels(Font));
            ucVFD_Font.CurentFont = Font;
            SetOriginal();
            // After a rebuild, this control's handles are removed as well as those handled by the
            // panel call.
            panel.UnWireControls(this);
            Unwire();
        }
        public void ReCreate(int X, int Y, int W, int H, int Font)
        {
            ibase.cLocation = new Point(X, Y);
            ibase.cSize = new Size(W, H);
            ucVFD_Font.CurentFont = Font;
            SetOriginal();
            panel.UnWireControls(this);
            Unwire();
        }

        //установка первого размера
        private void SetOriginalRec(System.Drawing.Rectangle Rec)
        {
            Left = Rec.Left;
            Top = Rec.Top;
            Size = Rec.Size;
        }
    

        //установка первого размера
        public void SetOriginal()
        {
            int PS = panel.CurPixelSize;
            Left = ibase.cLocation.X * PS;
            Top = ibase.cLocation.Y * PS;
            // The +1 leaves room for the closing grid line; e.g. PS 4 and a 40x30 element give 121
            // by 161 pixels.
            Height = ibase.cSize.Height * PS+1;
            Width = ibase.cSize.Width * PS+1;
        }

        public void SetFromOriginalToPixel()
        {
            int PS = panel.CurPixelSize;
            // Adds half a cell before dividing to round to the nearest dot, so 161 pixels at PS 4
            // comes back as 40.
            ibase.cLocation = new Point((Left + PS / 2) / PS, (Top + PS / 2) / PS);
            ibase.cSize = new Size((Width + PS / 2) / PS, (Height + PS / 2) / PS);
        }

        /// <summary>
        /// создание и установка ссылки на элемент
        /// </summary>
        public void Wire()
        {
            if (Visible == false)
            {
                Visible = true;
            }
            // Handles are attached only when none are attached yet; the properties are shown
            // either way.
            if (pb.isWired == false)
            {
                pb.WireControl(this);
                pb.ForceWire(this);
            }
            ibase.ShowProperty();
        }

        /// <summary>
        /// деактивация 
        /// </summary>
        public void Unwire()
        {
            if (pb.isWired)
            {
                pb.Remove();
            }
        }

        /// <summary> 
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                if (components != null)
                {
                    components.Dispose();
                }
            }
            base.Dispose(disposing);
        }

        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.contextMenu1 = new System.Windows.Forms.ContextMenu();
            this.menuItem1 = new System.Windows.Forms.MenuItem();
            this.menuItem2 = new System.Windows.Forms.MenuItem();
            this.SuspendLayout();
            // 
            // contextMenu1
            // 
            this.contextMenu1.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
																						  this.menuItem1,
																						  this.menuItem2});
            // 
            // menuItem1
            // 
            this.menuItem1.Index = 0;
            this.menuItem1.Text = "Bring To Front";
            this.menuItem1.Click += new System.EventHandler(this.menuItem1_Click);
            // 
            // menuItem2
            // 
            this.menuItem2.Index = 1;
            this.menuItem2.Text = "Send To Back";
            this.menuItem2.Click += new System.EventHandler(this.menuItem2_Click);
            // 
            // UControl
            // 
            this.Cursor = System.Windows.Forms.Cursors.Default;
            this.Size = new System.Drawing.Size(112, 120);
            this.TabIndex = 8;
            this.Visible = false;
            this.ResumeLayout(false);

        }

        [Browsable(false)]
        public bool isWired
        {
            get
            {
                // Reflects whether the pick box currently has handles on a control.
                return pb.isWired;
            }
        }
        public void ShowControl()
        {
            ibase.ShowControl();
        }

        public bool isSizable()
        {
            return ibase.cSizable;
        }

        private void ctPicture_Paint(object sender, PaintEventArgs e)
        {
            Graphics g = e.Graphics;
            int PS = panel.CurPixelSize;
            // Bounds are refreshed from the element on every paint, so a changed cSize or pixel
            // size shows up on the next redraw.
            SetOriginal();
            Point p1 = new Point(0, 0);
            Point p2 = new Point(Width, 0);
            Point p3 = new Point(0, 0);
            Point p4 = new Point(0, Height);
            SolidBrush si = new SolidBrush(ibase.cColor);
            // The +1 from SetOriginal adds no cell: 161/4 is still 40. Each line loop draws one
            // more line than there are cells, to close the grid.
            int cellsH = Width / panel.CurPixelSize;
            int cellsV = Height / panel.CurPixelSize;
            for (int i = 0; i <= cellsH; i++)
            {
                g.DrawLine(Pens.Black, p3, p4);
                p3.X += PS;
                p4.X += PS;
            }
            for (int i = 0; i <= cellsV; i++)
            {
                g.DrawLine(Pens.Black, p1, p2);
                p1.Y += PS;
                p2.Y += PS;
            }
            for (int ix = 0; ix < cellsH; ix++)
            {
                // The cache holds 8 bytes per column, each byte covering 8 vertical dots with bit
                // 0 on top. (cellsV-1)/8+1 rounds up, so 30 rows read 4 bytes.
                for (int iy = 0; iy < (cellsV - 1) / 8 + 1; iy++)
                {
                    byte b = ucVFD_Font.Cache[ix * 8 + iy];
                    if (b != 0)
                    {                   
                        // Shifts the byte right once per dot; e.g. b = 0x05 fills rows iy*8 and
                        // iy*8+2.
                        for (int iz = 0; iz < 8; iz++)
                        {
                            if ((b & 0x01) == 0x01)
                            {
                                // The +1 and PS-1 keep each dot inside the grid lines drawn above.
                                e.Graphics.FillRectangle(si, ix * PS+1, (iy * 8 + iz) * PS+1, PS-1, PS-1);
                            }
                            b = (byte)(b >> 1);
                        }
                    }
                }
            }
            si.Dispose();
        }

        private void UControl_Click(object sender, System.EventArgs e)
        {
        }
        public void ResizeInputFild(int Pixels)
        {
            // Sets the width without the +1 used by SetOriginal and keeps the height; PS 4 and 10
            // dots give 40 pixels.
            Width = panel.CurPixelSize * Pixels;
            ibase.cSize = new Size(Pixels, ibase.cSize.Height);
            pb.MoveHandles();
        }

        public void ReScale()
        {
            // For use after the pixel size changes: recompute the bounds, then move the handles to
            // match them.
            SetOriginal();
            pb.MoveHandles();
        }

        public void FixPosition(Point p)
        {
            ibase.cLocation = p;
            panel.FixPosition(p);
        }

        private void  UControl_MouseDown(object sender, MouseEventArgs e)
        {
            ibase.ShowProperty();
            // Holding Shift skips UnWireControls, leaving other wired controls as they are. This
            // control is still wired and becomes the panel's CurUnit.
            if ((Control.ModifierKeys & Keys.Shift) != Keys.Shift)
                panel.UnWireControls(this);
            pb.WireControl(this);
            panel.CurUnit = ibase;
        }

        private void menuItem1_Click(object sender, System.EventArgs e)
        {
            BringToFront();
            // Besides the control's own z-order, the element is also handed to the panel.
            panel.CBBringToFront(ibase);
        }

        private void menuItem2_Click(object sender, System.EventArgs e)
        {
            SendToBack();
            // Same pairing as the front case: the control's z-order, then the panel's
            // CBSendToBack.
            panel.CBSendToBack(ibase);
        }

    }
}
