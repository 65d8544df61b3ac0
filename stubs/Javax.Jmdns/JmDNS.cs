// Stand-in for javax.jmdns's JmDNS and ServiceInfo as the jmdns binding exposes them: services are
// announced by multicast DNS through Makaretu.Dns.Multicast, on the interface holding the address.
using System.Linq;
using System.Net;
using Makaretu.Dns;

namespace Javax.Jmdns
{
    public class ServiceInfo : Java.Lang.Object
    {
        private ServiceInfo(string type, string name, int port, string text)
        {
            Type = type;
            Name = name;
            Port = port;
            Text = text;
        }

        /// <summary>A fully qualified service type, such as _http._tcp.local.</summary>
        public string Type { get; }
        public string Name { get; }
        public int Port { get; }
        public string Text { get; }

        internal ServiceProfile Profile { get; set; }

        public static ServiceInfo Create(string type, string name, int port, string text) { return new ServiceInfo(type, name, port, text); }
    }

    public class JmDNS : Java.Lang.Object
    {
        private readonly IPAddress address;
        private readonly MulticastService multicast;
        private readonly ServiceDiscovery discovery;

        private JmDNS(IPAddress address, string name)
        {
            this.address = address;
            Name = name;
            multicast = new MulticastService(interfaces => interfaces.Where(n => n.GetIPProperties().UnicastAddresses.Any(a => a.Address.Equals(address))));
            discovery = new ServiceDiscovery(multicast);
            multicast.Start();
        }

        public string Name { get; }

        /// <summary>
        /// The name is only kept and never reaches the multicast service, whereas JmDNS announces
        /// its address under this name as its host name.
        /// </summary>
        public static JmDNS Create(Java.Net.InetAddress addr, string name) { return new JmDNS(addr.Address, name); }

        public void RegisterService(ServiceInfo info)
        {
            var serviceName = info.Type.EndsWith(".local.") ? info.Type.Substring(0, info.Type.Length - ".local.".Length) : info.Type.TrimEnd('.');
            info.Profile = new ServiceProfile(info.Name, serviceName, (ushort)info.Port, new[] { address });
            if (!string.IsNullOrEmpty(info.Text))
                info.Profile.AddProperty(info.Text, "");
            discovery.Advertise(info.Profile);
            discovery.Announce(info.Profile);
        }

        public void UnregisterService(ServiceInfo info)
        {
            if (info.Profile != null)
                discovery.Unadvertise(info.Profile);
            info.Profile = null;
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                discovery.Dispose();
                multicast.Dispose();
            }
        }
    }
}
