// Stand-in for the exchange server's remote object (README, "Stand-ins"): the real server drives
// the controller; this one checks what it is given, prints each call and keeps the last image
// written in a file.
using System;
using System.IO;

public class FSimulator : MarshalByRefObject
{
    /// <summary>File that receives the last image written; set by the host.</summary>
    public static string ImageFile = "fsim-image.bin";

    private static void Log(string call)
    {
        Console.WriteLine("FSimulator." + call);
    }

    public bool SetMode
    {
        set { Log("SetMode = " + value); }
    }

    public short SetNode
    {
        set { Log("SetNode = " + value); }
    }

    public void SetInterface(int type)
    {
        Log("SetInterface(" + type + ")");
    }

    public void GetStatus()
    {
        Log("GetStatus()");
    }

    /// <summary>0 when the port is one that the designer's options allow (1 to 63), else 1.</summary>
    public Int32 SetCOM(byte com)
    {
        Int32 res = (com >= 1 && com <= 63) ? 0 : 1;
        Log("SetCOM(" + com + ") -> " + res);
        return res;
    }

    public string GetControllerType()
    {
        Log("GetControllerType()");
        return "PPLC-01 (stand-in)";
    }

    public bool PlcWritePrоject(byte[] data, int len, int addr)
    {
        bool ok = data != null && data.Length == len;
        Log("PlcWritePrоject(" + len + " bytes, addr " + addr + ") -> " + ok);
        if (ok)
            File.WriteAllBytes(ImageFile, data);
        return ok;
    }

    public void Upload()
    {
        Log("Upload()");
    }
}
