/*
 * Checks firing: hits and damage, fire modes, infinite ammo, scavenger fear, reloading from a held
 * item or for free, the self-aiming ChieftainsHip and the BIG_IRON skin, and how one bullet passes
 * through a row of creatures. Shots are counted as fire sounds the room recorded.
 */
using System;
using System.Linq;
using Artificers_Arsenal;
using UnityEngine;
using Xunit;
using static ArtificersArsenal.Tests.Play;

namespace ArtificersArsenal.Tests
{
    public class ShootingTests
    {
        [Fact]
        public void AShotHitsTheCreatureInFrontAndIsHeard()
        {
            (Arena arena, _, GenericGun gun) = Armed("GenericPistol", "12;PGeneric;Semi");
            var creature = arena.AddCreature("Creature", 15, 1);
            arena.Press(10, Right);
            arena.Press(1, RightThrw);
            Assert.Equal(11, gun.Abstr.Ammo);
            // One pistol hit takes 0.6 health, leaving 0.4.
            Assert.Equal(1f - 0.6f, ((HealthState)creature.State).health, 4);
            Assert.Equal(1, Shots(arena));
            Assert.Contains(arena.room.noises, noise => noise.sourceObject == gun);
        }

        /// <summary>
        /// Holding throw for 20 frames on a full 36-round rifle fires once in Semi, 5 times in
        /// Auto, 3 times in Burst and never in Safe, one round each.
        /// </summary>
        [Theory]
        [InlineData("Semi", 1)]
        [InlineData("Auto", 5)]
        [InlineData("Burst", 3)]
        [InlineData("Safe", 0)]
        public void HoldingThrowFiresByFireMode(string mode, int shots)
        {
            (Arena arena, _, GenericGun gun) = Armed("GenericAssaultRifle", $"36;AGeneric;{mode}");
            arena.Press(20, Thrw);
            Assert.Equal((36 - shots, shots), (gun.Abstr.Ammo, Shots(arena)));
        }

        [Theory]
        [InlineData(false, 1, 0)]
        [InlineData(true, 2, 1)]
        public void InfiniteAmmoFiresWithoutSpendingAndAnEmptyGunClicks(bool infinite, int shots, int ammoLeft)
        {
            (Arena arena, _, GenericGun gun) = Armed("GenericPistol", "1;PGeneric;Semi", ("ArtiArsenalInfiniteAmmo", infinite));
            arena.Press(1, Thrw);
            arena.Press(40, None);
            arena.Press(1, Thrw);
            // With one round, a second press 40 frames later only clicks; with infinite ammo on,
            // both presses fire and the round stays.
            Assert.Equal((shots, ammoLeft), (Shots(arena), gun.Abstr.Ammo));
            Assert.Equal(!infinite, arena.room.playedSounds.Contains(SoundID.Snail_Warning_Click));
        }

        /// <summary>
        /// Columns: skin, wall at tile 20, expected fear. An unsuppressed shot scares the scavenger
        /// to 0.5 even behind the wall; a suppressed one does so only in sight.
        /// </summary>
        [Theory]
        [InlineData("PGeneric", true, 0.5f)]
        [InlineData("PBSSurpressed", false, 0.5f)]
        [InlineData("PBSSurpressed", true, 0f)]
        public void ScavengersAreScaredBySeenOrLoudShots(string skin, bool wall, float fear)
        {
            (Arena arena, _, _) = Armed("GenericPistol", $"12;{skin};Semi");
            var scavenger = (Scavenger)arena.AddCreature("Scavenger", 30, 1);
            if (wall)
            {
                arena.Solid(20, 1, 20, 5);
            }
            arena.Press(1, Thrw);
            Assert.Equal(fear, scavenger.AI.scared, 4);
        }

        /// <summary>
        /// Columns: held item, ammo, ammo after. A rock adds 6 (2 to 8), a bomb fills 2 up to 12,
        /// and a rock on 10 is capped at 12. Nothing changes at 19 frames; on frame 20 the item is
        /// used up and the gun spins for 10.
        /// </summary>
        [Theory]
        [InlineData("Rock", 2, 8)]
        [InlineData("ScavengerBomb", 2, 12)]
        [InlineData("Rock", 10, 12)]
        public void AHeldRockReloadsAfterTwentyFramesAndIsUsedUp(string ammoItem, int ammo, int reloaded)
        {
            (Arena arena, Player player, GenericGun gun) = Armed("GenericPistol", $"{ammo};PGeneric;Semi");
            var rock = arena.AddItem(ammoItem, 5, 1);
            player.Grab(rock, 1);
            arena.Press(19, Pckp);
            Assert.Equal(ammo, gun.Abstr.Ammo);
            arena.Press(1, Pckp);
            Assert.Equal(reloaded, gun.Abstr.Ammo);
            Assert.True(rock.slatedForDeletetion && player.grasps[1] == null);
            Assert.Equal(10, gun.spinTime);
        }

        [Fact]
        public void FreeReloadNeedsNoRockButTakesLonger()
        {
            (Arena arena, _, GenericGun gun) = Armed("GenericAssaultRifle", "0;AGeneric;Auto", ("ArtiArsenalFreeReload", true), ("ArtiArsenalFreeReloadMultiplier", 3));
            // Free reload with multiplier 3 takes 60 frames, three times a rock's 20, and fills
            // the empty rifle to 18 with no item.
            arena.Press(59, Pckp);
            Assert.Equal(0, gun.Abstr.Ammo);
            arena.Press(1, Pckp);
            Assert.Equal(18, gun.Abstr.Ammo);
        }

        [Fact]
        public void ChieftainsHipTurnsToACreatureInSightAndFires()
        {
            (Arena arena, _, GenericGun gun) = Armed("GenericRevolver", "8;ChieftainsHip;Semi", ("ArtiArsenalInfiniteAmmo", true));
            var creature = arena.AddCreature("Creature", 12, 4);
            arena.Press(60, Pckp);
            // The creature at tile (12, 4) is off the gun's line. Pickup with throw is pressed
            // until it dies, at most 60 times, and the aim must end within 0.01 of the direction
            // to it.
            for (int frame = 0; frame < 60 && !creature.dead; frame++)
            {
                arena.Press(1, PckpThrw);
            }
            Assert.True(creature.dead);
            Assert.True(Vector2.Distance(gun.aimDir, (creature.mainBodyChunk.pos - gun.FirePos).normalized) < 0.01f);
        }

        [Fact]
        public void BigIronOpensItsSongThenCrashes()
        {
            (Arena arena, _, _) = Armed("GenericRevolver", "6;BIG_IRON;Semi");
            arena.Press(1, Thrw);
            // The first shot opens exactly one link; one frame later nothing happens, and the
            // frame after throws an exception naming ForceCrash.
            Assert.Equal("https://www.youtube.com/watch?v=-NuX79Ud8zI", Assert.Single(Application.openedURLs));
            arena.Press(1, None);
            Assert.Contains("ForceCrash", Assert.Throws<Exception>(() => arena.Press(1, None)).Message);
        }

        [Fact]
        public void ABulletHitsNearestFirstUpToItsPierceStopsAtTerrainAndSparesTheShooter()
        {
            (Arena arena, Player shooter, GenericGun gun) = Armed("GenericPistol", "12;PGeneric;Semi");
            // Creatures stand at columns 8, 10, 12 and 16 with a wall at 14, and each bullet
            // starts 40 units behind the shooter heading right. The bullets differ only in the
            // thirteenth constructor argument. With 2, the two nearest lose 0.25; with 10, all
            // three before the wall do and the one at 16 never does. The shooter's stun stays 0.
            Creature[] row = new[] { 8, 10, 12, 16 }.Select(x => arena.AddCreature("Creature", x, 1)).ToArray();
            arena.Solid(14, 1, 14, 3);
            Vector2 behindShooter = shooter.mainBodyChunk.pos - new Vector2(40f, 0f);
            new DinoLib.Bullet(gun, shooter.mainBodyChunk, arena.room, behindShooter, new Vector2(1f, 0f), 2000, 0.25f, 10, 0, Color.white, 3, 1, 2, 1);
            Assert.Equal(new[] { 0.75f, 0.75f, 1f, 1f }, row.Select(c => ((HealthState)c.State).health));
            new DinoLib.Bullet(gun, shooter.mainBodyChunk, arena.room, behindShooter, new Vector2(1f, 0f), 2000, 0.25f, 10, 0, Color.white, 3, 1, 10, 1);
            Assert.Equal(new[] { 0.5f, 0.5f, 0.75f, 1f }, row.Select(c => ((HealthState)c.State).health));
            Assert.Equal(0, shooter.stun);
        }
    }
}
