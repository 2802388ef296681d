// Stand-in for ActionStreetMap.Core (map engine): map points and geo coordinates.
namespace ActionStreetMap.Core
{
    /// <summary>A point on the map plane in metres: X east, Y north.</summary>
    public struct MapPoint
    {
        public readonly float X;
        public readonly float Y;

        public MapPoint(float x, float y)
        {
            X = x;
            Y = y;
        }
    }

    public struct GeoCoordinate
    {
        public readonly double Latitude;
        public readonly double Longitude;

        public GeoCoordinate(double latitude, double longitude)
        {
            Latitude = latitude;
            Longitude = longitude;
        }
    }
}
