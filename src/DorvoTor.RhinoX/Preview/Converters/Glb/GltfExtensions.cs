using SharpGLTF.Schema2;
using System.Numerics;
using Rhino.Geometry;
using Mesh = Rhino.Geometry.Mesh;

namespace DorvoTor.RhinoX.Preview.Converters.Glb
{
    /// <summary>
    /// This class has extensions for SharpGLTF. It converts SharpGLTF objects to Rhino objects
    /// </summary>
    public static class GltfExtensions
    {
        // This method converts a System.Numerics.Matrix4x4 to a Rhino.Geometry.Transform
        public static Transform ToRhinoTransform(this System.Numerics.Matrix4x4 matrix)
        {
            // Create a new transformation (System.Numerics multiplies row vectors, Rhino column vectors)
            var transform = Transform.Identity;
            // After this transpose the translation that System.Numerics keeps in M41, M42 and M43
            // sits in M14, M24 and M34, which the copy below places in Rhino's last column (M03,
            // M13, M23). A glTF node translated by (1, 2, 3) therefore gives a Rhino transform
            // with M03 = 1, M13 = 2 and M23 = 3.
            matrix = System.Numerics.Matrix4x4.Transpose(matrix);

            // Set the matrix values
            transform.M00 = matrix.M11;
            transform.M01 = matrix.M12;
            transform.M02 = matrix.M13;
            transform.M03 = matrix.M14;

            transform.M10 = matrix.M21;
            transform.M11 = matrix.M22;
            transform.M12 = matrix.M23;
            transform.M13 = matrix.M24;

            transform.M20 = matrix.M31;
            transform.M21 = matrix.M32;
            transform.M22 = matrix.M33;
            transform.M23 = matrix.M34;

            transform.M30 = matrix.M41;
            transform.M31 = matrix.M42;
            transform.M32 = matrix.M43;
            transform.M33 = matrix.M44;

            return transform;
        }

        // This method converts a SharpGLTF.Schema2.MeshPrimitive to a Rhino.Geometry.Mesh
        public static Mesh ToRhinoMesh(this MeshPrimitive prim)
        {
            var mesh = new Mesh();

            var positionsAccessor = prim.GetVertexAccessor("POSITION");

            var indices = prim.GetIndices();

            // Returns null, not an empty mesh, when the primitive has no POSITION accessor or no
            // index list, so callers must check the result for null.
            if ((object)positionsAccessor == null || indices == null) return null;

            // Add vertices
            foreach (var v in positionsAccessor.AsVector3Array())
            {
                mesh.Vertices.Add(v.X, v.Y, v.Z);
            }

            // Add faces using the indices array
            for (int i = 0; i < indices.Count; i += 3)
            {
                // Reads the indices as a triangle list, three per face. An index count that is not
                // a multiple of three makes the last iteration read past the end of the list.
                int index1 = (int)indices[i];
                int index2 = (int)indices[i + 1];
                int index3 = (int)indices[i + 2];

                mesh.Faces.AddFace(index1, index2, index3);
            }

            // Compute normals for the mesh
            mesh.Normals.ComputeNormals();
            // Compact removes vertices that no face uses and reindexes the rest, so vertex order
            // can differ from the glTF accessor order.
            mesh.Compact();

            return mesh;
        }
    }
}
