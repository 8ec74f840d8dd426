/*
 * Loads, saves and packs one user page of a panel project. The T_User_Page reader constructor
 * walks an XML stream section by section: string constants, edit fields, optional graphs, string
 * data, keys and vector pages. It builds a child panel object for each entry and adds tree nodes
 * for keys and vectors. XmlToStreem writes the same sections back in the same order, with Count
 * and ID attributes the reader checks. XmlBase holds the reader, writer and property-grid plumbing
 * the panel classes inherit. Each GetBytes packs its object into a fixed byte layout, and
 * T_User_Page.GetBytes joins all sections behind a six-byte count header.
 */
namespace PPLC_Designer.Project_Body
{
  using System;
  using System.Text;
  using System.Xml;
  using System.Collections;
  using System.ComponentModel;
  using System.Security;
  using System.Security.Permissions;
  using System.Windows.Forms;
  using System.Xml.Serialization;
  using System.Collections.Generic;

  /// <summary>
  /// Base for the panel classes. Its helpers read xmlI or write xmlO, so a derived constructor or
  /// XmlToStreem must assign the matching field before calling ToNextName, TestName, TestID,
  /// TestNextName or the xW* wrappers.
  /// </summary>
  public class XmlBase
  {
    public XmlBase(PropertyGrid ApropertyGrid)
    {
        propertyGrid = ApropertyGrid;
    }

    public XmlBase(PropertyGrid ApropertyGrid, TreeNode Anode)
    {
        propertyGrid = ApropertyGrid;
        node = Anode;
    }

    /// <summary>
    /// Always reads at least one node, then skips end tags and comments. Any other node type stops
    /// the loop, and so does end of input, where NodeType becomes None.
    /// </summary>
    private static void MoveToNextElement(XmlTextReader xmlIn)
    {
     xmlIn.Read();
     while ( (xmlIn.NodeType == XmlNodeType.EndElement) ||
             (xmlIn.NodeType == XmlNodeType.Comment)    )  xmlIn.Read();
    }

    /// <summary>
    /// Builds the error prefix from the reader's current line and column, followed by CRLF, so a
    /// format error points at the offending spot in the file.
    /// </summary>
    private string LogPosition(XmlTextReader xmlIn)
    {
        string mes = "Недействительный символ :"+xmlIn.LineNumber.ToString()+" / "+xmlIn.LinePosition.ToString()+"\r\n"; 
        return mes;
    }

    /// <summary>
    /// Advances to the next element and requires its name to equal Name. On a mismatch it closes
    /// the reader and throws ArgumentException carrying the position. It returns the name actually
    /// found.
    /// </summary>
    public string ToNextName(string Name)
    {
     MoveToNextElement(xmlI);

     if(xmlI.Name != Name) // ПРОВЕРКА НАЗВАНИЯ
        {
         // Graphs is the only section allowed to be absent. The caller gets the real element name
         // back and decides from it whether graphs were read.
         if (Name == "Graphs")
             return xmlI.Name;
        string mes = LogPosition(xmlI);
        xmlI.Close();
        throw new ArgumentException(mes+" Неверный формат файла");
        }
     return xmlI.Name;
    }

    public void SetPropertyGrid(PropertyGrid ApropertyGrid) 
    {
        propertyGrid = ApropertyGrid;
    }

    public PropertyGrid GetPropertyGrid() 
    {
        return propertyGrid;
    }
    /// <summary>
    /// Makes this object the grid's selection so its public properties, such as Кнопка on a key
    /// panel, become editable. Unlike RefreshPrGrid it does not check for a null grid.
    /// </summary>
    public void ShowProperty() 
    {
        propertyGrid.SelectedObject = this;
    }

    public void RefreshPrGrid() 
    {
        if (propertyGrid != null)
            propertyGrid.Refresh();
    }

    /// <summary>
    /// Checks the name of the element the reader is already on, without advancing. A mismatch
    /// closes the reader and throws, the same way ToNextName does.
    /// </summary>
    public void TestName(string Name)
    {
     if (xmlI.Name != Name ) // ПРОВЕРКА НАЗВАНИЯ
        {
        string mes = LogPosition(xmlI);
        xmlI.Close();
        throw new ArgumentException(mes+" Неверный формат файла");
        }
    }

    /// <summary>
    /// Compares the current element's ID attribute with the expected index. A missing ID converts
    /// to 0. Unlike the name checks, it throws without closing the reader.
    /// </summary>
    public void TestID(int ID)
    {
    int id = Convert.ToInt32(xmlI.GetAttribute("ID")); 
    if (id != ID)
        {
            string mes=LogPosition(xmlI);
        throw new ArgumentException(mes+" Неверный формат файла");
        }
    }

    /// <summary>
    /// Advances like ToNextName but only reports whether the name matched. It never throws, and the
    /// reader stays on the new element either way.
    /// </summary>
    public bool TestNextName(string Name)
    {
        MoveToNextElement(xmlI);
        if (xmlI.Name == Name)     return true;
        else return false;
    }

    /// <summary>
    /// Wraps a decimal value in double quotes, e.g. 42 gives "42" with the quotes included.
    /// </summary>
    public string IToS(int Value)
    {
    string s = "\"" + Value.ToString()+"\"";
    return s;
    }
    /// <summary>
    /// Quoted text in the chosen radix, e.g. 255 gives "ff" for 16 and "377" for 8. Any radix other
    /// than 16, 10 or 8 returns an empty string.
    /// </summary>
    public string IToH(uint Value, int Radix)
    {
    string s="";
    if(Radix == 16)
    s = "\""+ Convert.ToString(Value,16)+"\"";
    else if(Radix == 10)
    s = "\""+ Value.ToString() + "\"";
    else if(Radix == 8)
    s = "\""+ Convert.ToString(Value,8)+"\"";
    return s;
    }

    /// <summary>
    /// Reads a float that XmlToStreem writes with a decimal point. Files saved under a
    /// decimal-comma culture hold a comma, so "1,5" and "1.5" both give 1.5; a missing attribute
    /// gives 0.
    /// </summary>
    public static float SToF(string s)
    {
    return Convert.ToSingle(s == null ? null : s.Replace(',', '.'), System.Globalization.CultureInfo.InvariantCulture);
    }

    /// <summary>
    /// Thin wrappers over xmlO. Every xWSE must be matched by one xWEE, and xWAS must come before
    /// any child element of the open element.
    /// </summary>
    public void xWSE(string s)
    {
        xmlO.WriteStartElement(s); 
    }
    public void xWAS(string s, string a)
    {
        xmlO.WriteAttributeString(s,a); 
    }
    public void xWEE()
    {
        xmlO.WriteEndElement();
    }

    /// <summary>
    /// Values 0 to 14 select the macro class in the TKeyMacros_Panel reader switch and index
    /// MacrosNames. The unlisted values continue the sequence, e.g. eLED_State is 8 and
    /// eClear_Archiv is 14. MAX_MACRO (15) is the item count used to build the macro menus.
    /// </summary>
    public enum MacrosTypes : int
        {
            ePassword_Enter         =  0,
            ePassword_Protection,
            eOpen_System_Menu,
            eWrite_To_Controller,
            eToggle_Relay          ,
            eSet_Bit               ,
            eClear_Bit             ,
            eBegin_Editing         ,
            eLED_State             ,
            eOpen_Alarm             =  9,
            eNext_Page              = 10,
            ePrevious_Page          = 11,
            eGoTo_Page              = 12,
            eCall_Archiv            = 13,
            eClear_Archiv              ,
            MAX_MACRO               = 15
        }
    public const int MAX_LIGHT_STRING_CONST = 21;
    public const int MAX_LIGHT_STRING_DATA  = 23;

    public const int MAX_LIGHT_VECTOR_PAGE = 127;

    public const int MAX_COUNT_STRING = 8; 
    /// <summary>
    /// Assigned by each XmlToStreem before writing, and read by the xW* wrappers.
    /// </summary>
    public XmlTextWriter xmlO;
    /// <summary>
    /// Assigned by each reading constructor before it calls the name and ID checks.
    /// </summary>
    public XmlTextReader xmlI;
    private PropertyGrid propertyGrid;
    public  TreeNode node;

    public XmlBase() { }
  }

  /// <summary>
  /// One password entry, packed by GetBytes into a fixed 16-byte record.
  /// </summary>
  public class TPasswords
    {
    public string Password;
    public byte StartPage;
    public byte StopPage;
    public uint Access_mask;

    public TPasswords(string aPassword, byte aStartPage,  byte aStopPage,  uint aAccess_mask)
        {
        Password = aPassword ;
        StartPage = aStartPage ;
        StopPage  = aStopPage ;
        Access_mask = aAccess_mask;
        }

    public TPasswords()  { }

    /// <summary>
    /// Layout: bytes 0 to 9 hold the password in code page 1251 with zero padding, byte 10 holds
    /// StartPage, byte 11 StopPage, and bytes 12 to 15 Access_mask in BitConverter order. For
    /// example, "1234" fills bytes 0 to 3 and leaves 4 to 9 zero.
    /// </summary>
    public byte[] GetBytes()
    {
    const int aPassLen = 10;
    byte[] aPass = new byte[16];
    byte[] PasswordBytes = Encoding.GetEncoding(1251).GetBytes(Password);
        PasswordBytes.CopyTo(aPass,0);

    aPass[aPassLen] = StartPage;
    aPass[aPassLen+1] = StopPage;
    Array.ConstrainedCopy(BitConverter.GetBytes(Access_mask),0,aPass,aPassLen+2,sizeof(uint));
    return aPass;        
    }

  }

  public class TPassword_View
    {
    public System.Collections.ArrayList PasswordList = new System.Collections.ArrayList();
    public bool Visible = false;

    public void AddPassword(string aPassword, byte aStartPage, byte aStopPage, uint aAccess_mask)
        {
        TPasswords Passwords = new TPasswords(); // добавляем пароль
        Passwords.Password = aPassword ;
        Passwords.StartPage = aStartPage ;
        Passwords.StopPage = aStopPage;
        Passwords.Access_mask = aAccess_mask;
        PasswordList.Add(Passwords);
        }
    /// <summary>
    /// Output is one count byte followed by 16 bytes per entry, e.g. 2 passwords give 33 bytes with
    /// byte 0 equal to 2. The count is cast to byte, so only its low eight bits are stored.
    /// </summary>
    public byte[] GetBytes()
        {
        byte[] aPasswords = new byte[16 * PasswordList.Count];
        int len = 0;
        foreach (TPasswords ps in PasswordList)
            {
            byte[] bp = ps.GetBytes();
            Array.ConstrainedCopy(bp, 0, aPasswords, len, bp.Length);
            len +=bp.Length;
            }
        byte[] aPass = new byte[len+1];
        aPass[0] = (byte)PasswordList.Count;//сбрасываем первый байт кол-во страниц c паролями
        Array.ConstrainedCopy(aPasswords, 0, aPass, 1, len);
        return aPass;        
        }
    } 

  /// <summary>
  /// One alarm, packed into a 24-byte record: bytes 0 to 3 Adres, byte 4 NomBit, byte 5
  /// FallingEdge, and bytes 6 to 23 the text in code page 1251, up to MAX_LIGHT_STR_ALARM (18)
  /// bytes with zero padding.
  /// </summary>
  public class TAlarm
    {
    public uint Adres;
    public byte NomBit;
    public byte FallingEdge;
    public const int MAX_LIGHT_STR_ALARM = 18;
    public string Text;

    public byte[] GetBytes()
        {
        // Assigns the field itself, so the alarm keeps "?" as its text after packing.
        if (Text == null) Text = "?";
        byte[] aText = Encoding.GetEncoding(1251).GetBytes(Text);
        byte[] aByte = new byte[MAX_LIGHT_STR_ALARM + 6];
        Array.ConstrainedCopy(BitConverter.GetBytes(Adres), 0, aByte, 0, sizeof(uint));
        aByte[4] = NomBit;
        aByte[5] = FallingEdge;
        Array.ConstrainedCopy(aText, 0, aByte, 6, aText.Length);
        return aByte;        
        }
    }
  public class TAlarmList_View
        {
        public System.Collections.ArrayList AlarmList = new System.Collections.ArrayList();
        public bool Visible = false;
        public const int MAX_LIGHT_CNT_ALARM = 32;

        public void AddAlarm(uint aAdres, byte  aNomBit, byte aFallingEdge,string aText)
            {
            TAlarm Alarm = new TAlarm();
            Alarm.Adres = aAdres;
            Alarm.NomBit = aNomBit;
            Alarm.FallingEdge = aFallingEdge;
            Alarm.Text = aText;
            AlarmList.Add(Alarm);
            }

        public void AddAlarm(TAlarm alarm)
            {
            AlarmList.Add(alarm);
            }

        /// <summary>
        /// Records are gathered in a 1000-byte scratch buffer, then copied behind a count byte
        /// trimmed to the used length. For example, 3 alarms give 1 + 3 × 24 = 73 bytes.
        /// </summary>
        public byte[] GetBytes()
            {
            byte[] aRecords = new byte[1000];
            int len = 0;
            
            foreach (TAlarm al in AlarmList)
                {
                byte[] ba = al.GetBytes();
                Array.ConstrainedCopy(ba, 0, aRecords, len, ba.Length);
                len += ba.Length;
                }
            byte[] aAlarm = new byte[len+1];
            aAlarm[0] = (byte)AlarmList.Count;
            Array.ConstrainedCopy(aRecords, 0, aAlarm, 1, len);
            return aAlarm;
            }
        }
  /// <summary>
  /// One user page. The order of its lists is the order of both the XML sections and the packed
  /// binary sections.
  /// </summary>
  public class T_User_Page : XmlBase
    {
    [XmlElement(IsNullable = false)]
    public ArrayList Mas_StrConst  = new ArrayList();
    public ArrayList Mas_EditData  = new ArrayList();
    public System.Collections.ArrayList Mas_Graph     = new System.Collections.ArrayList();
    public System.Collections.ArrayList Mas_StrData   = new System.Collections.ArrayList();
    public System.Collections.ArrayList KeyList       = new System.Collections.ArrayList();
    /// <summary>
    /// Vector entries live in VectorPage.TableVector. Its Adres is written and read as octal text.
    /// </summary>
    public TVectorPage_Panel VectorPage     = new TVectorPage_Panel();

    /// <summary>
    /// Expects the reader before the StrConsts element. Each section element carries a Count
    /// attribute, and its children must have IDs 0, 1, 2 and so on. A wrong name or ID throws
    /// ArgumentException. Counts go through Convert.ToByte, so a Count above 255 throws
    /// OverflowException.
    /// </summary>
    public T_User_Page(XmlTextReader xmlIn, PropertyGrid PrGr, System.Windows.Forms.TreeNode node)
        :base(PrGr)
    {
        xmlI = xmlIn;
        ToNextName("StrConsts");
        int CountSt = Convert.ToByte(xmlIn.GetAttribute("Count"));
        for(int i = 0; i < CountSt; i++)    // 1 +
            {
            ToNextName("StrConst");
            TestID(i);
            // Each child constructor reads its own attributes from the element the reader is on.
            TStrConst_Panel t = new TStrConst_Panel(xmlIn);
            Mas_StrConst.Add(t);
            }
        
        ToNextName("EditDatas");
        CountSt = Convert.ToByte(xmlIn.GetAttribute("Count"));
        for(int i = 0; i < CountSt; i++)    // 3 + 3*7
            {
            ToNextName("EditData");
            TestID(i);
            TEditData_Panel t = new TEditData_Panel(xmlIn);
            Mas_EditData.Add(t);
            }

        // This call never throws. If the element found is not Graphs, the reader stays on it and
        // that element is taken as StrDatas without a name check.
        string s = ToNextName("Graphs");
        if (s == "Graphs")
        {
          CountSt = Convert.ToByte(xmlIn.GetAttribute("Count"));
          for(int i = 0; i < CountSt; i++)    // 3 + 3*7
            {
            ToNextName("Graph");
            TestID(i);
            TGraph_Panel t = new TGraph_Panel(xmlIn);
            Mas_Graph.Add(t);
            }
        
          // Reached only after the graph children, so the Count read below then comes from the
          // real StrDatas element.
          ToNextName("StrDatas");
        }

        CountSt = Convert.ToByte(xmlIn.GetAttribute("Count"));
        
        for(int i = 0; i < CountSt; i++)    // 5
            {
            ToNextName("StrData");
            TestID(i);
            TStrData_Panel t = new TStrData_Panel(xmlIn);
            Mas_StrData.Add(t);
            }
        
        ToNextName("Keys");
        CountSt = Convert.ToByte(xmlIn.GetAttribute("Count"));
        for(int i = 0; i < CountSt; i++)    // 6
            {
            ToNextName("Key");
            TestID(i);
            // Key panels receive the page node and attach their own child node beneath it.
            TKeyMacros_Panel t = new TKeyMacros_Panel(xmlIn, PrGr, node);
            KeyList.Add(t);
            }
        
        ToNextName("VectorPages");
        CountSt = Convert.ToByte(xmlIn.GetAttribute("Count"));
        // Octal, matching the writer, e.g. "17" gives 15. A missing attribute gives 0.
        uint Adres = Convert.ToUInt32(xmlIn.GetAttribute("Adres"),8);
        // With no vectors the address is zeroed and no vector tree node is created, so the page
        // gets no "Вектор" entry.
        if (CountSt == 0) 
            VectorPage.Adres = 0;
        else
            {
            VectorPage.Adres = Adres;
            System.Windows.Forms.TreeNode nVector = new System.Windows.Forms.TreeNode("Вектор",18,18);
            // The node name combines "Vector_" with the page node's position among its siblings.
            nVector.Name = "Vector_" + node.Index.ToString();
            node.Nodes.Add(nVector);
            VectorPage.SetPropertyGrid(PrGr);
            for (int i = 0; i < CountSt; i++)
                {
                ToNextName("VectorPage");
                TestID(i);
                VectorPage.Add(xmlIn, nVector);
                }
            }
     }
    
    /// <summary>
    /// Output is six count bytes, then the string-constant, edit, graph, string-data, key-macro and
    /// vector sections in that order, assembled in an 1800-byte scratch buffer.
    /// </summary>
    public byte[] GetBytes()
    {
    byte[] aSections = new byte[1800];//залить страницей
    int len = 0;
    
    foreach (TStrConst_Panel sc in Mas_StrConst)
        {
        byte[] bp = sc.GetBytes();
        Array.ConstrainedCopy(bp, 0, aSections, len, bp.Length);
        len +=bp.Length;
        }
    foreach (TEditData_Panel ed in Mas_EditData)
        {
        byte[] bp = ed.GetBytes();
        Array.ConstrainedCopy(bp, 0, aSections, len, bp.Length);
        len +=bp.Length;
        }
    foreach (TGraph_Panel ed in Mas_Graph)
        {
        byte[] bp = ed.GetBytes();
        Array.ConstrainedCopy(bp, 0, aSections, len, bp.Length);
        len +=bp.Length;
        }
    foreach (TStrData_Panel Sd in Mas_StrData)
        {
        byte[] bp = Sd.GetBytes();
        Array.ConstrainedCopy(bp, 0, aSections, len, bp.Length);
        len +=bp.Length;
        }
        // Counts macros, not keys. Keys add 12 bytes per macro and no header of their own, so 2
        // keys with 3 and 1 macros give 4 in header byte 4.
        int CntMac = 0;
    foreach (TKeyMacros_Panel km in KeyList)
        {
        byte[] bp = km.GetBytes();
        CntMac = CntMac + km.GetMacrCnt();
        Array.ConstrainedCopy(bp, 0, aSections, len, bp.Length);
        len +=bp.Length;
        }
    {
    byte[] bp = VectorPage.GetBytes();
    Array.ConstrainedCopy(bp, 0, aSections, len, bp.Length);
    len +=bp.Length;
    }
    byte[] aPage = new byte[len + 6];
    aPage[0] = (byte)Mas_StrConst.Count; // кол-во строк
    aPage[1] = (byte)Mas_EditData.Count; // кол-во Полей Редактирования
    aPage[2] = (byte)Mas_Graph.Count; // кол-во Полей Графики
    aPage[3] = (byte)Mas_StrData.Count; // кол-во Данных в строках
    aPage[4] = (byte)CntMac; // кол-во Макросов
    aPage[5] = (byte)VectorPage.TableVector.Count; // кол-во Векторов
    Array.ConstrainedCopy(aSections, 0, aPage, 6, len);
    return aPage;        
    }

    /*********************************** XmlToStreem *********************************/
    public void XmlToStreem(XmlTextWriter xmlOut) 
        {
        int ID = 0;
        xmlO = xmlOut;

        xWSE("StrConsts");
        xWAS("Count",Mas_StrConst.Count.ToString());

        foreach (TStrConst_Panel ss in Mas_StrConst)
            {
            xWSE("StrConst");
            xWAS("ID",ID.ToString());
            ss.XmlToStreem(xmlOut);
            xWEE();
            ID ++;
            }
        xWEE();

        ID = 0;
        xWSE("EditDatas");
        xWAS("Count",Mas_EditData.Count.ToString());
        foreach (TEditData_Panel ss in Mas_EditData)
            {
            xWSE("EditData");
            xWAS("ID",ID.ToString());
            ss.XmlToStreem(xmlOut);
            xWEE();
            ID ++;
            }
        xWEE();

        ID = 0;
        xWSE("Graphs");
        xWAS("Count",Mas_Graph.Count.ToString());
        foreach (TGraph_Panel ss in Mas_Graph)
            {
            xWSE("Graph");
            xWAS("ID",ID.ToString());
            ss.XmlToStreem(xmlOut);
            xWEE();
            ID ++;
            }
        xWEE();

        ID = 0;
        xWSE("StrDatas");
        xWAS("Count",Mas_StrData.Count.ToString());
        foreach (TStrData_Panel ss in Mas_StrData)
            {
            xWSE("StrData");
            xWAS("ID",ID.ToString());
            ss.XmlToStreem(xmlOut);
            xWEE();
            ID ++;
            }
        xWEE();

        ID = 0;
        xWSE("Keys");
        xWAS("Count",KeyList.Count.ToString());
        foreach (TKeyMacros_Panel ss in KeyList)
            {
            xWSE("Key");
            xWAS("ID",ID.ToString());
            ss.XmlToStreem(xmlOut);
            xWEE();
            ID ++;
            }
        xWEE();

        ID = 0;
        xWSE("VectorPages");
        xWAS("Count",VectorPage.TableVector.Count.ToString());
        // Octal, as the reader converts with radix 8.
        xWAS("Adres", Convert.ToString(VectorPage.Adres,8));
        foreach (TTableVec ss in VectorPage.TableVector)
            {
            xWSE("VectorPage");
            xWAS("ID",ID.ToString());
            ss.XmlToStreem(xmlOut);
            xWEE();
            ID ++;
            }
        xWEE();
        }

    public T_User_Page() { }

    /// <summary>
    /// Offers one "add button" item for each of the 22 key positions no key in KeyList uses yet,
    /// all with image 16 and the shared handler. A key whose code is 0 reports index 0, so F1
    /// counts as used.
    /// </summary>
    public void FillMenuStrip(System.Windows.Forms.ContextMenuStrip ctMenuStrip, 
                                            System.Windows.Forms.ImageList images,
                                            System.EventHandler onClick)
        { 
        for(int i = 0; i < TKeyMacros_Panel.MAX_KEY; i++)
            { 
            bool ba = false;
            foreach (TKeyMacros_Panel km in KeyList)
                {
                if(km.KeyIndex == i) ba = true;
                }
            if (!ba) ctMenuStrip.Items.Add("Добавить: Кнопка "+TKeyMacros_Panel.KeyNames[i], images.Images[16], onClick);
            }
        }

    /// <summary>
    /// Same as the context-menu version, but adds the items to a menu item's drop-down list.
    /// </summary>
    public void FillMenuStrip(System.Windows.Forms.ToolStripMenuItem ctMenuStrip, 
                                            System.Windows.Forms.ImageList images,
                                            System.EventHandler onClick)
        { 
        for(int i = 0; i < TKeyMacros_Panel.MAX_KEY; i++)
            { 
            bool ba = false;
            foreach (TKeyMacros_Panel km in KeyList)
                {
                if(km.KeyIndex == i) ba = true;
                }
            if (!ba) ctMenuStrip.DropDownItems.Add("Добавить: Кнопка "+TKeyMacros_Panel.KeyNames[i], images.Images[16], onClick);
            }
        }

    }


/****************************************** Класс описывающий Кнопку макрокоманд ****************************/
  public class TKeyMacros_Panel : XmlBase
    {
    /// <summary>
    /// 0 means no key is assigned.
    /// </summary>
    public byte KeyCode = 0;
    /// <summary>
    /// Position of KeyCode in ButtonCodes, which runs parallel to KeyNames. For example, 'E' gives
    /// 6, which is "ESC". Code 0 gives 0, and a code missing from the table gives 22, the table
    /// length. The setter needs a value from 0 to 21.
    /// </summary>
    public int KeyIndex
        {
        get     { 
                int i = 0;
                if(KeyCode != 0)
                    {
                    foreach (byte b in ButtonCodes)
                        {
                        if (b == KeyCode) break;
                        i++;
                        }
                    }
                return i;
                }
        set     {
                KeyCode = ButtonCodes[value];
                }
        }
    /// <summary>
    /// Display names in the same order as ButtonCodes, so one index links a name to its code.
    /// </summary>
    public static string[] KeyNames =
    {
        "F1",
        "F2",
        "F3",
        "F4",
        "F5",
        "DEL",
        "ESC",
        "LEFT",
        "RIGHT",
        "UP",
        "DOWN",
        "ENTER",
        "0",
        "1",
        "2",
        "3",
        "4",
        "5",
        "6",
        "7",
        "8",
        "9"
    };
    /// <summary>
    /// Exact, case-sensitive match on the name, e.g. "ENTER" is index 11 and gives 'I'. Unknown
    /// text sets and returns 0.
    /// </summary>
    public byte SetKeyCodeFromStr(string Text)
    {
         int i = 0;
         foreach (string s in KeyNames)
             {
             if (s == Text) break;
             i++;
             }
         if (i < KeyNames.Length) 
             KeyCode = ButtonCodes[i];
         else
             KeyCode = 0;
         return KeyCode;
    }

    /// <summary>
    /// Equals the number of entries in KeyNames and in ButtonCodes.
    /// </summary>
    public const int MAX_KEY = 22;

    public ArrayList Mas_Macros    = new ArrayList();
    /// <summary>
    /// Character codes stored for each key, in KeyNames order. The values repeat those of the
    /// PPLC_Button enum.
    /// </summary>
    private byte[] ButtonCodes = {  (byte)'a',
                                    (byte)'b',
                                    (byte)'c',
                                    (byte)'d',
                                    (byte)'e',

                                    (byte)'X',
                                    (byte)'E',
                                    (byte)'L',
                                    (byte)'R',
                                    (byte)'U',
                                    (byte)'D',
                                    (byte)'I',
                                    (byte)'0',
                                    (byte)'1',
                                    (byte)'2',
                                    (byte)'3',
                                    (byte)'4',
                                    (byte)'5',
                                    (byte)'6',
                                    (byte)'7',
                                    (byte)'8',
                                    (byte)'9' };

    public int GetMacrCnt()
        {
        return Mas_Macros.Count;
        }
    /// <summary>
    /// Enum values equal the key's character codes, so KeyCode casts straight to and from this
    /// type. A code not listed still casts, and the grid then shows it as a number.
    /// </summary>
    public enum PPLC_Button : int
        {
        Кнопка_F1   = (byte)'a',
        Кнопка_F2   = (byte)'b',
        Кнопка_F3   = (byte)'c',
        Кнопка_F4   = (byte)'d',
        Кнопка_F5   = (byte)'e',

        Кнопка_DEL     = (byte)'X',
        Кнопка_ESC     = (byte)'E',
        Кнопка_LEFT    = (byte)'L',
        Кнопка_RIGHT   = (byte)'R',
        Кнопка_UP      = (byte)'U',
        Кнопка_DOWN    = (byte)'D',
        Кнопка_ENTER   = (byte)'I',
        Кнопка_0       = (byte)'0',
        Кнопка_1       = (byte)'1',
        Кнопка_2       = (byte)'2',
        Кнопка_3       = (byte)'3',
        Кнопка_4       = (byte)'4',
        Кнопка_5       = (byte)'5',
        Кнопка_6       = (byte)'6',
        Кнопка_7       = (byte)'7',
        Кнопка_8       = (byte)'8',
        Кнопка_9       = (byte)'9'
        }

    /// <summary>
    /// Cached copy of the key. The Кнопка getter overwrites it from KeyCode on every read.
    /// </summary>
    public PPLC_Button PPLC_Buttons = PPLC_Button.Кнопка_ESC;

    /// <summary>
    /// Setting a key updates KeyCode, relabels the tree node and copies the code into each macro's
    /// Key, so macros packed or saved later carry the new key.
    /// </summary>
    [System.ComponentModel.CategoryAttribute("Тип"),
         System.ComponentModel.DescriptionAttribute("Макрос вызывается данной кнопкой")]
    public PPLC_Button Кнопка
        {
        get		{ 
                PPLC_Buttons = (PPLC_Button)KeyCode;
                return PPLC_Buttons; 
                }
        set		{ 
                PPLC_Buttons = value;
                KeyCode = (byte)PPLC_Buttons;
                if(node != null) node.Text = "Кнопка "+KeyNames[KeyIndex];
                foreach (TParamMacros_Panel mp in Mas_Macros)
                    {
                        mp.Key = KeyCode;
                    }
        }
        }

    /// <summary>
    /// Read-only lowercase hex with a 0x prefix, e.g. 'E' (69) shows as "0x45".
    /// </summary>
    [System.ComponentModel.CategoryAttribute("Тип"),
         System.ComponentModel.DescriptionAttribute("Код кнопки")]
    public string Код_кнопки
        {
        get		
        {
	    return "0x"+ Convert.ToString(KeyCode,16);
        }
        }

    /// <summary>
    /// Output is 12 bytes per macro with no header. Each macro's Key is set to this key's code
    /// before it is packed, so an empty list gives an empty array.
    /// </summary>
    public byte[] GetBytes()
    {
    byte[] aKey = new byte[12 * Mas_Macros.Count];//залить страницей
    int len = 0;
    
    foreach (TParamMacros_Panel tm in Mas_Macros)
        {
            tm.Key = KeyCode;
        byte[] bp = tm.GetBytes();
        Array.ConstrainedCopy(bp, 0, aKey, len, bp.Length);
        len +=bp.Length;
        }

    byte[] aMacros = new byte[len];
    Array.ConstrainedCopy(aKey, 0, aMacros, 0, len);
    return aMacros;        
    }

    /// <summary>
    /// KeyCode is written as a hex attribute on the Key element the caller opened. It must come
    /// before the Macroses child, because attributes cannot follow child elements.
    /// </summary>
    public void XmlToStreem(XmlTextWriter xmlOut) 
        {
        xmlO = xmlOut;
        xWAS("KeyCode", Convert.ToString(KeyCode,16));
        int ID = 0;
        
        xWSE("Macroses");
        xWAS("Count",Mas_Macros.Count.ToString());
        foreach (TParamMacros_Panel ss in Mas_Macros)
            {
            xWSE("Macros");
            xWAS("ID",ID.ToString());
            ss.XmlToStreem(xmlOut);
            xWEE();
            ID ++;
            }
        xWEE();
        }

    /// <summary>
    /// Reads KeyCode as hex, as written by XmlToStreem, and adds a tree node under the given page
    /// node. This panel's node is then switched to the new node, so later Кнопка edits relabel it.
    /// </summary>
    public TKeyMacros_Panel(XmlTextReader xmlIn, PropertyGrid PrGr, System.Windows.Forms.TreeNode node)
        : base(PrGr, node)
    {
    xmlI = xmlIn;
    KeyCode = Convert.ToByte(xmlIn.GetAttribute("KeyCode"),16);
    PPLC_Buttons = (PPLC_Button)KeyCode;
    TreeNode nKeyMacros = node.Nodes.Add("Button"+node.Nodes.Count.ToString(),
                        "Кнопка "+KeyNames[KeyIndex], 16, 16);
    this.node = nKeyMacros;
    ToNextName("Macroses");
        
        int CntMacros = Convert.ToByte(xmlIn.GetAttribute("Count"));
        for(int imac = 0; imac < CntMacros; imac++) // 7
            {
            ToNextName("Macros");
            TestID(imac);
            // Decimal macro type. It is checked against MacrosTypes values 0 to 14.
            byte Ttype = Convert.ToByte(xmlIn.GetAttribute("Makros"));
            byte Key = KeyCode;
            TParamMacros_Panel mp = null;
            switch(Ttype)
                {
                case (byte)MacrosTypes.ePassword_Enter:           mp = new Password_Enter          (xmlIn, Key, Ttype, PrGr); break;
                case (byte)MacrosTypes.ePassword_Protection:      mp = new Password_Protection     (xmlIn, Key, Ttype, PrGr); break;
                case (byte)MacrosTypes.eOpen_System_Menu:         mp = new Open_System_Menu        (xmlIn, Key, Ttype, PrGr); break;
                case (byte)MacrosTypes.eWrite_To_Controller:      mp = new Write_To_Controller     (xmlIn, Key, Ttype, PrGr); break;
                case (byte)MacrosTypes.eToggle_Relay:             mp = new Toggle_Relay            (xmlIn, Key, Ttype, PrGr); break;
                case (byte)MacrosTypes.eSet_Bit:                  mp = new Set_Bit                 (xmlIn, Key, Ttype, PrGr); break;
                case (byte)MacrosTypes.eClear_Bit:                mp = new Clear_Bit               (xmlIn, Key, Ttype, PrGr); break;
                case (byte)MacrosTypes.eBegin_Editing:            mp = new Begin_Editing           (xmlIn, Key, Ttype, PrGr); break;
        
                case (byte)MacrosTypes.eLED_State:                mp = new LED_State               (xmlIn, Key, Ttype, PrGr); break;
                case (byte)MacrosTypes.eOpen_Alarm:               mp = new Open_Alarm              (xmlIn, Key, Ttype, PrGr); break;
                case (byte)MacrosTypes.eNext_Page:                mp = new Next_Page               (xmlIn, Key, Ttype, PrGr); break;
                case (byte)MacrosTypes.ePrevious_Page:            mp = new Previous_Page           (xmlIn, Key, Ttype, PrGr); break;
                case (byte)MacrosTypes.eGoTo_Page:                mp = new GoTo_Page               (xmlIn, Key, Ttype, PrGr); break;
                case (byte)MacrosTypes.eCall_Archiv:              mp = new Call_Archiv             (xmlIn, Key, Ttype, PrGr); break;
                case (byte)MacrosTypes.eClear_Archiv:             mp = new Clear_Archiv            (xmlIn, Key, Ttype, PrGr); break;
                // An unknown type produces no object, so that macro gets no tree node and is left
                // out of Mas_Macros.
                default: break;
                }

            if(mp != null)
                {
                // The node label comes from the subclass's Тип_Макроса, and image 17 marks a
                // macro.
                nKeyMacros.Nodes.Add("Macro_"+nKeyMacros.Nodes.Count.ToString(),
                                    mp.Тип_Макроса, 17, 17);
                Mas_Macros.Add(mp);

                }
            }
        }

    public TKeyMacros_Panel(PropertyGrid pg) :base(pg)
	{	}

    /// <summary>
    /// Creates a key from a name such as "F3", which sets 'c'. Unlike the reader constructor, it
    /// adds no tree node.
    /// </summary>
    public TKeyMacros_Panel(string Text, PropertyGrid pg, System.Windows.Forms.TreeNode node) 
	: base(pg, node)
    {
    SetKeyCodeFromStr(Text);
    PPLC_Buttons = (PPLC_Button)KeyCode;
    }

    }// class TKeyMacros_Panel

/******************************** Класс описывающий параметры макрокоманды ****************************/
  public class TParamMacros_Panel : XmlBase
    {
    /// <summary>
    /// Indexed by MacrosTypes values. Its 15 entries match MAX_MACRO.
    /// </summary>
    public static string[]  MacrosNames =
    {
        "Запрос пароля",
        "Защита паролем",
        "Вход в меню",
        "Запись в контроллер",
        "Инвертировать бит",
        "Включить бит",
        "Выключить бит",
        "Начать редактирование",
        "Светодиод ",
        "Окно Аварий",
        "Следующая страница",
        "Предыдущая страница",
        "На страницу",
        "Вызов архива аварий",
        "Очистить архив аварий"
      };

    /// <summary>
    /// Subclasses override this to supply the tree-node label.
    /// </summary>
    public virtual string   Тип_Макроса
        {
        get {return "XXX" ;}
        }
    public string _Text;
    public byte Key;
    public byte  Makros;
    public byte  ParamL;
    public byte  ParamH;
    public uint LongParam1;
    public uint LongParam2;

    /// <summary>
    /// Runs before both GetBytes and XmlToStreem, so subclasses can refresh ParamL, ParamH and the
    /// long parameters from their own properties before storing them.
    /// </summary>
    protected virtual void CallPostProsess()
        {
        // Виртуальный метод для доработки после создания объекта
        }

    /// <summary>
    /// Layout: byte 0 Key, byte 1 Makros, byte 2 ParamL, byte 3 ParamH, bytes 4 to 7 LongParam1,
    /// bytes 8 to 11 LongParam2, in BitConverter order.
    /// </summary>
    public byte[] GetBytes()
        {
        CallPostProsess();
        const int Size_mp = 12;
        byte[] aByte = new byte[Size_mp];
        int wp = 4;
        aByte[0] = Key;
        aByte[1] = Makros;
        aByte[2] = ParamL;
        aByte[3] = ParamH;
        Array.ConstrainedCopy(BitConverter.GetBytes(LongParam1), 0, aByte, wp, sizeof(uint));
        Array.ConstrainedCopy(BitConverter.GetBytes(LongParam2), 0, aByte, wp+sizeof(uint), sizeof(uint));
        return aByte;        
        }

    /// <summary>
    /// Writes attributes only, onto the Macros element the caller opened. Key is not saved; on
    /// reading it comes from the parent key's KeyCode. The long parameters are octal, e.g. 8 gives
    /// "10".
    /// </summary>
    public void XmlToStreem(XmlTextWriter xmlOut) 
        {
        CallPostProsess();
        xmlOut.WriteAttributeString("Makros",Makros.ToString());
        xmlOut.WriteAttributeString("ParamL",ParamL.ToString());
        xmlOut.WriteAttributeString("ParamH",ParamH.ToString());
        xmlOut.WriteAttributeString("LongParam1",Convert.ToString(LongParam1,8));
        xmlOut.WriteAttributeString("LongParam2",Convert.ToString(LongParam2,8));
        }

    /// <summary>
    /// Key and type come from the caller. A missing parameter attribute reads as 0.
    /// </summary>
    public TParamMacros_Panel(XmlTextReader xmlIn, byte mKey, byte mMakros, PropertyGrid PgGr)
        :base(PgGr)
        {
        Key        = mKey;
        Makros     = mMakros;
        ParamL  = Convert.ToByte(xmlIn.GetAttribute("ParamL"));
        ParamH  = Convert.ToByte(xmlIn.GetAttribute("ParamH"));
        LongParam1  = Convert.ToUInt32(xmlIn.GetAttribute("LongParam1"),8);
        LongParam2  = Convert.ToUInt32(xmlIn.GetAttribute("LongParam2"),8);
        }

    /// <summary>
    /// Adds one item per macro type, in MacrosTypes order, all with the same image and handler. The
    /// handler must tell the items apart by their text.
    /// </summary>
    public static void FillMenuStrip(System.Windows.Forms.ContextMenuStrip ctMenuStrip, 
                                     System.Drawing.Image image,
                                     System.EventHandler onClick)
        { // Заполняем меню 
        for(int i = 0; i < (int)MacrosTypes.MAX_MACRO; i++)
            { 
            ctMenuStrip.Items.Add("Добавить Макрос "+MacrosNames[i], image, onClick);
            }
        }

    public static void FillMenuStrip(System.Windows.Forms.ToolStripMenuItem ctMenuStrip, 
                                     System.Drawing.Image image,
                                     System.EventHandler onClick)
        { // Заполняем меню 
        for(int i = 0; i < (int)MacrosTypes.MAX_MACRO; i++)
            { 
            ctMenuStrip.DropDownItems.Add("Добавить Макрос "+MacrosNames[i], image, onClick);
            }
        }

    public TParamMacros_Panel(PropertyGrid pg) :base(pg)
	{	}

    } // class TParamMacros_Panel
 
/********************************* Класс описывающий строку пользовательской страницы ******************************/
  public class TStrConst_Panel : XmlBase
    {
    /// <summary>
    /// Position and font of a fixed text string on the page.
    /// </summary>
    public byte X;
    public byte Y;
    public byte Font;
    public string Text;

    public void SetValues(byte aX, byte aY, byte aFont, string aText)
        {
        X = aX;
        Y = aY;
        Font = aFont;
        Text = aText;
        }

    /// <summary>
    /// 24-byte record: byte 0 X, byte 1 Y, byte 2 Font, and bytes 3 to 23 the text in code page
    /// 1251, up to 21 bytes with zero padding.
    /// </summary>
    public byte[] GetBytes()
        {
        byte[] aText = Encoding.GetEncoding(1251).GetBytes(Text);
        const int LenStr = 24;
        byte[] aByte = new byte[LenStr];
        int wp = 3;
        aByte[0] = X;
        aByte[1] = Y;
        aByte[2] = Font;
        Array.ConstrainedCopy(aText, 0, aByte, wp, aText.Length);
        return aByte;        
        }
    public void XmlToStreem(XmlTextWriter xmlOut) 
        {
        xmlOut.WriteAttributeString("X", X.ToString());
        xmlOut.WriteAttributeString("Y", Y.ToString());
        xmlOut.WriteAttributeString("Font",Font.ToString());
        xmlOut.WriteAttributeString("Text",Text);
        }
    /// <summary>
    /// Reads the attributes of the current StrConst element. It sets neither xmlI nor a property
    /// grid.
    /// </summary>
    public TStrConst_Panel(XmlTextReader xmlIn) 
        {
        X = Convert.ToByte(xmlIn.GetAttribute("X"));
        Y = Convert.ToByte(xmlIn.GetAttribute("Y"));
        Font = Convert.ToByte(xmlIn.GetAttribute("Font"));
        Text = xmlIn.GetAttribute("Text");
        }

    public TStrConst_Panel() {   }

    }//class TStrConst_Panel
  }
