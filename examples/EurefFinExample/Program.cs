/*
 * Projects a latitude and longitude from the command line to TM35, converts the result to KKJ3
 * through the triangle-net transformation and back again, then projects back to degrees. Each step
 * is printed, so the drift of the round trip can be seen.
 */
using System;
using System.Globalization;
using Gtk.EurefFin;

namespace EurefFinExample
{
	/// <summary>
	/// Usage: EurefFinExample.exe LATITUDE LONGITUDE (degrees, e.g. 61.5 25.0).
	/// </summary>
	static class Program
	{
		static void Main(string[] args)
		{
			// Both arguments are parsed with the invariant culture, so decimals need a dot (61.5,
			// not 61,5). With fewer than two arguments the program throws before printing
			// anything.
			var geographic = new GeographicCoordinates(double.Parse(args[0], CultureInfo.InvariantCulture), double.Parse(args[1], CultureInfo.InvariantCulture));
			ProjectedCoordinates tm35 = TransverseMercatorProjections.Tm35.Project(geographic);
			ProjectedCoordinates kkj3 = TriangleNetTransformations.Tm35ToKkj3Transformation.Transform(tm35);
			ProjectedCoordinates back = TriangleNetTransformations.Kkj3ToTm35Transformation.Transform(kkj3);
			GeographicCoordinates backGeographic = TransverseMercatorProjections.Tm35.Project(back);

			Console.WriteLine(string.Format(CultureInfo.InvariantCulture, "TM35 E {0:F3}, N {1:F3}", tm35.X, tm35.Y));
			Console.WriteLine(string.Format(CultureInfo.InvariantCulture, "KKJ3 E {0:F3}, N {1:F3} (triangle net)", kkj3.X, kkj3.Y));
			Console.WriteLine(string.Format(CultureInfo.InvariantCulture, "back to TM35 E {0:F3}, N {1:F3}", back.X, back.Y));
			Console.WriteLine(string.Format(CultureInfo.InvariantCulture, "back to latitude {0:F8}, longitude {1:F8}", backGeographic.Latitude, backGeographic.Longitude));
		}
	}
}
