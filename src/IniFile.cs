/*
 * Reads string values from an INI file through the Win32 profile API.
 */
using System.IO;
using System.Runtime.InteropServices;
using System.Text;

// Class for reading from .ini file
public class IniFile
{
    private readonly string filePath;

    [DllImport("kernel32.dll", CharSet = CharSet.Unicode)]
    private static extern int GetPrivateProfileString(string section, string key, string defaultValue, StringBuilder buffer, int size, string filePath);

    public IniFile(string filePath)
    {
        // The Win32 call would look for a bare file name in the Windows directory, so the path is
        // resolved against the current directory here.
        this.filePath = Path.GetFullPath(filePath);
    }

    public string Read(string key, string section = null)
    {
        StringBuilder sb = new StringBuilder(255);
        // A missing key gives an empty string. With no section given, "config.ini" is read under
        // the section "config".
        GetPrivateProfileString(section ?? Path.GetFileNameWithoutExtension(filePath), key, string.Empty, sb, sb.Capacity, filePath);
        return sb.ToString();
    }
}
