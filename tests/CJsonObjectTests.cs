/*
 * These xUnit tests cover CJsonObject: parsing from a string or a file, typed setters and getters,
 * removal, merge, clone, and behaviour on missing keys or non-object input. Each test builds its
 * own documents, so no state is shared between tests. The scalar and string-list getters return a
 * KeyValuePair whose Key reports whether the member was found and whose Value holds the result.
 * The object getters return the object itself, which is null or empty when the key is absent.
 * Lookups ignore case unless a false flag asks for an exact match.
 */
using System;
using System.Collections.Generic;
using System.IO;
using JsonObjectCSharp;
using Xunit;

public class CJsonObjectTests
{
    [Fact]
    public void ReadsDocumentFromString()
    {
        var doc = new CJsonObject();
        doc.CreateFromString("{\"Name\":\"part\",\"Count\":3}");

        // Comparing the whole pair checks both parts: the found flag is true and the value is
        // "part".
        Assert.Equal(new KeyValuePair<bool, string>(true, "part"), doc.GetStringValue("Name"));
        Assert.Equal(3, doc.GetLongValue("Count").Value);
    }

    [Fact]
    public void SetValuesReadBackByKind()
    {
        var doc = new CJsonObject();
        var child = new CJsonObject();
        child.SetStringValue("Id", "c1");
        doc.SetStringValue("Name", "part");
        doc.SetBoolValue("Visible", true);
        // 1L << 40 is 1099511627776, which is beyond the int range, so this value only reads back
        // intact if it is stored as a 64-bit number.
        doc.SetLongValue("Count", 1L << 40);
        doc.SetStringListValue("Tags", new List<string> { "a", "b" });
        doc.SetStringListValue("Tags", new List<string> { "c" });
        doc.SetObjectValue("Child", child);
        doc.SetObjectListVaule("Children", new List<CJsonObject> { child, child });

        Assert.Equal("part", doc.GetStringValue("Name").Value);
        Assert.True(doc.GetBoolValue("Visible").Value);
        Assert.Equal(1L << 40, doc.GetLongValue("Count").Value);
        Assert.Equal(new List<string> { "c" }, doc.GetStringListValue("Tags").Value);
        Assert.Equal("c1", doc.GetObjectValue<CJsonObject>("Child").GetStringValue("Id").Value);
        var children = doc.GetObjectListValue<CJsonObject>("Children");
        Assert.Equal(2, children.Count);
        Assert.Equal("c1", children[1].GetStringValue("Id").Value);
    }

    [Fact]
    public void LookupsIgnoreCase()
    {
        var doc = new CJsonObject();
        // The keys are written in one case and read in another on the lines below, which shows the
        // default lookup ignores case.
        doc.CreateFromString("{\"Name\":\"part\",\"Flag\":true,\"Tags\":[\"a\"],\"Child\":{}}");

        Assert.Equal("part", doc.GetStringValue("NAME").Value);
        Assert.True(doc.GetBoolValue("flag").Value);
        Assert.Single(doc.GetStringListValue("tags").Value);
        Assert.NotNull(doc.GetObjectValue<CJsonObject>("CHILD"));
    }

    [Fact]
    public void RemoveMemberAndIsExistWithAndWithoutCase()
    {
        var doc = new CJsonObject();
        doc.CreateFromString("{\"Name\":1,\"Other\":2}");

        Assert.True(doc.IsExist("name"));
        // Passing false requires an exact-case match, so "name" is not found even though "Name"
        // exists.
        Assert.False(doc.IsExist("name", false));
        Assert.False(doc.RemoveMember("name", false));
        // The default removal ignores case, so "name" removes "Name" and reports true.
        Assert.True(doc.RemoveMember("name"));
        Assert.False(doc.IsExist("Name"));
        Assert.True(doc.RemoveMember("Other", false));
        Assert.Empty(doc.GetAllKeys());
    }

    [Fact]
    public void SaveFileThenCreateFromFileGivesSameDocument()
    {
        var doc = new CJsonObject();
        doc.CreateFromString("{\"Name\":\"part\",\"List\":[1,2],\"Child\":{\"x\":true}}");
        // GetTempFileName creates the file, and the finally block deletes it even when an assert
        // fails.
        string path = Path.GetTempFileName();
        try
        {
            doc.SaveFile(path);
            var read = new CJsonObject();
            read.CreateFromFile(path);
            // Comparing the serialised text of both documents checks that the nested object and
            // array survive the round trip.
            Assert.Equal(doc.ToJson(), read.ToJson());
        }
        finally
        {
            File.Delete(path);
        }
    }

    [Fact]
    public void MergeOverwritesValuesAndUnionsArrays()
    {
        var target = new CJsonObject();
        target.CreateFromString("{\"x\":1,\"y\":1,\"list\":[1,2]}");
        var source = new CJsonObject();
        source.CreateFromString("{\"x\":2,\"list\":[2,3]}");

        // Scalar x takes the source's 2 and y, which the source lacks, keeps 1. The arrays [1,2]
        // and [2,3] unite to 1,2,3 with the shared 2 kept once, and the numbers read back as
        // strings.
        target.Merge(source);

        Assert.Equal(2, target.GetLongValue("x").Value);
        Assert.Equal(1, target.GetLongValue("y").Value);
        Assert.Equal(new List<string> { "1", "2", "3" }, target.GetStringListValue("list").Value);
    }

    [Fact]
    public void CloneLeavesTargetWithOnlySourceKeys()
    {
        var source = new CJsonObject();
        source.CreateFromString("{\"a\":1}");
        var target = new CJsonObject();
        target.CreateFromString("{\"b\":2}");

        // target is passed by ref; afterwards its own key "b" is gone and only the source's "a"
        // remains.
        source.Clone(ref target);

        Assert.Equal(new List<string> { "a" }, target.GetAllKeys());
    }

    [Fact]
    public void MissingKeyGivesFalseNullOrEmpty()
    {
        var doc = new CJsonObject();

        // On a missing key each pair getter reports false, the object getter gives null, and the
        // object-list getter gives an empty list rather than null.
        Assert.False(doc.GetStringValue("none").Key);
        Assert.False(doc.GetBoolValue("none").Key);
        Assert.False(doc.GetLongValue("none").Key);
        Assert.False(doc.GetStringListValue("none").Key);
        Assert.Null(doc.GetObjectValue<CJsonObject>("none"));
        Assert.Empty(doc.GetObjectListValue<CJsonObject>("none"));
    }

    [Fact]
    public void CreateFromStringOfArrayThrows()
    {
        // A top-level array is not accepted as a document root and gives InvalidCastException.
        Assert.Throws<InvalidCastException>(() => new CJsonObject().CreateFromString("[1,2]"));
    }
}
