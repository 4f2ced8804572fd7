/*
 * Checks that an UpgradeInfo manifest, with non-ASCII text, features and a file entry, survives a
 * round trip through UpdateInfoFormat's text form. It also checks that VersionHelper parses a
 * four-part dotted version.
 */
using System;
using Obmevia.War3Share.Utility;
using Xunit;

namespace War3Share.Tests
{
    public class UpdateInfoFormatTests
    {
        [Fact]
        public void ManifestRoundTrips()
        {
            var info = new UpgradeInfo();
            info.Version = new Version("1.4.3000.1");
            info.ReleaseTime = new DateTime(2008, 3, 1, 12, 30, 0);
            info.Description = "修正错误";
            info.Features.Add("新功能");
            info.Files.Add(new UpgradeFile { Name = "War3Share.exe", Version = new Version("1.4.3000.1"), Size = 1234, Url = "http://localhost/War3Share.exe" });

            // Serialises to text and parses it back. The assertions then compare each field,
            // including the nested file's name, size, URL and version.
            var back = UpdateInfoFormat.FromString(UpdateInfoFormat.ToString(info));

            Assert.Equal(info.Version, back.Version);
            Assert.Equal(info.ReleaseTime, back.ReleaseTime);
            Assert.Equal(info.Description, back.Description);
            Assert.Equal(new[] { "新功能" }, back.Features);
            Assert.Single(back.Files);
            Assert.Equal("War3Share.exe", back.Files[0].Name);
            Assert.Equal(1234, back.Files[0].Size);
            Assert.Equal("http://localhost/War3Share.exe", back.Files[0].Url);
            Assert.Equal(new Version("1.4.3000.1"), back.Files[0].Version);
        }

        [Fact]
        public void VersionHelperReadsDottedVersion()
        {
            // Each dotted part maps in order to major, minor, build and revision.
            Assert.Equal(new Version(1, 20, 0, 6261), VersionHelper.FromString("1.20.0.6261"));
        }
    }
}
