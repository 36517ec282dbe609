using System;
using System.Linq;

using ESRI.ArcGIS.Geodatabase;

namespace GTK.WELRITIA.Core
{
    /// <summary>
    /// Helper class that returns normalized string values
    /// </summary>
    public class FieldValueHelper
    {
        /// <summary>
        /// Returns a "readable" form of a field value of a given row. 
        /// </summary>
        /// <param name="row">The Row object to be accessed</param>
        /// <param name="fieldname">Name of the field whose value is asked.</param>
        /// <returns>a cleaned up version of the field</returns>
        public static string FieldValueToString( IRow row, string fieldname )
        {
            return FieldValueToString( row, fieldname, "", "" );
        }

        /// <summary>
        /// Returns a "readable" form of a field value of a given row in given field index (not fieldname)
        /// </summary>
        /// <param name="row">The Row object to be accessed</param>
        /// <param name="ix">Fieldindex</param>
        /// <returns>a cleaned up version of the field</returns>
        public static string FieldValueToString( IRow row, int ix )
        {
            return FieldValueToString( row, ix, "", "" );
        }

        /// <summary>
        /// Returns a "readable" form of a field value of a given row. 
        /// </summary>
        /// <param name="row">The Row object to be accessed</param>
        /// <param name="fieldname">Name of the field whose value is asked.</param>
        /// <param name="replacenull">If the field value is null, this is returned</param>
        /// <param name="suffix">Where ever the value comes from this suffix is added right after it. </param>
        /// <returns>a cleaned up version of the field</returns>
        public static string FieldValueToString( IRow row, string fieldname, string replacenull, string suffix )
        {
            // A field name not in the row gives "n/a" rather than the null replacement, so callers
            // can tell a missing field from an empty value.
            if ( row.Fields.FindField(fieldname) < 0 )
                return "n/a";
            return FieldValueToString( row, row.Fields.FindField(fieldname), replacenull, suffix );
        }

        /// <summary>
        /// Returns a "readable" form of a field value of a given row in given field index (not fieldname)
        /// </summary>
        /// <param name="row">The Row object to be accessed</param>
        /// <param name="fix">Fieldindex</param>
        /// <param name="replacenull">If the field value is null, this is returned</param>
        /// <param name="suffix">Where ever the value comes from this suffix is added right after it. </param>
        /// <returns>a cleaned up version of the field</returns>
        public static string FieldValueToString( IRow row, int fix, string replacenull, string suffix )
        {
            string valueAsString = "";
            object o = row.get_Value( fix );
            // DBNull and null values both return replacenull without the suffix.
            if ( o != null && o.GetType() != System.DBNull.Value.GetType() )
            {
                IField fie = row.Fields.get_Field( fix );
                ISubtypes sts = null;
                IRowSubtypes rowCast = null;

                if ( fie.Domain != null )
                {
                    // A field with a domain requires the table to be castable to ISubtypes and the
                    // row to IRowSubtypes; otherwise the casts throw.
                    sts = (ISubtypes) row.Table;
                    rowCast = (IRowSubtypes) row;
                    IDomain dom;
                    if ( sts.HasSubtype )
                    {
                        int subcode = sts.DefaultSubtypeCode;
                        // If the row's subtype code cannot be read, the table's default subtype is
                        // used.
                        try { subcode = rowCast.SubtypeCode; }
                        catch { }
                        // With subtypes the domain comes from the subtype and may differ from the
                        // field's own domain; a subtype without a domain for this field gives null,
                        // and the value is then shown as it is.
                        dom = sts.get_Domain( subcode, fie.Name );
                    }
                    else
                    {
                        dom = fie.Domain;
                    }
                    if ( dom != null && dom.Type == esriDomainType.esriDTCodedValue )
                    {
                        ICodedValueDomain cv = dom as ICodedValueDomain;
                        bool found = false;
                        for ( int j = 0; j < cv.CodeCount; j++ )
                        {
                            string cvd = cv.get_Value( j ).ToString();
                            // Codes are compared as strings, so a code 1 matches the stored value
                            // 1 whatever numeric type each has.
                            if ( cvd == o.ToString() )
                            {
                                valueAsString = cv.get_Name( j );
                                found = true;
                                break;
                            }
                        }
                        if ( !found )
                        {
                            // A value not among the coded values returns replacenull, but here the
                            // suffix is still added.
                            valueAsString = replacenull;
                        }
                    }
                    else
                    {
                        valueAsString = o.ToString();
                    }
                }
                else if ( fie.Type == esriFieldType.esriFieldTypeDate )
                {
                    // Dates are shown in the thread culture's short date format, with no time of
                    // day.
                    valueAsString = Convert.ToDateTime( o.ToString() ).ToShortDateString();
                }
                else
                {
                    valueAsString = o.ToString();
                }
            }
            else
            {
                valueAsString = replacenull;
                return valueAsString;
            }
            return valueAsString + suffix;
        }
    }
}
