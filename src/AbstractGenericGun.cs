/*
 * Builds the abstract, saveable form of the mod's guns and the stat table every skin reads from. A
 * skin value picks one of four object families (revolver, pistol, assault rifle, SMG), and a
 * GunType pairs that family with the skin. Stats come from one static dictionary keyed by skin.
 * InitGunStats fills it from four family templates, applies per-skin overrides, then scales
 * everything by global size and recoil multipliers. It must run before any gun is constructed,
 * because the constructors read Stats. Realize lazily creates the physical GenericGun, and
 * ToString writes ammo, skin name and fire mode into the save string.
 */
using System.Collections.Generic;
using Fisobs.Core;
using static Artificers_Arsenal.AbstractGenericGun;
using static Artificers_Arsenal.AbstractGenericGun.GunType;
using static Artificers_Arsenal.Plugin;

namespace Artificers_Arsenal
{

	/// <summary>
	/// Holds per-instance gun state on top of the DinoLib base: the family and skin, and the
	/// selected fire mode. Ammo itself is a base member.
	/// </summary>
	public class AbstractGenericGun : DinoLib.AbstractGun
    {
        /// <summary>
        /// Every stat lookup goes through gunType.Stats, so this must be set before anything reads
        /// stats.
        /// </summary>
        public GunType gunType;
        /// <summary>
        /// Starts as Semi here, but both constructors overwrite it from the skin's auto flag.
        /// </summary>
        public FireMode currentFireMode = FireMode.Semi;
        /// <summary>
        /// The object type is derived from the skin's enum value. Anything below PGeneric, or
        /// ChieftainsHip, becomes a revolver; 6–12 a pistol; 13–19 an assault rifle; every other
        /// value from SGeneric upward an SMG. For example, Mac10 (24) is neither below AGeneric nor
        /// below SGeneric, so it falls through to SMG, while Glock17 (12) stops at the pistol
        /// check.
        /// </summary>
        public AbstractGenericGun(World world, WorldCoordinate pos, EntityID ID, GunType.SkinTypes skin) : base(world, skin is not (>= GunType.SkinTypes.PGeneric and not GunType.SkinTypes.ChieftainsHip) ? RevolverFisob.Revolver : skin < GunType.SkinTypes.AGeneric ? PistolFisob.Pistol : skin < GunType.SkinTypes.SGeneric ? AssaultRifleFisob.AssaultRifle : SMGFisob.SMG, null, pos, ID)
        {
            // Here type is the base object's type, set by the base constructor from the mapping
            // above, so GunType gets the chosen family plus the caller's skin. Passing RGeneric
            // with the revolver type leaves the skin as RGeneric.
            gunType = new GunType(type, skin);
            // A gun spawned with an explicit skin starts with a full magazine from that skin's
            // stats, which needs InitGunStats to have run already.
            Ammo = gunType.Stats.maxAmmo;
			// Skins whose final stats have auto true start in Auto; the rest start in Semi. That
			// means every SMG skin, the assault rifle skins except HK417NATO, and Lugermorph.
			currentFireMode = gunType.Stats.auto ? FireMode.Auto : FireMode.Semi;
		}
        //silly spawn
        public AbstractGenericGun(World world, WorldCoordinate pos, EntityID ID, AbstractObjectType type) : base(world, type, null, pos, ID)
        {
            // Only the object type is known here, so GunType picks that family's generic skin (a
            // revolver stays RGeneric). Ammo is not assigned from maxAmmo in this constructor.
            gunType = new GunType(type);
            currentFireMode = gunType.Stats.auto ? FireMode.Auto : FireMode.Semi;
		}

        /// <summary>
        /// Creates the physical GenericGun only on the first call; later calls reuse the object
        /// already realized.
        /// </summary>
        public override void Realize()
        {
            if (realizedObject is null)
                realizedObject = new GenericGun(this);
        }
        //make a savedtostring dump of relavent info on gun such as ammo, and gun type, and nessesary info for respawning gun
        public override string ToString()
        {
            // The custom save data is three semicolon-separated fields in a fixed order: ammo,
            // skin enum name, fire mode enum name, for example "6;Colt45;Semi". Whatever reads it
            // back must split in this order and map the names back to the enums, so renaming an
            // enum member changes the saved text.
            return this.SaveToString($"{Ammo};{System.Enum.GetName(typeof(SkinTypes), gunType.skin)};{System.Enum.GetName(typeof(FireMode), currentFireMode)}");
        }
        //fairly self explanitory
        public class GunType
        {
            /// <summary>
            /// The object family of this skin. RandomizeSkin uses it to choose a value range, and
            /// the constructor uses it to choose the generic skin.
            /// </summary>
            public AbstractObjectType type;
            public SkinTypes skin;
            /// <summary>
            /// One shared table for every gun. Stats returns the stored object itself, so changing
            /// a field through one gun's Stats changes it for every gun with that skin. It is null
            /// until InitGunStats runs.
            /// </summary>
            public static Dictionary<SkinTypes, GunStats> Gunstats;
            /// <summary>
            /// Looks up the current skin on every access, so changing skin (for example through
            /// RandomizeSkin) switches stats at once. It throws if the table is unbuilt or the skin
            /// has no entry.
            /// </summary>
            public GunStats Stats => Gunstats[skin];
			/// <summary>
			/// Global multiplier on spriteScale and fireOffset, applied once at the end of
			/// InitGunStats. Changing it later only takes effect when the table is rebuilt.
			/// </summary>
			public static float gunSize = 1f;
			/// <summary>
			/// Works like gunSize, but multiplies both holderRecoil and gunRecoil of every skin.
			/// </summary>
			public static float gunRecoil = 1f;
			//INiC stats for every possible gun
			//yes it is as ugly as you think
			public static void InitGunStats()
            {

                // Because the dictionary is recreated, calling this again discards previous
                // entries and any runtime edits instead of throwing on duplicate keys.
                Gunstats = new();
				// Revolver template. It sets no mass, so the 0.2 default applies, and unlike the
				// other templates it turns Safety off.
				GunStats R = new()
                {
                    maxAmmo = 6,
                    reloadAmount = 3,
                    Firerate = 30,
                    akimboFirerateMultiplier = 1.5f,
                    Wobblyness = 0.75f,
                    akimboWobblyness = .8f,
                    Shakiness = 1,
                    akimboShakiness = 4,
                    rotationSpeed = 10,
                    bulletDamage = 3,
                    bulletForce = 100,
                    bulletStun = 50f,
                    spriteAnchorX = 0.25f,
                    spriteAnchorY = 0.40f,
                    spriteScale = 1.4f,
                    fireOffset = new(8, 10),
                    gunRecoil = 60,
                    holderRecoil = 20,
                    readyToFireNoise = true,
                    fireVolume = 0.9f,
					auto = false,
                    burst = false,
					AkimboAllowed = true,
					Safety = false,
					bulletSize = 1.5f
				};

                // Enum values 0–5 are the revolver block (RGeneric to Colt45). Each gets its own
                // copy, so the per-skin edits below do not leak into the other skins or the
                // template.
                for (int i = 0; i < 6; i++)
                {
                    Gunstats.Add((SkinTypes)i, new(R));
                }

				// BIG_IRON and ChieftainsHip come after the SMG block in the enum but are built
				// from the revolver template.
				Gunstats.Add(SkinTypes.BIG_IRON, new(R));
                // The flag is set directly on this entry; copies made with the GunStats copy
                // constructor start with it false.
                Gunstats[SkinTypes.BIG_IRON].BIG_IRON = true;
                Gunstats[SkinTypes.BIG_IRON].gunRecoil = 900;
                Gunstats[SkinTypes.BIG_IRON].mass = 2;
                Gunstats[SkinTypes.BIG_IRON].holderRecoil = 1000;
                Gunstats[SkinTypes.BIG_IRON].mass = 1;
                Gunstats[SkinTypes.BIG_IRON].rotationSpeed = 3;
                Gunstats[SkinTypes.BIG_IRON].bulletSize = 10;
                Gunstats[SkinTypes.BIG_IRON].bulletDamage = 1000;
                Gunstats[SkinTypes.BIG_IRON].bulletPierce = 10;
                Gunstats[SkinTypes.BIG_IRON].fireVolume = 10;
                Gunstats[SkinTypes.BIG_IRON].AkimboAllowed = false;
                Gunstats[SkinTypes.BIG_IRON].spriteAnchorX = 0.1f;
                Gunstats[SkinTypes.BIG_IRON].spriteAnchorY = 0.1f;
                Gunstats[SkinTypes.BIG_IRON].fireOffset = new (135, 75);


                // ChieftainsHip is also a revolver copy, reworked to 8 rounds, reload 4, pierce 2
                // and its own fire sound from the plugin.
                Gunstats.Add(SkinTypes.ChieftainsHip, new(R));
				Gunstats[SkinTypes.ChieftainsHip].fireOffset = new(12, 10);
                Gunstats[SkinTypes.ChieftainsHip].spriteAnchorX = 0.2f;
                Gunstats[SkinTypes.ChieftainsHip].Firerate = 20;
                Gunstats[SkinTypes.ChieftainsHip].maxAmmo = 8;
                Gunstats[SkinTypes.ChieftainsHip].reloadAmount = 4;
                Gunstats[SkinTypes.ChieftainsHip].bulletPierce = 2;
                Gunstats[SkinTypes.ChieftainsHip].Wobblyness = 0.6f;
                Gunstats[SkinTypes.ChieftainsHip].rotationSpeed = 8;
                Gunstats[SkinTypes.ChieftainsHip].holderRecoil = 25;
                Gunstats[SkinTypes.ChieftainsHip].gunRecoil = 70;
                Gunstats[SkinTypes.ChieftainsHip].bulletDamage = 5;
                Gunstats[SkinTypes.ChieftainsHip].fireSound = HeavyPistolShot;
                Gunstats[SkinTypes.ChieftainsHip].AkimboAllowed = false;

                // Pistol template. Fields not set here keep the GunStats defaults, for example
                // bulletSize stays 1.
                GunStats P = new()
                {
                    mass = 0.15f,
                    maxAmmo = 12,
                    reloadAmount = 6,
                    Firerate = 16,
                    akimboFirerateMultiplier = 1.5f,
                    Wobblyness = 0.1f,
                    akimboWobblyness = .3f,
                    Shakiness = 0.6f,
                    akimboShakiness = 3,
                    rotationSpeed = 20,
                    bulletDamage = 0.6f,
                    bulletForce = 50,
                    bulletStun = 35f,
                    spriteAnchorX = 0.25f,
                    spriteAnchorY = 0.40f,
                    spriteScale = 1.4f,
                    fireOffset = new(10, 6),
                    gunRecoil = 30,
                    holderRecoil = 5,
                    readyToFireNoise = false,
                    fireVolume = 0.7f,
					auto = false,
                    burst = false,
					AkimboAllowed = true,
				};


                // Values 6–12 are the pistol block (PGeneric to Glock17).
                for (int i = 6; i < 13; i++)
                {
                    Gunstats.Add((SkinTypes)i, new(P));
                }
                // Assault rifle template with auto and burst on; semi keeps its default of true.
                GunStats A = new()
                {
                    mass = 0.65f,
                    maxAmmo = 36,
                    reloadAmount = 18,
                    Firerate = 4,
					akimboFirerateMultiplier = 1.3f,
                    Wobblyness = 0.4f,
                    akimboWobblyness = .8f,
                    Shakiness = 1.5f,
                    akimboShakiness = 6,
                    rotationSpeed = 15,
                    bulletDamage = 2f,
                    bulletForce = 80,
                    bulletStun = 50f,
                    spriteAnchorX = 0.25f,
                    spriteAnchorY = 0.30f,
                    spriteScale = 1.8f,
                    fireOffset = new(42, 15),
                    gunRecoil = 20,
                    crawlRecoilMultiplier = 0.8f,
                    holderRecoil = 6,
                    readyToFireNoise = false,
                    fireVolume = 0.9f,
					auto = true,
                    burst = true,
                    bulletSize = 1.5f,
					secondHandHold = new(19,0.5f),
				};
                // Values 13–19 are the assault rifle block (AGeneric to HK417NATO).
                for (int i = 13; i < 20; i++)
                {
                    Gunstats.Add((SkinTypes)i, new(A));
                }
                // SMG template. It sets no bulletSize, so that stays 1.
                GunStats S = new()
                {
                    mass = 0.5f,
                    maxAmmo = 30,
                    reloadAmount = 15,
                    Firerate = 6,
					akimboFirerateMultiplier = 1.3f,
                    Wobblyness = 0.3f,
                    akimboWobblyness = .7f,
                    Shakiness = 1.2f,
                    akimboShakiness = 4,
                    rotationSpeed = 20,
                    bulletDamage = 0.7f,
                    bulletForce = 50,
                    bulletStun = 35f,
                    spriteAnchorX = 0.25f,
                    spriteAnchorY = 0.30f,
                    spriteScale = 1.8f,
                    fireOffset = new(17, 18),
                    gunRecoil = 15,
					crawlRecoilMultiplier = 0.8f,
					holderRecoil = 5,
                    readyToFireNoise = false,
                    fireVolume = 0.9f,
					auto = true,
                    burst = true,
					secondHandHold = new(18f, 3.5f)
				};
                // Values 20–25 are the SMG block (SGeneric to GreseGun45). With the two special
                // entries added earlier, every one of the 28 enum values now has a key, which the
                // final scaling loop needs.
                for (int i = 20; i < 26; i++)
                {
                    Gunstats.Add((SkinTypes)i, new(S));
                }
				#region LMG

				// The per-skin overrides below edit the copies, so they must follow the loops that
				// add them; otherwise the indexer throws KeyNotFoundException.
				Gunstats[SkinTypes.LMG].mass = .65f;
                Gunstats[SkinTypes.LMG].Firerate = 3;
                Gunstats[SkinTypes.LMG].Wobblyness = .6f;
                Gunstats[SkinTypes.LMG].maxAmmo = 120;
                Gunstats[SkinTypes.LMG].reloadAmount = 30;
                Gunstats[SkinTypes.LMG].gunRecoil = 18;
                Gunstats[SkinTypes.LMG].holderRecoil = 10;
				Gunstats[SkinTypes.LMG].crawlRecoilMultiplier = .4f;
                Gunstats[SkinTypes.LMG].rotationSpeed = 3;
                Gunstats[SkinTypes.LMG].bulletDamage = 1;
                Gunstats[SkinTypes.LMG].Shakiness = 2;
                // fireOffset is a Vector2 field of a class, so its x can be assigned in place
                // through the dictionary. The result is (2, 15), with y kept from the template.
                Gunstats[SkinTypes.LMG].fireOffset.x = 2;
				#endregion
				#region Lugermorph
				// Lugermorph is the only pistol-block skin switched to auto, so it starts in Auto
				// fire mode.
				Gunstats[SkinTypes.Lugermorph].auto = true;
				Gunstats[SkinTypes.Lugermorph].Firerate = 10;
                Gunstats[SkinTypes.Lugermorph].maxAmmo = 16;
                Gunstats[SkinTypes.Lugermorph].reloadAmount = 8;
                Gunstats[SkinTypes.Lugermorph].Shakiness = 2;
                #endregion
                #region Ultra
				Gunstats[SkinTypes.Ultra].maxAmmo = 6;
				Gunstats[SkinTypes.Ultra].reloadAmount = 2;
				Gunstats[SkinTypes.Ultra].Firerate = 8;
				Gunstats[SkinTypes.Ultra].bulletDamage = 2.5f;
				Gunstats[SkinTypes.Ultra].bulletColor = UnityEngine.Color.green;
				Gunstats[SkinTypes.Ultra].AkimboAllowed = false;
				Gunstats[SkinTypes.Ultra].laserColor = UnityEngine.Color.green;
				Gunstats[SkinTypes.Ultra].bulletPierce = 3;
				Gunstats[SkinTypes.Ultra].fireSound = LaserPew;
				Gunstats[SkinTypes.Ultra].bulletSize = 2f;
				#endregion

				#region Diamondback
				Gunstats[SkinTypes.Diamondback].bulletDamage = 10;
				Gunstats[SkinTypes.Diamondback].bulletForce = 300;
				Gunstats[SkinTypes.Diamondback].bulletStun = 120f;
				Gunstats[SkinTypes.Diamondback].Firerate = 100;
				Gunstats[SkinTypes.Diamondback].Wobblyness = .75f;
				Gunstats[SkinTypes.Diamondback].akimboWobblyness = .9f;
				Gunstats[SkinTypes.Diamondback].gunRecoil = 90;
				Gunstats[SkinTypes.Diamondback].holderRecoil = 30;
				Gunstats[SkinTypes.Diamondback].fireVolume = 2;
				Gunstats[SkinTypes.Diamondback].AkimboAllowed = false;
				Gunstats[SkinTypes.Diamondback].laserColor = UnityEngine.Color.red;
				Gunstats[SkinTypes.Diamondback].bulletSize = 2f;
				#endregion

				#region Rhino357
				Gunstats[SkinTypes.Rhino357].maxAmmo = 4;
				Gunstats[SkinTypes.Rhino357].reloadAmount = 2;
				Gunstats[SkinTypes.Rhino357].bulletDamage = 10;
				Gunstats[SkinTypes.Rhino357].bulletForce = 300;
				Gunstats[SkinTypes.Rhino357].bulletStun = 120f;
				Gunstats[SkinTypes.Rhino357].Wobblyness = .75f;
				Gunstats[SkinTypes.Rhino357].akimboWobblyness = .9f;
				Gunstats[SkinTypes.Rhino357].gunRecoil = 80;
				Gunstats[SkinTypes.Rhino357].holderRecoil = 30;
				Gunstats[SkinTypes.Rhino357].fireVolume = 2;
				Gunstats[SkinTypes.Rhino357].laserColor = UnityEngine.Color.red;
				Gunstats[SkinTypes.Rhino357].AkimboAllowed = false;
				Gunstats[SkinTypes.Rhino357].bulletSize = 2f;
				#endregion

				#region HK417NATO
				Gunstats[SkinTypes.HK417NATO].maxAmmo = 15;
				Gunstats[SkinTypes.HK417NATO].reloadAmount = 5;
				Gunstats[SkinTypes.HK417NATO].Wobblyness = .5f;
				Gunstats[SkinTypes.HK417NATO].Shakiness = 1;
				Gunstats[SkinTypes.HK417NATO].rotationSpeed = 15;
				Gunstats[SkinTypes.HK417NATO].holderRecoil = 8;
				Gunstats[SkinTypes.HK417NATO].Firerate = 12;
				// Turns off both auto and burst inherited from the assault rifle template, leaving
				// only semi set for HK417NATO.
				Gunstats[SkinTypes.HK417NATO].auto = false;
				Gunstats[SkinTypes.HK417NATO].burst = false;
				Gunstats[SkinTypes.HK417NATO].bulletPierce = 2;
				Gunstats[SkinTypes.HK417NATO].bulletDamage = 8;
				Gunstats[SkinTypes.HK417NATO].fireVolume = 1.5f;
				Gunstats[SkinTypes.HK417NATO].laserColor = UnityEngine.Color.red;
				#endregion

				#region AK47
				Gunstats[SkinTypes.AK47].Shakiness = 2;
				Gunstats[SkinTypes.AK47].rotationSpeed = 10;
				Gunstats[SkinTypes.AK47].Firerate = 3;
				Gunstats[SkinTypes.AK47].bulletDamage = 1.5f;
				Gunstats[SkinTypes.AK47].maxAmmo = 30;
				Gunstats[SkinTypes.AK47].gunRecoil = 13;
				Gunstats[SkinTypes.AK47].reloadAmount = 21;
				Gunstats[SkinTypes.AK47].fireVolume = 0.7f;
				Gunstats[SkinTypes.AK47].Wobblyness = 0.84f;
				Gunstats[SkinTypes.AK47].akimboWobblyness = 0.94f;
				Gunstats[SkinTypes.AK47].holderRecoil = 4.5f;
				Gunstats[SkinTypes.AK47].secondHandHold = new(19, 4.5f);
				#endregion
				#region Mutant
				Gunstats[SkinTypes.Mutant].Firerate = 3;
				Gunstats[SkinTypes.Mutant].maxAmmo = 42;
				Gunstats[SkinTypes.Mutant].reloadAmount = 21;
				Gunstats[SkinTypes.Mutant].Shakiness = 2;
				Gunstats[SkinTypes.Mutant].rotationSpeed = 15;
				#endregion

				#region DDM4V7NATO
				Gunstats[SkinTypes.DDM4V7NATO].rotationSpeed = 15;
				// Relative edits like this scale the template value: 0.4 × 1.1 = 0.44. Changing
				// the assault rifle template therefore also changes this skin.
				Gunstats[SkinTypes.DDM4V7NATO].Wobblyness *= 1.1f;
				Gunstats[SkinTypes.DDM4V7NATO].maxAmmo = 36;
				Gunstats[SkinTypes.DDM4V7NATO].reloadAmount = 18;
				Gunstats[SkinTypes.DDM4V7NATO].Shakiness = 2;
				Gunstats[SkinTypes.DDM4V7NATO].bulletDamage = 3;
				Gunstats[SkinTypes.DDM4V7NATO].fireVolume = 1.4f;
				#endregion

				#region LaserMinigun
				Gunstats[SkinTypes.LaserMinigun].mass = .65f;
				Gunstats[SkinTypes.LaserMinigun].maxAmmo = 60;
				Gunstats[SkinTypes.LaserMinigun].reloadAmount = 15;
				Gunstats[SkinTypes.LaserMinigun].rotationSpeed = 5;
				Gunstats[SkinTypes.LaserMinigun].Shakiness = 3;
				Gunstats[SkinTypes.LaserMinigun].crawlRecoilMultiplier = 0.7f;
				Gunstats[SkinTypes.LaserMinigun].gunRecoil = 3;
				Gunstats[SkinTypes.LaserMinigun].holderRecoil = 2;
				Gunstats[SkinTypes.LaserMinigun].Firerate = 2;
				Gunstats[SkinTypes.LaserMinigun].bulletColor = UnityEngine.Color.cyan;
				Gunstats[SkinTypes.LaserMinigun].fireSound = LaserPew;
				Gunstats[SkinTypes.LaserMinigun].fireVolume = 1;
				Gunstats[SkinTypes.LaserMinigun].firePitch = 1.1f;
				Gunstats[SkinTypes.LaserMinigun].firePitch = 0.7f;
				Gunstats[SkinTypes.LaserMinigun].bulletDamage = 0.5f;
				Gunstats[SkinTypes.LaserMinigun].bulletPierce = 2;
				Gunstats[SkinTypes.LaserMinigun].spriteAnchorY = 0.2f;
				Gunstats[SkinTypes.LaserMinigun].spriteAnchorX = 0.3f;
				Gunstats[SkinTypes.LaserMinigun].fireOffset = new (60, 16);
				Gunstats[SkinTypes.LaserMinigun].spriteScale = 1.5f;
                Gunstats[SkinTypes.LaserMinigun].burst = false;
				// With semi and burst both off, the inherited auto is the only fire flag left set
				// for LaserMinigun.
				Gunstats[SkinTypes.LaserMinigun].semi = false;
				#endregion
				#region GreseGun45
				Gunstats[SkinTypes.GreseGun45].Firerate = 5;
				Gunstats[SkinTypes.GreseGun45].maxAmmo = 54;
				Gunstats[SkinTypes.GreseGun45].reloadAmount = 27;
				#endregion

				#region Mac10
				Gunstats[SkinTypes.Mac10].mass = .2f;
				Gunstats[SkinTypes.Mac10].Firerate = 6;
				Gunstats[SkinTypes.Mac10].maxAmmo = 30;
				Gunstats[SkinTypes.Mac10].reloadAmount = 15;
				Gunstats[SkinTypes.Mac10].rotationSpeed = 20;
				Gunstats[SkinTypes.Mac10].Wobblyness = .4f;
				Gunstats[SkinTypes.Mac10].akimboWobblyness = .45f;
				Gunstats[SkinTypes.Mac10].Shakiness = 1;
				Gunstats[SkinTypes.Mac10].akimboShakiness = 3;
				Gunstats[SkinTypes.Mac10].AkimboAllowed = true;
				Gunstats[SkinTypes.Mac10].gunRecoil = 13;
				// Worked through: spriteScale 1.8 × 0.7 = 1.26 and fireOffset (17, 18) × 0.6 =
				// (10.2, 10.8), both before the global gunSize multiply.
				Gunstats[SkinTypes.Mac10].spriteScale *= 0.7f;
				Gunstats[SkinTypes.Mac10].fireOffset *= 0.6f;
				Gunstats[SkinTypes.Mac10].secondHandHold = new(-1.5f, -5f);
				Gunstats[SkinTypes.Mac10].spriteAnchorY = 0.6f;
				Gunstats[SkinTypes.Mac10].spriteAnchorX = 0.45f;
				#endregion
				#region M1Thompson
				Gunstats[SkinTypes.M1Thompson].mass = .5f;
				Gunstats[SkinTypes.M1Thompson].maxAmmo = 60;
				Gunstats[SkinTypes.M1Thompson].reloadAmount = 30;
				Gunstats[SkinTypes.M1Thompson].rotationSpeed = 5;
				Gunstats[SkinTypes.M1Thompson].Firerate = 4;
				Gunstats[SkinTypes.M1Thompson].Shakiness = 2;
				Gunstats[SkinTypes.M1Thompson].crawlRecoilMultiplier = 0.8f;
				Gunstats[SkinTypes.M1Thompson].fireOffset = new (50, 17);
				// The SMG template's 15 × 1.3 gives 19.5.
				Gunstats[SkinTypes.M1Thompson].gunRecoil *= 1.3f;
				#endregion
				#region KrissVector
				Gunstats[SkinTypes.KrissVector].maxAmmo = 30;
				Gunstats[SkinTypes.KrissVector].reloadAmount = 15;
				Gunstats[SkinTypes.KrissVector].Firerate = 1;
				Gunstats[SkinTypes.KrissVector].gunRecoil = .5f;
				Gunstats[SkinTypes.KrissVector].bulletForce *= 0.5f;
				Gunstats[SkinTypes.KrissVector].bulletDamage *= 0.5f;
				Gunstats[SkinTypes.KrissVector].mass = .3f;
				Gunstats[SkinTypes.KrissVector].Wobblyness = .5f;
				Gunstats[SkinTypes.KrissVector].rotationSpeed = 20;
				Gunstats[SkinTypes.KrissVector].spriteAnchorX = 0.6f;
				Gunstats[SkinTypes.KrissVector].spriteAnchorY = 0.55f;
				Gunstats[SkinTypes.KrissVector].fireOffset = new(10, 6);
				// The offset is replaced first and then scaled, giving (8.5, 5.1). The lines above
				// halve the SMG bulletForce and bulletDamage to 25 and 0.35.
				Gunstats[SkinTypes.KrissVector].fireOffset *= 0.85f;
				Gunstats[SkinTypes.KrissVector].spriteScale *= 0.85f;
				Gunstats[SkinTypes.KrissVector].secondHandHold = new(-1.5f, -5f);
				#endregion
				#region MP5
				Gunstats[SkinTypes.MP5].mass = .45f;
				Gunstats[SkinTypes.MP5].rotationSpeed = 25;
				Gunstats[SkinTypes.MP5].Shakiness = 0.5f;
				Gunstats[SkinTypes.MP5].holderRecoil = 3;
				Gunstats[SkinTypes.MP5].spriteAnchorX = 0.38f;

				#endregion

				#region Glock17
				Gunstats[SkinTypes.Glock17].maxAmmo = 9;
				Gunstats[SkinTypes.Glock17].reloadAmount = 9;
				Gunstats[SkinTypes.Glock17].bulletDamage = 0.45f;
				Gunstats[SkinTypes.Glock17].fireVolume = 0.7f;
				#endregion

				#region PBSSurpressed
				Gunstats[SkinTypes.PBSSurpressed].bulletDamage = .5f;
				Gunstats[SkinTypes.PBSSurpressed].firePitch = 6f;
				Gunstats[SkinTypes.PBSSurpressed].suppresed = true;
				#endregion

				#region USP
				Gunstats[SkinTypes.USP].maxAmmo = 15;
				Gunstats[SkinTypes.USP].reloadAmount = 8;
				// From the pistol template: 0.6 × 0.9 = 0.54 damage and 0.7 × 0.8 = 0.56 volume.
				Gunstats[SkinTypes.USP].bulletDamage *= 0.9f;
				Gunstats[SkinTypes.USP].fireVolume *= 0.8f;
				#endregion

				#region Glock19
				Gunstats[SkinTypes.Glock19].maxAmmo = 10;
				Gunstats[SkinTypes.Glock19].reloadAmount = 5;
				Gunstats[SkinTypes.Glock19].bulletDamage = 1;
				Gunstats[SkinTypes.Glock19].fireVolume = 1.2f;
				#endregion

				#region Colt45
				Gunstats[SkinTypes.Colt45].maxAmmo = 5;
				Gunstats[SkinTypes.Colt45].reloadAmount = 5;

				#endregion

				#region PythonMagnum
				Gunstats[SkinTypes.PythonMagnum].Shakiness = 0.5f;
				Gunstats[SkinTypes.PythonMagnum].akimboShakiness = 1;
				Gunstats[SkinTypes.PythonMagnum].rotationSpeed = 20;
				Gunstats[SkinTypes.PythonMagnum].Wobblyness = 0.4f;

				#endregion

				#region GoldenGod
				Gunstats[SkinTypes.GoldenGod].mass = 1.2f;
				Gunstats[SkinTypes.GoldenGod].maxAmmo = 7;
				Gunstats[SkinTypes.GoldenGod].reloadAmount = 1;
				Gunstats[SkinTypes.GoldenGod].bulletColor = UnityEngine.Color.yellow;
				Gunstats[SkinTypes.GoldenGod].rotationSpeed = 1;
				Gunstats[SkinTypes.GoldenGod].Wobblyness = .9f;
				Gunstats[SkinTypes.GoldenGod].Shakiness = 4f;
				Gunstats[SkinTypes.GoldenGod].bulletDamage = 60;
				Gunstats[SkinTypes.GoldenGod].fireVolume = 3;
				Gunstats[SkinTypes.GoldenGod].bulletForce = 300;
				Gunstats[SkinTypes.GoldenGod].bulletStun = 200f;
				Gunstats[SkinTypes.GoldenGod].laserColor = UnityEngine.Color.yellow;
				Gunstats[SkinTypes.GoldenGod].AkimboAllowed = false;
				Gunstats[SkinTypes.GoldenGod].holderRecoil = 50;
				Gunstats[SkinTypes.GoldenGod].gunRecoil = 180;
                Gunstats[SkinTypes.GoldenGod].bulletPierce = 5;
				Gunstats[SkinTypes.GoldenGod].bulletSize = 4;
				#endregion

				// Runs last, so every override is scaled, including absolute ones like BIG_IRON's
				// fireOffset. The bound 27 matches ChieftainsHip, so a new skin needs both a
				// dictionary entry and a higher bound here. With gunSize 2, Mac10's spriteScale of
				// 1.26 becomes 2.52; with both multipliers at 1 nothing changes.
				for (int i = 0; i <= 27; i++)
				{
					Gunstats[(SkinTypes)i].spriteScale *= gunSize;
					Gunstats[(SkinTypes)i].fireOffset *= gunSize;
					Gunstats[(SkinTypes)i].holderRecoil *= gunRecoil;
					Gunstats[(SkinTypes)i].gunRecoil *= gunRecoil;
				}
			}

            /// <summary>
            /// Returns the enum member's name, for example "Mac10", the same text ToString saves.
            /// </summary>
            public string SkinName => typeof(SkinTypes).GetEnumName(this.skin);

			/// <summary>
			/// Passing RGeneric (the default) means "use the family's generic skin": pistol gives
			/// PGeneric, assault rifle gives AGeneric, SMG gives SGeneric. For a revolver or any
			/// other type the field keeps its default, RGeneric. So RGeneric itself cannot be
			/// stored for the other three families through this constructor.
			/// </summary>
			public GunType(AbstractObjectType type, SkinTypes skin = SkinTypes.RGeneric)
            {
                this.type = type;
                if (skin == SkinTypes.RGeneric)
                {
                    if (type == PistolFisob.Pistol)
                    {
                        this.skin = SkinTypes.PGeneric;
                    }
                    else if (type == AssaultRifleFisob.AssaultRifle)
                    {
                        this.skin = SkinTypes.AGeneric;
                    }
                    else if(type == SMGFisob.SMG)
                    {
                        this.skin = SkinTypes.SGeneric;
                    }
                    
                }
                else
                {
                    this.skin = skin;
                }
            }
            /// <summary>
            /// UnityEngine.Random.Range with int arguments excludes the upper bound, so each call
            /// picks inside that family's block only: 0–5, 6–12, 13–19 or 20–25. BIG_IRON and
            /// ChieftainsHip are never chosen, and an unrecognized type leaves the skin unchanged.
            /// Only skin is changed; type stays as it was.
            /// </summary>
            public void RandomizeSkin()
            {
				if (type == RevolverFisob.Revolver)
				{
					this.skin = (SkinTypes)UnityEngine.Random.Range(0, 6);
				}
				else if (type == PistolFisob.Pistol)
				{
					this.skin = (SkinTypes)UnityEngine.Random.Range(6, 13);
				}
				else if (type == AssaultRifleFisob.AssaultRifle)
				{
					this.skin = (SkinTypes)UnityEngine.Random.Range(13, 20);
				}
				else if (type == SMGFisob.SMG)
				{
					this.skin = (SkinTypes)UnityEngine.Random.Range(20, 26);
				}
			}
            //dont forget to use the enums value adding enough to get your skin correctlly!!
            public enum SkinTypes
            {
                /// <summary>
                /// The member order is load-bearing. Each row is one family's block of consecutive
                /// values, used by the constructor's type mapping, the InitGunStats loops and
                /// RandomizeSkin, and each block opens with its generic skin. Inserting a member
                /// shifts every later value, and renaming one changes the saved text.
                /// </summary>
                RGeneric, GoldenGod, Diamondback, Rhino357, PythonMagnum, Colt45,
                PGeneric, Ultra, Lugermorph, Glock19, USP, PBSSurpressed, Glock17,
                AGeneric, LaserMinigun, LMG, DDM4V7NATO, Mutant, AK47, HK417NATO,
                SGeneric, MP5, KrissVector, M1Thompson, Mac10, GreseGun45,
                BIG_IRON, ChieftainsHip
            }

            //stats that are normalized across all guns but different skins so they have custom stuff
            public class GunStats
            {
                /// <summary>
                /// Used as-is whenever a template leaves mass unset, as the revolver template does.
                /// </summary>
                public float mass = 0.2f;
                public int reloadAmount;

                public int maxAmmo;
                public int Firerate;
                /// <summary>
                /// Has no initializer, so it is 0 unless a template sets it.
                /// </summary>
                public float akimboFirerateMultiplier;
                public float gunRecoil, holderRecoil;
                /// <summary>
                /// Both default to false. BIG_IRON is set only on its own entry and suppresed only
                /// on PBSSurpressed.
                /// </summary>
                public bool BIG_IRON, suppresed;


                public bool readyToFireNoise = false;
                public float fireVolume = 0.9f;
                public float firePitch = 0.9f;
                public float Wobblyness = 0.75f;
                public float akimboWobblyness = 0.999f;
                public float Shakiness = 1;
                public float akimboShakiness = 4;
                public float rotationSpeed = 10;

                public float bulletDamage = 1f;
                public float bulletStun = 35;
                public float bulletForce = 100;
                public int bulletPierce = 1;
                public float bulletSize = 1;

                public float spriteAnchorX = 0.25f;
                public float spriteAnchorY = 0.40f;
                public float spriteScale = 1.4f;
                public UnityEngine.Vector2 fireOffset = UnityEngine.Vector2.zero;
                public float crawlRecoilMultiplier = 0.8f;


                /// <summary>
                /// The gun constructors read only auto, to pick the starting FireMode.
                /// </summary>
                public bool auto = false, burst = false, semi = true;
                public UnityEngine.Color bulletColor = UnityEngine.Color.white;
                public bool AkimboAllowed = false;
                /// <summary>
                /// Nullable, so a skin can have no laser colour at all; only skins that assign one
                /// hold a value.
                /// </summary>
                public UnityEngine.Color? laserColor = null;
                public bool Safety = true;

                public SoundID fireSound = SoundID.Bomb_Explode;
				public UnityEngine.Vector2 secondHandHold = new UnityEngine.Vector2(-1.5f, -5f);
				//blank,default
				public GunStats() { }

				//attempted deepcopy
				public GunStats(GunStats parent)
                {
                    mass = parent.mass;
                    reloadAmount = parent.reloadAmount;
                    maxAmmo = parent.maxAmmo;
                    Firerate = parent.Firerate;
                    akimboFirerateMultiplier = parent.akimboFirerateMultiplier;
                    Wobblyness = parent.Wobblyness;
                    akimboWobblyness = parent.akimboWobblyness;
                    Shakiness = parent.Shakiness;
                    akimboShakiness = parent.akimboShakiness;
                    rotationSpeed = parent.rotationSpeed;
                    bulletDamage = parent.bulletDamage;
                    bulletForce = parent.bulletForce;
                    bulletStun = parent.bulletStun;
                    spriteAnchorX = parent.spriteAnchorX;
                    spriteAnchorY = parent.spriteAnchorY;
                    spriteScale = parent.spriteScale;
                    fireOffset = parent.fireOffset;
                    readyToFireNoise = parent.readyToFireNoise;
                    fireVolume = parent.fireVolume;
					firePitch = parent.firePitch;
					gunRecoil = parent.gunRecoil;
                    holderRecoil = parent.holderRecoil;
                    auto = parent.auto;
                    burst = parent.burst;
					semi = parent.semi;
					crawlRecoilMultiplier = parent.crawlRecoilMultiplier;
					bulletColor= parent.bulletColor;
                    AkimboAllowed = parent.AkimboAllowed;
                    laserColor = parent.laserColor;
                    Safety = parent.Safety;
                    bulletPierce = parent.bulletPierce;
                    fireSound = parent.fireSound;
					bulletSize = parent.bulletSize;
					secondHandHold = parent.secondHandHold;
					suppresed = parent.suppresed;
				}
            }
        }
        /// <summary>
        /// ToString writes these member names into the save string. Safe has value 0 and so is what
        /// default(FireMode) gives, while gun fields start at Semi.
        /// </summary>
        public enum FireMode
        {
            Safe,
            Semi,
            Auto,
            Burst
        }
    }
}
