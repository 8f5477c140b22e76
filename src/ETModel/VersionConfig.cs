/*
 * Plain data holders: VersionConfig maps keys to FileVersionInfo records holding a file name, an
 * MD5 and a size, and sums their sizes. Two other simple field-only types sit alongside it.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace ETModel
{
    public class FileEditInfo
    {
        public string RefrshPath;
    }

    /// <summary>
    /// 比较文件完整性
    /// </summary>
    public class FileVersionInfo
    {
        public string File;
        public string MD5;
        public long Size;
    }

    public class VersionConfig: Object
    {
        public string Version;
        public long TotalSize;
        public Dictionary<string, FileVersionInfo> FileInfoDict = new Dictionary<string, FileVersionInfo>();

        /// <summary>
        /// Adds each entry's Size onto the current TotalSize. On a fresh object with files of 100
        /// and 250, TotalSize becomes 350.
        /// </summary>
        public void CalculateTotalSize()
        {
            foreach (FileVersionInfo fileVersionInfo in FileInfoDict.Values)
            {
                TotalSize += fileVersionInfo.Size;
            }
        }
    }

    public class IngotShopInfo
    {
        public string name;
        public string subject;
        public int total_amount;
        public int sycee_amount;
        public string pay_type;
        public string body;
    }
    

}
