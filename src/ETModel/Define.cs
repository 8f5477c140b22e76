namespace ETModel
{
    /// <summary>
    /// 游戏设置相关脚本
    /// </summary>
    public static class Define
    {
        /// <summary>
        /// Platform name strings. IsAsync selects asynchronous loading, and IsShowServer shows the
        /// server list and UI modules.
        /// </summary>
        public static string AndroidPlatfrom = "android";
        public static string IOSPlatfrom = "ios";
        /// <summary>
        /// 是否异步加载
        /// </summary>
        public static bool IsAsync = true;
        /// <summary>
        /// true 是显示服务器地址列表、UI模块、BattleUi模块
        /// </summary>
        public static bool IsShowServer = true;
    }
}
