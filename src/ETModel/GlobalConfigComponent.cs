/*
 * Loads global settings from JSON and shares them through a static Instance that is set when Awake
 * runs.
 */
namespace ETModel
{
    public class GlobalProto
    {
        public string AssetBundleServerUrl;
        public string Address;

        public string GetUrl()
        {
            // The platform folder is appended directly, so AssetBundleServerUrl must already end
            // with a path separator.
            var url = $"{this.AssetBundleServerUrl}PC/";
            Log.Debug(url);
            return url;
        }
    }

    public class GlobalConfigComponent: Component, IAwake
    {
        public static GlobalConfigComponent Instance;

        public GlobalProto GlobalProto;

        public void Awake()
        {
            Instance = this;
            this.GlobalProto = JsonHelper.FromJson<GlobalProto>(ConfigHelper.GetGlobal());
        }
    }
}
