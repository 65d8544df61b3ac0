// Stand-in for Android.Net and Android.Net.Wifi of Mono.Android: URIs, and a Wi-Fi manager that
// reports this machine's own address.
using System.Linq;
using System.Net;
using System.Net.NetworkInformation;
using System.Net.Sockets;
using Android.OS;

namespace Android.Net
{
    public sealed partial class Uri : Java.Lang.Object, IParcelable
    {
        private readonly string text;

        private Uri(string text) { this.text = text; }

        public string Scheme
        {
            get
            {
                var colon = text.IndexOf(':');
                return colon > 0 ? text.Substring(0, colon) : null;
            }
        }

        /// <summary>What follows the scheme and its colon.</summary>
        private string Rest { get { return Scheme == null ? text : text.Substring(Scheme.Length + 1); } }

        /// <summary>The authority after //: for families://event/CODE it is event.</summary>
        public string Host
        {
            get
            {
                var rest = Rest;
                if (!rest.StartsWith("//"))
                    return null;
                var end = rest.IndexOfAny(new[] { '/', '?', '#' }, 2);
                return end < 0 ? rest.Substring(2) : rest.Substring(2, end - 2);
            }
        }

        /// <summary>The decoded path: for file:///a/b.txt and content://authority/a/b.txt it is /a/b.txt.</summary>
        public string Path
        {
            get
            {
                var rest = Rest;
                if (rest.StartsWith("//"))
                {
                    var slash = rest.IndexOf('/', 2);
                    rest = slash < 0 ? "" : rest.Substring(slash);
                }
                var end = rest.IndexOfAny(new[] { '?', '#' });
                return System.Uri.UnescapeDataString(end < 0 ? rest : rest.Substring(0, end));
            }
        }

        public static Uri Parse(string uriString) { return new Uri(uriString); }

        public static Uri FromFile(Java.IO.File file) { return new Uri("file://" + file.AbsolutePath); }

        public override string ToString() { return text; }
    }
}

namespace Android.Net.Wifi
{
    public class WifiInfo : Java.Lang.Object
    {
        /// <summary>The IPv4 address with its first byte lowest, as Android gives it.</summary>
        public int IpAddress { get; internal set; }
    }

    public class WifiManager : Java.Lang.Object
    {
        /// <summary>The first IPv4 address of an interface that is up, other than loopback; else 127.0.0.1.</summary>
        public WifiInfo ConnectionInfo
        {
            get
            {
                var address = NetworkInterface.GetAllNetworkInterfaces()
                    .Where(n => n.OperationalStatus == OperationalStatus.Up && n.NetworkInterfaceType != NetworkInterfaceType.Loopback)
                    .SelectMany(n => n.GetIPProperties().UnicastAddresses)
                    .Select(a => a.Address)
                    .FirstOrDefault(a => a.AddressFamily == AddressFamily.InterNetwork) ?? IPAddress.Loopback;
                return new WifiInfo { IpAddress = System.BitConverter.ToInt32(address.GetAddressBytes(), 0) };
            }
        }
    }
}
