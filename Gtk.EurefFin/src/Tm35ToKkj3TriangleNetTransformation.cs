/*
 * Adds only an empty parameterless constructor, so all transformation behaviour comes from
 * TriangleNetTransformation.
 */
namespace Gtk.EurefFin
{
	public partial class Tm35ToKkj3TriangleNetTransformation : TriangleNetTransformation
	{
		public Tm35ToKkj3TriangleNetTransformation()
		{
		}
	}
}
