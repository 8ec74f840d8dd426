// Host of the exchange-server stand-in (README, "Stand-ins"): FSimulator on an HttpChannel at
// http://localhost:8989/FSim.rem. Usage: FSimServer.exe [image file]
using System;
using System.Runtime.Remoting;
using System.Runtime.Remoting.Channels;
using System.Runtime.Remoting.Channels.Http;
using System.Threading;

public static class FSimHost
{
    public static IChannel Start(int port)
    {
        HttpChannel channel = new HttpChannel(port);
        ChannelServices.RegisterChannel(channel, false);
        RemotingConfiguration.RegisterWellKnownServiceType(typeof(FSimulator), "FSim.rem", WellKnownObjectMode.Singleton);
        return channel;
    }

    public static void Main(string[] args)
    {
        if (args.Length > 0)
            FSimulator.ImageFile = args[0];
        Start(8989);
        Console.WriteLine("FSimulator stand-in at http://localhost:8989/FSim.rem, image file " + FSimulator.ImageFile);
        Thread.Sleep(Timeout.Infinite);
    }
}
