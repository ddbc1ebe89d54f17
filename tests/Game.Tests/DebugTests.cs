// The 'Debug' scene: the test coroutines log on their keys; the networked land switches by its sync var hook and its RPC.
using System;
using System.IO;
using System.Linq;
using Host;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    public class DebugTests
    {
        [Fact]
        public void KeysAAndBStartTheLoggingCoroutines()
        {
            Player player = Play.Boot("Debug");
            TextWriter console = Console.Out;
            StringWriter log = new StringWriter();
            Console.SetOut(log);
            try
            {
                player.Command("key a");
                player.Command("key b");
                player.Command("wait 1");
            }
            finally
            {
                Console.SetOut(console);
            }
            string[] lines = log.ToString().Split('\n', StringSplitOptions.RemoveEmptyEntries | StringSplitOptions.TrimEntries);
            string[] expected = { "CoroutineTest1 Start Co", "CoroutineTest2 Start Co", "CoroutineTest1 End Co", "CoroutineTest2 End Co" };
            Assert.Equal(expected, lines.Select(l => l.Split(" : ")[0]));
            Assert.Empty(Engine.Errors);
        }

        [Fact]
        public void TheLandSwitchesByItsSyncVarHookAndItsRpc()
        {
            Player player = Play.Boot("Debug");
            BreakLand land = UnityEngine.Object.FindObjectOfType<BreakLand>();
            BoxCollider2D collider = land.GetComponent<BoxCollider2D>();
            // Start set isOn through the hook: land shown, particles hidden
            Assert.True(land.isOn);
            Assert.DoesNotContain("Particle_sq", player.Screen());

            player.Tap("NetworkisOn");
            Assert.False(land.isOn);
            Assert.False(collider.enabled);
            Assert.Contains("Particle_sq: particles", player.Screen());
            Assert.DoesNotContain("land_breakable", player.Screen());

            // the RPC switches the land back on without touching isOn
            player.Tap("CallRpcSwitch");
            Assert.False(land.isOn);
            Assert.True(collider.enabled);
            Assert.Contains("land_breakable: land", player.Screen());
            Assert.DoesNotContain("Particle_sq", player.Screen());
            Assert.Empty(Engine.Errors);
        }
    }
}
