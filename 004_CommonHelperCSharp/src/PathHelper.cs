using System;
using System.IO;

namespace CommonHelperCSharp
{
    /// <summary>
    /// Get the release / debug environment file path, adapting SYDATO CAD environment, and CAD 2D software.
    /// </summary>
    public class PathHelper
    {
        string m_CADCfgPath = string.Empty;//Relative path of SYDATO config: top/config/Cfg/languages
        string m_SYDATOPath = string.Empty;//Relative path of SYDATO install directory.

        public PathHelper()
        {
            // The field is always empty when the constructor runs, so the install root is always
            // derived here.
            if (m_SYDATOPath == string.Empty)
            {
                // The install root is the parent of the common desktop folder plus SYDATO; for
                // example, C:\Users\Public\Desktop becomes C:\Users\Public\SYDATO.
                m_SYDATOPath = Environment.GetFolderPath(Environment.SpecialFolder.CommonDesktopDirectory);
                GetParentPath(ref m_SYDATOPath, 1);
                m_SYDATOPath = m_SYDATOPath + "\\SYDATO";
            }
        }

        /// <summary>
        /// Get cad 2d config path.
        /// </summary>
        /// <param name="_appName">Sub-folder name within top/config/Cfg/languages/.../</param>
        /// <returns></returns>
        public string GetCADCfgPath(string _appName)
        {
            string path = "";

            // The culture-specific folder is cached after the first call; a cached path gets the
            // same existence check as below.
            if (m_CADCfgPath != string.Empty)
            {
                path = m_CADCfgPath + "\\" + _appName;
                return Directory.Exists(path) ? path : "";
            }
            GetReleaseConfigPath(ref path);

            System.Globalization.CultureInfo globalLanguage = System.Globalization.CultureInfo.CurrentCulture;
            // The culture name, such as "en-US", picks the language sub-folder of cfg.
            m_CADCfgPath = path + "\\" + globalLanguage.Name;

            path = m_CADCfgPath + "\\" + _appName;//Sub-folder name within top/config/Cfg/languages/.../config
            // An empty string, not null, tells the caller the application folder is missing.
            if (!Directory.Exists(path))
                path = "";

            return path;
        }

        public static string GetCADCfgLogPath()
        {
            string path = Environment.GetFolderPath(Environment.SpecialFolder.CommonDesktopDirectory);
            GetParentPath(ref path, 1);
            // Unlike the constructor, this uses "Sydato" in mixed case; Windows paths are
            // case-insensitive, so both point at the same folder.
            path += "\\Sydato\\SYDATO CAD\\log";
            return path;
        }

        public string GetFilePathFromEnv(string _strFileName)
        {
            // Only the machine-level PATH is read; user PATH entries are not searched.
            string gettedPath = Environment.GetEnvironmentVariable("path", EnvironmentVariableTarget.Machine);
            // The trailing separator makes the last entry end with ';', so the loop also visits
            // it.
            gettedPath += ";";

            string subPath = string.Empty;
            int index = gettedPath.IndexOf(';');
            while (index != -1)
            {
                subPath = gettedPath.Substring(0, index);
                gettedPath = gettedPath.Substring(index + 1);
                // A separator is added only when the entry does not already end with one; an empty
                // entry turns into a lookup of "\name" at the root of the current drive.
                if (subPath.LastIndexOf('\\') != subPath.Length - 1)
                    subPath += "\\";

                subPath += _strFileName;
                // The first matching folder in PATH order wins.
                if (File.Exists(subPath))
                    return subPath;

                index = gettedPath.IndexOf(';');
            }
            return "";
        }

        /// <summary>
        /// Get release environment file path.
        /// </summary>
        /// <param name="_path"></param>
        private void GetReleaseConfigPath(ref string _path)
        {
            _path = m_SYDATOPath;
            _path = _path + "\\SYDATO CAD\\cfg";
        }

        /// <summary>
        /// Get debug environment file path.
        /// </summary>
        /// <param name="_path"></param>
        private void GetDebugConfigPath(ref string _path)
        {
            _path = @"N:\CADIntegration\CADAddOn\config\Cfg";
        }

        /// <summary>
        /// Get the parent path of current full path.
        /// </summary>
        /// <param name="_path"></param>
        /// <param name="_level"></param>
        private static void GetParentPath(ref string _path, int _level)
        {
            DirectoryInfo dirInfo = new DirectoryInfo(_path);
            while (_level != 0)
            {
                --_level;
                // Each step goes up one folder; GetParent returns null at a drive root, which
                // would make FullName throw.
                dirInfo = Directory.GetParent(dirInfo.FullName);
            }

            _path = dirInfo.FullName;
        }
    }
}
