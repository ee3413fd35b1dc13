/*
 * These tests read a command file in which each top-level key is a command name mapping to an
 * object with a Procedures array. They check that procedures come back in array order and that
 * GetBodyType maps a procedure's Type string to a PROCEDURE_BODY_TYPE value.
 */
using CommandInvokerCSharp;
using Xunit;

public class EAPCmdCfgBodyTests
{
    [Fact]
    public void CommandByIdGivesProceduresInOrder()
    {
        var file = new EAPCmdCfgBody();
        file.CreateFromString(@"{""Open"":{""Procedures"":[
            {""Type"":""C++DLL"",""BodyName"":""a.dll"",""ProcedureName"":""First""},
            {""Type"":""Exe"",""ProcedureName"":""Second""}]}}");

        // A command name that is not in the file gives null.
        Assert.Null(file.GetCmdCfgObjectValue("Close"));
        // The list keeps the array order, so "First" stays at index 0 and "Second" at index 1.
        var procedures = file.GetCmdCfgObjectValue("Open").GetCmdCfgObjectListValue("Procedures");

        Assert.Equal(2, procedures.Count);
        Assert.Equal("First", procedures[0].GetStringValue("ProcedureName").Value);
        Assert.Equal("Second", procedures[1].GetStringValue("ProcedureName").Value);
    }

    /// <summary>
    /// "exe" maps to UNKNOWN while "Exe" maps to EXE, so the Type match is case-sensitive, unlike
    /// the case-insensitive getters.
    /// </summary>
    [Theory]
    [InlineData("Script", EAPCmdCfgBody.PROCEDURE_BODY_TYPE.PROCEDURE_BODY_SCRIPT)]
    [InlineData("C++DLL", EAPCmdCfgBody.PROCEDURE_BODY_TYPE.PROCEDURE_BODY_DLL)]
    [InlineData("COM", EAPCmdCfgBody.PROCEDURE_BODY_TYPE.PROCEDURE_BODY_COM)]
    [InlineData("Exe", EAPCmdCfgBody.PROCEDURE_BODY_TYPE.PROCEDURE_BODY_EXE)]
    [InlineData("exe", EAPCmdCfgBody.PROCEDURE_BODY_TYPE.PROCEDURE_BODY_UNKNOWN)]
    internal void GetBodyTypeMapsType(string type, EAPCmdCfgBody.PROCEDURE_BODY_TYPE expected)
    {
        var procedure = new EAPCmdCfgBody();
        procedure.SetStringValue("Type", type);

        Assert.Equal(expected, procedure.GetBodyType());
    }
}
