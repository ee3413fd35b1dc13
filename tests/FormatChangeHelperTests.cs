/*
 * This test checks that StringToUtf8 fills an unmanaged buffer with UTF-8 bytes and reports its
 * size, and that IntPtr2String reads it back. The caller frees each buffer with FreeHGlobal.
 */
using System;
using System.Runtime.InteropServices;
using System.Text;
using CommonHelperCSharp;
using Xunit;

public class FormatChangeHelperTests
{
    [Fact]
    public void StringToUtf8CountsBytesAndReadsBack()
    {
        FormatChangeHelper.StringToUtf8("grüß", out IntPtr buffer, out int size);
        var bytes = new byte[size];
        Marshal.Copy(buffer, bytes, 0, size);
        Marshal.FreeHGlobal(buffer);

        // "grüß" has 4 characters, but ü and ß take 2 bytes each in UTF-8, so 1+1+2+2 gives 6
        // bytes.
        Assert.Equal(6, size);
        Assert.Equal(Encoding.UTF8.GetBytes("grüß"), bytes);

        FormatChangeHelper.StringToUtf8("text\0", out buffer, out size);
        // The embedded "\0" ends the string read back, so only "text" returns.
        Assert.Equal("text", FormatChangeHelper.IntPtr2String(buffer));
        Marshal.FreeHGlobal(buffer);
    }
}
