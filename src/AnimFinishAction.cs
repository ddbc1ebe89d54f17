/// <summary>
/// Called when a card's animation ends (e.g. MainUITransition.BackToMain).
/// </summary>
public delegate void AnimFinishAction();
