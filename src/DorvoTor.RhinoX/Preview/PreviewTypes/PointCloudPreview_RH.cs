/*
 * Draws a point cloud with one point size and one color. The same cloud is handed to the base
 * class as its Geometry, so the bounding box, baking and y/z mapping all act on the instance that
 * Preview draws. DeepCopy duplicates the cloud so that the copies transform independently.
 */
using DorvoTor.Common.Interfaces;
using DorvoTor.Geometry.Converters;
using DorvoTor.RhinoX.Extensions;
using Rhino.Display;
using Rhino.Geometry;
using System;
using System.Drawing;

namespace DorvoTor.RhinoX.Preview.PreviewTypes
{
    public class PointCloudPreview_RH : PreviewBase_RH, IDeepCopyable<PointCloudPreview_RH>
    {
        public PointCloud Cloud { get; }
        public Color Color { get; }
        public float Size { get; }
        public PointCloudPreview_RH(PointCloud cloud, Color color, float size, string name) : base(cloud, name, color)
        {
            Cloud = cloud;
            Color = color;
            Size = size;
        }
        public PointCloudPreview_RH DeepCopy()
        {
            return new PointCloudPreview_RH((PointCloud)Cloud.Duplicate(), Color, Size, Name);
        }
        public override void Preview(DrawEventArgs e)
        {
            e.Display.DrawPointCloud(Cloud, Size, Color);
        }

        /// <summary>
        /// This preview type cannot be reprojected, and callers must expect the exception.
        /// </summary>
        public override void Reproject(Point3d currentCenter, Point3d trueCenter, ReprojectionDelegate reprojectionDelegate)
        {
            throw new NotSupportedException();
        }
    }
}
