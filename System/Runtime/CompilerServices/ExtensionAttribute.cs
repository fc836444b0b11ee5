/*
 * Defines the attribute the C# compiler uses to mark extension methods, applicable only to
 * methods.
 */
namespace System.Runtime.CompilerServices {
    [AttributeUsage(AttributeTargets.Method, AllowMultiple = false, Inherited = false)]
    public class ExtensionAttribute : Attribute {
        public ExtensionAttribute() {
        }
    }
}
