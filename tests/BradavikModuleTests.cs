/*
 * Tests of BradavikModule as the stand-in's Everest loads it, driven one frame at a time.
 */
using System.Collections;
using Monocle;
using Xunit;

namespace Celeste.Mod.Bradavik.Tests;

public class BradavikModuleTests : IDisposable
{
    private const string Named = "Priravia_Test_TheoCrystal";
    private readonly Player player = new();

    public BradavikModuleTests()
    {
        Everest.Register(new BradavikModule());
        // Both ids share one three-page list, so any difference in results comes from the id
        // alone.
        Textbox.Dialogs[Named] = Textbox.Dialogs["Other"] = ["1", "2", "3"];
        Engine.Scene = new Level();
        Engine.Scene.Add(player);
    }

    public void Dispose() => BradavikModule.Instance.Unload();

    // The player confirms each page; returns the last index and the player's death.
    private (int, bool) Say(string dialog)
    {
        // With Confirm held true, the stub's update alternates, showing a page on one frame and
        // advancing on the next.
        Textbox.Confirm = true;
        for (IEnumerator say = Textbox.Say(dialog); say.MoveNext(); Engine.Scene.Update())
        {
        }
        // Textboxes are never removed, so this reads the first one added to the current scene.
        return (Engine.Scene.Tracker.GetEntity<Textbox>().index, player.Dead);
    }

    [Fact]
    public void NamedClosesOnLastPageAndKills() => Assert.Equal((2, true), Say(Named));

    [Fact]
    public void OtherWaitsForEveryConfirm() => Assert.Equal((3, false), Say("Other"));

    [Fact]
    public void NamedKillsOnlyAPlayerInALevelEvenCutShort()
    {
        // In a plain Scene the named dialog must not kill, and Dead stays false through the next
        // check.
        Engine.Scene = new Scene();
        Engine.Scene.Add(player);
        Say(Named);
        Engine.Scene = new Level();
        Assert.Equal((2, false), Say(Named));
        Engine.Scene.Add(player);
        // Disposing after one step ends the dialog before its last page, yet the player still
        // dies.
        IEnumerator say = Textbox.Say(Named);
        say.MoveNext();
        ((IDisposable)say).Dispose();
        Assert.True(player.Dead);
    }

    [Fact]
    public void AfterUnloadNamedWaitsForEveryConfirm()
    {
        BradavikModule.Instance.Unload();
        Assert.Equal((3, false), Say(Named));
    }
}
