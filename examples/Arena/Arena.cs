/*
 * Sets up a test host around the mod and drives one room of the game frame by frame. The
 * constructor copies the saved options into MachineConnector. Only the first Arena in the process
 * enables the plugin and runs mod init, because the plugin, its hooks and its registrations are
 * static; every Arena then reloads the config, reseeds Random, clears shared input, and builds a
 * fresh game, room, camera and sandbox session. The Add methods give each object the next EntityID
 * number and place it in the room through Place. Press holds one input for a number of frames, and
 * Draw runs a camera draw.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Artificers_Arsenal;
using RWCustom;
using UnityEngine;

// The host's part: loads the plugin as BepInEx does and runs the game's mod init once per process, then starts a game
// with the saved options, builds one room (20 px tiles, a solid floor) with its camera and steps it with the input.
public class Arena
{
    /// <summary>
    /// Shared by every Arena in the process and null only before the first one, which is what
    /// triggers the one-time enable and mod init.
    /// </summary>
    public static Plugin plugin;
    public readonly RainWorldGame game;
    public readonly Room room;
    public readonly SandboxGameSession session;
    /// <summary>
    /// Per-arena counter, starting at 0, for the number part of each added object's EntityID; it
    /// advances even when an add then throws.
    /// </summary>
    private int nextID;

    public Arena(IDictionary<string, string> savedOptions = null, int width = 40, int height = 20)
    {
        // Cleared first so options set for an earlier Arena do not carry over; null savedOptions
        // means no saved values at all.
        MachineConnector.savedValues.Clear();
        foreach (var option in savedOptions ?? new Dictionary<string, string>())
        {
            MachineConnector.savedValues[option.Key] = option.Value;
        }
        // Later arenas skip this block, since calling OnEnable again would subscribe every hook a
        // second time.
        if (plugin == null)
        {
            // Added before the plugin loads so that AssetManager.ResolveFilePath can find the
            // mod's files in the "mod" folder beside the host binary.
            ModManager.ActiveMods.Add(new ModManager.Mod { id = Plugin.ID, path = Path.Combine(AppContext.BaseDirectory, "mod") });
            // The RainWorld constructor sets Custom.rainWorld, which the game below is built from.
            var rainWorld = new RainWorld();
            plugin = new Plugin();
            plugin.OnEnable();
            // Runs after OnEnable so the plugin's OnModsInit hook is already attached; that hook
            // creates and registers the options object read on the next line.
            rainWorld.OnModsInit();
        }
        // Reloaded for every arena, not just the first, because the RainWorldGame constructor hook
        // reads option values when the game below is built.
        MachineConnector.GetRegisteredOI(Plugin.ID).config.Reload();
        // A fixed seed of 0 makes every run's random choices repeat.
        UnityEngine.Random.InitState(0);
        // Input and opened URLs are static and would otherwise keep the previous arena's values.
        Array.Clear(RWInput.inputs, 0, RWInput.inputs.Length);
        Application.openedURLs.Clear();
        // Building the game runs the plugin's constructor hook, which copies the option values
        // into GenericGun's static settings.
        game = new RainWorldGame(new ProcessManager(Custom.rainWorld));
        room = new Room(game, width, height);
        // Bottom row only: for width 40, tiles 0 through 39 of row 0.
        Solid(0, 0, width - 1, 0);
        game.cameras[0].room = room;
        session = new SandboxGameSession(game, room);
    }

    /// <summary>
    /// Only guns still in the room's update list; a gun removed from the room stops being reported.
    /// </summary>
    public IEnumerable<GenericGun> Guns => room.updateList.OfType<GenericGun>();

    /// <summary>
    /// Both corners are inclusive, so Solid(2, 1, 4, 1) marks tiles 2, 3 and 4 of row 1, and a
    /// second corner below or left of the first marks nothing.
    /// </summary>
    public void Solid(int x, int y, int x2, int y2)
    {
        for (int tx = x; tx <= x2; tx++)
        {
            for (int ty = y; ty <= y2; ty++)
            {
                room.solid[tx, ty] = true;
            }
        }
    }

    public Player AddPlayer(int x, int y, bool gamePad = false)
    {
        // Room 0, tile (x, y), node -1; PlayerState(0) makes every added player number 0, which
        // the input hooks use to pick the controls.
        var abstractPlayer = new AbstractCreature(game.world, new WorldCoordinate(0, x, y, -1), new EntityID(-1, nextID++)) { state = new PlayerState(0) };
        var player = new Player(abstractPlayer, game.world);
        // All players share control set 0, so the flag from the last AddPlayer applies to every
        // player.
        Custom.rainWorld.options.controls[0].gamePad = gamePad;
        return Place(abstractPlayer, player);
    }

    public Creature AddCreature(string type, int x, int y)
    {
        var abstractCreature = new AbstractCreature(game.world, new WorldCoordinate(0, x, y, -1), new EntityID(-1, nextID++));
        // Only these two names are accepted; any other throws before Place runs.
        return Place(abstractCreature, type switch
        {
            "Scavenger" => new Scavenger(abstractCreature, game.world),
            "Creature" => new Creature(abstractCreature, game.world),
            _ => throw new ArgumentException("unknown creature type " + type)
        });
    }

    // As the game loads a saved object: "ID<oA>type<oA>room.x.y.node<oA>data".
    public PhysicalObject AddItem(string type, int x, int y, string data = "")
    {
        // Goes through the same parse as a saved object, so gun types are built by their fisob
        // hook; x 3, y 1 gives the position part "0.3.1.-1".
        AbstractPhysicalObject item = SaveState.AbstractPhysicalObjectFromString(game.world, $"{new EntityID(-1, nextID++)}<oA>{type}<oA>0.{x}.{y}.-1<oA>{data}");
        item.Realize();
        // If realizing gives no object, this throws and nothing is placed in the room.
        return Place(item, item.realizedObject ?? throw new ArgumentException("unknown item type " + type));
    }

    // As the sandbox editor places an unlock's icon.
    public PhysicalObject Unlock(string name, int x, int y)
    {
        var unlockID = new MultiplayerUnlocks.SandboxUnlockID(name);
        // Taking the count first means the first physical object the spawn appends is the one
        // returned; an unlock that spawns nothing throws.
        int before = room.updateList.Count;
        // The name is resolved to icon data through the SymbolDataForSandboxUnlock hook, and the
        // icon is placed at the middle of the tile.
        session.SpawnEntity(new SandboxEditor.PlacedIconData(room.MiddleOfTile(new IntVector2(x, y)), MultiplayerUnlocks.SymbolDataForSandboxUnlock(unlockID), new EntityID(-1, nextID++)));
        return room.updateList.Skip(before).OfType<PhysicalObject>().FirstOrDefault() ?? throw new ArgumentException("no sandbox unlock " + name);
    }

    // Runs frames with the keys held; the mouse is in room pixels, the stick is the gamepad's right stick.
    public void Press(int frames, Player.InputPackage input, bool lmb = false, bool rmb = false, Vector2 mouse = default, Vector2 stick = default)
    {
        // The same input is held for every frame; with frames 0 the input is set but the room is
        // not stepped.
        RWInput.inputs[0] = input;
        Input.mouseButtons[0] = lmb;
        Input.mouseButtons[1] = rmb;
        Futile.mousePosition = mouse;
        // Axes2D[1] is the right stick of player 0's first joystick.
        Custom.rainWorld.options.controls[0].player.controllers.Joysticks[0].Axes2D[1].value = stick;
        for (int i = 0; i < frames; i++)
        {
            room.Update();
        }
    }

    public void Draw()
    {
        game.cameras[0].DrawUpdate(1f, 1f);
    }

    /// <summary>
    /// Links the abstract object to its realized object, adds the object to the room, and returns
    /// it with the caller's type.
    /// </summary>
    private T Place<T>(AbstractPhysicalObject abstractObject, T obj) where T : PhysicalObject
    {
        abstractObject.realizedObject = obj;
        obj.PlaceInRoom(room);
        return obj;
    }
}
