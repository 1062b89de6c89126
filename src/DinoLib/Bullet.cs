/*
 * Resolves the whole shot in the constructor. It finds the end point by tracing terrain out to the
 * range, gathers hits from creatures in every layer by their nearest on-line chunk, and applies
 * Violence to each hit. After that the object only counts down its life and draws the tracer.
 */
using System.Linq;
using RWCustom;
using UnityEngine;

namespace DinoLib
{
    // One shot. On firing it hits, nearest first, at most `pierce` creatures on its line up to `range` or the first
    // terrain, never the shooter; then its tracer shows in its colour for `tracerFrames` frames and fades.
    public class Bullet : UpdatableAndDeletable, IDrawable
    {
        public Vector2 start, end;
        public Color color;
        /// <summary>
        /// life counts down from tracerFrames, and the tracer's alpha is life divided by
        /// tracerFrames.
        /// </summary>
        public int tracerFrames, life;
        public float tracerWidth;

        public Bullet(PhysicalObject weapon, BodyChunk shooterChunk, Room room, Vector2 pos, Vector2 dir, float range, float damage, float stun, float force, Color color, int tracerFrames, float tracerWidth, int pierce, float size)
        {
            // Normalized so that range and the Along distances are in pixels.
            dir = dir.normalized;
            start = pos;
            // The line stops at the first terrain hit, otherwise at the full range.
            end = SharedPhysics.ExactTerrainRayTracePos(room, pos, pos + dir * range) ?? pos + dir * range;
            this.color = color;
            this.tracerFrames = life = tracerFrames;
            this.tracerWidth = tracerWidth;
            float length = Vector2.Distance(start, end);
            // Distance of a chunk's centre along the shot, measured from the start.
            float Along(BodyChunk chunk) => Vector2.Dot(chunk.pos - start, dir);
            // A chunk counts when its projection falls between the start and the end and its
            // distance from the line is at most its radius plus size; a chunk 5 px off the line
            // with rad 4 and size 2 counts.
            bool OnLine(BodyChunk chunk) => Along(chunk) >= 0f && Along(chunk) <= length && (chunk.pos - start - dir * Along(chunk)).magnitude <= chunk.rad + size;
            // Each creature is taken once, through its nearest on-line chunk, so pierce limits
            // creatures rather than chunks; creatures past the terrain end are never reached.
            var hits = room.physicalObjects.SelectMany(l => l).OfType<Creature>().Where(c => c != shooterChunk.owner)
                .Select(c => (creature: c, chunk: c.bodyChunks.Where(OnLine).OrderBy(Along).FirstOrDefault()))
                .Where(hit => hit.chunk != null)
                .OrderBy(hit => Along(hit.chunk))
                .Take(pierce).ToList();
            foreach (var (creature, chunk) in hits)
            {
                creature.Violence(shooterChunk, dir * force, chunk, null, Creature.DamageType.Stab, damage, stun);
            }
        }

        public override void Update(bool eu)
        {
            // With tracerFrames 1 or less, the first update destroys the bullet.
            life--;
            if (life <= 0)
            {
                Destroy();
            }
        }

        public void InitiateSprites(RoomCamera.SpriteLeaser sLeaser, RoomCamera rCam)
        {
            // anchorY 0 makes the sprite start at its position and extend along its rotation.
            sLeaser.sprites = new[] { new FSprite("Futile_White") { color = color, anchorY = 0f } };
            AddToContainer(sLeaser, rCam, null);
        }

        public void DrawSprites(RoomCamera.SpriteLeaser sLeaser, RoomCamera rCam, float timeStacker, Vector2 camPos)
        {
            sLeaser.sprites[0].SetPosition(start - camPos);
            sLeaser.sprites[0].rotation = Custom.VecToDeg(end - start);
            // The sprite is scaled from a 16 px base, so a width of 4 gives scaleX 0.25.
            sLeaser.sprites[0].scaleX = tracerWidth / 16f;
            sLeaser.sprites[0].scaleY = Vector2.Distance(start, end) / 16f;
            // With 3 of 4 frames left, alpha is 0.75.
            sLeaser.sprites[0].alpha = (float)life / tracerFrames;
            // The sprites are removed on the first draw after the bullet is destroyed.
            if (slatedForDeletetion)
            {
                sLeaser.CleanSpritesAndRemove();
            }
        }

        public void ApplyPalette(RoomCamera.SpriteLeaser sLeaser, RoomCamera rCam, RoomPalette palette)
        {
        }

        public void AddToContainer(RoomCamera.SpriteLeaser sLeaser, RoomCamera rCam, FContainer newContatiner)
        {
            (newContatiner ?? rCam.ReturnFContainer("Items")).AddChild(sLeaser.sprites[0]);
        }
    }
}
