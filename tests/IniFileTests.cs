/*
 * Xunit tests fix what IniFile.Read must return: values from the named section, the file name as
 * default section, and an empty string for absent keys.
 */
using System.IO;
using Xunit;

public class IniFileTests
{
    private static string Write(string name, string text)
    {
        // Each call writes into its own new temporary directory.
        string path = Path.Combine(Directory.CreateTempSubdirectory().FullName, name);
        File.WriteAllText(path, text);
        return path;
    }

    [Fact]
    public void ReadsTheWindowsSettings()
    {
        string path = Write("config.ini", "[Other]\nDomain=wrong.example\n[Settings]\nEdgePath=C:\\Edge\nDomain=erptest.example\n");
        // A bare file name is passed below, so it must resolve against the current directory.
        Directory.SetCurrentDirectory(Path.GetDirectoryName(path));
        IniFile iniFile = new IniFile("config.ini");

        Assert.Equal("C:\\Edge", iniFile.Read("EdgePath", "Settings"));
        Assert.Equal("erptest.example", iniFile.Read("Domain", "Settings"));
    }

    [Fact]
    public void MissingSectionIsTheFileName()
    {
        string path = Write("config.ini", "[config]\nDomain=erptest.example\n");

        // With no section given, "config", the file name without extension, is read.
        Assert.Equal("erptest.example", new IniFile(path).Read("Domain"));
    }

    [Fact]
    public void MissingKeyReadsEmpty()
    {
        string path = Write("config.ini", "[Settings]\nDomain=erptest.example\n");

        Assert.Equal(string.Empty, new IniFile(path).Read("EdgePath", "Settings"));
    }
}
