/*
 * Drives the snowboarder while it rides on the ground. On entry it grades the landing of the
 * previous jump. Then, on each grounded physics step, it steers and accelerates the rigidbody
 * along the slope, leans the board and body, and switches the side snow particles. FixedUpdate
 * runs ChangeVelocityByMoveDistance first, which samples the ground normal and the touch axis and
 * records when the steering direction flips. RotateToVelocity and DrawDriftParticle then read
 * those times. The turn drag factor set in RotateToVelocity is only applied on the next step's
 * velocity update, and the area flag raised by OnAreaStay is consumed by the next step and then
 * cleared.
 */
using UnityEngine;
using System.Collections;
using MoreMountains.InfiniteRunnerEngine;
using MoreMountains.Tools;

namespace MiveVex.State
{
	public class FreeRunState : PlayerState 
	{
		/// <summary>
		/// Steering direction, set when the steering value changes sign; it picks which side snow
		/// particle plays.
		/// </summary>
		enum MoveState
		{
			LEFT, NULL, RIGHT
		}
		MoveState _currentMoveState;
		/// <summary>
		/// Seconds over which the lateral multiplier climbs back from the raw steering value to its
		/// full value after OnAreaStay.
		/// </summary>
		float _xAxisFixDuration = 2f;
		float _xAxisMaxDiffMultiplier = 40f;

		/// <summary>
		/// Last accepted ground normal; while it is still zero, no ground has been found since the
		/// state was created.
		/// </summary>
		Vector3 _lastFrameGroundNormalVector3 = new Vector3 ();

		PlayerEffectComp _effect;

		AudioSource _audioSource;
		AudioSource _draftRight, _draftLeft;

		float _horizontalAxis=0f;
		/// <summary>
		/// Static, so every instance shares this value and readers of CalcuratedHorizontalAxis see
		/// the latest one written. It is the gap between raw input and its eased trail, so steady
		/// input decays it toward zero and only changes in input push sideways.
		/// </summary>
		static float _calcuratedHorizontalAxis = 0f;
		public static float CalcuratedHorizontalAxis
		{
			get
			{
				return _calcuratedHorizontalAxis;
			}
		}
		/// <summary>
		/// Eased trail of the input axis, moved toward the raw axis at the end of each velocity
		/// update.
		/// </summary>
		float _prevHorizontalAxisForVelocity = 0f;
		/// <summary>
		/// Turn drag from the current lean (|lean| / 60), set in RotateToVelocity and applied on
		/// the following velocity update.
		/// </summary>
		float _decreaseByTurnFactor = 0f;

		bool _onArea = false;

		float _xAxisVelocityMagnitude = 0f;

		float _xAxisFixTime;
		RaycastHit _lastRaycast3D;
		Vector3 _currentFrameGroundNormal;
		float _angleZ;
		Vector3 _miveVexVelocity;
		Vector3 _currentForwardVelocity;

		Quaternion _prevBodyRotationQuaternion = Quaternion.identity;

		float _prevInclineAngleByUpVector = 0f;

		public FreeRunState(SnowBoardPlayer player)
		{
			this.player = player;
			_effect = player.playerEffectComp;
		}

		public override void EnterState()
		{
			// Seeding the trail with the current axis keeps the first steering value at zero
			// instead of a spike from whatever the finger already holds.
			_prevHorizontalAxisForVelocity = InputManager.Instance.HorizontalAxis;
            // The body lean lerps from this baseline, so resetting it makes the first lean start
            // from the identity rotation.
            _prevBodyRotationQuaternion = Quaternion.identity;
            _currentMoveState = MoveState.NULL;
            player.jumpTrail.SetActive (false);
            _effect.BoardDust (false);
            _effect.LineRunParticle.Stop ();
            player.rigidbodyInterface.IsKinematic (false);
            // The returned source is kept so StopSounds can stop the boarding loop on exit.
            _audioSource = SoundManager.Instance.PlaySoundInParent (SoundManager.Instance.OnBoarding, player.transform, true, "Boarding Sound", "Boarding Sound");
            // Runs last, after physics is live again, so its velocity changes act on the moving
            // rigidbody.
            RightOnCheck ();
        }
        public override void ExitState()
		{
            StopSideParticle ();
            StopSounds ();
		}
		public void StopSideParticle()
		{
			if(!player.RightSideSnowParticle.isStopped)
			player.RightSideSnowParticle.Stop ();
			if(!player.LeftSideSnowParticle.isStopped)
			player.LeftSideSnowParticle.Stop ();
		}
		public void StopSounds()
		{
			SoundManager.Instance.StopSound (_audioSource, "Boarding Sound");
			SoundManager.Instance.StopSound (_draftRight, "draftRight");
			SoundManager.Instance.StopSound (_draftLeft, "draftLeft");
		}

		void PlayLandingSound(SnowBoardPlayer.TrickType trickType)
		{
			player.StartCoroutine (CoPlayLandingSound (trickType));
		}
		/// <summary>
		/// Waits one frame before playing the landing clip that matches the grade.
		/// </summary>
		IEnumerator CoPlayLandingSound(SnowBoardPlayer.TrickType trickType)
		{
			yield return null;
			switch (trickType
                    ) {
			case SnowBoardPlayer.TrickType.OPPS:
				SoundManager.Instance.PlaySoundOneTime (SoundManager.Instance.OnLandingSoundOpps);
				break;
			case SnowBoardPlayer.TrickType.GOOD:
				SoundManager.Instance.PlaySoundOneTime (SoundManager.Instance.OnLandingSoundGood);
				break;
			case SnowBoardPlayer.TrickType.GREAT:
				SoundManager.Instance.PlaySoundOneTime (SoundManager.Instance.OnLandingSoundGreat);
				break;
			case SnowBoardPlayer.TrickType.PERFECT:
				SoundManager.Instance.PlaySoundOneTime (SoundManager.Instance.OnLandingSoundPerfect);
				break;
			default:
				break;
			}
		}


		/// <summary>
		/// Grades the landing from the angle between the ground normal and the board's up vector
		/// and rewards the player for it. It does nothing in the air or when dead. A Y-axis spin
		/// only plays the GOOD sound. When no ground lies within 1 unit, either along the board's
		/// down or the world's down, the landing counts as OPPS at half credit, and the speed is
		/// cut to magnitude 3.
		/// </summary>
		void RightOnCheck()
		{
			if (!player.isGround || player.isDead) 
				return;
			if (JumpState.jumpRotateType == JumpState.JumpRotateType.YAxis) {
                PlayLandingSound (SnowBoardPlayer.TrickType.GOOD);
				return;
			}
			// Number of half turns flipped in the last jump, passed on as the trick count.
			var cnt = JumpState.LastFlipDegree / 180;
			RaycastHit hit;
			if (!Physics.Raycast (player.raycastStart.transform.position, -player.transform.up, out hit, 1f, 1 << LayerMask.NameToLayer("Ground"))) {
				if (!Physics.Raycast (player.raycastStart.transform.position, Vector3.down, out hit, 1f, 1 << LayerMask.NameToLayer("Ground"))) {
					player.LandingTrick (cnt / 2, SnowBoardPlayer.TrickType.OPPS, false, MiveVexUtil.ConvertColor (217, 83, 79, 255));
					PlayLandingSound (SnowBoardPlayer.TrickType.OPPS);
					player.rigidbodyInterface.Velocity = player.rigidbodyInterface.Velocity.normalized * 3f;
					return;
				}
			}
			var landingAngle = Vector3.Angle (hit.normal, player.transform.up);
			// Defaults: under 60 is PERFECT, under 90 is GREAT, under 145 is GOOD, otherwise OPPS.
			// For example, 75 gives GREAT and 150 gives OPPS. A Landing character replaces the
			// perfect and great limits and widens the okay limit, and a Landing board then adds
			// its value to all three.
			var okayAngle = 145f;
			var perfectAngle = 60f;
			var greatAngle = 90f;
			if(player.characterData.MyAbilityType == CharacterData.AbilityType.Landing)
			{
				perfectAngle = player.characterData.MaxAbilityByCurrentLevel;
				greatAngle = 70 + player.characterData.AbilityAddedValueByLevel;
				okayAngle += player.characterData.MaxAbilityByCurrentLevel;
			}
			if (player.boardData.GetAbilityType () == BoardData.BoardAbilityType.Landing) {
				perfectAngle += player.boardData.GetAbility ();
				greatAngle += player.boardData.GetAbility ();
				okayAngle += player.boardData.GetAbility ();
			}
			if (landingAngle < okayAngle) {
				// PERFECT is tested before GREAT, so any angle under the perfect limit never
				// reaches the great test.
				if (landingAngle < perfectAngle) {
					player.LandingTrick (cnt, SnowBoardPlayer.TrickType.PERFECT, true, MiveVexUtil.ConvertColor (92, 184, 92, 255));
					PlayLandingSound (SnowBoardPlayer.TrickType.PERFECT);
					player.feverComponent.StartRightOnFever (0f);
					player.healthComponent.OnPerfectLanding ();
					// The boost uses the forward velocity from the last grounded velocity update,
					// because none has run yet in this state.
					player.rigidbodyInterface.Velocity += _currentForwardVelocity.normalized * 1f;
					if (player.characterData.MyAbilityType == CharacterData.AbilityType.Landing) {
						foreach (var a in player.colorComponent.MaxLvAnims) {
							a.SetTrigger ("On");
						}
					}
				} else {
					if (landingAngle < greatAngle) {
						player.LandingTrick (cnt, SnowBoardPlayer.TrickType.GREAT, true, MiveVexUtil.ConvertColor (66, 139, 202, 255));
						PlayLandingSound (SnowBoardPlayer.TrickType.GREAT);
						return;
					} else {
						player.LandingTrick (cnt, SnowBoardPlayer.TrickType.GOOD, true, MiveVexUtil.ConvertColor (91, 192, 222, 255));
						PlayLandingSound (SnowBoardPlayer.TrickType.GOOD);
						return;
					}
				}
			} else {
				player.LandingTrick (cnt / 2, SnowBoardPlayer.TrickType.OPPS, false, MiveVexUtil.ConvertColor (217, 83, 79, 255));
				PlayLandingSound (SnowBoardPlayer.TrickType.OPPS);
				player.OnOppsLandingAnimation ();
                player.rigidbodyInterface.Velocity = player.rigidbodyInterface.Velocity.normalized * 3f;
			}
		}

		public override void FixedUpdate()
		{
			if (!player.isGround) 
				return;
			ChangeVelocityByMoveDistance ();
			//change rotation
			var changeDirectionTime = (Time.timeSinceLevelLoad - _lastChangeDirectionTime) / player.durationOfTurnCalibration;
			var draftTime = (Time.timeSinceLevelLoad - _lastChangeYAxisTime) / player.durationOfTurnCalibration;
			RotateToVelocity(draftTime);
			DrawDriftParticle(changeDirectionTime);
			// Cleared every step, so the area behaviour lasts only while OnAreaStay keeps being
			// called.
			_onArea = false;
		}

		void GetGroundNormal()
		{
			// A missed ray leaves a hit whose normal is zero, and that is the failure test used
			// below.
			_lastRaycast3D = MoreMountains.Tools.MMDebug.Raycast3D
				(player.raycastStart.transform.position, -player.transform.up, player.distanceToTheGroundRaycastLength, 
					1 << LayerMask.NameToLayer("Ground"), Color.green, true);
			//if current raycast is failed, set newest normal vector3 that success raycast
			if(_lastRaycast3D.normal == Vector3.zero)
			{
				_lastRaycast3D = MoreMountains.Tools.MMDebug.Raycast3D 
					(player.raycastStart.transform.position, Vector3.down, player.distanceToTheGroundRaycastLength,
						1 << LayerMask.NameToLayer("Ground"), Color.green, true);
				// When both rays miss, the last accepted normal is kept, or world up if none was
				// ever found.
				if (_lastRaycast3D.normal == Vector3.zero) {
					if (_lastFrameGroundNormalVector3 == Vector3.zero)
						_currentFrameGroundNormal = Vector3.up;
					else
						_currentFrameGroundNormal = _lastFrameGroundNormalVector3;
				} else {
					_currentFrameGroundNormal = _lastRaycast3D.normal;
				}
			}
			else
			{
				var angleDiff = Vector3.Angle (_lastFrameGroundNormalVector3, _lastRaycast3D.normal);
				// A normal more than 70 degrees off the last one is rejected and the last one
				// kept, so a single hit on a steep edge cannot flip the board.
				if (_lastFrameGroundNormalVector3 != Vector3.zero && angleDiff > 70) {
					_currentFrameGroundNormal = _lastFrameGroundNormalVector3;
				} else {
					_currentFrameGroundNormal = _lastRaycast3D.normal;
				}
			}
			_lastFrameGroundNormalVector3 = _currentFrameGroundNormal;
		}

		void ChangeVelocityByMoveDistance()
		{
			// Forward speed is never allowed to reach zero or go backwards; any z at or below 0
			// becomes 0.1.
			if (player.rigidbodyInterface.Velocity.z <= 0) {
				player.rigidbodyInterface.Velocity = new Vector3 (player.rigidbodyInterface.Velocity.x, player.rigidbodyInterface.Velocity.y, 0.1f);
			}
			GetGroundNormal ();
			//getting axis
			if (!InputManager.Instance.OnTouch) {
				_prevHorizontalAxisForVelocity = 0;
				_horizontalAxis = 0;
				_calcuratedHorizontalAxis = 0;
			} else {
				_horizontalAxis = InputManager.Instance.HorizontalAxis;
				_calcuratedHorizontalAxis = (_horizontalAxis - _prevHorizontalAxisForVelocity);
			}

			var xAxisVelocityDiff = Mathf.Abs (_calcuratedHorizontalAxis - _lastFrameCalcuratedHorizontalAxis);

			// A sign change to positive marks a turn to the right. The lean timer restarts only
			// when the jump exceeds 0.075, but the particle timer always restarts. A steady value
			// of the same sign leaves the state unchanged.
			if (_lastFrameCalcuratedHorizontalAxis <= 0 && _calcuratedHorizontalAxis > 0)
			{
				if (xAxisVelocityDiff > 0.075f) {
					_lastChangeYAxisTime = Time.timeSinceLevelLoad;
				}
				_lastChangeDirectionTime = Time.timeSinceLevelLoad;
				_currentMoveState = MoveState.RIGHT;
			}
			else if(_lastFrameCalcuratedHorizontalAxis >= 0 && _calcuratedHorizontalAxis < 0)
			{
				if (xAxisVelocityDiff > 0.075f) {
					_lastChangeYAxisTime = Time.timeSinceLevelLoad;
				}
				_lastChangeDirectionTime = Time.timeSinceLevelLoad;
				_currentMoveState = MoveState.LEFT;
			}
			else if(_calcuratedHorizontalAxis == 0)
			{
				_currentMoveState = MoveState.NULL;
			}

			if (_onArea) {
				// Inside an area the multiplier is fixed at half of full, so the lateral speed is
				// the steering value × 20.
				_xAxisVelocityMagnitude = _calcuratedHorizontalAxis * _xAxisMaxDiffMultiplier * 0.5f;
			}
			else {
				// Mathf.Lerp clamps the timer, so 2 s after the last area stay the multiplier is
				// 40. For example, a steering value of 0.1 one second after an area gives a
				// multiplier of 0.1 + 39.9 × 0.5 = 20.05 and a lateral speed of about 2.
				var xAxisFixTimer = (Time.timeSinceLevelLoad - _xAxisFixTime) / _xAxisFixDuration;
				var xAxisMultiplier = Mathf.Lerp (_calcuratedHorizontalAxis, _xAxisMaxDiffMultiplier, xAxisFixTimer);
				_xAxisVelocityMagnitude = _calcuratedHorizontalAxis * xAxisMultiplier;
			}
			var forwardVectorOnVelocity = Vector3.ProjectOnPlane (Vector3.forward, _currentFrameGroundNormal).normalized;
			// On flat ground this is up × forward, which is world right, so a positive steering
			// value pushes right.
			var miveVexVelocityVector = Vector3.Cross (_currentFrameGroundNormal, forwardVectorOnVelocity).normalized;
			_miveVexVelocity = miveVexVelocityVector * _xAxisVelocityMagnitude;

            var forwardSpeed = Vector3.Dot (forwardVectorOnVelocity, player.rigidbodyInterface.Velocity);
			_currentForwardVelocity = Vector3.Project (player.rigidbodyInterface.Velocity, forwardVectorOnVelocity);
			// Flipping both keeps the forward part pointing down the course, so the acceleration
			// never works against it.
			if (forwardSpeed < 0) {
				forwardSpeed = -forwardSpeed;
				_currentForwardVelocity = -_currentForwardVelocity;
			}
			if (forwardSpeed < player.calculatedMaxVelocity) {
				// Below the cap the speed moves toward calculatedMaxVelocity by the fraction
				// fixedDeltaTime × accelFactor. Above the cap it sheds 2 units per second. Either
				// way the velocity is rebuilt from the forward and lateral parts only.
				var modVelocity = Vector3.Lerp (_currentForwardVelocity, _currentForwardVelocity.normalized * player.calculatedMaxVelocity, Time.fixedDeltaTime * (player.accelFactor));
				player.rigidbodyInterface.Velocity = modVelocity + _miveVexVelocity;
			} else {
				var modVelocity = _currentForwardVelocity - _currentForwardVelocity.normalized * Time.fixedDeltaTime * 2;
				player.rigidbodyInterface.Velocity = modVelocity + _miveVexVelocity;
			}

			// The drag grows with the lean. For example, a 30 degree lean gives a factor of 0.5
			// and removes 1.5 × fixedDeltaTime of the forward velocity.
			var decreaseVelocity = _currentForwardVelocity * _decreaseByTurnFactor * Time.fixedDeltaTime * 3;
			player.rigidbodyInterface.Velocity -= decreaseVelocity;

			// easeOutExpo moves the trail 1 − 2^(−10·fixedDeltaTime) of the way to the raw axis,
			// about 13% at a 0.02 s step, and this sets how fast steady input stops steering.
			_prevHorizontalAxisForVelocity = LeanTween.easeOutExpo (_prevHorizontalAxisForVelocity, _horizontalAxis, Time.fixedDeltaTime);
		
			_lastFrameCalcuratedHorizontalAxis = _calcuratedHorizontalAxis;
		}
		// this method is used when move velocity z
		Vector3 GetZmodifiedVelocity(float z)
		{
			return new Vector3 (player.rigidbodyInterface.Velocity.x, player.rigidbodyInterface.Velocity.y, z);
		}

		void RotateToVelocity(float draftTime)
		{
            var currentVelocity = player.rigidbodyInterface.Velocity;
            // Below 0.1 speed the velocity gives no usable direction, so the rotation, the lean
            // and the turn drag are all left as they are.
            if (currentVelocity.magnitude > 0.1) {
				var smoothedNormal = Vector3.Slerp (_lastFrameGroundNormalVector3, _currentFrameGroundNormal, Time.fixedDeltaTime * 10);
				var velocityRot = Quaternion.LookRotation (currentVelocity, smoothedNormal);
				// Slerp clamps t to 1, so the faster the board moves, the sooner it faces its
				// velocity.
				var rot = Quaternion.Slerp (player.transform.rotation, velocityRot, 
						currentVelocity.magnitude * player.turnSpeedPerFixedTime * Time.fixedDeltaTime);
				player.rigidbodyInterface.InternalRigidBody.MoveRotation (rot);

                //change inclined angle z
                if (draftTime > 1)
                {
                    draftTime = 1;
                }
                float inclineAngleByUpVector = 0f;
                if (_calcuratedHorizontalAxis > 0)
                {
                    // The yaw lean is at full right after a sharp flip and fades to zero as
                    // draftTime reaches 1. The sign follows the steering direction.
                    inclineAngleByUpVector = (1 - draftTime) * player.maxTurnInclinedAngleByUp;
                }
                else if (_calcuratedHorizontalAxis < 0)
                {
                    inclineAngleByUpVector = -(1 - draftTime) * player.maxTurnInclinedAngleByUp;
                }
                inclineAngleByUpVector = Mathf.Lerp(_prevInclineAngleByUpVector, inclineAngleByUpVector, Time.fixedDeltaTime * 10);
                var axisDifference = _horizontalAxis - _prevHorizontalAxisForVelocity;
				// Roll is 350 degrees per unit of gap between the input and its trail, clamped to
				// ±70. For example, a gap of 0.1 rolls −35 degrees and a gap of 0.3 is clamped to
				// −70.
				_angleZ = -axisDifference * 350f;
				_angleZ = Mathf.Clamp (_angleZ, -70f, 70f);
				//add rotations and apply to body's local rotation
                var resultQuaternion = Quaternion.Euler(-10f, inclineAngleByUpVector, _angleZ);
				// With no roll the body returns at rate 10, faster than the rate of 7 used while
				// rolling.
				if (_angleZ == 0) {
					player.CharacterBody.transform.parent.localRotation = Quaternion.Lerp (_prevBodyRotationQuaternion, resultQuaternion, Time.fixedDeltaTime * 10);
				}
				else {
					player.CharacterBody.transform.parent.localRotation = Quaternion.Lerp (_prevBodyRotationQuaternion, resultQuaternion, Time.fixedDeltaTime * 7);
				}
				_prevBodyRotationQuaternion = player.CharacterBody.transform.parent.localRotation;

                _prevInclineAngleByUpVector = inclineAngleByUpVector;
                //add decrease to velocity vector
                _decreaseByTurnFactor = Mathf.Abs (inclineAngleByUpVector) / 60f;
            }
        }

		float _lastFrameCalcuratedHorizontalAxis = 0f;
		float _lastChangeDirectionTime;
		float _lastChangeYAxisTime;
		/// <summary>
		/// Called while the player stays in an area. It raises the flag read by the next velocity
		/// update and restarts the lateral multiplier ramp.
		/// </summary>
		public override void OnAreaStay (Vector3 targetVelocity, float fixedFrameMultiplier)
		{
			base.OnAreaStay (targetVelocity, fixedFrameMultiplier);
			_onArea = true;
			_xAxisFixTime = Time.timeSinceLevelLoad;
		}

		/// <summary>
		/// Within durationOfTurnCalibration of a flip, a right turn sprays from the left side and a
		/// left turn from the right side. Otherwise both particles stop.
		/// </summary>
		void DrawDriftParticle(float changeDirectionTime)
		{
			if (changeDirectionTime < 1) {
				if (_currentMoveState == MoveState.RIGHT) {
					if (!player.RightSideSnowParticle.isStopped)
						player.RightSideSnowParticle.Stop ();
					if (!player.LeftSideSnowParticle.isPlaying)
						player.LeftSideSnowParticle.Play ();
				} else if (_currentMoveState == MoveState.LEFT) {
					if (!player.RightSideSnowParticle.isPlaying)
						player.RightSideSnowParticle.Play ();
					if (!player.LeftSideSnowParticle.isStopped)
						player.LeftSideSnowParticle.Stop ();
				} else {
					if (!player.RightSideSnowParticle.isStopped)
						player.RightSideSnowParticle.Stop ();
					if (!player.LeftSideSnowParticle.isStopped)
						player.LeftSideSnowParticle.Stop ();
				}
			} else {
				if (!player.RightSideSnowParticle.isStopped)
					player.RightSideSnowParticle.Stop ();
				if (!player.LeftSideSnowParticle.isStopped)
					player.LeftSideSnowParticle.Stop ();
			}
		}

		public override void RightStart()
		{
			// A random draft clip is chosen, and its source is kept so RightEnd or StopSounds can
			// stop it.
			var ran = Random.Range (0, SoundManager.Instance.BoardDraft.Length);
			_draftRight = SoundManager.Instance.PlaySoundInParent (SoundManager.Instance.BoardDraft[ran], player.transform, false, "Right Draft", "draftRight");
		}

		public override void LeftStart()
		{
			var ran = Random.Range (0, SoundManager.Instance.BoardDraft.Length);
			_draftLeft = SoundManager.Instance.PlaySoundInParent (SoundManager.Instance.BoardDraft[ran], player.transform, false, "Left Draft", "draftLeft");
		}

		public override void LeftEnd()
		{
            _currentMoveState = MoveState.NULL;
            SoundManager.Instance.StopSound (_draftLeft, "draftLeft");
		}

		public override void RightEnd()
		{
            _currentMoveState = MoveState.NULL;
            SoundManager.Instance.StopSound (_draftRight, "draftRight");
		}

		public void OnSameColorHitted()
		{
		}

		public override void OnTouchStart()
		{
		}

		public override void OnTouchEnd()
		{
		}
	}
}
