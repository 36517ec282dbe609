// ESRI.ArcGIS stand-in: a plain stand-in for ArcObjects, written only from what this project's
// callers (GTK.WELRITIA.Core, Mobsu) use. It is not ESRI's code and has only the types
// and members those files call, plus plain classes for a caller playing ArcMap's part (Carto.cs).
//
// A geodatabase is one SQLite file, read and written through Mono.Data.Sqlite. The factories
// (SqlWorkspaceFactoryClass, AccessWorkspaceFactoryClass, FileGDBWorkspaceFactoryClass,
// SdeWorkspaceFactoryClass) open an existing file and never create one. Through the Sql factory
// dataset names are "main." + the SQLite name; through the others the plain name.
//
// Every SQLite table except sqlite_* and GDB_* is a dataset. Fields follow the declared column
// types: ...INT... -> Integer (an INTEGER PRIMARY KEY named OBJECTID -> OID), ...CHAR... / TEXT
// -> String (VARCHAR(n): Length n), REAL / FLOAT / DOUBLE -> Double, DATE / DATETIME -> Date
// (stored as text "yyyy-MM-dd HH:mm:ss"), anything else -> Blob (values as stored); NOT NULL ->
// IsNullable false. The stand-in's own tables, all optional:
//   GDB_FeatureClasses(Name TEXT, FeatureDataset TEXT, SpatialReference TEXT)
//       a table listed here is a point feature class, inside feature dataset FeatureDataset (NULL:
//       standalone); SpatialReference is its spatial reference's Name. Its column named SHAPE is
//       the geometry field and holds the point as text "X Y Z".
//   GDB_CodedValues(Domain TEXT, Code, Name TEXT)
//       the coded values of each coded-value domain, in rowid order; Code may be integer or text.
//   GDB_FieldDomains(TableName TEXT, FieldName TEXT, Domain TEXT)
//       the domain of a field.
// Example: sqlite3 target.mdb "CREATE TABLE POINTS(OBJECTID INTEGER PRIMARY KEY, GDB_ID TEXT,
//   KIND INTEGER, SHAPE TEXT); CREATE TABLE GDB_FeatureClasses(Name TEXT, FeatureDataset TEXT,
//   SpatialReference TEXT); INSERT INTO GDB_FeatureClasses VALUES('POINTS','Bedrock','EUREF_FIN_TM35FIN');"
//
// ArcObjects' tables and feature classes are COM objects that callers release with
// Marshal.ReleaseComObject, so every table and feature class is handed out as a fresh COM
// wrapper (Com.Wrap) and the interfaces called on them are [ComImport].
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;
using System.Text;
using Mono.Data.Sqlite;
using ESRI.ArcGIS.Catalog;
using ESRI.ArcGIS.esriSystem;
using ESRI.ArcGIS.Geodatabase;
using ESRI.ArcGIS.Geometry;

namespace ESRI.ArcGIS.esriSystem
{
    public interface IPropertySet
    {
        void SetProperty(string name, object value);
        object GetProperty(string name);
    }

    public class PropertySetClass : IPropertySet
    {
        private readonly Dictionary<string, object> values = new Dictionary<string, object>(StringComparer.OrdinalIgnoreCase);
        public void SetProperty(string name, object value) => values[name] = value;
        public object GetProperty(string name) => values.TryGetValue(name, out object v) ? v : null;
    }
}

namespace ESRI.ArcGIS.DataSourcesGDB
{
    public abstract class WorkspaceFactoryBase : IWorkspaceFactory2
    {
        private readonly string prefix;
        private readonly esriWorkspaceType type;

        protected WorkspaceFactoryBase(string prefix, esriWorkspaceType type)
        {
            this.prefix = prefix;
            this.type = type;
        }

        public IWorkspace Open(IPropertySet connectionProperties, int hWnd) => OpenFromFile(connectionProperties.GetProperty("DATABASE") as string, hWnd);
        /// <summary>
        /// Opening never creates a file. A missing one throws FileNotFoundException from Workspace,
        /// whereas ArcObjects reports a failed open as a COMException. hWnd is never read.
        /// </summary>
        public IWorkspace OpenFromFile(string fileName, int hWnd) => new Workspace(fileName, prefix, type);

        public IWorkspace OpenFromString(string connectionString, int hWnd)
        {
            foreach (string part in connectionString.Split(';'))
            {
                int eq = part.IndexOf('=');
                if (eq > 0 && part.Substring(0, eq).Trim().Equals("DATABASE", StringComparison.OrdinalIgnoreCase))
                {
                    return OpenFromFile(part.Substring(eq + 1).Trim(), hWnd);
                }
            }
            throw new ArgumentException("No DATABASE in the connection string");
        }
    }

    public class SqlWorkspaceFactoryClass : WorkspaceFactoryBase
    {
        public SqlWorkspaceFactoryClass() : base("main.", esriWorkspaceType.esriLocalDatabaseWorkspace) { }
    }

    public class AccessWorkspaceFactoryClass : WorkspaceFactoryBase
    {
        public AccessWorkspaceFactoryClass() : base("", esriWorkspaceType.esriLocalDatabaseWorkspace) { }
    }

    public class FileGDBWorkspaceFactoryClass : WorkspaceFactoryBase
    {
        public FileGDBWorkspaceFactoryClass() : base("", esriWorkspaceType.esriLocalDatabaseWorkspace) { }
    }

    /// <summary>
    /// Like the other factories, this opens a local SQLite file and only reports the remote
    /// workspace type; ArcObjects' SDE factory connects to a database server.
    /// </summary>
    public class SdeWorkspaceFactoryClass : WorkspaceFactoryBase
    {
        public SdeWorkspaceFactoryClass() : base("", esriWorkspaceType.esriRemoteDatabaseWorkspace) { }
    }
}

namespace ESRI.ArcGIS.Geodatabase
{
    public enum esriWorkspaceType { esriFileSystemWorkspace, esriLocalDatabaseWorkspace, esriRemoteDatabaseWorkspace }
    public enum esriDatasetType { esriDTFeatureDataset, esriDTFeatureClass, esriDTTable, esriDTAny }
    public enum esriFieldType { esriFieldTypeInteger, esriFieldTypeDouble, esriFieldTypeString, esriFieldTypeDate, esriFieldTypeOID, esriFieldTypeGeometry, esriFieldTypeBlob }
    public enum esriDomainType { esriDTCodedValue }
    public enum esriSpatialRelEnum { esriSpatialRelContains }
    public enum esriSelectionType { esriSelectionTypeIDSet }
    public enum esriSelectionOption { esriSelectionOptionNormal }
    public enum esriSetOperation { esriSetDifference }

    public interface IWorkspaceFactory
    {
        IWorkspace Open(IPropertySet connectionProperties, int hWnd);
        IWorkspace OpenFromFile(string fileName, int hWnd);
    }

    public interface IWorkspaceFactory2 : IWorkspaceFactory
    {
        IWorkspace OpenFromString(string connectionString, int hWnd);
    }

    public interface IWorkspace
    {
        esriWorkspaceType Type { get; }
        IEnumDatasetName get_DatasetNames(esriDatasetType datasetType);
        IEnumDataset get_Datasets(esriDatasetType datasetType);
    }

    public interface IFeatureWorkspace
    {
        ITable OpenTable(string name);
        IFeatureClass OpenFeatureClass(string name);
    }

    public interface IWorkspaceEdit
    {
        void StartEditing(bool withUndoRedo);
        void StopEditing(bool saveEdits);
    }

    public interface IWorkspaceDomains
    {
        IDomain get_DomainByName(string domainName);
        IEnumDomain Domains { get; }
    }

    public interface IDatasetName { string Name { get; } }
    public interface IEnumDatasetName { IDatasetName Next(); }
    public interface IEnumDataset { IDataset Next(); }
    public interface IEnumFeatureClass { IFeatureClass Next(); }
    public interface IFeatureClassContainer { IEnumFeatureClass Classes { get; } }
    public interface IEnumDomain { IDomain Next(); }

    public interface IDomain
    {
        string Name { get; }
        esriDomainType Type { get; }
    }

    public interface ICodedValueDomain
    {
        int CodeCount { get; }
        string get_Name(int index);
        object get_Value(int index);
    }

    [ComImport, Guid("6B1E2C40-3A51-4C8E-9D10-0A7F2B3C4D01"), InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
    public interface IDataset
    {
        string Name { get; }
        string BrowseName { get; }
        esriDatasetType Type { get; }
    }

    [ComImport, Guid("6B1E2C40-3A51-4C8E-9D10-0A7F2B3C4D02"), InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
    public interface ITable
    {
        ICursor Search(IQueryFilter queryFilter, bool recycling);
        IRow CreateRow();
    }

    [ComImport, Guid("6B1E2C40-3A51-4C8E-9D10-0A7F2B3C4D03"), InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
    public interface IFeatureClass
    {
        string ShapeFieldName { get; }
        IFeatureCursor Search(IQueryFilter queryFilter, bool recycling);
        ISelectionSet Select(IQueryFilter queryFilter, esriSelectionType selType, esriSelectionOption selOption, IWorkspace selectionContainer);
        IFeature CreateFeature();
    }

    [ComImport, Guid("6B1E2C40-3A51-4C8E-9D10-0A7F2B3C4D04"), InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
    public interface IGeoDataset
    {
        ISpatialReference SpatialReference { get; }
    }

    [ComImport, Guid("6B1E2C40-3A51-4C8E-9D10-0A7F2B3C4D05"), InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
    public interface ISubtypes
    {
        bool HasSubtype { get; }
        int DefaultSubtypeCode { get; }
        IDomain get_Domain(int subtypeCode, string fieldName);
    }

    // Gives the managed table behind a COM wrapper.
    [ComImport, Guid("6B1E2C40-3A51-4C8E-9D10-0A7F2B3C4D06"), InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
    internal interface IComSelf
    {
        object Self { get; }
    }

    [ComImport, Guid("6B1E2C40-3A51-4C8E-9D10-0A7F2B3C4DFF")]
    internal class ComObject { }

    public interface IRow
    {
        IFields Fields { get; }
        object get_Value(int index);
        void set_Value(int index, object value);
        int OID { get; }
        ITable Table { get; }
        void Store();
    }

    public interface IFeature : IRow
    {
        IGeometry Shape { get; set; }
    }

    public interface IRowSubtypes { int SubtypeCode { get; } }

    public interface IFields
    {
        int FieldCount { get; }
        IField get_Field(int index);
        int FindField(string name);
    }

    public interface IField
    {
        string Name { get; }
        string AliasName { get; }
        esriFieldType Type { get; }
        int Length { get; }
        bool IsNullable { get; }
        IDomain Domain { get; }
    }

    public interface ICursor { IRow NextRow(); }
    public interface IFeatureCursor { IFeature NextFeature(); }

    public interface IQueryFilter
    {
        string WhereClause { get; set; }
        string SubFields { get; set; }
    }

    public interface SpatialFilter : IQueryFilter
    {
        IGeometry Geometry { get; set; }
        string GeometryField { get; set; }
        esriSpatialRelEnum SpatialRel { get; set; }
    }

    public class QueryFilterClass : IQueryFilter
    {
        public string WhereClause { get; set; }
        public string SubFields { get; set; }
    }

    public class SpatialFilterClass : QueryFilterClass, SpatialFilter
    {
        public IGeometry Geometry { get; set; }
        public string GeometryField { get; set; }
        public esriSpatialRelEnum SpatialRel { get; set; }
    }

    public interface ISelectionSet
    {
        int Count { get; }
        void Combine(ISelectionSet otherSet, esriSetOperation setOp, out ISelectionSet resultSet);
    }

    internal static class Com
    {
        // A fresh copy per hand-out, so that releasing one wrapper leaves the others usable.
        internal static object Wrap(Table t)
        {
            IntPtr unk = Marshal.GetIUnknownForObject(t.Copy());
            try
            {
                return Marshal.GetTypedObjectForIUnknown(unk, typeof(ComObject));
            }
            finally
            {
                Marshal.Release(unk);
            }
        }

        internal static Table Unwrap(object o) => o == null ? null : (Table)((IComSelf)o).Self;
    }

    // Enumerators and cursors: the items are read when it is made.
    internal class EnumList : IEnumDatasetName, IEnumDataset, IEnumFeatureClass, IEnumDomain, ICursor, IFeatureCursor, IEnumGxObject
    {
        private readonly Queue<object> items;
        internal EnumList(IEnumerable<object> items) { this.items = new Queue<object>(items); }
        private object Next() => items.Count > 0 ? items.Dequeue() : null;
        IDatasetName IEnumDatasetName.Next() => (IDatasetName)Next();
        IDataset IEnumDataset.Next() => (IDataset)Next();
        IFeatureClass IEnumFeatureClass.Next() => (IFeatureClass)Next();
        IDomain IEnumDomain.Next() => (IDomain)Next();
        IRow ICursor.NextRow() => (IRow)Next();
        IFeature IFeatureCursor.NextFeature() => (IFeature)Next();
        IGxObject IEnumGxObject.Next() => (IGxObject)Next();
    }

    internal class DatasetName : IDatasetName
    {
        public string Name { get; set; }
    }

    internal class SelectionSet : ISelectionSet
    {
        internal readonly List<int> Ids;
        internal SelectionSet(IEnumerable<int> ids) { Ids = ids.ToList(); }
        public int Count => Ids.Count;

        /// <summary>
        /// setOp is not read. The result is always this set minus the other, so {1, 2, 3} combined
        /// with {2} gives {1, 3}, and a set that is not this stub's SelectionSet counts as empty.
        /// </summary>
        public void Combine(ISelectionSet otherSet, esriSetOperation setOp, out ISelectionSet resultSet)
        {
            var other = otherSet as SelectionSet;
            resultSet = new SelectionSet(Ids.Where(id => other == null || !other.Ids.Contains(id)));
        }
    }

    internal class Workspace : IWorkspace, IFeatureWorkspace, IWorkspaceEdit, IWorkspaceDomains
    {
        internal readonly string Prefix;
        private readonly esriWorkspaceType type;
        private readonly SqliteConnection conn;
        private SqliteTransaction tx;

        internal Workspace(string path, string prefix, esriWorkspaceType type)
        {
            if (!File.Exists(path))
            {
                throw new FileNotFoundException("Geodatabase not found", path);
            }
            Prefix = prefix;
            this.type = type;
            conn = new SqliteConnection(new SqliteConnectionStringBuilder { DataSource = path, FailIfMissing = true }.ToString());
            conn.Open();
        }

        public esriWorkspaceType Type => type;

        // Runs SQL on this workspace's connection, inside the edit transaction if there is one.
        internal List<object[]> Query(string sql, params object[] args)
        {
            var rows = new List<object[]>();
            using (var cmd = Command(sql, args))
            using (var r = cmd.ExecuteReader())
            {
                while (r.Read())
                {
                    var v = new object[r.FieldCount];
                    r.GetValues(v);
                    rows.Add(v);
                }
            }
            return rows;
        }

        internal void Execute(string sql, params object[] args)
        {
            using (var cmd = Command(sql, args))
            {
                cmd.ExecuteNonQuery();
            }
        }

        private SqliteCommand Command(string sql, object[] args)
        {
            var cmd = new SqliteCommand(sql, conn, tx);
            for (int i = 0; i < args.Length; i++)
            {
                cmd.Parameters.AddWithValue("@p" + i, args[i]);
            }
            return cmd;
        }

        internal bool HasTable(string name) => Query("SELECT 1 FROM sqlite_master WHERE type = 'table' AND name = @p0 COLLATE NOCASE", name).Count > 0;

        internal List<string> TableNames() => Query("SELECT name FROM sqlite_master WHERE type = 'table' ORDER BY rowid")
            .Select(r => (string)r[0])
            .Where(n => !n.StartsWith("sqlite_", StringComparison.OrdinalIgnoreCase) && !n.StartsWith("GDB_", StringComparison.OrdinalIgnoreCase))
            .ToList();

        // Table name -> {FeatureDataset, SpatialReference} from GDB_FeatureClasses.
        internal Dictionary<string, string[]> FeatureClasses()
        {
            var d = new Dictionary<string, string[]>(StringComparer.OrdinalIgnoreCase);
            if (HasTable("GDB_FeatureClasses"))
            {
                foreach (var r in Query("SELECT Name, FeatureDataset, SpatialReference FROM GDB_FeatureClasses"))
                {
                    d[Str(r[0])] = new[] { Str(r[1]), Str(r[2]) };
                }
            }
            return d;
        }

        internal static string Quote(string name) => "\"" + name.Replace("\"", "\"\"") + "\"";
        internal static string Str(object o) => o is DBNull ? null : Convert.ToString(o, CultureInfo.InvariantCulture);

        private Table Open(string name, bool featureClass)
        {
            if (name != null && name.StartsWith("main.", StringComparison.OrdinalIgnoreCase))
            {
                name = name.Substring(5);
            }
            string real = TableNames().FirstOrDefault(n => string.Equals(n, name, StringComparison.OrdinalIgnoreCase));
            if (real == null)
            {
                throw new ArgumentException("Table not found: " + name);
            }
            FeatureClasses().TryGetValue(real, out string[] fc);
            if (featureClass && fc == null)
            {
                throw new ArgumentException("Not a feature class: " + name);
            }
            return new Table(this, real, fc);
        }

        public ITable OpenTable(string name) => (ITable)Com.Wrap(Open(name, false));
        public IFeatureClass OpenFeatureClass(string name) => (IFeatureClass)Com.Wrap(Open(name, true));

        // Standalone tables, standalone feature classes and feature datasets, in table order.
        private List<IDataset> TopLevel()
        {
            var fcs = FeatureClasses();
            var list = new List<IDataset>();
            var datasets = new List<string>();
            foreach (string n in TableNames())
            {
                fcs.TryGetValue(n, out string[] fc);
                if (fc == null || fc[0] == null)
                {
                    list.Add((IDataset)Com.Wrap(new Table(this, n, fc)));
                }
                else if (!datasets.Contains(fc[0]))
                {
                    datasets.Add(fc[0]);
                    list.Add(new FeatureDataset(this, fc[0]));
                }
            }
            return list;
        }

        // The top-level datasets of the given type; esriDTAny gives them all.
        private IEnumerable<IDataset> TopLevel(esriDatasetType datasetType) => TopLevel().Where(d => datasetType == esriDatasetType.esriDTAny || d.Type == datasetType);

        public IEnumDatasetName get_DatasetNames(esriDatasetType datasetType) => new EnumList(TopLevel(datasetType).Select(d => new DatasetName { Name = d.Name }));
        public IEnumDataset get_Datasets(esriDatasetType datasetType) => new EnumList(TopLevel(datasetType));

        /// <summary>
        /// withUndoRedo is ignored. Editing is a single SQLite transaction that StopEditing commits
        /// or rolls back, with none of the undo and redo of ArcObjects' edit sessions.
        /// </summary>
        public void StartEditing(bool withUndoRedo) => tx = conn.BeginTransaction();

        public void StopEditing(bool saveEdits)
        {
            if (saveEdits)
            {
                tx.Commit();
            }
            else
            {
                tx.Rollback();
            }
            tx = null;
        }

        public IDomain get_DomainByName(string domainName)
        {
            if (!HasTable("GDB_CodedValues"))
            {
                return null;
            }
            var codes = Query("SELECT +Code, Name FROM GDB_CodedValues WHERE Domain = @p0 ORDER BY rowid", domainName);
            return codes.Count == 0 ? null : new CodedValueDomain(domainName, codes);
        }

        /// <summary>
        /// Only coded-value domains exist here, one for each distinct Domain in GDB_CodedValues, in
        /// order of first appearance; ArcObjects also has range domains.
        /// </summary>
        public IEnumDomain Domains => new EnumList(!HasTable("GDB_CodedValues") ? new object[0]
            : Query("SELECT Domain FROM GDB_CodedValues GROUP BY Domain ORDER BY MIN(rowid)").Select(r => (object)get_DomainByName(Str(r[0]))));

        // Field name -> domain from GDB_FieldDomains.
        internal Dictionary<string, IDomain> FieldDomains(string table)
        {
            var d = new Dictionary<string, IDomain>(StringComparer.OrdinalIgnoreCase);
            if (HasTable("GDB_FieldDomains"))
            {
                foreach (var r in Query("SELECT FieldName, Domain FROM GDB_FieldDomains WHERE TableName = @p0 COLLATE NOCASE", table))
                {
                    d[Str(r[0])] = get_DomainByName(Str(r[1]));
                }
            }
            return d;
        }
    }

    internal class FeatureDataset : IDataset, IFeatureClassContainer
    {
        private readonly Workspace ws;
        private readonly string name;
        internal FeatureDataset(Workspace ws, string name) { this.ws = ws; this.name = name; }
        public string Name => ws.Prefix + name;
        public string BrowseName => Name;
        public esriDatasetType Type => esriDatasetType.esriDTFeatureDataset;

        public IEnumFeatureClass Classes
        {
            get
            {
                var fcs = ws.FeatureClasses();
                return new EnumList(ws.TableNames().Where(n => fcs.ContainsKey(n) && fcs[n][0] == name).Select(n => Com.Wrap(new Table(ws, n, fcs[n]))));
            }
        }
    }

    internal class CodedValueDomain : IDomain, ICodedValueDomain
    {
        private readonly List<object[]> codes;
        internal CodedValueDomain(string name, List<object[]> codes) { Name = name; this.codes = codes; }
        public string Name { get; }
        public esriDomainType Type => esriDomainType.esriDTCodedValue;
        public int CodeCount => codes.Count;
        public string get_Name(int index) => Workspace.Str(codes[index][1]);
        public object get_Value(int index) => Row.Narrow(codes[index][0]);
    }

    internal class Field : IField
    {
        public string Name { get; set; }
        /// <summary>
        /// The alias is always the field name here; ArcObjects keeps an alias that can differ from
        /// it.
        /// </summary>
        public string AliasName => Name;
        public esriFieldType Type { get; set; }
        public int Length { get; set; }
        public bool IsNullable { get; set; }
        public IDomain Domain { get; set; }
    }

    internal class Fields : IFields
    {
        internal readonly List<Field> List = new List<Field>();
        public int FieldCount => List.Count;
        public IField get_Field(int index) => List[index];
        public int FindField(string name) => List.FindIndex(f => string.Equals(f.Name, name, StringComparison.OrdinalIgnoreCase));
    }

    internal class Table : ITable, IFeatureClass, IDataset, IGeoDataset, ISubtypes, IComSelf
    {
        internal readonly Workspace Ws;
        internal readonly string SqlName;
        private readonly string[] fc; // {FeatureDataset, SpatialReference} of a feature class, else null
        private Fields fields;

        internal Table(Workspace ws, string name, string[] fc)
        {
            Ws = ws;
            SqlName = name;
            this.fc = fc;
        }

        internal Table Copy() => (Table)MemberwiseClone();
        public object Self => this;

        internal Fields F => fields ?? (fields = LoadFields());

        private Fields LoadFields()
        {
            var result = new Fields();
            var domains = Ws.FieldDomains(SqlName);
            // pragma_table_info columns: cid, name, type, notnull, dflt_value, pk
            foreach (var c in Ws.Query("SELECT * FROM pragma_table_info(@p0)", SqlName))
            {
                string name = (string)c[1], decl = ((c[2] as string) ?? "").ToUpperInvariant();
                var f = new Field { Name = name, IsNullable = Convert.ToInt64(c[3]) == 0 };
                if (fc != null && name.Equals("SHAPE", StringComparison.OrdinalIgnoreCase))
                {
                    f.Type = esriFieldType.esriFieldTypeGeometry;
                }
                else if (decl.Contains("DATE"))
                {
                    f.Type = esriFieldType.esriFieldTypeDate;
                }
                else if (decl.Contains("INT"))
                {
                    bool oid = Convert.ToInt64(c[5]) > 0 && name.Equals("OBJECTID", StringComparison.OrdinalIgnoreCase);
                    f.Type = oid ? esriFieldType.esriFieldTypeOID : esriFieldType.esriFieldTypeInteger;
                    f.IsNullable &= !oid;
                }
                else if (decl.Contains("CHAR") || decl.Contains("TEXT"))
                {
                    f.Type = esriFieldType.esriFieldTypeString;
                    int open = decl.IndexOf('('), close = decl.IndexOf(')');
                    f.Length = open > 0 && close > open && int.TryParse(decl.Substring(open + 1, close - open - 1), out int n) ? n : int.MaxValue;
                }
                else if (decl.Contains("REAL") || decl.Contains("FLOA") || decl.Contains("DOUB"))
                {
                    f.Type = esriFieldType.esriFieldTypeDouble;
                }
                else
                {
                    f.Type = esriFieldType.esriFieldTypeBlob;
                }
                domains.TryGetValue(name, out IDomain d);
                f.Domain = d;
                result.List.Add(f);
            }
            return result;
        }

        // Rows matching the filter: its WhereClause as given, then a spatial filter's envelope.
        private List<Row> Rows(IQueryFilter filter)
        {
            // SubFields is not read, so every column is always fetched, whereas ArcObjects fetches
            // only the listed fields.
            var sql = new StringBuilder("SELECT rowid");
            foreach (var f in F.List)
            {
                // Unary + drops the declared type, so values come back as SQLite stored them.
                sql.Append(", +").Append(Workspace.Quote(f.Name));
            }
            sql.Append(" FROM ").Append(Workspace.Quote(SqlName));
            if (!string.IsNullOrEmpty(filter?.WhereClause))
            {
                sql.Append(" WHERE ").Append(filter.WhereClause);
            }
            // SpatialRel and GeometryField are not read. The only test is whether a row's point
            // lies strictly inside the envelope, so with XMin 0 and XMax 10 a point at X 10 is
            // dropped. ArcObjects also takes other geometries and relations.
            IGeometry crop = (filter as SpatialFilter)?.Geometry;
            if (crop != null && !(crop is IEnvelope))
            {
                throw new NotSupportedException("Spatial filters take an envelope");
            }
            var env = crop as IEnvelope;
            return Ws.Query(sql.ToString()).Select(r => new Row(this, r))
                .Where(r => env == null || (r.Shape is IPoint p && p.X > env.XMin && p.X < env.XMax && p.Y > env.YMin && p.Y < env.YMax))
                .ToList();
        }

        /// <summary>
        /// recycling is ignored. Every row is its own object, and all rows are read when Search is
        /// called; ArcObjects with recycling true reuses one row object for each NextRow.
        /// </summary>
        ICursor ITable.Search(IQueryFilter queryFilter, bool recycling) => new EnumList(Rows(queryFilter));
        IFeatureCursor IFeatureClass.Search(IQueryFilter queryFilter, bool recycling) => new EnumList(Rows(queryFilter));
        public ISelectionSet Select(IQueryFilter queryFilter, esriSelectionType selType, esriSelectionOption selOption, IWorkspace selectionContainer) => new SelectionSet(Rows(queryFilter).Select(r => r.OID));
        /// <summary>
        /// The row reaches SQLite only at Store, so until then its OID is -1. ArcObjects' CreateRow
        /// assigns the object ID at once.
        /// </summary>
        public IRow CreateRow() => new Row(this, null);
        public IFeature CreateFeature() => new Row(this, null);
        public string ShapeFieldName => F.List.FirstOrDefault(f => f.Type == esriFieldType.esriFieldTypeGeometry)?.Name;

        public string Name => Ws.Prefix + SqlName;
        public string BrowseName => Name;
        public esriDatasetType Type => fc == null ? esriDatasetType.esriDTTable : esriDatasetType.esriDTFeatureClass;
        public ISpatialReference SpatialReference => fc == null ? null : new SpatialReference(fc[1]);

        // No subtypes.
        public bool HasSubtype => false;
        public int DefaultSubtypeCode => 0;
        public IDomain get_Domain(int subtypeCode, string fieldName) => F.FindField(fieldName) < 0 ? null : F.List[F.FindField(fieldName)].Domain;
    }

    internal class Row : IFeature, IRowSubtypes
    {
        private readonly Table table;
        private readonly object[] values;
        private long? rowid; // null until stored

        // raw: rowid then the columns as SQLite gave them; null for a new row.
        internal Row(Table table, object[] raw)
        {
            this.table = table;
            var f = table.F.List;
            values = new object[f.Count];
            for (int i = 0; i < f.Count; i++)
            {
                values[i] = raw == null ? DBNull.Value : Read(f[i].Type, raw[i + 1]);
            }
            if (raw != null)
            {
                rowid = Convert.ToInt64(raw[0]);
            }
        }

        public IFields Fields => table.F;
        public object get_Value(int index) => values[index];
        public void set_Value(int index, object value) => values[index] = ToFieldType(table.F.List[index].Type, value);
        public ITable Table => (ITable)Com.Wrap(table);
        public int SubtypeCode => 0;

        public int OID
        {
            get
            {
                int i = table.F.FindField("OBJECTID");
                return i >= 0 && !(values[i] is DBNull) ? Convert.ToInt32(values[i]) : (int)(rowid ?? -1);
            }
        }

        private int ShapeIndex => table.F.List.FindIndex(f => f.Type == esriFieldType.esriFieldTypeGeometry);

        public IGeometry Shape
        {
            get => ShapeIndex < 0 ? null : values[ShapeIndex] as IGeometry;
            set => values[ShapeIndex] = (object)value ?? DBNull.Value;
        }

        internal static object Narrow(object v) => v is long l && l >= int.MinValue && l <= int.MaxValue ? (int)l : v;

        private static object Read(esriFieldType type, object v)
        {
            if (v is DBNull)
            {
                return v;
            }
            switch (type)
            {
                case esriFieldType.esriFieldTypeOID:
                case esriFieldType.esriFieldTypeInteger:
                    return Narrow(v);
                case esriFieldType.esriFieldTypeDouble:
                    return v is long ? Convert.ToDouble(v) : v;
                case esriFieldType.esriFieldTypeString:
                    return v is byte[] ? v : Convert.ToString(v, CultureInfo.InvariantCulture);
                case esriFieldType.esriFieldTypeDate:
                    return v is string s && DateTime.TryParse(s, CultureInfo.InvariantCulture, DateTimeStyles.None, out DateTime d) ? d : v;
                case esriFieldType.esriFieldTypeGeometry:
                    var xyz = Convert.ToString(v, CultureInfo.InvariantCulture).Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries)
                        .Select(t => double.Parse(t, CultureInfo.InvariantCulture)).ToArray();
                    return new PointClass { X = xyz[0], Y = xyz[1], Z = xyz.Length > 2 ? xyz[2] : 0 };
                default:
                    return v;
            }
        }

        // Converts a value to the field's type; throws when it can't.
        private static object ToFieldType(esriFieldType type, object v)
        {
            if (v == null || v is DBNull)
            {
                return DBNull.Value;
            }
            switch (type)
            {
                case esriFieldType.esriFieldTypeOID:
                case esriFieldType.esriFieldTypeInteger:
                    return Convert.ToInt32(v);
                case esriFieldType.esriFieldTypeDouble:
                    return Convert.ToDouble(v);
                case esriFieldType.esriFieldTypeString:
                    return Convert.ToString(v);
                case esriFieldType.esriFieldTypeDate:
                    return Convert.ToDateTime(v);
                case esriFieldType.esriFieldTypeGeometry:
                    return (IGeometry)v;
                default:
                    return v;
            }
        }

        private static object ToDb(object v)
        {
            if (v is DateTime d)
            {
                return d.ToString("yyyy-MM-dd HH:mm:ss", CultureInfo.InvariantCulture);
            }
            if (v is IGeometry)
            {
                var p = (IPoint)v;
                return string.Format(CultureInfo.InvariantCulture, "{0:R} {1:R} {2:R}", p.X, p.Y, p.Z);
            }
            return v;
        }

        // Inserts a new row, or updates a row that was read.
        public void Store()
        {
            var f = table.F.List;
            var cols = new List<string>();
            var args = new List<object>();
            for (int i = 0; i < f.Count; i++)
            {
                if (f[i].Type != esriFieldType.esriFieldTypeOID && (rowid != null || !(values[i] is DBNull)))
                {
                    cols.Add(Workspace.Quote(f[i].Name));
                    args.Add(ToDb(values[i]));
                }
            }
            string name = Workspace.Quote(table.SqlName);
            if (rowid == null)
            {
                table.Ws.Execute(cols.Count == 0 ? "INSERT INTO " + name + " DEFAULT VALUES"
                    : "INSERT INTO " + name + " (" + string.Join(", ", cols) + ") VALUES (" + string.Join(", ", cols.Select((c, i) => "@p" + i)) + ")", args.ToArray());
                rowid = (long)table.Ws.Query("SELECT last_insert_rowid()")[0][0];
                int oid = f.FindIndex(x => x.Type == esriFieldType.esriFieldTypeOID);
                if (oid >= 0)
                {
                    values[oid] = Narrow(rowid.Value);
                }
            }
            else if (cols.Count > 0)
            {
                args.Add(rowid.Value);
                table.Ws.Execute("UPDATE " + name + " SET " + string.Join(", ", cols.Select((c, i) => c + " = @p" + i)) + " WHERE rowid = @p" + cols.Count, args.ToArray());
            }
        }
    }
}
