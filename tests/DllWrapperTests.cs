/*
 * These tests load the C library libc.so.6 through DllWrapper, bind its strlen export to a
 * delegate, call it, and release the library. They also check that a missing export, library or
 * address yields null or zero rather than an exception. They need a system where libc.so.6 can be
 * loaded.
 */
using System;
using System.Runtime.InteropServices;
using CommonHelperCSharp;
using Xunit;

public class DllWrapperTests
{
    /// <summary>
    /// Cdecl matches the C calling convention, and UIntPtr has the pointer width that size_t has.
    /// </summary>
    [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
    delegate UIntPtr Strlen(string text);

    [Fact]
    public void LoadsCallsAndReleasesLibraryFunction()
    {
        IntPtr libc = DllWrapper.LoadLibrary("libc.so.6");
        Assert.NotEqual(IntPtr.Zero, libc);

        var strlen = (Strlen)DllWrapper.GetFunctionAddress(libc, "strlen", typeof(Strlen));
        // "proof" has 5 characters, so strlen returns 5.
        Assert.Equal(5u, strlen("proof").ToUInt32());
        // A nonzero result from ReleaseLibrary means the release succeeded.
        Assert.NotEqual(0, DllWrapper.ReleaseLibrary(libc));
    }

    [Fact]
    public void MissingExportLibraryOrAddressGiveNothing()
    {
        IntPtr libc = DllWrapper.LoadLibrary("libc.so.6");

        Assert.Null(DllWrapper.GetFunctionAddress(libc, "no_such_function", typeof(Strlen)));
        Assert.Equal(IntPtr.Zero, DllWrapper.LoadLibrary("no_such_library.so"));
        Assert.Null(DllWrapper.GetDelegateFromIntPtr(IntPtr.Zero, typeof(Strlen)));
        DllWrapper.ReleaseLibrary(libc);
    }
}
