using System;
using System.Runtime.InteropServices;

namespace CommonHelperCSharp
{
    /// <summary>
    /// Dll wrapper, including dll loading, delegating, unloading, and error operation.
    /// </summary>
    public class DllWrapper
    {
        #region - POWERS PINVOKE STACK -
        /////////////////////////////////////////////////////////////////////////////////////////////
        ///////////////////////////////////PINVOKE API CALL/////////////////////////////////////////
        /// <summary>
        /// Get error code or the failed operation.
        /// </summary>
        /// <returns></returns>
        [DllImport("kernel32.dll", EntryPoint = "GetLastError")]
        public static extern uint GetLastError();

        /// <summary>
        /// Load dynamic link library.
        /// </summary>
        /// <param name="lpFileName">Library full path.</param>
        /// <param name="hReservedNull">null</param>
        /// <param name="dwFlags">Switch used for determing the loading method.</param>
        /// <returns></returns>
        [DllImport("kernel32.dll", EntryPoint = "LoadLibraryEx", SetLastError = true)]
        static extern IntPtr LoadLibraryEx(String lpFileName, IntPtr hReservedNull, LoadLibraryFlags dwFlags);

        /// <summary>
        /// Load dynamic link library.
        /// </summary>
        /// <param name="lpFileName">Library full path.</param>
        /// <returns></returns>
        [DllImport("kernel32.dll", EntryPoint = "LoadLibrary", SetLastError = true)]
        static extern IntPtr LoadLibraryv(String lpFileName);

        /// <summary>
        /// 遍历指定模块中的入口点表，查找符合给定字符串的入口点
        /// 1, return null —— 说明本地dll中没有名称与 funcname 完全匹配的入口点；
        /// 2, return NULL，GetLastError() != MOBJECT_NOT_FOUND —— 说明本地dll模块句柄未知
        /// </summary>
        /// <param name="handle">指定模块的句柄</param>
        /// <param name="funcname">函数名</param>
        /// <returns>
        /// 如果函数调用成功，则返回值是 DLL 里那个输出函数的入口地址；
        /// 如果函数调用失败，则返回值为 IntPtr.Zero
        /// </returns>
        [DllImport("Kernel32.dll", EntryPoint = "GetProcAddress", SetLastError = true)]
        public extern static IntPtr GetProcAddress(IntPtr handle, String funcname);

        /// <summary>
        /// 释放由先前调用 LoadLibrary 或 GetModuleHandle 函数而装入的动态链接库 (DLL) 模块，从而减少模块的引用计数。
        /// 当模块的引用计数达到零时，该模块将从进程的地址空间中卸载，且模块句柄无效。
        /// </summary>
        /// <param name="handle">模块句柄</param>
        /// <returns>
        /// 如果函数调用成功，则返回值为非零；
        /// 如果函数调用失败，则返回值为零。
        /// </returns>
        [DllImport("Kernel32.dll", EntryPoint = "FreeLibrary", SetLastError = true)]
        static extern int FreeLibrary(IntPtr handle);
        /////////////////////////////////////////////////////////////////////////////////////////////
        ///////////////////////////////////POWERS PINVOKE STACK END/////////////////////////////////
        #endregion

        /// <summary>
        /// Get function delgate.
        /// </summary>
        /// <param name="dllModule">Dll handle.</param>
        /// <param name="functionName">Function name.</param>
        /// <param name="t">Function format delegate.</param>
        /// <returns></returns>
        public static System.Delegate GetFunctionAddress
            (IntPtr dllModule, string functionName, Type t)
        {
            // A zero address means the export was not found or the module handle is not valid;
            // callers get null instead of an exception.
            IntPtr address = GetProcAddress(dllModule, functionName);
            if (address == IntPtr.Zero)
            {
                // The error code is read right after the failed lookup so a later API call cannot
                // overwrite it, but it is not passed on to the caller.
                UInt32 lastErr = GetLastError();
                return null;
            }

            // The delegate type t must match the native signature and calling convention, or the
            // call corrupts the stack.
            return System.Runtime.InteropServices.Marshal.
                        GetDelegateForFunctionPointer(address, t);
        }

        ////////////////////////////////////////////////////////////////////////////////////////////////////////////
        /// <summary>
        /// Get delegate with function address.
        /// </summary>
        /// <param name="address"></param>
        /// <param name="t"></param>
        /// <returns></returns>
        public static System.Delegate GetDelegateFromIntPtr(IntPtr address, Type t)
        {
            // A null pointer is turned into a null delegate, so callers must check the result
            // before invoking.
            if (address == IntPtr.Zero)
                return null;

            return System.Runtime.InteropServices.Marshal.GetDelegateForFunctionPointer(address, t);
        }

        ////////////////////////////////////////////////////////////////////////////////////////////////////////////
        /// <summary>
        /// Get delegate with function address.
        /// </summary>
        /// <param name="address"></param>
        /// <param name="t"></param>
        /// <returns></returns>
        public static System.Delegate GetDelegateFromIntPtr(Int32 address, Type t)
        {
            // This overload only carries 32-bit addresses; in a 64-bit process a pointer above the
            // 32-bit range cannot be passed here.
            if (address == 0)
                return null;

            return System.Runtime.InteropServices.Marshal.GetDelegateForFunctionPointer(new IntPtr(address), t);
        }

        ////////////////////////////////////////////////////////////////////////////////////////////////////////////
        /// <summary>
        /// Load dynamic library.
        /// </summary>
        /// <param name="lpFileName">Library full path.</param>
        /// <returns>Library handle.</returns>
        public static IntPtr LoadLibrary(string lpFileName)
        {
            IntPtr hReserverd = IntPtr.Zero;
            // With this flag the dependencies of the library are searched for starting in the
            // library's own folder rather than the caller's folder, which needs a full path in
            // lpFileName.
            LoadLibraryFlags ldlFlag = LoadLibraryFlags.LOAD_WITH_ALTERED_SEARCH_PATH;
            IntPtr addr = LoadLibraryEx(lpFileName, hReserverd, ldlFlag);
            // The error code is read but not returned; on failure the caller only sees
            // IntPtr.Zero.
            UInt32 errNo = GetLastError();

            return addr;
        }

        ////////////////////////////////////////////////////////////////////////////////////////////////////////////
        /// <summary>
        /// Unload dynamic library.
        /// </summary>
        /// <param name="handle"></param>
        /// <returns></returns>
        public static int ReleaseLibrary(IntPtr handle)
        {
            return FreeLibrary(handle);
        }
    }
}
