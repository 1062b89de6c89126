/*
 * Adds an integer ammo count to the game's abstract physical object; construction passes straight
 * to the base.
 */
namespace DinoLib
{
    public class AbstractGun : AbstractPhysicalObject
    {
        public int Ammo;

        public AbstractGun(World world, AbstractObjectType type, PhysicalObject realizedObject, WorldCoordinate pos, EntityID ID) : base(world, type, realizedObject, pos, ID)
        {
        }
    }
}
