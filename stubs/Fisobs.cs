// Working replacement for Fisobs (the item library the mod registers its guns with), written from the mod's calls:
// it keeps the registered fisobs and reaches the game through its hook events.
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using Fisobs.Items;
using Fisobs.Properties;
using Fisobs.Sandbox;
using UnityEngine;
using static AbstractPhysicalObject;
using static MultiplayerUnlocks;

namespace Fisobs.Core
{
    public interface IContent
    {
    }

    public static class Content
    {
        /// <summary>
        /// Entries that are not a Fisob are skipped in this stub, whereas the Fisobs library also
        /// registers creature content.
        /// </summary>
        public static void Register(params IContent[] content)
        {
            foreach (Fisob fisob in content.OfType<Fisob>())
            {
                FisobRegistry.Add(fisob);
            }
        }
    }

    public abstract class Icon
    {
        public abstract int Data(AbstractPhysicalObject apo);

        public abstract Color SpriteColor(int data);

        public abstract string SpriteName(int data);
    }

    public struct EntitySaveData
    {
        public AbstractObjectType Type;
        public EntityID ID;
        public WorldCoordinate Pos;
        public string CustomData;

        public EntitySaveData(AbstractObjectType type, EntityID id, WorldCoordinate pos, string customData)
        {
            Type = type;
            ID = id;
            Pos = pos;
            CustomData = customData;
        }

        // The game's saved object string, with the custom data last.
        public override string ToString() => $"{ID}<oA>{Type}<oA>{Pos.SaveToString()}<oA>{CustomData}";
    }

    public static class Ext
    {
        public static string SaveToString(this AbstractPhysicalObject apo, string customData = "")
        {
            return new EntitySaveData(apo.type, apo.ID, apo.pos, customData).ToString();
        }
    }
}

namespace Fisobs.Items
{
    using Fisobs.Core;

    public abstract class Fisob : IContent
    {
        public readonly AbstractObjectType Type;
        public readonly List<SandboxUnlock> SandboxUnlocks = new();
        public Icon Icon;
        public SandboxPerformanceCost SandboxPerformanceCost;

        protected Fisob(AbstractObjectType type)
        {
            Type = type;
        }

        public void RegisterUnlock(SandboxUnlockID type, SandboxUnlockID parent = null, int data = 0)
        {
            SandboxUnlocks.Add(new SandboxUnlock(type, parent, data));
        }

        public abstract AbstractPhysicalObject Parse(World world, EntitySaveData saveData, SandboxUnlock unlock);

        public virtual ItemProperties Properties(PhysicalObject forObject) => null;
    }

    internal static class FisobRegistry
    {
        private static readonly Dictionary<AbstractObjectType, Fisob> fisobs = new();

        internal static void Add(Fisob fisob)
        {
            if (fisobs.Count == 0)
            {
                Apply();
            }
            fisobs[fisob.Type] = fisob;
        }

        private static Fisob Of(AbstractObjectType type) => type != null && fisobs.TryGetValue(type, out Fisob fisob) ? fisob : null;

        private static ItemProperties PropertiesOf(PhysicalObject obj) => Of(obj?.abstractPhysicalObject.type)?.Properties(obj);

        private static void Apply()
        {
            On.Player.Grabability += (orig, self, obj) =>
            {
                Player.ObjectGrabability grabability = orig(self, obj);
                PropertiesOf(obj)?.Grabability(self, ref grabability);
                return grabability;
            };
            On.Player.IsObjectThrowable += (orig, self, obj) =>
            {
                bool throwable = orig(self, obj);
                PropertiesOf(obj)?.Throwable(self, ref throwable);
                return throwable;
            };
            On.ScavengerAI.CollectScore += (orig, self, obj, weaponFiltered) =>
            {
                int score = orig(self, obj, weaponFiltered);
                PropertiesOf(obj)?.ScavCollectScore(self.scavenger, ref score);
                return score;
            };
            On.ScavengerAI.WeaponScore += (orig, self, obj, pickup) =>
            {
                int score = orig(self, obj, pickup);
                if (pickup)
                {
                    PropertiesOf(obj)?.ScavWeaponPickupScore(self.scavenger, ref score);
                }
                else
                {
                    PropertiesOf(obj)?.ScavWeaponUseScore(self.scavenger, ref score);
                }
                return score;
            };
            On.SaveState.AbstractPhysicalObjectFromString += (orig, world, objString) =>
            {
                string[] parts = Regex.Split(objString, "<oA>");
                Fisob fisob = Of(new AbstractObjectType(parts[1]));
                return fisob == null ? orig(world, objString)
                    : fisob.Parse(world, new EntitySaveData(fisob.Type, EntityID.FromString(parts[0]), WorldCoordinate.FromString(parts[2]), parts.Length > 3 ? parts[3] : ""), null);
            };
            On.MultiplayerUnlocks.SymbolDataForSandboxUnlock += (orig, unlockID) =>
            {
                Fisob fisob = fisobs.Values.FirstOrDefault(f => f.SandboxUnlocks.Any(u => u.Type == unlockID));
                return fisob == null ? orig(unlockID) : new IconSymbol.IconSymbolData(fisob.Type, fisob.SandboxUnlocks.First(u => u.Type == unlockID).Data);
            };
            On.ItemSymbol.SpriteNameForItem += (orig, itemType, intData) => Of(itemType)?.Icon.SpriteName(intData) ?? orig(itemType, intData);
            On.SandboxGameSession.SpawnEntity += (orig, self, placed) =>
            {
                Fisob fisob = Of(placed.data.itemType);
                if (fisob == null)
                {
                    orig(self, placed);
                    return;
                }
                SandboxUnlock unlock = fisob.SandboxUnlocks.FirstOrDefault(u => u.Data == placed.data.intData);
                AbstractPhysicalObject item = fisob.Parse(self.game.world, new EntitySaveData(fisob.Type, placed.ID, self.room.GetWorldCoordinate(placed.pos), ""), unlock);
                item.Realize();
                item.realizedObject.PlaceInRoom(self.room);
            };
        }
    }
}

namespace Fisobs.Properties
{
    public abstract class ItemProperties
    {
        public virtual void Throwable(Player player, ref bool throwable)
        {
        }

        public virtual void Grabability(Player player, ref Player.ObjectGrabability grabability)
        {
        }

        public virtual void ScavCollectScore(Scavenger scavenger, ref int score)
        {
        }

        public virtual void ScavWeaponPickupScore(Scavenger scav, ref int score)
        {
        }

        public virtual void ScavWeaponUseScore(Scavenger scav, ref int score)
        {
        }
    }
}

namespace Fisobs.Sandbox
{
    public struct SandboxPerformanceCost
    {
        public float Linear, Exponential;

        public SandboxPerformanceCost(float linear, float exponential)
        {
            Linear = linear;
            Exponential = exponential;
        }
    }

    public class SandboxUnlock
    {
        public readonly SandboxUnlockID Type, Parent;
        public readonly int Data;

        public SandboxUnlock(SandboxUnlockID type, SandboxUnlockID parent, int data)
        {
            Type = type;
            Parent = parent;
            Data = data;
        }
    }
}
