using System.Collections.Generic;
using UnityEngine;

namespace MiveVex.State
{
    /// <summary>
    /// Push-down stack of the rider's states. The initial free run stays at the bottom; a jump,
    /// fly, rocket or line run goes on top of it and, when it ends, the state below is entered
    /// again. A new special state replaces whatever was on top of the free run, and nothing
    /// replaces the finish.
    /// </summary>
    public class StateStackManager
    {
        readonly Stack<PlayerState> _stack = new Stack<PlayerState>();

        // Time the ground was first found missing; -1 while the rider is grounded.
        float _jumpRequestTime = -1f;

        /// <summary>
        /// The first state is only stored; Init enters it when the chapter starts.
        /// </summary>
        public StateStackManager(PlayerState initialState)
        {
            _stack.Push(initialState);
        }

        public void Init(PlayerState initialState)
        {
            _stack.Clear();
            _jumpRequestTime = -1f;
            Push(initialState);
        }

        public PlayerState CurrentState()
        {
            return _stack.Peek();
        }

        /// <summary>
        /// Pops the top state and enters the one below; the bottom state is never popped. A last
        /// fly is followed by the finish path when the course has one.
        /// </summary>
        public void ExitCurrentState()
        {
            if (_stack.Count <= 1)
            {
                return;
            }
            PlayerState top = _stack.Pop();
            top.ExitState();

            FlyState fly = top as FlyState;
            FinishState finish = (fly != null && fly.IsLastFly) ? fly.CreateFinishState() : null;
            if (finish != null)
            {
                Push(finish);
                return;
            }
            CurrentState().EnterState();
        }

        public void GoBackInitialState()
        {
            if (_stack.Count <= 1)
            {
                return;
            }
            Unwind();
            CurrentState().EnterState();
        }

        /// <summary>
        /// The ground is under the rider: a jump that has been in the air long enough lands.
        /// </summary>
        public void ChangeToRun(SnowBoardPlayer player)
        {
            _jumpRequestTime = -1f;
            JumpState jump = CurrentState() as JumpState;
            if (jump != null && jump.CanLand())
            {
                ExitCurrentState();
            }
        }

        /// <summary>
        /// The ground is missing: a free run becomes a jump once the ground has stayed missing for
        /// delay seconds, so bumps shorter than that are ridden over.
        /// </summary>
        public void ChangeToJump(SnowBoardPlayer player, Vector3 jumpVelocity, float? maxVelocity, bool fixXVelocity,
            float delay, bool isAcrobatic, JumpState.JumpRotateType jumpRotateType)
        {
            if (!(CurrentState() is FreeRunState))
            {
                return;
            }
            if (_jumpRequestTime < 0f)
            {
                _jumpRequestTime = Time.time;
            }
            if (Time.time - _jumpRequestTime < delay)
            {
                return;
            }
            _jumpRequestTime = -1f;
            Push(isAcrobatic ? new AcrobaticJump(player, fixXVelocity)
                : new JumpState(player, jumpVelocity, maxVelocity, fixXVelocity, jumpRotateType));
        }

        /// <summary>
        /// A jump pad launches at once, from the ground or from another jump. An acrobatic launch
        /// starts the swipe prompts.
        /// </summary>
        public void ChangeToJumpByEffector(SnowBoardPlayer player, Vector3 jumpVelocity, bool fixXVelocity = true,
            bool isAcrobatic = false, JumpState.JumpRotateType jumpRotateType = JumpState.JumpRotateType.XAxis)
        {
            if (!(CurrentState() is FreeRunState) && !(CurrentState() is JumpState))
            {
                return;
            }
            Unwind();
            _jumpRequestTime = -1f;
            if (isAcrobatic)
            {
                player.rigidbodyInterface.Velocity = jumpVelocity;
                Push(new AcrobaticJump(player, fixXVelocity));
                SwipePadHandler.Instance.gameObject.SetActive(true);
                SwipePadHandler.Instance.StartSwipeHandling();
            }
            else
            {
                Push(new JumpState(player, jumpVelocity, null, fixXVelocity, jumpRotateType));
            }
        }

        /// <summary>
        /// A new fly during the last fly is the last fly too.
        /// </summary>
        public void ChangeToFly(SnowBoardPlayer player, bool isFirstFly = false, bool isLastFly = false)
        {
            FlyState current = CurrentState() as FlyState;
            Replace(new FlyState(player, isFirstFly, isLastFly || (current != null && current.IsLastFly)));
        }

        public void ChangeToCenterFly(SnowBoardPlayer player)
        {
            Replace(new FlyCenterState(player));
        }

        public void ChangeToRocket(SnowBoardPlayer player, float prepareDuration)
        {
            Replace(new RocketState(player, prepareDuration));
        }

        /// <summary>
        /// A rail is taken from the ground, from a jump or from another rail, not while flying.
        /// </summary>
        public void ChangeToLineRun(SnowBoardPlayer player, Transform line)
        {
            PlayerState current = CurrentState();
            if (current is FreeRunState || current is JumpState || current is LineRunState)
            {
                Unwind();
                Push(new LineRunState(player, line));
            }
        }

        /// <summary>
        /// Leaving a rail is a jump straight away, with the rail's speed.
        /// </summary>
        public void LineRunToJump(SnowBoardPlayer player)
        {
            if (!(CurrentState() is LineRunState))
            {
                return;
            }
            Unwind();
            Push(new JumpState(player, Vector3.zero, null, true, JumpState.JumpRotateType.XAxis));
        }

        void Replace(PlayerState state)
        {
            if (CurrentState() is FinishState)
            {
                return;
            }
            Unwind();
            Push(state);
        }

        void Push(PlayerState state)
        {
            if (_stack.Count > 0)
            {
                CurrentState().ExitState();
            }
            _stack.Push(state);
            state.EnterState();
        }

        // Drops every state above the bottom one without entering the states in between.
        void Unwind()
        {
            while (_stack.Count > 1)
            {
                _stack.Pop().ExitState();
            }
        }
    }
}
