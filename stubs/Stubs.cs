/*
 * Plain stand-in of the game, Monocle, Everest and its On.* hooks: what the mod calls.
 */
using System.Collections;
using Microsoft.Xna.Framework;
using Monocle;

namespace Celeste.Mod
{
    public abstract class EverestModule
    {
        public abstract Type SettingsType { get; }
        public abstract Type SessionType { get; }
        public abstract Type SaveDataType { get; }
        public object _Settings;
        public object _Session;
        public object _SaveData;
        public abstract void Load();
        public abstract void Unload();
    }

    public class EverestModuleSettings
    {
    }

    public class EverestModuleSession
    {
    }

    public class EverestModuleSaveData
    {
    }

    public enum LogLevel
    {
        Verbose
    }

    public static class Logger
    {
        /// <summary>
        /// Does nothing in this stub; Everest's logger records the level given for the tag.
        /// </summary>
        public static void SetLogLevel(string tag, LogLevel level)
        {
        }
    }

    public static class Everest
    {
        public static void Register(EverestModule module)
        {
            module._Settings = Activator.CreateInstance(module.SettingsType);
            module._Session = Activator.CreateInstance(module.SessionType);
            module._SaveData = Activator.CreateInstance(module.SaveDataType);
            module.Load();
        }
    }
}

namespace Monocle
{
    public static class Engine
    {
        public static Scene Scene;
    }

    public class Entity
    {
        public virtual void Update()
        {
        }
    }

    public class Scene
    {
        public readonly Tracker Tracker = new();

        /// <summary>
        /// Adds the entity at once in this stub, whereas Monocle queues it until the scene next
        /// updates its entity lists.
        /// </summary>
        public void Add(Entity entity) => Tracker.Add(entity);

        public void Update() => Tracker.ForEach(entity => entity.Update());
    }

    public class Tracker : List<Entity>
    {
        public T GetEntity<T>() => this.OfType<T>().FirstOrDefault();
    }
}

namespace Celeste
{
    public class Level : Scene
    {
    }

    public class Player : Entity
    {
        public bool Dead;

        /// <summary>
        /// Only sets Dead here, ignoring the direction, whereas the game's Player.Die also spawns
        /// and returns the dead body.
        /// </summary>
        public void Die(Vector2 direction) => Dead = true;
    }

    public class Textbox : Entity
    {
        // Pages by dialog id, one node a page; the player's confirm.
        public static Dictionary<string, List<string>> Dialogs = new();
        public static bool Confirm;
        public List<string> Nodes;
        public int index;
        public bool waitingForInput;
        private bool closed;

        public static IEnumerator Say(string dialog, params Func<IEnumerator>[] events) =>
            On.Celeste.Textbox.Say?.Invoke(OrigSay, dialog, events) ?? OrigSay(dialog, events);

        private static IEnumerator OrigSay(string dialog, Func<IEnumerator>[] events)
        {
            Textbox textbox = new() { Nodes = Dialogs[dialog] };
            Engine.Scene.Add(textbox);
            while (!textbox.closed)
            {
                yield return null;
            }
        }

        public override void Update() => (On.Celeste.Textbox.Update ?? ((orig, self) => orig(self)))(OrigUpdate, this);

        // A page shows and waits; a confirm shows the next page, or closes after the last.
        private static void OrigUpdate(Textbox self)
        {
            self.waitingForInput = !self.waitingForInput || !Confirm;
            if (!self.waitingForInput && ++self.index == self.Nodes.Count)
            {
                self.Close();
            }
        }

        public void Close() => closed = true;
    }
}

namespace On.Celeste
{
    public static class Textbox
    {
        public delegate IEnumerator orig_Say(string dialog, Func<IEnumerator>[] events);
        public delegate IEnumerator hook_Say(orig_Say orig, string dialog, Func<IEnumerator>[] events);
        public delegate void orig_Update(global::Celeste.Textbox self);
        public delegate void hook_Update(orig_Update orig, global::Celeste.Textbox self);
        public static hook_Say Say;
        public static hook_Update Update;
    }
}
