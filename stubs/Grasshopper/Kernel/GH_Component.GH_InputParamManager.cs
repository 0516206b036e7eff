// Stand-in for Grasshopper.
using System.Drawing;
using Grasshopper.Kernel.Parameters;

namespace Grasshopper.Kernel;

public abstract partial class GH_Component
{
    public class GH_InputParamManager
    {
        private readonly GH_Component _owner;

        internal GH_InputParamManager(GH_Component component) => _owner = component;

        public IGH_Param this[int index] => _owner.Params.Input[index];

        public int AddGenericParameter(string name, string nickname, string description, GH_ParamAccess access) => Add(new Param_GenericObject(), name, nickname, description, access);
        public int AddPointParameter(string name, string nickname, string description, GH_ParamAccess access) => Add(new Param_Point(), name, nickname, description, access);
        public int AddNumberParameter(string name, string nickname, string description, GH_ParamAccess access) => Add(new Param_Number(), name, nickname, description, access);
        public int AddTextParameter(string name, string nickname, string description, GH_ParamAccess access) => Add(new Param_String(), name, nickname, description, access);
        public int AddCurveParameter(string name, string nickname, string description, GH_ParamAccess access) => Add(new Param_Curve(), name, nickname, description, access);
        public int AddGeometryParameter(string name, string nickname, string description, GH_ParamAccess access) => Add(new Param_Geometry(), name, nickname, description, access);
        public int AddBooleanParameter(string name, string nickname, string description, GH_ParamAccess access) => Add(new Param_Boolean(), name, nickname, description, access);
        public int AddColourParameter(string name, string nickname, string description, GH_ParamAccess access) => Add(new Param_Colour(), name, nickname, description, access);
        public int AddIntegerParameter(string name, string nickname, string description, GH_ParamAccess access) => Add(new Param_Integer(), name, nickname, description, access);

        public int AddBooleanParameter(string name, string nickname, string description, GH_ParamAccess access, bool @default)
        {
            var param = new Param_Boolean();
            param.SetPersistentData(@default);
            return Add(param, name, nickname, description, access);
        }

        public int AddColourParameter(string name, string nickname, string description, GH_ParamAccess access, Color @default)
        {
            var param = new Param_Colour();
            param.SetPersistentData(@default);
            return Add(param, name, nickname, description, access);
        }

        public int AddIntegerParameter(string name, string nickname, string description, GH_ParamAccess access, int @default)
        {
            var param = new Param_Integer();
            param.SetPersistentData(@default);
            return Add(param, name, nickname, description, access);
        }

        private int Add(IGH_Param param, string name, string nickname, string description, GH_ParamAccess access)
        {
            param.Name = name;
            param.NickName = nickname;
            param.Description = description;
            param.Access = access;
            _owner.Params.RegisterInputParam(param);
            return _owner.Params.Input.Count - 1;
        }
    }
}
