/*
 * Registers or unregisters a COM server DLL in-process. Each method loads the library, looks up
 * its exported DllRegisterServer or DllUnregisterServer, calls it through Wrapper.CallEntryPoint
 * and then unloads the library. Both methods throw ApplicationException with a message from
 * Resources when the library can't be loaded or the export is missing.
 */
using System;
using System.Runtime.InteropServices;
using System.Security;
using DataDynamics.Globalization;

namespace DataDynamics
{
    /// <summary>
    /// A helper class
    /// </summary>
    public class RegSvr
    {
        /// <summary>
        /// LoadLibrary KERNEL32
        /// </summary>
        [DllImport("Kernel32.dll", SetLastError=true)]
        [SuppressUnmanagedCodeSecurity]
        private static extern IntPtr LoadLibrary(string activeXPath);

        /// <summary>
        /// GetProcAddress KERNEL32
        /// </summary>
        [DllImport("Kernel32.dll", SetLastError = true)]
        [SuppressUnmanagedCodeSecurity]
        private static extern IntPtr GetProcAddress(IntPtr library, string procName);
       
        /// <summary>
        /// FreeLibrary KERNEL32
        /// </summary>
        [DllImport("Kernel32.dll", SetLastError = true)]
        [SuppressUnmanagedCodeSecurity]
        [return : MarshalAs(UnmanagedType.Bool)]
        private static extern bool FreeLibrary(IntPtr library);

        internal static void Register(string path)
        {
            // LoadLibrary returns IntPtr.Zero for any load failure, such as a missing file, a bad
            // image or a missing dependency, and each of these gets the same file-not-found
            // message.
            IntPtr lib=LoadLibrary(path);
            if (lib==IntPtr.Zero)
                throw new ApplicationException(string.Format(Resources.GetString("FileNotFound","File not found {0}"),path));

            // The try begins only after a successful load, so the finally block never frees a null
            // handle.
            try
            {
                IntPtr fcnPtr=GetProcAddress(lib,"DllRegisterServer");            
                if (fcnPtr==IntPtr.Zero)
                    throw new ApplicationException(string.Format(Resources.GetString("FunctionNotFound","Function not found {0}"),"DllRegisterServer"));

                Wrapper.CallEntryPoint(fcnPtr);
            }
            finally
            {
                // Runs even when the export lookup throws or the entry point call fails, so the
                // library is unloaded on every path after a successful load.
                FreeLibrary(lib);
            }
        }

        /// <summary>
        /// Same sequence as Register, but it calls the DllUnregisterServer export.
        /// </summary>
        internal static void Unregister(string path)
        {
            IntPtr lib=LoadLibrary(path);

            if (lib==IntPtr.Zero)
                throw new ApplicationException(string.Format(Resources.GetString("FileNotFound","File not found {0}"),path));

            try
            {
                IntPtr fcnPtr=GetProcAddress(lib,"DllUnregisterServer");

                if (fcnPtr==IntPtr.Zero)
                    throw new ApplicationException(string.Format(Resources.GetString("FunctionNotFound","Function not found {0}"),"DllUnregisterServer"));

                Wrapper.CallEntryPoint(fcnPtr);
            }
            finally
            {
                FreeLibrary(lib);
            }
        }
    }
}
