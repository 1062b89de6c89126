/*
 * Adds its hooks when enabled. The first mod init creates the settings, registers them, loads the
 * atlas and registers the four gun fisobs; later inits do nothing. Each time a game is built, the
 * option values are copied into GenericGun's and GunType's static settings and the gun stats are
 * rebuilt before the game itself is constructed. The remaining hooks change how players handle
 * input, throwing and grabbing while guns are held, and make scavengers fire guns instead of
 * throwing them.
 */
using System.Linq;
using BepInEx;
using Fisobs.Core;
using RWCustom;
using UnityEngine;

namespace Artificers_Arsenal
{
    [BepInPlugin(ID, "Artificer's Arsenal", "1.0.0")]
    public class Plugin : BaseUnityPlugin
    {
        public const string ID = "artificersarsenal";

        /// <summary>
        /// Created with register true, so each name is added as a sound ID.
        /// </summary>
        public static readonly SoundID CustomPistolCockBack = new(nameof(CustomPistolCockBack), true);
        public static readonly SoundID Grinder = new(nameof(Grinder), true);
        public static readonly SoundID RevolverChamberSpin = new(nameof(RevolverChamberSpin), true);
        public static readonly SoundID HeavyPistolShot = new(nameof(HeavyPistolShot), true);
        public static readonly SoundID LaserPew = new(nameof(LaserPew), true);

        /// <summary>
        /// Read once at mod init, unlike the options the game hook rereads for every new game.
        /// </summary>
        public static bool allGunsInSandbox;

        public static ArsenalSettings settings;

        public void OnEnable()
        {
            On.RainWorld.OnModsInit += RainWorld_OnModsInit;
            On.RainWorldGame.ctor += RainWorldGame_ctor;
            On.Player.checkInput += Player_checkInput;
            On.Player.IsObjectThrowable += Player_IsObjectThrowable;
            On.Player.Grabability += Player_Grabability;
            On.Scavenger.Throw += Scavenger_Throw;
        }

        private void RainWorld_OnModsInit(On.RainWorld.orig_OnModsInit orig, RainWorld self)
        {
            orig(self);
            // settings is static, so a second mod init keeps the first registration and does not
            // register the fisobs again.
            if (settings != null)
            {
                return;
            }
            settings = new ArsenalSettings();
            MachineConnector.SetRegisteredOI(ID, settings);
            allGunsInSandbox = settings.allGunsInSandbox.Value;
            Futile.atlasManager.LoadAtlas("atlases/artiarsenal");
            Content.Register(new RevolverFisob(), new PistolFisob(), new AssaultRifleFisob(), new SMGFisob());
        }

        private void RainWorldGame_ctor(On.RainWorldGame.orig_ctor orig, RainWorldGame self, ProcessManager manager)
        {
            // These are copied before orig, so everything created while the game is built already
            // sees this game's values.
            GenericGun.mouseAim = settings.mouseAim.Value;
            GenericGun.mousePckp = settings.mousePckp.Value;
            GenericGun.mouseThrw = settings.mouseThrw.Value;
            GenericGun.twinStickShooting = settings.twinStickAim.Value;
            GenericGun.allowAllAkimbo = settings.allowAllAkimbo.Value;
            GenericGun.infiniteAmmo = settings.infiniteAmmo.Value;
            GenericGun.freeReload = settings.freeReload.Value;
            GenericGun.freeReloadMultiplier = settings.freeReloadMultiplier.Value;
            GenericGun.throwAmmoWhenEmpty = settings.throwAmmoWhenEmpty.Value;
            GenericGun.fireModeMenuHideWhenMoving = settings.fireModeMenuHideWhenMoving.Value;
            GenericGun.alwaysShowAmmo = settings.alwaysShowAmmo.Value;
            AbstractGenericGun.GunType.gunSize = settings.gunSize.Value;
            AbstractGenericGun.GunType.gunRecoil = settings.gunRecoil.Value;
            // Runs only after gunSize and gunRecoil are set for this game.
            AbstractGenericGun.GunType.InitGunStats();
            orig(self, manager);
        }

        // Mouse throw and mouse pickup: a keyboard player's left button throws, the right picks up.
        private void Player_checkInput(On.Player.orig_checkInput orig, Player self)
        {
            orig(self);
            // Looked up by the player's number, so only players on keyboard controls get the mouse
            // buttons.
            if (!Custom.rainWorld.options.controls[self.playerState.playerNumber].gamePad)
            {
                // ORed into the input, so the keyboard throw and pickup keys still work.
                self.input[0].thrw |= GenericGun.mouseThrw && Input.GetMouseButton(0);
                self.input[0].pckp |= GenericGun.mousePckp && Input.GetMouseButton(1);
            }
        }

        // What slugcat holds beside a loaded gun is not thrown, so the throw fires the gun; with "Throw ammo when gun
        // is empty" on, it is thrown once the gun is empty.
        private bool Player_IsObjectThrowable(On.Player.orig_IsObjectThrowable orig, Player self, PhysicalObject obj)
        {
            // A rock held next to a gun with 3 ammo is not throwable. At 0 ammo it becomes
            // throwable only if throwAmmoWhenEmpty is on, and infiniteAmmo keeps it blocked. The
            // gun != obj test lets another gun block this one, so two loaded guns held together
            // are both unthrowable.
            return orig(self, obj) && !self.grasps.Any(grasp => grasp?.grabbed is GenericGun gun && gun != obj
                && (GenericGun.infiniteAmmo || gun.Abstr.Ammo > 0 || !GenericGun.throwAmmoWhenEmpty));
        }

        // Disable body pickup: no creature can be grabbed while a gun is held.
        private Player.ObjectGrabability Player_Grabability(On.Player.orig_Grabability orig, Player self, PhysicalObject obj)
        {
            // Only creatures are blocked, and orig is not called when they are.
            return settings.disableBodyPickup.Value && obj is Creature && self.grasps.Any(grasp => grasp?.grabbed is GenericGun)
                ? Player.ObjectGrabability.CantGrab
                : orig(self, obj);
        }

        // A scavenger fires its gun in the throw direction instead of throwing it.
        private void Scavenger_Throw(On.Scavenger.orig_Throw orig, Scavenger self, Vector2 throwDir)
        {
            // Only the first grasp is checked; a gun in any other hand is thrown as usual.
            if (self.grasps[0]?.grabbed is GenericGun gun)
            {
                // The aim is set before Shoot so the shot follows the throw direction, and orig is
                // skipped so the gun stays held.
                gun.targetAimDir = throwDir.normalized;
                gun.ScavThrowDirChangeCounter = 10;
                gun.Shoot();
                return;
            }
            orig(self, throwDir);
        }
    }
}
