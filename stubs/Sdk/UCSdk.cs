// Stand-in for the UC (九游) channel SDK: SDKUnityCore and its MiniJSON (the keys, SDKUnityProtocolKeys, are the game's own) (UCMiniJSON.Json).
// There is no channel behind it: init and exit do nothing, and pay never pays (no success message is ever sent).
using System.Text.Json;

public class SDKUnityCore
{
    public static void init(string json) { }
    public static void pay(string json) { UnityEngine.Debug.Log("UC pay: not paid"); }
    public static void exitSDK() { }
}

namespace UCMiniJSON
{
    public static class Json
    {
        public static string Serialize(object obj) { return JsonSerializer.Serialize(obj); }
    }
}
