/*
 * Ends a run by making the player kinematic and gravity-free, then tweening it along the given
 * node path at its entry speed and playing the dance when the path ends.
 */
using MoreMountains.Tools;
using UnityEngine;

namespace MiveVex.State
{
    public class FinishState : PlayerState
    {
        Vector3[] nodePositions = null;
        Vector3 prevPosition;
        Vector3[] pathPositions;

        /// <summary>
        /// nodePositions must hold at least one point, because CreateLeanTweenPathPosition reads
        /// the first.
        /// </summary>
        public FinishState(SnowBoardPlayer player, Vector3[] nodePositions)
        {
            this.player = player;

            this.nodePositions = nodePositions;

            player.OnRunAnimation();
        }

        public override void EnterState()
        {
            // Speed is read before the body turns kinematic. setSpeed makes LeanTween derive the
            // duration from path length, so the 0 time passed to move doesn't set it.
            float nowVelocity = this.player.rigidbodyInterface.Velocity.magnitude;

            player.rigidbodyInterface.InternalRigidBody.useGravity = false;
            player.rigidbodyInterface.IsKinematic(true);

            Vector3 playerPosition = this.player.transform.localPosition;
            Vector3[] tweenPathPositions = CreateLeanTweenPathPosition(playerPosition, nodePositions);
            foreach (var position in tweenPathPositions)
            {
                Debug.Log(position);
            }

            if (tweenPathPositions != null && tweenPathPositions.Length > 0)
            {
                LeanTween.move(this.player.gameObject, tweenPathPositions, 0f)
                .setSpeed(nowVelocity)
                .setOrientToPath(true)
                .setOnComplete(MoveComplete)
                .setOnUpdate(OnTweenUpdate);
            }
        }

        /// <summary>
        /// Builds a path of nodes.Length + 4 points. LeanTween reads a Vector3[] path as cubic
        /// Bezier groups of four. Here the first group has both control points at the midpoint,
        /// giving a straight leg from the player to nodes[0], and the nodes follow unchanged.
        /// Example: nodes A, B, C, D give player, M, M, A, A, B, C, D, where M is halfway to A.
        /// </summary>
        private Vector3[] CreateLeanTweenPathPosition(Vector3 playerPosition, Vector3[] nodes)
        {
            int needNodeCount = nodes.Length + 4;

            Vector3[] pathNodes = new Vector3[needNodeCount];

            pathNodes[0] = playerPosition;

            pathNodes[1] = (playerPosition + nodes[0]) / 2;
            pathNodes[2] = (playerPosition + nodes[0]) / 2;
            pathNodes[3] = nodes[0];

            for (int i = 0; i < nodes.Length; i++)
            {
                pathNodes[i + 4] = nodes[i];
            }

            return pathNodes;
        }

        void OnTweenUpdate(float ratio)
        {
        }

        /// <summary>
        /// Runs when the tween reaches the final point.
        /// </summary>
        void MoveComplete()
        {
            player.PlayDancing();
        }
    }
}
