/*
 * Adds a controller address and a station number to a CBase page element, kept in slots 18 and 19
 * of the serialized object array beside what the base class stores. The address is edited as an
 * octal string.
 */
using System;
using System.Windows.Forms;
using System.Drawing.Drawing2D;
using System.ComponentModel;

namespace PPLC_Designer.Page
{
    public class RBase : CBase, IBase
    {


        #region SerializeObject & DeserializeObject
        /**********************************************************************************/
        /*** Serialize data object                                                      ***/
        /**********************************************************************************/
        public new object[] SerializeObject()
        {
            object[] data = base.SerializeObject();
            data[18] = addr;
            data[19] = node;
            return data;
        }

        /**********************************************************************/
        /*** Remove User control from view                                  ***/
        /*** Deserialize data object                                        ***/
        /*** Add User control                                               ***/
        /**********************************************************************/
        public new void DeserializeObject(object[] so)
        {
            // The control is hidden and unwired while its state is replaced, then wired back after
            // base.DeserializeObject.
            uc.Unwire();
            uc.Visible = false;
            // A slot that does not unbox to int leaves the old value; a failure at node keeps the
            // address already read.
            try
            {		
                addr = (int) so[18];
                node = (int) so[19];
            }
            catch
            {};
            base.DeserializeObject(so);
            uc.Visible = true;
            uc.Wire();
        }


        #endregion

        private Int32 addr = 0x800; // Адрес (2048, восьмиричный 4000).
        private Int32 node = 0; //адрес МПК ( 0 - локальный )

        /*** Constructor ***/
        public RBase(ScrBoard pg, bool show)
            : base(pg, show)
        {
        }

        [Description("Адрес в контроллере восьмиричный"), Category("Base.2 Connection")]
        public String Address
        {
            // Octal text: the default 0x800 reads as "4000".
            get { return Convert.ToString(addr, 8); }
            set
            {
                try 
                {
                    // "17" gives 15; text that is not octal, such as "9", resets the address to
                    // 0x800 instead of throwing.
                    addr = Convert.ToInt32(value, 8);
                }
                catch {
                    addr = 0x800;                    
                }
            }
        }


        [Description("Адерс станции (Node). 0 - Текущий контроллер"), Category("Base.2 Connection")]
        public Int32 Node
        {
            get { return node; }
            // Taken as is, with no range check.
            set { node = value; }
        }
    }
}
