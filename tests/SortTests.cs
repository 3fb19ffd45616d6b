/*
 * Each test fills the pack and sometimes an open chest, presses sort or stack heavy, and compares
 * the log and the layout with the expected result.
 */
using static Game;

public class SortTests : Screen
{
    [Fact]
    public void SortJoinsPartialStacksAndLaysOutHeaviestFirstBelowTheHotbar()
    {
        // Row 0 is left alone, so Wood7 stays. Below it Wood 45+20 becomes 50 and 15 and Stone
        // 10+5 becomes 15, so four stacks become three, laid out by total weight: Wood50 (50),
        // Stone15 (30), Wood15 (15).
        Fill(pack, Stack("Hammer", 1, 1, 2, 0, 0), Stack("Wood", 7, 50, 1, 1, 0), Stack("Wood", 45, 50, 1, 3, 1),
             Stack("Wood", 20, 50, 1, 5, 2), Stack("Stone", 10, 50, 2, 7, 3), Stack("Stone", 5, 50, 2, 0, 3));
        Assert.Contains("3 stacks by weight in rows 1 to 3 of 4, 1 stacks went into others", Press("sort"));
        Assert.Equal("Hammer1/1@00 Wood7/1@10 Wood50/1@01 Stone15/1@11 Wood15/1@21", Layout(pack));
    }

    [Fact]
    public void SortJoinsOnlyTheSameItemNeverDrainsEquippedAndBreaksTiesByNameThenQuality()
    {
        var custom = Stack("Wood", 20, 50, 1, 3, 1);
        custom.m_customData["made"] = "here";
        var level = Stack("Wood", 20, 50, 1, 2, 1);
        level.m_worldLevel = 1;
        // Wood stacks that differ in quality, world level or custom data stay apart. Axe and each
        // Wood weigh 20, so the name puts Axe first and the higher-quality Wood leads the Woods.
        // The two arrow stacks end as one of 40.
        Fill(pack, Stack("Wood", 20, 50, 1, 0, 1), Stack("Wood", 20, 50, 1, 1, 1, quality: 2), level, custom,
             Stack("Axe", 1, 1, 20, 0, 2), Stack("Arrow", 10, 50, 0.1f, 4, 1, equipped: true), Stack("Arrow", 30, 50, 0.1f, 5, 2));
        Press("sort");
        Assert.Equal("Axe1/1@01 Wood20/2@11 Wood20/1@21 Wood20/1@31 Wood20/1@41 Arrow40/1@51", Layout(pack));
    }

    [Theory]
    [InlineData(3, "Stone10/1@01 Wood40/1@03")]
    [InlineData(1, "Wood40/1@01 Stone10/1@11")]
    public void SortKeepsToTheBackpackHeightThatExtraSlotsReportsAboveOne(int reported, string sorted)
    {
        ExtraSlots.API.Height = () => reported;
        Fill(pack, Stack("Stone", 10, 50, 2, 5, 2), Stack("Wood", 40, 50, 1, 0, 3));
        Press("sort");
        Assert.Equal(sorted, Layout(pack));
    }

    [Fact]
    public void ExtraSlotsThrowingLogsAWarningAndNothingIsSortedOrMoved()
    {
        ExtraSlots.API.Height = () => throw new InvalidOperationException();
        gui.m_currentContainer = new Container(new Inventory(8, 2));
        Fill(pack, Stack("Stone", 60, 60, 2, 5, 2), Stack("Wood", 40, 50, 1, 0, 3));
        Press("heavy");
        // The log holds both presses. The pack still carries 160 and nothing moved, so stack heavy
        // did nothing either.
        Assert.Contains("[Warning:Sort and Stack Heavy] sort: Extra Slots did not say its rows", Press("sort"));
        Assert.Equal("Stone60/1@52 Wood40/1@03", Layout(pack));
    }

    [Fact]
    public void StackHeavyMovesTheHeaviestUnequippedStacksUntilBelowOneHundred()
    {
        var chest = new Inventory(8, 2);
        gui.m_currentContainer = new Container(chest);
        // 130 is carried and the equipped Hammer stays. Stone (30) leaves at 100, not yet below,
        // then Wood (25) at 75, so Iron and Coal stay.
        Fill(pack, Stack("Hammer", 1, 1, 40, 0, 1, equipped: true), Stack("Wood", 25, 50, 1, 1, 1),
             Stack("Stone", 15, 50, 2, 2, 1), Stack("Iron", 10, 30, 2, 3, 1), Stack("Coal", 15, 50, 1, 4, 1));
        Assert.Contains("put 2 of 4 stacks into the chest, the player carries 75 after 130", Press("heavy"));
        Assert.Equal("Hammer1/1@01 Iron10/1@31 Coal15/1@41", Layout(pack));
        Assert.Equal("Stone15/1@00 Wood25/1@10", Layout(chest));
    }

    [Fact]
    public void StackHeavyCountsAStackTheFullChestTookPartOf()
    {
        var chest = new Inventory(8, 2);
        // The chest's 16 slots are full, but its Stone40 takes 10 more. The pack drops from 110 to
        // 90, and that partial move counts as one stack.
        Fill(chest, [.. Enumerable.Range(1, 15).Select(at => Stack("Resin", 1, 50, 1, at % 8, at / 8)), Stack("Stone", 40, 50, 2, 0, 0)]);
        gui.m_currentContainer = new Container(chest);
        Fill(pack, Stack("Stone", 30, 50, 2, 0, 1), Stack("Wood", 50, 50, 1, 1, 1));
        Assert.Contains("put 1 of 2 stacks into the chest, the player carries 90 after 110", Press("heavy"));
        Assert.Equal("Stone20/1@01 Wood50/1@11", Layout(pack));
    }

    [Fact]
    public void NothingMovesWhileDraggingOrTeleportingOrWithNoChestOpen()
    {
        Fill(pack, Stack("Wood", 50, 50, 1, 0, 1), Stack("Stone", 50, 50, 2, 5, 2));
        Press("heavy");
        gui.m_currentContainer = new Container(new Inventory(8, 2));
        Player.m_localPlayer.m_teleporting = true;
        Press("heavy");
        Player.m_localPlayer.m_teleporting = false;
        // Dragging an item blocks both buttons; before that, having no chest and then teleporting
        // each blocked stack heavy.
        gui.m_dragItem = pack.GetAllItems()[0];
        Press("heavy");
        Press("sort");
        Assert.Equal("Wood50/1@01 Stone50/1@52", Layout(pack));
    }
}
