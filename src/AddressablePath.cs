using System;

/// <summary>
/// Addressable 资源路径统一管理
/// 所有远程地址集中编写，不应在其他脚本中硬编码路径
/// </summary>
public class AddressablePath
{
    /// <summary>
    /// 远程资源加载路径（加载路径变量管理）
    /// - 编辑器 Play Mode：始终使用本地，不受此值影响
    /// - Player 只能用一个：启动时从 ue.txt 读取后赋值
    /// </summary>
    public static string RemoteLoadPath
    {
        get { return _remoteLoadPath; }
        set { _remoteLoadPath = value; }
    }

    /// <summary>
    /// 编辑器服务器 Bundle 目录名（StreamingAssets/ServerData/）
    /// </summary>
    public static string ServerBuild = "ServerData";

    // 加载路径，由 ue.txt 或 异步获取底层获取赋值
    private static string _remoteLoadPath = "";

    /// <summary>
    /// 根据 ue.txt 的基础 URL 更新远程加载路径
    /// </summary>
    public static void InitFromBaseUrl(string baseUrl)
    {
        if (!baseUrl.EndsWith("/")) baseUrl += "/";
        _remoteLoadPath = baseUrl + GetPlatformFolder();
        UnityEngine.Debug.Log(
            "[AddressablePath] RemoteLoadPath set to: " + _remoteLoadPath);
    }

    private static string GetPlatformFolder()
    {
#if UNITY_IOS
        return "ios_堡垒/StreamingAssets/iOS";
#elif UNITY_ANDROID
        return "android_安卓/StreamingAssets/Android";
#else
        return "PC/StreamingAssets";
#endif
    }
}
