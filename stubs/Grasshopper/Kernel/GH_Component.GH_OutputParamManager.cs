// Stand-in for Grasshopper.
using Grasshopper.Kernel.Parameters;

namespace Grasshopper.Kernel;

public abstract partial class GH_Component
{
    public class GH_OutputParamManager
    {
        private readonly GH_Component _owner;

        internal GH_OutputParamManager(GH_Component component) => _owner = component;

        public int AddGenericParameter(string name, string nickname, string description, GH_ParamAccess access) => Add(new Param_GenericObject(), name, nickname, description, access);
        public int AddTextParameter(string name, string nickname, string description, GH_ParamAccess access) => Add(new Param_String(), name, nickname, description, access);

        [Obsolete("Use AddGenericParameter")]
        public void Register_GenericParam(string name, string nickname, string description) => AddGenericParameter(name, nickname, description, GH_ParamAccess.item);

        private int Add(IGH_Param param, string name, string nickname, string description, GH_ParamAccess access)
        {
            param.Name = name;
            param.NickName = nickname;
            param.Description = description;
            param.Access = access;
            _owner.Params.RegisterOutputParam(param);
            return _owner.Params.Output.Count - 1;
        }
    }
}
