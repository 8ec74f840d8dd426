/*
 * Links the designer to an FSimulator object, created in-process or obtained as a .NET Remoting
 * proxy over HTTP. The constructor takes the COM number and node from the main form options and
 * immediately calls ConnectProc against localhost on port 8989. ConnectProc configures the
 * simulator and sets connected and the form's status display. Send writes project bytes through
 * that same simulator instance, and DisconnectProc drops it. Errors go into one shared message
 * string that GetErrMessage returns.
 */
namespace PPLC_Designer
{
  using System;
  using System.Windows.Forms;
  using System.Runtime.Remoting;
  using System.Runtime.Remoting.Channels;
  using System.Runtime.Remoting.Channels.Http;

  public class ServerExch : IComm
  {
    public fgat2004.Trayserv trayserv;
    private int COM_Num;
    private int Node;
    private FSimulator remSim;
    private MainForm mainForm;
    private HttpChannel channel;
    private string connectname = "";
    private string regport = "8989";
    /// <summary>
    /// Set by ConnectProc, cleared by DisconnectProc, and also exposed through Opened.
    /// </summary>
    public bool connected = false;
    /// <summary>
    /// Holds the most recent error text; nothing here resets it after a later success.
    /// </summary>
    private string sResErrMess = "";
    private bool registered = false;
    private bool ByLocalServer = false;
    //-------------------------------------------------------------------
    public ServerExch(MainForm AmainForm)
    {
      mainForm=AmainForm;
      COM_Num=mainForm.m_options.COM;
      Node=mainForm.m_options.Node;
      if (ByLocalServer)
      {
        trayserv = new fgat2004.Trayserv(true);
        trayserv.DisableServerStop(true);
      }
      // ByServer is true, so the remote proxy path is taken; the outcome is visible only through
      // connected/Opened.
      ConnectProc(true, "localhost", regport, 0, COM_Num, Node);
    }
    //-------------------------------------------------------------------
    public bool Opened
    {
      get
      {
        return this.connected;
      } // get
      set
      {
        this.connected = value;
      }
    }//-Opened
    //-------------------------------------------------------------------
    public byte[] Send(byte cmd, int Addr, int Len, byte[] data)
    {
      byte[] bSE = {1};
      byte[] bSC = {0};
      // With no connection (remSim null) nothing is written and failure is returned; the result
      // is 1 on failure and 0 on success.
      if ((remSim == null) || (!remSim.PlcWritePrоject(data, Len, Addr)))
      {
        sResErrMess = "Не удалось записать программу в контроллер из-за нарушения связи.";
        return bSE;
      }
      return bSC;//ВЫПОЛНЕНО УСПЕШНО
    }

    //-------------------------------------------------------------------
    public void DisconnectProc()
    {
      connected = false;
      if (trayserv != null)
      {
        trayserv.ServerStop();
        remSim.Upload();
      }
      // From here on, Send reports failure until ConnectProc runs again.
      remSim = null;
    }
    //-------------------------------------------------------------------
    public void Close()
    {
      DisconnectProc();
    }
    //-------------------------------------------------------------------
    public string GetErrMessage()
    {
      return sResErrMess;
    }
    //-------------------------------------------------------------------

    public void ShowConnection()
    {
      mainForm.ShowOnline();
    }

    //-------------------------------------------------------------------

    public CannalTypes.CannalType COMType
    {
      get
      {
        return CannalTypes.CannalType.FregatServer;
      }
    }// - COMType
    //-------------------------------------------------------------------

    public int iCOM_Num
    {
      get
      {
        return COM_Num;
      }
      set
      {
        COM_Num = value;
      }
    }// - iCOM_Num
    //-------------------------------------------------------------------

    public int iNode
    {
      get
      {
        return Node;
      }
      set
      {
        Node = value;
      }
    }// - Node
    //-------------------------------------------------------------------
    public void  ConnectProc(bool ByServer, string hostname, string portname, int interfacetype,
      int comnumber, int node)
    {
      try
      {
        if (!ByServer)
        {
          //Данные
          remSim = new FSimulator();
          mainForm.ShowOnFregatServer();
                   
        }
        else //Данные вызваны удаленным вызовом
        {
          try
          {
            channel = new HttpChannel();
            // The flag only records whether constructing the channel threw; execution continues to
            // GetObject either way.
            registered = true;
          }
          catch (Exception ex)
          {
            sResErrMess = "Ошибка создания удаленного соединения.\n" + ex.Message;
            registered = false;
          }
          remSim =  (FSimulator)Activator.GetObject(typeof(FSimulator),
            "http://" + hostname + ":" + portname + "/FSim.rem");
          mainForm.ShowOnRemoteFregatServer();          
        }// else Данные вызваны удаленным вызовом
        // Mode, node and interface are set before SetCOM. The casts here and below are unchecked:
        // a node of 40000 becomes -25536, and a COM number of 256 becomes 0.
        remSim.SetMode = true;
        remSim.SetNode = (short)(node);
        remSim.SetInterface(interfacetype);
        remSim.GetStatus();
        Int32 res = remSim.SetCOM((byte)(comnumber));
        // Any nonzero result counts as failure: connected stays false, the status display is
        // switched off, and a message box is shown.
        if (res != 0)
        {
          connected = false;
          mainForm.ShowOffFregatServer();
          MessageBox.Show("Не выполняется команда SetCOM", "Ошибка при установке связи");
          sResErrMess = "Ошибка при установке связи";
          return;
        }
        connectname = remSim.GetControllerType() + ":\n\r???";
        connected = true;
      }
      catch (Exception ex)
      {
        // Catches exceptions from proxy use or the configuration calls, leaving the link marked as
        // not connected.
        connected = false;
        mainForm.ShowOffFregatServer();
        MessageBox.Show(ex.Message, "Ошибка при установке связи");
        sResErrMess = "Ошибка при установке связи";
      }
    }//ConnectProc
  }
}
