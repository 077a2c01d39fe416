// Stand-in for the vendor's utility and layout serialization types (DevExpress.Utils) that the
// grid imports. Nothing calls the serialization members, so the interfaces stay empty.
using System;
using Xamarin.Forms;

namespace DevExpress.Utils {
    public static class DXColor {
        public static readonly Color Default = Color.Default;
    }
}
namespace DevExpress.Utils.Serializing {
    [AttributeUsage(AttributeTargets.Property)]
    public class XtraSerializablePropertyAttribute : Attribute {
    }
}
namespace DevExpress.Utils.Serializing.Helpers {
    public interface IXtraSerializableLayoutEx {
    }
    public interface IXtraSupportDeserializeCollection {
    }
}
