// Written from the member list of WinUIEditor/Editor.cs and the ABI files beside it (names, types, Guids, slot order).
#pragma warning disable CS1591

namespace ABI.WinUIEditor
{
    // The parts of the ABI delegate classes that the other files leave out: IID (the class's own
    // Guid), the vtable that the static constructor builds (IUnknown's three slots, then Invoke at
    // slot 3), the registration of CreateRcw, and the wrapper's Invoke for a native delegate.
    public static unsafe partial class AutoCCancelledHandler
    {
        public static global::System.Guid IID { get; } = new global::System.Guid("BECCE466-FDCF-5C96-8FD3-23C4C3433F6F");
        static AutoCCancelledHandler()
        {
            // The size is three IUnknown pointers plus one for Invoke, so four pointer-sized
            // slots: 32 bytes in a 64-bit process (24 + 8) and 16 in a 32-bit one (12 + 4). The
            // memory is allocated against the type passed in, not against an instance, so the
            // table's address does not depend on any object's lifetime.
            var vtbl = (global::System.IntPtr*)global::WinRT.ComWrappersSupport.AllocateVtableMemory(typeof(AutoCCancelledHandler), sizeof(global::WinRT.Interop.IUnknownVftbl) + sizeof(global::System.IntPtr));
            *(global::WinRT.Interop.IUnknownVftbl*)vtbl = global::WinRT.Interop.IUnknownVftbl.AbiToProjectionVftbl;
            // Slot 3 comes right after QueryInterface, AddRef and Release. The function-pointer
            // type spells out the native shape: Stdcall, then the delegate's own pointer, sender
            // and args, returning an HRESULT as int. Taking &Do_Abi_Invoke as an unmanaged pointer
            // compiles only when that method is static, marked UnmanagedCallersOnly and has
            // exactly this signature.
            vtbl[3] = (global::System.IntPtr)(delegate* unmanaged[Stdcall]<global::System.IntPtr, global::System.IntPtr, global::System.IntPtr, int>)&Do_Abi_Invoke;
            // The pointer is published only after all four slots are written, so code that reads
            // AbiToProjectionVftablePtr gets a complete table.
            AbiToProjectionVftablePtr = (global::System.IntPtr)vtbl;
            // Once this runs, a native pointer for this delegate interface can be turned into a
            // managed AutoCCancelledHandler through CreateRcw. Until this class's static
            // constructor has run, no factory is registered for the type.
            global::WinRT.ComWrappersSupport.RegisterDelegateFactory(typeof(global::WinUIEditor.AutoCCancelledHandler), CreateRcw);
        }
        private sealed partial class NativeDelegateWrapper
        {
            /// <summary>
            /// Calls a native delegate from managed code. Each managed argument becomes an ABI
            /// pointer, slot 3 of the native object's vtable is called, a failing HRESULT becomes
            /// an exception, and the argument references are released whether or not the call
            /// succeeds.
            /// </summary>
            public void Invoke(global::WinUIEditor.Editor sender, global::WinUIEditor.AutoCCancelledEventArgs args)
            {
                // ThisPtr is a raw pointer read from _nativeDelegate, and nothing here adds a
                // reference to it. That is why _nativeDelegate is kept alive until after the call.
                var thisPtr = _nativeDelegate.ThisPtr;
                // Both marshalers start as default, so the finally block has defined values to
                // pass to DisposeMarshaler even when a CreateMarshaler2 call throws before either
                // is assigned.
                global::WinRT.ObjectReferenceValue __sender = default, __args = default;
                try
                {
                    __sender = global::ABI.WinUIEditor.Editor.CreateMarshaler2(sender);
                    __args = global::ABI.WinUIEditor.AutoCCancelledEventArgs.CreateMarshaler2(args);
                    // The double dereference reads the vtable pointer from the object's first
                    // word, then takes slot 3 from that table. thisPtr goes first, as COM methods
                    // expect. An HRESULT of 0 (S_OK) passes through; any negative value, such as
                    // 0x80004005 (E_FAIL), is thrown as an exception.
                    global::WinRT.ExceptionHelpers.ThrowExceptionForHR((*(delegate* unmanaged[Stdcall]<global::System.IntPtr, global::System.IntPtr, global::System.IntPtr, int>**)thisPtr)[3](thisPtr, __sender.GetAbi(), __args.GetAbi()));
                    // After the native call, the method no longer uses _nativeDelegate. Without
                    // this line, the object that owns thisPtr could become unreachable and be
                    // collected while the native code is still running. When ThrowExceptionForHR
                    // throws, this line is skipped, but by then the native call has already
                    // returned.
                    global::System.GC.KeepAlive(_nativeDelegate);
                }
                finally
                {
                    // This runs only after the native call has returned, so the callee holds these
                    // pointers just for the call's duration; under COM rules, a callee that keeps
                    // one must take its own reference. The sender is released before the args.
                    global::WinRT.MarshalInspectable<object>.DisposeMarshaler(__sender);
                    global::WinRT.MarshalInspectable<object>.DisposeMarshaler(__args);
                }
            }
        }
    }
    public static unsafe partial class AutoCCharDeletedHandler
    {
        /// <summary>
        /// Every handler class in this file has its own Guid, and all of them differ. This one
        /// identifies the native interface behind AutoCCharDeletedHandler.
        /// </summary>
        public static global::System.Guid IID { get; } = new global::System.Guid("7C364C8A-CEC1-516B-A54F-826E649A2390");
        static AutoCCharDeletedHandler()
        {
            var vtbl = (global::System.IntPtr*)global::WinRT.ComWrappersSupport.AllocateVtableMemory(typeof(AutoCCharDeletedHandler), sizeof(global::WinRT.Interop.IUnknownVftbl) + sizeof(global::System.IntPtr));
            *(global::WinRT.Interop.IUnknownVftbl*)vtbl = global::WinRT.Interop.IUnknownVftbl.AbiToProjectionVftbl;
            // This uses the same slot and the same function-pointer type as the call in Invoke
            // below. Both treat index 3 as (this, sender, args) returning an int HRESULT, so the
            // two must change together.
            vtbl[3] = (global::System.IntPtr)(delegate* unmanaged[Stdcall]<global::System.IntPtr, global::System.IntPtr, global::System.IntPtr, int>)&Do_Abi_Invoke;
            AbiToProjectionVftablePtr = (global::System.IntPtr)vtbl;
            global::WinRT.ComWrappersSupport.RegisterDelegateFactory(typeof(global::WinUIEditor.AutoCCharDeletedHandler), CreateRcw);
        }
        private sealed partial class NativeDelegateWrapper
        {
            public void Invoke(global::WinUIEditor.Editor sender, global::WinUIEditor.AutoCCharDeletedEventArgs args)
            {
                var thisPtr = _nativeDelegate.ThisPtr;
                global::WinRT.ObjectReferenceValue __sender = default, __args = default;
                try
                {
                    // The sender is marshaled first. If the args marshaler then throws, __sender
                    // is already assigned and the finally block still disposes it, while __args is
                    // still default.
                    __sender = global::ABI.WinUIEditor.Editor.CreateMarshaler2(sender);
                    __args = global::ABI.WinUIEditor.AutoCCharDeletedEventArgs.CreateMarshaler2(args);
                    // GetAbi hands over the raw pointer each marshaler holds. That pointer is
                    // usable only until the marshaler is disposed, which is why disposal waits for
                    // the finally block after the call.
                    global::WinRT.ExceptionHelpers.ThrowExceptionForHR((*(delegate* unmanaged[Stdcall]<global::System.IntPtr, global::System.IntPtr, global::System.IntPtr, int>**)thisPtr)[3](thisPtr, __sender.GetAbi(), __args.GetAbi()));
                    global::System.GC.KeepAlive(_nativeDelegate);
                }
                finally
                {
                    global::WinRT.MarshalInspectable<object>.DisposeMarshaler(__sender);
                    global::WinRT.MarshalInspectable<object>.DisposeMarshaler(__args);
                }
            }
        }
    }
    public static unsafe partial class AutoCCompletedHandler
    {
        public static global::System.Guid IID { get; } = new global::System.Guid("6BEB07B5-AF4B-5F12-A3D7-09A0FA9175BE");
        static AutoCCompletedHandler()
        {
            // sizeof on IUnknownVftbl needs the unsafe context this class declares. That struct
            // covers the three IUnknown entries, so the sum leaves room for exactly one more
            // pointer, at index 3.
            var vtbl = (global::System.IntPtr*)global::WinRT.ComWrappersSupport.AllocateVtableMemory(typeof(AutoCCompletedHandler), sizeof(global::WinRT.Interop.IUnknownVftbl) + sizeof(global::System.IntPtr));
            *(global::WinRT.Interop.IUnknownVftbl*)vtbl = global::WinRT.Interop.IUnknownVftbl.AbiToProjectionVftbl;
            vtbl[3] = (global::System.IntPtr)(delegate* unmanaged[Stdcall]<global::System.IntPtr, global::System.IntPtr, global::System.IntPtr, int>)&Do_Abi_Invoke;
            AbiToProjectionVftablePtr = (global::System.IntPtr)vtbl;
            global::WinRT.ComWrappersSupport.RegisterDelegateFactory(typeof(global::WinUIEditor.AutoCCompletedHandler), CreateRcw);
        }
        private sealed partial class NativeDelegateWrapper
        {
            /// <summary>
            /// Only the args type and its marshaler differ from one handler to the next. Every
            /// handler in this file marshals the sender with the Editor marshaler, so a change to
            /// how Editor crosses the boundary affects all of them at once.
            /// </summary>
            public void Invoke(global::WinUIEditor.Editor sender, global::WinUIEditor.AutoCCompletedEventArgs args)
            {
                var thisPtr = _nativeDelegate.ThisPtr;
                global::WinRT.ObjectReferenceValue __sender = default, __args = default;
                try
                {
                    __sender = global::ABI.WinUIEditor.Editor.CreateMarshaler2(sender);
                    __args = global::ABI.WinUIEditor.AutoCCompletedEventArgs.CreateMarshaler2(args);
                    global::WinRT.ExceptionHelpers.ThrowExceptionForHR((*(delegate* unmanaged[Stdcall]<global::System.IntPtr, global::System.IntPtr, global::System.IntPtr, int>**)thisPtr)[3](thisPtr, __sender.GetAbi(), __args.GetAbi()));
                    // This call must stay after the call expression on the line above. Moving it
                    // earlier would end the guaranteed lifetime of _nativeDelegate before the
                    // native code has finished with thisPtr.
                    global::System.GC.KeepAlive(_nativeDelegate);
                }
                finally
                {
                    // Both values go through MarshalInspectable<object>.DisposeMarshaler. The type
                    // argument is object whatever the sender or args type is, so the same call
                    // serves every handler.
                    global::WinRT.MarshalInspectable<object>.DisposeMarshaler(__sender);
                    global::WinRT.MarshalInspectable<object>.DisposeMarshaler(__args);
                }
            }
        }
    }
    public static unsafe partial class AutoCSelectionHandler
    {
        public static global::System.Guid IID { get; } = new global::System.Guid("B2239495-57FD-5F95-8060-0439E0EE7B41");
        /// <summary>
        /// If the IID initializer or any step here throws, the class stays uninitialized and every
        /// later use of it throws TypeInitializationException. In that case no delegate factory for
        /// AutoCSelectionHandler is registered.
        /// </summary>
        static AutoCSelectionHandler()
        {
            var vtbl = (global::System.IntPtr*)global::WinRT.ComWrappersSupport.AllocateVtableMemory(typeof(AutoCSelectionHandler), sizeof(global::WinRT.Interop.IUnknownVftbl) + sizeof(global::System.IntPtr));
            *(global::WinRT.Interop.IUnknownVftbl*)vtbl = global::WinRT.Interop.IUnknownVftbl.AbiToProjectionVftbl;
            vtbl[3] = (global::System.IntPtr)(delegate* unmanaged[Stdcall]<global::System.IntPtr, global::System.IntPtr, global::System.IntPtr, int>)&Do_Abi_Invoke;
            AbiToProjectionVftablePtr = (global::System.IntPtr)vtbl;
            global::WinRT.ComWrappersSupport.RegisterDelegateFactory(typeof(global::WinUIEditor.AutoCSelectionHandler), CreateRcw);
        }
        private sealed partial class NativeDelegateWrapper
        {
            /// <summary>
            /// This is synchronous: the native handler has returned by the time this method returns
            /// or throws, and the two argument references last no longer than that.
            /// </summary>
            public void Invoke(global::WinUIEditor.Editor sender, global::WinUIEditor.AutoCSelectionEventArgs args)
            {
                var thisPtr = _nativeDelegate.ThisPtr;
                global::WinRT.ObjectReferenceValue __sender = default, __args = default;
                try
                {
                    __sender = global::ABI.WinUIEditor.Editor.CreateMarshaler2(sender);
                    // The args object is marshaled with its own type's CreateMarshaler2, so the
                    // pointer passed is for AutoCSelectionEventArgs. That is what the native
                    // Invoke expects in its third parameter, after this and sender.
                    __args = global::ABI.WinUIEditor.AutoCSelectionEventArgs.CreateMarshaler2(args);
                    global::WinRT.ExceptionHelpers.ThrowExceptionForHR((*(delegate* unmanaged[Stdcall]<global::System.IntPtr, global::System.IntPtr, global::System.IntPtr, int>**)thisPtr)[3](thisPtr, __sender.GetAbi(), __args.GetAbi()));
                    global::System.GC.KeepAlive(_nativeDelegate);
                }
                finally
                {
                    global::WinRT.MarshalInspectable<object>.DisposeMarshaler(__sender);
                    global::WinRT.MarshalInspectable<object>.DisposeMarshaler(__args);
                }
            }
        }
    }
    public static unsafe partial class AutoCSelectionChangeHandler
    {
        public static global::System.Guid IID { get; } = new global::System.Guid("EF5E1AD5-652E-5834-B5A6-2EA489330EED");
        /// <summary>
        /// Static constructors run once per type; other threads that touch the class wait for it to
        /// finish. So the vtable here is built a single time, whichever thread first uses
        /// AutoCSelectionChangeHandler.
        /// </summary>
        static AutoCSelectionChangeHandler()
        {
            var vtbl = (global::System.IntPtr*)global::WinRT.ComWrappersSupport.AllocateVtableMemory(typeof(AutoCSelectionChangeHandler), sizeof(global::WinRT.Interop.IUnknownVftbl) + sizeof(global::System.IntPtr));
            *(global::WinRT.Interop.IUnknownVftbl*)vtbl = global::WinRT.Interop.IUnknownVftbl.AbiToProjectionVftbl;
            // The IUnknown copy on the line above writes only slots 0 to 2, so this assignment
            // fills the last slot of the four-slot block.
            vtbl[3] = (global::System.IntPtr)(delegate* unmanaged[Stdcall]<global::System.IntPtr, global::System.IntPtr, global::System.IntPtr, int>)&Do_Abi_Invoke;
            AbiToProjectionVftablePtr = (global::System.IntPtr)vtbl;
            global::WinRT.ComWrappersSupport.RegisterDelegateFactory(typeof(global::WinUIEditor.AutoCSelectionChangeHandler), CreateRcw);
        }
        private sealed partial class NativeDelegateWrapper
        {
            public void Invoke(global::WinUIEditor.Editor sender, global::WinUIEditor.AutoCSelectionChangeEventArgs args)
            {
                var thisPtr = _nativeDelegate.ThisPtr;
                global::WinRT.ObjectReferenceValue __sender = default, __args = default;
                try
                {
                    // Marshaling happens inside try, so a throw from either CreateMarshaler2 still
                    // reaches the finally block and releases whatever was already created.
                    __sender = global::ABI.WinUIEditor.Editor.CreateMarshaler2(sender);
                    __args = global::ABI.WinUIEditor.AutoCSelectionChangeEventArgs.CreateMarshaler2(args);
                    // If the native handler fails, the HRESULT it returns is the only error
                    // information this line sees. ThrowExceptionForHR turns a negative value into
                    // a managed exception that propagates to whoever raised the event.
                    global::WinRT.ExceptionHelpers.ThrowExceptionForHR((*(delegate* unmanaged[Stdcall]<global::System.IntPtr, global::System.IntPtr, global::System.IntPtr, int>**)thisPtr)[3](thisPtr, __sender.GetAbi(), __args.GetAbi()));
                    global::System.GC.KeepAlive(_nativeDelegate);
                }
                finally
                {
                    global::WinRT.MarshalInspectable<object>.DisposeMarshaler(__sender);
                    global::WinRT.MarshalInspectable<object>.DisposeMarshaler(__args);
                }
            }
        }
    }
    public static unsafe partial class CallTipClickHandler
    {
        /// <summary>
        /// The Guid string is parsed once, during type initialization. Every later read returns the
        /// same value, and the property has no setter.
        /// </summary>
        public static global::System.Guid IID { get; } = new global::System.Guid("88B77884-AE3C-513F-BEDD-6E6BE650B23B");
        static CallTipClickHandler()
        {
            var vtbl = (global::System.IntPtr*)global::WinRT.ComWrappersSupport.AllocateVtableMemory(typeof(CallTipClickHandler), sizeof(global::WinRT.Interop.IUnknownVftbl) + sizeof(global::System.IntPtr));
            *(global::WinRT.Interop.IUnknownVftbl*)vtbl = global::WinRT.Interop.IUnknownVftbl.AbiToProjectionVftbl;
            // Stdcall matters on 32-bit x86, where caller and callee must agree on who pops the
            // arguments. On x64 and Arm64 there is one platform convention and this annotation has
            // no further effect.
            vtbl[3] = (global::System.IntPtr)(delegate* unmanaged[Stdcall]<global::System.IntPtr, global::System.IntPtr, global::System.IntPtr, int>)&Do_Abi_Invoke;
            AbiToProjectionVftablePtr = (global::System.IntPtr)vtbl;
            global::WinRT.ComWrappersSupport.RegisterDelegateFactory(typeof(global::WinUIEditor.CallTipClickHandler), CreateRcw);
        }
        private sealed partial class NativeDelegateWrapper
        {
            /// <summary>
            /// The wrapper forwards to the native delegate rather than to managed code, so
            /// exceptions thrown here come from marshaling or from a failing HRESULT. They do not
            /// come from a managed handler body.
            /// </summary>
            public void Invoke(global::WinUIEditor.Editor sender, global::WinUIEditor.CallTipClickEventArgs args)
            {
                var thisPtr = _nativeDelegate.ThisPtr;
                global::WinRT.ObjectReferenceValue __sender = default, __args = default;
                try
                {
                    __sender = global::ABI.WinUIEditor.Editor.CreateMarshaler2(sender);
                    __args = global::ABI.WinUIEditor.CallTipClickEventArgs.CreateMarshaler2(args);
                    global::WinRT.ExceptionHelpers.ThrowExceptionForHR((*(delegate* unmanaged[Stdcall]<global::System.IntPtr, global::System.IntPtr, global::System.IntPtr, int>**)thisPtr)[3](thisPtr, __sender.GetAbi(), __args.GetAbi()));
                    // Keeping _nativeDelegate reachable is what keeps thisPtr valid. thisPtr
                    // itself is a plain number to the garbage collector and does not hold anything
                    // alive.
                    global::System.GC.KeepAlive(_nativeDelegate);
                }
                finally
                {
                    global::WinRT.MarshalInspectable<object>.DisposeMarshaler(__sender);
                    global::WinRT.MarshalInspectable<object>.DisposeMarshaler(__args);
                }
            }
        }
    }
    public static unsafe partial class CharAddedHandler
    {
        /// <summary>
        /// This is the identity the projection associates with CharAddedHandler's native interface.
        /// It is set through an auto-property initializer, which runs before the static constructor
        /// body below.
        /// </summary>
        public static global::System.Guid IID { get; } = new global::System.Guid("6DAA16C1-578E-50CE-BB61-467DF732707C");
        static CharAddedHandler()
        {
            // The cast to IntPtr* lets the following lines treat the block as an array of
            // pointer-sized slots. vtbl[3] is the fourth slot, just past the three-slot
            // IUnknownVftbl struct written over the start.
            var vtbl = (global::System.IntPtr*)global::WinRT.ComWrappersSupport.AllocateVtableMemory(typeof(CharAddedHandler), sizeof(global::WinRT.Interop.IUnknownVftbl) + sizeof(global::System.IntPtr));
            *(global::WinRT.Interop.IUnknownVftbl*)vtbl = global::WinRT.Interop.IUnknownVftbl.AbiToProjectionVftbl;
            vtbl[3] = (global::System.IntPtr)(delegate* unmanaged[Stdcall]<global::System.IntPtr, global::System.IntPtr, global::System.IntPtr, int>)&Do_Abi_Invoke;
            AbiToProjectionVftablePtr = (global::System.IntPtr)vtbl;
            global::WinRT.ComWrappersSupport.RegisterDelegateFactory(typeof(global::WinUIEditor.CharAddedHandler), CreateRcw);
        }
        private sealed partial class NativeDelegateWrapper
        {
            /// <summary>
            /// Called with an Editor and a CharAddedEventArgs, it turns each into an ABI pointer,
            /// calls the native Invoke, and releases both pointers afterward.
            /// </summary>
            public void Invoke(global::WinUIEditor.Editor sender, global::WinUIEditor.CharAddedEventArgs args)
            {
                var thisPtr = _nativeDelegate.ThisPtr;
                global::WinRT.ObjectReferenceValue __sender = default, __args = default;
                try
                {
                    __sender = global::ABI.WinUIEditor.Editor.CreateMarshaler2(sender);
                    __args = global::ABI.WinUIEditor.CharAddedEventArgs.CreateMarshaler2(args);
                    // The call passes exactly three pointers: the delegate, the marshaled Editor
                    // and the marshaled CharAddedEventArgs. There is no return-value pointer,
                    // because the native Invoke reports only an HRESULT.
                    global::WinRT.ExceptionHelpers.ThrowExceptionForHR((*(delegate* unmanaged[Stdcall]<global::System.IntPtr, global::System.IntPtr, global::System.IntPtr, int>**)thisPtr)[3](thisPtr, __sender.GetAbi(), __args.GetAbi()));
                    global::System.GC.KeepAlive(_nativeDelegate);
                }
                finally
                {
                    global::WinRT.MarshalInspectable<object>.DisposeMarshaler(__sender);
                    // If DisposeMarshaler on __sender threw, this line would not run. Under normal
                    // operation, both marshalers are released in this order on every path.
                    global::WinRT.MarshalInspectable<object>.DisposeMarshaler(__args);
                }
            }
        }
    }
    public static unsafe partial class DoubleClickHandler
    {
        public static global::System.Guid IID { get; } = new global::System.Guid("57A569AD-477F-5166-BBCD-BE6DDB90E827");
        /// <summary>
        /// Because this is a static constructor, it runs before the first read of IID or any other
        /// static member of DoubleClickHandler. The vtable and factory registration therefore exist
        /// before any of those reads completes.
        /// </summary>
        static DoubleClickHandler()
        {
            var vtbl = (global::System.IntPtr*)global::WinRT.ComWrappersSupport.AllocateVtableMemory(typeof(DoubleClickHandler), sizeof(global::WinRT.Interop.IUnknownVftbl) + sizeof(global::System.IntPtr));
            *(global::WinRT.Interop.IUnknownVftbl*)vtbl = global::WinRT.Interop.IUnknownVftbl.AbiToProjectionVftbl;
            vtbl[3] = (global::System.IntPtr)(delegate* unmanaged[Stdcall]<global::System.IntPtr, global::System.IntPtr, global::System.IntPtr, int>)&Do_Abi_Invoke;
            AbiToProjectionVftablePtr = (global::System.IntPtr)vtbl;
            // The factory is keyed by the projected delegate type. Each handler class registers
            // its own type with its own CreateRcw, so a lookup for DoubleClickHandler finds this
            // class's factory.
            global::WinRT.ComWrappersSupport.RegisterDelegateFactory(typeof(global::WinUIEditor.DoubleClickHandler), CreateRcw);
        }
        private sealed partial class NativeDelegateWrapper
        {
            public void Invoke(global::WinUIEditor.Editor sender, global::WinUIEditor.DoubleClickEventArgs args)
            {
                // thisPtr is read before marshaling begins. It stays the same for the whole call,
                // since _nativeDelegate does not change within this method.
                var thisPtr = _nativeDelegate.ThisPtr;
                global::WinRT.ObjectReferenceValue __sender = default, __args = default;
                try
                {
                    __sender = global::ABI.WinUIEditor.Editor.CreateMarshaler2(sender);
                    __args = global::ABI.WinUIEditor.DoubleClickEventArgs.CreateMarshaler2(args);
                    // Index 3 here must match the slot filled in the static constructor and the
                    // native interface's layout. Reading another index would call an IUnknown
                    // method with the wrong arguments.
                    global::WinRT.ExceptionHelpers.ThrowExceptionForHR((*(delegate* unmanaged[Stdcall]<global::System.IntPtr, global::System.IntPtr, global::System.IntPtr, int>**)thisPtr)[3](thisPtr, __sender.GetAbi(), __args.GetAbi()));
                    global::System.GC.KeepAlive(_nativeDelegate);
                }
                finally
                {
                    global::WinRT.MarshalInspectable<object>.DisposeMarshaler(__sender);
                    global::WinRT.MarshalInspectable<object>.DisposeMarshaler(__args);
                }
            }
        }
    }
    public static unsafe partial class DwellEndHandler
    {
        /// <summary>
        /// Like the other handlers, DwellEndHandler carries its own Guid here, separate from the
        /// Guid of its args type.
        /// </summary>
        public static global::System.Guid IID { get; } = new global::System.Guid("4AF1420B-CDE7-59CE-A515-61B61544E6D5");
        static DwellEndHandler()
        {
            // AllocateVtableMemory is given typeof(DwellEndHandler) as the owner. Each handler
            // class therefore gets its own separate four-slot block rather than sharing one table.
            var vtbl = (global::System.IntPtr*)global::WinRT.ComWrappersSupport.AllocateVtableMemory(typeof(DwellEndHandler), sizeof(global::WinRT.Interop.IUnknownVftbl) + sizeof(global::System.IntPtr));
            *(global::WinRT.Interop.IUnknownVftbl*)vtbl = global::WinRT.Interop.IUnknownVftbl.AbiToProjectionVftbl;
            vtbl[3] = (global::System.IntPtr)(delegate* unmanaged[Stdcall]<global::System.IntPtr, global::System.IntPtr, global::System.IntPtr, int>)&Do_Abi_Invoke;
            AbiToProjectionVftablePtr = (global::System.IntPtr)vtbl;
            global::WinRT.ComWrappersSupport.RegisterDelegateFactory(typeof(global::WinUIEditor.DwellEndHandler), CreateRcw);
        }
        private sealed partial class NativeDelegateWrapper
        {
            /// <summary>
            /// The sender and args are passed as separate references. Each gets its own marshaler
            /// and is released on its own, so a failure on one leaves the other's cleanup intact.
            /// </summary>
            public void Invoke(global::WinUIEditor.Editor sender, global::WinUIEditor.DwellEndEventArgs args)
            {
                var thisPtr = _nativeDelegate.ThisPtr;
                global::WinRT.ObjectReferenceValue __sender = default, __args = default;
                try
                {
                    __sender = global::ABI.WinUIEditor.Editor.CreateMarshaler2(sender);
                    __args = global::ABI.WinUIEditor.DwellEndEventArgs.CreateMarshaler2(args);
                    // Whatever the native handler returns as its HRESULT decides this method's
                    // outcome: zero or positive means success, and negative means an exception.
                    global::WinRT.ExceptionHelpers.ThrowExceptionForHR((*(delegate* unmanaged[Stdcall]<global::System.IntPtr, global::System.IntPtr, global::System.IntPtr, int>**)thisPtr)[3](thisPtr, __sender.GetAbi(), __args.GetAbi()));
                    global::System.GC.KeepAlive(_nativeDelegate);
                }
                finally
                {
                    global::WinRT.MarshalInspectable<object>.DisposeMarshaler(__sender);
                    global::WinRT.MarshalInspectable<object>.DisposeMarshaler(__args);
                }
            }
        }
    }
    public static unsafe partial class DwellStartHandler
    {
        public static global::System.Guid IID { get; } = new global::System.Guid("71340C7D-9DE9-5975-BD72-F75EADFD8A9C");
        /// <summary>
        /// Writing the IUnknown struct over the start of the block before filling slot 3 does not
        /// disturb slot 3, because the struct covers only the first three pointers.
        /// </summary>
        static DwellStartHandler()
        {
            var vtbl = (global::System.IntPtr*)global::WinRT.ComWrappersSupport.AllocateVtableMemory(typeof(DwellStartHandler), sizeof(global::WinRT.Interop.IUnknownVftbl) + sizeof(global::System.IntPtr));
            *(global::WinRT.Interop.IUnknownVftbl*)vtbl = global::WinRT.Interop.IUnknownVftbl.AbiToProjectionVftbl;
            vtbl[3] = (global::System.IntPtr)(delegate* unmanaged[Stdcall]<global::System.IntPtr, global::System.IntPtr, global::System.IntPtr, int>)&Do_Abi_Invoke;
            AbiToProjectionVftablePtr = (global::System.IntPtr)vtbl;
            // Registration happens inside the static constructor. It therefore occurs at most once
            // for DwellStartHandler, however many times the type is used afterward.
            global::WinRT.ComWrappersSupport.RegisterDelegateFactory(typeof(global::WinUIEditor.DwellStartHandler), CreateRcw);
        }
        private sealed partial class NativeDelegateWrapper
        {
            public void Invoke(global::WinUIEditor.Editor sender, global::WinUIEditor.DwellStartEventArgs args)
            {
                var thisPtr = _nativeDelegate.ThisPtr;
                global::WinRT.ObjectReferenceValue __sender = default, __args = default;
                try
                {
                    // CreateMarshaler2 returns an ObjectReferenceValue, a value type held in a
                    // local. Its ownership stays with this method until the finally block passes
                    // it to DisposeMarshaler.
                    __sender = global::ABI.WinUIEditor.Editor.CreateMarshaler2(sender);
                    __args = global::ABI.WinUIEditor.DwellStartEventArgs.CreateMarshaler2(args);
                    global::WinRT.ExceptionHelpers.ThrowExceptionForHR((*(delegate* unmanaged[Stdcall]<global::System.IntPtr, global::System.IntPtr, global::System.IntPtr, int>**)thisPtr)[3](thisPtr, __sender.GetAbi(), __args.GetAbi()));
                    // This line is the last use of _nativeDelegate in the method, which is what
                    // lets it protect the preceding native call.
                    global::System.GC.KeepAlive(_nativeDelegate);
                }
                finally
                {
                    global::WinRT.MarshalInspectable<object>.DisposeMarshaler(__sender);
                    global::WinRT.MarshalInspectable<object>.DisposeMarshaler(__args);
                }
            }
        }
    }
    public static unsafe partial class FocusInHandler
    {
        /// <summary>
        /// Each handler class in this file has its own Guid; this one is FocusInHandler's.
        /// </summary>
        public static global::System.Guid IID { get; } = new global::System.Guid("CEC0E2F1-38EF-517D-B264-F03FCE3103B6");
        static FocusInHandler()
        {
            var vtbl = (global::System.IntPtr*)global::WinRT.ComWrappersSupport.AllocateVtableMemory(typeof(FocusInHandler), sizeof(global::WinRT.Interop.IUnknownVftbl) + sizeof(global::System.IntPtr));
            *(global::WinRT.Interop.IUnknownVftbl*)vtbl = global::WinRT.Interop.IUnknownVftbl.AbiToProjectionVftbl;
            // Only this assignment binds the class's Do_Abi_Invoke into the table. The three
            // IUnknown slots come from the shared AbiToProjectionVftbl.
            vtbl[3] = (global::System.IntPtr)(delegate* unmanaged[Stdcall]<global::System.IntPtr, global::System.IntPtr, global::System.IntPtr, int>)&Do_Abi_Invoke;
            AbiToProjectionVftablePtr = (global::System.IntPtr)vtbl;
            global::WinRT.ComWrappersSupport.RegisterDelegateFactory(typeof(global::WinUIEditor.FocusInHandler), CreateRcw);
        }
        private sealed partial class NativeDelegateWrapper
        {
            /// <summary>
            /// The method returns nothing on success. All results from the native side come back
            /// through the HRESULT or through effects on the args object.
            /// </summary>
            public void Invoke(global::WinUIEditor.Editor sender, global::WinUIEditor.FocusInEventArgs args)
            {
                var thisPtr = _nativeDelegate.ThisPtr;
                global::WinRT.ObjectReferenceValue __sender = default, __args = default;
                try
                {
                    __sender = global::ABI.WinUIEditor.Editor.CreateMarshaler2(sender);
                    __args = global::ABI.WinUIEditor.FocusInEventArgs.CreateMarshaler2(args);
                    // GetAbi is called on each marshaler only after both were created without
                    // throwing. If marshaling fails, the native code is never entered.
                    global::WinRT.ExceptionHelpers.ThrowExceptionForHR((*(delegate* unmanaged[Stdcall]<global::System.IntPtr, global::System.IntPtr, global::System.IntPtr, int>**)thisPtr)[3](thisPtr, __sender.GetAbi(), __args.GetAbi()));
                    global::System.GC.KeepAlive(_nativeDelegate);
                }
                finally
                {
                    // The sender's reference is released first, then the args. Both are released
                    // whether the call succeeded, failed with an HRESULT, or never ran because
                    // marshaling threw.
                    global::WinRT.MarshalInspectable<object>.DisposeMarshaler(__sender);
                    global::WinRT.MarshalInspectable<object>.DisposeMarshaler(__args);
                }
            }
        }
    }
    public static unsafe partial class FocusOutHandler
    {
        /// <summary>
        /// The Guid is parsed from a literal string, so a typo here would fail only when
        /// FocusOutHandler is first initialized, not at compile time.
        /// </summary>
        public static global::System.Guid IID { get; } = new global::System.Guid("0235895D-F515-514A-91D7-DADA9227840E");
        static FocusOutHandler()
        {
            var vtbl = (global::System.IntPtr*)global::WinRT.ComWrappersSupport.AllocateVtableMemory(typeof(FocusOutHandler), sizeof(global::WinRT.Interop.IUnknownVftbl) + sizeof(global::System.IntPtr));
            *(global::WinRT.Interop.IUnknownVftbl*)vtbl = global::WinRT.Interop.IUnknownVftbl.AbiToProjectionVftbl;
            // The function-pointer type lists three IntPtr parameters and an int return. These are
            // the three pointers COM passes to Invoke and the HRESULT it returns.
            vtbl[3] = (global::System.IntPtr)(delegate* unmanaged[Stdcall]<global::System.IntPtr, global::System.IntPtr, global::System.IntPtr, int>)&Do_Abi_Invoke;
            AbiToProjectionVftablePtr = (global::System.IntPtr)vtbl;
            global::WinRT.ComWrappersSupport.RegisterDelegateFactory(typeof(global::WinUIEditor.FocusOutHandler), CreateRcw);
        }
        private sealed partial class NativeDelegateWrapper
        {
            /// <summary>
            /// The parameter names sender and args match the ABI order: the Editor pointer goes
            /// second, after this, and the args pointer goes third.
            /// </summary>
            public void Invoke(global::WinUIEditor.Editor sender, global::WinUIEditor.FocusOutEventArgs args)
            {
                var thisPtr = _nativeDelegate.ThisPtr;
                global::WinRT.ObjectReferenceValue __sender = default, __args = default;
                try
                {
                    __sender = global::ABI.WinUIEditor.Editor.CreateMarshaler2(sender);
                    __args = global::ABI.WinUIEditor.FocusOutEventArgs.CreateMarshaler2(args);
                    global::WinRT.ExceptionHelpers.ThrowExceptionForHR((*(delegate* unmanaged[Stdcall]<global::System.IntPtr, global::System.IntPtr, global::System.IntPtr, int>**)thisPtr)[3](thisPtr, __sender.GetAbi(), __args.GetAbi()));
                    // If the HRESULT is negative, the exception is thrown before this line, but
                    // the native call has already completed by then, so thisPtr is no longer in
                    // use.
                    global::System.GC.KeepAlive(_nativeDelegate);
                }
                finally
                {
                    global::WinRT.MarshalInspectable<object>.DisposeMarshaler(__sender);
                    global::WinRT.MarshalInspectable<object>.DisposeMarshaler(__args);
                }
            }
        }
    }
    public static unsafe partial class HotSpotClickHandler
    {
        public static global::System.Guid IID { get; } = new global::System.Guid("1E1E6292-C647-5EFD-B30C-F3DAC9204C15");
        /// <summary>
        /// The class builds one vtable for HotSpotClickHandler. It copies the shared IUnknown
        /// entries, adds Do_Abi_Invoke at slot 3, stores the address in AbiToProjectionVftablePtr,
        /// and registers CreateRcw.
        /// </summary>
        static HotSpotClickHandler()
        {
            var vtbl = (global::System.IntPtr*)global::WinRT.ComWrappersSupport.AllocateVtableMemory(typeof(HotSpotClickHandler), sizeof(global::WinRT.Interop.IUnknownVftbl) + sizeof(global::System.IntPtr));
            *(global::WinRT.Interop.IUnknownVftbl*)vtbl = global::WinRT.Interop.IUnknownVftbl.AbiToProjectionVftbl;
            vtbl[3] = (global::System.IntPtr)(delegate* unmanaged[Stdcall]<global::System.IntPtr, global::System.IntPtr, global::System.IntPtr, int>)&Do_Abi_Invoke;
            AbiToProjectionVftablePtr = (global::System.IntPtr)vtbl;
            global::WinRT.ComWrappersSupport.RegisterDelegateFactory(typeof(global::WinUIEditor.HotSpotClickHandler), CreateRcw);
        }
        private sealed partial class NativeDelegateWrapper
        {
            /// <summary>
            /// Signature and marshaling steps are the same as the other handlers; only the args
            /// type is HotSpotClickEventArgs.
            /// </summary>
            public void Invoke(global::WinUIEditor.Editor sender, global::WinUIEditor.HotSpotClickEventArgs args)
            {
                var thisPtr = _nativeDelegate.ThisPtr;
                global::WinRT.ObjectReferenceValue __sender = default, __args = default;
                try
                {
                    __sender = global::ABI.WinUIEditor.Editor.CreateMarshaler2(sender);
                    __args = global::ABI.WinUIEditor.HotSpotClickEventArgs.CreateMarshaler2(args);
                    // The vtable is read from thisPtr at call time, not cached, so whatever table
                    // the native object holds when Invoke runs is the one used.
                    global::WinRT.ExceptionHelpers.ThrowExceptionForHR((*(delegate* unmanaged[Stdcall]<global::System.IntPtr, global::System.IntPtr, global::System.IntPtr, int>**)thisPtr)[3](thisPtr, __sender.GetAbi(), __args.GetAbi()));
                    global::System.GC.KeepAlive(_nativeDelegate);
                }
                finally
                {
                    // Disposal happens in finally rather than after the call, so a negative
                    // HRESULT, which throws, still releases both references.
                    global::WinRT.MarshalInspectable<object>.DisposeMarshaler(__sender);
                    global::WinRT.MarshalInspectable<object>.DisposeMarshaler(__args);
                }
            }
        }
    }
    public static unsafe partial class HotSpotDoubleClickHandler
    {
        /// <summary>
        /// HotSpotDoubleClickHandler's own Guid, distinct from every other handler's in this file.
        /// </summary>
        public static global::System.Guid IID { get; } = new global::System.Guid("DF462EB7-63F0-5D93-A2B3-E7D951B263D6");
        static HotSpotDoubleClickHandler()
        {
            var vtbl = (global::System.IntPtr*)global::WinRT.ComWrappersSupport.AllocateVtableMemory(typeof(HotSpotDoubleClickHandler), sizeof(global::WinRT.Interop.IUnknownVftbl) + sizeof(global::System.IntPtr));
            *(global::WinRT.Interop.IUnknownVftbl*)vtbl = global::WinRT.Interop.IUnknownVftbl.AbiToProjectionVftbl;
            vtbl[3] = (global::System.IntPtr)(delegate* unmanaged[Stdcall]<global::System.IntPtr, global::System.IntPtr, global::System.IntPtr, int>)&Do_Abi_Invoke;
            AbiToProjectionVftablePtr = (global::System.IntPtr)vtbl;
            // CreateRcw is passed as a method group and converted to the delegate type
            // RegisterDelegateFactory expects. That conversion is checked at compile time.
            global::WinRT.ComWrappersSupport.RegisterDelegateFactory(typeof(global::WinUIEditor.HotSpotDoubleClickHandler), CreateRcw);
        }
        private sealed partial class NativeDelegateWrapper
        {
            public void Invoke(global::WinUIEditor.Editor sender, global::WinUIEditor.HotSpotDoubleClickEventArgs args)
            {
                var thisPtr = _nativeDelegate.ThisPtr;
                global::WinRT.ObjectReferenceValue __sender = default, __args = default;
                try
                {
                    __sender = global::ABI.WinUIEditor.Editor.CreateMarshaler2(sender);
                    // The args marshaler is specific to HotSpotDoubleClickEventArgs. Using another
                    // type's CreateMarshaler2 would pass a pointer to the wrong interface.
                    __args = global::ABI.WinUIEditor.HotSpotDoubleClickEventArgs.CreateMarshaler2(args);
                    global::WinRT.ExceptionHelpers.ThrowExceptionForHR((*(delegate* unmanaged[Stdcall]<global::System.IntPtr, global::System.IntPtr, global::System.IntPtr, int>**)thisPtr)[3](thisPtr, __sender.GetAbi(), __args.GetAbi()));
                    // This keeps the native delegate wrapper reachable through the end of the
                    // call, covering the window in which only thisPtr refers to the native object.
                    global::System.GC.KeepAlive(_nativeDelegate);
                }
                finally
                {
                    global::WinRT.MarshalInspectable<object>.DisposeMarshaler(__sender);
                    global::WinRT.MarshalInspectable<object>.DisposeMarshaler(__args);
                }
            }
        }
    }
    public static unsafe partial class HotSpotReleaseClickHandler
    {
        /// <summary>
        /// The Guid is stored as a System.Guid value, so each read of IID returns a copy and cannot
        /// change the stored one.
        /// </summary>
        public static global::System.Guid IID { get; } = new global::System.Guid("D932ABD1-4974-59C4-8B2C-67EDEFF8331A");
        static HotSpotReleaseClickHandler()
        {
            var vtbl = (global::System.IntPtr*)global::WinRT.ComWrappersSupport.AllocateVtableMemory(typeof(HotSpotReleaseClickHandler), sizeof(global::WinRT.Interop.IUnknownVftbl) + sizeof(global::System.IntPtr));
            *(global::WinRT.Interop.IUnknownVftbl*)vtbl = global::WinRT.Interop.IUnknownVftbl.AbiToProjectionVftbl;
            // Slot 3 is the only delegate-specific entry. For HotSpotReleaseClickHandler, as for
            // the other handlers, the native Invoke lands in Do_Abi_Invoke through this pointer.
            vtbl[3] = (global::System.IntPtr)(delegate* unmanaged[Stdcall]<global::System.IntPtr, global::System.IntPtr, global::System.IntPtr, int>)&Do_Abi_Invoke;
            AbiToProjectionVftablePtr = (global::System.IntPtr)vtbl;
            global::WinRT.ComWrappersSupport.RegisterDelegateFactory(typeof(global::WinUIEditor.HotSpotReleaseClickHandler), CreateRcw);
        }
        private sealed partial class NativeDelegateWrapper
        {
            public void Invoke(global::WinUIEditor.Editor sender, global::WinUIEditor.HotSpotReleaseClickEventArgs args)
            {
                var thisPtr = _nativeDelegate.ThisPtr;
                global::WinRT.ObjectReferenceValue __sender = default, __args = default;
                try
                {
                    // If sender is marshaled and args then fails, the exception leaves the try
                    // block, and the finally block releases __sender while __args is still
                    // default.
                    __sender = global::ABI.WinUIEditor.Editor.CreateMarshaler2(sender);
                    __args = global::ABI.WinUIEditor.HotSpotReleaseClickEventArgs.CreateMarshaler2(args);
                    global::WinRT.ExceptionHelpers.ThrowExceptionForHR((*(delegate* unmanaged[Stdcall]<global::System.IntPtr, global::System.IntPtr, global::System.IntPtr, int>**)thisPtr)[3](thisPtr, __sender.GetAbi(), __args.GetAbi()));
                    global::System.GC.KeepAlive(_nativeDelegate);
                }
                finally
                {
                    // These are the only releases of the references made by CreateMarshaler2 in
                    // this method; without them, each Invoke would leave two references
                    // outstanding.
                    global::WinRT.MarshalInspectable<object>.DisposeMarshaler(__sender);
                    global::WinRT.MarshalInspectable<object>.DisposeMarshaler(__args);
                }
            }
        }
    }
    public static unsafe partial class IndicatorClickHandler
    {
        /// <summary>
        /// IndicatorClickHandler's own Guid.
        /// </summary>
        public static global::System.Guid IID { get; } = new global::System.Guid("4E5A661F-B917-50E4-966A-BC34130019D0");
        static IndicatorClickHandler()
        {
            var vtbl = (global::System.IntPtr*)global::WinRT.ComWrappersSupport.AllocateVtableMemory(typeof(IndicatorClickHandler), sizeof(global::WinRT.Interop.IUnknownVftbl) + sizeof(global::System.IntPtr));
            *(global::WinRT.Interop.IUnknownVftbl*)vtbl = global::WinRT.Interop.IUnknownVftbl.AbiToProjectionVftbl;
            // Unlike the other handlers, this slot is typed with void* parameters instead of
            // IntPtr. Both are pointer-sized, so the native side sees the same three-pointer
            // Stdcall call, and &Do_Abi_Invoke compiles here only if that method takes void*
            // parameters.
            vtbl[3] = (global::System.IntPtr)(delegate* unmanaged[Stdcall]<void*, void*, void*, int>)&Do_Abi_Invoke;
            AbiToProjectionVftablePtr = (global::System.IntPtr)vtbl;
            global::WinRT.ComWrappersSupport.RegisterDelegateFactory(typeof(global::WinUIEditor.IndicatorClickHandler), CreateRcw);
        }
        private sealed partial class NativeDelegateWrapper
        {
            public void Invoke(global::WinUIEditor.Editor sender, global::WinUIEditor.IndicatorClickEventArgs args)
            {
                var thisPtr = _nativeDelegate.ThisPtr;
                global::WinRT.ObjectReferenceValue __sender = default, __args = default;
                try
                {
                    __sender = global::ABI.WinUIEditor.Editor.CreateMarshaler2(sender);
                    __args = global::ABI.WinUIEditor.IndicatorClickEventArgs.CreateMarshaler2(args);
                    // The casts to void* match the function-pointer type used on this line.
                    // thisPtr and the two GetAbi results are the same addresses the IntPtr form
                    // would pass, so the native Invoke receives identical arguments.
                    global::WinRT.ExceptionHelpers.ThrowExceptionForHR((*(delegate* unmanaged[Stdcall]<void*, void*, void*, int>**)thisPtr)[3]((void*)thisPtr, (void*)__sender.GetAbi(), (void*)__args.GetAbi()));
                    global::System.GC.KeepAlive(_nativeDelegate);
                }
                finally
                {
                    // Release order and conditions are the same as in the IntPtr-based handlers,
                    // because the marshalers themselves are unchanged.
                    global::WinRT.MarshalInspectable<object>.DisposeMarshaler(__sender);
                    global::WinRT.MarshalInspectable<object>.DisposeMarshaler(__args);
                }
            }
        }
    }
    public static unsafe partial class IndicatorReleaseHandler
    {
        /// <summary>
        /// IndicatorReleaseHandler's own Guid.
        /// </summary>
        public static global::System.Guid IID { get; } = new global::System.Guid("9225CE67-0E87-53D3-81D0-E814D4E2C7A2");
        static IndicatorReleaseHandler()
        {
            var vtbl = (global::System.IntPtr*)global::WinRT.ComWrappersSupport.AllocateVtableMemory(typeof(IndicatorReleaseHandler), sizeof(global::WinRT.Interop.IUnknownVftbl) + sizeof(global::System.IntPtr));
            *(global::WinRT.Interop.IUnknownVftbl*)vtbl = global::WinRT.Interop.IUnknownVftbl.AbiToProjectionVftbl;
            // This returns to the IntPtr form, so the Do_Abi_Invoke for this class must take
            // IntPtr parameters for the address-of conversion to compile.
            vtbl[3] = (global::System.IntPtr)(delegate* unmanaged[Stdcall]<global::System.IntPtr, global::System.IntPtr, global::System.IntPtr, int>)&Do_Abi_Invoke;
            AbiToProjectionVftablePtr = (global::System.IntPtr)vtbl;
            global::WinRT.ComWrappersSupport.RegisterDelegateFactory(typeof(global::WinUIEditor.IndicatorReleaseHandler), CreateRcw);
        }
        private sealed partial class NativeDelegateWrapper
        {
            /// <summary>
            /// The pattern is the same as the other handlers, with IndicatorReleaseEventArgs as the
            /// args type passed to the native side.
            /// </summary>
            public void Invoke(global::WinUIEditor.Editor sender, global::WinUIEditor.IndicatorReleaseEventArgs args)
            {
                var thisPtr = _nativeDelegate.ThisPtr;
                global::WinRT.ObjectReferenceValue __sender = default, __args = default;
                try
                {
                    __sender = global::ABI.WinUIEditor.Editor.CreateMarshaler2(sender);
                    __args = global::ABI.WinUIEditor.IndicatorReleaseEventArgs.CreateMarshaler2(args);
                    // A success code passes through silently, and only values below zero are
                    // turned into exceptions. For example, 1 (S_FALSE) does not throw.
                    global::WinRT.ExceptionHelpers.ThrowExceptionForHR((*(delegate* unmanaged[Stdcall]<global::System.IntPtr, global::System.IntPtr, global::System.IntPtr, int>**)thisPtr)[3](thisPtr, __sender.GetAbi(), __args.GetAbi()));
                    global::System.GC.KeepAlive(_nativeDelegate);
                }
                finally
                {
                    global::WinRT.MarshalInspectable<object>.DisposeMarshaler(__sender);
                    global::WinRT.MarshalInspectable<object>.DisposeMarshaler(__args);
                }
            }
        }
    }
    public static unsafe partial class KeyHandler
    {
        /// <summary>
        /// KeyHandler's own Guid.
        /// </summary>
        public static global::System.Guid IID { get; } = new global::System.Guid("EA5E205E-C6D9-5CDC-B079-9E000CBF9E8B");
        static KeyHandler()
        {
            var vtbl = (global::System.IntPtr*)global::WinRT.ComWrappersSupport.AllocateVtableMemory(typeof(KeyHandler), sizeof(global::WinRT.Interop.IUnknownVftbl) + sizeof(global::System.IntPtr));
            *(global::WinRT.Interop.IUnknownVftbl*)vtbl = global::WinRT.Interop.IUnknownVftbl.AbiToProjectionVftbl;
            // The entry stored here is a raw address and not a managed delegate. Nothing has to
            // keep a delegate instance alive for native code to keep calling it.
            vtbl[3] = (global::System.IntPtr)(delegate* unmanaged[Stdcall]<global::System.IntPtr, global::System.IntPtr, global::System.IntPtr, int>)&Do_Abi_Invoke;
            AbiToProjectionVftablePtr = (global::System.IntPtr)vtbl;
            global::WinRT.ComWrappersSupport.RegisterDelegateFactory(typeof(global::WinUIEditor.KeyHandler), CreateRcw);
        }
        private sealed partial class NativeDelegateWrapper
        {
            /// <summary>
            /// The args value travels as a reference to a KeyEventArgs object. Any change the
            /// native handler makes to it is seen through the same object after the call.
            /// </summary>
            public void Invoke(global::WinUIEditor.Editor sender, global::WinUIEditor.KeyEventArgs args)
            {
                var thisPtr = _nativeDelegate.ThisPtr;
                global::WinRT.ObjectReferenceValue __sender = default, __args = default;
                try
                {
                    __sender = global::ABI.WinUIEditor.Editor.CreateMarshaler2(sender);
                    __args = global::ABI.WinUIEditor.KeyEventArgs.CreateMarshaler2(args);
                    global::WinRT.ExceptionHelpers.ThrowExceptionForHR((*(delegate* unmanaged[Stdcall]<global::System.IntPtr, global::System.IntPtr, global::System.IntPtr, int>**)thisPtr)[3](thisPtr, __sender.GetAbi(), __args.GetAbi()));
                    // Without this line, the garbage collector could treat _nativeDelegate as dead
                    // as soon as ThisPtr was read near the start of the method.
                    global::System.GC.KeepAlive(_nativeDelegate);
                }
                finally
                {
                    global::WinRT.MarshalInspectable<object>.DisposeMarshaler(__sender);
                    global::WinRT.MarshalInspectable<object>.DisposeMarshaler(__args);
                }
            }
        }
    }
    public static unsafe partial class MacroRecordHandler
    {
        /// <summary>
        /// MacroRecordHandler's own Guid.
        /// </summary>
        public static global::System.Guid IID { get; } = new global::System.Guid("E229C64B-DF77-5983-8961-C3C526D43A6A");
        static MacroRecordHandler()
        {
            // The allocation happens once per type, inside the static constructor, so repeated use
            // of MacroRecordHandler does not grow memory.
            var vtbl = (global::System.IntPtr*)global::WinRT.ComWrappersSupport.AllocateVtableMemory(typeof(MacroRecordHandler), sizeof(global::WinRT.Interop.IUnknownVftbl) + sizeof(global::System.IntPtr));
            *(global::WinRT.Interop.IUnknownVftbl*)vtbl = global::WinRT.Interop.IUnknownVftbl.AbiToProjectionVftbl;
            vtbl[3] = (global::System.IntPtr)(delegate* unmanaged[Stdcall]<global::System.IntPtr, global::System.IntPtr, global::System.IntPtr, int>)&Do_Abi_Invoke;
            AbiToProjectionVftablePtr = (global::System.IntPtr)vtbl;
            global::WinRT.ComWrappersSupport.RegisterDelegateFactory(typeof(global::WinUIEditor.MacroRecordHandler), CreateRcw);
        }
        private sealed partial class NativeDelegateWrapper
        {
            /// <summary>
            /// The wrapper handles one call at a time per invocation. Each call gets its own pair
            /// of marshalers, so concurrent calls do not share marshaling state.
            /// </summary>
            public void Invoke(global::WinUIEditor.Editor sender, global::WinUIEditor.MacroRecordEventArgs args)
            {
                var thisPtr = _nativeDelegate.ThisPtr;
                global::WinRT.ObjectReferenceValue __sender = default, __args = default;
                try
                {
                    __sender = global::ABI.WinUIEditor.Editor.CreateMarshaler2(sender);
                    __args = global::ABI.WinUIEditor.MacroRecordEventArgs.CreateMarshaler2(args);
                    // The result of the indirect call goes straight into ThrowExceptionForHR and
                    // is not stored elsewhere.
                    global::WinRT.ExceptionHelpers.ThrowExceptionForHR((*(delegate* unmanaged[Stdcall]<global::System.IntPtr, global::System.IntPtr, global::System.IntPtr, int>**)thisPtr)[3](thisPtr, __sender.GetAbi(), __args.GetAbi()));
                    global::System.GC.KeepAlive(_nativeDelegate);
                }
                finally
                {
                    global::WinRT.MarshalInspectable<object>.DisposeMarshaler(__sender);
                    global::WinRT.MarshalInspectable<object>.DisposeMarshaler(__args);
                }
            }
        }
    }
    public static unsafe partial class MarginClickHandler
    {
        /// <summary>
        /// MarginClickHandler's own Guid.
        /// </summary>
        public static global::System.Guid IID { get; } = new global::System.Guid("AFF0BDD8-2EB1-5C76-8356-B912058114C7");
        static MarginClickHandler()
        {
            var vtbl = (global::System.IntPtr*)global::WinRT.ComWrappersSupport.AllocateVtableMemory(typeof(MarginClickHandler), sizeof(global::WinRT.Interop.IUnknownVftbl) + sizeof(global::System.IntPtr));
            *(global::WinRT.Interop.IUnknownVftbl*)vtbl = global::WinRT.Interop.IUnknownVftbl.AbiToProjectionVftbl;
            // The same function-pointer type appears in the Invoke call below, and the two sides
            // must agree on argument count, order and calling convention.
            vtbl[3] = (global::System.IntPtr)(delegate* unmanaged[Stdcall]<global::System.IntPtr, global::System.IntPtr, global::System.IntPtr, int>)&Do_Abi_Invoke;
            AbiToProjectionVftablePtr = (global::System.IntPtr)vtbl;
            global::WinRT.ComWrappersSupport.RegisterDelegateFactory(typeof(global::WinUIEditor.MarginClickHandler), CreateRcw);
        }
        private sealed partial class NativeDelegateWrapper
        {
            /// <summary>
            /// The sender is marshaled as an Editor for every handler in this file, including this
            /// one; only MarginClickEventArgs is specific here.
            /// </summary>
            public void Invoke(global::WinUIEditor.Editor sender, global::WinUIEditor.MarginClickEventArgs args)
            {
                var thisPtr = _nativeDelegate.ThisPtr;
                global::WinRT.ObjectReferenceValue __sender = default, __args = default;
                try
                {
                    __sender = global::ABI.WinUIEditor.Editor.CreateMarshaler2(sender);
                    __args = global::ABI.WinUIEditor.MarginClickEventArgs.CreateMarshaler2(args);
                    global::WinRT.ExceptionHelpers.ThrowExceptionForHR((*(delegate* unmanaged[Stdcall]<global::System.IntPtr, global::System.IntPtr, global::System.IntPtr, int>**)thisPtr)[3](thisPtr, __sender.GetAbi(), __args.GetAbi()));
                    global::System.GC.KeepAlive(_nativeDelegate);
                }
                finally
                {
                    global::WinRT.MarshalInspectable<object>.DisposeMarshaler(__sender);
                    // After this, neither marshaler's pointer may be used. The native callee was
                    // allowed to use them only during the call on the line with
                    // ThrowExceptionForHR.
                    global::WinRT.MarshalInspectable<object>.DisposeMarshaler(__args);
                }
            }
        }
    }
    public static unsafe partial class MarginRightClickHandler
    {
        /// <summary>
        /// MarginRightClickHandler's own Guid.
        /// </summary>
        public static global::System.Guid IID { get; } = new global::System.Guid("740CE89C-F966-5024-88AF-9BA9A58EF283");
        static MarginRightClickHandler()
        {
            var vtbl = (global::System.IntPtr*)global::WinRT.ComWrappersSupport.AllocateVtableMemory(typeof(MarginRightClickHandler), sizeof(global::WinRT.Interop.IUnknownVftbl) + sizeof(global::System.IntPtr));
            *(global::WinRT.Interop.IUnknownVftbl*)vtbl = global::WinRT.Interop.IUnknownVftbl.AbiToProjectionVftbl;
            // The slot stays at index 3 because the IUnknown part fills indices 0 to 2. Inserting
            // another entry before Invoke would shift it and break native callers.
            vtbl[3] = (global::System.IntPtr)(delegate* unmanaged[Stdcall]<global::System.IntPtr, global::System.IntPtr, global::System.IntPtr, int>)&Do_Abi_Invoke;
            AbiToProjectionVftablePtr = (global::System.IntPtr)vtbl;
            global::WinRT.ComWrappersSupport.RegisterDelegateFactory(typeof(global::WinUIEditor.MarginRightClickHandler), CreateRcw);
        }
        private sealed partial class NativeDelegateWrapper
        {
            /// <summary>
            /// This is a plain forwarder: there is no branching on argument values, so null checks,
            /// if any apply, happen inside CreateMarshaler2 or on the native side.
            /// </summary>
            public void Invoke(global::WinUIEditor.Editor sender, global::WinUIEditor.MarginRightClickEventArgs args)
            {
                var thisPtr = _nativeDelegate.ThisPtr;
                global::WinRT.ObjectReferenceValue __sender = default, __args = default;
                try
                {
                    __sender = global::ABI.WinUIEditor.Editor.CreateMarshaler2(sender);
                    __args = global::ABI.WinUIEditor.MarginRightClickEventArgs.CreateMarshaler2(args);
                    global::WinRT.ExceptionHelpers.ThrowExceptionForHR((*(delegate* unmanaged[Stdcall]<global::System.IntPtr, global::System.IntPtr, global::System.IntPtr, int>**)thisPtr)[3](thisPtr, __sender.GetAbi(), __args.GetAbi()));
                    // The reference to _nativeDelegate held here is what keeps the wrapper's
                    // native object alive across the call.
                    global::System.GC.KeepAlive(_nativeDelegate);
                }
                finally
                {
                    global::WinRT.MarshalInspectable<object>.DisposeMarshaler(__sender);
                    global::WinRT.MarshalInspectable<object>.DisposeMarshaler(__args);
                }
            }
        }
    }
    public static unsafe partial class ModifiedHandler
    {
        /// <summary>
        /// ModifiedHandler's own Guid.
        /// </summary>
        public static global::System.Guid IID { get; } = new global::System.Guid("17C9CCE5-A6C0-5CDE-827A-7A4495823A04");
        static ModifiedHandler()
        {
            var vtbl = (global::System.IntPtr*)global::WinRT.ComWrappersSupport.AllocateVtableMemory(typeof(ModifiedHandler), sizeof(global::WinRT.Interop.IUnknownVftbl) + sizeof(global::System.IntPtr));
            *(global::WinRT.Interop.IUnknownVftbl*)vtbl = global::WinRT.Interop.IUnknownVftbl.AbiToProjectionVftbl;
            // Do_Abi_Invoke is the entry native code reaches when it calls a managed
            // ModifiedHandler through this table.
            vtbl[3] = (global::System.IntPtr)(delegate* unmanaged[Stdcall]<global::System.IntPtr, global::System.IntPtr, global::System.IntPtr, int>)&Do_Abi_Invoke;
            AbiToProjectionVftablePtr = (global::System.IntPtr)vtbl;
            global::WinRT.ComWrappersSupport.RegisterDelegateFactory(typeof(global::WinUIEditor.ModifiedHandler), CreateRcw);
        }
        private sealed partial class NativeDelegateWrapper
        {
            /// <summary>
            /// The direction is the opposite of Do_Abi_Invoke: here managed code calls into a
            /// native ModifiedHandler rather than native code calling managed code.
            /// </summary>
            public void Invoke(global::WinUIEditor.Editor sender, global::WinUIEditor.ModifiedEventArgs args)
            {
                var thisPtr = _nativeDelegate.ThisPtr;
                global::WinRT.ObjectReferenceValue __sender = default, __args = default;
                try
                {
                    __sender = global::ABI.WinUIEditor.Editor.CreateMarshaler2(sender);
                    __args = global::ABI.WinUIEditor.ModifiedEventArgs.CreateMarshaler2(args);
                    // Three pointers go out and one int comes back. The native handler cannot
                    // return data through this call other than the HRESULT.
                    global::WinRT.ExceptionHelpers.ThrowExceptionForHR((*(delegate* unmanaged[Stdcall]<global::System.IntPtr, global::System.IntPtr, global::System.IntPtr, int>**)thisPtr)[3](thisPtr, __sender.GetAbi(), __args.GetAbi()));
                    global::System.GC.KeepAlive(_nativeDelegate);
                }
                finally
                {
                    global::WinRT.MarshalInspectable<object>.DisposeMarshaler(__sender);
                    global::WinRT.MarshalInspectable<object>.DisposeMarshaler(__args);
                }
            }
        }
    }
    public static unsafe partial class ModifyAttemptROHandler
    {
        /// <summary>
        /// ModifyAttemptROHandler's own Guid.
        /// </summary>
        public static global::System.Guid IID { get; } = new global::System.Guid("58F4BA3C-5EDF-5EFF-A448-95DB39824EC4");
        static ModifyAttemptROHandler()
        {
            var vtbl = (global::System.IntPtr*)global::WinRT.ComWrappersSupport.AllocateVtableMemory(typeof(ModifyAttemptROHandler), sizeof(global::WinRT.Interop.IUnknownVftbl) + sizeof(global::System.IntPtr));
            *(global::WinRT.Interop.IUnknownVftbl*)vtbl = global::WinRT.Interop.IUnknownVftbl.AbiToProjectionVftbl;
            // Like every slot-3 assignment in this file, the pointer is stored as IntPtr in the
            // table, whatever function-pointer type it was cast through.
            vtbl[3] = (global::System.IntPtr)(delegate* unmanaged[Stdcall]<global::System.IntPtr, global::System.IntPtr, global::System.IntPtr, int>)&Do_Abi_Invoke;
            AbiToProjectionVftablePtr = (global::System.IntPtr)vtbl;
            global::WinRT.ComWrappersSupport.RegisterDelegateFactory(typeof(global::WinUIEditor.ModifyAttemptROHandler), CreateRcw);
        }
        private sealed partial class NativeDelegateWrapper
        {
            /// <summary>
            /// This forwards a ModifyAttemptROEventArgs to the native delegate using the same steps
            /// as the other handlers.
            /// </summary>
            public void Invoke(global::WinUIEditor.Editor sender, global::WinUIEditor.ModifyAttemptROEventArgs args)
            {
                var thisPtr = _nativeDelegate.ThisPtr;
                global::WinRT.ObjectReferenceValue __sender = default, __args = default;
                try
                {
                    __sender = global::ABI.WinUIEditor.Editor.CreateMarshaler2(sender);
                    __args = global::ABI.WinUIEditor.ModifyAttemptROEventArgs.CreateMarshaler2(args);
                    global::WinRT.ExceptionHelpers.ThrowExceptionForHR((*(delegate* unmanaged[Stdcall]<global::System.IntPtr, global::System.IntPtr, global::System.IntPtr, int>**)thisPtr)[3](thisPtr, __sender.GetAbi(), __args.GetAbi()));
                    // This keeps the object that owns thisPtr reachable until the native Invoke
                    // has returned.
                    global::System.GC.KeepAlive(_nativeDelegate);
                }
                finally
                {
                    global::WinRT.MarshalInspectable<object>.DisposeMarshaler(__sender);
                    global::WinRT.MarshalInspectable<object>.DisposeMarshaler(__args);
                }
            }
        }
    }
    public static unsafe partial class NeedShownHandler
    {
        /// <summary>
        /// NeedShownHandler's own Guid.
        /// </summary>
        public static global::System.Guid IID { get; } = new global::System.Guid("0FA2B196-6E6E-583D-B35F-D75D7FF5703F");
        static NeedShownHandler()
        {
            var vtbl = (global::System.IntPtr*)global::WinRT.ComWrappersSupport.AllocateVtableMemory(typeof(NeedShownHandler), sizeof(global::WinRT.Interop.IUnknownVftbl) + sizeof(global::System.IntPtr));
            *(global::WinRT.Interop.IUnknownVftbl*)vtbl = global::WinRT.Interop.IUnknownVftbl.AbiToProjectionVftbl;
            // Filling slot 3 last, after the IUnknown copy, completes the table before its address
            // is stored on the next line.
            vtbl[3] = (global::System.IntPtr)(delegate* unmanaged[Stdcall]<global::System.IntPtr, global::System.IntPtr, global::System.IntPtr, int>)&Do_Abi_Invoke;
            AbiToProjectionVftablePtr = (global::System.IntPtr)vtbl;
            global::WinRT.ComWrappersSupport.RegisterDelegateFactory(typeof(global::WinUIEditor.NeedShownHandler), CreateRcw);
        }
        private sealed partial class NativeDelegateWrapper
        {
            /// <summary>
            /// Both arguments are passed by reference to their objects, so the native handler sees
            /// the same Editor and NeedShownEventArgs the caller holds.
            /// </summary>
            public void Invoke(global::WinUIEditor.Editor sender, global::WinUIEditor.NeedShownEventArgs args)
            {
                var thisPtr = _nativeDelegate.ThisPtr;
                global::WinRT.ObjectReferenceValue __sender = default, __args = default;
                try
                {
                    __sender = global::ABI.WinUIEditor.Editor.CreateMarshaler2(sender);
                    __args = global::ABI.WinUIEditor.NeedShownEventArgs.CreateMarshaler2(args);
                    // If the native side returns a failure code, the exception propagates to the
                    // caller of Invoke after the finally block has released both marshalers.
                    global::WinRT.ExceptionHelpers.ThrowExceptionForHR((*(delegate* unmanaged[Stdcall]<global::System.IntPtr, global::System.IntPtr, global::System.IntPtr, int>**)thisPtr)[3](thisPtr, __sender.GetAbi(), __args.GetAbi()));
                    global::System.GC.KeepAlive(_nativeDelegate);
                }
                finally
                {
                    global::WinRT.MarshalInspectable<object>.DisposeMarshaler(__sender);
                    global::WinRT.MarshalInspectable<object>.DisposeMarshaler(__args);
                }
            }
        }
    }
    public static unsafe partial class PaintedHandler
    {
        /// <summary>
        /// PaintedHandler's own Guid.
        /// </summary>
        public static global::System.Guid IID { get; } = new global::System.Guid("31763E5F-B732-5B42-AA7E-9B9FFDA4FCF4");
        static PaintedHandler()
        {
            var vtbl = (global::System.IntPtr*)global::WinRT.ComWrappersSupport.AllocateVtableMemory(typeof(PaintedHandler), sizeof(global::WinRT.Interop.IUnknownVftbl) + sizeof(global::System.IntPtr));
            *(global::WinRT.Interop.IUnknownVftbl*)vtbl = global::WinRT.Interop.IUnknownVftbl.AbiToProjectionVftbl;
            // This slot is the only entry that changes from one handler class to the next; slots 0
            // to 2 are the same shared IUnknown entries for all of them.
            vtbl[3] = (global::System.IntPtr)(delegate* unmanaged[Stdcall]<global::System.IntPtr, global::System.IntPtr, global::System.IntPtr, int>)&Do_Abi_Invoke;
            AbiToProjectionVftablePtr = (global::System.IntPtr)vtbl;
            global::WinRT.ComWrappersSupport.RegisterDelegateFactory(typeof(global::WinUIEditor.PaintedHandler), CreateRcw);
        }
        private sealed partial class NativeDelegateWrapper
        {
            /// <summary>
            /// This is called from managed code to invoke a native PaintedHandler with an Editor
            /// and a PaintedEventArgs.
            /// </summary>
            public void Invoke(global::WinUIEditor.Editor sender, global::WinUIEditor.PaintedEventArgs args)
            {
                var thisPtr = _nativeDelegate.ThisPtr;
                global::WinRT.ObjectReferenceValue __sender = default, __args = default;
                try
                {
                    __sender = global::ABI.WinUIEditor.Editor.CreateMarshaler2(sender);
                    __args = global::ABI.WinUIEditor.PaintedEventArgs.CreateMarshaler2(args);
                    global::WinRT.ExceptionHelpers.ThrowExceptionForHR((*(delegate* unmanaged[Stdcall]<global::System.IntPtr, global::System.IntPtr, global::System.IntPtr, int>**)thisPtr)[3](thisPtr, __sender.GetAbi(), __args.GetAbi()));
                    global::System.GC.KeepAlive(_nativeDelegate);
                }
                finally
                {
                    global::WinRT.MarshalInspectable<object>.DisposeMarshaler(__sender);
                    // The args are released after the sender, mirroring the order in which they
                    // were marshaled, first sender and then args.
                    global::WinRT.MarshalInspectable<object>.DisposeMarshaler(__args);
                }
            }
        }
    }
    public static unsafe partial class SavePointLeftHandler
    {
        /// <summary>
        /// SavePointLeftHandler's own Guid.
        /// </summary>
        public static global::System.Guid IID { get; } = new global::System.Guid("165CF7E8-6A67-5BAC-880E-DDD5DAD1CCAC");
        static SavePointLeftHandler()
        {
            var vtbl = (global::System.IntPtr*)global::WinRT.ComWrappersSupport.AllocateVtableMemory(typeof(SavePointLeftHandler), sizeof(global::WinRT.Interop.IUnknownVftbl) + sizeof(global::System.IntPtr));
            *(global::WinRT.Interop.IUnknownVftbl*)vtbl = global::WinRT.Interop.IUnknownVftbl.AbiToProjectionVftbl;
            vtbl[3] = (global::System.IntPtr)(delegate* unmanaged[Stdcall]<global::System.IntPtr, global::System.IntPtr, global::System.IntPtr, int>)&Do_Abi_Invoke;
            AbiToProjectionVftablePtr = (global::System.IntPtr)vtbl;
            // The factory registration is what lets a native SavePointLeftHandler pointer come
            // back to managed code as a callable delegate of this type.
            global::WinRT.ComWrappersSupport.RegisterDelegateFactory(typeof(global::WinUIEditor.SavePointLeftHandler), CreateRcw);
        }
        private sealed partial class NativeDelegateWrapper
        {
            /// <summary>
            /// This uses the same call pattern as the other handlers, with SavePointLeftEventArgs
            /// as the args type.
            /// </summary>
            public void Invoke(global::WinUIEditor.Editor sender, global::WinUIEditor.SavePointLeftEventArgs args)
            {
                var thisPtr = _nativeDelegate.ThisPtr;
                global::WinRT.ObjectReferenceValue __sender = default, __args = default;
                try
                {
                    __sender = global::ABI.WinUIEditor.Editor.CreateMarshaler2(sender);
                    __args = global::ABI.WinUIEditor.SavePointLeftEventArgs.CreateMarshaler2(args);
                    // thisPtr serves both as the address the vtable is read from and as the first
                    // argument, so the native method knows which delegate object is being invoked.
                    global::WinRT.ExceptionHelpers.ThrowExceptionForHR((*(delegate* unmanaged[Stdcall]<global::System.IntPtr, global::System.IntPtr, global::System.IntPtr, int>**)thisPtr)[3](thisPtr, __sender.GetAbi(), __args.GetAbi()));
                    global::System.GC.KeepAlive(_nativeDelegate);
                }
                finally
                {
                    global::WinRT.MarshalInspectable<object>.DisposeMarshaler(__sender);
                    global::WinRT.MarshalInspectable<object>.DisposeMarshaler(__args);
                }
            }
        }
    }
    public static unsafe partial class SavePointReachedHandler
    {
        /// <summary>
        /// SavePointReachedHandler's own Guid.
        /// </summary>
        public static global::System.Guid IID { get; } = new global::System.Guid("7856D1C9-FB9E-52C5-B52E-7963ECBAA5B1");
        static SavePointReachedHandler()
        {
            var vtbl = (global::System.IntPtr*)global::WinRT.ComWrappersSupport.AllocateVtableMemory(typeof(SavePointReachedHandler), sizeof(global::WinRT.Interop.IUnknownVftbl) + sizeof(global::System.IntPtr));
            *(global::WinRT.Interop.IUnknownVftbl*)vtbl = global::WinRT.Interop.IUnknownVftbl.AbiToProjectionVftbl;
            // The function pointer is cast to IntPtr for storage. Native callers read it back as a
            // Stdcall method taking three pointers.
            vtbl[3] = (global::System.IntPtr)(delegate* unmanaged[Stdcall]<global::System.IntPtr, global::System.IntPtr, global::System.IntPtr, int>)&Do_Abi_Invoke;
            AbiToProjectionVftablePtr = (global::System.IntPtr)vtbl;
            global::WinRT.ComWrappersSupport.RegisterDelegateFactory(typeof(global::WinUIEditor.SavePointReachedHandler), CreateRcw);
        }
        private sealed partial class NativeDelegateWrapper
        {
            /// <summary>
            /// Marshaling, the native call and cleanup follow the same order here as in every other
            /// handler: sender, args, call, keep-alive, then sender and args released.
            /// </summary>
            public void Invoke(global::WinUIEditor.Editor sender, global::WinUIEditor.SavePointReachedEventArgs args)
            {
                var thisPtr = _nativeDelegate.ThisPtr;
                global::WinRT.ObjectReferenceValue __sender = default, __args = default;
                try
                {
                    __sender = global::ABI.WinUIEditor.Editor.CreateMarshaler2(sender);
                    __args = global::ABI.WinUIEditor.SavePointReachedEventArgs.CreateMarshaler2(args);
                    global::WinRT.ExceptionHelpers.ThrowExceptionForHR((*(delegate* unmanaged[Stdcall]<global::System.IntPtr, global::System.IntPtr, global::System.IntPtr, int>**)thisPtr)[3](thisPtr, __sender.GetAbi(), __args.GetAbi()));
                    // This protects the native delegate until after the call returns, whatever the
                    // HRESULT turns out to be.
                    global::System.GC.KeepAlive(_nativeDelegate);
                }
                finally
                {
                    global::WinRT.MarshalInspectable<object>.DisposeMarshaler(__sender);
                    global::WinRT.MarshalInspectable<object>.DisposeMarshaler(__args);
                }
            }
        }
    }
    public static unsafe partial class StyleNeededHandler
    {
        /// <summary>
        /// StyleNeededHandler's own Guid.
        /// </summary>
        public static global::System.Guid IID { get; } = new global::System.Guid("8BC4BD8B-B32F-537F-A8A3-2632E0E56F92");
        static StyleNeededHandler()
        {
            var vtbl = (global::System.IntPtr*)global::WinRT.ComWrappersSupport.AllocateVtableMemory(typeof(StyleNeededHandler), sizeof(global::WinRT.Interop.IUnknownVftbl) + sizeof(global::System.IntPtr));
            *(global::WinRT.Interop.IUnknownVftbl*)vtbl = global::WinRT.Interop.IUnknownVftbl.AbiToProjectionVftbl;
            // Slot 3 receives Do_Abi_Invoke, the entry native code reaches when it invokes a
            // managed StyleNeededHandler.
            vtbl[3] = (global::System.IntPtr)(delegate* unmanaged[Stdcall]<global::System.IntPtr, global::System.IntPtr, global::System.IntPtr, int>)&Do_Abi_Invoke;
            AbiToProjectionVftablePtr = (global::System.IntPtr)vtbl;
            global::WinRT.ComWrappersSupport.RegisterDelegateFactory(typeof(global::WinUIEditor.StyleNeededHandler), CreateRcw);
        }
        private sealed partial class NativeDelegateWrapper
        {
            /// <summary>
            /// This passes a StyleNeededEventArgs to the native handler; the call blocks until the
            /// native side returns.
            /// </summary>
            public void Invoke(global::WinUIEditor.Editor sender, global::WinUIEditor.StyleNeededEventArgs args)
            {
                var thisPtr = _nativeDelegate.ThisPtr;
                global::WinRT.ObjectReferenceValue __sender = default, __args = default;
                try
                {
                    __sender = global::ABI.WinUIEditor.Editor.CreateMarshaler2(sender);
                    __args = global::ABI.WinUIEditor.StyleNeededEventArgs.CreateMarshaler2(args);
                    global::WinRT.ExceptionHelpers.ThrowExceptionForHR((*(delegate* unmanaged[Stdcall]<global::System.IntPtr, global::System.IntPtr, global::System.IntPtr, int>**)thisPtr)[3](thisPtr, __sender.GetAbi(), __args.GetAbi()));
                    global::System.GC.KeepAlive(_nativeDelegate);
                }
                finally
                {
                    // Cleanup runs even if marshaling StyleNeededEventArgs threw, in which case
                    // __args is still default.
                    global::WinRT.MarshalInspectable<object>.DisposeMarshaler(__sender);
                    global::WinRT.MarshalInspectable<object>.DisposeMarshaler(__args);
                }
            }
        }
    }
    public static unsafe partial class URIDroppedHandler
    {
        /// <summary>
        /// URIDroppedHandler's own Guid.
        /// </summary>
        public static global::System.Guid IID { get; } = new global::System.Guid("51136D04-7E1B-59D7-AE0D-E76BCE2132EF");
        static URIDroppedHandler()
        {
            var vtbl = (global::System.IntPtr*)global::WinRT.ComWrappersSupport.AllocateVtableMemory(typeof(URIDroppedHandler), sizeof(global::WinRT.Interop.IUnknownVftbl) + sizeof(global::System.IntPtr));
            *(global::WinRT.Interop.IUnknownVftbl*)vtbl = global::WinRT.Interop.IUnknownVftbl.AbiToProjectionVftbl;
            // This is the same four-slot layout as the other handlers, with the IUnknown entries
            // first and Invoke at index 3.
            vtbl[3] = (global::System.IntPtr)(delegate* unmanaged[Stdcall]<global::System.IntPtr, global::System.IntPtr, global::System.IntPtr, int>)&Do_Abi_Invoke;
            AbiToProjectionVftablePtr = (global::System.IntPtr)vtbl;
            global::WinRT.ComWrappersSupport.RegisterDelegateFactory(typeof(global::WinUIEditor.URIDroppedHandler), CreateRcw);
        }
        private sealed partial class NativeDelegateWrapper
        {
            /// <summary>
            /// This forwards a URIDroppedEventArgs along with the sender Editor to the native
            /// delegate.
            /// </summary>
            public void Invoke(global::WinUIEditor.Editor sender, global::WinUIEditor.URIDroppedEventArgs args)
            {
                var thisPtr = _nativeDelegate.ThisPtr;
                global::WinRT.ObjectReferenceValue __sender = default, __args = default;
                try
                {
                    __sender = global::ABI.WinUIEditor.Editor.CreateMarshaler2(sender);
                    __args = global::ABI.WinUIEditor.URIDroppedEventArgs.CreateMarshaler2(args);
                    // GetAbi is evaluated for both marshalers as call arguments, after thisPtr, in
                    // left-to-right order.
                    global::WinRT.ExceptionHelpers.ThrowExceptionForHR((*(delegate* unmanaged[Stdcall]<global::System.IntPtr, global::System.IntPtr, global::System.IntPtr, int>**)thisPtr)[3](thisPtr, __sender.GetAbi(), __args.GetAbi()));
                    global::System.GC.KeepAlive(_nativeDelegate);
                }
                finally
                {
                    global::WinRT.MarshalInspectable<object>.DisposeMarshaler(__sender);
                    global::WinRT.MarshalInspectable<object>.DisposeMarshaler(__args);
                }
            }
        }
    }
    public static unsafe partial class UpdateUIHandler
    {
        /// <summary>
        /// UpdateUIHandler's own Guid.
        /// </summary>
        public static global::System.Guid IID { get; } = new global::System.Guid("2A330BA2-C021-55A8-97D7-E43ACEF86FC3");
        static UpdateUIHandler()
        {
            var vtbl = (global::System.IntPtr*)global::WinRT.ComWrappersSupport.AllocateVtableMemory(typeof(UpdateUIHandler), sizeof(global::WinRT.Interop.IUnknownVftbl) + sizeof(global::System.IntPtr));
            *(global::WinRT.Interop.IUnknownVftbl*)vtbl = global::WinRT.Interop.IUnknownVftbl.AbiToProjectionVftbl;
            // The address stored here stays valid for as long as the table does, because
            // Do_Abi_Invoke is a static method.
            vtbl[3] = (global::System.IntPtr)(delegate* unmanaged[Stdcall]<global::System.IntPtr, global::System.IntPtr, global::System.IntPtr, int>)&Do_Abi_Invoke;
            AbiToProjectionVftablePtr = (global::System.IntPtr)vtbl;
            global::WinRT.ComWrappersSupport.RegisterDelegateFactory(typeof(global::WinUIEditor.UpdateUIHandler), CreateRcw);
        }
        private sealed partial class NativeDelegateWrapper
        {
            /// <summary>
            /// The pattern is the same as the other handlers, with UpdateUIEventArgs as the args
            /// type.
            /// </summary>
            public void Invoke(global::WinUIEditor.Editor sender, global::WinUIEditor.UpdateUIEventArgs args)
            {
                var thisPtr = _nativeDelegate.ThisPtr;
                global::WinRT.ObjectReferenceValue __sender = default, __args = default;
                try
                {
                    __sender = global::ABI.WinUIEditor.Editor.CreateMarshaler2(sender);
                    __args = global::ABI.WinUIEditor.UpdateUIEventArgs.CreateMarshaler2(args);
                    global::WinRT.ExceptionHelpers.ThrowExceptionForHR((*(delegate* unmanaged[Stdcall]<global::System.IntPtr, global::System.IntPtr, global::System.IntPtr, int>**)thisPtr)[3](thisPtr, __sender.GetAbi(), __args.GetAbi()));
                    // The call returns before this line, so keeping _nativeDelegate alive here
                    // covers the whole native call.
                    global::System.GC.KeepAlive(_nativeDelegate);
                }
                finally
                {
                    global::WinRT.MarshalInspectable<object>.DisposeMarshaler(__sender);
                    global::WinRT.MarshalInspectable<object>.DisposeMarshaler(__args);
                }
            }
        }
    }
    public static unsafe partial class UserListSelectionHandler
    {
        /// <summary>
        /// UserListSelectionHandler's own Guid.
        /// </summary>
        public static global::System.Guid IID { get; } = new global::System.Guid("72C21F13-F5B7-5D3D-BA16-E38961030EC2");
        static UserListSelectionHandler()
        {
            var vtbl = (global::System.IntPtr*)global::WinRT.ComWrappersSupport.AllocateVtableMemory(typeof(UserListSelectionHandler), sizeof(global::WinRT.Interop.IUnknownVftbl) + sizeof(global::System.IntPtr));
            *(global::WinRT.Interop.IUnknownVftbl*)vtbl = global::WinRT.Interop.IUnknownVftbl.AbiToProjectionVftbl;
            // Slot 3 is bound to this class's Do_Abi_Invoke with the IntPtr signature.
            vtbl[3] = (global::System.IntPtr)(delegate* unmanaged[Stdcall]<global::System.IntPtr, global::System.IntPtr, global::System.IntPtr, int>)&Do_Abi_Invoke;
            AbiToProjectionVftablePtr = (global::System.IntPtr)vtbl;
            global::WinRT.ComWrappersSupport.RegisterDelegateFactory(typeof(global::WinUIEditor.UserListSelectionHandler), CreateRcw);
        }
        private sealed partial class NativeDelegateWrapper
        {
            /// <summary>
            /// This passes an Editor and a UserListSelectionEventArgs to the native delegate and
            /// throws if it reports failure.
            /// </summary>
            public void Invoke(global::WinUIEditor.Editor sender, global::WinUIEditor.UserListSelectionEventArgs args)
            {
                var thisPtr = _nativeDelegate.ThisPtr;
                global::WinRT.ObjectReferenceValue __sender = default, __args = default;
                try
                {
                    __sender = global::ABI.WinUIEditor.Editor.CreateMarshaler2(sender);
                    __args = global::ABI.WinUIEditor.UserListSelectionEventArgs.CreateMarshaler2(args);
                    global::WinRT.ExceptionHelpers.ThrowExceptionForHR((*(delegate* unmanaged[Stdcall]<global::System.IntPtr, global::System.IntPtr, global::System.IntPtr, int>**)thisPtr)[3](thisPtr, __sender.GetAbi(), __args.GetAbi()));
                    global::System.GC.KeepAlive(_nativeDelegate);
                }
                finally
                {
                    global::WinRT.MarshalInspectable<object>.DisposeMarshaler(__sender);
                    // This releases the args reference taken for the call; the sender was released
                    // just before.
                    global::WinRT.MarshalInspectable<object>.DisposeMarshaler(__args);
                }
            }
        }
    }
    public static unsafe partial class ZoomChangedHandler
    {
        /// <summary>
        /// ZoomChangedHandler's own Guid.
        /// </summary>
        public static global::System.Guid IID { get; } = new global::System.Guid("2145BE57-4359-5071-B24F-401918EF3CF4");
        static ZoomChangedHandler()
        {
            var vtbl = (global::System.IntPtr*)global::WinRT.ComWrappersSupport.AllocateVtableMemory(typeof(ZoomChangedHandler), sizeof(global::WinRT.Interop.IUnknownVftbl) + sizeof(global::System.IntPtr));
            *(global::WinRT.Interop.IUnknownVftbl*)vtbl = global::WinRT.Interop.IUnknownVftbl.AbiToProjectionVftbl;
            // This completes the last table built in this file, in the same layout as all the
            // others.
            vtbl[3] = (global::System.IntPtr)(delegate* unmanaged[Stdcall]<global::System.IntPtr, global::System.IntPtr, global::System.IntPtr, int>)&Do_Abi_Invoke;
            AbiToProjectionVftablePtr = (global::System.IntPtr)vtbl;
            global::WinRT.ComWrappersSupport.RegisterDelegateFactory(typeof(global::WinUIEditor.ZoomChangedHandler), CreateRcw);
        }
        private sealed partial class NativeDelegateWrapper
        {
            /// <summary>
            /// Like every handler here, this returns void and surfaces native failure only as an
            /// exception.
            /// </summary>
            public void Invoke(global::WinUIEditor.Editor sender, global::WinUIEditor.ZoomChangedEventArgs args)
            {
                var thisPtr = _nativeDelegate.ThisPtr;
                global::WinRT.ObjectReferenceValue __sender = default, __args = default;
                try
                {
                    __sender = global::ABI.WinUIEditor.Editor.CreateMarshaler2(sender);
                    __args = global::ABI.WinUIEditor.ZoomChangedEventArgs.CreateMarshaler2(args);
                    // This is the last handler's native call; the argument order is this, sender,
                    // args, and the result is an HRESULT.
                    global::WinRT.ExceptionHelpers.ThrowExceptionForHR((*(delegate* unmanaged[Stdcall]<global::System.IntPtr, global::System.IntPtr, global::System.IntPtr, int>**)thisPtr)[3](thisPtr, __sender.GetAbi(), __args.GetAbi()));
                    global::System.GC.KeepAlive(_nativeDelegate);
                }
                finally
                {
                    global::WinRT.MarshalInspectable<object>.DisposeMarshaler(__sender);
                    // This release ends the lifetime of the args pointer passed to the native
                    // ZoomChangedHandler.
                    global::WinRT.MarshalInspectable<object>.DisposeMarshaler(__args);
                }
            }
        }
    }
}
