// Stand-in for the ShareSDK plugin (cn.sharesdk.unity3d): Authorize answers the auth handler with
// the account of that platform from ShareSDK.json, or a failure when there is none. No sign-in
// service is reached.
using System.Collections;
using System.IO;
using System.Text.Json;
using UnityEngine;

namespace cn.sharesdk.unity3d
{
    public enum PlatformType { SinaWeibo = 1, QQ = 24, WeChat = 22 }
    public enum ResponseState { Begin, Success, Fail, Cancel }

    public class ShareSDK : MonoBehaviour
    {
        public delegate void EventHandler(int reqID, ResponseState state, PlatformType type, Hashtable data);

        public EventHandler authHandler;
        int reqID;

        public int Authorize(PlatformType platform)
        {
            reqID++;
            var data = new Hashtable();
            using (Stream s = typeof(ShareSDK).Assembly.GetManifestResourceStream("ShareSDK.json"))
            {
                JsonElement accounts = JsonDocument.Parse(s).RootElement;
                if (accounts.TryGetProperty(platform.ToString(), out JsonElement account))
                    foreach (JsonProperty p in account.EnumerateObject()) data[p.Name] = p.Value.GetString();
            }
            if (authHandler != null) authHandler(reqID, data.Count > 0 ? ResponseState.Success : ResponseState.Fail, platform, data);
            return reqID;
        }
    }
}
