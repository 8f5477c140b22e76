// The start: does Unity's part of a boot and no more. It serves the content built from the example
// hot-fix on the loopback port the shipped GlobalProto names, creates the boot scene's Init object,
// steps frames until the boot is Ready or Failed, then ten more, and sends the host's quit.
using System;
using System.IO;
using System.IO.Compression;
using System.Threading;
using ETModel;
using UnityEngine;

string root = AppContext.BaseDirectory;
EngineHost.DataRoot = Path.Combine(root, "data");

// The content: code.assetbundle holding the hot-fix DLL, and Version.txt listing it with its MD5.
string cdn = Path.Combine(root, "cdn");
string dir = Path.Combine(cdn, "PC", "StreamingAssets");
Directory.CreateDirectory(dir);
string bundle = Path.Combine(dir, "code.assetbundle");
using (ZipArchive zip = new ZipArchive(File.Create(bundle), ZipArchiveMode.Create))
{
    ZipArchiveEntry entry = zip.CreateEntry("Hotfix.dll.bytes");
    entry.LastWriteTime = new DateTimeOffset(2000, 1, 1, 0, 0, 0, TimeSpan.Zero);
    using (Stream stream = entry.Open())
    {
        stream.Write(File.ReadAllBytes(Path.Combine(root, "Hotfix.dll")));
    }
}
string md5 = MD5Helper.CalculateFileMD5(bundle);
VersionConfig version = new VersionConfig { Version = md5.Substring(0, 8) };
version.FileInfoDict["code.assetbundle"] = new FileVersionInfo { File = "code.assetbundle", MD5 = md5, Size = new FileInfo(bundle).Length };
version.CalculateTotalSize();
File.WriteAllText(Path.Combine(dir, "Version.txt"), JsonHelper.ToJson(version));

GlobalProto proto = JsonHelper.FromJson<GlobalProto>(ConfigHelper.GetGlobal());
using (new ContentServer.CdnServer(cdn, new Uri(proto.AssetBundleServerUrl).Port).Start())
{
    new GameObject("Init").AddComponent<Init>();
    DateTime deadline = DateTime.Now.AddSeconds(30);
    while (Init.instance == null || Init.instance.BootStage != BootStage.Ready && Init.instance.BootStage != BootStage.Failed && DateTime.Now < deadline)
    {
        EngineHost.Step();
        Thread.Sleep(10);
    }
    Console.WriteLine("Boot stage: " + Init.instance.BootStage);
}
// A few more frames with the hot-fix hooked, so its quit line counts the frames Init forwarded.
for (int i = 0; i < 10; i++)
{
    EngineHost.Step();
}
EngineHost.SendApplicationQuit();
