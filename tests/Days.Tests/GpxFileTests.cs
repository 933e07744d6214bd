/*
 * Tests the GPX types by deserializing literal XML. The 1.1 type keeps a separate point list in
 * each track segment, while the 1.0 type exposes a track's segments as one flat list of points.
 * XML in the 1.0 namespace is refused by the 1.1 type, and that refusal is what makes the 1.0
 * fallback reachable.
 */
using System.IO;
using System.Linq;
using System.Xml.Serialization;
using Xunit;

namespace Days.Tests
{
    // GpxLinkLogic reads a GPX file as 1.1 (Gpx.gpxType) and, failing that, as 1.0 (Gpx.gpx).
    public class GpxFileTests
    {
        /// <summary>
        /// Deserializes a string into T with XmlSerializer. The serializer throws
        /// InvalidOperationException when the root element or its namespace does not match T, and
        /// the last test relies on that.
        /// </summary>
        static T Read<T>(string xml)
        {
            using (var reader = new StringReader(xml))
                return (T)new XmlSerializer(typeof(T)).Deserialize(reader);
        }

        [Fact]
        public void Gpx11TrackPointsAndWaypointsAreRead()
        {
            var g = Read<Gpx.gpxType>(
                "<gpx version='1.1' xmlns='http://www.topografix.com/GPX/1/1'>" +
                "<wpt lat='35.5' lon='139.25'><time>2016-05-01T10:00:00Z</time><name>A</name></wpt>" +
                "<wpt lat='1' lon='2'><name>no time</name></wpt>" +
                "<trk><trkseg><trkpt lat='35.6' lon='139.7'><time>2016-05-01T10:01:00Z</time></trkpt></trkseg>" +
                "<trkseg><trkpt lat='35.7' lon='139.8'><time>2016-05-01T10:02:00Z</time></trkpt></trkseg></trk></gpx>");

            Assert.Equal(35.5m, g.wpt[0].lat);
            Assert.Equal("A", g.wpt[0].name);
            // The XML time carries 'Z' and may come back as local time, so it is converted to UTC
            // before it is compared with 10:00.
            Assert.Equal(new System.DateTime(2016, 5, 1, 10, 0, 0), g.wpt[0].time.Value.ToUniversalTime());
            // A waypoint without a time element leaves its nullable time null.
            Assert.Null(g.wpt[1].time);
            // Each trkseg keeps its own point list, so the first point of each of the two segments
            // gives 139.7 and 139.8.
            Assert.Equal(new[] { 139.7m, 139.8m }, g.trk[0].trkseg.Select(s => s.trkpt[0].lon));
        }

        [Fact]
        public void Gpx10TrackSegmentsAreReadAsOneListOfPoints()
        {
            var g = Read<Gpx.gpx>(
                "<gpx version='1.0' xmlns='http://www.topografix.com/GPX/1/0'>" +
                "<wpt lat='10' lon='20'><time>2016-05-01T10:00:00Z</time></wpt>" +
                "<trk><trkseg><trkpt lat='11' lon='21'><time>2016-05-01T10:01:00Z</time></trkpt>" +
                "</trkseg><trkseg><trkpt lat='12' lon='22'><time>2016-05-01T10:02:00Z</time></trkpt></trkseg></trk></gpx>");

            Assert.Equal(20m, g.wpt[0].lon);
            // Here trkseg is itself the point list: the points of both segments, 11 and 12, end up
            // in it in order.
            Assert.Equal(new[] { 11m, 12m }, g.trk[0].trkseg.Select(p => p.lat));
        }

        [Fact]
        public void Gpx10FileIsNotReadAsGpx11()
        {
            Assert.Throws<System.InvalidOperationException>(() =>
                Read<Gpx.gpxType>("<gpx version='1.0' xmlns='http://www.topografix.com/GPX/1/0'/>"));
        }
    }
}
