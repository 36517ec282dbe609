namespace Gtk.EurefFin
{
    /// <summary>
    /// Holds the master triangle net and the methods/ properties to construct
    /// a coordinate transformation by means of the master triangle net.
    /// </summary>
    public abstract class TriangleNetTransformation
    {
        #region Fields.

        /// <summary>
        /// The arrays filled by InitializeTransformation must hold at least 6 * NumTriangles
        /// parameters and 3 * NumTriangles vertex indices.
        /// </summary>
        protected const int NumTriangles = 1450;

        protected const int NumVertices = 767;

        protected double[]  _parameters;

        protected double[]  _vertices;

        protected int[]     _triangles;

        #endregion

        #region Abstract Methods.

        /// <summary>
        /// Calculate/ allocate the master triangle net vertices, triangles and
        /// transformation matrices and store them in the instance fields.
        /// 
        /// It is imperative that the transformation parameters
        /// be calculated for each triangle from these triangle network indices/
        /// vertices. 
        /// 
        /// This method is run once when the transformation is created and no 
        /// references to this method will therefore be kept around.
        /// </summary>
        protected abstract void InitializeTransformation ();

        #endregion

        #region Internal methods.

        /// <summary>
        /// Calls the abstract initializer from the base constructor, so the override runs before
        /// any derived constructor body or field initializer.
        /// </summary>
        internal TriangleNetTransformation ()
        {
            // Initialize the triangle net, its vertices and the parameters.
            InitializeTransformation();
        }

        #endregion

        #region Public Methods.

        /// <summary>
        /// Applies the affine parameters of the triangle holding the point; throws
        /// TransformationException when no triangle contains it.
        /// </summary>
        public ProjectedCoordinates Transform (ProjectedCoordinates coordinates)
        {
            // Find the triangle which contains the point to be transformed.
            int triangleIndex = FindContainingTriangle(coordinates);

            if (triangleIndex == -1)
            {
                string message = string.Format("The coordinates {0} are outside the triangle network.",
                   coordinates);

                throw new TransformationException(message);
            }

            // Find the parameters for that particular point.
            double p1 = _parameters[triangleIndex * 6 + 0],
                   p2 = _parameters[triangleIndex * 6 + 1],
                   p3 = _parameters[triangleIndex * 6 + 2],
                   p4 = _parameters[triangleIndex * 6 + 3],
                   p5 = _parameters[triangleIndex * 6 + 4],
                   p6 = _parameters[triangleIndex * 6 + 5];

            // Calculate the transformed coordinates.
            double transformedX = p1 * coordinates.X + p2 * coordinates.Y + p3; 
            // Each triangle stores six parameters in row order: X' = p1*X + p2*Y + p3 and Y' =
            // p4*X + p5*Y + p6.
            double transformedY = p4 * coordinates.X + p5 * coordinates.Y + p6;

            ProjectedCoordinates transformedCoordinates = new ProjectedCoordinates(transformedX, transformedY);

            return transformedCoordinates;
        }

        #endregion

        #region Private methods.


        /// <summary>
        /// Linear scan over all triangles; returns the lowest index containing the point, or -1
        /// when none does.
        /// </summary>
        private int FindContainingTriangle (ProjectedCoordinates coordinates)
        {
            for(int i = 0; i < NumTriangles; i++)
            {
                if (PointInTriangle(i, coordinates))
                {
                    return i;
                }
            }
            
            // This point is outside the triangle network.
            return -1;
        }

        /// <summary>
        /// Determines if the point with the given coordinates is inside the
        /// specified triangle.
        /// </summary>
        private bool PointInTriangle (int triangleIndex, ProjectedCoordinates coordinates)
        {
            // Each triangle takes three consecutive entries in _triangles, and each vertex takes
            // an X and Y pair in _vertices.
            int v1Index = _triangles[triangleIndex * 3 + 0],
                v2Index = _triangles[triangleIndex * 3 + 1],
                v3Index = _triangles[triangleIndex * 3 + 2];

            // The vertices of the triangle.
            double v1X = _vertices [v1Index * 2 + 0],
                   v1Y = _vertices [v1Index * 2 + 1];

            double v2X = _vertices [v2Index * 2 + 0],
                   v2Y = _vertices [v2Index * 2 + 1];

            double v3X = _vertices [v3Index * 2 + 0],
                   v3Y = _vertices [v3Index * 2 + 1];

            double a = v1X - v3X; 
            double b = v2X - v3X; 
            double c = v3X - coordinates.X;

            double d = v1Y - v3Y; 
            double e = v2Y - v3Y; 
            double f = v3Y - coordinates.Y;

            // Barycentric weight of v1, solved from Cramer's rule; the shared denominator is zero
            // for a degenerate triangle, which gives NaN or infinity and so fails every range
            // test.
            double a1 = (b * f - c * e) / (a * e - b * d); 
            double a2 = (a * f - c * d) / (b * d - a * e); 
            // The three weights sum to one by construction; for example a1 = 0.2 and a2 = 0.3 give
            // a3 = 0.5.
            double a3 = 1 - a1 - a2; 

            // Bounds are inclusive, so a point on a shared edge or vertex matches the first such
            // triangle in index order.
            return a1 >= 0 && a1 <= 1 && a2 >= 0 
                && a2 <= 1 && a3 >= 0 && a3 <= 1;
        }

        #endregion
    }
}
