/*
 * Checks the shared string helpers: coordinate system names parse only on an exact match, and
 * integer text falls back to zero.
 */
using SolvaLin.Shared;
using SolvaLin.Shared.Enums;
using Xunit;

namespace SolvaLin.Tests
{
    public class SharedTests
    {
        [Theory]
        [InlineData("Ireland 1965", CoordinateSystems.Ireland1965)]
        [InlineData("UTM", CoordinateSystems.UTM)]
        [InlineData("ITM", CoordinateSystems.ITM)]
        [InlineData("itm", CoordinateSystems.WebMercator)]
        [InlineData("WebMercator", CoordinateSystems.WebMercator)]
        [InlineData(null, CoordinateSystems.WebMercator)]
        public void ToCoordinateSystemMatchesExactNamesElseTheDefaultGiven(string name, CoordinateSystems expected)
        {
            Assert.Equal(expected, name.ToCoordinateSystem(CoordinateSystems.WebMercator));
            // Without an explicit default the fallback is UKOSTN, so every row that fell back
            // above expects UKOSTN here, including "itm", null and even "WebMercator".
            Assert.Equal(expected == CoordinateSystems.WebMercator ? CoordinateSystems.UKOSTN : expected, name.ToCoordinateSystem());
        }

        [Theory]
        [InlineData("42", 42)]
        [InlineData("-7", -7)]
        [InlineData(null, 0)]
        [InlineData("4x", 0)]
        [InlineData("2147483648", 0)]
        public void ToIntGivesZeroForBadInput(string text, int expected)
        {
            // "2147483648" is one past int.MaxValue, so overflow gives 0 just like null or "4x".
            Assert.Equal(expected, PELRITOSharedUtils.ToInt(text));
        }
    }
}
