/*
 * Models planar grid coordinates in metres as a mutable X/Y pair with vector-style arithmetic, and
 * publishes a fixed catalogue of transverse Mercator projection instances. The operators never
 * change their operands; each returns a fresh ProjectedCoordinates built from the inputs' X and Y.
 * An expression such as (a + b) / 2 therefore yields a midpoint without side effects. The static
 * initializer creates the catalogue fields once. They can be reached directly or through four
 * lookup dictionaries keyed by zone number or by upper-case name, and each dictionary entry points
 * at the same instance as the matching field.
 */
using System;
using System.Collections.Generic;

namespace Gtk.EurefFin {
	public class ProjectedCoordinates {
		/// <summary>
		/// Protected so derived types can set the pair directly without going through the
		/// properties.
		/// </summary>
		protected double _x;
		protected double _y;

		public ProjectedCoordinates() : this(0.0, 0.0) {
		}

		public ProjectedCoordinates(double x, double y) {
			_x = x;
			_y = y;
		}

		public double X {
			get { return _x; }
			set { _x = value; }
		}

		public double Y {
			get { return _y; }
			set { _y = value; }
		}

		/// <summary>
		/// Straight-line Euclidean distance in the same units as X and Y; for (0,0) and (3,4), dx =
		/// -3 and dy = -4, so the result is 5.
		/// </summary>
		public double DistanceTo(ProjectedCoordinates coordinates) {
			double dx = _x - coordinates.X;
			double dy = _y - coordinates.Y;
			return Math.Sqrt(dx * dx + dy * dy);
		}

		public override string ToString() {
			return String.Format("ProjectedCoordinates[X={0} m, Y={1} m]", _x, _y);
		}

		/// <summary>
		/// Unary plus still returns a new copy, so the result can be changed without touching the
		/// operand.
		/// </summary>
		public static ProjectedCoordinates operator +(ProjectedCoordinates coordinates) {
			return new ProjectedCoordinates(coordinates.X, coordinates.Y);
		}

		public static ProjectedCoordinates operator -(ProjectedCoordinates coordinates) {
			return new ProjectedCoordinates(-coordinates.X, -coordinates.Y);
		}

		public static ProjectedCoordinates operator +(ProjectedCoordinates coordinates1, ProjectedCoordinates coordinates2) {
			return new ProjectedCoordinates(coordinates1.X + coordinates2.X, coordinates1.Y + coordinates2.Y);
		}

		public static ProjectedCoordinates operator -(ProjectedCoordinates coordinates1, ProjectedCoordinates coordinates2) {
			return new ProjectedCoordinates(coordinates1.X - coordinates2.X, coordinates1.Y - coordinates2.Y);
		}

		/// <summary>
		/// Both argument orders are defined so that 2 * p and p * 2 each compile and give the same
		/// result.
		/// </summary>
		public static ProjectedCoordinates operator *(double factor, ProjectedCoordinates coordinates) {
			return new ProjectedCoordinates(factor * coordinates.X, factor * coordinates.Y);
		}

		public static ProjectedCoordinates operator *(ProjectedCoordinates coordinates, double factor) {
			return new ProjectedCoordinates(coordinates.X * factor, coordinates.Y * factor);
		}

		/// <summary>
		/// The divisor is not checked; dividing by zero follows double rules and yields infinities
		/// or NaN.
		/// </summary>
		public static ProjectedCoordinates operator /(ProjectedCoordinates coordinates, double factor) {
			return new ProjectedCoordinates(coordinates.X / factor, coordinates.Y / factor);
		}
	}

	/// <summary>
	/// Carries only a message and, like NoConvergenceException, derives from ApplicationException.
	/// </summary>
	public class TransformationException : ApplicationException {
		public TransformationException(string message) : base(message) {
		}
	}

	public class TransverseMercatorProjections {
		/// <summary>
		/// Tm35 is the only entry that passes 0.9996 as its third argument; all the others pass
		/// 1.0.
		/// </summary>
		public static readonly TransverseMercatorProjection Tm35	= new TransverseMercatorProjection(ReferenceEllipsoids.Grs80,	27,	0.9996,	500000);
		/// <summary>
		/// In the Kkj rows the second argument is 18 + 3 × zone and the last is zone × 1,000,000 +
		/// 500,000, so Kkj2 gets 24 and 2500000.
		/// </summary>
		public static readonly TransverseMercatorProjection Kkj0	= new TransverseMercatorProjection(ReferenceEllipsoids.Hayford,	18,	1.0,	500000);
		public static readonly TransverseMercatorProjection Kkj1	= new TransverseMercatorProjection(ReferenceEllipsoids.Hayford,	21,	1.0,	1500000);
		public static readonly TransverseMercatorProjection Kkj2	= new TransverseMercatorProjection(ReferenceEllipsoids.Hayford,	24,	1.0,	2500000);
		public static readonly TransverseMercatorProjection Kkj3	= new TransverseMercatorProjection(ReferenceEllipsoids.Hayford,	27,	1.0,	3500000);
		public static readonly TransverseMercatorProjection Kkj4	= new TransverseMercatorProjection(ReferenceEllipsoids.Hayford,	30,	1.0,	4500000);
		public static readonly TransverseMercatorProjection Kkj5	= new TransverseMercatorProjection(ReferenceEllipsoids.Hayford,	33,	1.0,	5500000);
		/// <summary>
		/// Each Gk row passes its zone number as the second argument and zone × 1,000,000 + 500,000
		/// as the last, so Gk25 gets 25 and 25500000.
		/// </summary>
		public static readonly TransverseMercatorProjection Gk19	= new TransverseMercatorProjection(ReferenceEllipsoids.Grs80,	19,	1.0,	19500000);
		public static readonly TransverseMercatorProjection Gk20	= new TransverseMercatorProjection(ReferenceEllipsoids.Grs80,	20,	1.0,	20500000);
		public static readonly TransverseMercatorProjection Gk21	= new TransverseMercatorProjection(ReferenceEllipsoids.Grs80,	21,	1.0,	21500000);
		public static readonly TransverseMercatorProjection Gk22	= new TransverseMercatorProjection(ReferenceEllipsoids.Grs80,	22,	1.0,	22500000);
		public static readonly TransverseMercatorProjection Gk23	= new TransverseMercatorProjection(ReferenceEllipsoids.Grs80,	23,	1.0,	23500000);
		public static readonly TransverseMercatorProjection Gk24	= new TransverseMercatorProjection(ReferenceEllipsoids.Grs80,	24,	1.0,	24500000);
		public static readonly TransverseMercatorProjection Gk25	= new TransverseMercatorProjection(ReferenceEllipsoids.Grs80,	25,	1.0,	25500000);
		public static readonly TransverseMercatorProjection Gk26	= new TransverseMercatorProjection(ReferenceEllipsoids.Grs80,	26,	1.0,	26500000);
		public static readonly TransverseMercatorProjection Gk27	= new TransverseMercatorProjection(ReferenceEllipsoids.Grs80,	27,	1.0,	27500000);
		public static readonly TransverseMercatorProjection Gk28	= new TransverseMercatorProjection(ReferenceEllipsoids.Grs80,	28,	1.0,	28500000);
		public static readonly TransverseMercatorProjection Gk29	= new TransverseMercatorProjection(ReferenceEllipsoids.Grs80,	29,	1.0,	29500000);
		public static readonly TransverseMercatorProjection Gk30	= new TransverseMercatorProjection(ReferenceEllipsoids.Grs80,	30,	1.0,	30500000);
		public static readonly TransverseMercatorProjection Gk31	= new TransverseMercatorProjection(ReferenceEllipsoids.Grs80,	31,	1.0,	31500000);
		/// <summary>
		/// Covers zones 0 to 5 only. Reading a missing key through the indexer throws
		/// KeyNotFoundException, so TryGetValue suits unchecked input.
		/// </summary>
		public static readonly Dictionary<int, TransverseMercatorProjection> KkjProjectionsByZone = new Dictionary<int, TransverseMercatorProjection>() {
			{0, Kkj0},
			{1, Kkj1},
			{2, Kkj2},
			{3, Kkj3},
			{4, Kkj4},
			{5, Kkj5},
		};
		/// <summary>
		/// Keys use the default case-sensitive comparer, so "kkj3" does not match "KKJ3".
		/// </summary>
		public static readonly Dictionary<string, TransverseMercatorProjection> KkjProjectionsByName = new Dictionary<string, TransverseMercatorProjection>() {
			{"KKJ0", Kkj0},
			{"KKJ1", Kkj1},
			{"KKJ2", Kkj2},
			{"KKJ3", Kkj3},
			{"KKJ4", Kkj4},
			{"KKJ5", Kkj5},
		};
		/// <summary>
		/// Keys run from 19 to 31 and equal the number in each projection's field name.
		/// </summary>
		public static readonly Dictionary<int, TransverseMercatorProjection> GkProjectionsByZone = new Dictionary<int, TransverseMercatorProjection>() {
			{19, Gk19},
			{20, Gk20},
			{21, Gk21},
			{22, Gk22},
			{23, Gk23},
			{24, Gk24},
			{25, Gk25},
			{26, Gk26},
			{27, Gk27},
			{28, Gk28},
			{29, Gk29},
			{30, Gk30},
			{31, Gk31},
		};
		public static readonly Dictionary<string, TransverseMercatorProjection> GkProjectionsByName = new Dictionary<string, TransverseMercatorProjection>() {
			{"GK19", Gk19},
			{"GK20", Gk20},
			{"GK21", Gk21},
			{"GK22", Gk22},
			{"GK23", Gk23},
			{"GK24", Gk24},
			{"GK25", Gk25},
			{"GK26", Gk26},
			{"GK27", Gk27},
			{"GK28", Gk28},
			{"GK29", Gk29},
			{"GK30", Gk30},
			{"GK31", Gk31},
		};
	}
}
