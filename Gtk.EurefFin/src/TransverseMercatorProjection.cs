/*
 * Converts between geodetic latitude/longitude in degrees and transverse Mercator grid coordinates
 * on one ellipsoid, using fourth-order Krüger series in the third flattening n. Both directions
 * are overloads of Project and derive n and the rectifying radius A the same way. The
 * grid-to-geographic direction ends with a bounded fixed-point iteration. No false northing is
 * applied, so the equator maps to northing 0.
 */
using System;

namespace Gtk.EurefFin
{
	public class TransverseMercatorProjection
	{
		/// <summary>
		/// Convergence threshold for the inverse iteration. The loop body runs at most
		/// MaximumIterations − 1 times, which is 99.
		/// </summary>
		const double NumericalTolerance = 1e-9;
		const int MaximumIterations = 100;

		ReferenceEllipsoid _ellipsoid;
		/// <summary>
		/// Held in degrees. The forward method converts it to radians, and the inverse adds it in
		/// degrees.
		/// </summary>
		double _centralMeridian;
		double _scalingFactor;
		double _falseEasting;

		public TransverseMercatorProjection(ReferenceEllipsoid ellipsoid, double centralMeridian, double scalingFactor, double falseEasting)
		{
			_ellipsoid = ellipsoid;
			_centralMeridian = centralMeridian;
			_scalingFactor = scalingFactor;
			_falseEasting = falseEasting;
		}

		public ReferenceEllipsoid Ellipsoid { get { return _ellipsoid; } }

		public double CentralMeridian { get { return _centralMeridian; } }

		public double ScalingFactor { get { return _scalingFactor; } }

		public double FalseEasting { get { return _falseEasting; } }

		/// <summary>
		/// Grid to geographic. X is read as easting and Y as northing, which matches the forward
		/// overload's output.
		/// </summary>
		public GeographicCoordinates Project(ProjectedCoordinates coordinates)
		{
			var n = _ellipsoid.Flattening / (2.0 - _ellipsoid.Flattening);
			// Rectifying radius. For GRS80, f ≈ 0.0033528 gives n ≈ 0.0016792 and A ≈ 6367449.1 m.
			var A = _ellipsoid.SemiMajorAxis / (1.0 + n) * (1.0 + n * n / 4.0 + n * n * n * n / 64.0);
			var e = _ellipsoid.Eccentricity;

			var normN = coordinates.Y / (A * _scalingFactor);

			var normE = (coordinates.X - _falseEasting) / (A * _scalingFactor);

			var beta2 = n / 2.0 - 2.0 * n * n / 3.0 + 37.0 * n * n * n / 96.0 - n * n * n * n / 360.0;
			var beta4 = n * n / 48.0 +n * n * n / 15.0 - 437.0 * n * n * n * n / 1440.0;
			var beta6 = 17.0 * n * n * n / 480.0 - 37.0 * n * n * n * n / 840.0;
			var beta8 = 4397.0 * n * n * n * n / 161280.0;

			var dNormN2 = beta2 * Math.Sin(2.0 * normN) * Math.Cosh(2.0 * normE);
			var dNormN4 = beta4 * Math.Sin(4.0 * normN) * Math.Cosh(4.0 * normE);
			var dNormN6 = beta6 * Math.Sin(6.0 * normN) * Math.Cosh(6.0 * normE);
			var dNormN8 = beta8 * Math.Sin(8.0 * normN) * Math.Cosh(8.0 * normE);

			var dNormE2 = beta2 * Math.Cos(2.0 * normN) * Math.Sinh(2.0 * normE);
			var dNormE4 = beta4 * Math.Cos(4.0 * normN) * Math.Sinh(4.0 * normE);
			var dNormE6 = beta6 * Math.Cos(6.0 * normN) * Math.Sinh(6.0 * normE);
			var dNormE8 = beta8 * Math.Cos(8.0 * normN) * Math.Sinh(8.0 * normE);
			// The β series turns grid ratios into spherical ξ′ and η′. When X equals the false
			// easting, η′ is 0, so lambda is 0 and the longitude equals the central meridian.
			var normNPrime = normN - (dNormN2 + dNormN4 + dNormN6 + dNormN8);
			var normEPrime = normE - (dNormE2 + dNormE4 + dNormE6 + dNormE8);
			// phi is the conformal latitude here, not the geodetic one.
			var phi = Math.Asin(HyperbolicFunctions.Sech(normEPrime) * Math.Sin(normNPrime));
			var lambda = Math.Asin(Math.Tanh(normEPrime) / Math.Cos(phi));
			var temp1 = HyperbolicFunctions.Asinh(Math.Tan(phi));
			// temp1 is the isometric latitude Q. temp2 iterates q′ = Q + e·atanh(e·tanh q′), whose
			// fixed point gives the geodetic latitude as atan(sinh q′).
			var temp2 = temp1 + e * HyperbolicFunctions.Atanh(e * Math.Tanh(temp1));
			int count = 0;
			while (++count < MaximumIterations)
			{
				var old = temp2;
				temp2 = temp1 + e * HyperbolicFunctions.Atanh(e * Math.Tanh(temp2));
				old = Math.Abs(temp2 - old);
				if (old < NumericalTolerance) break;
			}

			// count reaches the maximum only when no pass broke out, so converging on the last
			// pass does not throw.
			if (count == MaximumIterations) throw new NoConvergenceException(string.Format("No convergence after {0} iterations.", MaximumIterations));

			var newPhi = AngularConversions.ToDegrees(Math.Atan(Math.Sinh(temp2)));
			var newLambda = _centralMeridian + AngularConversions.ToDegrees(lambda);

			return new GeographicCoordinates(newPhi, newLambda);
		}

		public ProjectedCoordinates Project(GeographicCoordinates coordinates)
		{
			var phi = AngularConversions.ToRadians(coordinates.Latitude);
			var lambda = AngularConversions.ToRadians(coordinates.Longitude);

			var n = _ellipsoid.Flattening / (2.0 - _ellipsoid.Flattening);
			var A = _ellipsoid.SemiMajorAxis / (1.0 + n) * (1.0 + n * n / 4.0 + n * n * n * n / 64.0);
			var e = _ellipsoid.Eccentricity;
			var alpha2 = n / 2.0 - 2.0 * n * n / 3.0 + 5.0 * n * n * n / 16.0 + 41.0 * n * n * n * n / 180.0;
			var alpha4 = 13.0 * n * n / 48.0 - 3.0 * n * n * n / 5.0 + 557.0 * n * n * n * n / 1440.0;
			var alpha6 = 61.0 * n * n * n / 240.0 - 103.0 * n * n * n * n / 140.0;
			var alpha8 = 49561.0 * n * n * n * n / 161280.0;

			var latIso = HyperbolicFunctions.Asinh(Math.Tan(phi));
			var lngIso = HyperbolicFunctions.Atanh(e * Math.Sin(phi));
			// Isometric latitude Q = asinh(tan φ) − e·atanh(e·sin φ). phiPrime below is the
			// matching conformal latitude.
			var convLat = latIso - e * lngIso;

			var deltaLng = lambda - AngularConversions.ToRadians(_centralMeridian);
			var phiPrime = Math.Atan(Math.Sinh(convLat));

			// On the central meridian deltaLng is 0, so lambdaPrime and every dLambda term are 0,
			// and the easting equals the false easting exactly.
			var lambdaPrime = HyperbolicFunctions.Atanh(Math.Cos(phiPrime) * Math.Sin(deltaLng));
			var phiDoublePrime = Math.Asin(Math.Sin(phiPrime) / HyperbolicFunctions.Sech(lambdaPrime));

			var dPhi2 = alpha2 * Math.Sin(2.0 * phiDoublePrime) * Math.Cosh(2.0 * lambdaPrime);
			var dPhi4 = alpha4 * Math.Sin(4.0 * phiDoublePrime) * Math.Cosh(4.0 * lambdaPrime);
			var dPhi6 = alpha6 * Math.Sin(6.0 * phiDoublePrime) * Math.Cosh(6.0 * lambdaPrime);
			var dPhi8 = alpha8 * Math.Sin(8.0 * phiDoublePrime) * Math.Cosh(8.0 * lambdaPrime);

			var dLambda2 = alpha2 * Math.Cos(2.0 * phiDoublePrime) * Math.Sinh(2.0 * lambdaPrime);
			var dLambda4 = alpha4 * Math.Cos(4.0 * phiDoublePrime) * Math.Sinh(4.0 * lambdaPrime);
			var dLambda6 = alpha6 * Math.Cos(6.0 * phiDoublePrime) * Math.Sinh(6.0 * lambdaPrime);
			var dLambda8 = alpha8 * Math.Cos(8.0 * phiDoublePrime) * Math.Sinh(8.0 * lambdaPrime);
			// The α series maps the spherical ξ′ and η′ onto the ellipsoid. At latitude 0,
			// phiDoublePrime and every dPhi term are 0.
			var normN = phiDoublePrime + dPhi2 + dPhi4 + dPhi6 + dPhi8;
			var normE = lambdaPrime + dLambda2 + dLambda4 + dLambda6 + dLambda8;
			// The constructor receives them in (X, Y) order, matching the inverse method.
			var easting = A * normE * _scalingFactor + _falseEasting;
			var northing = A * normN * _scalingFactor;

			return new ProjectedCoordinates(easting, northing);
		}
	}
}
