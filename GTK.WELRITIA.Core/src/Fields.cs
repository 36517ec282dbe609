using ESRI.ArcGIS.Geodatabase;

namespace GTK.WELRITIA.Core
{
    /// <summary>
    /// Class for handling ArcSDE fields. 
    /// </summary>
    public class Fields
    {
        /// <summary>
        /// Returns a field's domain by the name of the field that is assigned a domain.
        /// </summary>
        /// <param name="row">The ArcSDE row that will be accessed</param>
        /// <param name="fieldname">The name of the field</param>
        /// <returns>The domain of the field</returns>
        public static IDomain GetDomain( IRow row, string fieldname )
        {
            // FindField returns -1 for an unknown name, so a missing field makes get_Field fail
            // instead of returning null.
            return row.Fields.get_Field( row.Fields.FindField( fieldname ) ).Domain;
        }
      
        /// <summary>
        /// Gets a value of a domain that is encapsulated in a CodedValueDomain
        /// </summary>
        /// <param name="cvd">The Coded Value Domain</param>
        /// <param name="domain">the name of "Value"</param>
        /// <returns>string form of the value found. "" if none found. </returns>
        public static string GetDomainValue( ICodedValueDomain cvd, string domain )
        {
            // An empty string means the name was not found; callers cannot tell it apart from a
            // code whose text is empty.
            string strReturn = "";
            for ( int i = 0; i < cvd.CodeCount; i++ )
            {
                string value_i = cvd.get_Name( i );
                // The match is against the description (name) and the code is returned, the
                // reverse of the lookup in FieldValueHelper.
                if ( value_i == domain )
                {
                    strReturn = cvd.get_Value( i ).ToString();
                    break;
                }
            }
            return strReturn;
        }
      
        /// <summary>
        /// Returns the value of a CodedValueDomain that is the value of a domain of a field in a row.
        /// </summary>
        /// <param name="row">the Row object containing the field/domain name</param>
        /// <param name="fieldname">The name of the field</param>
        /// <param name="domain">Name of the encoded value</param>
        /// <returns>the value of the domain asked</returns>
        public static string GetDomainValue( IRow row, string fieldname, string domain )
        {
            // A field with no domain or a domain that is not coded gives null here, and
            // GetDomainValue then throws on CodeCount.
            return GetDomainValue( Fields.GetDomain( row, fieldname ) as ICodedValueDomain, domain );
        } 
    }   
}
