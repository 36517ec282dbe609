using System;
using System.Linq;
using System.Text;
using ESRI.ArcGIS.Carto;
using ESRI.ArcGIS.ArcMapUI;
using System.Windows.Forms;
using ESRI.ArcGIS.Geometry;
using ESRI.ArcGIS.Geodatabase;
using ESRI.ArcGIS.Framework;

namespace GTK.WELRITIA.Core {
	public class Utilities {
		/// <summary>
		/// The salt is one zero byte, not null, so no random salt is made and the same text always
		/// gives the same string. "md5" hits the default case of the switch.
		/// </summary>
		public static string ComputeMd5Hash(string plaintext) {
			string salt = "md5";
			byte[] saltbytes = new byte[1];
			var md5hash = ComputeHash(plaintext, salt, saltbytes);
			return md5hash;
		}

		/// <summary>
		/// Takes plaintext in and hashes it with given algorithm and salt
		/// </summary>
		/// <param name="plainText">Text to hash</param>
		/// <param name="hashAlgorithm">Hash algorithm to use</param>
		/// <param name="saltBytes">Salt for hashing</param>
		/// <returns>String that is encrypted with given algorithm and salt</returns>
		public static string ComputeHash(
			string plainText,
			string hashAlgorithm,
			byte[] saltBytes) {

			// If salt is not specified, generate it.
			if (saltBytes == null) {
				int minSaltSize = 4;
				int maxSaltSize = 8;

				var random = new Random();
				// Random.Next's upper bound is exclusive, so the salt is 4 to 7 bytes long.
				int saltSize = random.Next(minSaltSize, maxSaltSize);

				saltBytes = new byte[saltSize];

				var rng = new System.Security.Cryptography.RNGCryptoServiceProvider();
				// Non-zero bytes keep a generated salt from looking like a zero-padded one.
				rng.GetNonZeroBytes(saltBytes);
				rng.Dispose();
			}

			// Convert plain text into a byte array.
			var plainTextBytes = System.Text.Encoding.UTF8.GetBytes(plainText);

			// Allocate array, which will hold plain text and salt.
			byte[] plainTextWithSaltBytes =
					new byte[plainTextBytes.Length + saltBytes.Length];

			// Copy plain text bytes into resulting array.
			for (int i = 0; i < plainTextBytes.Length; i++)
				plainTextWithSaltBytes[i] = plainTextBytes[i];

			// Append salt bytes to the resulting array.
			for (int i = 0; i < saltBytes.Length; i++)
				plainTextWithSaltBytes[plainTextBytes.Length + i] = saltBytes[i];

			// Because we support multiple hashing algorithms, we must define
			// hash object as a common (abstract) base class. We will specify the
			// actual hashing algorithm class later during object creation.
			System.Security.Cryptography.HashAlgorithm myhash;

			// Make sure hashing algorithm name is specified.
			if (hashAlgorithm == null)
				hashAlgorithm = "";

			// Any unlisted or empty name falls back to MD5 rather than failing.
			switch (hashAlgorithm.ToUpper()) {
				case "SHA1":
					myhash = new System.Security.Cryptography.SHA1Managed();
					break;

				case "SHA256":
					myhash = new System.Security.Cryptography.SHA256Managed();
					break;

				case "SHA384":
					myhash = new System.Security.Cryptography.SHA384Managed();
					break;

				case "SHA512":
					myhash = new System.Security.Cryptography.SHA512Managed();
					break;

				default:
					myhash = new System.Security.Cryptography.MD5CryptoServiceProvider();
					break;
			}

			// Compute hash value of our plain text with appended salt.
			byte[] hashBytes = myhash.ComputeHash(plainTextWithSaltBytes);
			myhash.Dispose();

			// At this point we will have the following array with two elements:
			//   * first element holds computed hash value
			//   * second element holds salt bytes

			// Allocate array, which will hold hash value and salt.
			byte[] hashWithSaltBytes = new byte[hashBytes.Length +
					saltBytes.Length];

			// Copy hash bytes into resulting array.
			for (int i = 0; i < hashBytes.Length; i++)
				hashWithSaltBytes[i] = hashBytes[i];

			// Append salt bytes to the resulting array.
			for (int i = 0; i < saltBytes.Length; i++)
				hashWithSaltBytes[hashBytes.Length + i] = saltBytes[i];

			// Convert result into a base64-encoded string.
			string hashValue = Convert.ToBase64String(hashWithSaltBytes);
			// Return the result.
			return hashValue;
		}

		/// <summary>
		/// Gets the geometry of the first selected graphic element in the current map.
		/// </summary>
		/// <param name="m_application">Arcmap app from extension</param>
		/// <returns>Geometry of selection</returns>
		public static IGeometry GetSelectionGeometry(IApplication m_application) {

			IMxDocument pMxD = (IMxDocument)m_application.Document;
			IGraphicsContainerSelect pgcs = pMxD.FocusMap as IGraphicsContainerSelect;
			IGeometry returnGeometry = null;

			// With no selected graphic element the result is null; only the first of several is
			// used.
			if (pgcs.ElementSelectionCount > 0) {
				IElement returnElement = pgcs.SelectedElement(0);
				returnGeometry = returnElement.Geometry;
			}
			return returnGeometry;
		}

		/// <summary>
		/// Returns Feature layer in active map based on arcmap name.
		/// </summary>
		/// <param name="m_application">ArcMap App from extension</param>
		/// <param name="name">Layer's name in arcmap</param>
		/// <returns>Featurelayer</returns>
		public static IFeatureLayer GetFeatureLayerByName(IApplication m_application, string name) {
			IMxDocument pMxD = (IMxDocument)m_application.Document;
			IMap pMap = pMxD.ActiveView.FocusMap;

			IFeatureLayer returnFL = null;
			// There is no break, so with duplicate names the last match wins. Only top-level
			// layers are scanned; layers inside group layers are not reached.
			for (int i = 0; i < pMap.LayerCount; i++) {
				ILayer tempLayer = pMap.get_Layer(i);
				if (tempLayer as IFeatureLayer != null) {
					String fullName = ((IFeatureLayer)tempLayer).Name;
					if (fullName == name) { returnFL = (IFeatureLayer)tempLayer; }
				}
			}

			return returnFL;
		}

		/// <summary>
		/// Returns string of 5 characters based on date & time. Calculation is as such that there should be no time close enough
		/// in time that would produce same string.
		/// </summary>
		/// <returns>String of 5 characters</returns>
		public static String DateToString() {
			// The table repeats so indexes up to 59 (seconds and minutes) stay in range. Month is
			// never 0, so the first character is never taken for it. Example: at 12:05:07 on 3
			// Mar, the indexes are 3, 3, 12, 5, 7.
			var alphabets = "1234567890" +
							"abcdefghijklmnopqrstuvwxyzABCDEFGHIJKLMNOPQRSTUVWXYZ" +
							"1234567890" +
							"abcdefghijklmnopqrstuvwxyzABCDEFGHIJKLMNOPQRSTUVWXYZ" +
							"1234567890" +
							"abcdefghijklmnopqrstuvwxyzABCDEFGHIJKLMNOPQRSTUVWXYZ";
			int md1; int md2; int md3; int md4; int md5;
			// The clock is read once, so all five parts tell the same moment.
			DateTime now = DateTime.Now;
			md1 = now.Month;
			md2 = now.Day;
			md3 = now.Hour;
			md4 = now.Minute;
			md5 = now.Second;

			String returnString = "";
			// The same string comes back every year, and twice within one second.
			returnString += alphabets.Substring(md1, 1);
			returnString += alphabets.Substring(md2, 1);
			returnString += alphabets.Substring(md3, 1);
			returnString += alphabets.Substring(md4, 1);
			returnString += alphabets.Substring(md5, 1);
			return returnString;
		}

		/// <summary>
		/// Returns username and domain names
		/// </summary>
		public static string GetLocalUserName() {
			return System.Security.Principal.WindowsIdentity.GetCurrent().Name;
		}

		/// <summary>
		/// Separates usernames from domain
		/// </summary>
		public static string GetUserName() {
			var username = GetLocalUserName();
			string returnname = "";
			if (username.Contains("\\")) {
				string[] split = username.Split('\\');
				returnname = split[1];
			} else {
				returnname = username;
			}
			return returnname;
		}

		/// <summary>
		/// Separates domain from user
		/// </summary>
		public static string GetUserDomainName() {
			var username = GetLocalUserName();
			string returndomain = "";
			if (username.Contains("\\")) {
				string[] split = username.Split('\\');
				// With no backslash the domain is an empty string, not null.
				returndomain = split[0];
			}
			return returndomain;
		}

		/// <summary>
		/// Gets computer name of the user from SystemInformation
		/// </summary>
		/// <returns>Computer's name</returns>
		public static string GetComputerName() {
			return SystemInformation.ComputerName;
		}

		/// <summary>
		/// Gets ICursor from table
		/// </summary>
		/// <param name="wrk">Workspace to find for</param>
		/// <param name="tablename">Tablename to open</param>
		/// <param name="whereclause">Whereclause to use</param>
		/// <returns>Cursor window with matching rows</returns>
		public static ICursor GetCursorFromTable(IWorkspace wrk, string tablename, string whereclause) {
			IFeatureWorkspace featureWorkspace = wrk as IFeatureWorkspace;
			string m_TableName = tablename;

			// in case of local database datasets
			if (wrk.Type == esriWorkspaceType.esriLocalDatabaseWorkspace) {
				string[] splitted = m_TableName.Split('.');
				// Local databases take no owner prefix, so only the part after the last dot is
				// kept, e.g. "owner.TABLE" becomes "TABLE".
				m_TableName = splitted[splitted.Length - 1];
			}

			ITable featureTable = null;
			try {
				// Any failure to open the table, including a missing table, gives null instead of
				// an exception, so callers must check for null.
				featureTable = featureWorkspace.OpenTable(m_TableName);
			} catch {
				return null;
			}

			IQueryFilter pQueryFilter = new QueryFilterClass();
			pQueryFilter.WhereClause = whereclause;
			// "*" asks for all fields.
			pQueryFilter.SubFields = "*";
			ICursor pCursor = featureTable.Search(pQueryFilter, false);
			// The cursor is returned after the table's COM reference is released, and GC.Collect
			// runs on every call.
			System.Runtime.InteropServices.Marshal.ReleaseComObject(featureTable);
			GC.Collect();
			return pCursor;

		}

		/// <summary>
		/// Same as get cursor from featureclass w/ crop, without crop.
		/// </summary>
		public static IFeatureCursor GetCursorFromFeatureClass(IWorkspace wrk, string featureclassname, string whereclause) {
			return GetCursorFromFeatureClass(wrk, featureclassname, whereclause, null);
		}

		/// <summary>
		/// Gets Featurecursor from featureclass in known workspace.
		/// </summary>
		/// <param name="wrk">Workspace where look</param>
		/// <param name="featureclassname">Featureclass name</param>
		/// <param name="whereclause">Whereclause</param>
		/// <param name="crop">Crop for spatialfilter</param>
		/// <returns>IFeatureCorsor</returns>
		public static IFeatureCursor GetCursorFromFeatureClass(IWorkspace wrk, string featureclassname, string whereclause, IGeometry crop) {
			IFeatureWorkspace featureWorkspace = wrk as IFeatureWorkspace;
			string m_FeatureClassName = featureclassname;

			// in case of local database datasets
			if (wrk.Type == esriWorkspaceType.esriLocalDatabaseWorkspace) {
				string[] splitted = m_FeatureClassName.Split('.');
				if (splitted.Length > 1) {
					// As in GetCursorFromTable, the last part is the class, so "db.owner.fc" gives
					// "fc".
					m_FeatureClassName = splitted[splitted.Length - 1];
				}
			}

			// This throws if the class is missing; it does not return null.
			IFeatureClass featureClass = featureWorkspace.OpenFeatureClass(m_FeatureClassName);

			return GetCursorFromFeatureClass(featureClass, whereclause, crop);
		}

		/// <summary>
		/// cursor from feature class with crop!
		/// </summary>
		public static IFeatureCursor GetCursorFromFeatureClass(IFeatureClass fc, string whereclause, IGeometry crop) {
			SpatialFilter pQFspatial = new SpatialFilterClass();
			IQueryFilter pQueryFilter = new QueryFilterClass();
			if (crop != null) {
				pQFspatial.Geometry = crop;
				pQFspatial.GeometryField = fc.ShapeFieldName;
				// Contains keeps features that lie inside the crop geometry; features that only
				// cross its edge are left out.
				pQFspatial.SpatialRel = esriSpatialRelEnum.esriSpatialRelContains;
				pQFspatial.WhereClause = whereclause;
				pQueryFilter = pQFspatial;
			} else {
				pQueryFilter.WhereClause = whereclause;
			}
			IFeatureCursor pFCursor = fc.Search(pQueryFilter, false);
			// This releases the caller's feature class too; the caller must not use fc after this
			// call.
			System.Runtime.InteropServices.Marshal.ReleaseComObject(fc);
			GC.Collect();
			return pFCursor;
		}

		/// <summary>
		/// Returns selectionset that contains every feature from the featureclass that matches
		/// the given condition.
		/// </summary>
		/// <param name="wrk">Workspace where lookup</param>
		/// <param name="featureclassname">Featureclass name</param>
		/// <param name="whereclause">Condition</param>
		/// <param name="crop">Crop selection geometry, if not in use null</param>
		/// <param name="seltype">Type of the selection set</param>
		/// <returns>Selection set containing wanted features</returns>
		public static ISelectionSet GetSelectionsetFromFeatureClass(IWorkspace wrk, string featureclassname, string whereclause, IGeometry crop, esriSelectionType seltype) {
			IFeatureWorkspace featureWorkspace = wrk as IFeatureWorkspace;
			string m_FeatureClassName = featureclassname;
			// in case of local database datasets
			if (wrk.Type == esriWorkspaceType.esriLocalDatabaseWorkspace) {
				string[] splitted = m_FeatureClassName.Split('.');
				if (splitted.Length > 1) {
					m_FeatureClassName = splitted[splitted.Length - 1];
				}
			}
			IFeatureClass featureClass = featureWorkspace.OpenFeatureClass(m_FeatureClassName);
			SpatialFilter pQFspatial = new SpatialFilterClass();
			IQueryFilter pQueryFilter = new QueryFilterClass();
			if (crop != null) {
				pQFspatial.Geometry = crop;
				pQFspatial.GeometryField = featureClass.ShapeFieldName;
				pQFspatial.SpatialRel = esriSpatialRelEnum.esriSpatialRelContains;
				pQFspatial.WhereClause = whereclause;
				pQueryFilter = pQFspatial;
			} else {
				pQueryFilter.WhereClause = whereclause;
			}
			// The workspace is passed as the selection container.
			ISelectionSet resultset = featureClass.Select(pQueryFilter, seltype, esriSelectionOption.esriSelectionOptionNormal, wrk);
			return resultset;
		}

		/// <summary>
		/// Returns count of features in featureclass matching the condition.
		/// </summary>
		public static int GetObjectCountFromFeatureClass(IWorkspace wrk, string featureclassname, string whereclause, IGeometry crop) {
			// An ID set holds only object IDs, which is enough for counting.
			ISelectionSet loytyneet = GetSelectionsetFromFeatureClass(wrk, featureclassname, whereclause, crop, esriSelectionType.esriSelectionTypeIDSet);
			return loytyneet.Count;
		}

		/// <summary>
		/// Gets the first feature matching the whereclause given as parameter.
		/// </summary>
		/// <param name="wrk">Workspace where look for</param>
		/// <param name="featureclassname">Featureclass</param>
		/// <param name="whereclause">Condition of wanted feature</param>
		/// <returns>IFeature</returns>
		public static IFeature GetFirstFeature(IWorkspace wrk, string featureclassname, string whereclause) {
			IFeatureCursor pFCursor = GetCursorFromFeatureClass(wrk, featureclassname, whereclause);
			// The cursor is not released here; it gives null when nothing matches.
			IFeature pFeature = pFCursor.NextFeature();
			return pFeature;
		}

	}
}
