// The catalog dialog of the stand-in (see Geodatabase.cs): a WinForms file dialog whose chosen
// file is opened by the factory matching its extension.
using System;
using System.IO;
using System.Windows.Forms;
using ESRI.ArcGIS.Catalog;
using ESRI.ArcGIS.DataSourcesGDB;
using ESRI.ArcGIS.Geodatabase;

namespace ESRI.ArcGIS.Catalog
{
    public interface IGxObject { string Category { get; } }
    public interface IGxDatabase { IWorkspace Workspace { get; } }
    public interface IEnumGxObject { IGxObject Next(); }
    public interface IGxObjectFilter { }

    public class GxFilterWorkspacesClass : IGxObjectFilter { }

    internal class GxDatabase : IGxObject, IGxDatabase
    {
        private readonly string path;
        internal GxDatabase(string path) { this.path = path; }
        private string Extension => Path.GetExtension(path).ToLowerInvariant();
        public string Category => Extension == ".mdb" ? "Personal Geodatabase" : Extension == ".gdb" ? "File Geodatabase" : Extension == ".sqlite" ? "SQLite Database" : "";

        public IWorkspace Workspace
        {
            get
            {
                IWorkspaceFactory f = Extension == ".gdb" ? new FileGDBWorkspaceFactoryClass()
                    : Extension == ".sqlite" ? new SqlWorkspaceFactoryClass() : (IWorkspaceFactory)new AccessWorkspaceFactoryClass();
                return f.OpenFromFile(path, 0);
            }
        }
    }
}

namespace ESRI.ArcGIS.CatalogUI
{
    public interface IGxObjectFilterCollection { void AddFilter(IGxObjectFilter filter, bool isDefault); }

    public interface IGxDialog
    {
        string Name { get; set; }
        string ButtonCaption { get; set; }
        string Title { get; set; }
        bool DoModalOpen(int parentWindow, out IEnumGxObject selection);
    }

    public class GxDialogClass : IGxDialog, IGxObjectFilterCollection
    {
        public string Name { get; set; }
        public string ButtonCaption { get; set; }
        public string Title { get; set; }

        // The file dialog always offers geodatabase files.
        public void AddFilter(IGxObjectFilter filter, bool isDefault) { }

        public bool DoModalOpen(int parentWindow, out IEnumGxObject selection)
        {
            // Name and ButtonCaption are stored but never shown; in ArcObjects they fill the
            // dialog's name box and the caption of its open button.
            using (var dialog = new OpenFileDialog { Title = Title, Filter = "Geodatabases (*.mdb;*.gdb;*.sqlite)|*.mdb;*.gdb;*.sqlite|All files (*.*)|*.*" })
            {
                bool ok = dialog.ShowDialog(Control.FromHandle(new IntPtr(parentWindow))) == DialogResult.OK;
                // A cancelled dialog hands out no enumerator.
                selection = ok ? new EnumList(new object[] { new GxDatabase(dialog.FileName) }) : null;
                return ok;
            }
        }
    }
}
