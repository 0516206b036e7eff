/*
 * Flattens a tree of instanced previews into one plain preview container. Each instance places one
 * preview container once per transformation, and its nested instances are placed relative to each
 * of those placements. Unpack walks the tree depth-first and adds transformed deep copies, so the
 * source tree stays unchanged.
 */
using DorvoTor.RhinoX.Preview.Interfaces;
using Rhino.Geometry;
using System.Collections.Generic;
using System.Linq;

namespace DorvoTor.RhinoX.Preview.Containers
{
    public class InstancedPreviewContainer_RH
    {
        public PreviewContainer_RH PreviewContainer { get; set; }
        public List<Transform> Transformations { get; set; }
        public List<InstancedPreviewContainer_RH> NestedInstances { get; set; }

        public InstancedPreviewContainer_RH(PreviewContainer_RH previewContainer, IEnumerable<Transform> transformations, IEnumerable<InstancedPreviewContainer_RH> nestedInstances = null)
        {
            PreviewContainer = previewContainer;
            // A null sequence throws here. An empty one adds no copies and also places no nested
            // instances.
            Transformations = transformations.ToList();
            NestedInstances = nestedInstances?.ToList();
        }

        public InstancedPreviewContainer_RH()
        {
            PreviewContainer = new PreviewContainer_RH();
            Transformations = new List<Transform>();
            NestedInstances = null;
        }


        public PreviewContainer_RH Unpack()
        {
            var unpacked = new PreviewContainer_RH();
            UnpackInstancedPreview(this, unpacked);

            return unpacked;
        }

        private static void UnpackInstancedPreview(InstancedPreviewContainer_RH instancedPreview, PreviewContainer_RH unpacked, List<Transform> parentMatrices = null)
        {
            // The top level starts from the identity, so its own transformations are used as they
            // are.
            if (parentMatrices == null)
            {
                parentMatrices = new List<Transform> { Transform.Identity };
            }

            foreach (var parentMatrix in parentMatrices)
            {
                foreach (var transformation in instancedPreview.Transformations)
                {
                    // With Rhino's column-vector convention, the instance's transformation is
                    // applied first and then the parent's.
                    var combinedMatrix = parentMatrix * transformation;

                    var newPc = instancedPreview.PreviewContainer.DeepCopy();
                    newPc.Transform(combinedMatrix);
                    unpacked.Add(newPc);
                }

                if (instancedPreview.NestedInstances != null)
                {
                    // With 2 parent matrices and 3 transformations, 6 copies are added. Each
                    // nested instance is unpacked once per parent with that parent's 3 combined
                    // matrices, giving 6 placements in all.
                    var nestedMatrices = new List<Transform>();
                    foreach (var transformation in instancedPreview.Transformations)
                    {
                        nestedMatrices.Add(parentMatrix * transformation);
                    }

                    foreach (var nestedInstance in instancedPreview.NestedInstances)
                    {
                        UnpackInstancedPreview(nestedInstance, unpacked, nestedMatrices);
                    }
                }
            }
        }


    }
}
