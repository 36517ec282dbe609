// Geometry and ArcMap's side of the stand-in (see Geodatabase.cs). A caller playing ArcMap builds
// an ApplicationClass (its Document is an MxDocumentClass with a MapClass), adds FeatureLayerClass /
// GroupLayerClass layers with IMap.AddLayer and IGroupLayer.Add, and selects an ElementClass with
// IGraphicsContainerSelect.SelectElement.
using System.Collections.Generic;
using ESRI.ArcGIS.ArcMapUI;
using ESRI.ArcGIS.Carto;
using ESRI.ArcGIS.Geodatabase;
using ESRI.ArcGIS.Geometry;

namespace ESRI.ArcGIS.Geometry
{
    public enum esriGeometryType { esriGeometryPoint, esriGeometryEnvelope }
    public enum esriSRGeoCSType { esriSRGeoCS_WGS1984 = 4326 }
    public enum esriTransformDirection { esriTransformForward }

    public interface IGeometry { esriGeometryType GeometryType { get; } }
    public interface IZAware { bool ZAware { get; set; } }

    public interface IPoint : IGeometry
    {
        double X { get; set; }
        double Y { get; set; }
        double Z { get; set; }
        void PutCoords(double x, double y);
    }

    public interface IEnvelope : IGeometry
    {
        double XMin { get; set; }
        double YMin { get; set; }
        double XMax { get; set; }
        double YMax { get; set; }
    }

    public class PointClass : IPoint, IZAware
    {
        public esriGeometryType GeometryType => esriGeometryType.esriGeometryPoint;
        public double X { get; set; }
        public double Y { get; set; }
        public double Z { get; set; }
        public bool ZAware { get; set; }

        public void PutCoords(double x, double y)
        {
            X = x;
            Y = y;
        }
    }

    public class EnvelopeClass : IEnvelope
    {
        public esriGeometryType GeometryType => esriGeometryType.esriGeometryEnvelope;
        public double XMin { get; set; }
        public double YMin { get; set; }
        public double XMax { get; set; }
        public double YMax { get; set; }
    }

    public interface ISpatialReference
    {
        string Name { get; }
        int FactoryCode { get; }
    }

    internal class SpatialReference : ISpatialReference
    {
        internal SpatialReference(string name) { Name = name; }
        public string Name { get; }
        /// <summary>
        /// FactoryCode is always 0 here, whatever the name; ArcObjects gives the well-known ID of a
        /// predefined spatial reference.
        /// </summary>
        public int FactoryCode => 0;
    }

    // Declarations only, for FormMain.TestProjection, which nothing calls.
    public interface IGeographicCoordinateSystem : ISpatialReference { }

    public interface IProjectedCoordinateSystem : ISpatialReference
    {
        IGeographicCoordinateSystem GeographicCoordinateSystem { get; }
    }

    public interface IGeoTransformation
    {
        void GetSpatialReferences(out ISpatialReference fromSpatialReference, out ISpatialReference toSpatialReference);
    }

    public interface ISpatialReferenceFactory3
    {
        object CreateGeoTransformation(int gtType);
        IGeographicCoordinateSystem CreateGeographicCoordinateSystem(int gcsType);
        IProjectedCoordinateSystem CreateProjectedCoordinateSystem(int pcsType);
    }

    public interface IGeometry5 : IGeometry
    {
        ISpatialReference SpatialReference { get; set; }
        void ProjectEx(ISpatialReference newReferenceSystem, esriTransformDirection direction, IGeoTransformation transformation, bool angularDensify, double maxSegmentLength, double maxDeviation);
    }
}

namespace ESRI.ArcGIS.Carto
{
    public interface ILayer { string Name { get; set; } }
    public interface IFeatureLayer : ILayer { IFeatureClass FeatureClass { get; set; } }
    public interface IFeatureSelection { ISelectionSet SelectionSet { get; set; } }
    public interface IGroupLayer : ILayer { void Add(ILayer layer); }
    public interface IElement { IGeometry Geometry { get; set; } }

    public interface ICompositeLayer
    {
        int Count { get; }
        ILayer get_Layer(int index);
    }

    public interface IMap
    {
        int LayerCount { get; }
        ILayer get_Layer(int index);
        void AddLayer(ILayer layer);
    }

    public interface IActiveView
    {
        IMap FocusMap { get; }
        void Refresh();
    }

    public interface IGraphicsContainerSelect
    {
        int ElementSelectionCount { get; }
        IElement SelectedElement(int index);
        void SelectElement(IElement element);
    }

    public class FeatureLayerClass : IFeatureLayer, IFeatureSelection
    {
        private Table featureClass;
        public string Name { get; set; }

        // Callers release the feature class they get, so each get hands out a fresh COM object.
        public IFeatureClass FeatureClass
        {
            get => featureClass == null ? null : (IFeatureClass)Com.Wrap(featureClass);
            set => featureClass = Com.Unwrap(value);
        }

        public ISelectionSet SelectionSet { get; set; } = new SelectionSet(new int[0]);
    }

    public class GroupLayerClass : IGroupLayer, ICompositeLayer
    {
        private readonly List<ILayer> layers = new List<ILayer>();
        public string Name { get; set; }
        public void Add(ILayer layer) => layers.Add(layer);
        public int Count => layers.Count;
        public ILayer get_Layer(int index) => layers[index];
    }

    public class MapClass : IMap, IActiveView, IGraphicsContainerSelect
    {
        private readonly List<ILayer> layers = new List<ILayer>();
        private readonly List<IElement> selected = new List<IElement>();
        public int LayerCount => layers.Count;
        public ILayer get_Layer(int index) => layers[index];
        public void AddLayer(ILayer layer) => layers.Add(layer);
        public IMap FocusMap => this;
        /// <summary>
        /// Refresh does nothing here; in ArcObjects it redraws the whole view.
        /// </summary>
        public void Refresh() { }
        public int ElementSelectionCount => selected.Count;
        public IElement SelectedElement(int index) => selected[index];
        public void SelectElement(IElement element) => selected.Add(element);
    }

    public class ElementClass : IElement
    {
        public IGeometry Geometry { get; set; }
    }
}

namespace ESRI.ArcGIS.ArcMapUI
{
    public interface IMxDocument : Framework.IDocument
    {
        IMap FocusMap { get; }
        IActiveView ActiveView { get; }
    }

    public class MxDocumentClass : IMxDocument
    {
        public IMap FocusMap { get; set; } = new MapClass();
        public IActiveView ActiveView => (IActiveView)FocusMap;
    }
}

namespace ESRI.ArcGIS.Framework
{
    public interface IDocument { }
    public interface IApplication { IDocument Document { get; } }

    public class ApplicationClass : IApplication
    {
        public IDocument Document { get; set; } = new MxDocumentClass();
    }
}
