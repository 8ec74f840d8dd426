/*
 * Designer element for a trend display. It keeps its settings in a TGraph_Panel and exposes them
 * to the property grid through the typed properties below, which convert between editor values and
 * the panel's stored form: an octal address, a clamped zone and a coded data type. The constructor
 * picks the lowest tab order not yet used by another trend, builds the panel and sets defaults.
 * PutGraph draws a preview into the dot cache of the base control uc: two axes, two sample time
 * labels and the axis name. It runs on every paint of uc, so a setter only has to invalidate uc to
 * refresh the preview.
 */
using System;
using System.Data;
using System.Windows.Forms;
using System.Xml.Serialization;
using System.ComponentModel;
using PPLC_Designer.Project_Body;
using System.Drawing;
using System.Text;

namespace PPLC_Designer.Page
{
    public class TGraph : TStaticText, IBase 
    {
        /// <summary>
        /// Always reports blue and discards assignments; UControl paints set dots with this colour.
        /// </summary>
        [Browsable(false)]
        public Color cColor
        {
            get { return Color.Blue; }
            set { }        
        }
        /// <summary>
        /// Hidden from the property grid; reads and writes pass straight to the base Text.
        /// </summary>
        [Browsable(false)]
        public new string Text
        {
            get { return base.Text ; }
            set { base.Text = value; }
        }
        /// <summary>
        /// Тип_Данных maps these values to the codes stored in Graph.DataType, so renumbering them
        /// changes the stored codes.
        /// </summary>
        public enum DataType:int
        {
            Байт=0,
            Слово=1,
            Двойное_слово=2,
            Байт_со_знаком=3,
            Слово_со_знаком=4,
            Двойное_слово_со_знаком=5,
            Float=6,
        }
        public enum Да_Нет
        {
            Нет = 0,
            Да = 1
        }

        public TGraph_Panel Graph;
        public System.Windows.Forms.PropertyGrid propertyGrid;

        public TGraph(ScrBoard pg, bool show)
            : base(pg, show)
        {
            _type = "TGraph";
            // Counts the trends already on the board and only feeds the default name, e.g. two
            // existing trends give TGraph_2.
            int All_TGraph = 0;
            int P_Number = 0;
            propertyGrid = pg.PropertyWindow.propertyGrid;
            foreach (CBase b in pg.atcb)
                if (b.Внутренний_Тип == "TGraph")
                    All_TGraph++;
            // Makes full passes over the board, bumping P_Number whenever some trend already holds
            // it, until a pass finds no match. This yields the smallest unused number, e.g.
            // existing orders 1 and 0 give 2 after three passes.
            bool stop = true;
            while (stop)
            {
                stop = false;
                foreach (CBase b in pg.atcb)
                    if (b.Внутренний_Тип == "TGraph" && ((TGraph)b).Порядковый_номер == P_Number)
                    {
                        P_Number++;
                        stop = true;
                    }
            }
            _name = "TGraph_" + All_TGraph;
            _enabled = false;
            _sizable = true;
            // Graph must exist before Адрес and the later settings are assigned, because their
            // setters write into it.
            Graph = new TGraph_Panel();
            Адрес = "4000";
            Graph.Width = 40;
            Graph.Height = 30;
            // A new trend starts at the size set above, its axes already in the dots.
            cSize = new Size(Graph.Width, Graph.Height);
            // PutGraph reads cSize, so it can only run after the size is set.
            PutGraph();
            Graph.Period = 5;
            Тип_Данных = TGraph.DataType.Float;
            Зона_Flash = 0;
            Graph.AxName = "ppm";
            Graph.MaxScale = 100;
            // Redraws the preview on each paint, so setters only need to invalidate uc.
            uc.Paint += new PaintEventHandler(uc_Paint);
            Graph.TabOrder = (byte)P_Number;
        }
        /// <summary>
        /// Font index 0 is passed on in place of aFont, and the text is cleared after the base
        /// rebuild.
        /// </summary>
        public new void ReCreate(int aX, int aY, int aW, int aH, int aFont)
        {
            base.ReCreate(aX, aY, aW, aH, 0);
            this._text = "";
        }
        public void PutGraph()
        {
            _text = "---";
            uc.ucVFD_Font.Clear_Cache();
            Size S = cSize;
            // Horizontal axis 7 dots above the bottom across the full width; for the default 40x30
            // it runs along row 23 from column 0 to 39.
            uc.ucVFD_Font.Line_Cache(0, S.Height-7, S.Width-1, S.Height-7);
            // Vertical axis at column 1, from the top down to the row of the horizontal axis.
            uc.ucVFD_Font.Line_Cache(1, 0,1, S.Height-7);
            uc.ucVFD_Font.CurentFont = 0;
            string s = "12:34";
            // Labels are encoded with code page 1251 because the font routines take bytes.
            byte[] bs = Encoding.GetEncoding(1251).GetBytes(s);
            uc.ucVFD_Font.TextOut_Cache(0, (byte)(S.Height - 5), bs);
            s = "13:34";
            bs = Encoding.GetEncoding(1251).GetBytes(s);
            // The second label is measured so it ends one dot before the right edge, at x = width
            // - length - 1.
            int x = uc.ucVFD_Font.TextLength(bs);
            uc.ucVFD_Font.TextOut_Cache((byte)(S.Width - x-1), (byte)(S.Height - 5), bs);
            bs= Encoding.GetEncoding(1251).GetBytes(Graph.AxName);
            uc.ucVFD_Font.TextOut_Cache(3, 0, bs);       
        }

        private void uc_Paint(object sender, PaintEventArgs e)
        {
            PutGraph();
        }

        [Category( "Тип" )]
        [Description( "Тренд" )]
        public override string Тип_Элемента
        {
            get{ return "Тренд"; }
        }
        [Category( "Контроллер" ) ]
        [Description( "Адрес значения в контроллере(восьмиричный)" ) ]
        public string Адрес
        {
            get
            {
                // Graph.Adres is shown as an octal string; the default "4000" is stored as 2048.
                return Convert.ToString(Graph.Adres, 8);
            }
            set
            {
                // Text holding characters other than 0-7 makes Convert throw, and then Graph.Adres
                // is not changed.
                Graph.Adres = Convert.ToUInt32(value, 8);
            }
        }
        [Category( "Контроллер" ) ]
        [Description( "Период снятия данного" ) ]
        public byte Период
        {
            get
            {
                return Graph.Period;
            }
            set
            {
                Graph.Period = value;
            }
        }
        [Category( "Память Flash" ) ]
        [Description( "Зона памяти параметар во Flash 0..2 (Всего пока только 3)" ) ]
        public byte Зона_Flash
        {
            get
            {
                return Graph.MemStoryZone;
            }
            set
            {
                // Values above 2 are clamped to 2, so only zones 0..2 are ever stored.
                if (value > 2)
                    value = 2;
                Graph.MemStoryZone = value;
            }
        }
        [Category( "Контроллер" ) ]
        [Description( "Размер в байтах 1,2,4 " ) ]
        public DataType Тип_Данных
        {
            get
            {
                // Reverses the setter: 12 is Float, codes 3-5 give 0-2 and codes 9-11 give 3-5.
                // For example, code 10 returns 4 (Слово_со_знаком).
                if (Graph.DataType == 12)
                    return DataType.Float;
                return Graph.DataType < 9 ? (DataType)(Graph.DataType - 3) : (DataType)(Graph.DataType - 6);
            }
            set
            {
                // Float is stored as 12, values 0-2 as 3-5 and values 3-5 as 9-11; e.g.
                // Байт_со_знаком (3) becomes 9.
                Graph.DataType = value == DataType.Float ? (byte)12 : (int)value < 3 ? (byte)((int)value + 3) : (byte)((int)value + 6);
            }
        }
        [Category( "Индикация" ) ]
        [Description( "Символ отображаемого парамета по Z" ) ]
        public string Имя_Параметра
        {
            get { return Graph.AxName; }
            set
            {
                // Names longer than three characters keep only their first three, e.g. "temp"
                // becomes "tem". Invalidating uc then redraws the label through PutGraph.
                if (value.Length > 3)
                    value = value.Substring(0, 3);
                Graph.AxName = value;
                uc.Invalidate();
            }
        }
        [Category( "Индикация" ) ]
        [Description( "Максимум шкалы (0 - авторасчет)" ) ]
        public float Маx_Шкалы
        {
            get { return Graph.MaxScale; }
            set { Graph.MaxScale = value; }
        }
        [Category( "Порядковый номер при переборе" ) ]
        [Description( "Последовательность выбора очередного поля редактирования" ) ]
        public byte Порядковый_номер
        {
            get
            {
                // The constructor compares this value across trends when it chooses a new trend's
                // number.
                return Graph.TabOrder;
            }
            set
            {
                Graph.TabOrder = value;
            }
        }

        [Category( "Масштабирование" ) ]
        [Description( "Коэффициент масштабирования" ) ]
        public float Коэффициент
        {
            get { return Graph.kofA; }
            set { Graph.kofA = value; }
        }
        [Category( "Масштабирование" ) ]
        [Description( "Смещение при масштабировании" ) ]
        public float Смещение
        {
            get { return Graph.kofC; }
            set { Graph.kofC = value; }
        }
        public void FillData(TGraph_Panel GP)
        {
            // Replaces Graph with a panel built from GP, so every property above reads and writes
            // the new panel from here on.
            Graph = new TGraph_Panel(GP);
        }
    }
}
