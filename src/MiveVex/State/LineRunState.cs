using UnityEngine;

namespace MiveVex.State
{
    /// <summary>
    /// Grinds a rail: the rider is held on the rail's forward line, at the height above it where
    /// it got on, and slides along at its entry speed (at least the base top speed). Past the
    /// rail's far end it jumps off.
    /// </summary>
    public class LineRunState : PlayerState
    {
        readonly Transform _line;
        Vector3 _offset;
        float _speed;
        float _endZ;

        public LineRunState(SnowBoardPlayer player, Transform line)
        {
            this.player = player;
            _line = line;
        }

        public override void EnterState()
        {
            _endZ = _line.GetComponent<Collider>().bounds.max.z;
            _offset = _line.up * Mathf.Max(0f, Vector3.Dot(player.transform.position - _line.position, _line.up));
            _speed = Mathf.Max(player.rigidbodyInterface.Velocity.magnitude, player.maxVelocity);
            player.rigidbodyInterface.IsKinematic(false);
            player.rigidbodyInterface.InternalRigidBody.useGravity = false;
            player.jumpTrail.SetActive(false);
            player.playerEffectComp.LineRunParticle.Play();
            player.playerEffectComp.BoardDust(true);
            player.OnLineRunAnimation();
        }

        public override void ExitState()
        {
            player.rigidbodyInterface.InternalRigidBody.useGravity = true;
            player.rigidbodyInterface.Velocity = _line.forward * _speed;
            player.playerEffectComp.LineRunParticle.Stop();
            player.playerEffectComp.BoardDust(false);
        }

        public override void FixedUpdate()
        {
            if (player.transform.position.z > _endZ)
            {
                player.OnLineRunExit();
                return;
            }
            Vector3 fromStart = player.transform.position - _line.position;
            player.rigidbodyInterface.MovePosition(_line.position + Vector3.Project(fromStart, _line.forward) + _offset);
            player.rigidbodyInterface.Velocity = _line.forward * _speed;
            player.rigidbodyInterface.InternalRigidBody.MoveRotation(Quaternion.LookRotation(_line.forward, _line.up));
        }
    }
}
