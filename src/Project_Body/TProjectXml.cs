/*
 * Holds the panel project model and turns it into two forms: an XML project file and a flat byte
 * image for the controller. Each panel item class has public fields, a writer that emits them as
 * attributes of the current XML element, a constructor that reads them back from those attributes,
 * and a GetBytes that packs them at fixed offsets. TProjectXml owns the passwords, the alarms and
 * the ordered Pages list; SaveProject and LoadProject walk these sections in the same order, and
 * GetBytes joins their images behind a header, an offset table and a checksum. Jump-vector entries
 * (TTableVec) store a page UID and turn it into a page position through
 * PPLC_SolutionExplorer.ProjectXml each time they are shown or packed, so that instance must hold
 * the current Pages.
 */
using System;
using System.Windows.Forms;
using System.IO;
using System.Text;
using System.Xml;
using System.Xml.Serialization;
using System.ComponentModel;
using PPLC_Designer.ProjectProperty;
using System.Collections;
using System.Globalization;
using WeifenLuo.WinFormsUI.Docking;

namespace PPLC_Designer.Project_Body
{
    /// <summary>
    /// Numeric edit field on a panel page. Its XML form stores Adres as octal text and the floats
    /// as culture-invariant text; its byte form is a fixed 32-byte record.
    /// </summary>
    public class TEditData_Panel : XmlBase
    {
        public uint Adres;
        public float Value;
        public float Min;
        public float Max;
        public byte SystemNum;
        public Byte Tip;
        public byte Width;
        public byte Point;
        public byte X;
        public byte Y;
        public byte Font;
        public byte TabOrder;
        public float kofA;
        public float kofC;

        /// <summary>
        /// Copies each argument to the field of the same name with no range checks; the caller
        /// supplies all 14 values in one call.
        /// </summary>
        public void SetValues(uint aAdres, float aValue, float aMin, float aMax, byte aSystemNum, byte aTip, byte aWidth, byte aPoint, byte aX, byte aY, byte aFont, byte aTabOrder, float akofA, float akofC)
        {
            Adres = aAdres;
            Value = aValue;
            Min = aMin;
            Max = aMax;
            SystemNum = aSystemNum;
            Tip = aTip;
            Width = aWidth;
            Point = aPoint;
            X = aX;
            Y = aY;
            Font = aFont;
            TabOrder = aTabOrder;
            kofA = akofA;
            kofC = akofC;
        }
        /// <summary>
        /// Copies every field one by one. All of them are value types, so the copy shares nothing
        /// with ED; base-class state from XmlBase is not copied.
        /// </summary>
        public TEditData_Panel(TEditData_Panel ED)
        {
            Adres = ED.Adres;
            Value = ED.Value;
            Min = ED.Min;
            Max = ED.Max;
            SystemNum = ED.SystemNum;
            Tip = ED.Tip;
            Width = ED.Width;
            Point = ED.Point;
            X = ED.X;
            Y = ED.Y;
            Font = ED.Font;
            TabOrder = ED.TabOrder;
            kofA = ED.kofA;
            kofC = ED.kofC;
        }
        /// <summary>
        /// Packs the fields at fixed offsets: Adres 0-3, Value 4-7, Min 8-11, Max 12-15, the eight
        /// byte fields 16-23 in declaration order, kofA 24-27, kofC 28-31. Multi-byte values come
        /// from BitConverter, so they use the machine's byte order. Every one of the 32 bytes is
        /// written.
        /// </summary>
        public byte[] GetBytes()
        {
            byte[] ret = new byte[32];
	        Array.ConstrainedCopy(BitConverter.GetBytes(Adres),0,ret,0,4);            
	        Array.ConstrainedCopy(BitConverter.GetBytes(Value),0,ret,4,4);            
	        Array.ConstrainedCopy(BitConverter.GetBytes(Min),0,ret,8,4);            
	        Array.ConstrainedCopy(BitConverter.GetBytes(Max),0,ret,12,4);            
	        ret[16] = SystemNum ;            
	        ret[17] = Tip ;            
	        ret[18] = Width ;            
	        ret[19] = Point ;            
	        ret[20] = X ;            
	        ret[21] = Y ;            
	        ret[22] = Font ;            
	        ret[23] = TabOrder ;
            Array.ConstrainedCopy(BitConverter.GetBytes(kofA), 0, ret, 24, 4);            
            Array.ConstrainedCopy(BitConverter.GetBytes(kofC), 0, ret, 28, 4);
	        return ret;
        }
        public void XmlToStreem(XmlTextWriter xmlOut) 
        {
            // Adres is written as octal text, for example 4096 becomes "10000", and the reader
            // parses it back with base 8.
            xmlOut.WriteAttributeString("Adres", Convert.ToString(Adres, 8));
            // Floats are written with a decimal point in any culture; the readers also take the
            // decimal comma of files saved under a decimal-comma culture.
            xmlOut.WriteAttributeString("Value", Value.ToString(CultureInfo.InvariantCulture));  
            xmlOut.WriteAttributeString("Min", Min.ToString(CultureInfo.InvariantCulture));  
            xmlOut.WriteAttributeString("Max", Max.ToString(CultureInfo.InvariantCulture));  
            xmlOut.WriteAttributeString("SystemNum", SystemNum.ToString());
            xmlOut.WriteAttributeString("Tip", Tip.ToString());
            xmlOut.WriteAttributeString("Width", Width.ToString());
            xmlOut.WriteAttributeString("Point", Point.ToString());              
            xmlOut.WriteAttributeString("X", X.ToString());              
            xmlOut.WriteAttributeString("Y", Y.ToString());              
            xmlOut.WriteAttributeString("Font", Font.ToString());              
            xmlOut.WriteAttributeString("TabOrder", TabOrder.ToString());              
            xmlOut.WriteAttributeString("kofA", kofA.ToString(CultureInfo.InvariantCulture));
            xmlOut.WriteAttributeString("kofC", kofC.ToString(CultureInfo.InvariantCulture));
        }
        /// <summary>
        /// Reads the attributes of the element the reader is positioned on and does not move the
        /// reader. A missing byte attribute gives 0, because Convert.ToByte returns 0 for null,
        /// while a value above 255 throws OverflowException.
        /// </summary>
        public TEditData_Panel(XmlTextReader xmlIn)
        {
            // The base-8 parse mirrors XmlToStreem, so a digit 8 or 9 in the attribute throws
            // FormatException.
            Adres = Convert.ToUInt32(xmlIn.GetAttribute("Adres"), 8);
            Value = SToF(xmlIn.GetAttribute("Value"));
            Min = SToF(xmlIn.GetAttribute("Min"));
            Max = SToF(xmlIn.GetAttribute("Max"));
            SystemNum = Convert.ToByte(xmlIn.GetAttribute("SystemNum"));
            Tip = Convert.ToByte(xmlIn.GetAttribute("Tip"));
            Width = Convert.ToByte(xmlIn.GetAttribute("Width"));
            Point = Convert.ToByte(xmlIn.GetAttribute("Point"));            
            X = Convert.ToByte(xmlIn.GetAttribute("X"));            
            Y = Convert.ToByte(xmlIn.GetAttribute("Y"));            
            Font = Convert.ToByte(xmlIn.GetAttribute("Font"));            
            TabOrder = Convert.ToByte(xmlIn.GetAttribute("TabOrder"));
            // If parsing throws, the thread culture is switched to en-US
            // for good and the read is retried. Every later culture-dependent conversion on this
            // thread, in any code, then uses en-US. If the retry also fails, the exception leaves
            // the constructor.
            try
            {
                kofA = SToF(xmlIn.GetAttribute("kofA"));
                kofC = SToF(xmlIn.GetAttribute("kofC"));
            }
            catch(Exception)
            {
                System.Threading.Thread.CurrentThread.CurrentCulture = new System.Globalization.CultureInfo("en-US");
                kofA = Convert.ToSingle(xmlIn.GetAttribute("kofA"));
                kofC = Convert.ToSingle(xmlIn.GetAttribute("kofC"));
            }
        }
        public TEditData_Panel()
        {
        }
    }

    /// <summary>
    /// Graph item on a panel page with an axis-name text. Its byte form is 28 bytes, and four of
    /// them are set aside for the encoded AxName.
    /// </summary>
    public class TGraph_Panel : XmlBase
    {
        public uint Adres;
        public byte X;
        public byte Y;
        public byte Width;
        public byte Height;
        public byte Period;
        public byte DataType;
        public byte MemStoryZone;
        public byte TabOrder;
        public float MaxScale;
        public string AxName;
        public float kofA;
        public float kofC;        

        public void SetValues(uint aAdres, byte aX, byte aY, byte aWidth, byte aHeight, byte aPeriod, 
            byte aDataType, byte aMemStoryZone, byte aTabOrder, float aMaxScale, string aAxName, float akofA, float akofC)
        {
            Adres = aAdres;
            X = aX;
            Y = aY;
            Width = aWidth;
            Height = aHeight;
            Period = aPeriod;
            DataType = aDataType;
            MemStoryZone = aMemStoryZone;
            TabOrder = aTabOrder;
            MaxScale = aMaxScale;
            AxName = "ppm";
            kofA = akofA;
            kofC = akofC;
        }
        public TGraph_Panel(TGraph_Panel ED)
        {
            Adres = ED.Adres;
            X = ED.X;
            Y = ED.Y;
            Width = ED.Width;
            Height = ED.Height;
            Period = ED.Period;
            DataType = ED.DataType;
            MemStoryZone = ED.MemStoryZone;
            TabOrder = ED.TabOrder;
            MaxScale = ED.MaxScale;
            AxName = ED.AxName;
            kofA = ED.kofA;
            kofC = ED.kofC;
        }
        /// <summary>
        /// Layout: Adres 0-3, the eight byte fields 4-11, MaxScale 12-15, AxName 16-19, kofA 20-23,
        /// kofC 24-27.
        /// </summary>
        public byte[] GetBytes()
        {
            byte[] ret = new byte[28];
            byte[] Byte_AxName;
	        Array.ConstrainedCopy(BitConverter.GetBytes(Adres),0,ret,0,4);            
	        ret[4] = X;
	        ret[5] = Y;
	        ret[6] = Width;
	        ret[7] = Height;            
	        ret[8] = Period;            
	        ret[9] = DataType;
            ret[10] = MemStoryZone;
            ret[11] = TabOrder;
            Array.ConstrainedCopy(BitConverter.GetBytes(MaxScale), 0, ret, 12, 4);
            // Bytes 16-19 are preset to 65,0,0,0 and then overwritten from byte 16 by the encoded
            // AxName. With the default "ppm" (3 bytes), bytes 16-18 hold the name and byte 19
            // keeps its 0. An empty AxName leaves the 65 in place.
            ret[16] = 65;
            ret[17] = 00;
            ret[18] = 00;
            ret[19] = 00;
            // Code page 1251 gives one byte per character. A null AxName throws here. A name of 5
            // to 12 bytes runs into bytes 20-27 and is then overwritten by kofA and kofC, while
            // more than 12 bytes makes ConstrainedCopy throw ArgumentException.
            Byte_AxName = System.Text.Encoding.GetEncoding(1251).GetBytes(AxName);
            Array.ConstrainedCopy(Byte_AxName, 0, ret, 16, Byte_AxName.Length);            
            Array.ConstrainedCopy(BitConverter.GetBytes(kofA), 0, ret, 20, 4);
            Array.ConstrainedCopy(BitConverter.GetBytes(kofC), 0, ret, 24, 4);
	        return ret;
        }
        /// <summary>
        /// Writes the same fields as attributes of the current element. AxName.ToString() throws
        /// when AxName is null, which can happen after reading a file that lacks that attribute.
        /// </summary>
        public void XmlToStreem(XmlTextWriter xmlOut)
        {
            xmlOut.WriteAttributeString("Adres", Convert.ToString(Adres, 8));
	        xmlOut.WriteAttributeString("X", X.ToString());
            xmlOut.WriteAttributeString("Y", Y.ToString());
            xmlOut.WriteAttributeString("Width", Width.ToString()); 
            xmlOut.WriteAttributeString("Height", Height.ToString());
            xmlOut.WriteAttributeString("Period", Period.ToString()); 
            xmlOut.WriteAttributeString("DataType", DataType.ToString()); 
            xmlOut.WriteAttributeString("MemStoryZone", MemStoryZone.ToString()); 
            xmlOut.WriteAttributeString("TabOrder", TabOrder.ToString()); 
            xmlOut.WriteAttributeString("MaxScale", MaxScale.ToString(CultureInfo.InvariantCulture));
            xmlOut.WriteAttributeString("AxName", AxName.ToString());
            xmlOut.WriteAttributeString("kofA", kofA.ToString(CultureInfo.InvariantCulture));
            xmlOut.WriteAttributeString("kofC", kofC.ToString(CultureInfo.InvariantCulture));
        }
        /// <summary>
        /// Parses the attributes in the order the writer emits them. MaxScale and kofA/kofC each
        /// have their own try, so a failure in one group runs the en-US retry for that group alone.
        /// As in TEditData_Panel, the culture change stays on the thread afterwards.
        /// </summary>
        public TGraph_Panel(XmlTextReader xmlIn)
        {
            Adres = Convert.ToUInt32(xmlIn.GetAttribute("Adres"), 8);
            X = Convert.ToByte(xmlIn.GetAttribute("X"));            
            Y = Convert.ToByte(xmlIn.GetAttribute("Y"));            
            Width = Convert.ToByte(xmlIn.GetAttribute("Width"));            
            Height = Convert.ToByte(xmlIn.GetAttribute("Height"));            
            Period = Convert.ToByte(xmlIn.GetAttribute("Period"));            
            DataType = Convert.ToByte(xmlIn.GetAttribute("DataType"));
            MemStoryZone = Convert.ToByte(xmlIn.GetAttribute("MemStoryZone"));            
            TabOrder = Convert.ToByte(xmlIn.GetAttribute("TabOrder"));
            try
            {
                MaxScale = SToF(xmlIn.GetAttribute("MaxScale"));
            }
            catch (Exception)
            {
                System.Threading.Thread.CurrentThread.CurrentCulture = new System.Globalization.CultureInfo("en-US");
                MaxScale = Convert.ToSingle(xmlIn.GetAttribute("MaxScale"));
            }
            // GetAttribute returns null when the attribute is absent, so AxName can be null here,
            // unlike after the parameterless constructor.
            AxName = xmlIn.GetAttribute("AxName");
            try
            {
                kofA = SToF(xmlIn.GetAttribute("kofA"));
                kofC = SToF(xmlIn.GetAttribute("kofC"));
            }
            catch (Exception)
            {
                System.Threading.Thread.CurrentThread.CurrentCulture = new System.Globalization.CultureInfo("en-US");
                kofA = Convert.ToSingle(xmlIn.GetAttribute("kofA"));
                kofC = Convert.ToSingle(xmlIn.GetAttribute("kofC"));
            }
        }
        /// <summary>
        /// Only AxName gets a value; every other field starts at zero.
        /// </summary>
        public TGraph_Panel()
        {
            AxName = "ppm";
        }
    }

    /// <summary>
    /// Text label on a panel page with a byte Value and a Visible flag. Its text is packed in code
    /// page 1251 into a fixed 32-byte record.
    /// </summary>
    public class TStrData_Panel : XmlBase
    {
        public uint Adres;
        public Byte Value;        
        public byte Visible;
        public byte X;
        public byte Y;
        public byte Font;
        public String Text;

        public void SetValues(uint aAdres, byte aValue, byte aVisible, byte aX, byte aY, byte aFont, string aText)
        {            
            Adres = aAdres;
            Value = aValue;
            Visible = aVisible;
            X = aX;
            Y = aY;
            Font = aFont;
            Text = aText;
        }
        /// <summary>
        /// Layout: Adres 0-3, Value 4, Visible 5, X 6, Y 7, Font 8, text from 9. The text may use
        /// up to 23 bytes, and shorter text leaves the rest 0: "Pump" takes 9-12 and 13-31 stay 0.
        /// Text of 24 bytes or more throws ArgumentException, and a null Text throws during
        /// encoding.
        /// </summary>
        public byte[] GetBytes()
        {            
            byte[] TBit_Text = System.Text.Encoding.GetEncoding(1251).GetBytes(Text);
            byte[] ret = new byte[32];
	        Array.ConstrainedCopy(BitConverter.GetBytes(Adres),0,ret,0,4);            
            ret[4] = Value;            
            ret[5] = Visible;
            ret[6] = X;            
            ret[7] = Y;            
            ret[8] = Font;
            Array.ConstrainedCopy(TBit_Text, 0, ret, 9, TBit_Text.Length);            
	        return ret;
        }

        public void XmlToStreem(XmlTextWriter xmlOut)
        {
            xmlOut.WriteAttributeString("Adres", Convert.ToString(Adres, 8));
            xmlOut.WriteAttributeString("Value", Value.ToString());
            xmlOut.WriteAttributeString("Visible", Visible.ToString());
            xmlOut.WriteAttributeString("X", X.ToString());
            xmlOut.WriteAttributeString("Y", Y.ToString());
            xmlOut.WriteAttributeString("Font", Font.ToString());
            xmlOut.WriteAttributeString("Text", Text);
        }
        /// <summary>
        /// Text is null when the attribute is missing; each numeric attribute is parsed on its own
        /// and throws on bad input.
        /// </summary>
        public TStrData_Panel(XmlTextReader xmlIn)
        {
            Adres = Convert.ToUInt32(xmlIn.GetAttribute("Adres"), 8);            
            Value = Convert.ToByte(xmlIn.GetAttribute("Value"));
            Visible = Convert.ToByte(xmlIn.GetAttribute("Visible"));            
            X = Convert.ToByte(xmlIn.GetAttribute("X"));            
            Y = Convert.ToByte(xmlIn.GetAttribute("Y"));            
            Font = Convert.ToByte(xmlIn.GetAttribute("Font"));
            Text = (xmlIn.GetAttribute("Text"));            

        }
        public TStrData_Panel()
        {
        }
    }

    /// <summary>
    /// One entry of a jump vector. When the controller reports code Value, the panel goes to page
    /// Page. ID holds the target page's UID, and Page is worked out again from it through
    /// PPLC_SolutionExplorer.ProjectXml each time the entry is shown or packed, so moving pages
    /// keeps the link and deleted pages are detected.
    /// </summary>
    public class TTableVec : XmlBase
    {
        public Byte Value;
        public Byte Page;
        /// <summary>
        /// UID of the target page in TProjectXml.Pages, not its position.
        /// </summary>
        public int ID;
        string[] PageNames;
        string PageName;

        public TTableVec(Byte aValue, Byte aPage, PropertyGrid pg, TreeNode node)
            : base(pg, node)
        {
            Value = aValue;
            Page = aPage;
        }
        /// <summary>
        /// Returns {code, page position}. Page is first worked out again from ID. If that UID is
        /// gone (GetPageIndex gives 0xff), the user is warned and Page becomes PageNames.Length -
        /// 1, the placeholder slot: with 3 pages, PageNames has 4 entries and Page becomes 3.
        /// PageNames is the array cached by the last SetNodeText call or the last use of the
        /// На_страницу property.
        /// </summary>
        public byte[] GetBytes()
        {
            Page = PPLC_SolutionExplorer.ProjectXml.GetPageIndex(ID);
            if (Page == 0xff)
            {
                PPLC_SolutionExplorer.m_outputWindow.OutputLine("В переходе ссылка на удаленную страницу.\n");
                MessageBox.Show("В переходе ссылка на удаленную страницу", "Внимание!!!");
                Page = (byte)(PageNames.Length - 1);
            }
            byte[] ret = new byte[2];
            ret[0] = Value;
            ret[1] = Page;
            return ret;
        }
        /// <summary>
        /// Saves the worked-out position in the Page attribute, not ID, and saves the code in hex,
        /// so 26 is written as "1a".
        /// </summary>
        public void XmlToStreem(XmlTextWriter xmlOut)
        {
            xmlOut.WriteAttributeString("Value", Convert.ToString(Value, 16));
            xmlOut.WriteAttributeString("Page", Page.ToString());
        }
         /// <summary>
         /// Sets both ID and Page to the saved position, with the code read as hex and the page
         /// read as decimal. This finds the right target only while the page at that position has
         /// the same number as its UID. T_User_Page_View numbers pages from the static counter that
         /// TProjectXml's constructor resets to 0, so pages loaded in order get UIDs 0, 1, 2.
         /// </summary>
         public TTableVec(XmlTextReader xmlIn, PropertyGrid pg, TreeNode node)
            : base(pg, node)
        {
            Value = Convert.ToByte(xmlIn.GetAttribute("Value"), 16);
            ID = Page = Convert.ToByte(xmlIn.GetAttribute("Page"));            
        }
         public TTableVec()
        {
        }
         public TTableVec(PropertyGrid pg)
             : base(pg)
        { }
        [Category("Тип")]
        [Description("При приеме из контроллера заданного, выполняется переход на указанную страницу")]
        public string Тип_Макроса
        {
            get { return "Переход по коду в контроллере"; }
        }        
        /// <summary>
        /// Refreshes the cached page names and this entry's tree label, for example "Переход Код:
        /// 1a; Стр: Main". A missing target shows a message box and points the entry at the
        /// placeholder name.
        /// </summary>
        public void SetNodeText()
        {
            PageNames = PPLC_SolutionExplorer.ProjectXml.GetPagesNameArray();
            Page = PPLC_SolutionExplorer.ProjectXml.GetPageIndex(ID);
            if (Page == 0xff)
            {
                PPLC_SolutionExplorer.m_outputWindow.OutputLine("В макросе ссылка на несуществующую страницу.\n");
                MessageBox.Show("В макросе ссылка на несуществующую страницу", "Внимание!!!");
                Page = (byte)(PageNames.Length - 1);
            }
            PageName = PageNames[Page];
            node.Text = "Переход Код: " + Код_Перехода + "; Стр: " + PageName;
        }
        [Category("Панель")]
        [Description("При обнаружении заданного кода перейти на страницу номер")]
        [TypeConverter(typeof(PagenameTypeConverter))]
        public string На_страницу
        {
            // Does the same lookup as SetNodeText but leaves the label alone. It runs each time
            // the PropertyGrid reads the value, so a dangling link can raise the message box on
            // every grid refresh.
            get
            {
                PageNames = PPLC_SolutionExplorer.ProjectXml.GetPagesNameArray();
                Page = PPLC_SolutionExplorer.ProjectXml.GetPageIndex(ID);
                if (Page == 0xff)
                {
                    PPLC_SolutionExplorer.m_outputWindow.OutputLine("В переходе ссылка на удаленную страницу.\n");
                    MessageBox.Show("В переходе ссылка на удаленную страницу", "Внимание!!!");
                    Page = (byte)(PageNames.Length - 1);
                }
                PageName = PageNames[Page];
                return PageName;
            }
            // Turns the chosen name into a UID with GetPageID and stores that UID. GetPageID
            // returns the first page with that text, so of two same-named pages the first is
            // always chosen. Picking the placeholder name gives -1 unless a page has that name,
            // which leads to 0xff and triggers the warning and fallback.
            set
            {
                Page = 0;
                PageNames = PPLC_SolutionExplorer.ProjectXml.GetPagesNameArray();
                ID = PPLC_SolutionExplorer.ProjectXml.GetPageID(value);
                Page = PPLC_SolutionExplorer.ProjectXml.GetPageIndex(ID);
                if (Page == 0xff)
                {
                    PPLC_SolutionExplorer.m_outputWindow.OutputLine("В переходе ссылка на несуществующую страницу.\n");
                    MessageBox.Show("В переходе ссылка на несуществующую страницу", "Внимание!!!");
                    Page = (byte)(PageNames.Length - 1);
                }
                PageName = PageNames[Page];
                node.Text = "Переход Код: " + Код_Перехода + "; Стр: " + PageName;
            }
        }
        [Category("Контроллер")]
        [Description("Код, при обнаружении которого выполняется переход(Шестнадцатиричный)")]
        public string Код_Перехода
        {
            get
            {
                return Convert.ToString(Value, 16);
            }
            // Parses hex: "1A" and "1a" both give 26, "100" throws OverflowException and non-hex
            // text throws FormatException, leaving Value as it was. The label uses the cached
            // PageName, which stays null until a page has been looked up.
            set 
            { 
                Value = Convert.ToByte(value, 16);
                node.Text = "Переход Код: " + Код_Перехода + "; Стр: " + PageName;
            }
        }
    }
    
    /// <summary>
    /// Jump vector of a page: a controller address plus a list of TTableVec code-to-page entries,
    /// packed as the address followed by two bytes per entry.
    /// </summary>
    public class TVectorPage_Panel : XmlBase
    {
        public uint Adres;
        /// <summary>
        /// Holds only TTableVec items; GetBytes casts each element in its foreach.
        /// </summary>
        public ArrayList TableVector = new ArrayList();        

        /// <summary>
        /// New entries start with code 0, position 0 and UID 0, so they point at the page with UID
        /// 0 until changed.
        /// </summary>
        public void Add(TreeNode node)
        {
            TableVector.Add(new TTableVec(0, 0, GetPropertyGrid(), node));
        }
        public void Insert(int Index, TreeNode node)
        {
            TableVector.Insert(Index, new TTableVec(0, 0, GetPropertyGrid(), node));
        }
        /// <summary>
        /// Creates a child tree node labelled with the entry's number, for example "Переход 2" for
        /// the third entry, using image index 19. It then reads the entry from the reader's current
        /// element and attaches the child under node.
        /// </summary>
        public void Add(XmlTextReader xmlIn, TreeNode node)
        {
            TreeNode child = new TreeNode("Переход " + TableVector.Count, 19, 19);
            TTableVec TV = new TTableVec(xmlIn, GetPropertyGrid(), child);
            
            node.Nodes.Add(child);

            TableVector.Add(TV);
        }
        public void Delete(int Index)
        {
            TableVector.RemoveAt(Index);
        }
        public TVectorPage_Panel(PropertyGrid pg) : base(pg) {}
        public TVectorPage_Panel() 
        {
        }
        /// <summary>
        /// Entries go into a 100-byte scratch array at 2 bytes each, so at most 50 fit; a 51st
        /// makes ConstrainedCopy throw. The result is Adres (4 bytes) followed by the used part, so
        /// 3 entries give 4 + 6 = 10 bytes. Each entry's GetBytes may warn about a dangling link
        /// and redirect it.
        /// </summary>
        public byte[] GetBytes()
        {
            byte[] ret = new byte[100];
            int Index = 0;
            foreach (TTableVec tv in TableVector)
            {
	            byte [] Temp = tv.GetBytes() ;	 
                Array.ConstrainedCopy(Temp, 0, ret, Index, Temp.Length);
                Index += Temp.Length;
            }
            byte[] macs = new byte[Index + 4];
            Array.ConstrainedCopy(BitConverter.GetBytes(Adres), 0, macs, 0, 4);
            Array.ConstrainedCopy(ret, 0, macs, 4, Index);

            return macs;
        }
        [Category("Тип")]
        [Description("Вектор переходов по байту в контроллере")]
        public string Тип_Макроса
        {
            get { return "Вектор"; }
        }
        [Category("Контроллер")]
        [Description("Адрес в контроллере содержаций байт кода, управляющий переходом(восьмиричный)")]
        public string Адрес
        {
            get { return Convert.ToString(Adres, 8); }
            set { Adres = Convert.ToUInt32(value, 8); }
        }
    }

    /// <summary>
    /// Wraps one user page with its title, its window-visibility flag and a UID taken from the
    /// static counter UID_Go. Jump vectors store this UID, not the page's position in Pages.
    /// </summary>
    public class T_User_Page_View
    {
        public String Text;
        public bool Visible;
        public Int32 UID;
        /// <summary>
        /// Shared by all instances. Each constructor takes the current value and increments it, and
        /// TProjectXml's constructor resets it to 0.
        /// </summary>
        static public Int32 UID_Go;
        public T_User_Page User_Page;
        /// <summary>
        /// Loading path: creates the page's tree node, lets T_User_Page read the page content from
        /// the reader, and opens a docked FormPage when Visible. Each visible page opened this way
        /// becomes CurrentPage, so after a load the last visible page is current.
        /// </summary>
        public T_User_Page_View(XmlTextReader xmlIn, String aText, bool aVisible, PPLC_SolutionExplorer SlExp)
        {
            Text = aText;
            Visible = aVisible;
            UID = UID_Go++;
            TreeNode tn = SlExp.NewTreePage(aText);

            User_Page = new T_User_Page(xmlIn, SlExp.PrGr, tn);
            if (Visible)
            {
                FormPage TmpWin = new FormPage(SlExp, this);
                TmpWin.Show(SlExp.mainForm.dockPanel);
                SlExp.CurrentPage = TmpWin;
            }
        }
        /// <summary>
        /// Empty page that is visible by default.
        /// </summary>
        public T_User_Page_View()
        {
            Text = "";
            Visible = true;
            UID = UID_Go++;
            User_Page = new T_User_Page();
        }
        /// <summary>
        /// Refreshes the label of every vector entry. TProjectXml must already hold the full Pages
        /// list, because each entry looks up its target there.
        /// </summary>
        public void CorrectVectorNodes()
        {
            foreach (TTableVec tv in User_Page.VectorPage.TableVector)
            {
                tv.SetNodeText();
            }
        }
    }
    [XmlRoot("Проект PPLC-01", Namespace = "http://www.vendor.example", IsNullable = false)]
    public class TProjectXml : XmlBase
    {
        /// <summary>
        /// Written into bytes 2-3 of the image built by GetBytes.
        /// </summary>
        public const Int32 MAGIC_WORD = 11941;
        public PPLC_SolutionExplorer SolutionExplorer;

        /// <summary>
        /// Resetting the shared UID counter makes pages created after this start at UID 0, so their
        /// UIDs follow load order.
        /// </summary>
        public TProjectXml(PPLC_SolutionExplorer aSolutionExplorer)
        {
            SolutionExplorer = aSolutionExplorer;
            T_User_Page_View.UID_Go = 0;
        }

        /// <summary>
        /// Returns the smallest UID of 0 or more that no page uses, starting the scan over after
        /// each bump. For UIDs {0, 1, 3} it steps 0 → 1 → 2, and 2 is free.
        /// </summary>
        private int GeneratePageUID()
        {
            bool f;
            int UID = 0;

            f = false;
            while (f == false)
            {
                f = true;
                foreach (T_User_Page_View UPV in Pages)
                {
                    if (UID == UPV.UID)
                    {
                        UID++;
                        f = false;
                        break;
                    }
                }
            }
            return UID;
        }
        /// <summary>
        /// Page titles in Pages order, without the placeholder.
        /// </summary>
        public string[] GetPagesNameArrayOK()
        {
            int Index = 0;
            string[] ListName = new string[Pages.Count];
       
            foreach(T_User_Page_View UPV in Pages)
            {
                ListName[Index] = UPV.Text;
                Index++;
            }
            return ListName;
        }
        /// <summary>
        /// Same as GetPagesNameArrayOK plus a trailing "Страница???" entry at index Pages.Count, so
        /// the array is one longer than Pages. Dangling jump links fall back to that slot.
        /// </summary>
        public string[] GetPagesNameArray()
        {
            int Index = 0;
            string[] ListName = new string[Pages.Count + 1];

            foreach (T_User_Page_View UPV in Pages)
            {
                ListName[Index] = UPV.Text;
                Index++;
            }
            ListName[Index] = "Страница???";
            return ListName;
        }
        /// <summary>
        /// Position of the page with the given UID in Pages. 255 means not found, and positions are
        /// counted in a byte.
        /// </summary>
        public byte GetPageIndex(Int32 aUID)
        {
            byte Index = 0;
            foreach (T_User_Page_View UPV in Pages)
            {
                if (aUID == UPV.UID)
                {
                    return Index;
                }
                Index++;
            }
            return 255;
        }
        /// <summary>
        /// UID of the first page whose title equals PageName by ordinal string comparison, or -1 if
        /// none does.
        /// </summary>
        public int GetPageID(string PageName)
        {
            foreach (T_User_Page_View UPV in Pages)
            {
                if (PageName == UPV.Text)
                {
                    return UPV.UID;
                }
            }
            return -1;
        }
        /// <summary>
        /// Builds the controller image: bytes 0-1 total length, 2-3 MAGIC_WORD, then a table of
        /// shorts (page count followed by each page's start offset), then the body, then a 2-byte
        /// checksum. The body is a 2-byte length plus the password bytes, a 2-byte length plus the
        /// alarm bytes, a 2-byte page count, and then each page's bytes. Table offsets count from
        /// the start of the body.
        /// </summary>
        public byte[] GetBytes()
        {
            // The body is put together here first; more than 16384 bytes makes a copy throw
            // ArgumentException.
            byte[] temp = new byte[16384];
            int Index = 0;
            byte[] page;

            byte[] Section_Bytes;
            Section_Bytes = Passwords.GetBytes();
            // The int length is cut to the first two bytes of BitConverter's output, which are the
            // low 16 bits on a little-endian machine.
            Array.ConstrainedCopy(BitConverter.GetBytes(Section_Bytes.Length), 0, temp, 0, 2);
            Array.ConstrainedCopy(Section_Bytes, 0, temp, 2, Section_Bytes.Length);
            Index = Section_Bytes.Length + 2;

            Section_Bytes = Alarms.GetBytes();
            Array.ConstrainedCopy(BitConverter.GetBytes(Section_Bytes.Length), 0, temp, Index, 2);
            Array.Copy(Section_Bytes, 0, temp, Index+2, Section_Bytes.Length);
            Index += Section_Bytes.Length + 2;

            Array.ConstrainedCopy(BitConverter.GetBytes(Pages.Count), 0, temp, Index, 2);
            Index += 2;

            //Прибавляет число страниц            
            short[] Lengths = new short[Pages.Count + 1];
            // Slot 0 holds the page count and slots 1..n hold the offsets, so the table has
            // Pages.Count + 1 shorts.
            Lengths[0] = (short)Pages.Count;

            int i = 1;
            foreach (T_User_Page_View UPV in Pages)
            {
                //Адрес начала  
                Lengths[i] = (short)Index;
                page = UPV.User_Page.GetBytes();
                Array.ConstrainedCopy(page, 0, temp, Index, page.Length);
                Index += page.Length;
                i++;
            }

            int LenL = Lengths.Length;
            // Size is the body plus the table plus 6 (length, magic word, checksum). A 92-byte
            // body with 2 pages gives 92 + 3*2 + 6 = 104, with the table at 4-9, the body at
            // 10-101 and the checksum at 102-103.
            byte[] retS = new byte[Index + (LenL) * 2 + 6];
            // A provisional length is written first. The checksum below is summed over it, and the
            // final length replaces it only afterwards, so moving that final write ahead of the
            // sum would change the checksum.
            Array.ConstrainedCopy(BitConverter.GetBytes(Index + 8), 0, retS, 0, 2);
            Array.ConstrainedCopy(BitConverter.GetBytes(MAGIC_WORD), 0, retS, 2, 2);

            Buffer.BlockCopy(Lengths, 0, retS, 4, LenL * 2);
            Array.ConstrainedCopy(temp, 0, retS, LenL * 2 + 4, Index);

            // 16-bit sum of every byte before the checksum; Int16 addition wraps in C#'s default
            // unchecked context.
            Int16 CRC = 0;
            Index += LenL * 2 + 4;
            for (int c = 0; c < Index; c++)
            {
                CRC += retS[c];
            }
            Array.ConstrainedCopy(BitConverter.GetBytes(CRC), 0, retS, Index, 2);

            // Final length is the whole image including the checksum, 104 in the example above.
            Array.ConstrainedCopy(BitConverter.GetBytes(retS.Length), 0, retS, 0, 2);

            return retS;
        }
        public void CorrectVectorNodes()
        {
            foreach (T_User_Page_View UPV in Pages)
            {
                UPV.CorrectVectorNodes();
            }
        }
        /// <summary>
        /// Writes the project as indented UTF-16 XML in a fixed section order: name, passwords,
        /// alarms, pages, which is the order LoadProject reads them back. Each list element gets an
        /// ID equal to its position, and the loader checks it. The stream is closed even if writing
        /// throws; the exception then propagates, so true is the only value returned.
        /// </summary>
        public bool SaveProject(Stream stream)
        {
            try
            {
                int i = 0;
                XmlTextWriter xmlOut = new XmlTextWriter(stream, Encoding.Unicode);
                xmlO = xmlOut;
                xmlOut.Formatting = Formatting.Indented;
                xmlOut.WriteStartDocument();
                xmlOut.WriteComment(" Project ");
                xmlOut.WriteComment("  Vendor  ");                

                xmlOut.WriteStartElement("PPLC_01UserProject");
                xWAS("ProjectName", FProjectName);            

                //Пароли
                xWSE("PasswordsVisible");                
                xWAS("Visible", Passwords.Visible ? "1" : "0");
                xWEE();

                xWSE("Passwords");
                xWAS("Count", Passwords.PasswordList.Count.ToString());                
                if (Passwords.PasswordList.Count != 0)
                {
                    foreach (TPasswords PD in Passwords.PasswordList)
			        {
                        xWSE("Password");
                        xWAS("ID", i.ToString());                     
				        xWAS("Password", PD.Password);
                        xWAS("StartPage", PD.StartPage.ToString());
                        xWAS("StopPage", PD.StopPage.ToString());
                        // Access mask in hex, read back with base 16.
                        xWAS("Access_mask", Convert.ToString(PD.Access_mask, 16));                        
                        xWEE();
                        i++;
			        }
                }
                xWEE();

                //Тревоги
                xWSE("AlarmsVisible");
                xWAS("Visible", Alarms.Visible ? "1" : "0");
                xWEE();

                xWSE("Alarms");
                xWAS("Count", Alarms.AlarmList.Count.ToString());
                if (Alarms.AlarmList.Count != 0)
                {
                    i = 0;
                    foreach (TAlarm PD in Alarms.AlarmList)
                    {
                        xWSE("Alarm");
                        xWAS("ID", i.ToString());

                        xWAS("Adres", Convert.ToString(PD.Adres, 8));
                        xWAS("NomBit", PD.NomBit.ToString());
                        // FallingEdge is stored under the attribute name "Visible", and
                        // LoadProject reads it back from there.
                        xWAS("Visible", PD.FallingEdge.ToString());
                        xWAS("Text", PD.Text);
                        xWEE();
                        i++;
                    }
                }
                xWEE();

                // Страницы
                if (Pages.Count != 0)
                {
                    i = 0;
                    xWSE("Pages");
                    xWAS("Count", Pages.Count.ToString());
                    foreach (T_User_Page_View UPV in Pages)
                    {
                        xWSE("Page");
                        xWAS("ID", i.ToString());
                        xWAS("Text", UPV.Text);
                        xWAS("Visible", UPV.Visible ? "1" : "0");
                        // The page's own content goes inside its Page element, after the
                        // attributes above.
                        UPV.User_Page.XmlToStreem(xmlOut);                                               
                        xWEE();
                        i++;
                    }
                    xWEE();
                }

                xmlOut.WriteEndElement();
                xmlOut.WriteEndDocument();
                xmlOut.Close();
            }
            finally
            {
                stream.Close();
            }
            return true;
        }
        /// <summary>
        /// Reads a file written by SaveProject in the same section order; the password and alarm
        /// sections are optional, while the Pages section is looked for in any case. Loaded pages
        /// are added to the current Pages list rather than replacing it. Errors surface as
        /// exceptions, so true is the only value returned.
        /// </summary>
        public bool LoadProject(Stream stream, PPLC_SolutionExplorer SlExp)
        {
            XmlTextReader xmlIn = new XmlTextReader(stream);
            xmlI = xmlIn;
            xmlIn.WhitespaceHandling = WhitespaceHandling.None;
            // Skips the declaration and comments to the root element, whose attribute holds the
            // project name.
            xmlIn.MoveToContent();

            TestName("PPLC_01UserProject");

            FProjectName = xmlIn.GetAttribute("ProjectName");
                        
            // Пароли
            if (TestNextName("PasswordsVisible"))
            {
                Passwords.Visible = (Convert.ToByte(xmlIn.GetAttribute("Visible")) == 1);                
            }
            if (TestNextName("Passwords"))
            {             
                // Count is parsed as a byte, so more than 255 passwords throws OverflowException.
                int Count = Convert.ToByte(xmlIn.GetAttribute("Count"));

                for (int i = 0; i < Count; i++)
                {
                    ToNextName("Password");
                    TestID(i);                    
                    string Pass = xmlIn.GetAttribute("Password");
                    byte startpage = Convert.ToByte(xmlIn.GetAttribute("StartPage"));
                    byte stoppage = Convert.ToByte(xmlIn.GetAttribute("StopPage"));
                    UInt32 Access_mask = Convert.ToUInt32(xmlIn.GetAttribute("Access_mask"),16);
                    Passwords.AddPassword(Pass, startpage, stoppage, Access_mask);
                }
            }

            // Тревоги
            if (TestNextName("AlarmsVisible"))
            {
                Alarms.Visible = (Convert.ToByte(xmlIn.GetAttribute("Visible")) == 1);
            }            
            if (TestNextName("Alarms"))
            {
                int Count = Convert.ToByte(xmlIn.GetAttribute("Count"));
                // Counts above MAX_LIGHT_CNT_ALARM are cut to that limit, and the extra Alarm
                // elements are not read.
                if (Count > TAlarmList_View.MAX_LIGHT_CNT_ALARM) 
                {
                    Count = TAlarmList_View.MAX_LIGHT_CNT_ALARM;
                }
                for (int i = 0; i < Count; i++)
                {                    
                    ToNextName("Alarm");
                    TestID(i);   
                    UInt32 Adres = Convert.ToUInt32(xmlIn.GetAttribute("Adres"), 8);                                             
                    byte NomBit = Convert.ToByte(xmlIn.GetAttribute("NomBit"));
                    byte Vis = Convert.ToByte(xmlIn.GetAttribute("Visible"));
                    string Text = xmlIn.GetAttribute("Text");                    
                    Alarms.AddAlarm(Adres, NomBit, Vis, Text);
                }
            }            
            
            // Страницы
            ToNextName("Pages");
            int PgCount = Convert.ToInt32(xmlIn.GetAttribute("Count"));
            for (int i = 0; i < PgCount; i++)
            {
                ToNextName("Page");
                TestID(i);
                string Text = xmlIn.GetAttribute("Text");
                bool Vis = (Convert.ToByte(xmlIn.GetAttribute("Visible")) == 1);
                
                // Builds the page from the reader, which also creates its tree node and opens its
                // window when Vis is set. UIDs follow load order from the shared counter.
                T_User_Page_View UPV = new T_User_Page_View(xmlIn, Text, Vis, SlExp);

                Pages.Add(UPV);
            }
            return true;
        }
        
        #region ProjectProperty
        
        /// <summary>
        /// Always returns true and has no setter.
        /// </summary>
        public bool Visible
        {
            get { return true; }
        }        
        [Category("Персональные")]
        [Description("Имя проекта пользователя")]
        public string Имя_Проекта
        {
            get { return FProjectName; }
            set { FProjectName = value; }
        }
        [Category("Персональные")]
        [Description("Файл проекта пользователя")]
        public string Файл_Проекта
        {
            get { return FProjectFile; }
            set { FProjectFile = value; }
        }
        #endregion

        /// <summary>
        /// Default name and file until they are set through the property grid; LoadProject sets
        /// only the name.
        /// </summary>
        private String FProjectName = "NoName";
        private String FProjectFile = "NoName";

        public TPassword_View Passwords = new TPassword_View();
        public TAlarmList_View Alarms = new TAlarmList_View();
        /// <summary>
        /// T_User_Page_View objects in display order. A page's position here is the index that jump
        /// vectors pack and that GetPageIndex returns.
        /// </summary>
        public ArrayList Pages = new ArrayList();
        public bool FlPagesChanged;
    }
}
