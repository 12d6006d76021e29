using System;

using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Runtime;

namespace HDCom
{
    public static class DotNetARX
    {
        /// <summary>
        /// The selection-filter entry that lets only objects of the given class through.
        /// </summary>
        public static TypedValue AddTypedValue(Type type)
        {
            return new TypedValue((int)DxfCode.Start, RXClass.GetClass(type).DxfName);
        }
    }
}
