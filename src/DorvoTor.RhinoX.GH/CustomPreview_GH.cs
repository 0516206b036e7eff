/*
 * Shared base for the preview components. It owns one HelperConduit, gives it a fresh container
 * before each solution and reapplies any stored filter afterwards. It also keeps the conduit's
 * enabled state in step with the component being hidden, locked or removed. Derived components
 * fill Conduit.PreviewContainer in SolveInstance.
 */
using Grasshopper.Kernel;
using DorvoTor.RhinoX.Preview;
using DorvoTor.RhinoX.Preview.Conduits;
using DorvoTor.RhinoX.Preview.Containers;

namespace DorvoTor.RhinoX.GH;

public abstract class CustomPreview_GH : GH_Component
{
	public HelperConduit Conduit { get; set; }
	public PreviewFilter_RH PreviewFilter { get; set; }

	public CustomPreview_GH(string name, string nickname, string description, string category, string subCategory)
		: base(name, nickname, description, category, subCategory)
	{
		Conduit = new HelperConduit();
		ObjectChanged += CustomPreview_ObjectChanged;
	}

	private void CustomPreview_ObjectChanged(IGH_DocumentObject sender, GH_ObjectChangedEventArgs e)
	{
		// The conduit draws only while the component is both shown and unlocked.
		if (e.Type == GH_ObjectEventType.Enabled || e.Type == GH_ObjectEventType.Preview)
		{
			Conduit.Enabled = !Hidden && !Locked;
		}
	}

	public void SetPreviewContainer(PreviewContainer_RH container)
	{
		Conduit.PreviewContainer = container;
	}

	public void EnableConduit()
	{
		Conduit.Enabled = true;
	}

	public void DisbleConduit()
	{
		Conduit.Enabled = false;
	}

	protected override void BeforeSolveInstance()
	{
		// This runs once before all iterations, so items left from the previous solution are
		// dropped.
		Conduit.PreviewContainer = new PreviewContainer_RH();
	}

	protected override void AfterSolveInstance()
	{
		if (PreviewFilter != null)
			Conduit.PreviewContainer.UpdateVisibility(PreviewFilter);
	}

	public override void RemovedFromDocument(GH_Document document)
	{
		Conduit.Enabled = false;
	}
}
