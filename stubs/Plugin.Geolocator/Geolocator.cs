// Stand-in for Xam.Plugin.Geolocator: the stand-in device stays at one place,
// CrossGeolocator.DevicePosition, and reports it when asked.
using System;
using System.Threading.Tasks;
using Plugin.Geolocator.Abstractions;

namespace Plugin.Geolocator.Abstractions
{
    /// <summary>The stand-in device always knows where it is, so this is never thrown.</summary>
    public class GeolocationException : Exception
    {
    }

    public class Position
    {
        public double Latitude { get; set; }
        public double Longitude { get; set; }
    }

    public interface IGeolocator
    {
        double DesiredAccuracy { get; set; }
        Task<Position> GetPositionAsync(TimeSpan? timeout = null);
    }
}

namespace Plugin.Geolocator
{
    public static class CrossGeolocator
    {
        public static IGeolocator Current { get; } = new GeolocatorImplementation();

        /// <summary>Where the stand-in device is, in decimal degrees (the Royal Observatory, Greenwich).</summary>
        public static Position DevicePosition { get; } = new Position { Latitude = 51.4769, Longitude = -0.0005 };

        private sealed class GeolocatorImplementation : IGeolocator
        {
            public double DesiredAccuracy { get; set; } = 100;

            public Task<Position> GetPositionAsync(TimeSpan? timeout = null)
            {
                return Task.FromResult(new Position { Latitude = DevicePosition.Latitude, Longitude = DevicePosition.Longitude });
            }
        }
    }
}
