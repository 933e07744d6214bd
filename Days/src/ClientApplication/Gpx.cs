/*
 * Maps both GPX schema versions onto plain classes for XmlSerializer, and the root's namespace
 * decides which class a file deserializes into. Waypoints sit at the top level, while track points
 * nest as trk, trkseg and trkpt and reuse the waypoint type, so both kinds of point are read
 * alike. For 1.0, gpxTrk.trkseg flattens a track's segments.
 */
using System;
using System.Linq;
using System.Xml.Serialization;

// The GPX file formats as XmlSerializer classes, in the shape of the schemas: gpxType for
// GPX 1.1, gpx for GPX 1.0. Only the points' time, position and name are read.
namespace Gpx
{
    /// <summary>
    /// A 1.0 file does not deserialize into this class, because its root namespace differs.
    /// </summary>
    [XmlRoot("gpx", Namespace = "http://www.topografix.com/GPX/1/1", IsNullable = false)]
    public class gpxType
    {
        [XmlElement("wpt")]
        public wptType[] wpt;

        [XmlElement("trk")]
        public trkType[] trk;
    }

    [XmlType(Namespace = "http://www.topografix.com/GPX/1/1")]
    public class wptType
    {
        /// <summary>
        /// Nullable, so a point without a time element stays null instead of getting a default
        /// date.
        /// </summary>
        [XmlElement("time")]
        public DateTime? time;

        [XmlElement("name")]
        public string name;

        [XmlAttribute("lat")]
        public decimal lat;

        [XmlAttribute("lon")]
        public decimal lon;
    }

    [XmlType(Namespace = "http://www.topografix.com/GPX/1/1")]
    public class trkType
    {
        [XmlElement("trkseg")]
        public trksegType[] trkseg;
    }

    [XmlType(Namespace = "http://www.topografix.com/GPX/1/1")]
    public class trksegType
    {
        [XmlElement("trkpt")]
        public wptType[] trkpt;
    }

    [XmlRoot("gpx", Namespace = "http://www.topografix.com/GPX/1/0", IsNullable = false)]
    public class gpx
    {
        [XmlElement("wpt")]
        public gpxWpt[] wpt;

        [XmlElement("trk")]
        public gpxTrk[] trk;
    }

    [XmlType(AnonymousType = true, Namespace = "http://www.topografix.com/GPX/1/0")]
    public class gpxWpt
    {
        [XmlElement("time")]
        public DateTime? time;

        [XmlElement("name")]
        public string name;

        [XmlAttribute("lat")]
        public decimal lat;

        [XmlAttribute("lon")]
        public decimal lon;
    }

    [XmlType(AnonymousType = true, Namespace = "http://www.topografix.com/GPX/1/0")]
    public class gpxTrk
    {
        /// <summary>
        /// The XML trkseg elements land here, and the property named trkseg is computed from them.
        /// </summary>
        [XmlElement("trkseg")]
        public gpxTrkTrkseg[] segments;

        // The points of all the track's segments, in file order.
        [XmlIgnore]
        public gpxWpt[] trkseg
        {
            // Example: segments holding 2 points, no points and 1 point give 3 points in that
            // order. A track with no segments gives null, not an empty array.
            get { return segments == null ? null : segments.Where(s => s.trkpt != null).SelectMany(s => s.trkpt).ToArray(); }
        }
    }

    [XmlType(AnonymousType = true, Namespace = "http://www.topografix.com/GPX/1/0")]
    public class gpxTrkTrkseg
    {
        [XmlElement("trkpt")]
        public gpxWpt[] trkpt;
    }
}
