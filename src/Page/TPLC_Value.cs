/*
 * Shows a scaled controller value as text with a state suffix and draws it as a dial with colored
 * bands and a needle. A raw reading set through AppValueInt is scaled by coefficients that
 * ChangeParameters derives from the hardware and physical ranges, then smoothed over the last
 * three readings into AppValue. ShowControl picks one of five texts by where the value falls, as a
 * percent of the physical range, against the Scales bounds. uc_Paint draws the same bounds as arcs
 * over a 270-degree sweep. Changing any range property recomputes the coefficients.
 */
using System;
using System.Windows.Forms;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.ComponentModel;

namespace PPLC_Designer.Page
{
    public class TPLC_Value : RBase, IBase
    {
        /// <summary>
        /// Scaled, smoothed value; ShowControl and uc_Paint both read it.
        /// </summary>
        double _phyval;
        /// <summary>
        /// Scaled readings, newest at index 0; AppValueInt averages the first three.
        /// </summary>
        private Double[] apvals = new Double[5];
        Int32 _appmin = 0;
        Int32 _appmax = 65535;
        Int32 _digits = 1;
        double _phymin = 0.0;
        double _phymax = 100.0;
        Int32 _mul = 100;
        Int32 _div = 0xFFFF;
        Int32 _shift = 0;
        /// <summary>
        /// One suffix per band, read by index 0 to 4 in ShowControl.
        /// </summary>
        String[] _text = new String[5] { "!-", "-", "", "+", "!+" };
        /// <summary>
        /// Band bounds on a 0 to 100 percent scale, ascending; six bounds enclose five bands, one
        /// per brush in scalestate.
        /// </summary>
        Double[] _apstate = new Double[6] { 0.0, 20.0, 30.0, 40.0, 50.0, 100.0 };
        Brush[] scalestate = { Brushes.Blue, Brushes.SkyBlue, Brushes.ForestGreen, Brushes.Yellow, Brushes.Red };


        /**********************************************************************************/
        /*** Serialize data object                                                      ***/
        /**********************************************************************************/
        public new object[] SerializeObject()
        {
            // Slots 10 to 16 and 30 carry this class's settings; the derived coefficients are not
            // stored, so DeserializeObject recomputes them.
            object[] data = base.SerializeObject();
            data[10] = _text;
            data[11] = _apstate;
            data[12] = _phymin;
            data[13] = _phymax;
            data[14] = _appmin;
            data[15] = _appmax;
            data[16] = _digits;
            data[30] = _apstate;
            return data;
        }

        /**********************************************************************/
        /*** Remove User control from view                                  ***/
        /*** Deserialize data object                                        ***/
        /*** Add User control                                               ***/
        /**********************************************************************/
        public new void DeserializeObject(object[] so)
        {
            uc.Unwire();
            uc.Visible = false;
            _text = (String[])so[10];
            _apstate = (Double[])so[11];
            _phymin = (Double)so[12];
            _phymax = (Double)so[13];
            _appmin = (Int32)so[14];
            _appmax = (Int32)so[15];
            // A slot 16 that does not unbox to Int32 keeps the current digit count.
            try {
                _digits = (Int32)so[16];
            } catch {};
            _apstate = (Double[])so[30];
            base.DeserializeObject(so);
            // Must follow the reading of the range fields, since the multiplier, divider and shift
            // come only from them.
            ChangeParameters();
            uc.Visible = true;
            uc.Wire();
        }


        public override void ShowControl()
        {
            String str;
            Boolean _err = false;
            String sep = System.Globalization.NumberFormatInfo.CurrentInfo.NumberDecimalSeparator;
            // The bands are on the 0..100 scale, so the value is taken as a percent of the range.
            double percent = (_phyval - _phymin) / (_phymax - _phymin) * 100;

            str = Math.Round(_phyval, _digits).ToString();
            // Pads whole numbers with a decimal part in the culture's decimal separator; "5" with
            // 1 digit becomes "5,0" where the separator is a comma.
            if (str.IndexOf(sep) < 0)
                str += sep.PadRight((_digits + sep.Length), '0');

            // With the default bounds 0, 20, 30, 40, 50, 100: 15 percent is low and an error, 25
            // takes text[1], 35 takes text[2], 45 takes text[3], and 55 is high and an error. The
            // first and last bounds are not tested here; they only end the drawn scale.
            if (percent < _apstate[1])
            {
                _err = true;
                uc.Text = str + _text[0];
            }
            else if (percent < _apstate[2])
                uc.Text = str + _text[1];
            else if (percent > _apstate[4])
            {
                _err = true;
                uc.Text = str + _text[4];
            }
            else if (percent > _apstate[3])
            {
                _err = false;
                uc.Text = str + _text[3];
            }
            else
                uc.Text = str + _text[2];
            _error = _err;
            uc.Refresh();
        }


        /*** Constructor ***/
        public TPLC_Value(ScrBoard pg, bool show)
            : base(pg, show)
        {
            _appval = 0;
            _page = 0;
            _type = "TStaticText";
            Int32 i = 0;
            // Counts the page's existing TStaticText elements to number the name; with two present
            // it becomes StaticText_2.
            foreach (CBase ucb in pg.atcb)
            {
                if (ucb.Внутренний_Тип == "TStaticText")
                    i++;
            }
            _name = "StaticText_" + i;
            _enabled = false;
            // Draws the dial on every repaint of the control.
            uc.Paint += new PaintEventHandler(uc_Paint);
        }

        /*** Create points table and coefficients of reference table ***/
        public void ChangeParameters()
        {
            // Both ranges are truncated to whole numbers. With physical 10 to 110 and hardware 0
            // to 65535, mul is 100, div is 65535 and shift is 10 / 100 * 65535 = 6553, so raw 0
            // scales to about 10.0, the physical minimum.
            Double mul = _phymax - _phymin;
            Int32 div = _appmax - _appmin;
            _mul = (Int32)(mul);
            _div = (Int32)(div);
            _shift = (Int32)(_phymin / mul * div);
        }

        /*** Physical value ***/
        [Description("Значение"), Category("Base.2A")]
        public Double AppValue
        {
            get { return _phyval; }
            set { _phyval = value; }
        }

        /*** Text for state ***/
        [Description("Массив текстов "), Category("Base.2A")]
        public String[] Texts
        {
            get { return _text; }
            set { _text = value; }
        }

        /*** Scale for state ***/
        [Description("Массив шкал "), Category("Base.2A")]
        public Double[] Scales
        {
            get { return _apstate; }
            set { _apstate = value; }
        }

 
        [Description("Минимальное значение аппаратное"), Category("Base.2A.Обработка")]
        public Int32 AppMin
        {
            get { return _appmin; }
            set 
            { 
                _appmin = value;
                ChangeParameters();
            }
        }

        [Description("Максимальное значение аппаратное"), Category("Base.2A.Обработка")]
        public Int32 AppMax
        {
            get { return _appmax; }
            set
            {
                _appmax = value;
                ChangeParameters();
            }
        }

        [Description("Минимальное значение физическое"), Category("Base.2A.Обработка")]
        public Double PhyMin
        {
            get { return _phymin; }
            set 
            {
                _phymin = value;
                ChangeParameters();
            }
        }

        [Description("Максимальное значение физическое"), Category("Base.2A.Обработка")]
        public Double PhyMax
        {
            get { return _phymax; }
            set 
            {
                _phymax = value;
                ChangeParameters();
            }
        }

        [Description("Количество цифр после запятой"), Category("Base.2A.Обработка")]
        public Int32 Digits
        {
            get { return _digits; }
            set { _digits = value; }
        }

        [Description("Сдвиг"), Category("Base.2A.Обработка")]
        public Int32 Shift
        {
            get { return _shift; }
        }

        [Description("Множитель"), Category("Base.2A.Обработка")]
        public Int32 Multiplier
        {
            get { return _mul; }
        }

        [Description("Делитель"), Category("Base.2A.Обработка")]
        public Int32 Divider
        {
            get { return _div; }
        }

        /*** Current state of reference table ***/
        [Description("Значение"), Category("Base.2A.Обработка")]
        public Int32 AppValueInt
        {
            get { return _appval; }
            set
            {
                _appval = value;
                // Shifting first moves older readings up before the new one lands at index 0.
                ShiftAppvals();
                // Raw input is clamped to AppMax and taken from AppMin before scaling. Example: raw
                // 32768 with mul 100, div 65535 gives about 50.0.
                apvals[0] = (Double)(Math.Min(_appval, _appmax) - _appmin + _shift) * _mul / _div;
                // Weights the newest three readings 1/4, 1/2 and 1/4: readings 40, 50, 60 give (20
                // + 50 + 30) / 2 = 50. Slots start at 0, so a first reading of 50 shows 12.5. Only
                // the upper end is clamped: a raw value below AppMin gives a value below PhyMin.
                _phyval = Math.Round((apvals[0] / 2 + apvals[1] + apvals[2] / 2) / 2, _digits);
            }
        }

        void ShiftAppvals()
        {
            for (int i = (apvals.Length - 1); i > 0; i--)
                apvals[i] = apvals[i - 1];
        }


        /*** Redraw user control ***/
        private void uc_Paint(Object sender, PaintEventArgs e)
        {
            Graphics g = e.Graphics;
            Rectangle r = uc.Bounds;
            Int32 height = Math.Max(r.Height, 1);
            Int32 width = r.Width;
            float[] scale_point = new float[6];
            float[] scale_arc_point = new float[11];
            double appval = ((_phyval - _phymin) / (_phymax - _phymin) * 100);
    
            // The radius is half the smaller side less 4 pixels, used for both axes so the dial is
            // a circle.
            Int32 w1 = Math.Min(width/2, height/2)-4, w2 = w1;

            //рисование шкалы
            for (int i = 0; i < 6; i++)
            {
                // Maps a percent bound to degrees: 0 gives 135 and 100 gives 405, clockwise on
                // screen, so the scale sweeps 270 degrees. Each band is drawn from the previous
                // bound in the next brush.
                scale_point[i] = 135f + (float)(_apstate[i] * 2.7);
                if (i > 0)
                    using (Pen pen = new Pen(scalestate[i - 1], 5))
                        e.Graphics.DrawArc(pen, width / 2 - w1, height / 2 - w2, 2 * w1, 2 * w2, scale_point[i - 1], scale_point[i] - scale_point[i - 1]);
            }

            //рисование отметок шкалы
            StringFormat strFormat = new StringFormat(StringFormat.GenericDefault);
            String itemval;
            double otherval;
            for (int i = 0; i < 11; i++)
            {
                // Eleven ticks, 27 degrees apart from 45 down to -225, match the arc's ends: tick
                // 10, at 135 degrees, carries the physical minimum and tick 0, at 45, the maximum.
                scale_arc_point[i] = (float)((45 - (i * 27)) * (Math.PI / 180));
                e.Graphics.DrawLine(Pens.Black, (width / 2) + (float)((w1 - 8) * Math.Cos(scale_arc_point[i])), (height / 2) + (float)((w2 - 8) * Math.Sin(scale_arc_point[i])), (width / 2) + (float)((w1 + 2) * Math.Cos(scale_arc_point[i])), (height / 2) + (float)((w2 + 2) * Math.Sin(scale_arc_point[i])));
                // Labels on the right half end at their tick, those on the left start at it, and
                // the top one, tick 5, is centred.
                if (i > 5)
                    strFormat.Alignment = StringAlignment.Near;
                else if (i < 5)
                    strFormat.Alignment = StringAlignment.Far;
                else
                    strFormat.Alignment = StringAlignment.Center;
                itemval = "";
                // Tick labels step by a tenth of the physical range: 0 to 100 gives 100, 90, down
                // to 0.
                otherval = _phymin + Math.Round((10 - i) * ((_phymax - _phymin) / 10), _digits);
                itemval = otherval.ToString();
                e.Graphics.DrawString(itemval, panel.Font, Brushes.Black, new Point((width / 2) + (int)((w1 - 8) * Math.Cos(scale_arc_point[i])), (height / 2) + (int)((w2 - 8) * Math.Sin(scale_arc_point[i]))), strFormat);
            }
            strFormat.Dispose();

            //рисование стрелки
            double ang1 = (135.0 + (appval * 2.7)) * (Math.PI / 180);
            // The needle tip lies on ang1, the scale angle of the value. ang2 and ang3, 90 degrees
            // either side, place the base corners 5 pixels from the centre, and p_arrow3 makes a
            // tail 10 pixels behind it.
            double ang2 = (45.0 + (appval * 2.7)) * (Math.PI / 180);
            double ang3 = (225.0 + (appval * 2.7)) * (Math.PI / 180);
            int w1_arrow = 5;
            Point p_arrow0 = new Point((int)((width / 2) + w1_arrow * Math.Cos(ang2)), (int)((height / 2) + w1_arrow * Math.Sin(ang2)));
            Point p_arrow1 = new Point((int)((width / 2) + w1 * Math.Cos(ang1)), (int)((height / 2) + w2 * Math.Sin(ang1)));
            Point p_arrow2 = new Point((int)((width / 2) + w1_arrow * Math.Cos(ang3)), (int)((height / 2) + w1_arrow * Math.Sin(ang3)));
            Point p_arrow3 = new Point((int)((width / 2) - 2 * w1_arrow * Math.Cos(ang1)), (int)((height / 2) - 2 * w1_arrow * Math.Sin(ang1)));
            GraphicsPath gp;
            gp = new System.Drawing.Drawing2D.GraphicsPath();
            gp.AddLine(p_arrow0, p_arrow1);
            gp.AddLine(p_arrow1, p_arrow2);
            gp.AddLine(p_arrow2, p_arrow3);
            g.FillPath(Brushes.Black, gp);
            gp.Dispose();
        }
    }
}
