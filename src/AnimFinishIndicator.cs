/// <summary>
/// Called with the chapter's UI order when a card's animation ends (e.g. MainUIController.UnlockIndicatorItem).
/// </summary>
public delegate void AnimFinishIndicator(int index);
