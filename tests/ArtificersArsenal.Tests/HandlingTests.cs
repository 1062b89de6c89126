/*
 * Checks how slugcats hold, aim, switch and fire the mod's guns in a simulated arena. Tests start
 * a fresh arena with chosen saved options and place a player and items at tile positions. They
 * then press inputs for some frames or query the game's grab checks directly. A gun's data string
 * is ammo, skin and fire mode separated by semicolons.
 */
using System.Reflection;
using Artificers_Arsenal;
using UnityEngine;
using Xunit;
using static Artificers_Arsenal.AbstractGenericGun;
using static ArtificersArsenal.Tests.Play;

namespace ArtificersArsenal.Tests
{
    public class HandlingTests
    {
        [Fact]
        public void SlugcatPicksUpAGunButDoesNotThrowIt()
        {
            Arena arena = Start();
            Player player = arena.AddPlayer(5, 1);
            var gun = (GenericGun)arena.AddItem("GenericPistol", 5, 1, "12;PGeneric;Semi");
            arena.Press(1, Pckp);
            arena.Press(2, Thrw);
            Assert.Same(gun, player.grasps[0]?.grabbed);
            // IsObjectThrowable is non-public, so reflection calls it; it answers false for the
            // gun, which keeps the gun in grasp 0 after the throw press.
            Assert.False((bool)typeof(Player).GetMethod("IsObjectThrowable", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(player, new object[] { gun }));
        }

        /// <summary>
        /// Columns: held skin, offered skin, expected grabability, allow-all-akimbo option. All
        /// items are revolvers, so the skin decides. An empty hand takes a USP one-handed and a
        /// Diamondback as big-one-hand, and a USP joins a Glock17. A Diamondback and a USP refuse
        /// each other either way, and with the option on a Rhino357 joins a Diamondback.
        /// </summary>
        [Theory]
        [InlineData(null, "USP", Player.ObjectGrabability.OneHand, false)]
        [InlineData(null, "Diamondback", Player.ObjectGrabability.BigOneHand, false)]
        [InlineData("USP", "Glock17", Player.ObjectGrabability.OneHand, false)]
        [InlineData("Diamondback", "USP", Player.ObjectGrabability.CantGrab, false)]
        [InlineData("USP", "Diamondback", Player.ObjectGrabability.CantGrab, false)]
        [InlineData("Diamondback", "Rhino357", Player.ObjectGrabability.OneHand, true)]
        public void GrababilityFollowsAkimbo(string held, string offered, Player.ObjectGrabability expected, bool allAkimbo)
        {
            Arena arena = Start(("ArtiArsenalAllowAllAkimbo", allAkimbo));
            Player player = arena.AddPlayer(5, 1);
            if (held != null)
            {
                player.Grab(arena.AddItem("GenericRevolver", 5, 1, $"1;{held};Semi"), 0);
            }
            Assert.Equal(expected, player.Grabability(arena.AddItem("GenericRevolver", 5, 1, $"1;{offered};Semi")));
        }

        [Theory]
        [InlineData(true, Player.ObjectGrabability.CantGrab)]
        [InlineData(false, Player.ObjectGrabability.Drag)]
        public void DisableBodyPickupStopsGrabbingCorpsesWhileHoldingAGun(bool disable, Player.ObjectGrabability expected)
        {
            (Arena arena, Player player, _) = Armed("GenericPistol", "1;USP;Semi", ("ArtiArsenalDisableBodyPickup", disable));
            // With disable-body-pickup on, a gun-holding player gets CantGrab for the dead
            // creature a tile away; with it off, Drag.
            Creature corpse = arena.AddCreature("Creature", 6, 1);
            corpse.Die();
            Assert.Equal(expected, player.Grabability(corpse));
        }

        /// <summary>
        /// Rows: mouse aim off with up held aims (0, 1); mouse aim on with the cursor at x 2000
        /// aims (1, 0); twin-stick aim on a gamepad with the right stick at x −1 aims (−1, 0). The
        /// 25 frames let the aim turn, and 0.1 is the allowed miss.
        /// </summary>
        [Theory]
        [InlineData("ArtiArsenalMouseAim", false, false, 1, 0f, 0f, 0f, 1f)]
        [InlineData("ArtiArsenalMouseAim", true, false, 0, 2000f, 0f, 1f, 0f)]
        [InlineData("ArtiArsenalTwinStickAim", true, true, 0, 0f, -1f, -1f, 0f)]
        public void AimTurnsToTheInputMouseOrRightStick(string option, bool on, bool gamePad, int up, float mouseX, float stickX, float expectedX, float expectedY)
        {
            Arena arena = Start((option, on));
            Player player = arena.AddPlayer(5, 1, gamePad);
            var gun = (GenericGun)arena.AddItem("GenericPistol", 5, 1, "12;PGeneric;Semi");
            player.Grab(gun, 0);
            arena.Press(25, new Player.InputPackage { y = up }, mouse: new Vector2(mouseX, 35f), stick: new Vector2(stickX, 0f));
            Assert.True(Vector2.Distance(new Vector2(expectedX, expectedY), gun.aimDir) < 0.1f, $"aim {gun.aimDir}");
        }

        [Theory]
        [InlineData("GenericAssaultRifle", "36;AGeneric;Safe", new[] { FireMode.Semi, FireMode.Auto, FireMode.Burst, FireMode.Safe })]
        [InlineData("GenericPistol", "12;PGeneric;Semi", new[] { FireMode.Safe, FireMode.Semi })]
        [InlineData("GenericRevolver", "8;ChieftainsHip;Semi", new[] { FireMode.Semi })]
        [InlineData("GenericRevolver", "6;RGeneric;Semi", new FireMode[0])]
        public void HeldPickupShowsTheSelectorAndThrowCyclesSupportedModes(string type, string data, FireMode[] cycle)
        {
            (Arena arena, _, GenericGun gun) = Armed(type, data);
            // Sixty frames of pickup raise the selector above half opacity only when there are
            // modes to cycle.
            arena.Press(60, Pckp);
            Assert.Equal(cycle.Length > 0, gun.selectorAlpha > 0.5f);
            foreach (FireMode mode in cycle)
            {
                // Pickup stays down while throw goes down one frame and up the next, so each step
                // is one press advancing one mode: Safe to Semi, Auto, Burst and Safe on the
                // rifle.
                arena.Press(1, PckpThrw);
                Assert.Equal(mode, gun.Abstr.currentFireMode);
                arena.Press(1, Pckp);
            }
        }

        [Fact]
        public void AkimboFiresBothGunsGraspZeroFirst()
        {
            (Arena arena, Player player, GenericGun first) = Armed("GenericPistol", "12;PGeneric;Semi");
            var second = (GenericGun)arena.AddItem("GenericPistol", 5, 1, "12;PGeneric;Semi");
            player.Grab(second, 1);
            arena.Press(1, Thrw);
            // Only grasp 0 fires on the first frame, leaving 11 and 12 rounds and a cooldown of
            // 24; the second gun fires once within the next 13 frames.
            Assert.Equal((11, 12, 24), (first.Abstr.Ammo, second.Abstr.Ammo, first.fireCooldown));
            arena.Press(13, Thrw);
            Assert.Equal(11, second.Abstr.Ammo);
        }

        /// <summary>
        /// Columns: ammo, throw-ammo-when-empty option, whether the rock leaves grasp 1. A loaded
        /// gun fires and keeps the rock beside it; an empty one throws the rock only with the
        /// option on.
        /// </summary>
        [Theory]
        [InlineData(3, true, false)]
        [InlineData(0, false, false)]
        [InlineData(0, true, true)]
        public void ARockBesideAGunIsThrownOnlyWhenTheGunIsEmptyAndTheOptionIsOn(int ammo, bool option, bool thrown)
        {
            (Arena arena, Player player, GenericGun gun) = Armed("GenericPistol", $"{ammo};PGeneric;Semi", ("ArtiArsenalThrowAmmoWhenEmpty", option));
            player.Grab(arena.AddItem("Rock", 5, 1), 1);
            arena.Press(1, Thrw);
            Assert.Equal(thrown, player.grasps[1] == null);
            Assert.Equal(ammo > 0 ? 1 : 0, Shots(arena));
        }

        [Theory]
        [InlineData(false, 11, true)]
        [InlineData(true, 12, false)]
        public void MouseButtonsThrowAndPickUpForKeyboardPlayers(bool gamePad, int ammoAfterLeftClick, bool pickedUpOnRightClick)
        {
            // ArsenalSettings saves mouse throw under the key "...MousePckp" and mouse pickup under "...MouseThrw".
            Arena arena = Start(("ArtiArsenalMousePckp", true), ("ArtiArsenalMouseThrw", true));
            Player player = arena.AddPlayer(5, 1, gamePad);
            var gun = (GenericGun)arena.AddItem("GenericPistol", 5, 1, "12;PGeneric;Semi");
            player.Grab(gun, 0);
            // A left click fires a keyboard player's gun, 12 to 11, and a right click then picks
            // up the rock into grasp 1; a gamepad player's clicks do neither.
            arena.Press(1, None, lmb: true);
            Assert.Equal(ammoAfterLeftClick, gun.Abstr.Ammo);
            arena.AddItem("Rock", 5, 1);
            arena.Press(1, None, rmb: true);
            Assert.Equal(pickedUpOnRightClick, player.grasps[1] != null);
        }
    }
}
