/*
 * Abstract base for guns that are physical objects and drawable: subclasses implement firing and
 * the four sprite callbacks, while the base stores the aim vector and exposes the backing abstract
 * object as an AbstractGun.
 */
using UnityEngine;

namespace DinoLib
{
    // A held weapon that points along aimDir and fires through Shoot; the gun type draws itself.
    public abstract class Gun : PhysicalObject, IDrawable
    {
        /// <summary>
        /// Defaults to the unit vector (1, 0), along positive x.
        /// </summary>
        public Vector2 aimDir = new(1f, 0f);

        public Gun(AbstractGun abstr) : base(abstr)
        {
        }

        /// <summary>
        /// The as cast yields null instead of throwing when the backing object is not an
        /// AbstractGun.
        /// </summary>
        public AbstractGun Abstr => abstractPhysicalObject as AbstractGun;

        public abstract void Shoot();

        public abstract void InitiateSprites(RoomCamera.SpriteLeaser sLeaser, RoomCamera rCam);

        public abstract void DrawSprites(RoomCamera.SpriteLeaser sLeaser, RoomCamera rCam, float timeStacker, Vector2 camPos);

        public abstract void ApplyPalette(RoomCamera.SpriteLeaser sLeaser, RoomCamera rCam, RoomPalette palette);

        public abstract void AddToContainer(RoomCamera.SpriteLeaser sLeaser, RoomCamera rCam, FContainer newContatiner);
    }
}
