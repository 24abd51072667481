// Stand-in for the Xamarin.Forms.GoogleMaps geocoder (see Map.cs). Google's geocoding service is
// not rebuilt: a small table of named places with their real coordinates, matched by name, and the
// nearest names for a position.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace Xamarin.Forms.GoogleMaps
{
    public class Geocoder
    {
        private static readonly (string Name, Position Position)[] _places =
        {
            ("Madrid, Spain", new Position(40.4168, -3.7038)),
            ("Puerta del Sol, Madrid, Spain", new Position(40.4169, -3.7035)),
            ("Museo del Prado, Madrid, Spain", new Position(40.4138, -3.6921)),
            ("Retiro Park, Madrid, Spain", new Position(40.4153, -3.6845)),
            ("Santiago Bernabeu Stadium, Madrid, Spain", new Position(40.4531, -3.6883)),
            ("Toledo, Spain", new Position(39.8628, -4.0273)),
            ("Mexico City, Mexico", new Position(19.4326, -99.1332)),
            ("Palacio de Bellas Artes, Mexico City, Mexico", new Position(19.4352, -99.1412)),
            ("Chapultepec Park, Mexico City, Mexico", new Position(19.4204, -99.1819)),
            ("Coyoacan, Mexico City, Mexico", new Position(19.3467, -99.1617)),
            ("Puebla, Mexico", new Position(19.0414, -98.2063)),
            ("Guadalajara, Mexico", new Position(20.6597, -103.3496)),
            ("New York, USA", new Position(40.7128, -74.0060)),
            ("Times Square, New York, USA", new Position(40.7580, -73.9855)),
            ("Central Park, New York, USA", new Position(40.7829, -73.9654)),
            ("Newark, New Jersey, USA", new Position(40.7357, -74.1724))
        };

        /// <summary>
        /// Places whose name holds the address, or whose first part the address holds; shortest
        /// name first, so a city comes before the sights in it.
        /// </summary>
        public Task<IEnumerable<Position>> GetPositionsForAddressAsync(string address)
        {
            var query = (address ?? string.Empty).Trim();
            var found = query.Length == 0 ? Enumerable.Empty<Position>() : _places
                .Where(p => p.Name.Contains(query, StringComparison.OrdinalIgnoreCase)
                    || query.Contains(p.Name.Split(',')[0], StringComparison.OrdinalIgnoreCase))
                .OrderBy(p => p.Name.Length)
                .Select(p => p.Position)
                .ToList();
            return Task.FromResult(found);
        }

        /// <summary>
        /// Place names nearest first.
        /// </summary>
        public Task<IEnumerable<string>> GetAddressesForPositionAsync(Position position) =>
            Task.FromResult<IEnumerable<string>>(_places
                .OrderBy(p => p.Position.DistanceTo(position).Meters)
                .Select(p => p.Name)
                .ToList());
    }
}
