/*
 * Samples meshes on a square grid, re-projects mesh vertices through a caller-supplied XY mapping,
 * and applies a Y-to-Z transform to a copy. The full reprojection first moves the mesh by a To
 * transform, then maps each vertex's X and Y. It scales Z by a factor measured at the true center
 * and applies the Back transform. Both Reproject overloads change the given mesh in place; MapYtoZ
 * leaves its input unchanged.
 */
using DorvoTor.Geometry.Converters;
using DorvoTor.Geometry.Mathematics;
using DorvoTor.Geometry.Primitives;
using DorvoTor.RhinoX.Converters;
using Rhino.Geometry;
using Mesh = Rhino.Geometry.Mesh;

using System.Collections.Generic;

namespace DorvoTor.RhinoX.Extensions
{
    public static class MeshExtensions
    {
        public static List<Point3d> PopulateSquareGridPoints(this Mesh mesh, double distanceBetweenPts)
        {
            // A null mesh returns null rather than an empty list.
            if (mesh is null) { return null; }

            List<Point3d> completePts = new List<Point3d>();

            // Each disjoint piece is gridded over its own bounding box, and its grid points are
            // then pulled onto that piece alone.
            Mesh[] m_disjointMesh = mesh.SplitDisjointPieces();
            foreach (var subMesh in m_disjointMesh)
            {
                if (subMesh is null) { continue; }

                var boundingBox = subMesh.GetBoundingBox(true);
                List<Point3d> squareGridPts = boundingBox.PopulateSquareGrid(distanceBetweenPts, true);

                var pts = subMesh.PullPointsToMesh(squareGridPts);
                completePts.AddRange(pts);
            }

            return completePts;
        }

        public static void Reproject(this Mesh mesh, ReprojectionDelegate reprojectionMethod, Point3D currentProjectionCenter)
        {
            // The Z factor is computed once before the loop, so every vertex gets the same
            // scaling.
            var yToZmapping = CalculateMultiplyerForZMapping(reprojectionMethod, currentProjectionCenter);

            var vertices = mesh.Vertices;
            for (int i = 0; i < vertices.Count; i++)
            {
                var pt = vertices[i];
                var pt2D = reprojectionMethod(pt.X, pt.Y);

                // Z is multiplied rather than passed through the delegate, so heights keep the
                // stretch that one unit of Y gets at the center.
                var ptReprojected = new Point3d(pt2D.x, pt2D.y, pt.Z * yToZmapping);
                vertices.SetVertex(i, ptReprojected);
            }
        }

        private static double CalculateMultiplyerForZMapping(ReprojectionDelegate reprojectionMethod, Point3D currentProjectionCenter)
        {
            var pt1 = new Point2D(currentProjectionCenter.X, currentProjectionCenter.Y);
            // The factor is the distance between the center and a point one unit further along Y,
            // both reprojected. If they land 0.9 apart, every Z is scaled by 0.9.
            var pt2 = new Point2D(currentProjectionCenter.X, currentProjectionCenter.Y + 1);

            var pt1repro = pt1.Reproject(reprojectionMethod);
            var pt2repro = pt2.Reproject(reprojectionMethod);

            return pt1repro.DistanceTo(pt2repro);
        }

        public static Mesh Reproject(this Mesh mesh, Point3d currentCenter, Point3d trueCenter, ReprojectionDelegate reprojectionDelegate)
        {
            var xformations = CoordinatesConverter.GetTransformsToTrueCenterAndBack(currentCenter.ToPoint3D(),
                                                                                    trueCenter.ToPoint3D(),
                                                                                    reprojectionDelegate);

            // Order matters. The Z factor is measured at trueCenter, so the To transform runs
            // before the vertex mapping and the Back transform runs after it.
            mesh.Transform(xformations.To.ToTransform());
            mesh.Reproject(reprojectionDelegate, trueCenter.ToPoint3D());
            mesh.Transform(xformations.Back.ToTransform());

            return mesh;
        }

        public static Mesh MapYtoZ(this Mesh mesh)
        {
            var transformation = TransformExtensions.GetMapYToZTransformation();

            // The transform is applied to a duplicate, so the input mesh is left as it was.
            var meshY2Z = mesh.DuplicateMesh();

            meshY2Z.Transform(transformation);

            return meshY2Z;
        }
    }
}
