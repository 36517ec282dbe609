using ESRI.ArcGIS.ArcMapUI;
using ESRI.ArcGIS.Carto;
using ESRI.ArcGIS.Framework;
using ESRI.ArcGIS.Geodatabase;
using System.Windows.Forms;

namespace GTK.WELRITIA.Core
{
    public class ArcMap
    {
        /// <summary>
        /// Switch selection around a specific layer. 
        /// </summary>
        /// <param name="m_application">current application instance</param>
        /// <param name="layername">Layer which selection switch is done in.</param>
        public static void SwitchSelection( IApplication m_application, string layername )
        {
            // The focus map is the only map searched; layers in other data frames are not seen.
            IMxDocument mxDoc = (IMxDocument) m_application.Document;
            IMap pMap = mxDoc.FocusMap;
            // Every top-level layer with a matching name is switched, not just the first; group
            // layers are not entered.
            for ( int i = 0; i < pMap.LayerCount; i++ )
            {
                string name = pMap.get_Layer( i ).Name;
                if ( layername == name )
                {
                    ILayer pLayer = pMap.get_Layer( i );
                    // A matching layer that is not a feature layer makes these casts yield null
                    // and the next line throws.
                    IFeatureLayer pFeatureLayer = pLayer as IFeatureLayer;
                    IFeatureSelection pFeatureSelection = pFeatureLayer as IFeatureSelection;
                    ISelectionSet pSelSet = pFeatureSelection.SelectionSet;
                    // Selecting with a null filter takes every feature of the class, so the set
                    // difference below leaves exactly the features that were not selected before.
                    ISelectionSet newSet = pFeatureLayer.FeatureClass.Select( null, esriSelectionType.esriSelectionTypeIDSet, esriSelectionOption.esriSelectionOptionNormal, null );
                    ISelectionSet outSet = null;
                    newSet.Combine( pSelSet, esriSetOperation.esriSetDifference, out outSet );
                    pFeatureSelection.SelectionSet = outSet;
                    // The view is refreshed once per matching layer, inside the loop.
                    mxDoc.ActiveView.Refresh();
                }
            }
        }

        /// <summary>
        /// Finds a layer by its name and returns it. 
        /// </summary>
        /// <param name="mdoc">The ArcMap document to search the layer from</param>
        /// <param name="tasonnimi">Table name of the table to search</param>
        /// <returns>A ILayer instance the table that was searched. Null if the layer is not found. </returns>
        public static ILayer GetLayerByName( IMxDocument mdoc, string tasonnimi )
        {
            ILayer requestedLayer = null;

            // Each top-level layer is checked for a group first, then by its own name, so a
            // top-level layer with the same name as a sub-layer found earlier in its group
            // overrides that sub-layer.
            for ( int i = 0; i < mdoc.FocusMap.LayerCount; i++ )
            {
                ILayer layer_i = mdoc.FocusMap.get_Layer( i );
                IGroupLayer grouplayer = layer_i as IGroupLayer;
                if ( grouplayer != null )
                {
                    ICompositeLayer comp = (ICompositeLayer) grouplayer;
                    // Only one level of grouping is searched; nested groups inside a group are not
                    // entered.
                    for ( int j = 0; j < comp.Count; j++ )
                    {
                        ILayer sub_layer = comp.get_Layer( j );
                        if ( sub_layer.Name == tasonnimi )
                        {
                            requestedLayer = sub_layer;
                            // This break leaves only the inner loop, so the search goes on over
                            // later top-level layers and a later match replaces this one.
                            break;
                        }
                    }
                }
                if ( layer_i.Name == tasonnimi )
                {
                    requestedLayer = layer_i;
                    // A top-level match ends the whole search, so the first such layer wins.
                    break;
                }
            }

            return requestedLayer;
        }
    }
}
