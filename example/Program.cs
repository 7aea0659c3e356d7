/*
 * The host's part: a player confirms and prints each page of the conversation in the arguments.
 */
#:project ../src/Bradavik.csproj
using System.Collections;
using Celeste;
using Celeste.Mod;
using Celeste.Mod.Bradavik;
using Monocle;

Everest.Register(new BradavikModule());
Player player = new();
Engine.Scene = new Level();
Engine.Scene.Add(player);
Textbox.Dialogs[args[0]] = args[1..].ToList();
for (IEnumerator say = Textbox.Say(args[0]); say.MoveNext(); Engine.Scene.Update())
{
    Textbox textbox = Engine.Scene.Tracker.GetEntity<Textbox>();
    Textbox.Confirm = textbox.waitingForInput;
    if (Textbox.Confirm)
    {
        Console.WriteLine(textbox.Nodes[textbox.index]);
    }
}
Console.WriteLine(player.Dead ? "player died" : "player lives");
