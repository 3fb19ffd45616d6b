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

    // Presses a button and gives the log.
    protected string Press(string button)
    {
        Game.Button(gui, button).onClick.Invoke();
        return log.ToString();
    }

    // The stacks by place, as name count/quality@xy.
    protected static string Layout(Inventory inventory) =>
        string.Join(" ", inventory.GetAllItems().OrderBy(item => item.m_gridPos.y).ThenBy(item => item.m_gridPos.x)
            .Select(item => $"{item.m_shared.m_name}{item.m_stack}/{item.m_quality}@{item.m_gridPos.x}{item.m_gridPos.y}"));

    public void Dispose()
    {
        UnityEngine.Object.Destroy(plugin);
        ExtraSlots.API.Height = () => 0;
        Console.SetOut(new StreamWriter(Console.OpenStandardOutput()) { AutoFlush = true });
    }
}

namespace ExtraSlots
{
    // The Extra Slots mod's API, answering as if the mod were absent unless a test sets it.
    public static class API
    {
        public static Func<int> Height = () => 0;

        public static int GetInventoryHeightPlayer() => Height();
    }
}
