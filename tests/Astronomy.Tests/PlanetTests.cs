using System;
using AWBLibrary;
using QualeNor;
using Xunit;

namespace Astronomy.Tests
{
    public class PlanetTests
    {
        [Fact]
        public void CalculatePlanetPosition_Venus_GivesPublishedApparentPlace()
        {
            var vsop = new VSOP87Controller();
            var utc = new DateTime(1992, 12, 20, 0, 0, 0);
            vsop.CalculatePlanetPosition(2448976.5, 51.5, -0.1, TimeSpan.Zero, utc, "Europe/London", utc,
                GTypes.EPlanet.Venus);
            Assert.Equal("21h 04m 41s", vsop.VenusRAStr);
            Assert.Equal("-18º 53' 17\"", vsop.VenusDecStr);
            Assert.Equal(0.911, vsop.VenusDist, 3);
        }
    }
}
