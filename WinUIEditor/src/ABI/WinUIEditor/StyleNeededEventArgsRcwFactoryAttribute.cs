/*
 * Lets the WinRT runtime wrap a native style-needed arguments object in the projected class:
 * CreateInstance builds a new StyleNeededEventArgs around the inspectable's object reference
 * rather than a general-purpose object.
 */
#pragma warning disable 0169 // The field 'xxx' is never used
#pragma warning disable 0414 // The field 'xxx' is assigned but its value is never used
#pragma warning disable 8305 // Type is for evaluation purposes only and is subject to change or removal in future updates.

namespace ABI.WinUIEditor
{
    [global::System.ComponentModel.EditorBrowsable(global::System.ComponentModel.EditorBrowsableState.Never)]
    internal sealed class StyleNeededEventArgsRcwFactoryAttribute : global::WinRT.WinRTImplementationTypeRcwFactoryAttribute
    {
        public override object CreateInstance(global::WinRT.IInspectable inspectable) => new global::WinUIEditor.StyleNeededEventArgs(inspectable.ObjRef);
    }
}
