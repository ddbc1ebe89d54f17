// Test helper: boots a scene through the host with its own PlayerPrefs file.
using System;
using System.IO;
using Host;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Game.Tests
{
    public static class Play
    {
        /// <summary>Boots the scene with fresh saved data (or the data of the previous boot when keepPrefs).</summary>
        public static Player Boot(string scene = Scenes.FirstScene, bool keepPrefs = false)
        {
            if (!keepPrefs)
            {
                PlayerPrefs.FilePath = Path.Combine(Path.GetTempPath(), "game-tests-" + Guid.NewGuid().ToString("N") + ".json");
            }
            return Player.Boot(scene);
        }
    }
}
