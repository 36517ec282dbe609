/*
 * Opens ArcGIS geodatabase workspaces of several kinds and builds an MD5 fingerprint of a
 * feature's contents. ArcSDE workspaces can be opened from connection properties, from a
 * connection string or from a connection file. File geodatabases open from a folder path, and
 * personal geodatabases open through an Access factory. Some openers catch every exception and
 * return null, while others let the factory's exception reach the caller, so callers must handle
 * both a null result and a thrown error. Two more methods let the user pick a workspace in a modal
 * catalog dialog owned by a given form.
 */
using ESRI.ArcGIS.Carto;
using ESRI.ArcGIS.Catalog;
using ESRI.ArcGIS.CatalogUI;
using ESRI.ArcGIS.DataSourcesGDB;
using ESRI.ArcGIS.Geodatabase;
using ESRI.ArcGIS.Geometry;
using ESRI.ArcGIS.esriSystem;
using System;
using System.Linq;
using System.Windows.Forms;

namespace GTK.WELRITIA.Core
{
    public class GDB
    {
        /// <summary>
        /// Joins the ToString text of every non-null field value in field order, with no separator.
        /// For point shapes it then appends X, Y and Z, and passes the whole string to
        /// Utilities.ComputeMd5Hash, so two features hash alike whenever this text matches.
        /// </summary>
        public static string GetHash(IFeature f)
        {
            string hashstring = "";
            for (int i = 0; i < f.Fields.FieldCount; i++)
            {
                object fromatt = f.get_Value(i);
                if (fromatt != null)
                {
                    hashstring += fromatt.ToString();
                }
            }

            IGeometry g = f.Shape;
            // Only point geometries add coordinates; other shape types contribute only through the
            // field loop above.
            if (g != null && g.GeometryType == esriGeometryType.esriGeometryPoint)
            {
                IPoint p = g as IPoint;
                hashstring += p.X.ToString() + p.Y.ToString() + p.Z.ToString();
            }
            string shash = Utilities.ComputeMd5Hash(hashstring);
            return shash;
        }

        /// <summary>
        /// Opens a connection toward given ArcSDE database.
        /// </summary>
        /// <param name="server">Database server</param>
        /// <param name="instance">Instance name</param>
        /// <param name="user">Database username</param>
        /// <param name="password">Database password</param>
        /// <param name="database">Database instance</param>
        /// <param name="version">Workspace version</param>
        /// <returns>Workspace, or null if it could not be opened</returns>
        public static IWorkspace open_ArcSDE_Workspace(string server, string instance, string user, string password, string database, string version)
        {
            // These property names are the connection keys the SDE workspace factory reads, and
            // VERSION selects the geodatabase version that is opened.
            IPropertySet propertySet = new PropertySetClass();

            propertySet.SetProperty("SERVER", server);
            propertySet.SetProperty("INSTANCE", instance);
            propertySet.SetProperty("DATABASE", database);
            propertySet.SetProperty("USER", user);
            propertySet.SetProperty("PASSWORD", password);
            propertySet.SetProperty("VERSION",version);

            IWorkspaceFactory workspaceFactory = new SdeWorkspaceFactoryClass();

            IWorkspace ws = null;
            try
            {
                // The second argument 0 passes no parent window handle. Any exception is
                // swallowed, so a bad connection shows up only as a null return.
                ws = workspaceFactory.Open(propertySet, 0);
            }
            catch (Exception)
            {
            }
            return ws;
        }

        /// <summary>
        /// Unlike the property-set overload, this lets any exception from OpenFromString reach the
        /// caller instead of returning null.
        /// </summary>
        public static IWorkspace open_ArcSdeWorkspaceFromString(string connectionString)
        {
            IWorkspaceFactory2 wsf2 = new SdeWorkspaceFactoryClass();
            return wsf2.OpenFromString(connectionString, 0);
        }


        /// <summary>
        /// Opens from an SDE connection file on disk; any failure to open is swallowed and gives
        /// null.
        /// </summary>
        public static IWorkspace open_ArcSDE_Workspace(string path)
        {
            IWorkspaceFactory workspaceFactory = new SdeWorkspaceFactoryClass();

            IWorkspace ws = null;
            try
            {
                ws = workspaceFactory.OpenFromFile(path, 0);
            }
            catch (Exception)
            {
            }
            return ws;
        }

        /// <summary>
        /// Open workspace from file gdb
        /// </summary>
        /// <param name="path">path of the file geodatabase</param>
        /// <returns> Workspace </returns>
        public static IWorkspace open_FileGeodatabase_workspace(string path)
        {
            IWorkspaceFactory wf_file_geodatabase_workspace = new FileGDBWorkspaceFactoryClass();

            // There is no exception handling here, so an invalid or missing path throws to the
            // caller.
            return wf_file_geodatabase_workspace.OpenFromFile(path, 0);

        }
        /// <summary>
        /// Open workspace from personal geodatabase
        /// </summary>
        /// <param name="database">path of the PGDB</param>
        /// <returns>Workspace</returns>
        public static IWorkspace open_pGDB_Workspace(string database)
        {
            IPropertySet workspaceParameters = new PropertySetClass();
            workspaceParameters.SetProperty("DATABASE", database);

            // Personal geodatabases open through the Access workspace factory, keyed only by the
            // DATABASE property that holds the file path; any failure gives null.
            IWorkspaceFactory workspaceFactory = new AccessWorkspaceFactoryClass();
            IWorkspace ws = null;
            try
            {
                ws = workspaceFactory.Open(workspaceParameters, 0);
            }
            catch
            {
                ws = null;
            }
            return ws;
        }
        
        //Creates workspace folder selector dialog and returns
        //Workspace object from selected folder (with data)
        public static IWorkspace SelectAndOpenGeodatabase(Form masterform, string msg)
        {
            // Shows a catalog browse dialog limited to workspaces and returns the workspace of the
            // picked item, or null when nothing is picked. The hard cast to IGxDatabase throws if
            // the picked item is not a database.
            IGxDialog pGxDialog = new GxDialogClass() as IGxDialog;
            IEnumGxObject pEnumGxObject;
            IGxObjectFilter pGxObjectFilter = new GxFilterWorkspacesClass();

            IGxObjectFilterCollection gxObjectFilterCollection = (IGxObjectFilterCollection)pGxDialog;
            // The true argument makes this filter the default one the dialog starts with.
            gxObjectFilterCollection.AddFilter(pGxObjectFilter, true);

            pGxDialog.Name = "Valitse tietokanta";
            pGxDialog.ButtonCaption = "Avaa";
            pGxDialog.Title = msg;
            // A cancelled dialog hands out no enumerator, so nothing is picked.
            if (!pGxDialog.DoModalOpen((int)masterform.Handle, out pEnumGxObject))
            {
                return null;
            }

            // Only the first selected object is used; any further selections are ignored.
            IGxObject fls = pEnumGxObject.Next();
            if (fls != null)
            {
                IGxDatabase ws = (IGxDatabase)fls;
                return ws.Workspace;
            }
            return null;
        }


        //Creates workspace folder selector dialog and returns
        //Workspace object from selected folder (with data)
        public static IWorkspace SelectAndOpenPersonalGDB(Form masterform,string msg)
        {
             // Uses the same dialog as SelectAndOpenGeodatabase, but a pick is accepted only when
             // its catalog category is exactly Personal Geodatabase; any other workspace type
             // yields null.
             IGxDialog pGxDialog = new GxDialogClass() as IGxDialog;
            IEnumGxObject pEnumGxObject;
            IGxObjectFilter pGxObjectFilter = new GxFilterWorkspacesClass();

            IGxObjectFilterCollection gxObjectFilterCollection = (IGxObjectFilterCollection)pGxDialog;
            gxObjectFilterCollection.AddFilter(pGxObjectFilter, true);

            pGxDialog.Name = "Valitse tietokanta";
            pGxDialog.ButtonCaption = "Avaa";
            pGxDialog.Title = msg;
            // A cancelled dialog hands out no enumerator, so nothing is picked.
            if (!pGxDialog.DoModalOpen((int)masterform.Handle, out pEnumGxObject))
            {
                return null;
            }

            IGxObject fls = pEnumGxObject.Next();
            if (fls != null)
            {
                if (fls.Category == "Personal Geodatabase")
                {
                    IGxDatabase ws = (IGxDatabase)fls;
                    return ws.Workspace;
                }
            }
            return null;
        }

        /// <summary>
        /// Lets any exception from OpenFromFile reach the caller, while the path overload of
        /// open_ArcSDE_Workspace does the same open but returns null on failure.
        /// </summary>
        public static IWorkspace OpenFromFileArcSdeWorkspace(string connectionFile)
        {
            IWorkspaceFactory wrkF = new SdeWorkspaceFactoryClass();
            return wrkF.OpenFromFile(connectionFile, 0);
        }
        
    }
}
