namespace Gtk.EurefFin
{
    /// <summary>
    /// Models a reference ellipsoid.
    /// </summary>
    public class ReferenceEllipsoid
    {
        #region Private Members.

        private string _name;

        private double _semiMajorAxis;

        private double _inverseFlattening;

        #endregion

        #region Public Methods.

        /// <summary>
        /// Create a reference ellipsoid from the given parameters.
        /// </summary>
        public ReferenceEllipsoid(string name, double semiMajorAxis, double inverseFlattening)
        {
            // Values are stored without checks, so a null name or a non-positive axis is accepted
            // as given.
            _name           = name;
            _semiMajorAxis  = semiMajorAxis;
            _inverseFlattening = inverseFlattening;
        }

        #endregion

        #region Properties.

        /// <summary>
        /// Name of this ellipsoid.
        /// </summary>
        public string Name
        {
            get { return _name; }
        }

        /// <summary>
        /// Semi-major axis (equatorial radius) in meters.
        /// </summary>
        public double SemiMajorAxis
        {
            get { return _semiMajorAxis; }
        }

        /// <summary>
        /// Semi-minor axis (polar radius) in meters.
        /// </summary>
        public double SemiMinorAxis
        {
            // b = a(1 - f); with an inverse flattening of 300, b is a times 299/300.
            get { return _semiMajorAxis * (1.0 - 1.0 / _inverseFlattening); }
        }

        /// <summary>
        /// Inverse flattening of this ellipsoid.
        /// </summary>
        public double InverseFlattening
        {
            get { return _inverseFlattening; }
        }

        /// <summary>
        /// The flattening (f) of this ellipsoid.
        /// </summary>
        public double Flattening
        {
            // An inverse flattening of zero gives infinity, and every derived value then follows
            // it.
            get { return 1.0 / _inverseFlattening; }
        }

        /// <summary>
        /// The (first) eccentricity of this reference ellipsoid.
        /// </summary>
        public double Eccentricity
        {
            get { return System.Math.Sqrt(EccentricitySquared); }
        }

        /// <summary>
        /// The squared eccentricity (first) of this reference ellipsoid.
        /// </summary>
        public double EccentricitySquared
        {
            // e² = f(2 - f); for f = 1/300 this is about 0.00666.
            get { return Flattening * (2 - Flattening); }
        }

        #endregion

        #region Object Methods

        /// <summary>
        /// Shows only the defining values, because all other properties are derived from them.
        /// </summary>
        public override string ToString ()
        {
            return string.Format("ReferenceEllipsoid[Name={0}, SemiMajorAxis={1} m, InverseFlattening={2}]",
                _name, _semiMajorAxis, _inverseFlattening);
        }

        #endregion
    }
}
