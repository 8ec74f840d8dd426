/*
 * Builds a binary project image and provides checks for stepping through project XML. The
 * constructor writes a two-page TProjectXml to persons.xml with XmlSerializer, reads it back, and
 * sends any exception message to the output window. ToArray opens Tmp.prj and passes it to
 * GenerateFromXml. That method packs password, alarm-list and page blocks into a buffer, then
 * prefixes a length, version and page-offset table and appends a 16-bit byte sum. The name and ID
 * checks all read the shared xmlIn reader, which GenerateFromXml must assign first.
 */
using System;
using System.Text;
using System.Xml;
using System.IO;
using System.Runtime.InteropServices;





using PPLC_Designer.Project_Body;
using System.Xml.Serialization;
namespace PPLC_Designer
{
    public class XmlTextParser
    {
        public XmlTextParser(DummyOutputWindow outputWindow)
        {
            m_outputWindow = outputWindow;

            TProjectXml testClass = new TProjectXml();
            TProjectXml testrecievedClass = new TProjectXml();
            testClass.AddPage("Page 1", true);
            testClass.AddPage("Page 2", true);
           
            try
            {
                // The relative path resolves against the current working directory, and any
                // existing file is overwritten.
                using (StreamWriter stream = new StreamWriter("persons.xml"))
                {
                    XmlSerializer serializer1 = new XmlSerializer(testClass.GetType());
                    serializer1.Serialize(stream, testClass);

                    stream.Close();
                }
                using (StreamReader stream = new StreamReader("persons.xml"))
                {
                    XmlSerializer serializer = new XmlSerializer(testrecievedClass.GetType());
                    // The result stays local, so the round trip only shows up in the output window
                    // when it fails.
                    testrecievedClass = (TProjectXml)serializer.Deserialize(stream);
                    
                    
                   
                    stream.Close();                    
                }
            }
            catch (System.Exception ex)
            {
                // Failures are reported, not rethrown, so construction still succeeds.
                m_outputWindow.OutputLine(ex.Message);
            }

        }
        private DummyOutputWindow m_outputWindow;

        public byte[] ToArray()
        {
            // FileMode.Open throws if Tmp.prj is absent.
            System.IO.FileStream  fileIn = new System.IO.FileStream("Tmp.prj", System.IO.FileMode.Open);

            return GenerateFromXml(fileIn);
        }
        System.Xml.XmlTextReader xmlIn;
        

        public void ToNextName(string Name)
        {

            MoveToNextElement(xmlIn);
            // Skips end elements and comments, then fails unless the next node has this name; it
            // logs the position and closes the reader before throwing.
            if (xmlIn.Name != Name)
            {
                LogPosition(xmlIn);
                xmlIn.Close();
                throw new System.ArgumentException("Неверный формат файла");
                
            }
        }
        public void TestName(string Name)
        {
            
            if (xmlIn.Name != Name)
            {
                LogPosition(xmlIn);
                xmlIn.Close();
                throw new System.ArgumentException("Неверный формат файла");

            }
        }
        public void TestID(int ID)
        {
            // Convert.ToInt32 maps a missing attribute (null) to 0. Unlike the name checks, a
            // mismatch here leaves the reader open.
            int testID = System.Convert.ToInt32(xmlIn.GetAttribute("ID"));
            if (testID != ID)
            {
                LogPosition(xmlIn);
                throw new System.ArgumentException("Неверный формат файла");

            }
        }
        /// <summary>
        /// Advances like ToNextName but returns false instead of throwing.
        /// </summary>
        public bool TestNextName(string Name)
        {
            MoveToNextElement(xmlIn);
            return xmlIn.Name == Name;
        }


       
        static byte[] StructureToByteArray(object obj)
        {
            int len = Marshal.SizeOf(obj);

            byte[] arr = new byte[len];

            IntPtr ptr = Marshal.AllocHGlobal(len);

            Marshal.StructureToPtr(obj, ptr, false);

            Marshal.Copy(ptr, arr, 0, len);

            Marshal.FreeHGlobal(ptr);

            return arr;
        }
        /// <summary>
        /// The finally block frees the unmanaged buffer even if StructureToPtr throws.
        /// </summary>
        static byte[] StructureToByteArray1(object obj)
        {
            byte[] rawdatas = new byte[Marshal.SizeOf(obj)];

            IntPtr rawdatasptr = Marshal.AllocHGlobal(Marshal.SizeOf(obj));
            try
            {
                Marshal.StructureToPtr(obj, rawdatasptr, false);
                Marshal.Copy(rawdatasptr, rawdatas, 0, rawdatas.Length);
            }
            finally
            {
                Marshal.FreeHGlobal(rawdatasptr);
            }

            return rawdatas;
        }
        public byte[] GenerateFromXml(Stream stream)
        {
            int Version = 0x2EA5;
            int nPages = 2;
            TPassword_View pass = new TPassword_View();
            TAlarmList_View alrmList = new TAlarmList_View();
            T_User_Page[] Pages = new T_User_Page[nPages];
            for (int i = 0; i < nPages; i++)
                Pages[i] = new T_User_Page();

            // Closing the reader also closes the stream that ToArray opened.
            xmlIn = new System.Xml.XmlTextReader(stream);
            xmlIn.Close();

            byte[] outbuffer = new byte[0x4000];
            int iNextUss = 0;

            byte[] bP = pass.GetBytes();
            // Blocks are length-prefixed with the first two bytes of the int, which are the
            // low-order bytes on little-endian hardware.
            Array.ConstrainedCopy(BitConverter.GetBytes(bP.Length), 0, outbuffer, 0, 2);
            Array.ConstrainedCopy(bP, 0, outbuffer, 2, bP.Length);
            iNextUss = bP.Length + 2;
            bP = alrmList.GetBytes();
            Array.ConstrainedCopy(BitConverter.GetBytes(bP.Length), 0, outbuffer, iNextUss, 2);
            Array.Copy(bP, 0, outbuffer, iNextUss + 2, bP.Length);
            iNextUss += bP.Length + 2;


  
            
            Array.ConstrainedCopy(BitConverter.GetBytes(nPages), 0, outbuffer, iNextUss, 2);
            iNextUss += 2;

            short[] addrs = new short[nPages + 1];
            // Slot 0 holds the page count and slots 1..n hold each page's offset within outbuffer,
            // that is relative to the start of the body.
            addrs[0] = (short)nPages;
            int iTIndex = 1;
            byte[] srtPage;
            foreach (T_User_Page Page in Pages)
            {
                addrs[iTIndex] = (short)iNextUss;
                srtPage = Page.GetBytes();
                Array.ConstrainedCopy(srtPage, 0, outbuffer, iNextUss, srtPage.Length);
                iNextUss = iNextUss + srtPage.Length;
                iTIndex++;
            }
            int headerLength = addrs.Length;
            byte[] out_pr = null;
            // Output layout is 2 length bytes, 2 version bytes, the offset table, the body and a
            // 2-byte sum. With two pages the table is 3 shorts, so a body of n bytes gives n + 12
            // bytes.
            out_pr = new byte[iNextUss + headerLength*2 + 6];
            Array.ConstrainedCopy(BitConverter.GetBytes(iNextUss + 8), 0, out_pr, 0, 2);
            Array.ConstrainedCopy(BitConverter.GetBytes(Version), 0, out_pr, 2, 2);
            // Buffer.BlockCopy counts bytes, hence the count of headerLength * 2 for the short
            // array.
            Buffer.BlockCopy(addrs, 0, out_pr, 4, headerLength * 2);
            Array.ConstrainedCopy(outbuffer, 0, out_pr, headerLength * 2 + 4, iNextUss);
            short Summ = 0;
            // iNextUss now marks the checksum position, which is two bytes before the end.
            iNextUss += headerLength * 2 + 4;
            
            for (int i = 0; i < iNextUss ; i++)
            {
               // The sum covers every byte before the checksum and wraps modulo 2^16 in the
               // default unchecked context. Bytes 0–1 still hold iNextUss + 8 at this point.
               Summ += out_pr[i];
            }
            
            Array.ConstrainedCopy(BitConverter.GetBytes(Summ), 0, out_pr, iNextUss, 2);

            m_outputWindow.OutputLine("Размер проекта :" + out_pr.Length.ToString());
            // Rewrites the leading length with the full array size after the sum has been
            // computed.
            Array.ConstrainedCopy(BitConverter.GetBytes(out_pr.Length), 0, out_pr, 0, 2);

            return out_pr;
        }
        private static void MoveToNextElement(XmlTextReader xmlIn)
        {
            xmlIn.Read();
            
            // Reading stops at the first node that is neither an end element nor a comment. At end
            // of input Read leaves NodeType as None, which ends the loop.
            while ((xmlIn.NodeType == XmlNodeType.EndElement) || (xmlIn.NodeType == XmlNodeType.Comment))
            {
                xmlIn.Read();
            }

        }
        private void LogPosition(XmlTextReader xmlIn)
        {
            m_outputWindow.OutputText("Недействительный символ :" + xmlIn.LineNumber.ToString() + " / " + xmlIn.LinePosition.ToString() + "\r\n");
            
        }
    }
}
