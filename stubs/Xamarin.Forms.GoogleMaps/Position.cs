// Stand-in for the Xamarin.Forms.GoogleMaps package (see Map.cs): positions, distances and regions.
using System;

namespace Xamarin.Forms.GoogleMaps
{
    public struct Position
    {
        public Position(double latitude, double longitude)
        {
            Latitude = latitude;
            Longitude = longitude;
        }

        public double Latitude { get; }
        public double Longitude { get; }

        /// <summary>
        /// Great-circle distance, used by the geocoder to find the nearest place.
        /// </summary>
        internal Distance DistanceTo(Position other)
        {
            const double earthRadiusMeters = 6371000;
            double ToRadians(double degrees) => degrees * Math.PI / 180;
            var dLat = ToRadians(other.Latitude - Latitude);
            var dLon = ToRadians(other.Longitude - Longitude);
            var a = Math.Sin(dLat / 2) * Math.Sin(dLat / 2) + Math.Cos(ToRadians(Latitude)) * Math.Cos(ToRadians(other.Latitude)) * Math.Sin(dLon / 2) * Math.Sin(dLon / 2);
            return Distance.FromMeters(earthRadiusMeters * 2 * Math.Atan2(Math.Sqrt(a), Math.Sqrt(1 - a)));
        }

        public override string ToString() => $"{Latitude:0.#####}, {Longitude:0.#####}";
    }

    public struct Distance
    {
        private const double MetersPerMile = 1609.344;

        private Distance(double meters)
        {
            Meters = meters;
        }

        public double Meters { get; }

        public double Miles => Meters / MetersPerMile;

        public static Distance FromMiles(double miles) => new Distance(miles * MetersPerMile);

        public static Distance FromMeters(double meters) => new Distance(meters);
    }

    public class MapSpan
    {
        private MapSpan(Position center, Distance radius)
        {
            Center = center;
            Radius = radius;
        }

        public Position Center { get; }

        public Distance Radius { get; }

        /// <summary>
        /// Keeps the radius exactly as given. The package's MapSpan stores latitude and longitude
        /// degrees and derives Radius from them, so there it only approximates the radius passed.
        /// </summary>
        public static MapSpan FromCenterAndRadius(Position center, Distance radius) => new MapSpan(center, radius);
    }
}
