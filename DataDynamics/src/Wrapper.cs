using System;
using System.Runtime.InteropServices;

namespace DataDynamics
{
    /// <summary>
    /// Calls a native entry point that takes no arguments and returns an HRESULT, such as a
    /// module's DllRegisterServer or DllUnregisterServer.
    /// </summary>
    public class Wrapper
    {
        [UnmanagedFunctionPointer(CallingConvention.StdCall)]
        private delegate int EntryPoint();

        internal static int CallEntryPoint(IntPtr fcnPtr)
        {
            EntryPoint entryPoint = (EntryPoint) Marshal.GetDelegateForFunctionPointer(fcnPtr, typeof(EntryPoint));
            return entryPoint();
        }
    }
}
