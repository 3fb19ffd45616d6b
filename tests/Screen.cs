using Belvodex;
using UnityEngine;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

// The game's inventory screen with the local player, the plug-in created as BepInEx creates it, and
// one frame; what the plug-in logs is kept.
public abstract class Screen : IDisposable
{
    protected readonly InventoryGui gui = Game.Screen();
    protected readonly Inventory pack = (Player.m_localPlayer = new Player()).GetInventory();
    protected readonly StringWriter log = new();
    protected GameObject plugin;

    protected Screen()
    {
        Console.SetOut(log);
        plugin = Game.Plugin();
        gui.Update();
    }

    public void Dispose()
    {
        Sort.Unload();
        Console.SetOut(new StreamWriter(Console.OpenStandardOutput()) { AutoFlush = true });
    }
}
