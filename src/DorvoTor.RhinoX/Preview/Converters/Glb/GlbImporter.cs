using Rhino;
using Rhino.Geometry;
using Mesh = Rhino.Geometry.Mesh;
using SharpGLTF.Schema2;

namespace DorvoTor.RhinoX.Preview.Converters.Glb;

/// <summary>
/// Provides functionality to import GLB models into Rhino.
/// </summary>
public class GlbImporter
{
    /// <summary>
    /// Imports a GLB model from a base64-encoded string and converts it into a list of Rhino meshes.
    /// </summary>
    /// <param name="base64Glb">The base64-encoded string representing the GLB model.</param>
    /// <returns>A list of Rhino meshes representing the imported GLB model.</returns>
    public static List<Mesh> ImportGlbModel(string? base64Glb)
    {
        try
        {
            // Null input gives an empty list, but any failure, such as bad base64 or an unreadable
            // GLB, is logged and returns null, so callers must handle both cases.
            if (base64Glb == null)
                return new List<Mesh>();

            var meshes = new List<Mesh>();
            var glbBytes = Convert.FromBase64String(base64Glb);
            using var stream = new MemoryStream(glbBytes);

            var model = ModelRoot.ReadGLB(stream);

            // Meshes from every scene are returned together, not only the default scene.
            foreach (var scene in model.LogicalScenes)
            {
                foreach (var node in scene.VisualChildren)
                {
                    meshes.AddRange(ProcessNode(node, Transform.Identity));
                }
            }

            return meshes;
        }
        catch (Exception ex)
        {
            RhinoApp.WriteLine("Error importing GLB model: " + ex.Message);
            return null;
        }
    }

    /// <summary>
    /// Processes a node from a GLB model and converts it into a list of Rhino meshes.
    /// </summary>
    /// <param name="node">The node from the GLB model.</param>
    /// <param name="transform">The transformation to apply to the node.</param>
    /// <returns>A list of Rhino meshes representing the processed node.</returns>
    private static List<Mesh> ProcessNode(Node node, Transform transform)
    {
        // Parent times local applies the local transform first. A child scaled by 2 under a parent
        // moved 10 in X sends (1,0,0) to (12,0,0).
        var currentTransform = transform * node.LocalTransform.Matrix.ToRhinoTransform();
        var meshes = new List<Mesh>();

        if (node.Mesh != null)
        {
            foreach (var primitive in node.Mesh.Primitives)
            {
                var mesh = primitive.ToRhinoMesh();
                if (mesh != null)
                {
                    mesh.Transform(currentTransform);
                    meshes.Add(mesh);
                }
            }
        }

        foreach (var child in node.VisualChildren)
        {
            meshes.AddRange(ProcessNode(child, currentTransform));
        }

        return meshes;
    }
}
