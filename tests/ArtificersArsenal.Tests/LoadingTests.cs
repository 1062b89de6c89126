/*
 * Checks what loading the mod sets up and how saved data comes back. This covers the options menu,
 * atlas sprites, sandbox unlocks and sounds, and saved options copied into the guns' static
 * settings and stats. It also covers gun data strings being parsed, saved and reloaded. Each test
 * starts a fresh arena, which the helper does by loading the plugin once and applying the given
 * options.
 */
using System.Linq;
using Artificers_Arsenal;
using Fisobs.Items;
using Menu.Remix.MixedUI;
using Xunit;
using static Artificers_Arsenal.AbstractGenericGun;
using static ArtificersArsenal.Tests.Play;

namespace ArtificersArsenal.Tests
{
    public class LoadingTests
    {
        [Fact]
        public void LoadingTheModRegistersOptionsAtlasGunsAndSounds()
        {
            Start();
            Assert.IsType<ArsenalSettings>(MachineConnector.GetRegisteredOI(Plugin.ID));
            Assert.Equal("icon_GenericSMG", Futile.atlasManager.GetElementWithName("icon_GenericSMG").name);
            Assert.Equal(PistolFisob.Pistol, MultiplayerUnlocks.SymbolDataForSandboxUnlock(PistolFisob.GenericPistolUnlock).itemType);
            Assert.Equal(SMGFisob.SMG, MultiplayerUnlocks.SymbolDataForSandboxUnlock(SMGFisob.GenericSMGUnlock).itemType);
            Assert.Contains(nameof(Plugin.HeavyPistolShot), SoundID.values.entries);
            Fisob[] Fisobs() => new Fisob[] { new RevolverFisob(), new PistolFisob(), new AssaultRifleFisob(), new SMGFisob() };
            // By default the four gun types give 4 sandbox unlocks together; with all guns in
            // sandbox on, they give 4 + 27 = 31.
            Assert.Equal(4, Fisobs().Sum(f => f.SandboxUnlocks.Count));
            Plugin.allGunsInSandbox = true;
            Assert.Equal(4 + 27, Fisobs().Sum(f => f.SandboxUnlocks.Count));
            // The flag is static and test runs are serial, so it is turned back off for the tests
            // after.
            Plugin.allGunsInSandbox = false;
        }

        [Fact]
        public void SavedOptionsShowInTheMenuAndReachTheGunsAtGameStart()
        {
            Start(("ArtiArsenalMouseAim", true), ("ArtiArsenalMouseThrw", true), ("ArtiArsenalMousePckp", true), ("ArtiArsenalTwinStickAim", false),
                ("ArtiArsenalAllowAllAkimbo", true), ("ArtiArsenalInfiniteAmmo", true), ("ArtiArsenalFreeReload", true), ("ArtiArsenalFreeReloadMultiplier", 2.5),
                ("ArtiArsenalThrowAmmoWhenEmpty", true), ("ArtiArsenalFireModeMenuHideWhenMoving", false), ("ArtiArsenalAlwaysShowAmmo", true),
                ("ArtiArsenalGunSize", 2), ("ArtiArsenalGunRecoil", 3));
            Assert.True(GenericGun.mouseAim && GenericGun.mousePckp && GenericGun.mouseThrw && !GenericGun.twinStickShooting && GenericGun.allowAllAkimbo);
            Assert.True(GenericGun.infiniteAmmo && GenericGun.freeReload && GenericGun.throwAmmoWhenEmpty && !GenericGun.fireModeMenuHideWhenMoving && GenericGun.alwaysShowAmmo);
            Assert.Equal(2.5f, GenericGun.freeReloadMultiplier);
            // Gun size 2 doubles the pistol's base sprite scale 1.4 and fire offset 10; recoil 3
            // triples its recoil 30.
            Assert.Equal(1.4f * 2, GunType.Gunstats[GunType.SkinTypes.PGeneric].spriteScale, 4);
            Assert.Equal(10f * 2, GunType.Gunstats[GunType.SkinTypes.PGeneric].fireOffset.x, 4);
            Assert.Equal(30f * 3, GunType.Gunstats[GunType.SkinTypes.PGeneric].gunRecoil, 4);

            var settings = (ArsenalSettings)MachineConnector.GetRegisteredOI(Plugin.ID);
            // Initialize builds a General and a Cheats tab; the infinite ammo checkbox on Cheats
            // shows the saved true, and gun size is a text box on General.
            settings.Initialize();
            Assert.Equal(new[] { "General", "Cheats" }, settings.Tabs.Select(t => t.name));
            Assert.Contains(settings.Tabs[1].items, i => i is OpCheckBox box && box.cfgEntry == settings.infiniteAmmo && (bool)box.cfgEntry.BoxedValue);
            Assert.Contains(settings.Tabs[0].items, i => i is OpTextBox box && box.cfgEntry == settings.gunSize);

            // After a fresh start without options, sprite scale is 1.4 × 0.8, not 2.8 × 0.8, so
            // stats are rebuilt from base values each start rather than compounding.
            Start();
            Assert.False(GenericGun.infiniteAmmo);
            Assert.Equal(1.4f * 0.8f, GunType.Gunstats[GunType.SkinTypes.PGeneric].spriteScale, 4);
        }

        [Fact]
        public void SandboxSpawnsTheUnlocksSkinAndFireModeWithFullAmmo()
        {
            Arena arena = Start();
            RegisterAllGuns();
            // Unlock 8 spawns a Lugermorph in Auto with 16 rounds; the generic pistol unlock takes
            // any pistol skin from PGeneric to Glock17, filled to its maximum.
            var lugermorph = (GenericGun)arena.Unlock("GenericGunUnlock8", 5, 1);
            Assert.Equal((GunType.SkinTypes.Lugermorph, FireMode.Auto, 16), (lugermorph.Abstr.gunType.skin, lugermorph.Abstr.currentFireMode, lugermorph.Abstr.Ammo));
            var generic = (GenericGun)arena.Unlock("GenericPistolUnlock", 5, 1);
            Assert.InRange(generic.Abstr.gunType.skin, GunType.SkinTypes.PGeneric, GunType.SkinTypes.Glock17);
            Assert.Equal(generic.Abstr.gunType.Stats.maxAmmo, generic.Abstr.Ammo);
        }

        [Fact]
        public void SavedGunLoadsBackTheSame()
        {
            Arena arena = Start();
            var gun = (GenericGun)arena.AddItem("GenericSMG", 5, 1, "7;Mac10;Burst");
            // The string from ToString goes through the game's save-state parser and must come
            // back as a gun with the same ammo, skin and mode.
            var loaded = (AbstractGenericGun)SaveState.AbstractPhysicalObjectFromString(arena.game.world, gun.Abstr.ToString());
            Assert.Equal((7, GunType.SkinTypes.Mac10, FireMode.Burst), (loaded.Ammo, loaded.gunType.skin, loaded.currentFireMode));
        }

        /// <summary>
        /// Rows: a string without all three parts gives the defaults 12, PGeneric and Semi; an
        /// unknown mode on an AK47 becomes Auto; 99 rounds on an Ultra are capped at 6; non-numeric
        /// ammo on an SGeneric gives 30.
        /// </summary>
        [Theory]
        [InlineData("GenericPistol", "5", 12, GunType.SkinTypes.PGeneric, FireMode.Semi)]
        [InlineData("GenericAssaultRifle", "3;AK47;Bogus", 3, GunType.SkinTypes.AK47, FireMode.Auto)]
        [InlineData("GenericPistol", "99;Ultra;Safe", 6, GunType.SkinTypes.Ultra, FireMode.Safe)]
        [InlineData("GenericSMG", "x;SGeneric;Semi", 30, GunType.SkinTypes.SGeneric, FireMode.Semi)]
        public void ParseFallsBackToDefaultsAndCapsAmmo(string type, string data, int ammo, GunType.SkinTypes skin, FireMode mode)
        {
            var gun = (GenericGun)Start().AddItem(type, 5, 1, data);
            Assert.Equal((ammo, skin, mode), (gun.Abstr.Ammo, gun.Abstr.gunType.skin, gun.Abstr.currentFireMode));
        }

        [Fact]
        public void RandomSkinsStayInTheTypesOwnRange()
        {
            Start();
            // Skin numbers run 0–5 for revolvers, 6–12 for pistols, 13–19 for assault rifles and
            // 20–25 for SMGs; 300 random picks per type must cover all of its range and nothing
            // else.
            foreach (var (type, first, last) in new[] { (RevolverFisob.Revolver, 0, 5), (PistolFisob.Pistol, 6, 12), (AssaultRifleFisob.AssaultRifle, 13, 19), (SMGFisob.SMG, 20, 25) })
            {
                var gunType = new GunType(type);
                var seen = Enumerable.Range(0, 300).Select(_ => { gunType.RandomizeSkin(); return (int)gunType.skin; }).Distinct().OrderBy(s => s);
                Assert.Equal(Enumerable.Range(first, last - first + 1), seen);
            }
        }

        [Fact]
        public void SandboxIconsNameSpritesInTheAtlas()
        {
            Start();
            RegisterAllGuns();
            // Item data 0 names a type's generic icon; data 28 on a revolver names the
            // ChieftainsHip skin sprite.
            Assert.Equal("icon_GenericPistol", ItemSymbol.SpriteNameForItem(PistolFisob.Pistol, 0));
            Assert.Equal("GenericRevolverSkin:ChieftainsHip", ItemSymbol.SpriteNameForItem(RevolverFisob.Revolver, 28));
            var icons = MultiplayerUnlocks.SandboxUnlockID.values.entries.Select(id => MultiplayerUnlocks.SymbolDataForSandboxUnlock(new(id)))
                .Where(d => d.itemType != null).Select(d => ItemSymbol.SpriteNameForItem(d.itemType, d.intData)).ToList();
            // The 31 icons match the 4 + 27 unlocks registered above, and every name must be in
            // the atlas, since the lookup throws for unknown ones.
            Assert.Equal(31, icons.Count);
            Assert.All(icons, icon => Futile.atlasManager.GetElementWithName(icon));
        }
    }
}
