// Stand-in for the More Mountains Infinite Runner Engine asset's InputManager (outside code) with the studio's drag
// axis: reads the engine's touches and keys and passes them to the playing characters.
using System;
using MoreMountains.Tools;
using UnityEngine;

namespace MoreMountains.InfiniteRunnerEngine
{
    public class InputManager : Singleton<InputManager>
    {
        protected enum Direction
        {
            None,
            Left,
            Right,
            Up,
            Down
        }

        /// <summary>
        /// How far a finger must move from where it went down, as a share of the screen width, to give a direction.
        /// </summary>
        [Header("Touch")]
        public float SwipeThreshold = 0.05f;
        /// <summary>
        /// How fast a held left or right arrow key moves the axis, in axis units a second.
        /// </summary>
        [Header("Keys")]
        public float KeyAxisSpeed = 2f;

        /// <summary>
        /// Where the finger is across the screen: -1 at the left edge, 1 at the right.
        /// </summary>
        public float HorizontalAxis { get; set; }
        /// <summary>
        /// True while a finger (or an arrow key standing in for one) is down.
        /// </summary>
        public bool OnTouch { get; set; }

        protected Vector2 _touchStart;
        protected Direction _heldDirection;

        /// <summary>
        /// A finger's drag from where it went down gives a direction: Start when it appears, Ongoing while it holds,
        /// End when it changes or the finger lifts. A held arrow key gives its direction and drags the axis.
        /// </summary>
        protected virtual void Update()
        {
            // Frozen time (pause, guide prompts) takes no play input.
            if (Time.timeScale == 0f)
            {
                return;
            }
            bool wasTouching = OnTouch;
            bool released = false;
            Direction direction;
            if (Input.touchCount > 0)
            {
                Touch touch = Input.GetTouch(0);
                if (!wasTouching)
                {
                    _touchStart = touch.position;
                }
                released = touch.phase == TouchPhase.Ended || touch.phase == TouchPhase.Canceled;
                OnTouch = !released;
                HorizontalAxis = touch.position.x / Screen.width * 2f - 1f;
                direction = DragDirection(touch.position - _touchStart);
            }
            else
            {
                direction = Input.GetKey(KeyCode.LeftArrow) ? Direction.Left
                    : Input.GetKey(KeyCode.RightArrow) ? Direction.Right
                    : Input.GetKey(KeyCode.UpArrow) ? Direction.Up
                    : Input.GetKey(KeyCode.DownArrow) ? Direction.Down
                    : Direction.None;
                float keyAxis = direction == Direction.Left ? -1f : direction == Direction.Right ? 1f : 0f;
                OnTouch = keyAxis != 0f;
                HorizontalAxis = OnTouch ? Mathf.Clamp(HorizontalAxis + keyAxis * KeyAxisSpeed * Time.unscaledDeltaTime, -1f, 1f) : 0f;
                released = !OnTouch && wasTouching;
            }

            if (!wasTouching && (OnTouch || released))
            {
                ForEachCharacter(character => character.OnTouchStart());
            }
            if (direction != _heldDirection)
            {
                EndDirection(_heldDirection);
                StartDirection(direction);
                _heldDirection = direction;
            }
            else
            {
                OngoingDirection(direction);
            }
            if (released)
            {
                EndDirection(_heldDirection);
                _heldDirection = Direction.None;
                ForEachCharacter(character => character.OnTouchEnd());
            }
            if (Input.GetKeyDown(KeyCode.Space))
            {
                FeverButtonDown();
            }
        }

        /// <summary>
        /// The fever button.
        /// </summary>
        public virtual void FeverButtonDown()
        {
            ForEachCharacter(character => character.FeverButtonDown());
        }

        protected virtual Direction DragDirection(Vector2 drag)
        {
            if (drag.magnitude < SwipeThreshold * Screen.width)
            {
                return Direction.None;
            }
            if (Mathf.Abs(drag.x) >= Mathf.Abs(drag.y))
            {
                return drag.x < 0f ? Direction.Left : Direction.Right;
            }
            return drag.y < 0f ? Direction.Down : Direction.Up;
        }

        protected virtual void StartDirection(Direction direction)
        {
            ForEachCharacter(character =>
            {
                switch (direction)
                {
                    case Direction.Left: character.LeftStart(); break;
                    case Direction.Right: character.RightStart(); break;
                    case Direction.Up: character.UpStart(); break;
                    case Direction.Down: character.DownStart(); break;
                }
            });
        }

        protected virtual void OngoingDirection(Direction direction)
        {
            ForEachCharacter(character =>
            {
                switch (direction)
                {
                    case Direction.Left: character.LeftOngoing(); break;
                    case Direction.Right: character.RightOngoing(); break;
                    case Direction.Up: character.UpOngoing(); break;
                    case Direction.Down: character.DownOngoing(); break;
                }
            });
        }

        protected virtual void EndDirection(Direction direction)
        {
            ForEachCharacter(character =>
            {
                switch (direction)
                {
                    case Direction.Left: character.LeftEnd(); break;
                    case Direction.Right: character.RightEnd(); break;
                    case Direction.Up: character.UpEnd(); break;
                    case Direction.Down: character.DownEnd(); break;
                }
            });
        }

        protected virtual void ForEachCharacter(Action<PlayableCharacter> action)
        {
            if (!LevelManager.IsExist() || LevelManager.Instance.CurrentPlayableCharacters == null)
            {
                return;
            }
            foreach (PlayableCharacter character in LevelManager.Instance.CurrentPlayableCharacters.ToArray())
            {
                if (character != null)
                {
                    action(character);
                }
            }
        }
    }
}
