// The start: does BepInEx's part (it creates the plug-in) and the game's (the inventory screen, the
// pack and chest read from a file, one frame), then presses the buttons named after the file.
using System.Globalization;
using System.Reflection;
using BepInEx;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public static class Game
{
    public static void Main(string[] args)
    {
        // -nographics is dropped so it never counts as the file or a button name; SystemInfo reads
        // it from the process arguments on its own. The first word left is the stack file, and the
        // rest are buttons to press.
        var words = args.Where(arg => arg != "-nographics").ToList();
        var gui = Screen();
        // The assignment runs first, so the pack is the inventory of the player just made the
        // game's local player.
        var pack = (Player.m_localPlayer = new Player()).GetInventory();
        var chest = new Inventory(8, 2);
        // Only lines of exactly nine words count: place (chest, or anything else for the pack), x,
        // y, name, count, max stack, weight, quality, equipped. "chest 1 0 Wood 20 50 1.5 1 no"
        // puts 20 Wood of 1.5 each at 1,0 in the chest. The weight parses with a dot in any
        // locale, and a bad number throws.
        var stacks = File.ReadLines(words[0]).Select(line => line.Split(' ', StringSplitOptions.RemoveEmptyEntries))
            .Where(line => line.Length == 9).ToLookup(line => line[0] == "chest", line => Stack(
                line[3], int.Parse(line[4]), int.Parse(line[5]), float.Parse(line[6], CultureInfo.InvariantCulture),
                int.Parse(line[1]), int.Parse(line[2]), int.Parse(line[7]), line[8] == "yes"));
        Fill(pack, [.. stacks[false]]);
        Fill(chest, [.. stacks[true]]);
        // With no chest lines no container is open, and the tests show that stack heavy then moves
        // nothing.
        if (stacks[true].Any())
            gui.m_currentContainer = new Container(chest);

        var plugin = Plugin();
        // The buttons appear in this first frame after the plug-in exists, as the next line
        // reports.
        gui.Update();
        Console.WriteLine("buttons made: " + Buttons(gui));
        // Names are pressed in order, each followed by both listings. An unknown name prints a
        // line and presses nothing.
        foreach (var name in words.Skip(1))
        {
            var button = Button(gui, name);
            Console.WriteLine(button == null ? $"no {name} button to press" : $"press {name}");
            button?.onClick.Invoke();
            Show("pack", pack);
            Show("chest", chest);
        }
        // BepInEx destroys the plug-in when the game quits or reloads it.
        UnityEngine.Object.Destroy(plugin);
        gui.Update();
        Console.WriteLine("buttons after the plug-in is destroyed: " + Buttons(gui));
    }

    private static string Buttons(InventoryGui gui)
    {
        var made = new[] { "sort", "heavy" }.Select(name => Button(gui, name)?.gameObject.name).OfType<string>();
        return made.Any() ? string.Join(", ", made) : "none";
    }

    // The game's inventory screen, shown, with its take-all button on the container panel.
    public static InventoryGui Screen()
    {
        var gui = new GameObject("InventoryGui").AddComponent<InventoryGui>();
        gui.m_player = (RectTransform)new GameObject("Player").transform;
        gui.m_container = (RectTransform)new GameObject("Container").transform;
        var take = Child("TakeAll", gui.m_container);
        take.AddComponent<UIGamePad>();
        Child("gamepad_hint", take.transform);
        Child("Text", take.transform).AddComponent<TMP_Text>().text = "Take all";
        gui.m_takeAllButton = take.AddComponent<Button>();
        // Only this listener prints "take-all", so the output shows whether pressing a copy
        // reached the original button.
        gui.m_takeAllButton.onClick.AddListener(() => Console.WriteLine("the original take-all button was pressed"));
        gui.m_visible = true;
        return gui;
    }

    // BepInEx's part: a GameObject, and each class of the built dll that carries BepInPlugin added to it.
    public static GameObject Plugin()
    {
        var plugins = new GameObject("BepInEx_Manager");
        foreach (var type in Assembly.Load("Belvodex").GetTypes().Where(type => type.GetCustomAttribute<BepInPlugin>() != null))
            plugins.AddComponent(type);
        return plugins;
    }

    /// <summary>
    /// sort is sought only among the player panel's direct children and heavy among the container
    /// panel's; any other name gives null.
    /// </summary>
    public static Button Button(InventoryGui gui, string name) =>
        (name == "sort" ? gui.m_player.Find("bf_sort") : name == "heavy" ? gui.m_container.Find("bf_stack_heavy") : null)
            ?.gameObject.GetComponent<Button>();

    /// <summary>
    /// The nested initializer sets fields on the m_shared object the item already holds; it does
    /// not make a new one.
    /// </summary>
    public static ItemDrop.ItemData Stack(string name, int count, int max, float weight, int x, int y, int quality = 1,
                                          bool equipped = false) =>
        new()
        {
            m_shared = { m_name = name, m_maxStackSize = max, m_weight = weight },
            m_stack = count, m_quality = quality, m_equipped = equipped, m_gridPos = new Vector2i(x, y),
        };

    public static void Fill(Inventory inventory, params ItemDrop.ItemData[] stacks)
    {
        // The stacks go straight into the item list at their own grid positions, with no placing
        // or joining, and Changed follows that direct edit.
        inventory.GetAllItems().AddRange(stacks);
        inventory.Changed();
    }

    private static GameObject Child(string name, Transform parent)
    {
        var made = new GameObject(name);
        made.transform.parent = parent;
        return made;
    }

    private static void Show(string title, Inventory inventory)
    {
        Console.WriteLine($"{title}, carrying {inventory.GetTotalWeight():0.#}:");
        // Stacks are listed row by row, left to right, and 0.# prints 75 as 75 and 12.34 as 12.3.
        foreach (var item in inventory.GetAllItems().OrderBy(item => item.m_gridPos.y).ThenBy(item => item.m_gridPos.x))
            Console.WriteLine($"  {item.m_gridPos.x},{item.m_gridPos.y} {item.m_shared.m_name} x{item.m_stack} weighs {item.GetWeight():0.#}");
    }
}
