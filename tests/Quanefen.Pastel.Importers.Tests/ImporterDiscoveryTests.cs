/*
 * Checks that MEF discovery finds exactly these five importers with their expected format titles,
 * and that each importer's default format is its first format.
 */
using System.Linq;
using Xunit;

namespace Quanefen.Pastel.Importers.Tests
{
    public class ImporterDiscoveryTests
    {
        [Fact]
        public void MefFindsEveryImporterWithItsFormats()
        {
            // ToDictionary throws if two importers share a title, so a duplicate title fails the
            // test at this line.
            var formats = Importers.All.ToDictionary(i => i.Title, i => i.Formats.Select(f => f.Title).ToList());

            Assert.Equal(new[] { "(Netcash Feeds)", "Netcash CSV Importer", "OFX/OFC (Generic)", "QIF (Generic)", "Text Importer" }, formats.Keys.OrderBy(t => t));
            Assert.Equal(new[] { "Nedinform", "Standard Bank - Cats" }, formats["Text Importer"]);
            Assert.Equal(8, formats["OFX/OFC (Generic)"].Count);
            Assert.Contains("Mercantile Bank", formats["OFX/OFC (Generic)"]);
            Assert.Equal(new[] { "QIF (Generic)" }, formats["QIF (Generic)"]);
            Assert.Equal(new[] { "Netcash" }, formats["Netcash CSV Importer"]);
            Assert.Equal(new[] { "(Netcash Feeds)" }, formats["(Netcash Feeds)"]);
            Assert.All(Importers.All, i => Assert.Same(i.Formats[0], i.DefaultFormat));
        }
    }
}
