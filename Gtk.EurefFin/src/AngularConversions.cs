/*
 * Converts angles between radians and degrees by multiplying by a constant ratio that is computed
 * once from pi.
 */
namespace Gtk.EurefFin
{
    /// <summary>
    /// Holds methods for converting between degrees and radians.
    /// </summary>
    public static class AngularConversions
    {
        #region Constants.

        /// <summary>
        /// Degrees per radian, so pi/2 radians become 90 degrees.
        /// </summary>
        const double RadiansToDegrees = 180 / System.Math.PI;

        /// <summary>
        /// Radians per degree, so 180 degrees become pi.
        /// </summary>
        const double DegreesToRadians = System.Math.PI / 180;

        #endregion

        #region Public members.

        public static double ToDegrees(double angle)
        {
            return angle * RadiansToDegrees;
        }

        public static double ToRadians(double angle)
        {
            return angle * DegreesToRadians;
        }

        #endregion
    }
}
