/*
 * These tests check how FileAnalyser splits Windows backslash paths into a suffix and a file name,
 * with or without the suffix.
 */
using CommonHelperCSharp;
using Xunit;

public class FileAnalyserTests
{
    [Fact]
    public void SplitsSuffixAndName()
    {
        Assert.Equal("log", FileAnalyser.GetPostAffix(@"C:\a\1.log"));
        Assert.Equal("1.log", FileAnalyser.GetFileName(@"C:\a\1.log"));
        // With true the suffix and its dot are dropped.
        Assert.Equal("1", FileAnalyser.GetFileName(@"C:\a\1.log", true));
    }

    [Fact]
    public void DotInFolderNameIsNotSuffix()
    {
        // A dot that appears only in a folder name is not treated as a suffix.
        Assert.Equal("name", FileAnalyser.GetFileName(@"C:\a.b\name", true));
    }
}
