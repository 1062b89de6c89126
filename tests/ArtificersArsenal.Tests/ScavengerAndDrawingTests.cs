/*
 * Checks scavengers using guns and the camera drawing a held gun. The scavenger tests run the
 * arena with no player input and watch a scavenger pick up, fire or reload. The drawing test
 * renders the gun, forces a sprite rebuild, then fires and destroys the gun to see every node
 * leave its container.
 */
using System.Linq;
using Artificers_Arsenal;
using Xunit;
using static Artificers_Arsenal.AbstractGenericGun;
using static ArtificersArsenal.Tests.Play;

namespace ArtificersArsenal.Tests
{
    public class ScavengerAndDrawingTests
    {
        [Fact]
        public void AScavengerTakesTheGunOverARockAndFiresItAtACreatureItSees()
        {
            Arena arena = Start();
            var scavenger = (Scavenger)arena.AddCreature("Scavenger", 5, 1);
            arena.AddItem("Rock", 5, 1);
            var gun = (GenericGun)arena.AddItem("GenericAssaultRifle", 5, 1, "36;AGeneric;Semi");
            Creature target = arena.AddCreature("Creature", 20, 1);
            arena.Press(30, None);
            // The scavenger chose the gun over the rock, set it from Semi to Auto and killed the
            // creature 15 tiles off, spending some but not all 36 rounds.
            Assert.Same(gun, scavenger.grasps[0]?.grabbed);
            Assert.Equal(FireMode.Auto, gun.Abstr.currentFireMode);
            Assert.True(target.dead);
            Assert.InRange(gun.Abstr.Ammo, 1, 35);
        }

        [Fact]
        public void AScavengerReloadsAnEmptyGunAfterADelay()
        {
            Arena arena = Start();
            arena.AddCreature("Scavenger", 5, 1);
            var gun = (GenericGun)arena.AddItem("GenericPistol", 5, 1, "0;PGeneric;Semi");
            // The empty gun stays at 0 for 120 frames and is refilled to 12 on frame 121; emptied
            // again, it is not refilled a frame later.
            arena.Press(120, None);
            Assert.Equal(0, gun.Abstr.Ammo);
            arena.Press(1, None);
            Assert.Equal(12, gun.Abstr.Ammo);
            gun.Abstr.Ammo = 0;
            arena.Press(1, None);
            Assert.Equal(0, gun.Abstr.Ammo);
        }

        [Fact]
        public void TheCameraDrawsTheGunItsLaserAmmoAndTracersThenRemovesThem()
        {
            (Arena arena, _, GenericGun gun) = Armed("GenericRevolver", "6;Diamondback;Semi", ("ArtiArsenalAlwaysShowAmmo", true));
            arena.Solid(15, 1, 15, 5);
            arena.Press(10, Right);
            arena.Draw();
            FSprite[] sprites = arena.game.cameras[0].spriteLeasers.Single(s => s.drawableObject == gun).sprites;
            Assert.Equal(new[] { "GenericRevolverSkin:Diamondback", "Futile_White", "GenericGunFireModeSemi" }, sprites.Select(s => s.element.name));
            Assert.True(sprites[1].isVisible);
            // The laser's end vertex stops at x 299–301, against the wall at tile column 15.
            Assert.InRange(((CustomFSprite)sprites[1]).vertices[2].x, 299f, 301f);
            Assert.Equal(("6/6", 1f), (gun.ammoLabel.text, gun.ammoLabel.alpha));
            FLabel firstLabel = gun.ammoLabel;
            arena.game.cameras[0].spriteLeasers.Single(s => s.drawableObject == gun).CleanSpritesAndRemove();
            // Two draws after cleaning rebuild the sprites, and the first ammo label is detached.
            arena.Draw();
            arena.Draw();
            Assert.Null(firstLabel.container);
            sprites = arena.game.cameras[0].spriteLeasers.Single(s => s.drawableObject == gun).sprites;

            arena.Press(1, RightThrw);
            arena.Draw();
            FSprite tracer = arena.game.cameras[0].spriteLeasers.Single(s => s.drawableObject is DinoLib.Bullet).sprites[0];
            Assert.NotNull(tracer.container);
            gun.Destroy();
            arena.Press(3, None);
            arena.Draw();
            // Once the gun is destroyed and three frames pass, its old sprites, the tracer and the
            // ammo label are all detached.
            Assert.All(sprites.Append(tracer).Append<FNode>(gun.ammoLabel), s => Assert.Null(s.container));
        }
    }
}
