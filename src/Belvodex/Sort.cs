using System;
using System.Linq;
using System.Reflection;
using Belvodex.Hot;
using HarmonyLib;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

namespace Belvodex;

// Two buttons copied from the game's take all button: one sorts the pack
// by weight, the other moves the heaviest stacks into the open container
// until what the player carries is below the limit.
public static class Sort
{
    /// <summary>
    /// Both names are looked up by nothing shown; they only set the copied buttons apart from the
    /// original take all button.
    /// </summary>
    private const string SortName = "bf_sort";
    private const string HeavyName = "bf_stack_heavy";
    /// <summary>
    /// Stack heavy stops moving stacks once the total weight is under this, so a total of 120 stops
    /// after the first stacks bring it below 100.
    /// </summary>
    private const float Light = 100f;

    private static HotHost host;
    private static GameObject sortButton;
    private static GameObject heavyButton;

    public static void Load(HotHost from)
    {
        host = from;
        // A postfix on every Update means the buttons are made lazily, once the game's panel and
        // its take all button exist.
        host.Harmony.Patch(AccessTools.Method(typeof(InventoryGui), nameof(InventoryGui.Update)),
                           postfix: new HarmonyMethod(typeof(Sort), nameof(Tick)));
    }

    public static void Unload()
    {
        if (sortButton != null)
            UnityEngine.Object.Destroy(sortButton);
        // The fields are cleared even when already destroyed, so a later Load and Tick build fresh
        // buttons.
        sortButton = null;
        if (heavyButton != null)
            UnityEngine.Object.Destroy(heavyButton);
        heavyButton = null;
        host = null;
    }

    private static void Tick(InventoryGui __instance)
    {
        // Without a host the add-on is unloaded, and without the take all button there is nothing
        // to copy.
        if (host == null || !InventoryGui.IsVisible() ||
            __instance.m_takeAllButton == null)
            return;
        if (sortButton == null)
            sortButton = Make(
                __instance, __instance.m_player, SortName, "Sort", ByWeight,
                new Vector2(32f, 5f));

        // The container panel gets the second button once it exists.
        if (heavyButton == null && __instance.m_container != null)
            heavyButton = Make(
                __instance, __instance.m_container, HeavyName, "Stack heavy",
                StackHeavy, new Vector2(32f, 138f));
    }

    // A copy of the take all button on the given panel, named so it can be
    // told apart from the original.
    private static GameObject Make(InventoryGui gui, RectTransform panel,
                                   string name, string text, UnityAction pressed,
                                   Vector2 at)
    {
        // Instantiating under the panel copies the game's look; everything tied to the original is
        // then stripped or replaced below.
        var made = UnityEngine.Object.Instantiate(gui.m_takeAllButton.gameObject, panel);
        made.name = name;

        // The copied gamepad binding would otherwise answer the same gamepad key as the original
        // button.
        var gamepad = made.GetComponent<UIGamePad>();
        if (gamepad != null)
            UnityEngine.Object.Destroy(gamepad);
        var hint = made.transform.Find("gamepad_hint");
        if (hint != null)
            hint.gameObject.SetActive(false);

        var rect = (RectTransform)made.transform;
        // Anchored to the panel's bottom right corner, so the offsets count from there: the sort
        // button sits 32 right and 5 up.
        rect.anchorMin = rect.anchorMax = new Vector2(1f, 0f);
        rect.pivot = new Vector2(0.5f, 0.5f);
        rect.anchoredPosition = at;
        rect.sizeDelta = new Vector2(80f, 34f);

        var label = made.GetComponentInChildren<TMPro.TMP_Text>(true);
        if (label != null)
        {
            label.text = text;
            label.enableAutoSizing = true;
            label.fontSizeMin = 8f;
            label.fontSizeMax = 18f;
        }

        var control = made.GetComponent<Button>();
        // A fresh event drops the copied take all listeners, so a press runs only the given
        // action.
        control.onClick = new Button.ButtonClickedEvent();
        control.onClick.AddListener(pressed);
        made.SetActive(true);
        return made;
    }

    // Heaviest first, then by name and by quality, laid out row by row
    // starting below the hotbar.
    private static void ByWeight()
    {
        var player = Player.m_localPlayer;
        var gui = InventoryGui.instance;
        // Sorting while an item is dragged would move the grid under the dragged item, so it is
        // skipped.
        if (player == null || gui == null || gui.m_dragItem != null)
            return;

        // Row 0 is the hotbar and stays where it is; rows 1 up to the
        // backpack height are sorted.
        var inventory = player.GetInventory();
        var width = inventory.GetWidth();
        // When Extra Slots fails, BackpackRows gives 0, rows is 0 and no row passes the filters,
        // so nothing is joined or moved.
        var rows = Math.Min(inventory.GetHeight(), BackpackRows(inventory.GetHeight()));
        // Joining comes first so stacks emptied by it are gone before positions are handed out.
        var joined = Join(inventory, rows);
        var stacks = inventory.GetAllItems()
            .Where(item => item.m_gridPos.y >= 1 && item.m_gridPos.y < rows)
            .OrderByDescending(item => item.GetWeight())
            .ThenBy(item => item.m_shared.m_name)
            .ThenByDescending(item => item.m_quality)
            .ToList();
        for (var at = 0; at < stacks.Count; at++)
            stacks[at].m_gridPos = new Vector2i(at % width, 1 + at / width);
        inventory.Changed();
        host.Log.LogInfo(
            $"sort: {stacks.Count} stacks by weight in rows 1 to {rows - 1} of {inventory.GetHeight()}, {joined} stacks went into others");
    }

    // Partial stacks of the same item are folded into one another, the
    // fullest first, up to the maximum stack size. Emptied stacks are removed
    // and counted.
    private static int Join(Inventory inventory, int rows)
    {
        var joined = 0;
        var stacks = inventory.GetAllItems()
            .Where(item => item.m_gridPos.y >= 1 && item.m_gridPos.y < rows &&
                           item.m_shared.m_maxStackSize > 1)
            .OrderByDescending(item => item.m_equipped)
            .ThenByDescending(item => item.m_stack)
            .ToList();
        for (var at = 0; at < stacks.Count; at++)
        {
            var stack = stacks[at];
            // Walking from the end pulls from the smallest stacks first and keeps RemoveAt from
            // shifting stacks not yet visited.
            for (var other = stacks.Count - 1;
                 other > at && stack.m_stack < stack.m_shared.m_maxStackSize; other--)
            {
                var candidate = stacks[other];
                if (candidate.m_equipped || !Same(stack, candidate))
                    continue;
                // Moves what fits; a max of 50 with 45 on the stack and 20 in the candidate moves
                // 5 and leaves 15.
                var moved = Math.Min(candidate.m_stack,
                                     stack.m_shared.m_maxStackSize - stack.m_stack);
                stack.m_stack += moved;
                candidate.m_stack -= moved;
                if (candidate.m_stack != 0)
                    continue;
                inventory.RemoveItem(candidate);
                stacks.RemoveAt(other);
                joined++;
            }
        }

        return joined;
    }

    /// <summary>
    /// Stacks count as the same only when name, quality, world level and every custom data pair
    /// match.
    /// </summary>
    private static bool Same(ItemDrop.ItemData one, ItemDrop.ItemData other) =>
        one.m_shared.m_name == other.m_shared.m_name &&
        one.m_quality == other.m_quality && one.m_worldLevel == other.m_worldLevel &&
        one.m_customData.Count == other.m_customData.Count &&
        one.m_customData.All(pair =>
            other.m_customData.TryGetValue(pair.Key, out var value) && value == pair.Value);

    // Unequipped stacks from the backpack rows go into the open container,
    // heaviest first, until the carried weight is below the limit.
    private static void StackHeavy()
    {
        var player = Player.m_localPlayer;
        var gui = InventoryGui.instance;
        // Moving while teleporting or dragging, or with no chest open, is not attempted.
        if (player == null || gui == null || gui.m_dragItem != null ||
            gui.m_currentContainer == null || player.IsTeleporting())
            return;

        var inventory = player.GetInventory();
        var container = gui.m_currentContainer.GetInventory();
        var rows = Math.Min(inventory.GetHeight(), BackpackRows(inventory.GetHeight()));
        var stacks = inventory.GetAllItems()
            .Where(item => item.m_gridPos.y >= 1 && item.m_gridPos.y < rows && !item.m_equipped)
            .OrderByDescending(item => item.GetWeight())
            .ToList();
        var started = inventory.GetTotalWeight();
        var sent = 0;
        foreach (var stack in stacks)
        {
            // Weight is read again each pass because every move lowers it.
            if (inventory.GetTotalWeight() < Light)
                break;
            var before = stack.GetWeight();
            container.MoveItemToThis(inventory, stack);
            // A stack counts as sent when it left entirely or only part of it fit into the chest.
            if (!inventory.ContainsItem(stack) || stack.GetWeight() < before)
                sent++;
        }

        host.Log.LogInfo(
            $"sort: stack heavy put {sent} of {stacks.Count} stacks into the chest, the player carries {inventory.GetTotalWeight():0.#} after {started:0.#}");
    }

    // The backpack height as Extra Slots reports it, when that mod is loaded.
    private static int BackpackRows(int all)
    {
        try
        {
            // Extra Slots is found by reflection so this add-on runs with or without it.
            var api = AppDomain.CurrentDomain.GetAssemblies()
                               .Select(mod => mod.GetType("ExtraSlots.API"))
                               .FirstOrDefault(found => found != null);
            var getHeight = api?.GetMethod("GetInventoryHeightPlayer",
                                           BindingFlags.Public | BindingFlags.Static);
            // A height of 1 or less would leave no backpack rows, so it is ignored in favor of the
            // full height.
            if (getHeight != null && getHeight.Invoke(null, null) is int shown && shown > 1)
                return shown;
        }
        catch (Exception error)
        {
            host.Log.LogWarning(
                $"sort: Extra Slots did not say its rows, nothing is sorted: {error.Message}");
            return 0;
        }

        return all;
    }
}
