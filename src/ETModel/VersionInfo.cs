/*
 * Plain data holder for a server URL, two version strings and a list of file names, initialised
 * empty.
 */
using System.Collections.Generic;

namespace ETModel
{
    /// <summary>
    ///     保存所有文件
    /// </summary>
    public class VersionInfo
    {
        public string serverUrl;
        public string apkVersion;
        public string abResVersion;
        public List<string> Files { get; set; }=new List<string>();
    }
}
