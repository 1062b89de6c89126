using System.Linq;
using Artificers_Arsenal;
using Fisobs.Core;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace ArtificersArsenal.Tests
{
    // Starts games on the example's host (the plugin is loaded once, as the game does) and holds the inputs.
    internal static class Play
    {
        /// <summary>
        /// Reusable input frames. Right holds right, and RightThrw also holds throw.
        /// </summary>
        internal static readonly Player.InputPackage None = new(), Thrw = new() { thrw = true }, Pckp = new() { pckp = true },
            PckpThrw = new() { pckp = true, thrw = true }, Right = new() { x = 1 }, RightThrw = new() { x = 1, thrw = true };

        internal static Arena Start(params (string key, object value)[] options)
        {
            // Option values are stored as their ToString text, for example 2.5 becomes "2.5".
            return new Arena(options.ToDictionary(o => o.key, o => o.value.ToString()));
        }

        // A player at tile (5, 1) holding the gun in its first hand.
        internal static (Arena, Player, GenericGun) Armed(string type, string data, params (string key, object value)[] options)
        {
            Arena arena = Start(options);
            Player player = arena.AddPlayer(5, 1);
            var gun = (GenericGun)arena.AddItem(type, 5, 1, data);
            player.Grab(gun, 0);
            return (arena, player, gun);
        }

        internal static int Shots(Arena arena, SoundID fireSound = null)
        {
            // Shots are counted by the fire sound played in the room, which defaults to
            // Bomb_Explode.
            return arena.room.playedSounds.Count(sound => sound == (fireSound ?? SoundID.Bomb_Explode));
        }

        // As the plugin boots with "All guns in sandbox" saved on.
        internal static void RegisterAllGuns()
        {
            // The flag is read during registration, so it is on only while the extra unlocks are
            // added.
            Plugin.allGunsInSandbox = true;
            Content.Register(new RevolverFisob(), new PistolFisob(), new AssaultRifleFisob(), new SMGFisob());
            Plugin.allGunsInSandbox = false;
        }
    }
}
