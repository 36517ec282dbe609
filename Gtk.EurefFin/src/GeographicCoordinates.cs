/*
 * Holds a latitude/longitude pair as plain mutable doubles and formats it with hemisphere letters.
 * Also declares an exception type for iterative calculations that fail to converge.
 */
using System;

namespace Gtk.EurefFin {
	public class GeographicCoordinates {
		private double _latitude;
		private double _longitude;

		public GeographicCoordinates() : this(0.0, 0.0) {
		}

		public GeographicCoordinates(double latitude, double longitude) {
			_latitude = latitude;
			_longitude = longitude;
		}

		public double Latitude {
			get { return _latitude; }
			set { _latitude = value; }
		}

		public double Longitude {
			get { return _longitude; }
			set { _longitude = value; }
		}

		/// <summary>
		/// Signs become letters: a latitude of -60.5 prints as 60.5°S, and zero counts as N or E.
		/// </summary>
		public override string ToString () {
			return String.Format("GeographicCoordinates[Latitude={0}°{1}, Longitude={2}°{3}]", Math.Abs(_latitude), _latitude < 0 ? "S" : "N", Math.Abs(_longitude), _longitude < 0 ? "W" : "E");
		}
	}

	public class NoConvergenceException : ApplicationException {
		public NoConvergenceException(string message) : base(message) {
		}
	}
}
