// Stand-in for Rain World's room, camera, terrain ray traces, lights, sounds and noises. Nothing is rendered or
// heard: played sounds and noises are recorded in the room for the host to read.
using System;
using System.Collections.Generic;
using System.Linq;
using RWCustom;
using UnityEngine;

public class Room
{
    public RainWorldGame game;
    public bool[,] solid;
    public List<UpdatableAndDeletable> updateList = new();
    public List<PhysicalObject>[] physicalObjects = { new(), new(), new() };
    public List<IDrawable> drawableObjects = new();
    public List<SoundID> playedSounds = new();
    public List<Noise.InGameNoise> noises = new();

    public Room(RainWorldGame game, int width, int height)
    {
        this.game = game;
        solid = new bool[width, height];
    }

    public IntVector2 GetTilePosition(Vector2 pos) => new((int)Math.Floor(pos.x / 20f), (int)Math.Floor(pos.y / 20f));

    public Vector2 MiddleOfTile(IntVector2 pos) => new(pos.x * 20f + 10f, pos.y * 20f + 10f);

    /// <summary>
    /// The room index is always 0 in this stub; the game uses the index of the room's own abstract
    /// room.
    /// </summary>
    public WorldCoordinate GetWorldCoordinate(Vector2 pos) => new(0, GetTilePosition(pos).x, GetTilePosition(pos).y, -1);

    public Tile GetTile(Vector2 pos) => GetTile(GetTilePosition(pos));

    // Outside the room the nearest edge tile counts, as in the game.
    public Tile GetTile(IntVector2 pos)
    {
        return new Tile { Solid = solid[Math.Min(Math.Max(pos.x, 0), solid.GetLength(0) - 1), Math.Min(Math.Max(pos.y, 0), solid.GetLength(1) - 1)] };
    }

    public void AddObject(UpdatableAndDeletable obj)
    {
        obj.room = this;
        updateList.Add(obj);
        if (obj is PhysicalObject physical)
        {
            physicalObjects[physical.collisionLayer].Add(physical);
        }
        if (obj is IDrawable drawable)
        {
            drawableObjects.Add(drawable);
        }
    }

    public void RemoveObject(UpdatableAndDeletable obj)
    {
        updateList.Remove(obj);
        if (obj is PhysicalObject physical)
        {
            physicalObjects[physical.collisionLayer].Remove(physical);
        }
        if (obj is IDrawable drawable)
        {
            drawableObjects.Remove(drawable);
        }
    }

    // One frame: updates every object, then takes out those slated for deletion.
    public void Update()
    {
        for (int i = 0; i < updateList.Count; i++)
        {
            if (!updateList[i].slatedForDeletetion)
            {
                updateList[i].Update(true);
            }
        }
        foreach (UpdatableAndDeletable obj in updateList.Where(o => o.slatedForDeletetion).ToList())
        {
            RemoveObject(obj);
        }
    }

    public ChunkSoundEmitter PlaySound(SoundID soundId, BodyChunk chunk, bool loop, float vol, float pitch)
    {
        playedSounds.Add(soundId);
        return new ChunkSoundEmitter { chunk = chunk, volume = vol, pitch = pitch };
    }

    public ChunkSoundEmitter PlaySound(SoundID soundId, Vector2 pos, float vol, float pitch)
    {
        // The position is dropped here, so the sound is recorded with no chunk or place; the game
        // plays it at that point.
        return PlaySound(soundId, null, false, vol, pitch);
    }

    public void InGameNoise(Noise.InGameNoise noise)
    {
        noises.Add(noise);
    }

    public struct Tile
    {
        public bool Solid;
    }
}

public static class SharedPhysics
{
    // The first point of solid terrain on the line from a to b, or null.
    public static Vector2? ExactTerrainRayTracePos(Room room, Vector2 a, Vector2 b)
    {
        float distance = Vector2.Distance(a, b);
        for (float d = 0f; d <= distance; d += 1f)
        {
            Vector2 pos = Vector2.Lerp(a, b, d / Math.Max(distance, 1f));
            if (room.GetTile(pos).Solid)
            {
                return pos;
            }
        }
        return null;
    }

    // True where terrain lies between a and b.
    public static bool RayTraceTilesForTerrain(Room room, Vector2 a, Vector2 b)
    {
        return ExactTerrainRayTracePos(room, a, b).HasValue;
    }
}

public class SoundID : ExtEnum<SoundID>
{
    public static readonly SoundID Gate_Clamp_Lock = new(nameof(Gate_Clamp_Lock), true);
    public static readonly SoundID Vulture_Wing_Woosh_LOOP = new(nameof(Vulture_Wing_Woosh_LOOP), true);
    public static readonly SoundID Snail_Warning_Click = new(nameof(Snail_Warning_Click), true);
    public static readonly SoundID Bomb_Explode = new(nameof(Bomb_Explode), true);

    public SoundID(string value, bool register = false) : base(value, register)
    {
    }
}

public class ChunkSoundEmitter
{
    public BodyChunk chunk;
    public bool alive = true, requireActiveUpkeep;
    public float volume, pitch;
}

public class Noise
{
    public struct InGameNoise
    {
        public Vector2 pos;
        public float strength, interesting;
        public PhysicalObject sourceObject;

        public InGameNoise(Vector2 pos, float strength, PhysicalObject sourceObject, float interesting)
        {
            this.pos = pos;
            this.strength = strength;
            this.sourceObject = sourceObject;
            this.interesting = interesting;
        }
    }
}

public class LightSource : UpdatableAndDeletable
{
    private Vector2 pos;
    public Color color;
    public UpdatableAndDeletable tiedToObject;
    public float setRad, setAlpha, affectedByPaletteDarkness;

    public LightSource(Vector2 initPos, bool environmentalLight, Color color, UpdatableAndDeletable tiedToObject)
    {
        pos = initPos;
        this.color = color;
        this.tiedToObject = tiedToObject;
    }

    public override void Update(bool eu)
    {
        if (tiedToObject != null && tiedToObject.slatedForDeletetion)
        {
            Destroy();
        }
    }
}

public struct RoomPalette
{
}

public class RoomCamera
{
    public RainWorldGame game;
    public Room room;
    public Vector2 pos;
    public RoomPalette currentPalette;
    public List<SpriteLeaser> spriteLeasers = new();
    private readonly Dictionary<string, FContainer> containers = new();

    public RoomCamera(RainWorldGame game)
    {
        this.game = game;
        foreach (string layer in new[] { "Background", "Midground", "Items", "Foreground", "HUD" })
        {
            containers[layer] = new FContainer();
        }
    }

    public FContainer ReturnFContainer(string layerName) => containers[layerName];

    // One drawn frame: new drawable objects in the room get sprite leasers; leasers marked for deletion last frame go.
    public void DrawUpdate(float timeStacker, float timeSpeed)
    {
        foreach (IDrawable drawable in room.drawableObjects.Where(d => !spriteLeasers.Any(s => s.drawableObject == d)).ToList())
        {
            spriteLeasers.Add(new SpriteLeaser(drawable, this));
        }
        foreach (SpriteLeaser sLeaser in spriteLeasers.ToList())
        {
            if (sLeaser.deleteMeNextFrame)
            {
                spriteLeasers.Remove(sLeaser);
            }
            else
            {
                sLeaser.Update(timeStacker, this, pos);
            }
        }
    }

    public class SpriteLeaser
    {
        public IDrawable drawableObject;
        public FSprite[] sprites;
        public bool deleteMeNextFrame;

        public SpriteLeaser(IDrawable obj, RoomCamera rCam)
        {
            drawableObject = obj;
            obj.InitiateSprites(this, rCam);
            obj.ApplyPalette(this, rCam, rCam.currentPalette);
        }

        public void Update(float timeStacker, RoomCamera rCam, Vector2 camPos)
        {
            drawableObject.DrawSprites(this, rCam, timeStacker, camPos);
        }

        public void CleanSpritesAndRemove()
        {
            deleteMeNextFrame = true;
            foreach (FSprite sprite in sprites)
            {
                sprite.RemoveFromContainer();
            }
        }
    }
}
