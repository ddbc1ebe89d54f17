using MiveVex.Event;
using MoreMountains.InfiniteRunnerEngine;
using UnityEngine;
using AchievementGameEventType = MiveVex.Achievement.AchievementGameEventType;
using AchievementTypes = MiveVex.Achievement.AchievementTypes;

namespace MiveVex.State
{
    /// <summary>
    /// Carried by the albatross at _flyYPosition above the last entered section, at maxFlyVelocity,
    /// steered sideways. It lasts as long as the fly fever. A normal fly puts the fly fever section
    /// (coins in the sky) under the rider's path; a last fly hands over to the finish path once
    /// the rider has risen.
    /// </summary>
    public class FlyState : PlayerState
    {
        public static float _flyYPosition = 6f;

        public bool IsFirstFly { get; private set; }
        public bool IsLastFly { get; private set; }

        float _startTime;
        float _targetY;
        int _steer;

        public FlyState(SnowBoardPlayer player, bool isFirstFly, bool isLastFly)
        {
            this.player = player;
            IsFirstFly = isFirstFly;
            IsLastFly = isLastFly;
        }

        public void SetLastFly()
        {
            IsLastFly = true;
        }

        /// <summary>
        /// A centre fly keeps the rider on the course's middle line instead of letting it steer.
        /// </summary>
        protected virtual bool IsCentered()
        {
            return false;
        }

        protected virtual void PlayAnimation()
        {
            player.OnFlyAnimation();
        }

        public override void EnterState()
        {
            _startTime = Time.time;
            _targetY = SectionHeight() + _flyYPosition;
            player.rigidbodyInterface.IsKinematic(false);
            player.rigidbodyInterface.InternalRigidBody.useGravity = false;
            player.AlbatrossBody.SetActive(true);
            PlayAnimation();

            if (!IsFirstFly && !IsLastFly)
            {
                SRunnerSpawner spawner = LevelManager.Instance.LastSpawner as SRunnerSpawner;
                if (spawner != null)
                {
                    spawner.SpawnFlyFeverMap();
                }
            }
            EventManager.TriggerEvent(new AchievementEvent(AchievementGameEventType.Gliding, 1, AchievementTypes.AddProgress));
        }

        public override void ExitState()
        {
            player.AlbatrossBody.SetActive(false);
            player.rigidbodyInterface.InternalRigidBody.useGravity = true;
        }

        public override void FixedUpdate()
        {
            Vector3 position = player.transform.position;
            float x = IsCentered() ? -position.x * 2f : _steer * player.maxFlyVelocity * 0.5f;
            Vector3 target = new Vector3(x, (_targetY - position.y) * 2f, player.maxFlyVelocity);
            player.rigidbodyInterface.Velocity = Vector3.Lerp(player.rigidbodyInterface.Velocity, target, player.flyMotionInertia);
            player.rigidbodyInterface.InternalRigidBody.MoveRotation(Quaternion.LookRotation(Vector3.forward, Vector3.up));

            // The body banks into the turn and levels out over durationOfFlyTurnCalibration.
            Transform body = player.CharacterBody.transform.parent;
            Quaternion bank = Quaternion.Euler(0f, _steer * player.maxFlyTurnInclinedAngleByUp, -_steer * player.maxFlyTurnInclinedAngleByForward);
            body.localRotation = Quaternion.Lerp(body.localRotation, bank, Time.fixedDeltaTime / player.durationOfFlyTurnCalibration);
            _steer = 0;
        }

        public override bool isStateEnd()
        {
            if (Time.time - _startTime < player.flyPrepareDuration)
            {
                return false;
            }
            return IsLastFly || FeverComponent.CurrentFeverStatus != FeverComponent.FeverType.FLY_FEVER;
        }

        public override void LeftOngoing()
        {
            _steer = -1;
        }

        public override void RightOngoing()
        {
            _steer = 1;
        }

        /// <summary>
        /// The finish path is the children of the finish section's "Finish Path" object, in order;
        /// null when there is none.
        /// </summary>
        public FinishState CreateFinishState()
        {
            GameObject path = GameObject.Find("Finish Path");
            if (path == null || path.transform.childCount == 0)
            {
                return null;
            }
            Vector3[] nodes = new Vector3[path.transform.childCount];
            for (int i = 0; i < nodes.Length; i++)
            {
                nodes[i] = path.transform.GetChild(i).position;
            }
            return new FinishState(player, nodes);
        }
    }
}
