using ESRI.ArcGIS.Geodatabase;
using System;

namespace GTK.WELRITIA.Core {
	/// <summary>
	/// SortableRow class is a wrapper for ESRI.ArcGIS.Geodatabase.IRow
	/// interface in order to implement IComparable interface so that ArrayList's Sort()
	/// can be used in sorting IRow arrays.
	///
	/// Provide row and fieldname as param, then this class loads corresponding values by itself
	/// </summary>
	public class SortableRow : IComparable {
		private IRow m_row;
		public IRow Row
		{
			get { return m_row; }
			set { m_row = value; }
		}

		// index of the field to compare
		private int m_fieldindex;
		public double CompareValue;
		public Object OCompareValue;

		private String m_fieldname;
		public String FieldName
		{
			get { return m_fieldname; }
			set { m_fieldname = value; }
		}

		private IField m_field;

		public SortableRow(IRow row, String fieldName) {
			this.IsFieldComparer = true;
			this.Row = row;
			this.FieldName = fieldName;
			m_fieldindex = row.Fields.FindField(this.FieldName);
			m_field = row.Fields.get_Field(m_fieldindex);
			// A row without a "GDB_ID" field is logged without it.
			DebugLog("SortableRow() " + (row.Fields.FindField("GDB_ID") < 0 ? "" : row.get_Value(row.Fields.FindField("GDB_ID")).ToString()) + " fn: " + fieldName + " #" + m_fieldindex + "(" + m_field.AliasName + ")", 1);
		}

		public bool IsFieldComparer = true;

		public SortableRow(IRow row, double value) {
			this.Row = row;
			IsFieldComparer = false;
			CompareValue = value;
		}

		public SortableRow(IRow row, Object value, bool fieldcompare) {
			this.Row = row;
			IsFieldComparer = fieldcompare;
			if (IsFieldComparer) {
				// With fieldcompare true, value is read as the field name; with false it is the
				// value itself.
				m_fieldindex = row.Fields.FindField(value.ToString());
				m_field = row.Fields.get_Field(m_fieldindex);

			}
			OCompareValue = value;
		}

		void DebugLog(string str, int level) {
		}

		/// <summary>
		/// CompareTo implements IComparable interface and compares rows based
		/// on given fieldname and type.
		/// </summary>
		/// <param name="obj">Row to compare (implicitly) to. Must be of SortableRow type, otherwise exception is thrown.</param>
		/// <returns>-1 if this object is less then obj, 0 if objs are equal and 1 if this is greater compared to obj</returns>
		public int CompareTo(object obj) {

			DebugLog("CompareTo()", 1);

			if (!(obj is SortableRow)) {
				DebugLog("CompareTo() fail, not sortablerow", 5);
				throw new System.InvalidCastException("Object to compare is not of IRow type!");
			}

			SortableRow objToCompare = obj as SortableRow;

			// Value comparers match the other row's OCompareValue or CompareValue only; both rows
			// in one sort must be built the same way.
			if (!this.IsFieldComparer) {
				if (OCompareValue != null) {
					Type TOCompareValue = OCompareValue.GetType();
					if (TOCompareValue.FullName == "System.String") {
						// A null OCompareValue on the other row sorts after any string here, since
						// String.CompareTo(null) returns 1.
						return OCompareValue.ToString().CompareTo(objToCompare.OCompareValue);
					}
					if (TOCompareValue.FullName == "System.Int32") {
						int myI = Convert.ToInt32(OCompareValue);
						// Int32.CompareTo(object) throws ArgumentException unless the other value
						// is also a boxed Int32 or null.
						return myI.CompareTo(objToCompare.OCompareValue);
					}
				}
				// The (row, double) constructor leaves OCompareValue null, so it always ends here;
				// other value types also fall through to CompareValue, which stays 0 for them.
				return this.CompareValue.CompareTo(objToCompare.CompareValue);
			}

			IRow objRow = objToCompare.Row;

			// Uses this row's field index on the other row too, so both rows must share one field
			// layout.
			object compareObject = objRow.get_Value(m_fieldindex);
			object thisCompareObject = this.Row.get_Value(m_fieldindex);
			DebugLog("CompareTo() Entering compare phases", 5);

			// A null or DBNull sorts before any value; two null rows are equal.
			bool compareIsNull = compareObject == null || compareObject.GetType() == System.DBNull.Value.GetType();
			if (thisCompareObject == null || thisCompareObject.GetType() == System.DBNull.Value.GetType()) {
				DebugLog("CompareTo() Null value (A)", 2); return compareIsNull ? 0 : -1;
			}
			if (compareIsNull) {
				DebugLog("CompareTo() Null value (B)", 2); return 1;
			}

			if (m_field.Type == ESRI.ArcGIS.Geodatabase.esriFieldType.esriFieldTypeDouble) {
				// Going through ToString and back depends on the current culture's decimal
				// separator both ways.
				Double newdouble = Convert.ToDouble(thisCompareObject.ToString());
				int compareResult = newdouble.CompareTo(Convert.ToDouble(compareObject.ToString()));
				DebugLog("CompareTo() doubles: " + thisCompareObject.ToString() + " " + compareObject.ToString() + " -> " + compareResult, 2);
				return compareResult;
			}
			
			// Object IDs compare as numbers too, so 9 sorts before 10.
			else if (m_field.Type == ESRI.ArcGIS.Geodatabase.esriFieldType.esriFieldTypeInteger
				|| m_field.Type == ESRI.ArcGIS.Geodatabase.esriFieldType.esriFieldTypeOID)
			{
				int newint = Convert.ToInt32(thisCompareObject.ToString());
				int compareResult = newint.CompareTo(Convert.ToInt32(compareObject.ToString()));
				return compareResult;
			}
			
			else if (m_field.Type == ESRI.ArcGIS.Geodatabase.esriFieldType.esriFieldTypeString) {
				String newString = thisCompareObject.ToString();
				return newString.CompareTo(compareObject.ToString());
			}
			
			else if (m_field.Type == ESRI.ArcGIS.Geodatabase.esriFieldType.esriFieldTypeDate)
			{
				DateTime thisDate = System.Convert.ToDateTime(thisCompareObject);
				return thisDate.CompareTo(System.Convert.ToDateTime(compareObject));
			}
			else {
				DebugLog("CompareTo() Not valid to compare these", 5);
				// Field types other than double, integer, string, OID and date throw here, so one
				// such field fails the whole sort.
				throw new System.InvalidOperationException("Type of the field to compare is not supported yet");				
			}
		}

	}
}
