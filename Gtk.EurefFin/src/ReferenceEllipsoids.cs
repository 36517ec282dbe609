/*
 * Shared reference ellipsoids, each built from a name, a semi-major axis in metres and an inverse
 * flattening.
 */
namespace Gtk.EurefFin
{
	public static class ReferenceEllipsoids
	{
		public static readonly ReferenceEllipsoid Grs80 = new ReferenceEllipsoid("GRS80", 6378137, 298.257222101);
		public static readonly ReferenceEllipsoid Hayford = new ReferenceEllipsoid("Hayford", 6378388, 297);
	}
}
