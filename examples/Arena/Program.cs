/*
 * Reads a script from the named file or from standard input and runs it one command per line
 * against an Arena. Lines of the form "option key value" that come before the first other command
 * are collected, and that first command boots the Arena with them, printing the item unlocks and
 * the settings tabs. Each command line is run by Run, and press then reports guns, creatures,
 * sounds and URLs, even when stepping throws. An error is printed with its line number and makes
 * the exit code 1. An exception whose message starts with "ForceCrash" is printed as a crash and
 * ends the script.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using Artificers_Arsenal;
using Menu.Remix.MixedUI;
using UnityEngine;

// Runs a script (the file named, else standard input), a command a line, and prints what happened.
CultureInfo.CurrentCulture = CultureInfo.InvariantCulture;
// Splitting standard input on '\n' leaves a '\r' at line ends; TrimEntries below removes it.
string[] lines = args.Length > 0 ? File.ReadAllLines(args[0]) : Console.In.ReadToEnd().Split('\n');
var options = new Dictionary<string, string>();
Arena arena = null;
int errors = 0;
// n starts at 1 so error messages give the line number as a person counts lines.
for (int n = 1; n <= lines.Length; n++)
{
    // Everything from '#' on is a comment, so "press 3 left  # walk" gives press, 3, left, and a
    // blank or comment-only line gives no words and is skipped.
    string[] words = lines[n - 1].Split('#')[0].Split(' ', StringSplitOptions.RemoveEmptyEntries | StringSplitOptions.TrimEntries);
    try
    {
        // Options are accepted only before the arena exists; after that an option line reaches Run
        // and fails as an unknown command.
        if (words.Length == 3 && words[0] == "option" && arena == null)
        {
            options[words[1]] = words[2];
        }
        else if (words.Length > 0)
        {
            // The first line that is not an option boots the arena, so all options must come
            // before it.
            Run(arena ??= Boot(options), words);
        }
    }
    catch (Exception e) when (e.Message.StartsWith("ForceCrash"))
    {
        Console.WriteLine("crash: " + e.Message);
        break;
    }
    catch (Exception e)
    {
        Console.WriteLine($"error: line {n}: {e.Message}");
        errors++;
    }
}
return errors > 0 ? 1 : 0;

// Unlocks whose icon data has no item type are not printed, so only those resolved to an item by a
// hook appear.
static Arena Boot(Dictionary<string, string> options)
{
    var arena = new Arena(options);
    foreach (string name in MultiplayerUnlocks.SandboxUnlockID.values.entries)
    {
        IconSymbol.IconSymbolData data = MultiplayerUnlocks.SymbolDataForSandboxUnlock(new(name));
        if (data.itemType != null)
        {
            Console.WriteLine($"unlock {name}: {data.itemType} data {data.intData} icon {ItemSymbol.SpriteNameForItem(data.itemType, data.intData)}");
        }
    }
    OptionInterface settings = MachineConnector.GetRegisteredOI(Plugin.ID);
    // Initialize builds the tabs that are listed next, as [key=value] for config elements and as
    // label text for the rest.
    settings.Initialize();
    foreach (OpTab tab in settings.Tabs)
    {
        Console.WriteLine($"tab {tab.name}: " + string.Join(", ", tab.items.Select(i => i is UIconfig c ? $"[{c.cfgEntry.key}={c.cfgEntry.BoxedValue}]" : ((OpLabel)i).text)));
    }
    return arena;
}

static void Run(Arena arena, string[] words)
{
    // A word that is missing or not an integer throws, and the main loop reports it as an error
    // for that line.
    int At(int i) => int.Parse(words[i]);
    switch (words[0])
    {
        case "player":
            arena.AddPlayer(At(1), At(2), words.Length > 3 && words[3] == "gamepad");
            break;
        case "creature":
            arena.AddCreature(words[1], At(2), At(3));
            break;
        case "item":
            // Form "item Type x y data"; the data word is optional.
            arena.AddItem(words[1], At(2), At(3), words.Length > 4 ? words[4] : "");
            break;
        case "unlock":
            arena.Unlock(words[1], At(2), At(3));
            break;
        case "solid":
            // "solid x y" marks one tile, and "solid x y x2 y2" marks a rectangle; with only four
            // words, as in "solid 1 2 3", the single tile (1, 2) is marked.
            arena.Solid(At(1), At(2), words.Length > 4 ? At(3) : At(1), words.Length > 4 ? At(4) : At(2));
            break;
        case "press":
            Press(arena, At(1), words.Skip(2));
            break;
        case "draw":
            arena.Draw();
            foreach (GenericGun gun in arena.Guns)
            {
                RoomCamera.SpriteLeaser sLeaser = arena.game.cameras[0].spriteLeasers.First(s => s.drawableObject == gun);
                Console.WriteLine($"{gun.Abstr.type} sprites: " + string.Join(", ", sLeaser.sprites.Select(s => $"{s.element.name} {(s.isVisible ? "visible" : "hidden")} alpha {s.alpha:0.##}")) + $"; label {gun.ammoLabel.text} alpha {gun.ammoLabel.alpha:0.##}");
            }
            // Counts the bullets still in the update list, meaning those whose tracer has not yet
            // expired.
            Console.WriteLine($"tracers: {arena.room.updateList.OfType<DinoLib.Bullet>().Count()}");
            break;
        case "save":
            foreach (GenericGun gun in arena.Guns)
            {
                Console.WriteLine("saved " + gun.Abstr);
            }
            break;
        default:
            throw new FormatException("unknown command " + words[0]);
    }
}

// Each key word is a name, or name=value for mouse and stick.
static void Press(Arena arena, int frames, IEnumerable<string> keys)
{
    var input = new Player.InputPackage();
    bool lmb = false, rmb = false;
    Vector2 mouse = default, stick = default;
    foreach (string[] key in keys.Select(k => k.Split('=')))
    {
        // "mouse=120.5,40" gives (120.5, 40); the invariant culture set at the top makes '.' the
        // decimal mark.
        Vector2 Vec() => new(float.Parse(key[1].Split(',')[0]), float.Parse(key[1].Split(',')[1]));
        switch (key[0])
        {
            // A later word on the same axis wins, so "left right" gives x 1.
            case "left" or "right":
                input.x = key[0] == "left" ? -1 : 1;
                break;
            case "up" or "down":
                input.y = key[0] == "down" ? -1 : 1;
                break;
            case "thrw" or "pckp" or "jmp" or "lmb" or "rmb":
                // Buttons accumulate, so several button words in one command are all held.
                input.thrw |= key[0] == "thrw";
                input.pckp |= key[0] == "pckp";
                input.jmp |= key[0] == "jmp";
                lmb |= key[0] == "lmb";
                rmb |= key[0] == "rmb";
                break;
            case "mouse":
                mouse = Vec();
                break;
            case "stick":
                stick = Vec();
                break;
            default:
                throw new FormatException("unknown key " + key[0]);
        }
    }
    // The finally block reports state even when stepping throws, and the exception still reaches
    // the main loop afterwards.
    try
    {
        arena.Press(frames, input, lmb, rmb, mouse, stick);
    }
    finally
    {
        foreach (GenericGun gun in arena.Guns)
        {
            Console.WriteLine($"{gun.Abstr.type} {gun.Abstr.gunType.SkinName} {gun.Abstr.Ammo}/{gun.Abstr.gunType.Stats.maxAmmo} {gun.Abstr.currentFireMode} held by {(gun.grabbedBy.Count > 0 ? Name(gun.grabbedBy[0].grabber) : "nobody")} aim {gun.aimDir}");
        }
        // Only creatures in layer 1 of the room's object lists are reported.
        foreach (Creature creature in arena.room.physicalObjects[1].OfType<Creature>())
        {
            Console.WriteLine($"{Name(creature)} {(creature.dead ? "dead" : "alive")}{(creature.State is HealthState h ? $" health {h.health:0.##}" : "")} stun {creature.stun}"
                + $"{(creature is Scavenger scav ? $" fear {scav.AI.scared:0.##}" : "")} holds {string.Join(", ", creature.grasps.Select(g => g?.grabbed.abstractPhysicalObject.type.value ?? "nothing"))}");
        }
        Report("sounds", arena.room.playedSounds);
        Report("url", Application.openedURLs);
    }
}

static string Name(Creature creature) => creature is Player ? "slugcat" : creature.GetType().Name;

// Prints only when the list is non-empty, then clears it, so each press shows only what happened
// since the previous report.
static void Report<T>(string what, List<T> list)
{
    if (list.Count > 0)
    {
        Console.WriteLine($"{what}: {string.Join(", ", list)}");
    }
    list.Clear();
}
