// Stand-in for Rain World's objects and creatures: simple physics (gravity, velocity, solid tiles), simple creatures
// (health, stun, death), slugcat driven by the host's input, and a plain scavenger.
using System;
using System.Collections.Generic;
using System.Linq;
using RWCustom;
using UnityEngine;

public class ExtEnumType
{
    public readonly List<string> entries = new();
}

public class ExtEnum<T> where T : ExtEnum<T>
{
    public static readonly ExtEnumType values = new();
    public readonly string value;

    public ExtEnum(string value, bool register = false)
    {
        this.value = value;
        if (register && !values.entries.Contains(value))
        {
            values.entries.Add(value);
        }
    }

    public static bool operator ==(ExtEnum<T> a, ExtEnum<T> b) => a?.value == b?.value;
    public static bool operator !=(ExtEnum<T> a, ExtEnum<T> b) => !(a == b);
    public override bool Equals(object obj) => obj is ExtEnum<T> other && other.value == value;
    public override int GetHashCode() => value.GetHashCode();
    public override string ToString() => value;
}

public struct EntityID
{
    public int spawner, number;

    public EntityID(int spawner, int number)
    {
        this.spawner = spawner;
        this.number = number;
    }

    public override string ToString() => $"ID.{spawner}.{number}";

    public static EntityID FromString(string s)
    {
        string[] parts = s.Split('.');
        return new EntityID(int.Parse(parts[1]), int.Parse(parts[2]));
    }
}

public struct WorldCoordinate
{
    public int room, x, y, abstractNode;

    public WorldCoordinate(int room, int x, int y, int abstractNode)
    {
        this.room = room;
        this.x = x;
        this.y = y;
        this.abstractNode = abstractNode;
    }

    public IntVector2 Tile => new(x, y);

    public string SaveToString() => $"{room}.{x}.{y}.{abstractNode}";

    public static WorldCoordinate FromString(string s)
    {
        int[] parts = s.Split('.').Select(int.Parse).ToArray();
        return new WorldCoordinate(parts[0], parts[1], parts[2], parts[3]);
    }
}

public class World
{
    public RainWorldGame game;

    public World(RainWorldGame game)
    {
        this.game = game;
    }
}

public class AbstractPhysicalObject
{
    public World world;
    public AbstractObjectType type;
    public PhysicalObject realizedObject;
    public WorldCoordinate pos;
    public EntityID ID;

    public AbstractPhysicalObject(World world, AbstractObjectType type, PhysicalObject realizedObject, WorldCoordinate pos, EntityID ID)
    {
        this.world = world;
        this.type = type;
        this.realizedObject = realizedObject;
        this.pos = pos;
        this.ID = ID;
    }

    public virtual void Realize()
    {
        if (realizedObject == null && type == AbstractObjectType.Rock)
        {
            realizedObject = new Rock(this, world);
        }
        else if (realizedObject == null && type == AbstractObjectType.ScavengerBomb)
        {
            realizedObject = new ScavengerBomb(this, world);
        }
    }

    public class AbstractObjectType : ExtEnum<AbstractObjectType>
    {
        public static readonly AbstractObjectType Creature = new(nameof(Creature), true);
        public static readonly AbstractObjectType Rock = new(nameof(Rock), true);
        public static readonly AbstractObjectType ScavengerBomb = new(nameof(ScavengerBomb), true);

        public AbstractObjectType(string value, bool register = false) : base(value, register)
        {
        }
    }
}

public class AbstractCreature : AbstractPhysicalObject
{
    public CreatureState state = new HealthState();
    public Personality personality = new() { energy = 0.5f, bravery = 0.5f, nervous = 0.5f };

    public AbstractCreature(World world, WorldCoordinate pos, EntityID ID) : base(world, AbstractObjectType.Creature, null, pos, ID)
    {
    }

    public struct Personality
    {
        public float energy, bravery, nervous;
    }
}

public class CreatureState
{
    public bool alive = true;
}

public class HealthState : CreatureState
{
    public float health = 1f;
}

public class PlayerState : CreatureState
{
    public int playerNumber;

    public PlayerState(int playerNumber)
    {
        this.playerNumber = playerNumber;
    }
}

public class UpdatableAndDeletable
{
    public Room room;
    public bool slatedForDeletetion;

    public virtual void Update(bool eu)
    {
    }

    public virtual void Destroy()
    {
        slatedForDeletetion = true;
    }
}

public interface IDrawable
{
    void InitiateSprites(RoomCamera.SpriteLeaser sLeaser, RoomCamera rCam);
    void DrawSprites(RoomCamera.SpriteLeaser sLeaser, RoomCamera rCam, float timeStacker, Vector2 camPos);
    void ApplyPalette(RoomCamera.SpriteLeaser sLeaser, RoomCamera rCam, RoomPalette palette);
    void AddToContainer(RoomCamera.SpriteLeaser sLeaser, RoomCamera rCam, FContainer newContatiner);
}

public class BodyChunk
{
    public PhysicalObject owner;
    public int index;
    public Vector2 pos, lastPos, vel;
    public float rad, mass, loudness;

    public BodyChunk(PhysicalObject owner, int index, Vector2 pos, float rad, float mass)
    {
        this.owner = owner;
        this.index = index;
        this.pos = lastPos = pos;
        this.rad = rad;
        this.mass = mass;
    }

    public void HardSetPosition(Vector2 newPos)
    {
        pos = lastPos = newPos;
        vel = Vector2.zero;
    }
}

public class BodyChunkConnection
{
}

public class GraphicsModule
{
    public PhysicalObject owner;

    public GraphicsModule(PhysicalObject owner)
    {
        this.owner = owner;
    }
}

public class PhysicalObject : UpdatableAndDeletable
{
    public AbstractPhysicalObject abstractPhysicalObject;
    public BodyChunk[] bodyChunks;
    public BodyChunkConnection[] bodyChunkConnections;
    public float airFriction = 0.999f, gravity = 0.9f, bounce = 0.1f, surfaceFriction = 0.5f, waterFriction = 0.9f, buoyancy = 0.5f;
    public int collisionLayer;
    public List<Creature.Grasp> grabbedBy = new();
    public GraphicsModule graphicsModule;

    public PhysicalObject(AbstractPhysicalObject abstractPhysicalObject)
    {
        this.abstractPhysicalObject = abstractPhysicalObject;
    }

    public BodyChunk firstChunk => bodyChunks[0];

    public void PlaceInRoom(Room placeRoom)
    {
        placeRoom.AddObject(this);
        foreach (BodyChunk chunk in bodyChunks)
        {
            chunk.HardSetPosition(placeRoom.MiddleOfTile(abstractPhysicalObject.pos.Tile));
        }
    }

    // A held object stays in its holder's hand; a loose one falls, slows and stops at solid tiles.
    public override void Update(bool eu)
    {
        abstractPhysicalObject.pos = room.GetWorldCoordinate(firstChunk.pos);
        foreach (BodyChunk chunk in bodyChunks)
        {
            chunk.lastPos = chunk.pos;
            if (grabbedBy.Count > 0)
            {
                Creature grabber = grabbedBy[0].grabber;
                chunk.pos = grabber.mainBodyChunk.pos + new Vector2(grabbedBy[0].graspUsed == 0 ? -8f : 8f, 0f);
                chunk.vel = grabber.mainBodyChunk.vel;
                continue;
            }
            chunk.vel.y -= gravity;
            chunk.vel *= airFriction;
            if (room.GetTile(chunk.pos + new Vector2(chunk.vel.x + Mathf.Sign(chunk.vel.x) * chunk.rad, 0f)).Solid)
            {
                chunk.vel.x *= -bounce;
            }
            chunk.pos.x += chunk.vel.x;
            if (room.GetTile(chunk.pos + new Vector2(0f, chunk.vel.y + Mathf.Sign(chunk.vel.y) * chunk.rad)).Solid)
            {
                chunk.vel.y = chunk.vel.y < -2f ? -chunk.vel.y * bounce : 0f;
                chunk.vel.x *= 1f - surfaceFriction;
            }
            chunk.pos.y += chunk.vel.y;
        }
    }

    public override void Destroy()
    {
        for (int i = grabbedBy.Count - 1; i >= 0; i--)
        {
            grabbedBy[i].Release();
        }
        base.Destroy();
    }

    public class Appendage
    {
        public class Pos
        {
        }
    }
}

public class Rock : PhysicalObject
{
    public Rock(AbstractPhysicalObject abstractPhysicalObject, World world) : base(abstractPhysicalObject)
    {
        bodyChunks = new[] { new BodyChunk(this, 0, Vector2.zero, 4f, 0.07f) };
        collisionLayer = 2;
    }
}

public class ScavengerBomb : PhysicalObject
{
    public ScavengerBomb(AbstractPhysicalObject abstractPhysicalObject, World world) : base(abstractPhysicalObject)
    {
        bodyChunks = new[] { new BodyChunk(this, 0, Vector2.zero, 5f, 0.1f) };
        collisionLayer = 2;
    }
}

public class Creature : PhysicalObject
{
    public Grasp[] grasps = new Grasp[2];
    public int stun;

    public Creature(AbstractCreature abstractCreature, World world) : base(abstractCreature)
    {
        bodyChunks = new[] { new BodyChunk(this, 0, Vector2.zero, 9f, 0.7f) };
        collisionLayer = 1;
    }

    public AbstractCreature abstractCreature => abstractPhysicalObject as AbstractCreature;
    public CreatureState State => abstractCreature.state;
    public bool dead => !State.alive;
    public BodyChunk mainBodyChunk => bodyChunks[0];

    public override void Update(bool eu)
    {
        stun = Math.Max(0, stun - 1);
        base.Update(eu);
    }

    public bool Grab(PhysicalObject obj, int graspUsed)
    {
        if (grasps[graspUsed] != null)
        {
            return false;
        }
        grasps[graspUsed] = new Grasp(this, obj, graspUsed);
        obj.grabbedBy.Add(grasps[graspUsed]);
        return true;
    }

    public void ReleaseGrasp(int grasp)
    {
        grasps[grasp]?.Release();
    }

    /// <summary>
    /// The source, the damage type and the hit appendage are ignored here, and damage comes off
    /// health unchanged; the game scales damage by the creature's resistance to that damage type.
    /// </summary>
    public virtual void Violence(BodyChunk source, Vector2? directionAndMomentum, BodyChunk hitChunk, Appendage.Pos hitAppendage, DamageType type, float damage, float stunBonus)
    {
        if (directionAndMomentum.HasValue && hitChunk != null)
        {
            hitChunk.vel += Vector2.ClampMagnitude(directionAndMomentum.Value / hitChunk.mass, 10f);
        }
        stun = Math.Max(stun, (int)stunBonus);
        if (State is HealthState healthState)
        {
            healthState.health -= damage;
        }
        if (State is HealthState { health: <= 0f } || (!(State is HealthState) && damage >= 1f))
        {
            Die();
        }
    }

    public virtual void Die()
    {
        State.alive = false;
    }

    public class Grasp
    {
        public Creature grabber;
        public PhysicalObject grabbed;
        public int graspUsed;

        public Grasp(Creature grabber, PhysicalObject grabbed, int graspUsed)
        {
            this.grabber = grabber;
            this.grabbed = grabbed;
            this.graspUsed = graspUsed;
        }

        public void Release()
        {
            grabbed.grabbedBy.Remove(this);
            grabber.grasps[graspUsed] = null;
        }
    }

    public class DamageType : ExtEnum<DamageType>
    {
        public static readonly DamageType Stab = new(nameof(Stab), true);

        public DamageType(string value, bool register = false) : base(value, register)
        {
        }
    }
}

public class Player : Creature
{
    public InputPackage[] input = new InputPackage[10];
    public AnimationIndex animation = AnimationIndex.None;
    public BodyModeIndex bodyMode = BodyModeIndex.Default;
    public int swallowAndRegurgitateCounter, flipDirection = 1;
    private int dontGrabStuff;

    public Player(AbstractCreature abstractCreature, World world) : base(abstractCreature, world)
    {
        graphicsModule = new PlayerGraphics(this);
    }

    public PlayerState playerState => State as PlayerState;
    /// <summary>
    /// Fixed at zero in this stub; in the game it rises while the slugcat is under the mushroom
    /// effect.
    /// </summary>
    public float Adrenaline => 0f;

    // Walks, jumps, picks up the nearest object it may grab and throws the first throwable object it holds.
    public override void Update(bool eu)
    {
        checkInput();
        flipDirection = input[0].x != 0 ? input[0].x : flipDirection;
        mainBodyChunk.vel.x = input[0].x * 4f;
        if (input[0].jmp && !input[1].jmp && room.GetTile(mainBodyChunk.pos - new Vector2(0f, mainBodyChunk.rad + 1f)).Solid)
        {
            mainBodyChunk.vel.y = 9f;
        }
        int freeHand = Array.IndexOf(grasps, null);
        if (input[0].pckp && !input[1].pckp && freeHand >= 0)
        {
            PhysicalObject nearest = room.physicalObjects.SelectMany(l => l)
                .Where(o => o != this && o.grabbedBy.Count == 0 && Vector2.Distance(o.firstChunk.pos, mainBodyChunk.pos) < 40f && Grabability(o) != ObjectGrabability.CantGrab)
                .OrderBy(o => Vector2.Distance(o.firstChunk.pos, mainBodyChunk.pos)).FirstOrDefault();
            if (nearest != null)
            {
                Grab(nearest, freeHand);
            }
        }
        if (input[0].thrw && !input[1].thrw)
        {
            int grasp = Array.FindIndex(grasps, g => g != null && IsObjectThrowable(g.grabbed));
            if (grasp >= 0)
            {
                ThrowObject(grasp, eu);
            }
        }
        base.Update(eu);
        (graphicsModule as PlayerGraphics).Update();
    }

    public void checkInput()
    {
        On.Player.checkInput_Chain(self =>
        {
            Array.Copy(self.input, 0, self.input, 1, self.input.Length - 1);
            self.input[0] = RWInput.PlayerInput(self.playerState.playerNumber);
        })(this);
    }

    public ObjectGrabability Grabability(PhysicalObject obj)
    {
        return On.Player.Grabability_Chain((self, o) => o is Creature c ? (c.dead || c.stun > 0 ? ObjectGrabability.Drag : ObjectGrabability.CantGrab) : ObjectGrabability.OneHand)(this, obj);
    }

    private bool IsObjectThrowable(PhysicalObject obj)
    {
        return On.Player.IsObjectThrowable_Chain((self, o) => !(o is Creature))(this, obj);
    }

    public void ThrowObject(int grasp, bool eu)
    {
        PhysicalObject thrown = grasps[grasp].grabbed;
        ReleaseGrasp(grasp);
        thrown.firstChunk.vel = new Vector2(flipDirection * 20f, 2f);
    }

    public struct InputPackage
    {
        public int x, y;
        public bool jmp, thrw, pckp;
        public Vector2 analogueDir;

        public IntVector2 IntVec => new(x, y);
    }

    public enum ObjectGrabability
    {
        CantGrab,
        OneHand,
        BigOneHand,
        TwoHands,
        Drag
    }

    public class AnimationIndex : ExtEnum<AnimationIndex>
    {
        public static readonly AnimationIndex None = new(nameof(None), true);
        public static readonly AnimationIndex Flip = new(nameof(Flip), true);
        public static readonly AnimationIndex HangUnderVerticalBeam = new(nameof(HangUnderVerticalBeam), true);
        public static readonly AnimationIndex HangFromBeam = new(nameof(HangFromBeam), true);
        public static readonly AnimationIndex ClimbOnBeam = new(nameof(ClimbOnBeam), true);

        public AnimationIndex(string value, bool register = false) : base(value, register)
        {
        }
    }

    public class BodyModeIndex : ExtEnum<BodyModeIndex>
    {
        public static readonly BodyModeIndex Default = new(nameof(Default), true);
        public static readonly BodyModeIndex Crawl = new(nameof(Crawl), true);

        public BodyModeIndex(string value, bool register = false) : base(value, register)
        {
        }
    }
}

public class Limb
{
    public Mode mode;
    public Vector2 absoluteHuntPos;
    public float huntSpeed = 5f;
    public bool retract;
    public int retractCounter;

    public enum Mode
    {
        HuntRelativePosition,
        HuntAbsolutePosition,
        Retracted,
        Dangle
    }
}

public class SlugcatHand : Limb
{
}

public class PlayerGraphics : GraphicsModule
{
    public SlugcatHand[] hands = { new(), new() };
    public Vector2[,] drawPositions = new Vector2[1, 2];
    public Vector2 lookDirection;
    public int swallowing;

    public PlayerGraphics(PhysicalObject owner) : base(owner)
    {
    }

    public void Update()
    {
        drawPositions[0, 1] = drawPositions[0, 0];
        drawPositions[0, 0] = owner.firstChunk.pos;
        swallowing = Math.Max(0, swallowing - 1);
    }

    public void LookAtPoint(Vector2 point, float interest)
    {
        lookDirection = (point - drawPositions[0, 0]).normalized;
    }
}

public class Scavenger : Creature
{
    public ScavengerAI AI;
    public Vector2 HeadLookDir = new(1f, 0f);
    public bool Elite;

    public Scavenger(AbstractCreature abstractCreature, World world) : base(abstractCreature, world)
    {
        AI = new ScavengerAI(this);
    }

    public override void Update(bool eu)
    {
        base.Update(eu);
        if (!dead && stun == 0)
        {
            AI.Update();
        }
    }

    public void Throw(Vector2 throwDir)
    {
        On.Scavenger.Throw_Chain((self, dir) =>
        {
            PhysicalObject thrown = self.grasps[0]?.grabbed;
            self.ReleaseGrasp(0);
            if (thrown != null)
            {
                thrown.firstChunk.vel = dir.normalized * 20f;
            }
        })(this, throwDir);
    }
}

public class ScavengerAI
{
    public Scavenger scavenger;
    public float scared;

    public ScavengerAI(Scavenger scavenger)
    {
        this.scavenger = scavenger;
    }

    public bool VisualContact(Vector2 pos, float bonus)
    {
        // The bonus is ignored and only terrain between the two points counts; the game's check
        // also limits sight by distance, using the bonus.
        return !SharedPhysics.RayTraceTilesForTerrain(scavenger.room, scavenger.mainBodyChunk.pos, pos);
    }

    // A scavenger that sees a weapon used is alarmed; the plain scavenger has no more to it than its fear.
    public void SeeThrownWeapon(PhysicalObject obj, Creature thrower)
    {
    }

    public int CollectScore(PhysicalObject obj, bool weaponFiltered)
    {
        return On.ScavengerAI.CollectScore_Chain((self, o, w) => o is ScavengerBomb ? 3 : o is Rock ? 1 : 0)(this, obj, weaponFiltered);
    }

    public int WeaponScore(PhysicalObject obj, bool pickupDropInsteadOfWeaponSelection)
    {
        return On.ScavengerAI.WeaponScore_Chain((self, o, p) => o is ScavengerBomb ? 4 : o is Rock ? 2 : 0)(this, obj, pickupDropInsteadOfWeaponSelection);
    }

    // Picks up what scores highest within reach, looks at the nearest living creature of another kind it sees
    // and throws its weapon at it.
    public void Update()
    {
        Room room = scavenger.room;
        Vector2 head = scavenger.mainBodyChunk.pos;
        int freeHand = Array.IndexOf(scavenger.grasps, null);
        if (freeHand >= 0)
        {
            var best = room.physicalObjects.SelectMany(l => l)
                .Where(o => !(o is Creature) && o.grabbedBy.Count == 0 && Vector2.Distance(o.firstChunk.pos, head) < 60f)
                .Select(o => (obj: o, score: Math.Max(CollectScore(o, false), WeaponScore(o, true))))
                .OrderByDescending(c => c.score).FirstOrDefault();
            if (best.score > 0)
            {
                scavenger.Grab(best.obj, freeHand);
            }
        }
        Creature target = room.physicalObjects[1].OfType<Creature>()
            .Where(c => !(c is Scavenger) && !c.dead && VisualContact(c.mainBodyChunk.pos, 0f))
            .OrderBy(c => Vector2.Distance(c.mainBodyChunk.pos, head)).FirstOrDefault();
        if (target != null)
        {
            scavenger.HeadLookDir = (target.mainBodyChunk.pos - head).normalized;
            if (scavenger.grasps[0] != null && WeaponScore(scavenger.grasps[0].grabbed, false) > 0)
            {
                scavenger.Throw(scavenger.HeadLookDir);
            }
        }
    }
}
