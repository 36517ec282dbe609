/*
 * Checks the named transverse Mercator projections and the two triangle-net transformations
 * against fixed coordinates. Each projection is run forward and then back. Each net is tried at a
 * vertex, at a point inside, and at a point outside the net.
 */
using Gtk.EurefFin;
using Xunit;

namespace Tests
{
	public class EurefFinTests
	{
		// Expected grid values from PROJ's tmerc on the same ellipsoids.
		[Theory]
		[InlineData("Tm35", 61.5, 25.0, 393544.5393, 6820114.7740)]
		[InlineData("Kkj2", 60.2, 24.5, 2527732.6395, 6676617.1560)]
		[InlineData("Gk25", 62.1, 25.3, 25515667.8866, 6888111.8096)]
		public void ProjectsForwardAndBack(string name, double lat, double lon, double x, double y)
		{
			// The projections are public static fields, so the row's name picks one by reflection.
			var projection = (TransverseMercatorProjection)typeof(TransverseMercatorProjections).GetField(name).GetValue(null);

			ProjectedCoordinates grid = projection.Project(new GeographicCoordinates(lat, lon));
			// Projecting the grid point back must return the starting latitude and longitude to
			// nine decimal places.
			GeographicCoordinates back = projection.Project(grid);

			// Grid values must agree to within 0.001.
			Assert.Equal(x, grid.X, 0.001);
			Assert.Equal(y, grid.Y, 0.001);
			Assert.Equal(lat, back.Latitude, 9);
			Assert.Equal(lon, back.Longitude, 9);
		}

		// The first vertex of the NLS net and its partner; the point inside agrees with PROJ's
		// tinshift on the same net.
		[Theory]
		[InlineData(true, 3106266.213, 6718527.414, 106256.36, 6715706.377)]
		[InlineData(false, 106256.36, 6715706.377, 3106266.213, 6718527.414)]
		[InlineData(true, 3393671.471, 6822976.439, 393544.5396, 6820114.7742)]
		[InlineData(false, 393544.539, 6820114.774, 3393671.4704, 6822976.4388)]
		public void TriangleNetTransformsBothWays(bool kkj3ToTm35, double x, double y, double expectedX, double expectedY)
		{
			// Rows with false use the reverse net, and the first two rows swap the same pair of
			// points.
			TriangleNetTransformation net = kkj3ToTm35 ? TriangleNetTransformations.Kkj3ToTm35Transformation : TriangleNetTransformations.Tm35ToKkj3Transformation;

			// The inside point's TM35 value is the one the Tm35 projection row gives for latitude
			// 61.5, longitude 25.0.
			ProjectedCoordinates result = net.Transform(new ProjectedCoordinates(x, y));

			Assert.Equal(expectedX, result.X, 0.001);
			Assert.Equal(expectedY, result.Y, 0.001);
		}

		[Fact]
		public void PointOutsideTheNetThrows()
		{
			// (0, 0) lies outside both nets, so each direction throws TransformationException
			// instead of returning a point.
			Assert.Throws<TransformationException>(() => TriangleNetTransformations.Kkj3ToTm35Transformation.Transform(new ProjectedCoordinates(0, 0)));
			Assert.Throws<TransformationException>(() => TriangleNetTransformations.Tm35ToKkj3Transformation.Transform(new ProjectedCoordinates(0, 0)));
		}
	}
}
