/*
 * Each test starts from one frame with the plug-in already created and checks the buttons it adds:
 * take-all copies laid out and labelled on both panels, gone once the plug-in is destroyed, and
 * never made without a graphics device.
 */
using TMPro;
using UnityEngine;
using UnityEngine.Rendering;

public class PluginTests : Screen
{
    [Fact]
    public void FrameCopiesTakeAllOntoBothPanelsAndPressRunsOnlyTheCopy()
    {
        foreach (var (panel, name, label, at) in new[]
                 {
                     (gui.m_player, "bf_sort", "Sort", new Vector2(32f, 5f)),
                     (gui.m_container, "bf_stack_heavy", "Stack heavy", new Vector2(32f, 138f)),
                 })
        {
            var made = panel.Find(name).gameObject;
            var rect = (RectTransform)made.transform;
            Assert.Equal((new Vector2(1f, 0f), new Vector2(1f, 0f), at, new Vector2(80f, 34f)),
                         (rect.anchorMin, rect.anchorMax, rect.anchoredPosition, rect.sizeDelta));
            var text = made.GetComponentInChildren<TMP_Text>(true);
            Assert.Equal((label, true, 8f, 18f), (text.text, text.enableAutoSizing, text.fontSizeMin, text.fontSizeMax));
            Assert.Null(made.GetComponent<UIGamePad>());
            // The copies drop the gamepad part and keep the hint only as a hidden object.
            Assert.False(made.transform.Find("gamepad_hint").gameObject.activeSelf);
        }

        var said = Press("sort");
        Assert.Contains("sort: 0 stacks", said);
        // Only the original button's listener prints take-all, so its absence shows that pressing
        // the copy did not reach it.
        Assert.DoesNotContain("take-all", said);
    }

    [Fact]
    public void DestroyingThePluginTakesItsButtonsAwayUntilANewOneIsCreated()
    {
        UnityEngine.Object.Destroy(plugin);
        gui.Update();
        Assert.True(Game.Button(gui, "sort") == null && Game.Button(gui, "heavy") == null);
        plugin = Game.Plugin();
        gui.Update();
        Assert.True(Game.Button(gui, "sort") != null && Game.Button(gui, "heavy") != null);
    }

    [Fact]
    public void DedicatedServerMakesNoButton()
    {
        UnityEngine.Object.Destroy(plugin);
        // The device type is put back before the frame, so finding no buttons shows the plug-in
        // judged it when it was created.
        SystemInfo.graphicsDeviceType = GraphicsDeviceType.Null;
        plugin = Game.Plugin();
        SystemInfo.graphicsDeviceType = GraphicsDeviceType.Vulkan;
        gui.Update();
        Assert.Null(Game.Button(gui, "sort"));
        Assert.Null(Game.Button(gui, "heavy"));
    }
}
