// Stand-in for MonoMod's HookGen events (namespace On): `On.X.Y += (orig, self, ...) => ...` wraps the game's method;
// the stand-in method runs the chain, the last hook added first, down to the game's own body.
using System;
using UnityEngine;

namespace On
{
    internal static class HookChain
    {
        /// <summary>
        /// Hooks take effect only through a chain built here, from those subscribed when it runs;
        /// MonoMod's HookGen instead detours the game's method itself as each hook is added.
        /// </summary>
        internal static TOrig Wrap<THook, TOrig>(THook hooks, TOrig orig, Func<THook, TOrig, TOrig> wrap) where THook : Delegate
        {
            foreach (Delegate hook in hooks?.GetInvocationList() ?? Array.Empty<Delegate>())
            {
                orig = wrap((THook)hook, orig);
            }
            return orig;
        }
    }

    public static class RainWorld
    {
        public delegate void orig_OnModsInit(global::RainWorld self);
        public delegate void hook_OnModsInit(orig_OnModsInit orig, global::RainWorld self);
        public static event hook_OnModsInit OnModsInit;
        internal static orig_OnModsInit OnModsInit_Chain(orig_OnModsInit orig) => HookChain.Wrap(OnModsInit, orig, (h, o) => self => h(o, self));
    }

    public static class RainWorldGame
    {
        public delegate void orig_ctor(global::RainWorldGame self, ProcessManager manager);
        public delegate void hook_ctor(orig_ctor orig, global::RainWorldGame self, ProcessManager manager);
        public static event hook_ctor ctor;
        internal static orig_ctor ctor_Chain(orig_ctor orig) => HookChain.Wrap(ctor, orig, (h, o) => (self, manager) => h(o, self, manager));
    }

    public static class Player
    {
        public delegate void orig_checkInput(global::Player self);
        public delegate void hook_checkInput(orig_checkInput orig, global::Player self);
        public static event hook_checkInput checkInput;
        internal static orig_checkInput checkInput_Chain(orig_checkInput orig) => HookChain.Wrap(checkInput, orig, (h, o) => self => h(o, self));

        public delegate bool orig_IsObjectThrowable(global::Player self, PhysicalObject obj);
        public delegate bool hook_IsObjectThrowable(orig_IsObjectThrowable orig, global::Player self, PhysicalObject obj);
        public static event hook_IsObjectThrowable IsObjectThrowable;
        internal static orig_IsObjectThrowable IsObjectThrowable_Chain(orig_IsObjectThrowable orig) => HookChain.Wrap(IsObjectThrowable, orig, (h, o) => (self, obj) => h(o, self, obj));

        public delegate global::Player.ObjectGrabability orig_Grabability(global::Player self, PhysicalObject obj);
        public delegate global::Player.ObjectGrabability hook_Grabability(orig_Grabability orig, global::Player self, PhysicalObject obj);
        public static event hook_Grabability Grabability;
        internal static orig_Grabability Grabability_Chain(orig_Grabability orig) => HookChain.Wrap(Grabability, orig, (h, o) => (self, obj) => h(o, self, obj));
    }

    public static class Scavenger
    {
        public delegate void orig_Throw(global::Scavenger self, Vector2 throwDir);
        public delegate void hook_Throw(orig_Throw orig, global::Scavenger self, Vector2 throwDir);
        public static event hook_Throw Throw;
        internal static orig_Throw Throw_Chain(orig_Throw orig) => HookChain.Wrap(Throw, orig, (h, o) => (self, dir) => h(o, self, dir));
    }

    public static class ScavengerAI
    {
        public delegate int orig_CollectScore(global::ScavengerAI self, PhysicalObject obj, bool weaponFiltered);
        public delegate int hook_CollectScore(orig_CollectScore orig, global::ScavengerAI self, PhysicalObject obj, bool weaponFiltered);
        public static event hook_CollectScore CollectScore;
        internal static orig_CollectScore CollectScore_Chain(orig_CollectScore orig) => HookChain.Wrap(CollectScore, orig, (h, o) => (self, obj, w) => h(o, self, obj, w));

        public delegate int orig_WeaponScore(global::ScavengerAI self, PhysicalObject obj, bool pickupDropInsteadOfWeaponSelection);
        public delegate int hook_WeaponScore(orig_WeaponScore orig, global::ScavengerAI self, PhysicalObject obj, bool pickupDropInsteadOfWeaponSelection);
        public static event hook_WeaponScore WeaponScore;
        internal static orig_WeaponScore WeaponScore_Chain(orig_WeaponScore orig) => HookChain.Wrap(WeaponScore, orig, (h, o) => (self, obj, p) => h(o, self, obj, p));
    }

    public static class SaveState
    {
        public delegate AbstractPhysicalObject orig_AbstractPhysicalObjectFromString(World world, string objString);
        public delegate AbstractPhysicalObject hook_AbstractPhysicalObjectFromString(orig_AbstractPhysicalObjectFromString orig, World world, string objString);
        public static event hook_AbstractPhysicalObjectFromString AbstractPhysicalObjectFromString;
        internal static orig_AbstractPhysicalObjectFromString AbstractPhysicalObjectFromString_Chain(orig_AbstractPhysicalObjectFromString orig) => HookChain.Wrap(AbstractPhysicalObjectFromString, orig, (h, o) => (world, s) => h(o, world, s));
    }

    public static class MultiplayerUnlocks
    {
        public delegate IconSymbol.IconSymbolData orig_SymbolDataForSandboxUnlock(global::MultiplayerUnlocks.SandboxUnlockID unlockID);
        public delegate IconSymbol.IconSymbolData hook_SymbolDataForSandboxUnlock(orig_SymbolDataForSandboxUnlock orig, global::MultiplayerUnlocks.SandboxUnlockID unlockID);
        public static event hook_SymbolDataForSandboxUnlock SymbolDataForSandboxUnlock;
        internal static orig_SymbolDataForSandboxUnlock SymbolDataForSandboxUnlock_Chain(orig_SymbolDataForSandboxUnlock orig) => HookChain.Wrap(SymbolDataForSandboxUnlock, orig, (h, o) => id => h(o, id));
    }

    public static class ItemSymbol
    {
        public delegate string orig_SpriteNameForItem(AbstractPhysicalObject.AbstractObjectType itemType, int intData);
        public delegate string hook_SpriteNameForItem(orig_SpriteNameForItem orig, AbstractPhysicalObject.AbstractObjectType itemType, int intData);
        public static event hook_SpriteNameForItem SpriteNameForItem;
        internal static orig_SpriteNameForItem SpriteNameForItem_Chain(orig_SpriteNameForItem orig) => HookChain.Wrap(SpriteNameForItem, orig, (h, o) => (type, data) => h(o, type, data));
    }

    public static class SandboxGameSession
    {
        public delegate void orig_SpawnEntity(global::SandboxGameSession self, SandboxEditor.PlacedIconData placedIconData);
        public delegate void hook_SpawnEntity(orig_SpawnEntity orig, global::SandboxGameSession self, SandboxEditor.PlacedIconData placedIconData);
        public static event hook_SpawnEntity SpawnEntity;
        internal static orig_SpawnEntity SpawnEntity_Chain(orig_SpawnEntity orig) => HookChain.Wrap(SpawnEntity, orig, (h, o) => (self, p) => h(o, self, p));
    }
}
