// The run in the 'Arctic' scene (jobs J23-J29) and the rules it rests on.
using System;
using System.Collections.Generic;
using Host;
using MiveVex;
using MiveVex.State;
using MoreMountains.InfiniteRunnerEngine;
using MoreMountains.Tools;
using UnityEngine;
using Xunit;
using Object = UnityEngine.Object;

namespace Game.Tests
{
    /// <summary>
    /// Every test calls Ride first to boot the Arctic scene with fresh data and to reset the shared
    /// static player and rider. Tests run one at a time, as set for the assembly in Play.cs.
    /// </summary>
    public class RideTests
    {
        static Player player;
        static SnowBoardPlayer rider;
        static float Health => rider.healthComponent.GetCurrentHealth();
        static PlayerState State => rider.CurrentState();
        static Vector3 Speed => rider.rigidbodyInterface.Velocity;
        static GameDataManager Data => GameDataManager.Instance;
        /// <summary>
        /// Reads an animator bool on the rider's body to show that a move or pose was played.
        /// </summary>
        static bool Played(string trigger) => rider.CharacterBody.GetComponent<Animator>().GetBool(trigger);

        static void Ride()
        {
            player = Play.Boot("Arctic");
            rider = Object.FindObjectOfType<SnowBoardPlayer>();
        }

        /// <summary>
        /// Steps game time in 0.02-second ticks until done holds, capped at 10000 ticks (200
        /// seconds). The final assert makes a condition that is never reached fail instead of
        /// looping forever.
        /// </summary>
        static void Until(Func<bool> done)
        {
            for (int i = 0; i < 10000 && !done(); i++)
            {
                player.Wait(0.02f);
            }
            Assert.True(done());
        }

        [Fact]
        public void RideSpeedsUpAndShowsTheDistance()
        {
            Ride();
            player.Command("wait 3");
            // After three seconds the forward speed is about 9, the base top speed checked at the
            // start of the top-speed test.
            Assert.InRange(Speed.z, 8.9f, 9.1f);
            Assert.Contains("Score: " + Data.GetDistance() + "/1000m", player.Screen());
            Assert.Empty(Engine.Errors);
        }

        [Fact]
        public void SteeringKeepsInBoundsAndFallingOffKills()
        {
            Ride();
            // One swipe moves about a lane to the left. Two more reach the MinXPosition clamp
            // exactly, and one swipe right leaves it again.
            player.Command("swipe left");
            Assert.InRange(rider.transform.position.x, -2f, -0.5f);
            player.Command("swipe left");
            player.Command("swipe left");
            Assert.Equal(rider.MinXPosition, rider.transform.position.x, 3);
            player.Command("swipe right");
            Assert.True(rider.transform.position.x > rider.MinXPosition + 1f);
            // Disabling the spawner and hiding every section removes the ground. The rider
            // survives 2.4 seconds of falling and is dead 0.3 seconds later.
            Object.FindObjectOfType<SRunnerSpawner>().enabled = false;
            foreach (ObjectBounds section in Object.FindObjectsOfType<ObjectBounds>()) section.gameObject.SetActive(false);
            player.Wait(2.4f);
            Assert.False(rider.isDead);
            player.Wait(0.3f); // 30 below the last ground
            Assert.True(rider.isDead);
        }

        [Fact]
        public void CoinsCountOneFiveAndTen()
        {
            Ride();
            foreach (int total in new[] { 1, 6, 16 })
            {
                // The running totals 1, 6 and 16 are a 1-coin, a 5-coin and a 10-coin pickup in
                // course order.
                Until(() => Data.ingameTotalCoin == total);
                Assert.Contains("Velocity Text: + " + total + " <sprite=5>", player.Screen()); // quick pickups add up over the rider
            }
            // After 1.1 seconds the coin count shows the same total of 16.
            player.Wait(1.1f);
            Assert.Contains("Coin: 16", player.Screen());
        }

        [Fact]
        public void ObstacleTakesHalfTheHealthAndAtZeroTheRunEndsSaved()
        {
            Ride();
            // Past z 75 and one lane to the left, the rider meets an obstacle. The rider's own bar
            // is turned on before the hit so its scale can be checked.
            Until(() => rider.transform.position.z > 75f);
            player.Command("swipe left");
            rider.healthComponent.hasOwnHealthBar = true;
            float before = Health;
            Until(() => Health <= before - 50f);
            player.Wait(0.1f);
            // The x scale of the bar equals the health fraction, for example 0.5 after half the
            // health is gone.
            Assert.Equal(Health / rider.healthComponent.maxHealth, rider.transform.Find("HP Comp/HP").localScale.x, 3); // the rider's own bar
            rider.healthComponent.OnHitDeadObstacle(); // within the grace time: not counted
            player.Wait(0.3f);
            Assert.False(rider.isDead);
            rider.healthComponent.OnHitDeadObstacle();
            player.Wait(0.1f);
            Assert.True(rider.isDead);
            Assert.Equal(GameManager.GameStatus.GameOver, GameManager.Instance.Status);
            // At game over the saved coin total still reads 0. The save comes 1.1 seconds later.
            Assert.Equal(0, PlayerPrefs.GetInt("totalCoin"));
            player.Wait(1.1f);
            Assert.Equal(Data.totalCoin, PlayerPrefs.GetInt("totalCoin")); // saved for the result screen
        }

        [Fact]
        public void TopSpeedRisesWithFeverAndCombo()
        {
            Ride();
            // The base top speed is 9, and a fever raises it to 20.
            Assert.Equal(9f, rider.calculatedMaxVelocity);
            rider.feverComponent.ForceToGaugeFull();
            player.Command("tap Fever Button");
            Assert.Equal(20f, rider.calculatedMaxVelocity);
            float health = Health;
            player.Wait(1f);
            Assert.Equal(health, Health); // no drain in a fever
            Assert.True(Speed.z > 15f);
            player.Wait(4f); // the fever is over
            ColorSet color = ThemeManager.Instance.runtimeColorSets[0];
            // 15 same-color changes raise the top speed to 9 × 1.25 = 11.25, and 30 more (45 in
            // all) raise it to 9 × 1.5 = 13.5.
            for (int i = 0; i < 15; i++) rider.colorComponent.ChangeColor(color, true, false);
            Assert.Equal(11.25f, rider.calculatedMaxVelocity, 3);
            for (int i = 0; i < 30; i++) rider.colorComponent.ChangeColor(color, true, false);
            Assert.Equal(13.5f, rider.calculatedMaxVelocity, 3);
        }

        // Launches the rider tilted by angle about x; the grade shown on landing.
        static string Land(float angle)
        {
            // Launches with an upward speed of 5 and a forward speed of 9, sets the tilt after 0.1
            // seconds, and waits for the landing. Grades are searched in the listed order, and
            // null is returned if none shows.
            rider.JumpByAreaEffector(new Vector3(0f, 5f, 9f));
            player.Wait(0.1f);
            rider.transform.rotation = Quaternion.Euler(angle, 0f, 0f);
            Until(() => State is FreeRunState);
            return Array.Find(new[] { "OPPS", "GOOD", "GREAT", "PERFECT" }, g => player.Screen().Contains("Text: " + g));
        }

        [Fact]
        public void FlipsPayAndLandingsAreGradedByAngle()
        {
            Ride();
            // Health is lowered first so that the gain from the perfect landing can be seen.
            rider.healthComponent.OnHitNotSameColorObstacle();
            Until(() => State is JumpState); // the course's jump pad
            int coins = Data.ingameTotalCoin;
            float health = Health;
            player.Command("swipe up");
            Until(() => State is FreeRunState);
            Assert.Contains("Perfect Text", player.Screen());
            Assert.Equal(coins + 3, Data.ingameTotalCoin); // the flip's 1, then the landing's 2
            Assert.True(Health > health);
            // Tilts of 60 and 100 grade GREAT and GOOD. With character 1, a tilt of 160 is OPPS
            // and the speed drops to about 3.
            Assert.Equal("GREAT", Land(60f));
            Assert.Equal("GOOD", Land(100f));
            rider.characterData = Data.characterArray[1]; // okay only under 145
            Assert.Equal("OPPS", Land(160f));
            Assert.InRange(Speed.magnitude, 2.5f, 3.5f);
            Assert.Empty(Engine.Errors);
        }

        [Fact]
        public void AcrobaticJumpPromptsSwipesAndEndsOnAWrongOne()
        {
            Ride();
            // The third argument starts the acrobatic jump. The pad's current state names the
            // swipe that is asked for.
            rider.JumpByAreaEffector(new Vector3(0f, 7f, 7f), false, true);
            player.Wait(0.5f);
            SwipePadHandler pad = SwipePadHandler.Instance;
            string move = pad.currentState.ToString();
            Assert.Contains("SWIPE " + move, player.Screen());
            player.Command("swipe " + move.ToLowerInvariant());
            Assert.Equal(1, rider.colorComponent.ComboValue);
            // The animator bool is named after the move with its first letter capitalized, so UP
            // gives "Acrobatic Up".
            Assert.True(Played("Acrobatic " + move[0] + move.Substring(1).ToLowerInvariant()));
            Until(() => pad.currentState != SwipePadHandler.SwipeState.ALREADY_INSERTED);
            Assert.IsType<AcrobaticJump>(State); // held in the air while the prompts run
            // The wrong swipe is the opposite of an UP prompt, and up for any other prompt. It
            // stops the pad at once.
            player.Command("swipe " + (pad.currentState == SwipePadHandler.SwipeState.UP ? "down" : "up"));
            Assert.False(pad.isRunning);
            // The run resumes only once the rider is on the ground and the time scale is back at
            // 1.
            Until(() => State is FreeRunState && Time.timeScale == 1f);
        }

        // How long the next state of type T lasts.
        static float Lasts<T>()
        {
            // Measures in game time from the first tick in state T until the state changes. The
            // measure is accurate only to one 0.02-second tick.
            Until(() => State is T);
            float start = Time.time;
            Until(() => !(State is T));
            return Time.time - start;
        }

        [Fact]
        public void TheRailFlyAndRocketFromTheCourseEndOnTime()
        {
            Ride();
            Assert.InRange(Lasts<LineRunState>(), 2f, 2.4f); // 20 long at 9
            // The rail leads straight into a jump. The flight lasts about 4 seconds and the rocket
            // about 2.5 seconds.
            Assert.IsType<JumpState>(State);
            Assert.InRange(Lasts<FlyState>(), 4f, 4.1f);
            Assert.InRange(Lasts<RocketState>(), 2.5f, 2.6f);
            Until(() => State is FreeRunState && rider.isGround);
        }

        [Fact]
        public void CourseGetsHarderAndEndsWithFlightAndDance()
        {
            Ride();
            HashSet<string> sections = new HashSet<string>();
            // At most 300 half-second steps, which is 150 seconds, while recording the name of
            // each section entered.
            for (int i = 0; i < 300 && !(State is FinishState); i++)
            {
                player.Wait(0.5f);
                sections.Add(LevelManager.Instance.LastEnterMap.name);
            }
            Assert.IsType<FinishState>(State);
            // Superset requires at least the coin, obstacle and finish sections among those
            // entered.
            Assert.Superset(new HashSet<string> { "Coin Map(Clone)", "Dead Obstacle(Clone)", "Finish(Clone)" }, sections);
            Assert.Equal(GameManager.GameStatus.GameOver, GameManager.Instance.Status);
            Until(() => Played("UI Dancing"));
            // The dance ends within 0.1 of the fourth point of the finish path.
            Vector3 end = GameObject.Find("Finish Path").transform.GetChild(3).position;
            Assert.True((rider.transform.position - end).magnitude < 0.1f);
            Assert.Contains("Score: 100%", player.Screen());
            // after the found pieces, the result: the first finite chapter's first clear asks for a review in the menu
            Until(() => !player.Tap("GalleryBackBtn") && player.Screen().Contains("NEW BEST"));
            Assert.True(Data.HaveToOpenReviewPopup());
            Assert.Empty(Engine.Errors);
        }
    }
}
