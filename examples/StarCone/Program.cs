using System;
using System.Globalization;
using UCAC4;

// Prints the UCAC4 stars within a cone: folder of zone files z001..z900, RA, Dec, radius (degrees)
// and an optional epoch (year).
if (args.Length != 4 && args.Length != 5)
{
    Console.WriteLine("usage: StarCone ucac4Folder raDegrees decDegrees radiusDegrees [epochYear]");
    return 1;
}

var inv = CultureInfo.InvariantCulture;
var reader = new Ucac4Star.Ucac4Reader(args[0]);
var stars = reader.QueryCone(double.Parse(args[1], inv), double.Parse(args[2], inv), double.Parse(args[3], inv),
    args.Length == 5 ? double.Parse(args[4], inv) : 2000.0);
foreach (var star in stars)
{
    Console.WriteLine(star);
}

Console.WriteLine($"{stars.Count} stars");
return 0;
