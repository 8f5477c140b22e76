/*
 * Wraps LitJson's JsonMapper to turn objects into JSON text and JSON text back into typed objects,
 * after the static constructor registers conversions between long and double.
 */
using LitJson;

namespace ETModel
{
	public static class JsonHelper
    {

        static JsonHelper()
        {
            // These importers let a JSON integer fill a double member and a JSON double fill a
            // long member; the cast to long drops any fraction.
            JsonMapper.RegisterImporter<long, double>(input => (double)input);
            JsonMapper.RegisterImporter<double, long>(input => (long)input);
        }

		public static string ToJson(object obj)
		{
			return JsonMapper.ToJson(obj);
		}
		public static T FromJson<T>(string str)
		{
            return JsonMapper.ToObject<T>(str);
		}

		public static T ToObject<T>(string str)
		{
			return JsonMapper.ToObject<T>(str);
		}
	}
}
