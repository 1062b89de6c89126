// Stand-in for Rain World's game process: the RainWorld object, a game start, options and controls, the host's input,
// mod folders, the parse of saved object strings and the sandbox's unlocks, icons and spawns.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text.RegularExpressions;
using RWCustom;
using UnityEngine;

public class RainWorld : MonoBehaviour
{
    public Options options = new();
    public Dictionary<string, FShader> Shaders = new() { ["HologramBehindTerrain"] = new FShader("HologramBehindTerrain") };

    public RainWorld()
    {
        Custom.rainWorld = this;
    }

    // Run by the host once every plugin is enabled.
    public void OnModsInit()
    {
        On.RainWorld.OnModsInit_Chain(self => { })(this);
    }
}

public class ProcessManager
{
    public RainWorld rainWorld;

    public ProcessManager(RainWorld rainWorld)
    {
        this.rainWorld = rainWorld;
    }
}

public class RainWorldGame
{
    public RainWorld rainWorld;
    public World world;
    public RoomCamera[] cameras;

    public RainWorldGame(ProcessManager manager)
    {
        On.RainWorldGame.ctor_Chain((self, m) =>
        {
            self.rainWorld = m.rainWorld;
            self.world = new World(self);
            self.cameras = new[] { new RoomCamera(self) };
        })(this, manager);
    }
}

public class Options
{
    public ControlSetup[] controls = { new(), new(), new(), new() };

    public class ControlSetup
    {
        public bool gamePad;
        public Rewired.Player player = new();
    }
}

public static class RWInput
{
    // Set by the host: what each player presses this frame.
    public static readonly Player.InputPackage[] inputs = new Player.InputPackage[4];

    public static Player.InputPackage PlayerInput(int playerNumber) => inputs[playerNumber];
}

public static class ModManager
{
    public static readonly List<Mod> ActiveMods = new();

    public class Mod
    {
        public string id, path;
    }
}

public static class AssetManager
{
    public static string ResolveFilePath(string path)
    {
        foreach (ModManager.Mod mod in ModManager.ActiveMods)
        {
            if (File.Exists(Path.Combine(mod.path, path)))
            {
                return Path.Combine(mod.path, path);
            }
        }
        return path;
    }
}

public class SaveState
{
    // Reads "ID<oA>type<oA>room.x.y.node[<oA>…]" into an abstract object of that type.
    public static AbstractPhysicalObject AbstractPhysicalObjectFromString(World world, string objString)
    {
        // In this stub every type becomes a plain AbstractPhysicalObject and the parts after the
        // position are ignored, whereas the game builds type-specific objects, such as spears and
        // pearls, from them.
        return On.SaveState.AbstractPhysicalObjectFromString_Chain((w, s) =>
        {
            string[] parts = Regex.Split(s, "<oA>");
            return new AbstractPhysicalObject(w, new AbstractPhysicalObject.AbstractObjectType(parts[1]), null, WorldCoordinate.FromString(parts[2]), EntityID.FromString(parts[0]));
        })(world, objString);
    }
}

public class MultiplayerUnlocks
{
    public static IconSymbol.IconSymbolData SymbolDataForSandboxUnlock(SandboxUnlockID unlockID)
    {
        // In this stub, any unlock not taken by a hook gives empty data with no item type, unlike
        // the game, which maps its own creature and item unlocks.
        return On.MultiplayerUnlocks.SymbolDataForSandboxUnlock_Chain(id => default)(unlockID);
    }

    public class SandboxUnlockID : ExtEnum<SandboxUnlockID>
    {
        public SandboxUnlockID(string value, bool register = false) : base(value, register)
        {
        }
    }
}

public class IconSymbol
{
    public struct IconSymbolData
    {
        public AbstractPhysicalObject.AbstractObjectType itemType;
        public int intData;

        public IconSymbolData(AbstractPhysicalObject.AbstractObjectType itemType, int intData)
        {
            this.itemType = itemType;
            this.intData = intData;
        }
    }
}

public static class ItemSymbol
{
    public static string SpriteNameForItem(AbstractPhysicalObject.AbstractObjectType itemType, int intData)
    {
        // Any type gives "Symbol_" plus its name in this stub, while the game gives specific names
        // only for the item types it lists.
        return On.ItemSymbol.SpriteNameForItem_Chain((type, data) => "Symbol_" + type)(itemType, intData);
    }
}

public class SandboxEditor
{
    public class PlacedIconData
    {
        public Vector2 pos;
        public IconSymbol.IconSymbolData data;
        public EntityID ID;

        public PlacedIconData(Vector2 pos, IconSymbol.IconSymbolData data, EntityID ID)
        {
            this.pos = pos;
            this.data = data;
            this.ID = ID;
        }
    }
}

public class SandboxGameSession
{
    public RainWorldGame game;
    public Room room;

    public SandboxGameSession(RainWorldGame game, Room room)
    {
        this.game = game;
        this.room = room;
    }

    // Places the item of a sandbox icon in the room.
    public void SpawnEntity(SandboxEditor.PlacedIconData placedIconData)
    {
        // Only items are spawned in this stub, as plain objects with no type-specific data; the
        // game also spawns creatures from their icons.
        On.SandboxGameSession.SpawnEntity_Chain((self, p) =>
        {
            var item = new AbstractPhysicalObject(self.game.world, p.data.itemType, null, self.room.GetWorldCoordinate(p.pos), p.ID);
            item.Realize();
            item.realizedObject?.PlaceInRoom(self.room);
        })(this, placedIconData);
    }
}

namespace RWCustom
{
    public struct IntVector2
    {
        public int x, y;

        public IntVector2(int x, int y)
        {
            this.x = x;
            this.y = y;
        }

        public Vector2 ToVector2() => new(x, y);

        public static bool operator ==(IntVector2 a, IntVector2 b) => a.x == b.x && a.y == b.y;
        public static bool operator !=(IntVector2 a, IntVector2 b) => !(a == b);
        public override bool Equals(object obj) => obj is IntVector2 other && this == other;
        public override int GetHashCode() => x * 7919 + y;
    }

    public static class Custom
    {
        public static RainWorld rainWorld;

        // Degrees clockwise from up, as the game measures them.
        public static float VecToDeg(Vector2 v) => Mathf.Atan2(v.x, v.y) * Mathf.Rad2Deg;

        public static float Angle(Vector2 a, Vector2 b) => VecToDeg(b - a);

        public static Vector2 rotateVectorDeg(Vector2 vec, float degAng)
        {
            float rad = -degAng * Mathf.Deg2Rad;
            return new Vector2(vec.x * Mathf.Cos(rad) - vec.y * Mathf.Sin(rad), vec.x * Mathf.Sin(rad) + vec.y * Mathf.Cos(rad));
        }

        public static Vector2 PerpendicularVector(Vector2 v) => new(-v.normalized.y, v.normalized.x);

        public static Color RGB2RGBA(Color rgb, float a) => new(rgb.r, rgb.g, rgb.b, a);

        public static string GetDisplayFont() => "DisplayFont";
    }
}
