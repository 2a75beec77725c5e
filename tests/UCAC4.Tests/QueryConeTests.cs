using System;
using System.IO;
using UCAC4;
using Xunit;

namespace UCAC4.Tests;

public class QueryConeTests : IDisposable
{
    private readonly string _folder = Directory.CreateTempSubdirectory("ucac4").FullName;

    public void Dispose() => Directory.Delete(_folder, true);

    /// <summary>
    /// Writes one 78-byte record in the published UCAC4 layout to the zone file that holds pDec.
    /// </summary>
    private void WriteStar(double pRA, double pDec, double pMag, short pPmRA = 0, short pPmDE = 0,
        byte pObjType = 0, byte pDoubleFlag = 0)
    {
        byte[] rec = new byte[78];
        BitConverter.GetBytes((int)Math.Round(pRA * 3600000)).CopyTo(rec, 0);
        BitConverter.GetBytes((int)Math.Round((pDec + 90) * 3600000)).CopyTo(rec, 4);
        BitConverter.GetBytes((short)Math.Round(pMag * 1000)).CopyTo(rec, 8);
        BitConverter.GetBytes((short)Math.Round(pMag * 1000)).CopyTo(rec, 10);
        rec[12] = 5;
        rec[13] = pObjType;
        rec[14] = pDoubleFlag;
        BitConverter.GetBytes((short)10000).CopyTo(rec, 20);
        BitConverter.GetBytes((short)10000).CopyTo(rec, 22);
        BitConverter.GetBytes(pPmRA).CopyTo(rec, 24);
        BitConverter.GetBytes(pPmDE).CopyTo(rec, 26);
        int zone = (int)Math.Floor((pDec + 90) / 0.2) + 1;
        using var fs = new FileStream(Path.Combine(_folder, $"z{zone:D3}"), FileMode.Append);
        fs.Write(rec, 0, rec.Length);
    }

    [Fact]
    public void QueryCone_ReadsPublishedLayoutAndMovesStarByProperMotion()
    {
        // 100 mas/yr in RA, -50 mas/yr in Dec, object type 1, double star flag 2.
        WriteStar(10.0, 20.05, 11.5, 1000, -500, 1, 2);
        var reader = new Ucac4Star.Ucac4Reader(_folder);

        var star = Assert.Single(reader.QueryCone(10.0, 20.05, 0.001));
        Assert.Equal(100.0, star.PmRA, 6);
        Assert.Equal(-50.0, star.PmDE, 6);
        Assert.Equal(1, star.ObjectType);
        Assert.Equal(2, star.DoubleStarFlag);
        Assert.Equal(10.0, star.RAdeg, 6);
        Assert.Equal(20.05, star.DEdeg, 6);
        Assert.Equal(11.5, star.Mag1, 3);

        var moved = Assert.Single(reader.QueryCone(10.0, 20.05, 0.001, 2025.0));
        Assert.Equal(10.0 + 100.0 * 25 / 3600000.0, moved.RAdeg, 9);
        Assert.Equal(20.05 - 50.0 * 25 / 3600000.0, moved.DEdeg, 9);
    }

    [Fact]
    public void QueryCone_KeepsNearStarsDropsFarOnesAndSkipsMissingZones()
    {
        // The cone at Dec 20.0 spans zones z550 and z551; only z551 exists.
        WriteStar(10.0, 20.005, 9.0);   // inside
        WriteStar(10.02, 20.005, 9.1);  // 0.019 deg east: past the radius, within the coarse RA cut
        WriteStar(10.5, 20.005, 9.2);   // far east: coarse RA cut
        WriteStar(10.0, 20.015, 9.3);   // north, past the radius

        var stars = new Ucac4Star.Ucac4Reader(_folder).QueryCone(10.0, 20.0, 0.01);

        Assert.False(File.Exists(Path.Combine(_folder, "z550")));
        Assert.Equal(9.0, Assert.Single(stars).Mag1, 3);
    }
}
