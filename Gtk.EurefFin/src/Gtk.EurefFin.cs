/*
 * Exposes two shared transformation instances, one for each direction between the Kkj3 and Tm35
 * grids, which the static initializer creates. Also declares the generated accessor for the
 * assembly's embedded resources.
 */
namespace Gtk.EurefFin {
	public partial class Kkj3ToTm35TriangleNetTransformation : TriangleNetTransformation {
		public Kkj3ToTm35TriangleNetTransformation() {
		}
    }
    public class TriangleNetTransformations {
		/// <summary>
		/// Callers share these single instances rather than constructing their own, and the fields
		/// are readonly references.
		/// </summary>
		public static readonly TriangleNetTransformation Kkj3ToTm35Transformation	= new Kkj3ToTm35TriangleNetTransformation();
		public static readonly TriangleNetTransformation Tm35ToKkj3Transformation	= new Tm35ToKkj3TriangleNetTransformation();
	}
}

namespace Gtk.EurefFin.Properties {
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "4.0.0.0")]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    internal class Resources {
        private static global::System.Resources.ResourceManager resourceMan;
        private static global::System.Globalization.CultureInfo resourceCulture;

        internal Resources() {
        }

        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        internal static global::System.Resources.ResourceManager ResourceManager {
            get {
                // The manager is created lazily on the first read and cached in the static field,
                // so every later call returns the same object.
                if (object.ReferenceEquals(resourceMan, null)) {
                    global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager("Gtk.EurefFin.Properties.Resources", typeof(Resources).Assembly);
                    resourceMan = temp;
                }
                return resourceMan;
            }
        }

        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        internal static global::System.Globalization.CultureInfo Culture {
            get {
                // Only stored and returned here; it stays null unless a caller sets it.
                return resourceCulture;
            }
            set {
                resourceCulture = value;
            }
        }
    }
}
