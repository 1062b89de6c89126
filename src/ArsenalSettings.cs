/*
 * Defines the mod's Remix options: fifteen configurables bound in the constructor, and an options
 * screen built in Initialize with a General tab and a red-buttoned Cheats tab. Initialize hands
 * the same Configurable fields to its checkboxes and text boxes, so the constructor's bindings
 * must already exist when the screen is built. Every configurable appears on exactly one tab,
 * placed at absolute coordinates with hover text in its description. The fields are public and
 * readonly, so they are assigned once here and shared with any code holding this instance.
 */
using Menu.Remix.MixedUI;
using UnityEngine;

namespace Artificers_Arsenal
{
    public class ArsenalSettings : OptionInterface
    {
        public readonly Configurable<bool> allowAllAkimbo;

        public readonly Configurable<bool> mouseAim;
        public readonly Configurable<bool> mousePckp;
        public readonly Configurable<bool> mouseThrw;
        public readonly Configurable<bool> twinStickAim;
        public readonly Configurable<bool> infiniteAmmo;
        public readonly Configurable<bool> freeReload;
        public readonly Configurable<bool> throwAmmoWhenEmpty;
        /// <summary>
        /// Per its hover text this scales reload time when Free Reloads is on; it defaults to 4 and
        /// is typed into a text box, so no range is enforced here.
        /// </summary>
        public readonly Configurable<float> freeReloadMultiplier;

        /// <summary>
        /// Default 0.8 shrinks every gun to 80 percent of its size; entered as free text with no
        /// bounds checked in this class.
        /// </summary>
        public readonly Configurable<float> gunSize;

        public readonly Configurable<bool> disableBodyPickup;

        /// <summary>
        /// Default 1 keeps recoil at its base strength, since the value multiplies it.
        /// </summary>
        public readonly Configurable<float> gunRecoil;

        public readonly Configurable<bool> fireModeMenuHideWhenMoving;

        public readonly Configurable<bool> alwaysShowAmmo;

        public readonly Configurable<bool> allGunsInSandbox;

        /// <summary>
        /// Binding must happen in the constructor because the fields are readonly. The key string
        /// is what the value is stored under, so renaming a key loses a player's saved choice for
        /// it. The second argument is the default used when nothing is stored yet.
        /// </summary>
        public ArsenalSettings()
        {
            mouseAim = config.Bind("ArtiArsenalMouseAim", false);
            mousePckp = config.Bind("ArtiArsenalMouseThrw", false);
            mouseThrw = config.Bind("ArtiArsenalMousePckp", false);
            twinStickAim = config.Bind("ArtiArsenalTwinStickAim", true);
            allowAllAkimbo = config.Bind("ArtiArsenalAllowAllAkimbo", false);
            infiniteAmmo = config.Bind("ArtiArsenalInfiniteAmmo", false);
            freeReload = config.Bind("ArtiArsenalFreeReload", false);
            throwAmmoWhenEmpty = config.Bind("ArtiArsenalThrowAmmoWhenEmpty", false);
            freeReloadMultiplier = config.Bind("ArtiArsenalFreeReloadMultiplier", 4f);
            disableBodyPickup = config.Bind("ArtiArsenalDisableBodyPickup", true);
            fireModeMenuHideWhenMoving = config.Bind("ArtiArsenalFireModeMenuHideWhenMoving", true);
            alwaysShowAmmo = config.Bind("ArtiArsenalAlwaysShowAmmo", false);
            gunSize = config.Bind("ArtiArsenalGunSize", 0.8f);
            gunRecoil = config.Bind("ArtiArsenalGunRecoil", 1f);
            allGunsInSandbox = config.Bind("ArtiArsenalAllGunsInSandbox", false);
        }

        /// <summary>
        /// Passes straight through to the base implementation, as does Update below; neither adds
        /// checks of its own.
        /// </summary>
        public override string ValidationString()
        {
            return base.ValidationString();
        }

        public override void Update()
        {
            base.Update();
        }

        public override void Initialize()
        {
            // Tabs are created against this interface so their controls write back into these
            // configurables.
            var opTab = new OpTab(this, "General");
            // The Cheats tab button is tinted red to set it apart from General.
            var misc = new OpTab(this, "Cheats")
            {
                colorButton = Color.red
            };

            // The array order is the order the tabs are shown in.
            Tabs = new OpTab[]
            {
                opTab,
                misc
            };

            // General controls: rows step down 40 units from y 480 to y 200, each checkbox at x
            // 170 with its label at x 200. Text boxes are 40 wide, so the Gun Size label starts at
            // 220 to clear it. The Mouse Options row puts three checkboxes under one label, at x
            // 120, 145 and 170 for pickup, shoot and aim from left to right, so only their hover
            // text tells them apart.
            var ar1 = new UIelement[]
            {
                new OpLabel(10, 550, "General Options", true),
                new OpLabel(new Vector2(200f, 480f), new Vector2(150f, 25f), "Mouse Options", FLabelAlignment.Left),
                new OpCheckBox(mouseAim, new Vector2(170f, 480f))
                {
                    description = "Allows keyboard users to aim with a mouse"
                },
                new OpCheckBox(mouseThrw, new Vector2(145,480))
                {
                    description = "Allows keyboard users to shoot/throw with the left mouse button"
                },
                new OpCheckBox(mousePckp, new Vector2(120,480))
                {
                    description = "Allows keyboard users to pickup/eat with the right mouse button"
                },
                new OpLabel(new Vector2(200f, 440f), new Vector2(150f, 25f), "Twin Stick Shooting", FLabelAlignment.Left),
                new OpCheckBox(twinStickAim, new Vector2(170f, 440f))
                {
                    description = "Allows all gamepad users to aim guns with their right joystick while still using their left to move"
                },
                new OpLabel(new Vector2(200f, 400f), new Vector2(150f, 25f), "Throw ammo when gun is empty", FLabelAlignment.Left),
                new OpCheckBox(throwAmmoWhenEmpty, new Vector2(170f, 400f))
                {
                    description = "Allows slugcat to still throw rocks/grenades in their off hand when their held gun is empty"
                },
                new OpLabel(new Vector2(200f, 360f), new Vector2(150f, 25f), "Disable Body Pickup", FLabelAlignment.Left),
                new OpCheckBox(disableBodyPickup, new Vector2(170f, 360f))
                {
                    description = "Disallows slugcat to pick up bodies while holding guns"
                },
                new OpLabel(new Vector2(220f, 320f), new Vector2(150f, 25f), "Gun Size", FLabelAlignment.Left),
                new OpTextBox(gunSize, new Vector2(170f, 320f), 40)
                {
                    description = "Multiplies all of the gun sizes by this factor"
                },
                new OpLabel(new Vector2(200f, 280f), new Vector2(150f, 25f), "Hide firemode menu when moving", FLabelAlignment.Left),
                new OpCheckBox(fireModeMenuHideWhenMoving, new Vector2(170f, 280f))
                {
                    description = "Hides the firemode menu when you are moving"
                },
                new OpLabel(new Vector2(200f, 240f), new Vector2(150f, 25f), "Always show ammo", FLabelAlignment.Left),
                new OpCheckBox(alwaysShowAmmo, new Vector2(170f, 240f))
                {
                    description = "Always shows the current ammo of a held gun above the gun when slugcat is holding it(Mainly exists for Jolly Coop)"
                },
                new OpLabel(new Vector2(200f, 200f), new Vector2(150f, 25f), "All guns in sandbox", FLabelAlignment.Left),
                new OpCheckBox(allGunsInSandbox, new Vector2(170f, 200f))
                {
                    description = "Adds all of the guns to the sandbox menu. Disabled by default to reduce clutter. Requires a game restart"
                },
            };

            // Cheats controls use the same grid from y 480 down to y 320. The Free Reload
            // Multiplier text box sits under the Free Reloads checkbox but stays editable whether
            // or not that box is ticked.
            var ar2 = new UIelement[]
            {
                new OpLabel(10, 550, "Cheats", true),
                new OpLabel(new Vector2(200f, 480f), new Vector2(150f, 25f), "All Weapons Akimbo", FLabelAlignment.Left),
                new OpCheckBox(allowAllAkimbo, new Vector2(170f, 480f))
                {
                    description = "Allow all weapons to be dual wielded"
                },
                new OpLabel(new Vector2(200f, 440f), new Vector2(150f, 25f), "Infinite Ammo", FLabelAlignment.Left),
                new OpCheckBox(infiniteAmmo, new Vector2(170f, 440f))
                {
                    description = "Weapons never run out of ammo"
                },
                new OpLabel(new Vector2(200f, 400f), new Vector2(150f, 25f), "Free Reloads", FLabelAlignment.Left),
                new OpCheckBox(freeReload, new Vector2(170f, 400f))
                {
                    description = "You don't need rocks to reload your weapons(Infinite ammo but you still have to reload. Balanced with longer reload times)"
                },
                new OpLabel(new Vector2(220f, 360f), new Vector2(150f, 25f), "Free Reload Multiplier", FLabelAlignment.Left),
                new OpTextBox(freeReloadMultiplier, new Vector2(170f, 360f), 40)
                {
                    description = "Multiplier on reload time for \"Free Reload\" option"
                },
                new OpLabel(new Vector2(220f, 320f), new Vector2(150f, 25f), "Gun Recoil", FLabelAlignment.Left),
                new OpTextBox(gunRecoil, new Vector2(170f, 320f), 40)
                {
                    description = "Multiplies gun recoil by this factor"
                }
            };


            // Controls only show once added to a tab; the general set goes to the first tab, the
            // cheats set to the red one.
            opTab.AddItems(ar1);
            misc.AddItems(ar2);
        }
    }
}
