/*
 * Hooks the textbox so that one named conversation closes itself on its last page and kills the
 * player when it ends. Textbox_Say stores the dialog id in a shared static field and wraps the
 * coroutine it returns. Textbox_Update reads that field every frame. The wrapper's finally block
 * clears the field and triggers the death.
 */
using System;
using System.Collections.Generic;
using Celeste;
using Celeste.Mod;
using Monocle;

namespace Celeste.Mod.Bradavik;

public class BradavikModule : EverestModule
{
    /// <summary>
    /// Shared between Say and Update, and null whenever no wrapped conversation is running.
    /// </summary>
    private static string currentDialogId = null;
    public static BradavikModule Instance { get; private set; }
    public override Type SettingsType => typeof(BradavikModuleSettings);
    public static BradavikModuleSettings Settings => (BradavikModuleSettings)Instance._Settings;

    public override Type SessionType => typeof(BradavikModuleSession);
    public static BradavikModuleSession Session => (BradavikModuleSession)Instance._Session;

    public override Type SaveDataType => typeof(BradavikModuleSaveData);
    public static BradavikModuleSaveData SaveData => (BradavikModuleSaveData)Instance._SaveData;

    public BradavikModule()
    {
        Instance = this;
        Logger.SetLogLevel(nameof(BradavikModule), LogLevel.Verbose);
    }
    public override void Load()
    {

        On.Celeste.Textbox.Say += Textbox_Say;
        On.Celeste.Textbox.Update += Textbox_Update;
    }

    private static void Textbox_Update(
        On.Celeste.Textbox.orig_Update orig,
        Celeste.Textbox self
    )
    {
        orig(self);
        // Only this one conversation is auto-closed, and every other textbox updates normally.
        if (currentDialogId != "Priravia_Test_TheoCrystal") return;
        // Closes once the last page is showing and waiting; with 3 nodes, index 2 qualifies.
        if (self.index >= self.Nodes.Count - 1 && self.waitingForInput)
        {
            self.Close();
        }
    }

    private static System.Collections.IEnumerator Textbox_Say(
        On.Celeste.Textbox.orig_Say orig,
        string dialogId,
        params Func<System.Collections.IEnumerator>[] lines
    )
    {
        currentDialogId = dialogId;

        return WrappedSayEnumerator(orig(dialogId, lines), dialogId);
    }

    private static System.Collections.IEnumerator WrappedSayEnumerator(
        System.Collections.IEnumerator inner,
        string dialogId
    )
    {
        try
        {
            while (inner.MoveNext())
            {
                yield return inner.Current;
            }
        }
        finally
        {
            // Runs when the wrapper completes or is disposed, so an interrupted conversation also
            // clears the id and kills the player.
            currentDialogId = null;
            if (dialogId == "Priravia_Test_TheoCrystal")
            {
                KillPlayer(dialogId);
            }
        }
    }


    private static void KillPlayer(string id)
    {
        // Does nothing when the scene is not a level or no player is tracked.
        if (Engine.Scene is Level level && level.Tracker.GetEntity<Player>() is Player player)
        {
            player.Die(Microsoft.Xna.Framework.Vector2.Zero);
        }
    }
    public override void Unload()
    {
        On.Celeste.Textbox.Say -= Textbox_Say;
        On.Celeste.Textbox.Update -= Textbox_Update;
    }
}
