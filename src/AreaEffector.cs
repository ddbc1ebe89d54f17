/*
 * A trigger pad that acts on the rider's SnowBoardPlayer and RigidbodyInterface, looking them up
 * on the touching object or its parents. Entry effects fire once per arming. A JUMP pad launches
 * the rider on entry. ACCEL and per-frame slope pads only count an achievement on entry, and ACCEL
 * also plays a sound. While the rider stays inside, ACCEL and slope pads pass their velocity to
 * the rider's current state. On exit, a slope pad launches the rider, and a Penguin-layer object
 * leaving any pad gets the pad velocity and switches to jumping. OnRespawn re-arms the pad.
 */
using MoreMountains.InfiniteRunnerEngine;
using MoreMountains.Tools;
using UnityEngine;
using MiveVex.Event;
using MiveVex.Achievement;
using MiveVex;
using MiveVex.State;
using AchievementTypes = MiveVex.Achievement.AchievementTypes;

public class AreaEffector : ResetableGameObject, IEventPlay {
	
	public AreaType areaType;
	public Vector3 velocityDirection = new Vector3(0,0,1);
	public float velocityLength = 10;
	public bool isAcrobatic;
	public JumpState.JumpRotateType jumpRotateType;

	/// <summary>
	/// Set on the first detection so entry effects fire only once. OnRespawn clears it, and so does
	/// an entering object that has no SnowBoardPlayer.
	/// </summary>
	private bool isOn;
	private GameObject player;
	private RigidbodyInterface ri;
	private SnowBoardPlayer sbp;
	public override void OnRespawn ()
	{
		base.OnRespawn ();
		isOn = false;
	}
	public void OnAreaDetected (GameObject targetObject, GameObject myObject)
	{
		
		if (!isOn) {
			isOn = true;
			player = targetObject;
			ri = player.GetComponent<RigidbodyInterface> ();

			sbp = player.GetComponent<SnowBoardPlayer> ();

			if (sbp == null) {
				sbp = player.GetComponentInParent<SnowBoardPlayer> ();
			}
			if (ri == null) {
				ri = player.GetComponentInParent<RigidbodyInterface> ();
			}
			// Not the rider (a penguin): the pad stays armed for the rider.
			if (sbp == null) {
				isOn = false;
				return;
			}
			if (areaType == AreaType.ACCEL) {
				EventManager.TriggerEvent (new AchievementEvent (AchievementGameEventType.UseAccelPanel, 1, AchievementTypes.AddProgress));
				Singleton<SoundManager>.Instance.PlaySoundOneTime(Singleton<SoundManager>.Instance.AccelPedal, player.transform.position);
			}
			else if (areaType == AreaType.JUMP) {
				EventManager.TriggerEvent (new AchievementEvent (AchievementGameEventType.UseJumpPanel, 1, AchievementTypes.AddProgress));
				// The launch vector is the normalized direction scaled by velocityLength. With the
				// defaults, (0,0,1) and 10 give 10 units along z.
				sbp.JumpByAreaEffector (velocityDirection.normalized * velocityLength, false, isAcrobatic, jumpRotateType);
				// Acrobatic jumps skip the pad sound here.
				if (isAcrobatic == false) {
					Singleton<SoundManager>.Instance.PlaySoundOneTime (Singleton<SoundManager>.Instance.JumpPedal, player.transform.position);
				}
			} 
			else if (areaType == AreaType.CONTINUE_JUMP_SLOPE_PER_FRAME) {
				EventManager.TriggerEvent (new AchievementEvent (AchievementGameEventType.UseAccelPanel, 1, AchievementTypes.AddProgress));
			}
		}
	}
	public void OnAreaStay (GameObject targetObject, GameObject myObject)
	{
		// Components are looked up from the target's parents only while nothing is cached yet.
		// Once cached, the stored components are used whatever object is passed in.
		if (sbp == null) {
			sbp = targetObject.GetComponentInParent<SnowBoardPlayer> ();
		}
		if (ri == null) {
			ri = targetObject.GetComponentInParent<RigidbodyInterface> ();
		}
		if(areaType == AreaType.ACCEL || areaType == AreaType.CONTINUE_JUMP_SLOPE_PER_FRAME){


			if(ri != null){
				// The 20 is handed unchanged to the current state's OnAreaStay.
				sbp.CurrentState ().OnAreaStay (velocityDirection.normalized * velocityLength, 20);
			}

		}
			

	}
	public void OnAreaExit (GameObject targetObject)
	{		
		// A penguin leaving any pad type has its velocity set directly to the pad vector before it
		// switches to jumping.
		if (targetObject.layer == LayerMask.NameToLayer ("Penguin")) {
			targetObject.GetComponent<Rigidbody> ().velocity = velocityDirection.normalized * velocityLength;
			targetObject.GetComponent<PenguinAI> ().ChangeToJump ();
		}
		else{
			if (sbp == null) {
				sbp = targetObject.GetComponentInParent<SnowBoardPlayer> ();
			}
			if (ri == null) {
				ri = targetObject.GetComponentInParent<RigidbodyInterface> ();
			}

			// Slope pads launch the rider on exit instead of on entry, and never acrobatically.
			if(areaType == AreaType.CONTINUE_JUMP_SLOPE_PER_FRAME){
				sbp.JumpByAreaEffector (velocityDirection.normalized * velocityLength, false, false, jumpRotateType);
			}
		}
	}

	public enum AreaType{JUMP,ACCEL,CONTINUE_JUMP_SLOPE_PER_FRAME}
}
