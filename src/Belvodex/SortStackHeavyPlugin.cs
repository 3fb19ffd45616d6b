using BepInEx;
using Belvodex.Hot;
using HarmonyLib;

namespace Belvodex;

[BepInPlugin(Id, "Sort and Stack Heavy", Number)]
public class SortStackHeavyPlugin : BaseUnityPlugin
{
    public const string Id = "ralbevik.sortstackheavy";
    public const string Number = "0.1.0";

    private void Awake()
    {
        var host = new HotHost(Logger, new Harmony(Id), Number);
        // A null graphics device means there is no screen, so no inventory screen to patch.
        if (!host.IsDedicatedServer)
            Sort.Load(host);
    }

    // Unity calls this when BepInEx destroys the plug-in, as on a reload.
    private void OnDestroy() => Sort.Unload();
}
