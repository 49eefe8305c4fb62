/*
 * Latitude and longitude pair; JsonProperty keeps the lowercase JSON names, and the two-argument
 * constructor fills both values.
 */
using Newtonsoft.Json;

public class Location
{
    [JsonProperty("latitude")]
    public double latitude { get; set; }
    [JsonProperty("longitude")]
    public double longitude { get; set; }
    public Location()
    {

    }

    public Location(double lat, double lon)
    {
        latitude = lat;
        longitude = lon;
    }
}
