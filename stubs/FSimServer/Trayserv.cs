// Stand-in for the exchange server's tray program (README, "Stand-ins"): it runs the FSimulator
// service in this process instead of a separate server.
using System.Runtime.Remoting.Channels;

namespace fgat2004
{
    public class Trayserv
    {
        private IChannel channel;
        private bool stopDisabled;

        public Trayserv(bool start)
        {
            if (start)
                channel = FSimHost.Start(8989);
        }

        public void DisableServerStop(bool disable)
        {
            stopDisabled = disable;
        }

        public void ServerStop()
        {
            if (channel != null && !stopDisabled)
            {
                ChannelServices.UnregisterChannel(channel);
                channel = null;
            }
        }
    }
}
