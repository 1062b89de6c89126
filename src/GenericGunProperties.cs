/*
 * Supplies the Fisobs item rules used by all four gun types: guns can never be thrown, scavengers
 * rate them by skin and gun type, and grabbing depends on whether guns may be dual wielded. Each
 * instance wraps the GenericGun it was created for and reads that gun's abstract gunType.
 */
using Fisobs.Properties;

namespace Artificers_Arsenal
{
    public class GenericGunProperties : ItemProperties
    {
        public GenericGun forObject;

        public override void Throwable(Player player, ref bool throwable)
        {
            throwable = false;
        }

        public override void ScavCollectScore(Scavenger scavenger, ref int score)
        {
            // Scavengers value the ChieftainsHip skin at 10 to collect and every other gun at 8.
            score = forObject.Abstr.gunType.skin is AbstractGenericGun.GunType.SkinTypes.ChieftainsHip ? 10 : 8;
        }

        public override void ScavWeaponPickupScore(Scavenger scav, ref int score)
        {
            score = 12;
        }

        public override void ScavWeaponUseScore(Scavenger scav, ref int score)
        {
            // Ranks ChieftainsHip first at 14, then assault rifle 13, revolver 12 and SMG 11; any
            // other gun type, such as the pistol, gets 10.
            score
                = forObject.Abstr.gunType.skin == AbstractGenericGun.GunType.SkinTypes.ChieftainsHip ? 14
                : forObject.Abstr.type == AssaultRifleFisob.AssaultRifle ? 13
                : forObject.Abstr.type == RevolverFisob.Revolver ? 12
                : forObject.Abstr.type == SMGFisob.SMG ? 11
                : 10;
        }

        public GenericGunProperties(GenericGun forObject)
        {
            this.forObject = forObject;
        }

        public override void Grabability(Player player, ref Player.ObjectGrabability grabability)
        {
            // The global akimbo switch makes every gun one-handed without looking at what is
            // already held.
            if (GenericGun.allowAllAkimbo)
            {
                grabability = Player.ObjectGrabability.OneHand;
            }
            else
            {
                for (var i = 0; i < player.grasps.Length; i++)
                {
                    // Example: holding an akimbo-capable pistol and reaching for a rifle that
                    // disallows akimbo blocks the grab, because either gun refusing is enough.
                    var blocked = player.grasps[i]?.grabbed is GenericGun heldGun
                                  && (!heldGun.Abstr.gunType.Stats.AkimboAllowed
                                      || !forObject.Abstr.gunType.Stats.AkimboAllowed);
                    if (blocked)
                    {
                        grabability = Player.ObjectGrabability.CantGrab;
                        return;
                    }
                }

                // Only reached when no held gun blocks: akimbo-capable guns are one-handed, others
                // take the BigOneHand slot.
                grabability = forObject.Abstr.gunType.Stats.AkimboAllowed
                    ? Player.ObjectGrabability.OneHand
                    : Player.ObjectGrabability.BigOneHand;
            }
        }
    }
}
