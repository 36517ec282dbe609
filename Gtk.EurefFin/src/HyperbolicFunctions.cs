/*
 * Computes inverse sine, inverse tangent, secant and inverse secant hyperbolic functions from
 * closed-form logarithm and exponential formulas.
 */
using System;

namespace Gtk.EurefFin {
	public static class HyperbolicFunctions {
		public static double Asinh(double x) {
			return Math.Log(x + Math.Sqrt(x * x + 1));
		}

		public static double Atanh(double x) {
			// Finite only for -1 < x < 1; x = 1 divides by zero.
			return 0.5 * Math.Log((1 + x) / (1 - x));
		}

		public static double Sech(double x) {
			return 2.0 / (Math.Exp(x) + Math.Exp(-x));
		}

		public static double Asech(double x) {
			return Math.Log((1.0 + Math.Sqrt(1.0 - x * x)) / x);
		}
	}
}
