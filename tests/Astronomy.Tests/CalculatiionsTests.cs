using AWBLibrary;
using Xunit;

namespace Astronomy.Tests
{
    public class CalculatiionsTests
    {
        private readonly Calculatiions calc = new Calculatiions();

        [Theory]
        [InlineData("6:30", 6.5 / 24)]
        [InlineData("06:30", 6.5 / 24)]
        [InlineData("6:30:00", 6.5 / 24)]
        [InlineData("06:30:00", 6.5 / 24)]
        [InlineData("-06:00", -0.25)]
        public void TimeToFractionOfDay_PadsHourAndSeconds(string pTime, double pExpected)
        {
            Assert.Equal(pExpected, calc.TimeToFractionOfDay(pTime), 9);
        }
    }
}
