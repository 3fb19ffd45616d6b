/*
 * Checks HotHost, built with a test log, a Harmony instance and "0": ReadAsset returns the bytes
 * of a file in the built assembly's folder, and UnregisterRpc removes routed RPCs by name.
 */
using System.Text;
using Belvodex.Hot;
using BepInEx.Logging;
using HarmonyLib;

public class HostTests
{
    private readonly HotHost host = new(new ManualLogSource("test"), new Harmony("test"), "0");

    [Fact]
    public void ReadAssetReadsAFileBesideTheDll()
    {
        File.WriteAllText(Path.Combine(Path.GetDirectoryName(typeof(HotHost).Assembly.Location), "asset.txt"), "beside");
        Assert.Equal("beside", Encoding.UTF8.GetString(host.ReadAsset("asset.txt")));
    }

    [Fact]
    public void UnregisterRpcRemovesOnlyTheNamedRoutedRpcsAndNeedsNone()
    {
        // With no routed RPC instance the call must simply not throw.
        ZRoutedRpc.instance = null;
        host.UnregisterRpc(["Sort"]);
        ZRoutedRpc.instance = new ZRoutedRpc();
        foreach (var name in new[] { "Sort", "Heavy", "Other" })
            ZRoutedRpc.instance.m_functions[name.GetStableHashCode()] = name;
        host.UnregisterRpc(["Sort", "Heavy"]);
        Assert.Equal(["Other"], ZRoutedRpc.instance.m_functions.Values);
    }
}
