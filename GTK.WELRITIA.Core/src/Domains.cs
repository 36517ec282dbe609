using System;

using ESRI.ArcGIS.Geodatabase;

namespace GTK.WELRITIA.Core
{
    /// <summary>
    /// Class dedicated to handling ESRI ArcSDE domains
    /// </summary>
    public class Domains
    {
        /// <summary>
        /// Returns a ESRI Domain for a specific workspace and domain name
        /// </summary>
        /// <param name="wrk">Current workspace</param>
        /// <param name="name">Encoded Domain name</param>
        /// <returns>Domain, if exists. null if none found</returns>
        public static IDomain GetDomainByName( IWorkspace wrk, string name )
        {
            // The workspace must support IWorkspaceDomains; otherwise wd is null and the next call
            // throws.
            IWorkspaceDomains wd = wrk as IWorkspaceDomains;
            
            IDomain Dm = wd.get_DomainByName( name );
            if ( Dm != null )
                return Dm;
            // If the exact name lookup fails, the domains are walked again and compared
            // case-insensitively with upper-case text, so "codes" finds "CODES".
            IEnumDomain enDomains = wd.Domains;
            Dm = enDomains.Next();
            while ( Dm != null )
            {
                if ( Dm.Name.ToUpper() == name.ToUpper() )
                    return Dm;
                Dm = enDomains.Next();
            }
            return null;
        }
    }
}
