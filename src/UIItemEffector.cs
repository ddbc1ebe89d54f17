/*
 * Drives a board preview item. While unlocked, Update spins Rotator around its local Y axis and
 * cycles the board material's tint through a gradient. SetLock dims and tints the board when
 * locked. SetBoardRenderer has to run before SetLock, because SetLock uses the renderer without a
 * null check. SetFocused turns the component, and with it Update, on or off, and toggles the info
 * panel animation.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class UIItemEffector : MonoBehaviour {
	#region Graphic variables

	/// <summary>
	/// Rotation speed in degrees per second, added to the local Y angle each frame.
	/// </summary>
	[Range (0, 360)]
	public float Speed = 10;
	public Image LockIcon;
	public Color LockedColor;

	public Gradient ActivatedColors;

	[Range (0, 30)]
	public float ColorTime = 4;
	#endregion

	public Transform Rotator;

	[Header("Ability Info")]
	public GameObject InfoPanel;
	public Text AbilityName;
	public TextMeshProUGUI AbilityValue;
	public Animator InfoPanelAnim;
	private bool isLocked = true;

	// Private variables
	private MeshRenderer BoardRenderer;

	private float elapsedTime = 0;
	private BoardData _boardData;

	void Awake () {
	}
	void OnDestroy() {
	}
	
	// Update is called once per frame
	void Update () {
		if(!isLocked) {
			// Rotating
			Vector3 angles = Rotator.localEulerAngles;
			float newY = angles.y + (Speed * Time.deltaTime);
			Rotator.localEulerAngles = new Vector3 (angles.x, newY, angles.z);

			// Color
			if (BoardRenderer) {
				elapsedTime += Time.deltaTime;
				// elapsedTime modulo ColorTime, divided by ColorTime, gives a wrapping position
				// from 0 to 1. For example, with ColorTime 4 and 5 seconds elapsed the gradient is
				// read at 0.25.
				BoardRenderer.material.SetColor (GlobalShaderProps.TintColor, ActivatedColors.Evaluate(elapsedTime % ColorTime / ColorTime));
			}
		}
	}

	public void SetFocused(bool isFocused) {
		enabled = isFocused;
		if (InfoPanelAnim != null) {
			InfoPanelAnim.SetBool("IsOn", isFocused);
		}
	}

	public void SetBoardRenderer(MeshRenderer renderer) {
		BoardRenderer = renderer;
		// The tint starts at the gradient's first color key.
		BoardRenderer.material.SetColor(GlobalShaderProps.TintColor, ActivatedColors.colorKeys[0].color);
	}

	public void SetLock(bool isLock) {
		isLocked = isLock;
		if (isLock) {
			if (LockIcon) {
				LockIcon.enabled = true;
			}
			BoardRenderer.material.SetFloat(GlobalShaderProps.Brightness, 0.4f);
			BoardRenderer.material.SetColor(GlobalShaderProps.TintColor, LockedColor);
		}
		else {
			BoardRenderer.material.SetFloat(GlobalShaderProps.Brightness, 1f);
			if (LockIcon) {
				LockIcon.enabled = false;
			}
		}
	}

	public void SetAbilityDetail(BoardData boardData) {
		_boardData = boardData;
		AbilityName.text = boardData.AbilityTitle();
		// Non-negative values get a "+" prefix: 3 shows "+3", and -2 shows "-2".
		if (boardData.GetAbility() >= 0) {
			AbilityValue.text = string.Format("+{0}", boardData.GetAbility().ToString());
		}
		else {
			AbilityValue.text = string.Format("{0}", boardData.GetAbility().ToString());
		}
	}
}
