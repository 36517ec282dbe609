using Mobsu;
using System;
using System.Drawing.Drawing2D;
using System.Windows.Forms;

using ESRI.ArcGIS.Geodatabase;

namespace MobsuLib
{
    public class DataItem
    {
        /// <summary>
        /// luo verkkoitem
        /// </summary>
        public DataItem(string name)
        {
            // Only the name is set here; counts start at zero and the other strings at null until
            // the copy fills them.
            Name = name;            
        }

        /// <summary>
        /// verkon nimi
        /// </summary>
        public string Name { get; set; }
        
        /// <summary>
        /// itemeiden määrä
        /// </summary>
        public int Items { get; set; }

        /// <summary>
        /// verkon nimi ulkoisessa verkossa (lähteenä)
        /// </summary>
        public string TargetName { get; set; }
        
        /// <summary>
        /// verkon data (featuret) ulkoisessa verkossa (lähteenä)
        /// </summary>
        public int TargetCount { get; set; }

        /// <summary>
        /// verkon tyyppi
        /// </summary>
        public string Type { get; set; }

        /// <summary>
        /// verkon kopioinnin tila
        /// </summary>
        public Status status { get; set; }

        /// <summary>
        /// Text form of status for display; only Incomplete maps to an empty string, other values
        /// use their enum names.
        /// </summary>
        public string statusstring
        {
            get
            {
                // Incomplete is the default enum value, so a new item shows an empty status until
                // the copy sets Copied, Ready or Empty.
                if (status != Status.Incomplete)
                    return status.ToString();
                return "";
            }
        }

        /// <summary>
        /// featuredatasetin nimi
        /// </summary>
        public string Dataset { get; set; }

        /// <summary>
        /// featuresetin id tietolähteessä
        /// </summary>
        public string GDBID { get; set; }

        public enum Status
        {
            Incomplete,
            Copied,
            Ready,
            Empty
        }
    }


    /// <summary>
    /// Plain mutable coordinate pair; X and Y are stored as given, with no range check.
    /// </summary>
    public class Piste
    {
        public double X { get; set; }
        public double Y { get; set; }


        public Piste(double x, double y)
        {
            this.X = x;
            this.Y = y;
        }
    }

    /// <summary>
    /// Latitude and longitude in degrees, as read from a source row's LAT and LON.
    /// </summary>
    public class LatLon
    {
        public double lat { get; set; }
        public double lon { get; set; }

        public LatLon(double lat, double lon)
        {
            this.lat = lat;
            this.lon = lon;
        }
    }
}
