/*
 * Copies rows from a SQLite geodatabase (the source) into a personal geodatabase opened through
 * the Access workspace factory (the target). Dropping or typing paths leads to RefreshList, which
 * opens both workspaces, lists the source tables with their row counts, matches each one to a
 * target table or feature class, and then calls RefreshStatus to mark each item Empty, Ready or
 * Copied. Start runs StartCopy, which copies only Ready items inside one edit session through the
 * two CopyRow overloads. Those overloads build point shapes from LAT/LON and fill in the default
 * values chosen in the group box. lItems, wsSource and wsTarget are shared across these calls, so
 * RefreshList must run before StartCopy.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using ESRI.ArcGIS.Geometry;
using ESRI.ArcGIS.Geodatabase;
using System.IO;
using ESRI.ArcGIS.esriSystem;
using ESRI.ArcGIS.DataSourcesGDB;
using GTK.WELRITIA.Core;
using Gtk.EurefFin;
using System.Collections;

namespace MobsuLib
{
    public partial class FormMain : Form
    {

        /// <summary>
        /// One DataItem per listed source table, bound to the list view and read by RefreshStatus
        /// and StartCopy; the constructor and FormMain_Load each assign a fresh list.
        /// </summary>
        public List<DataItem> lItems;
        /// <summary>
        /// Set by RefreshList, RefreshStatus and StartCopy(string, string); holds null when the
        /// last open attempt failed.
        /// </summary>
        private IWorkspace wsTarget;
        private IWorkspace wsSource;
        /// <summary>
        /// Compared against the bare table name after the qualifier is stripped; the match is exact
        /// and case-sensitive.
        /// </summary>
        private string[] sNoAddNames = { "OFFLINELAYERS", "spatial_ref_sys_all", "spatial_ref_sys_aux", "DB_VERSION", "ElementaryGeometries" };
        /// <summary>
        /// Keys are lowercase source table names and values are target names; GetTargetName does
        /// the lookup.
        /// </summary>
        Hashtable htConversionNames = new Hashtable();

        

        public FormMain()
        {
            InitializeComponent();
            lItems = new List<DataItem>();
            // Lets the source table "observation" match the target feature class
            // BEDROCK_OBSERVATION, since GetTargetName lowercases the key and the comparison
            // upper-cases both sides.
            htConversionNames.Add("observation", "bedrock_observation");
            // Every edit of the source path restarts timer1, so the list is rebuilt only once
            // typing pauses.
            tbSource.TextChanged += new EventHandler(tbSource_TextChanged);
            timer1.Tick += new EventHandler(timer1_Tick);
            toolStripStatusLabel1.Text = "";
            toolStripProgressBar1.Visible = false;
            RefreshControlStatus();
        }

        #region eventhandlers
        

        /// <summary>
        /// Fires once after 1500 ms without a source text change; stopping first keeps it from
        /// repeating every interval.
        /// </summary>
        void timer1_Tick(object sender, EventArgs e)
        {
            timer1.Stop();
            RefreshList();
        }

        private void FormMain_Shown(object sender, EventArgs e)
        {
            RefreshControlStatus();
            RefreshList();
        }

        #region drag and drop file events

        /// <summary>
        /// Stop then Start resets the countdown, so a path typed letter by letter opens the
        /// workspace once, 1.5 s after the last key, and not once per character.
        /// </summary>
        void tbSource_TextChanged(object sender, EventArgs e)
        {
            toolTip1.Hide(tbSource);
            timer1.Stop();
            timer1.Start();
        }

        #endregion drag and drop file events

        #endregion eventhandlers

        #region subs
        /// <summary>
        /// Rebuilds lItems from the source, counts rows, matches target datasets and computes
        /// statuses; controls stay disabled while it runs, and every exit path re-enables them.
        /// </summary>
        public void RefreshList()
        {
            EnableControls(false);
            bool bSourceExists = false;

            lItems.Clear();
            string sFrom = tbSource.Text;
            string sTo = tbTarget.Text;
            
            // With an empty source path nothing is listed, and the target is skipped as well
            // because bSourceExists stays false.
            if (sFrom.Length > 0)
            {
                // open_sqlite_Workspace turns any open failure into null, which is reported here
                // as a missing file.
                wsSource = open_sqlite_Workspace(sFrom);
                if (wsSource == null)
                {
                    toolTip1.ToolTipIcon = ToolTipIcon.Error;
                    toolTip1.Show("File not found", tbSource);
                    EnableControls(true);
                    return;
                }
                IEnumDatasetName ds = wsSource.get_DatasetNames(esriDatasetType.esriDTTable);
                IDatasetName aDS = ds.Next();
                while (aDS != null)
                {
                    // Source names come back qualified as prefix.name; the text after the first
                    // dot is the bare name used for matching and for opening cursors.
                    string sItemName = aDS.Name.Split('.')[1];
                    if (!sNoAddNames.Contains(sItemName))
                    {
                        lItems.Add(new DataItem(sItemName));
                    }
                    aDS = ds.Next();
                }
                //refresh list
                this.objectListView1.SetObjects(lItems);

                //count rows
                for (int i = 0; i < objectListView1.Items.Count; i++)
                {
                    // Reads every row of the table; GDBID ends up holding the GDB_ID of the last
                    // row read, or "" when the table has no rows.
                    DataItem di = objectListView1.GetItem(i).RowObject as DataItem;
                    ICursor cursor = Utilities.GetCursorFromTable(wsSource, di.Name, "");
                    int rows = 0;
                    IRow row = cursor.NextRow();
                    string sGdbid = "";
                    while (row != null)
                    {
                        rows++;
                        sGdbid = row.get_Value(row.Fields.FindField("GDB_ID")).ToString();
                        row = cursor.NextRow();
                    }
                    // IsItemCopied later searches the target for this one GDB_ID to decide whether
                    // the table was already copied.
                    di.GDBID = sGdbid;
                    di.Items = rows;
                    // Refreshing inside the loop lets the counts appear table by table.
                    objectListView1.RefreshObjects(lItems);
                }
                bSourceExists = true;
            
            }

            // The target is only examined when the source opened, because matching needs lItems.
            if (sTo.Length > 0)
            {
                if (bSourceExists)
                {
                    wsTarget = open_pGDB_Workspace(sTo);
                    if (wsTarget == null)
                    {
                        toolTip1.ToolTipIcon = ToolTipIcon.Error;
                        toolTip1.Show("File not found", tbTarget);
                        EnableControls(true);
                        return;
                    }
                    // Any type, so that feature datasets and standalone feature classes are
                    // walked too, not only tables.
                    IEnumDataset ds2 = wsTarget.get_Datasets(esriDatasetType.esriDTAny);
                    
                    IDataset dso = ds2.Next();
                    while (dso!=null)
                    {
                        string featclassname = dso.BrowseName;
                        // Feature classes inside a feature dataset are matched through
                        // GetTargetName and compared case-insensitively, so a renamed source table
                        // can match here.
                        if (dso.Type == esriDatasetType.esriDTFeatureDataset)
                        {
                            IFeatureClassContainer feattable = dso as IFeatureClassContainer;
                            IEnumFeatureClass enumtable = feattable.Classes;

                            IFeatureClass fe = enumtable.Next();
                            while (fe != null)
                            {
                                foreach (DataItem di in lItems)
                                {
                                    IDataset idso = fe as IDataset;
                                    string targetname = idso.Name;

                                    if (GetTargetName(di.Name).ToUpper() == targetname.ToUpper())
                                    {
                                        di.Dataset = dso.Name;
                                        di.TargetName = targetname;
                                        // Drops the first six characters of the enum name, e.g.
                                        // esriDTFeatureClass becomes FeatureClass and esriDTTable
                                        // becomes Table; StartCopy's switch relies on exactly
                                        // these strings.
                                        di.Type = idso.Type.ToString().Remove(0, 6);
                                    }
                                }
                                fe = enumtable.Next();
                            }
                        }

                        // Top-level datasets are matched by exact, case-sensitive name with no
                        // renaming.
                        foreach (DataItem di in lItems)
                        {
                            if (di.Name == featclassname)
                            {
                                di.TargetName = featclassname;
                                di.Type = dso.Type.ToString().Remove(0, 6);
                            }
                        }
                        objectListView1.RefreshObjects(lItems);
                        dso = ds2.Next();
                    }

                    //init control domains
                    domdpSusk.InitDomain(wsTarget, "BCVD_SUSKEPTIBILITY_INSTRUMENT");
                    // The dropdowns are filled from the target's domains, so they only hold values
                    // once a target has been opened.
                    domdpPurpose.InitDomain(wsTarget, "BCVD_PURPOSE_OF_DC");

                    RefreshControlStatus();
                    // Reopens the target and fills TargetCount and the status of every matched
                    // item.
                    RefreshStatus();

                }
                
            }
            EnableControls(true);
        }

        /// <summary>
        /// Each default-value input is editable only while its checkbox is ticked; CopyRow checks
        /// the same boxes before writing anything.
        /// </summary>
        private void RefreshControlStatus()
        {
            domdpPurpose.Enabled = chkPurpose.Checked;
            domdpSusk.Enabled = chkSusk.Checked;
            tbFunction.Enabled = chkFunction.Checked;
            tbProcessedby.Enabled = chkProcessedby.Checked;
            tbProjectNumber.Enabled = chkProjectNumber.Checked;
            tbSupervisor.Enabled = chkSupervisor.Checked;
        }
       

        /// <summary>
        /// Counts all target rows into TargetCount. If the source has rows, the item is Copied when
        /// a target row carries the source's last GDB_ID and Ready otherwise. A source with no rows
        /// is marked Empty and also returns true.
        /// </summary>
        private bool IsItemCopied(DataItem di, string targettable)
        {
            int iRows = 0;
            ICursor cursor = Utilities.GetCursorFromTable(wsTarget, di.TargetName, "");
            IRow row = cursor.NextRow();
            while (row != null)
            {
                iRows++;
                row = cursor.NextRow();
            }
            di.TargetCount = iRows;

            if (di.Items > 0)
            {
                // Apostrophes are doubled so the value stays inside the quoted literal, e.g.
                // O'Hara becomes 'O''Hara'.
                cursor = Utilities.GetCursorFromTable(wsTarget, di.TargetName, "GDB_ID = '" + (di.GDBID ?? "").Replace("'", "''") + "'");
                row = cursor.NextRow();
                if (row != null)
                {
                    di.status = DataItem.Status.Copied;
                    return true;
                }
                else
                {
                    di.status = DataItem.Status.Ready;
                }
            }
            else
            {
                di.status = DataItem.Status.Empty;
                return true;
            }
            return false;
        }

        /// <summary>
        /// Toggles the Start button and the default-value group together, with a wait cursor while
        /// they are disabled.
        /// </summary>
        public void EnableControls(bool b)
        {
            btnStart.Enabled = b;
            groupBox1.Enabled = b;
            if (!b) { this.Cursor = Cursors.WaitCursor; }
            else { this.Cursor = Cursors.Default; }
        }
        
        /// <summary>
        /// Runs the same matching walk as RefreshList, but instead of setting names it calls
        /// IsItemCopied for each match, then re-enables the controls.
        /// </summary>
        private void RefreshStatus()
        {
            string sTo = tbTarget.Text;

            wsTarget = open_pGDB_Workspace(sTo);
           IEnumDataset ds2 = wsTarget.get_Datasets(esriDatasetType.esriDTAny);
           IDataset dso = ds2.Next();

            while (dso != null)
           {
               string featclassname = dso.BrowseName;
               if (dso.Type == esriDatasetType.esriDTFeatureDataset)
               {
                   IFeatureClassContainer feattable = dso as IFeatureClassContainer;
                   IEnumFeatureClass enumtable = feattable.Classes;

                   IFeatureClass fe = enumtable.Next();
                   while (fe != null)
                   {
                       foreach (DataItem di in lItems)
                       {
                           IDataset idso = fe as IDataset;
                           string targetname = idso.Name;

                           // Matching here uses the same rule as RefreshList, so every item that
                           // got a TargetName there gets a status here.
                           if (GetTargetName(di.Name).ToUpper() == targetname.ToUpper())
                           {
                               IsItemCopied(di, targetname.ToUpper());
                           }
                       }
                       fe = enumtable.Next();
                   }
               }
               

               foreach (DataItem di in lItems)
               {
                   if (di.Name == featclassname)
                   {
                       IsItemCopied(di, featclassname.ToUpper());
                   }
               }
               objectListView1.RefreshObjects(lItems);
               dso = ds2.Next();
           }
            EnableControls(true);
        }

        /// <summary>
        /// Copies every Ready item row by row into its matched target table or feature class. All
        /// writes share one edit session, which is saved only if no row was cancelled.
        /// </summary>
        private void StartCopy()
        {
            bool b = true;

            // Without a target workspace there is nothing to copy into.
            if (lItems.Count < 1 || wsTarget == null) { return;  }
            toolStripProgressBar1.Visible = true;
            toolStripProgressBar1.Value = 0;
            // One progress step per list item, whether or not that item is copied.
            toolStripProgressBar1.Maximum = lItems.Count;

            int index = 0;
            IFeatureWorkspace fws = wsSource as IFeatureWorkspace;
            IFeatureWorkspace fwt = wsTarget as IFeatureWorkspace;
            IWorkspaceEdit wse = wsTarget as IWorkspaceEdit;
            // A single edit session covers every item. StopEditing(false) below discards all of
            // them, including items already marked Copied earlier in this run; the RefreshList
            // that follows in btnStart_Click recomputes their statuses from the target.
            wse.StartEditing(true);

            foreach (DataItem di in lItems)
            {
                toolStripProgressBar1.Value = ++index;
                // Copied and Empty items are skipped; the switch only acts on Type values set
                // during matching.
                if (di.status == DataItem.Status.Ready)
                {
                    switch (di.Type)
                    {
                        case "Table":
                            // The source is read under its own name and written under TargetName,
                            // which may differ because of htConversionNames.
                            ICursor datasourcecursor = Utilities.GetCursorFromTable(wsSource, di.Name, "");
                            ITable itargettable = fwt.OpenTable(di.TargetName);
                            IRow fromrow = datasourcecursor.NextRow();
                            while (fromrow != null)
                            {
                                IRow newrow = itargettable.CreateRow();
                                b = CopyRow(fromrow, newrow);
                                // On cancel the loop leaves this table and the outer loop stops
                                // too, so b stays false and the whole run is discarded.
                                if (!b) { break; }
                                newrow.Store();
                                fromrow = datasourcecursor.NextRow();
                            }
                            if (b) { di.status = DataItem.Status.Copied; }
                            break;
                        case "FeatureClass":
                            fws.OpenTable(di.Name);
                            ICursor fromfclascursor = Utilities.GetCursorFromTable(wsSource,di.Name, "");
                            IFeatureClass itargetfeclass = fwt.OpenFeatureClass(di.TargetName);
                            IRow rsource = fromfclascursor.NextRow();
                            while (rsource != null)
                            {
                                IFeature pfeat = itargetfeclass.CreateFeature();
                                // The feature overload places the geometry first and then
                                // delegates to the plain field copy.
                                b = CopyRow(rsource, pfeat, di.Name);
                                if (!b) { break; }
                                pfeat.Store();
                               rsource = fromfclascursor.NextRow();
                            }
                            if (b) { di.status = DataItem.Status.Copied; }
                            break;
                    }
                    // A cancel inside either case ends the outer loop as well, so no later item is
                    // copied.
                    if (!b) { break; }
                }
               
                objectListView1.RefreshObjects(lItems);
                // Lets the progress bar and list view repaint during a long copy on the UI thread.
                Application.DoEvents();
            }

            if (b)
            {
                wse.StopEditing(true);
            }
            else
            {
                wse.StopEditing(false);
            }
            toolStripProgressBar1.Visible = false;
        }

        /// <summary>
        /// Returns the LAT/LON of the first row whose field equals the given value, or null when
        /// there is no such row.
        /// </summary>
        public LatLon GetRelatedLatLon(string tablename, string stringtolookfor, string field)
        {
            string sFilter = string.Format("{0} = '{1}'", field, (stringtolookfor ?? "").Replace("'", "''"));
            ICursor c = Utilities.GetCursorFromTable(wsSource, tablename, sFilter);
            IRow row = c.NextRow();
            if (row != null)
            {
                double lat = Convert.ToDouble(row.get_Value(row.Fields.FindField("LAT")));
                double lon = Convert.ToDouble(row.get_Value(row.Fields.FindField("LON")));
                return new LatLon(lat, lon);
            }
            return null;
        }

        /// <summary>
        /// Positions a new target feature from the source LAT/LON, or for the tables in sPoints
        /// with a null LAT, from the PROFILE_POINT row that PP_GID points to. It then sets STYPE
        /// for observation rows and copies the fields.
        /// </summary>
        public bool CopyRow(IRow from, IFeature to, string tablename)
        {
            string[] sPoints = {"OUTCROP_POINT", "PROFILE_PICTURE", "STRIATION"} ;
            // -1 is used for any coordinate that cannot be found and is then placed or projected
            // like a real one.
            double dLat = -1;
            double dLon = -1;

            if (from.get_Value(from.Fields.FindField("LAT")) == DBNull.Value)
            {
                string sFC = tablename.ToUpper();
                if (sPoints.Contains(sFC))
                {
                    // The PP_GID value is looked up against PROFILE_POINT.GDB_ID; when no row
                    // matches, both coordinates stay -1.
                    string sPP_GID = from.get_Value(from.Fields.FindField("PP_GID")).ToString();
                    LatLon llTemp = GetRelatedLatLon("PROFILE_POINT", sPP_GID, "GDB_ID");
                    if (llTemp != null)
                    {
                        dLat = llTemp.lat;
                        dLon = llTemp.lon;
                    }
                    
                }
                else
                {
                    // A null LAT outside the point tables leaves dLat at -1; a LON is still read.
                    dLon = from.get_Value(from.Fields.FindField("LON")) == DBNull.Value ? dLon : Convert.ToDouble(from.get_Value(from.Fields.FindField("LON")));
                }
            }
            // A row with its own LAT, in a point table too, keeps its own position.
            else
            {
                dLat = Convert.ToDouble(from.get_Value(from.Fields.FindField("LAT")));
                dLon = Convert.ToDouble(from.get_Value(from.Fields.FindField("LON")));
            }


            ITable t = to.Table;
            IDataset dset = t as IDataset;
            IGeoDataset gds = dset as IGeoDataset;
            ISpatialReference pSpatialReference = gds.SpatialReference;
            Piste p = null;
            // Only a target whose spatial reference is named EUREF_FIN_TM35FIN gets projected
            // coordinates; any other keeps degrees, with X as longitude and Y as latitude.
            if (pSpatialReference.Name == "EUREF_FIN_TM35FIN")
            {
                p = ProjectToTm35(dLat, dLon);
            }
            else
            {
                p = new Piste(dLon, dLat);
            }
            IGeometry g = to.Shape;
            
            // A newly created feature can have no shape yet, so a fresh point is built.
            if (g == null) { g = new PointClass (); }

            IPoint p2 = g as IPoint;
            p2.X = p.X;
            p2.Y = p.Y;
            // Z is set to 0 and the geometry is marked Z-aware before it is assigned back to the
            // feature.
            p2.Z = 0;

            IZAware za = g as IZAware;
            za.ZAware = true;
            to.Shape = g;

            // STYPE is written only when the target has that field and the source table's bare
            // name is OBSERVATION: O_TYPE 221099 gives 2, and any other O_TYPE, e.g. 221001, gives
            // 1.
            int i = to.Fields.FindField("STYPE");
            if (i > -1) 
            {
                IDataset d = from.Table as IDataset;
                var sw = d.Name.Split(new char[]{'.'});
                string swhat = sw[sw.Length-1].ToUpper();
                if (swhat == "OBSERVATION")
                {
                    object o = null;
                    int iSSTYPE = Convert.ToInt32(from.get_Value(from.Fields.FindField("O_TYPE")));
                    if (iSSTYPE == 221099) { o = 2; } else { o = 1; }
                        to.set_Value(i, o);  
                }
            }
            // The field copy's result is passed on, so a cancel there also stops StartCopy.
            return CopyRow(from, to);
        }

        /// <summary>
        /// Copies every source field except OBJECTID into the target field of the same name, then
        /// applies the chosen default values. Returns false only when the user cancels at a date
        /// problem, and the caller then stops the whole copy.
        /// </summary>
        public bool CopyRow(IRow from, IRow to)
        {
            // The bare upper-case target table name selects the table-specific defaults further
            // down.
            ITable t = to.Table;
            IDataset d = t as IDataset;
            var sw = d.Name.Split(new char[] { '.' });
            string swhat = sw[sw.Length - 1].ToUpper();
            for (int i = 0; i < from.Fields.FieldCount; i++)
            {
                IField f = from.Fields.get_Field(i);
                // OBJECTID is skipped so the target assigns its own ids.
                if (f.Name == "OBJECTID") { continue; }
                // Fields are paired by name; a source field with no target counterpart is skipped.
                int j = to.Fields.FindField(f.Name);
                if (j > -1)
                {
                    object o = from.get_Value(i);
                    IField f2 = to.Fields.get_Field(j);
                    // A null going into a non-nullable string field becomes "", so it is still
                    // written.
                    if (!f2.IsNullable && o == System.DBNull.Value && f2.Type == esriFieldType.esriFieldTypeString)
                    {
                        o = "";
                    }
                    // Longer text is cut to the target length, e.g. a 12-character value into a
                    // field of length 10 keeps its first 10 characters.
                    if (f2.Type == esriFieldType.esriFieldTypeString && o.ToString().Length > f2.Length)
                    {
                        string s = o.ToString().Substring(0, f2.Length);
                        to.set_Value(j, s);
                    }
                    else if (f2.Type == esriFieldType.esriFieldTypeDate)
                    {
                        // A parsable value is stored as a DateTime. Otherwise any non-empty text
                        // is stored up to its first space, and the target decides. If storing
                        // throws, the user picks OK to leave the field unset and go on, or Cancel
                        // to make this method return false.
                        DateTime dt = DateTime.Now;
                        string s2 = o.ToString();
                        try
                        {
                            if (DateTime.TryParse(s2, out dt))
                            {
                                to.set_Value(j, dt);
                            }
                            else if (o.ToString().Length > 0)
                            {
                                to.set_Value(j, s2.Split(new char[] { ' ' })[0]);
                            }
                        }
                        catch (Exception)
                        {
                            DialogResult result = MessageBox.Show("There seems to be problem with " + d.Name + " row # " + from.OID.ToString() + ".\nDate '" + o.ToString() + "' is not valid datetime type for mobsu.\n\nContinue loading data?", "Problem with input date", MessageBoxButtons.OKCancel, MessageBoxIcon.Warning);
                            if (result == DialogResult.Cancel) { return false; }
                        }
                    }
                    else
                    {
                        to.set_Value(j, o);
                    }

                    // The blocks below run once for each matched field, so the defaults are
                    // rewritten many times, always with the same values; they are never written if
                    // no field matched.
                    int k = -1;

                    // copy dco to processed
                    if (f.Name == "DATE_OBSERVED" && chkCopyDate.Checked)
                    {
                        k = to.Fields.FindField("DATE_PROCESSED");
                        if (k >= 0)
                        {
                            to.set_Value(k, to.get_Value(j));
                        }
                    }

                    // Each default applies only when its box is ticked, its text is non-empty and
                    // the target has the field; it overwrites whatever the source supplied.
                    if (chkProcessedby.Checked && tbProcessedby.Text.Length > 0)
                    {
                        k = to.Fields.FindField("PROCESSED_BY");
                        if (k >= 0)
                        {
                            to.set_Value(k, tbProcessedby.Text);
                        }
                    }

                    if (chkSupervisor.Checked && tbSupervisor.Text.Length > 0)
                    {
                        k = to.Fields.FindField("SUPERVISOR");
                        if (k >= 0)
                        {
                            to.set_Value(k, tbSupervisor.Text);
                        }
                    }


                    if (chkProjectNumber.Checked && tbProjectNumber.Text.Length > 0)
                    {
                        k = to.Fields.FindField("PROJECT_NUMBER");
                        if (k >= 0)
                        {
                            to.set_Value(k, tbProjectNumber.Text);
                        }
                    }

                     if (chkFunction.Checked && tbFunction.Text.Length > 0)
                     {
                        k = to.Fields.FindField("FUNCTION");
                        if (k >= 0)
                        {
                            to.set_Value(k, tbFunction.Text);
                        }
                    }

                    // The instrument default applies only to ROCK_OBSERVATION_POINT, and only when
                    // a dropdown value is selected.
                    if (swhat == "ROCK_OBSERVATION_POINT")
                    {
                        // Suskeptibility
                        if (chkSusk.Checked && domdpSusk.Value!=null)
                         {
                             if ((k = to.Fields.FindField("SUSKEPTIBILITY_INSTRUMENT")) > -1)
                             {
                                 to.set_Value(k, domdpSusk.Value);
                             }
                         }
                    }



                    // The purpose default applies only to BEDROCK_OBSERVATION, the renamed target
                    // of the source observation table.
                    if( swhat == "BEDROCK_OBSERVATION")
                    {
                        // Purpose of data collection
                        if (chkPurpose.Checked && domdpPurpose.Value != null)
                        {
                            if ((k = to.Fields.FindField("PURPOSE")) > -1)
                            {
                                to.set_Value(k, domdpPurpose.Value);
                            }
                        }
                     }


                    // map POSITIONING_METHOD => SPATIAL_ACCURACY
                    //POSITIONING_METHOD = 7 => SPATIAL_ACCURACY = 8
                    //POSITIONING_METHOD = 11 => SPATIAL_ACCURACY = 7


                   
                    if (f.Name == "POSITIONING_METHOD")
                    {
                        // Null positioning methods are ignored. Only codes 7 and 11 change
                        // SPATIAL_ACCURACY; any other code leaves whatever value was copied from
                        // the source.
                        if (o != null && o!=System.DBNull.Value)
                        {
                            int posmethod = Convert.ToInt32(o); //object => int
                            if (posmethod > 0)
                            {
                                int spatialAccuracy = to.Fields.FindField("SPATIAL_ACCURACY");
                                //7 (Carte schematique) -> 8 (map 1:20000)
                                if (posmethod == 7)
                                {
                                    to.set_Value(spatialAccuracy, 8);
                                }
                                //11 (Sondage) -> 7(Drill hole)
                                else if (posmethod == 11)
                                {
                                    to.set_Value(spatialAccuracy, 7);
                                }
                            }
                        }
                    }
                }
            }
            return true;
        }

        /// <summary>
        /// Projects geographic latitude/longitude with the TM35 projection from the Gtk.EurefFin
        /// library and returns the easting and northing as a Piste.
        /// </summary>
        public Piste ProjectToTm35(double lat, double lon)
        {
           var geoCoordinates = new  GeographicCoordinates(lat, lon);
            var projectedCoordinates = TransverseMercatorProjections.Tm35.Project(geoCoordinates);
            Piste p = new Piste(projectedCoordinates.X, projectedCoordinates.Y);
            return p;
        }

        /// <summary>
        /// Builds an ESRI geotransformation by factory code and throws unless its two ends match
        /// WGS 1984 and the projected system's geographic system; it then projects one point into a
        /// local variable.
        /// </summary>
        private void TestProjection(double lat, double lon)
        {
            Type spatialReferenceEnvType = Type.GetTypeFromProgID("esriGeometry.SpatialReferenceEnvironment");
            object spatialReferenceEnvObj = Activator.CreateInstance(spatialReferenceEnvType); 
            ISpatialReferenceFactory3 spatialReferenceFactory = spatialReferenceEnvObj as ISpatialReferenceFactory3;
            IGeoTransformation geoTransformation = spatialReferenceFactory.CreateGeoTransformation(108195) as IGeoTransformation;
            ISpatialReference fromSR, toSR;
            geoTransformation.GetSpatialReferences(out fromSR, out toSR);
           
            IGeographicCoordinateSystem geographicCoordinateSystem = spatialReferenceFactory.CreateGeographicCoordinateSystem((int)ESRI.ArcGIS.Geometry.esriSRGeoCSType.esriSRGeoCS_WGS1984);
             

            IProjectedCoordinateSystem projectedCoordinateSystem = spatialReferenceFactory.CreateProjectedCoordinateSystem(103535);

            if ((((geographicCoordinateSystem.FactoryCode != toSR.FactoryCode) || (projectedCoordinateSystem.GeographicCoordinateSystem.FactoryCode != fromSR.FactoryCode))))
            {
                throw new Exception("invalid geotransformation");
            }

            IGeometry5 geometry;
            IPoint point = new PointClass();
            point.PutCoords(lon, lat);
            geometry = point as IGeometry5;
            geometry.SpatialReference = geographicCoordinateSystem;
            geometry.ProjectEx(projectedCoordinateSystem, esriTransformDirection.esriTransformForward, geoTransformation, false, 0, 0);
            point = geometry as IPoint;
        }

         /// <summary>
         /// The lookup is case-insensitive through the lowercase key, e.g. OBSERVATION gives
         /// bedrock_observation; any other name is returned unchanged.
         /// </summary>
         public string GetTargetName(string sourcename)
        {
            if ( htConversionNames.ContainsKey(sourcename.ToLower()))
            {
                return htConversionNames[sourcename.ToLower()].ToString();
            }
            else
            {
                return sourcename;
            }
        }

        /// <summary>
        /// Only opens the target workspace; nothing is copied by this overload.
        /// </summary>
        public void StartCopy(string source, string target)
        {
            wsTarget = open_pGDB_Workspace(target);
        }


        #endregion subs

        #region functions
        /// <summary>
        /// Opens a personal geodatabase. Any exception becomes null, which callers report as "File
        /// not found".
        /// </summary>
        public static IWorkspace open_pGDB_Workspace(string database)
        {
            IPropertySet propset = new PropertySetClass();
            propset.SetProperty("DATABASE", database);
            IWorkspaceFactory pGdbWorkspaceFactory = new AccessWorkspaceFactoryClass();
            IWorkspace pWorkspace = null;
            try
            {
                pWorkspace = pGdbWorkspaceFactory.Open(propset, 0);
            }
            catch
            {
                pWorkspace = null;
            }
            
            return pWorkspace;
        }

        /// <summary>
        /// Same as open_pGDB_Workspace but uses the SQL workspace factory, which is used here for
        /// SQLite files.
        /// </summary>
        public static IWorkspace open_sqlite_Workspace(string database)
        {
            IPropertySet propset = new PropertySetClass();
            propset.SetProperty("DATABASE", database);
            IWorkspaceFactory pGdbWorkspaceFactory = new SqlWorkspaceFactoryClass();
            IWorkspace pWorkspace = null;
            try
            {
                pWorkspace = pGdbWorkspaceFactory.Open(propset, 0);
            }
            catch
            {
                pWorkspace = null;
            }

            return pWorkspace;
        }
        #endregion

        #region form events
        /// <summary>
        /// Starts the view from an empty list; the constructor already created one, so this
        /// replaces it.
        /// </summary>
        private void FormMain_Load(object sender, EventArgs e)
        {
            
            lItems = new List<DataItem>();
            objectListView1.ClearObjects();
            objectListView1.SetObjects(lItems);
        }

        /// <summary>
        /// Accepts a drop only when the first dropped file ends in .mdb or .sqlite; the extension
        /// check is case-sensitive.
        /// </summary>
        private void tbSource_DragEnter(object sender, DragEventArgs e)
        {
            if (e.Data.GetDataPresent(DataFormats.FileDrop, false))
            {
                string[] paths = (string[])e.Data.GetData(DataFormats.FileDrop);
                FileInfo fi = new FileInfo(paths[0]);

                if (fi.Extension == ".mdb" || fi.Extension == ".sqlite")
                {
                    e.Effect = DragDropEffects.All;
                }
            }
        }

        private void FormMain_DragEnter(object sender, DragEventArgs e)
        {
            if (e.Data.GetDataPresent(DataFormats.FileDrop, false))
            {
                string[] paths = (string[])e.Data.GetData(DataFormats.FileDrop);
                FileInfo fi = new FileInfo(paths[0]);

                if (fi.Extension == ".mdb" || fi.Extension == ".sqlite")
                {
                    e.Effect = DragDropEffects.All;
                }
            }
        }

        /// <summary>
        /// An .mdb path fills the target and a .sqlite path fills the source. Setting the source
        /// text also starts timer1, so a source drop causes a second RefreshList about 1.5 s later.
        /// </summary>
        private void FormMain_DragDrop(object sender, DragEventArgs e)
        {
            string[] paths = (string[])e.Data.GetData(DataFormats.FileDrop);

            string sPath = paths[0];
            FileInfo fi = new FileInfo(sPath);

            if (fi.Extension == ".mdb") { tbTarget.Text = sPath; }
            else if (fi.Extension == ".sqlite") { tbSource.Text = sPath; }
            RefreshList(); 
        }

        #endregion

        #region control events

        /// <summary>
        /// RefreshList afterwards recomputes counts and statuses from what the target actually
        /// holds, and re-enables the controls.
        /// </summary>
        private void btnStart_Click(object sender, EventArgs e)
        {
            EnableControls(false);
            StartCopy();
            RefreshList();
        }

        #endregion control events

        /// <summary>
        /// All six default-value checkboxes share this handler.
        /// </summary>
        private void chkPurpose_CheckedChanged(object sender, EventArgs e)
        {
            RefreshControlStatus();
        }
    }
}
