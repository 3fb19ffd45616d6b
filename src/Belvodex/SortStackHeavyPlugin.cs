using BepInEx;
using Belvodex.Hot;
using HarmonyLib;

namespace Belvodex;

[BepInPlugin(Id, "Sort and Stack Heavy", Version)]
public class SortStackHeavyPlugin : BaseUnityPlugin
{
    public const string Id = "ralbevik.sortstackheavy";
    public const string Version = "0.1.0";

    private void Awake()
    {
        var host = new HotHost(Logger, new Harmony(Id), Version);
        // A null graphics device means there is no screen, so no inventory screen to patch.
        if (!host.IsDedicatedServer)
            Sort.Load(host);
    }

    // Unity calls this when BepInEx destroys the plug-in, as on a reload.
    private void OnDestroy() => Sort.Unload();
}
