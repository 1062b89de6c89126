/*
 * Registers the revolver as a Fisobs item type and builds its abstract gun from saved
 * "ammo;skin;fireMode" text or a sandbox unlock. When Plugin.allGunsInSandbox is set at
 * construction it also registers six numbered unlocks with data 1 to 6 and one more with data 28,
 * each decoded by Parse as a skin index one lower. Sandbox spawns get a full magazine, and every
 * result is clamped to the skin's maxAmmo. GunIcon turns the same data into a sprite name.
 */
using System;
using Fisobs.Core;
using Fisobs.Items;
using Fisobs.Properties;
using Fisobs.Sandbox;
using static MultiplayerUnlocks;
using RWCustom;
using UnityEngine;
using Random = UnityEngine.Random;

namespace Artificers_Arsenal
{
    public class RevolverFisob : Fisob
    {
        public static readonly AbstractPhysicalObject.AbstractObjectType Revolver =
            new("GenericRevolver", true);

        public static readonly SandboxUnlockID GenericRevolverUnlock =
            new(nameof(GenericRevolverUnlock), true);

        public RevolverFisob() : base(Revolver)
        {
            SandboxPerformanceCost = new(0.35f, 0f);


            RegisterUnlock(GenericRevolverUnlock);

            // Evaluated once in the constructor, so the extra unlocks depend on the setting's
            // value at that time.
            if (Plugin.allGunsInSandbox)
            {
                // i = 0 registers data 1, so skin index 0 is reachable while data 0 still means
                // the plain revolver.
                for (var i = 0; i <= 5; i++)
                    RegisterUnlock(new($"GenericGunUnlock{i}", true), null, i + 1);
                // Data 28 follows the same minus-one rule and selects skin index 27.
                RegisterUnlock(new("GenericGunUnlockCheifHip", true), null, 28);
            }

            Icon = new GunIcon();
        }

        public override AbstractPhysicalObject Parse(World world, EntitySaveData entitySaveData, SandboxUnlock unlock)
        {
            // Short or empty data is replaced by 999 ammo, the RGeneric sentinel and an empty fire
            // mode.
            var abstractDataSplit = entitySaveData.CustomData.Split(';');
            if (abstractDataSplit.Length < 3)
                abstractDataSplit = new[] { "999", "RGeneric", "" };

            var abstractGun = new AbstractGenericGun(world, entitySaveData.Pos, entitySaveData.ID, Revolver)
            {
                Ammo = int.TryParse(abstractDataSplit[0], out var ammo) ? ammo : 999
            };
            // An unparsable mode leaves the constructor's choice in place.
            abstractGun.currentFireMode = Enum.TryParse<AbstractGenericGun.FireMode>(abstractDataSplit[2], out var fireMode)
                ? fireMode : abstractGun.currentFireMode;
            // RGeneric keeps the default skin; other text has to match a SkinTypes name exactly.
            if (abstractDataSplit[1] != "RGeneric")
                abstractGun.gunType.skin =
                    (AbstractGenericGun.GunType.SkinTypes)Enum.Parse(typeof(AbstractGenericGun.GunType.SkinTypes),
                        abstractDataSplit[1]);
            if (unlock is not null)
            {
                // Non-zero data rebuilds the gun type for that skin and sets Auto or Semi from its
                // stats, overriding any parsed mode.
                if (unlock.Data is not 0)
                {
                    abstractGun.gunType =
                        new AbstractGenericGun.GunType(abstractGun.type,
                            (AbstractGenericGun.GunType.SkinTypes)(unlock.Data - 1));
                    abstractGun.currentFireMode = abstractGun.gunType.Stats.auto
                        ? AbstractGenericGun.FireMode.Auto
                        : AbstractGenericGun.FireMode.Semi;
                }
                else if (Plugin.allGunsInSandbox || Random.value < 0.05)
                {
                    // With data 0 this happens when all guns are listed, or else on a 5 percent
                    // roll.
                    abstractGun.gunType.RandomizeSkin();
                }

                // Sandbox spawns ignore saved ammo and start full.
                abstractGun.Ammo = abstractGun.gunType.Stats.maxAmmo;
            }

            // Clamping maps the 999 placeholder to the skin's maxAmmo: with a capacity of 6 the
            // gun ends with 6.
            abstractGun.Ammo = Mathf.Min(abstractGun.Ammo, abstractGun.gunType.Stats.maxAmmo);

            return abstractGun;
        }

        public override ItemProperties Properties(PhysicalObject forObject)
        {
            return new GenericGunProperties(forObject as GenericGun);
        }

        public class GunIcon : Icon
        {
            public override int Data(AbstractPhysicalObject apo)
            {
                return 0;
            }

            public override Color SpriteColor(int data)
            {
                return Color.white;
            }

            public override string SpriteName(int data)
            {
                // Data returns 0 for every object, giving icon_GenericRevolver; data 28 gives
                // GenericRevolverSkin: plus the SkinTypes name at index 27.
                return data is not 0 ? "GenericRevolverSkin:" + typeof(AbstractGenericGun.GunType.SkinTypes).GetEnumName(data - 1) : "icon_GenericRevolver";
            }
        }
    }
}
