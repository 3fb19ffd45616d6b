using System.Collections.Generic;
using System.IO;
using BepInEx.Logging;
using HarmonyLib;
using UnityEngine;
using UnityEngine.Rendering;

namespace Belvodex.Hot;

// What a plugin keeps for later: its log, its Harmony instance and version.
public sealed class HotHost
{
    internal HotHost(ManualLogSource log, Harmony harmony, string version)
    {
        Log = log;
        Harmony = harmony;
        Version = version;
    }

    public ManualLogSource Log { get; }

    public Harmony Harmony { get; }

    public string Version { get; }

    /// <summary>
    /// A dedicated server runs without a graphics device, which Unity reports as Null.
    /// </summary>
    public bool IsDedicatedServer => SystemInfo.graphicsDeviceType == GraphicsDeviceType.Null;

    // Reads a file that sits beside the dll.
    public byte[] ReadAsset(string relative) =>
        File.ReadAllBytes(
            Path.Combine(Path.GetDirectoryName(typeof(HotHost).Assembly.Location), relative));

    // Removes the given routed rpcs from the game's table by their hashes.
    public void UnregisterRpc(IEnumerable<string> names)
    {
        if (ZRoutedRpc.instance == null)
            return;
        foreach (var name in names)
            ZRoutedRpc.instance.m_functions.Remove(name.GetStableHashCode());
    }
}
