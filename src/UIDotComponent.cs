/*
 * One page dot. SetImage shows the dot sprite at a fixed 12 by 12 for purchased chapters, or the
 * lock sprite at its native size otherwise. SetAlpha changes only the image's alpha.
 */
using UnityEngine;
using UnityEngine.UI;


public class UIDotComponent : MonoBehaviour
{
    public Sprite DotSprite;
    public Sprite LockSprite;
    private bool isLock;

    public Image SpriteImage;

    public void SetImage(bool isPurchased)
    {
        if(!isPurchased)
        {            
            SpriteImage.sprite = LockSprite;
            SpriteImage.SetNativeSize();
        }
        else
        {
           
            SpriteImage.sprite = DotSprite;            
            SpriteImage.rectTransform.sizeDelta = new Vector2(12, 12);
        }
    }

    public void SetAlpha(float alpha)
    {
        Color color = SpriteImage.color;

        SpriteImage.color = new Color(color.r, color.g, color.b, alpha);
    }
}
