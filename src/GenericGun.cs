using System;
using System.Linq;
using System.Reflection;
using DinoLib;
using Menu;
using RWCustom;
using Unity.Mathematics;
using UnityEngine;
using Color = UnityEngine.Color;
using Custom = RWCustom.Custom;
using Rewired;

namespace Artificers_Arsenal
{
    public class GenericGun : DinoLib.Gun
    {
        /// <summary>
        /// Global options shared by all guns; Update reads them every tick, so a change applies at
        /// once to every gun in play.
        /// </summary>
        public static bool mouseAim;
        public static bool mousePckp;
        public static bool mouseThrw;

        public static bool twinStickShooting;

        public static bool allowAllAkimbo;

        public static bool infiniteAmmo;


        public static bool freeReload;
        public static float freeReloadMultiplier;

        public static bool throwAmmoWhenEmpty;

        public static bool fireModeMenuHideWhenMoving;
        public static bool alwaysShowAmmo;

        /// <summary>
        /// Ticks since the last shot; Shoot resets it to 0 and Update uses values up to 6 to fade
        /// the muzzle light.
        /// </summary>
        public int lastShotTime;

        public Vector2 lastFirePos;

        /// <summary>
        /// Remaining ticks of a forced spin; while positive, Update overrides angularVelocity with
        /// 40 degrees per tick toward the aim side.
        /// </summary>
        public int spinTime;

        public float scugArmRecoil;

        /// <summary>
        /// Set during a light-gun backflip and cleared early in each Update, so the damping and
        /// recoil that use it see the previous tick's value.
        /// </summary>
        public bool backflipEnhancedHanding;

        public int ScavThrowDirChangeCounter;

        public ChunkSoundEmitter soundEmitter;

        /// <summary>
        /// When true, DrawSprites keeps the previous scaleY instead of flipping the sprite by aim
        /// side; spin and backflip set it, and each Update clears it first.
        /// </summary>
        public bool lockYScale;

        public Vector2 lastAimDir;

        public float lastSelectorAlpha, selectorAlpha;

        /// <summary>
        /// Ticks that pickup (or, for scavengers, an empty gun) has been held; reload, selector
        /// fade-in and spin thresholds are compared against it.
        /// </summary>
        public int reloadCounter;

        public Vector2 targetAimDir;

        /// <summary>
        /// Ticks until the next shot is allowed; Shoot refuses while it is above 0, and Update
        /// counts it down only while the gun is held.
        /// </summary>
        public int fireCooldown;

        /// <summary>
        /// True when the holder's other hand holds anything; switches damping, shake and recoil to
        /// their akimbo values.
        /// </summary>
        public bool HoldingItemInOtherHand;

        /// <summary>
        /// Shots in the current trigger pull; drives burst length and akimbo alternation, and is
        /// reset once the trigger is released and the cooldown has elapsed.
        /// </summary>
        public int bulletsFired = 0;

        public LightSource mussleFlash;

        /// <summary>
        /// Hides the base Abstr with the derived abstract type so gunType, Ammo and currentFireMode
        /// can be reached without casts.
        /// </summary>
        public new AbstractGenericGun Abstr { get { return base.Abstr as AbstractGenericGun; } }

        public int timeToCrash;

        /// <summary>
        /// Degrees per tick added to aimDir; input steering, random shake and recoil all add into
        /// it, and the wobblyness factor damps it each tick.
        /// </summary>
        public float angularVelocity;

        public FLabel ammoLabel;
        public float ammoAlpha;
        public float lastAmmoAlpha;

        public int counter;

        public float lastLaserAlpha;
        public float laserAlpha;

        /// <summary>
        /// World point where the aim ray meets terrain, or a point 2000 units along aimDir if
        /// nothing is hit; DrawSprites ends the laser here.
        /// </summary>
        public Vector2? laserHitPos;

        /// <summary>
        /// Builds a single-chunk physical object with radius 5 and the gun type's mass; the
        /// remaining values set how it behaves when dropped or thrown.
        /// </summary>
        public GenericGun(AbstractGenericGun abstr) : base(abstr)
        {
            bodyChunks = new BodyChunk[1];
            bodyChunks[0] = new BodyChunk(this, 0, Vector2.zero, 5f, Stats.mass);
            bodyChunkConnections = new BodyChunkConnection[0];
            airFriction = 0.999f;
            gravity = 0.9f;
            bounce = 0.4f;
            surfaceFriction = 0.4f;
            collisionLayer = 1;
            waterFriction = 0.98f;
            buoyancy = 0.4f;
            firstChunk.loudness = 4f;
        }

        /// <summary>
        /// Previous position, selector alpha, aim and ammo alpha are stored before anything
        /// changes, so DrawSprites can interpolate between ticks.
        /// </summary>
        public override void Update(bool eu)
        {
            lastFirePos = FirePos;

            lastSelectorAlpha = selectorAlpha;

            lastAimDir = aimDir;

            lockYScale = false;

            counter++;

            scugArmRecoil = Mathf.Clamp01(scugArmRecoil - 0.025f);

            lastAmmoAlpha = ammoAlpha;

            // Keeps the muzzle light for a few ticks after a shot: at lastShotTime 0 the radius is
            // 60 and alpha 1, at 2 it is 30 and 0.5, and at 4 both reach 0.
            if(lastShotTime <= 6)
            {
                if (mussleFlash == null)
                {
                    mussleFlash = new LightSource(FirePos, false, Color.white, this)
                    {
                        affectedByPaletteDarkness = 0
                    };
                    room.AddObject(mussleFlash);
                }
                // LightSource keeps its position in a non-public field, so it is written through
                // reflection to make the light follow the muzzle.
                typeof(LightSource).GetField("pos", BindingFlags.Instance | BindingFlags.NonPublic).SetValue(mussleFlash, FirePos);
                mussleFlash.setRad = (4 - lastShotTime) * 15;
                mussleFlash.setAlpha = (4 - lastShotTime) / 4f;
            }

            lastShotTime++;

            base.Update(eu);

            if (UnityEngine.Random.value < 0.25f)
            {
                laserAlpha = Mathf.Lerp(laserAlpha, 1f, Mathf.Pow(UnityEngine.Random.value, 0.5f));
            }

            laserAlpha = 1;

            // Everything up to the matching else runs only while something holds the gun; a
            // dropped gun resets its reload count and fades the ammo label.
            if (grabbedBy.Count > 0)
            {
                fireCooldown--;

                if (fireCooldown == 5 && Stats.readyToFireNoise)
                {
                    room.PlaySound(Abstr.gunType.skin == AbstractGenericGun.GunType.SkinTypes.ChieftainsHip ? Plugin.CustomPistolCockBack : SoundID.Gate_Clamp_Lock, firstChunk, false, 0.75f, 2);
                }

                // Turns aim by the accumulated angular velocity, then damps it; holding something
                // in the other hand uses the akimbo damping unless a backflip is in progress.
                aimDir = Custom.rotateVectorDeg(aimDir, angularVelocity).normalized;
                angularVelocity *= HoldingItemInOtherHand && !backflipEnhancedHanding ? Stats.akimboWobblyness : Stats.Wobblyness;

                // Both flags are cleared here and set again further down, so within one tick the
                // code above sees last tick's values.
                HoldingItemInOtherHand = false;

                backflipEnhancedHanding = false;

                if (grabbedBy[0].grabber is Player player)
                {
                    if (alwaysShowAmmo)
                    {
                        ammoAlpha = Mathf.Min(1, ammoAlpha + 0.1f);
                    }

                    bool CanShootOtherHandGun = true;
                    bool OtherHandGunIsGenericGun = false;
                    // (graspUsed - 1) * -1 maps grasp 0 to 1 and grasp 1 to 0, giving the other
                    // hand's index; the same expression recurs throughout.
                    if (player.grasps[(grabbedBy[0].graspUsed - 1) * -1] != null)
                    {
                        HoldingItemInOtherHand = true;

                        OtherHandGunIsGenericGun = player.grasps[(grabbedBy[0].graspUsed - 1) * -1].grabbed is GenericGun;

                        if (player.grasps[0] != null && player.grasps[0].grabbed is GenericGun gunG && gunG.Abstr.Ammo > 0 && player.grasps[1] != null && player.grasps[1].grabbed is GenericGun gunC && gunG.Abstr.Ammo > 0)
                        {
                            //Prioretise grasp 0
                            if (gunC == this && bulletsFired == 0)
                            {
                                // Alternates akimbo fire: at the start of a trigger pull, the
                                // grasp-1 gun may fire only while the grasp-0 gun is at most
                                // halfway through its cooldown. For example, Firerate 10 and
                                // multiplier 1.5 give 15 ticks, so a cooldown of 7 (0.47) allows
                                // the shot.
                                CanShootOtherHandGun = gunG.fireCooldown > 0 && gunG.fireCooldown / (gunG.Stats.Firerate * gunG.Stats.akimboFirerateMultiplier) <= 0.5f && gunG.Abstr.Ammo > 0;
                            }
                        }
                    }

                    Player.InputPackage input = player.input[0];

                    // Per-player control settings decide which aim source applies: the mouse for
                    // keyboard players, or the right stick for gamepads.
                    Options.ControlSetup controlSetup = Custom.rainWorld.options.controls[player.playerState.playerNumber];

                    if(mouseAim && !controlSetup.gamePad)
                    {
                        // Futile.mousePosition is in screen space, so the camera position is added
                        // to bring it into room coordinates before taking the direction from the
                        // muzzle.
                        targetAimDir = ((Vector2)Futile.mousePosition + room.game.cameras[0].pos - FirePos).normalized;
                    }
                    else if(twinStickShooting && controlSetup.gamePad && controlSetup.player.controllers.Joysticks[0].axis2DCount > 1 && controlSetup.player.controllers.Joysticks[0].Axes2D[1].value != Vector2.zero)
                    {
                        // Twin-stick aim reads the second 2D axis of the first joystick and is
                        // used only while that stick is off centre.
                        targetAimDir = controlSetup.player.controllers.Joysticks[0].Axes2D[1].value;
                    }
                    else if (input.analogueDir != Vector2.zero)
                    {
                        targetAimDir = input.analogueDir;
                    }
                    else if (input.IntVec != new IntVector2(0, 0))
                    {
                        targetAimDir = input.IntVec.ToVector2();
                    }
                    // A straight-down target gets a small positive x, so the aimDir.x > 0 tests
                    // used for flipping and offsets settle on one side.
                    if (targetAimDir == Vector2.down)
                    {
                        targetAimDir.x += 0.1f;
                    }

                    // During a flip, light guns (mass below 0.4) get backflip handling; with guns
                    // in both hands, the grasp-1 gun aims opposite and keeps its sprite scale.
                    if(player.animation == Player.AnimationIndex.Flip && Stats.mass < 0.4f)
                    {
                        if (OtherHandGunIsGenericGun && grabbedBy[0].graspUsed == 1)
                        {
                            targetAimDir *= -1;

                            lockYScale = true;
                        }
                        backflipEnhancedHanding = true;
                    }

                    // Reads the player's private dontGrabStuff counter through reflection; any
                    // positive value blocks firing this tick.
                    bool DisallowUseOtherHand = (int)typeof(Player).GetField("dontGrabStuff", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(player) > 0;
                    // Fires when throw is held, pickup is not, and the mode is not Safe. With one
                    // gun, Auto fires every allowed tick, Semi only on a fresh press, and Burst on
                    // a fresh press or until 3 shots. The grasp-1 gun yields the throw when the
                    // other hand is not a gun and grasp 0 holds a throwable item that is not an
                    // empty gun. With two guns, CanShootOtherHandGun or a backflip decides.
                    if (!DisallowUseOtherHand && !((player.grasps[(grabbedBy[0].graspUsed - 1) * -1] == null || !(player.grasps[(grabbedBy[0].graspUsed - 1) * -1].grabbed is GenericGun)) && grabbedBy[0].graspUsed != 0 && player.grasps[0] != null && (player.grasps[0] == null || (bool)typeof(Player).GetMethod("IsObjectThrowable", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(player, new object[] { player.grasps[0].grabbed })) && (!(player.grasps[0].grabbed is GenericGun g) || g.Abstr.Ammo > 0)) && !input.pckp && Abstr.currentFireMode != AbstractGenericGun.FireMode.Safe && input.thrw && ((!(player.grasps[(grabbedBy[0].graspUsed - 1) * -1] != null && player.grasps[(grabbedBy[0].graspUsed - 1) * -1].grabbed is GenericGun) && (Abstr.currentFireMode == AbstractGenericGun.FireMode.Auto || !player.input[1].thrw || (Abstr.currentFireMode == AbstractGenericGun.FireMode.Burst && bulletsFired < 3))) || player.grasps[(grabbedBy[0].graspUsed - 1) * -1] != null && player.grasps[(grabbedBy[0].graspUsed - 1) * -1].grabbed is GenericGun && (CanShootOtherHandGun || backflipEnhancedHanding)))
                    {
                        Shoot();
                    }
                    else if(fireCooldown <= 0 && !input.thrw)
                    {
                        // Once the cooldown is over and throw is released, the shot count resets
                        // so the next press starts a new semi or burst sequence.
                        bulletsFired = 0;
                    }
                    // Random shake scales with the holder's speed (fixed at 1 during a backflip)
                    // and is damped by adrenaline: at Adrenaline 0.75 the factor is 1 - 0.5 = 0.5.
                    angularVelocity += (UnityEngine.Random.value - 0.5f) * (backflipEnhancedHanding ? 1 : grabbedBy[0].grabber.firstChunk.vel.magnitude) * (HoldingItemInOtherHand && !backflipEnhancedHanding ? Stats.akimboShakiness : Stats.Shakiness) * Mathf.Clamp(1f - player.Adrenaline / 1.5f, 0f, 2f);
                    if (spinTime > 0)
                    {
                        spinTime--;
                        angularVelocity = 40 * (targetAimDir.x > 0 ? 1 : -1);
                    }
                    else
                    {
                        // MoveTowardsAngle limits the turn to rotationSpeed degrees; the result is
                        // wrapped into -180..180 so the gun takes the short way. For example, aim
                        // 0° toward 90° with speed 10 adds 10.
                        float angleBetween = Mathf.MoveTowardsAngle(Custom.VecToDeg(aimDir), Custom.VecToDeg(targetAimDir), Stats.rotationSpeed) - Custom.VecToDeg(aimDir);
                        if (angleBetween > 180)
                        {
                            angleBetween -= 360;
                        }
                        else if (angleBetween < -180)
                        {
                            angleBetween += 360;
                        }
                        angularVelocity += angleBetween;
                    }
                    if (input.pckp)
                    {
                        // Looks for a rock or scavenger bomb in either hand to use as reload
                        // material; if both hands qualify, the later grasp wins.
                        PhysicalObject bulletSource = null;
                        for (int i = 0; i < player.grasps.Length; i++)
                        {
                            if (player.grasps[i] != null && player.grasps[i].grabbed is Rock or ScavengerBomb)
                            {
                                bulletSource = player.grasps[i].grabbed;
                            }
                        }
                        reloadCounter++;
                        //Reload: is free, or you have the required amunition in inventory
                        if ((freeReload || bulletSource != null) && Abstr.Ammo < Stats.maxAmmo)
                        {
                            // The equality test fires once per pickup hold, because reloadCounter
                            // only resets when pickup is released. Free reloads without material
                            // wait 20 × freeReloadMultiplier ticks, so a multiplier of 1.5 means
                            // 30.
                            if (reloadCounter == (int)(20 * (freeReload && bulletSource == null ? freeReloadMultiplier : 1)))
                            {
                                if ((freeReload || Abstr.type == RevolverFisob.Revolver) || Abstr.type == PistolFisob.Pistol)
                                {
                                    spinTime = 10;
                                }
                                ((PlayerGraphics)player.graphicsModule).swallowing = 15;
                                // A scavenger bomb gives twice reloadAmount, capped at maxAmmo:
                                // with reloadAmount 2, ammo 5 and max 6, the result is min(9, 6) =
                                // 6. The material is then destroyed.
                                Abstr.Ammo = Mathf.Min(Abstr.Ammo + Stats.reloadAmount * (bulletSource is ScavengerBomb ? 2 : 1), Stats.maxAmmo);
                                room.PlaySound(UnityEngine.Random.value < 0.05f ? Plugin.Grinder : (Abstr.gunType.skin == AbstractGenericGun.GunType.SkinTypes.ChieftainsHip ? Plugin.RevolverChamberSpin : SoundID.Gate_Clamp_Lock), firstChunk, false, 1, 1.2f);
                                bulletSource?.Destroy();
                            }
                        }
                        player.swallowAndRegurgitateCounter = 5;
                        // The selector fades out while moving (if that option is set), and for
                        // revolvers unless they are the ChieftainsHip skin with ammo. Otherwise it
                        // rises at most to (reloadCounter - 50) / 10: 0.5 at 55 ticks and 1 at 60,
                        // with 50 scaled by freeReloadMultiplier while a free reload is pending.
                        selectorAlpha = (fireModeMenuHideWhenMoving && (input.x != 0 || input.y != 0)) || ((Abstr.gunType.skin != AbstractGenericGun.GunType.SkinTypes.ChieftainsHip || Abstr.Ammo <= 0) && Abstr.type == RevolverFisob.Revolver) ? Mathf.Max(selectorAlpha - 0.1f, 0) : Mathf.Min(selectorAlpha + 0.1f, Mathf.Clamp01((reloadCounter - (50 * (freeReload && Abstr.Ammo < Abstr.gunType.Stats.maxAmmo ? freeReloadMultiplier : 1))) / 10f));

                        // Once the selector is more than half visible, throw input acts on the
                        // selector instead of normal firing.
                        if (selectorAlpha > 0.5f)
                        {
                            if(input.thrw && Abstr.gunType.skin == AbstractGenericGun.GunType.SkinTypes.ChieftainsHip)
                            {
                                // The ChieftainsHip skin fires every third tick while throw is
                                // held, ignoring cooldown. It snaps aim to any living creature's
                                // body chunk within 40° of the current aim with no terrain in the
                                // way; the last match found wins.
                                if(counter % 3 == 0)
                                {
                                    fireCooldown = 0;
                                    for (int i = 0; i < room.physicalObjects[1].Count; i++)
                                    {
                                        if (room.physicalObjects[1][i] is Creature crit && crit.State.alive)
                                        {
                                            for (int j = 0; j < crit.bodyChunks.Length; j++)
                                            {
                                                if(Mathf.Abs(Mathf.DeltaAngle(Custom.VecToDeg(aimDir), Custom.Angle(FirePos, crit.bodyChunks[j].pos))) < 40
                                                    && !SharedPhysics.RayTraceTilesForTerrain(room, FirePos, crit.bodyChunks[j].pos))
                                                {
                                                    aimDir = (crit.bodyChunks[j].pos - FirePos).normalized;
                                                }
                                            }
                                        }
                                    }
                                    Shoot();
                                }
                            }
                            // A fresh throw press advances the fire mode. The first pass always
                            // steps once and looks ahead one mode; later passes step again while
                            // the current mode is unsupported. Burst is treated as last and wraps
                            // to Safe, and after 6 passes the mode is forced to Safe.
                            if (input.thrw && !player.input[1].thrw)
                            {
                                bool searching = true;
                                int loopCount = 0;
                                bool increment = true;
                                while (searching)
                                {
                                    searching = false;
                                    loopCount++;
                                    if (FireModeUnsupported(Abstr.currentFireMode + (increment ? 1 : 0)))
                                    {
                                        increment = true;
                                        searching = true;
                                    }
                                    if (increment)
                                    {
                                        if (Abstr.currentFireMode < AbstractGenericGun.FireMode.Burst)
                                        {
                                            Abstr.currentFireMode++;
                                        }
                                        else
                                        {
                                            Abstr.currentFireMode = AbstractGenericGun.FireMode.Safe;
                                        }
                                    }
                                    if (loopCount > 6)
                                    {
                                        Debug.Log("Emergyency breakout out of gun selector loop");
                                        Abstr.currentFireMode = AbstractGenericGun.FireMode.Safe;
                                    }
                                    increment = false;
                                }
                            }
                        }

                        // Revolvers and pistols spin once pickup has been held past 45 ticks.
                        // Speed grows from 5 toward 40 degrees with sqrt(excess) / 9: 36 ticks
                        // past gives about 28, and 81 past gives the full 40.
                        if (reloadCounter >= (45 * (freeReload && Abstr.Ammo < Abstr.gunType.Stats.maxAmmo ? freeReloadMultiplier : 1)) &&(Abstr.type == RevolverFisob.Revolver || Abstr.type == PistolFisob.Pistol))
                        {
                            angularVelocity = Mathf.Lerp(5, 40, Mathf.Sqrt(Mathf.Max(0, reloadCounter - (45 * (freeReload && Abstr.Ammo < Abstr.gunType.Stats.maxAmmo ? freeReloadMultiplier : 1)))) / 9) * (targetAimDir.x > 0 ? 1 : -1);
                            lockYScale = true;

                            if(soundEmitter == null)
                            soundEmitter = room.PlaySound(SoundID.Vulture_Wing_Woosh_LOOP, firstChunk, true, 0.25f, 1);

                            // The looping whoosh needs alive set every tick because
                            // requireActiveUpkeep is on; pitch follows the aim's x and volume
                            // follows spin speed.
                            soundEmitter.requireActiveUpkeep = true;
                            soundEmitter.alive = true;
                            soundEmitter.pitch = 1 + aimDir.x / 2;
                            soundEmitter.volume = 0.4f + Mathf.InverseLerp(5, 40, Mathf.Abs(angularVelocity));

                            // A revolver can fire mid-spin on a fresh throw press.
                            if(Abstr.type == RevolverFisob.Revolver && input.thrw && !player.input[1].thrw)
                            {
                                Shoot();
                            }
                        }
                    }
                    else
                    {
                        // With pickup released, the reload count and selector reset, and the spin
                        // sound fades by 0.5 per tick until its emitter is dropped.
                        reloadCounter = 0;
                        selectorAlpha = Mathf.Max(0f, selectorAlpha - 0.125f);
                        if(soundEmitter != null)
                        {
                            soundEmitter.pitch = 1 + aimDir.x / 2 * (targetAimDir.x > 0 ? 1 : -1);
                            soundEmitter.volume -= 0.5f;
                            if (soundEmitter.volume <= 0)
                            {
                                soundEmitter = null;
                            }
                            else soundEmitter.alive = true;
                        }
                        // Hands are posed only when the player is not hanging from or climbing a
                        // beam, so the climbing animation keeps the hands.
                        if(player.animation != Player.AnimationIndex.HangUnderVerticalBeam && player.animation != Player.AnimationIndex.HangFromBeam && player.animation != Player.AnimationIndex.ClimbOnBeam)
                        {
                            (player.graphicsModule as PlayerGraphics).hands[grabbedBy[0].graspUsed].mode = Limb.Mode.HuntAbsolutePosition;
                            (player.graphicsModule as PlayerGraphics).hands[grabbedBy[0].graspUsed].absoluteHuntPos = (player.graphicsModule as PlayerGraphics).drawPositions[0, 0] + ((aimDir.x > 0 ? 1 : -1) * Custom.PerpendicularVector(aimDir) * -(Stats.fireOffset.y + 2));

                            (player.graphicsModule as PlayerGraphics).hands[grabbedBy[0].graspUsed].huntSpeed *= backflipEnhancedHanding ? 3 : 1;
                            // Pulls the gun hand forward along the aim, shortened while
                            // scugArmRecoil is high. This applies when secondHandHold equals that
                            // exact vector or when the other hand holds something.
                            if (Stats.secondHandHold == new Vector2(-1.5f, -5f) || player.grasps[(grabbedBy[0].graspUsed - 1) * -1] != null) //use two hands
                            {
                                (player.graphicsModule as PlayerGraphics).hands[grabbedBy[0].graspUsed].absoluteHuntPos += aimDir * 20 * Mathf.Clamp01(1 - scugArmRecoil);
                            }
                            // With guns in both hands, each gun hand is offset sideways by a
                            // per-hand amount mirrored by facing, so the two guns do not overlap.
                            if (((grabbedBy[0].graspUsed == 1 && player.grasps[0] != null && player.grasps[0].grabbed is GenericGun)
                                || (grabbedBy[0].graspUsed == 0 && player.grasps[1] != null && player.grasps[1].grabbed is GenericGun)))
                            {
                                (player.graphicsModule as PlayerGraphics).hands[grabbedBy[0].graspUsed].absoluteHuntPos += Custom.PerpendicularVector(aimDir) * (aimDir.x > 0 ? (grabbedBy[0].graspUsed == 1 ? 2 : -9) : (grabbedBy[0].graspUsed == 1 ? 9 : -2)) * Mathf.Clamp01(1 - scugArmRecoil);
                            }
                            else
                            {
                                // A free other hand is placed on the gun at secondHandHold,
                                // measured along and across the aim from the gun hand.
                                if (player.grasps[(grabbedBy[0].graspUsed - 1) * -1] == null)
                                {
                                    (player.graphicsModule as PlayerGraphics).hands[(grabbedBy[0].graspUsed - 1) * -1].mode = Limb.Mode.HuntAbsolutePosition;
                                    (player.graphicsModule as PlayerGraphics).hands[(grabbedBy[0].graspUsed - 1) * -1].retract = false;
                                    (player.graphicsModule as PlayerGraphics).hands[(grabbedBy[0].graspUsed - 1) * -1].retractCounter = 0;

                                    (player.graphicsModule as PlayerGraphics).hands[(grabbedBy[0].graspUsed - 1) * -1].absoluteHuntPos = (player.graphicsModule as PlayerGraphics).hands[grabbedBy[0].graspUsed].absoluteHuntPos + aimDir * Stats.secondHandHold.x + ((aimDir.x > 0 ? 1 : -1) * Custom.PerpendicularVector(aimDir) * Stats.secondHandHold.y);
                                }
                            }
                        }
                        (player.graphicsModule as PlayerGraphics).LookAtPoint((player.graphicsModule as PlayerGraphics).drawPositions[0, 0] + (targetAimDir * 100), 999);
                    }
                }
                else
                {
                    // Non-player holders never show the fire-mode selector.
                    selectorAlpha = 0;
                }

                if (grabbedBy[0].grabber is Scavenger scavenger)
                {
                    // A scavenger's aim follows where its head looks, unless
                    // ScavThrowDirChangeCounter is positive, in which case the current target is
                    // kept while the counter runs down.
                    if(ScavThrowDirChangeCounter <= 0)
                    {
                        targetAimDir = scavenger.HeadLookDir;
                    }
                    else
                    {
                        ScavThrowDirChangeCounter--;

                    }
                    // Scavengers cannot pick a mode: they use Auto if the gun supports it,
                    // otherwise Semi.
                    Abstr.currentFireMode = Stats.auto ? AbstractGenericGun.FireMode.Auto : AbstractGenericGun.FireMode.Semi;

                    if (Abstr.Ammo <= 0)
                    {
                        reloadCounter++;

                        if (reloadCounter > Mathf.Lerp(0.5f + (1 - scavenger.abstractCreature.personality.nervous) / 3 + scavenger.abstractCreature.personality.energy / 2, 120, 240))
                        {
                            // An empty scavenger gun refills to maxAmmo after the wait, with no
                            // material needed.
                            Abstr.Ammo = Stats.maxAmmo;
                            reloadCounter = 0;
                            room.PlaySound(Abstr.gunType.skin == AbstractGenericGun.GunType.SkinTypes.ChieftainsHip ? Plugin.RevolverChamberSpin : SoundID.Gate_Clamp_Lock, firstChunk, false, 2f, 1.2f);
                        }
                    }
                    // Scavenger shake grows with speed, low energy and fear, and is halved for
                    // elites.
                    angularVelocity += (UnityEngine.Random.value - 0.5f) * grabbedBy[0].grabber.firstChunk.vel.magnitude * (2 - scavenger.abstractCreature.personality.energy + scavenger.AI.scared * 4) / (scavenger.Elite ? 2 : 1);
                    if (spinTime > 0)
                    {
                        spinTime--;
                        angularVelocity = 40 * (targetAimDir.x > 0 ? 1 : -1);
                    }
                    else
                    {
                        // Scavenger turn speed scales with energy but never drops below half of
                        // rotationSpeed.
                        float angleBetween = Mathf.MoveTowardsAngle(Custom.VecToDeg(aimDir), Custom.VecToDeg(targetAimDir), Stats.rotationSpeed * Mathf.Max(0.5f, scavenger.abstractCreature.personality.energy)) - Custom.VecToDeg(aimDir);
                        if (angleBetween > 180)
                        {
                            angleBetween -= 360;
                        }
                        else if (angleBetween < -180)
                        {
                            angleBetween += 360;
                        }
                        angularVelocity += angleBetween;
                    }
                }
            }
            else
            {
                reloadCounter = 0;
                ammoAlpha = Mathf.Max(0, ammoAlpha - 0.1f);
            }

            // Traces the laser 2000 units along the aim; if no terrain is hit, it ends at full
            // length.
            laserHitPos = SharedPhysics.ExactTerrainRayTracePos(room, FirePos, FirePos + aimDir * 2000);

            if (!laserHitPos.HasValue)
            {
                laserHitPos = FirePos + aimDir * 2000;
            }
            if(timeToCrash > 0)
            {
                timeToCrash--;
                if(timeToCrash == 0)
                {
                    UnityEngine.Diagnostics.Utils.ForceCrash(UnityEngine.Diagnostics.ForcedCrashCategory.FatalError);
                }
            }
        }

        /// <summary>
        /// A mode is unsupported when its matching Stats flag is false; the selector loop in Update
        /// uses this to skip modes.
        /// </summary>
        public bool FireModeUnsupported(AbstractGenericGun.FireMode fireMode)
        {
            return !Stats.auto && fireMode == AbstractGenericGun.FireMode.Auto
                || !Stats.burst && fireMode == AbstractGenericGun.FireMode.Burst
                || !Stats.semi && fireMode == AbstractGenericGun.FireMode.Semi
                || !Stats.Safety && fireMode == AbstractGenericGun.FireMode.Safe;
        }

        private AbstractGenericGun.GunType.GunStats Stats => Abstr.gunType.Stats;

        /// <summary>
        /// A shot needs ammo (or infinite ammo) and an elapsed cooldown; otherwise a click plays
        /// once on a fresh trigger press.
        /// </summary>
        public override void Shoot()
        {
            if((infiniteAmmo || Abstr.Ammo > 0) && fireCooldown <= 0)
            {
                if (!infiniteAmmo)
                    Abstr.Ammo--;

                if (mussleFlash == null)
                {
                    mussleFlash = new LightSource(FirePos, false, Stats.bulletColor, this)
                    {
                        affectedByPaletteDarkness = 0,
                        setRad = 8,
                        setAlpha = 1,
                        color = Stats.bulletColor
                    };
                    room.AddObject(mussleFlash);
                }
                lastShotTime = 0;
                typeof(LightSource).GetField("pos", BindingFlags.Instance | BindingFlags.NonPublic).SetValue(mussleFlash, FirePos);
                bulletsFired++;
                // Cooldown is Firerate ticks, multiplied by akimboFirerateMultiplier when a player
                // holds a gun in the other hand: Firerate 10 with multiplier 1.5 gives 15.
                fireCooldown = (int)(Stats.Firerate * ((grabbedBy[0].grabber is Player player1 && player1.grasps[(grabbedBy[0].graspUsed - 1) * -1] != null && player1.grasps[(grabbedBy[0].graspUsed - 1) * -1].grabbed is GenericGun) ? Stats.akimboFirerateMultiplier : 1));

                room.PlaySound(Stats.fireSound, firstChunk.pos, Stats.fireVolume, Stats.firePitch);
                room.InGameNoise(new Noise.InGameNoise(firstChunk.pos, Stats.fireVolume / 2, this, Stats.fireVolume / 2));
                room.AddObject(new DinoLib.Bullet(this, grabbedBy[0].grabber.firstChunk, room, FirePos, aimDir, 2000, Stats.bulletDamage, Stats.bulletStun, Stats.bulletForce, Stats.bulletColor, 3, Stats.bulletDamage, Stats.bulletPierce, Stats.bulletSize));

                // Recoil pushes both the gun and the holder opposite the aim, reduced or increased
                // by crawlRecoilMultiplier while the player is crawling.
                float crawlRecoilMultiplier = (grabbedBy[0].grabber is Player player && player.bodyMode == Player.BodyModeIndex.Crawl) ? Stats.crawlRecoilMultiplier : 1;
                firstChunk.vel -= aimDir * Stats.holderRecoil * crawlRecoilMultiplier;
                grabbedBy[0].grabber.mainBodyChunk.vel -= aimDir * Stats.holderRecoil * crawlRecoilMultiplier;
                // Kicks the aim upward relative to facing with ±15% randomness. An akimbo gun
                // kicks 1.5× if the type allows akimbo and 3× if not, unless a backflip is in
                // progress.
                angularVelocity -= (HoldingItemInOtherHand && !backflipEnhancedHanding ? (Stats.AkimboAllowed ? 1.5f : 3f) : 1) * (aimDir.x > 0 ? 1 : -1) * crawlRecoilMultiplier * UnityEngine.Random.Range(0.85f, 1.18f) * Stats.gunRecoil;
                scugArmRecoil += Stats.gunRecoil / 80 * crawlRecoilMultiplier;

                // Each scavenger in the room's layer-1 list reacts, and fear rises more in less
                // brave ones. A suppressed gun alerts only those with line of sight, and its noise
                // is 0.1 instead of fireVolume.
                foreach (PhysicalObject physical in room.physicalObjects[1])
                {
                    if (physical is Scavenger scav)
                    {
                        if (!Stats.suppresed || scav.AI.VisualContact(firstChunk.pos, 1f))
                        {
                            scav.AI.SeeThrownWeapon(this, grabbedBy[0].grabber);
                            scav.AI.scared = Mathf.Lerp(scav.AI.scared, 1f, 1f - scav.abstractCreature.personality.bravery);
                        }
                        room.InGameNoise(new Noise.InGameNoise(firstChunk.pos, Stats.suppresed ? 0.1f : Stats.fireVolume, grabbedBy[0].grabber, Stats.suppresed ? 0.1f : Stats.fireVolume));
                    }
                }
            }
            else
            {
                //dry fire effect
                if (fireCooldown <= 0 && grabbedBy[0].grabber is Player player && !player.input[1].thrw)
                {
                    room.PlaySound(SoundID.Snail_Warning_Click, firstChunk.pos, 1, 1);
                }
            }

            if (Abstr.gunType.Stats.BIG_IRON)
            {
                Application.OpenURL("https://www.youtube.com/watch?v=-NuX79Ud8zI");
                timeToCrash = 3;
            }
        }
        /// <summary>
        /// fireOffset.x is measured along the aim and fireOffset.y across it, mirrored by facing so
        /// the muzzle stays on the same side when the sprite flips.
        /// </summary>
        public Vector2 FirePos => firstChunk.pos + (aimDir * Stats.fireOffset.x) + ((aimDir.x > 0 ? 1 : -1) * Custom.PerpendicularVector(aimDir) * Stats.fireOffset.y);

        public override void InitiateSprites(RoomCamera.SpriteLeaser sLeaser, RoomCamera rCam)
        {
            // Three sprites: 0 is the gun body, named by skin; 1 is the laser quad, shown only if
            // the type has a laserColor; 2 is the fire-mode icon drawn in the HUD.
            sLeaser.sprites = new FSprite[3]
            {
                new FSprite(Abstr.gunType.skin == AbstractGenericGun.GunType.SkinTypes.BIG_IRON ? "BIG_IRON" : (Abstr.gunType.skin == AbstractGenericGun.GunType.SkinTypes.ChieftainsHip ? "GenericRevolverSkin:ChieftainsHip" : Abstr.type.value + "Skin:" + Abstr.gunType.SkinName))
                {
                    anchorX = Stats.spriteAnchorX,
                    anchorY = Stats.spriteAnchorY,
                    scale = Stats.spriteScale
                },
                new CustomFSprite("Futile_White")
                {
                    isVisible = Stats.laserColor != null,
                    shader = rCam.game.rainWorld.Shaders["HologramBehindTerrain"]
                },
                new FSprite("GenericGunFireModeSemi")
                {
                    anchorY = -2,
                    scale = 2,
                    isVisible = Stats.Safety || Stats.auto || Abstr.gunType.skin == AbstractGenericGun.GunType.SkinTypes.ChieftainsHip
                }
            };

            // The ammo label is not part of sLeaser.sprites, so any previous label is removed
            // before a new one is made.
            ammoLabel?.RemoveFromContainer();
            ammoLabel = new FLabel(Custom.GetDisplayFont(), "")
            {
                scale = 0.6f
            };

            AddToContainer(sLeaser, rCam, null);
        }

        public override void DrawSprites(RoomCamera.SpriteLeaser sLeaser, RoomCamera rCam, float timeStacker, Vector2 camPos)
        {
            sLeaser.sprites[0].SetPosition(Vector2.Lerp(firstChunk.lastPos, firstChunk.pos, timeStacker) - camPos);
            // The sprite is rotated by the interpolated aim, and flipped vertically by aim side
            // unless lockYScale keeps the last flip during spins and backflips.
            sLeaser.sprites[0].rotation = Mathf.LerpAngle(Custom.VecToDeg(lastAimDir), Custom.VecToDeg(aimDir), timeStacker) - 90;
            if (!lockYScale)
            {
                sLeaser.sprites[0].scaleY = aimDir.x > 0 ? Stats.spriteScale : -Stats.spriteScale;
            }

            if (Stats.laserColor != null)
            {
                Vector2 laserStart = Vector2.Lerp(lastFirePos, FirePos, timeStacker);
                float alpha = Mathf.Lerp(lastLaserAlpha, laserAlpha, timeStacker);
                if (!(alpha > 0f) || laserHitPos == null)
                {
                    sLeaser.sprites[1].isVisible = false;
                }
                else
                {
                    sLeaser.sprites[1].isVisible = true;
                    sLeaser.sprites[1].alpha = alpha;
                    // The laser is a quad 1.2 units wide from muzzle to hit point. Its far end
                    // uses alpha² × 0.95, so at alpha 0.8 it fades from 0.8 to about 0.61.
                    Color color = Stats.laserColor.Value;
                    ((CustomFSprite)sLeaser.sprites[1]).verticeColors[0] = Custom.RGB2RGBA(color, alpha);
                    ((CustomFSprite)sLeaser.sprites[1]).verticeColors[1] = Custom.RGB2RGBA(color, alpha);
                    ((CustomFSprite)sLeaser.sprites[1]).verticeColors[2] = Custom.RGB2RGBA(color, (float)Math.Pow(alpha, 2) * 0.95f);
                    ((CustomFSprite)sLeaser.sprites[1]).verticeColors[3] = Custom.RGB2RGBA(color, (float)Math.Pow(alpha, 2) * 0.95f);
                    ((CustomFSprite)sLeaser.sprites[1]).MoveVertice(0, laserStart + Custom.PerpendicularVector(aimDir) * 0.6f - camPos);
                    ((CustomFSprite)sLeaser.sprites[1]).MoveVertice(1, laserStart - Custom.PerpendicularVector(aimDir) * 0.6f - camPos);
                    ((CustomFSprite)sLeaser.sprites[1]).MoveVertice(2, laserHitPos.Value - Custom.PerpendicularVector(aimDir) * 0.6f - camPos);
                    ((CustomFSprite)sLeaser.sprites[1]).MoveVertice(3, laserHitPos.Value + Custom.PerpendicularVector(aimDir) * 0.6f - camPos);
                }
            }

            sLeaser.sprites[2].SetPosition(Vector2.Lerp(firstChunk.lastPos, firstChunk.pos, timeStacker) - camPos);

            sLeaser.sprites[2].alpha = Mathf.Lerp(lastSelectorAlpha, selectorAlpha, timeStacker);

            ammoLabel.SetPosition(Vector2.Lerp(firstChunk.lastPos, firstChunk.pos, timeStacker) - camPos + Vector2.up * 75);
            // The label follows its own ammoAlpha when alwaysShowAmmo is on; otherwise it appears
            // and fades with the selector.
            ammoLabel.alpha = alwaysShowAmmo ? Mathf.Lerp(lastAmmoAlpha, ammoAlpha, timeStacker) : Mathf.Lerp(lastSelectorAlpha, selectorAlpha, timeStacker);
            ammoLabel.text = $"{Abstr.Ammo}/{Stats.maxAmmo}";

            // ChieftainsHip cycles three icon frames using counter % 3 while loaded and shows
            // frame 3 when empty. Other skins use the icon named after the current mode.
            if(Abstr.gunType.skin == AbstractGenericGun.GunType.SkinTypes.ChieftainsHip)
            {
                ((FFacetElementNode)sLeaser.sprites[2]).element = Futile.atlasManager.GetElementWithName("ChieftainsHipSpecial" + (Abstr.Ammo > 0 ? (counter % 3).ToString() : "3"));
            }
            else
            {
                ((FFacetElementNode)sLeaser.sprites[2]).element = Futile.atlasManager.GetElementWithName("GenericGunFireMode" + Enum.GetName(typeof(AbstractGenericGun.FireMode), Abstr.currentFireMode));
            }

            // The ammo label lives outside sLeaser, so it is removed separately when the gun's
            // sprites are cleaned up.
            if (!sLeaser.deleteMeNextFrame && (slatedForDeletetion || room != rCam.room))
            {
                sLeaser.CleanSpritesAndRemove();
                ammoLabel.RemoveFromContainer();
            }
        }

        public override void AddToContainer(RoomCamera.SpriteLeaser sLeaser, RoomCamera rCam, FContainer newContatiner)
        {
            if (newContatiner == null)
            {
                newContatiner = rCam.ReturnFContainer("Items");
            }
            // The laser is added before the gun body, so it draws beneath it; the icon and label
            // go to the HUD container instead.
            newContatiner.AddChild(sLeaser.sprites[1]);
            newContatiner.AddChild(sLeaser.sprites[0]);


            rCam.ReturnFContainer("HUD").AddChild(sLeaser.sprites[2]);

            rCam.ReturnFContainer("HUD").AddChild(ammoLabel);
        }

        public override void ApplyPalette(RoomCamera.SpriteLeaser sLeaser, RoomCamera rCam, RoomPalette palette)
        {
        }
    }
}
