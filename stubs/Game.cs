// Stand-in for the game's own types that the plug-in uses: the inventory screen, the player, chests,
// the inventory grid that holds, weighs and moves stacks, and the routed RPC table.
using System.Runtime.CompilerServices;
using UnityEngine;
using UnityEngine.UI;

public class InventoryGui : MonoBehaviour
{
    public static InventoryGui instance;

    public Button m_takeAllButton;
    public RectTransform m_player, m_container;
    public ItemDrop.ItemData m_dragItem;
    public Container m_currentContainer;
    public bool m_visible;

    public static bool IsVisible() => instance != null && instance.m_visible;

    private void Awake() => instance = this;

    // The game's frame, which Harmony patches: it must not be inlined.
    [MethodImpl(MethodImplOptions.NoInlining)]
    public void Update()
    {
    }
}

/// <summary>
/// Player here is a plain class made with new, unlike the game's Player, which is a MonoBehaviour
/// component on a GameObject.
/// </summary>
public class Player
{
    public static Player m_localPlayer;

    private readonly Inventory m_inventory = new(8, 4);
    public bool m_teleporting;

    public Inventory GetInventory() => m_inventory;

    public bool IsTeleporting() => m_teleporting;
}

/// <summary>
/// Container here is a plain class given its inventory by the constructor, unlike the game's
/// Container, which is a MonoBehaviour component.
/// </summary>
public class Container(Inventory inventory)
{
    public Inventory GetInventory() => inventory;
}

public struct Vector2i(int x, int y)
{
    public int x = x, y = y;
}

public class ItemDrop
{
    public class ItemData
    {
        public SharedData m_shared = new();
        public int m_stack = 1, m_quality = 1, m_worldLevel;
        public Dictionary<string, string> m_customData = [];
        public bool m_equipped;
        public Vector2i m_gridPos;

        public float GetWeight() => m_shared.m_weight * m_stack;

        public class SharedData
        {
            public string m_name;
            public int m_maxStackSize = 1;
            public float m_weight = 1f;
        }
    }
}

public class Inventory(int width, int height)
{
    private readonly List<ItemDrop.ItemData> m_inventory = [];
    private float m_totalWeight;

    public int GetWidth() => width;

    public int GetHeight() => height;

    public List<ItemDrop.ItemData> GetAllItems() => m_inventory;

    public float GetTotalWeight() => m_totalWeight;

    public bool ContainsItem(ItemDrop.ItemData item) => m_inventory.Contains(item);

    public void RemoveItem(ItemDrop.ItemData item)
    {
        m_inventory.Remove(item);
        Changed();
    }

    public void Changed() => m_totalWeight = m_inventory.Sum(item => item.GetWeight());

    // Fills this inventory's partial stacks of the same item, then a free slot; the rest stays in from.
    public bool MoveItemToThis(Inventory from, ItemDrop.ItemData item)
    {
        foreach (var stack in m_inventory.Where(stack => stack.m_shared.m_name == item.m_shared.m_name &&
                                                         stack.m_quality == item.m_quality && stack.m_worldLevel == item.m_worldLevel))
        {
            var moved = Math.Clamp(stack.m_shared.m_maxStackSize - stack.m_stack, 0, item.m_stack);
            stack.m_stack += moved;
            item.m_stack -= moved;
        }
        var free = Enumerable.Range(0, width * height).FirstOrDefault(
            at => !m_inventory.Any(stack => stack.m_gridPos.x == at % width && stack.m_gridPos.y == at / width), -1);
        if (item.m_stack > 0 && free >= 0)
        {
            item.m_gridPos = new Vector2i(free % width, free / width);
            m_inventory.Add(item);
        }
        var all = item.m_stack == 0 || free >= 0;
        if (all)
            from.m_inventory.Remove(item);
        from.Changed();
        Changed();
        return all;
    }
}

public class UIGamePad : MonoBehaviour
{
}

public class ZRoutedRpc
{
    public static ZRoutedRpc instance;

    public readonly Dictionary<int, object> m_functions = [];
}

public static class StringExtensionMethods
{
    // FNV-1a over the text's UTF-16 units: the same hash on every run.
    public static int GetStableHashCode(this string text) =>
        text.Aggregate(unchecked((int)2166136261), (hash, unit) => unchecked((hash ^ unit) * 16777619));
}
