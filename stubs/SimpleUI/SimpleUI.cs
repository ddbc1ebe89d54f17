// Stand-in for the "Simple UI" library (SimpleUI.ScrollExtensions, SimpleUI.ThreeD) as the shop carousels use it.
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace SimpleUI.ScrollExtensions
{
    public class ScrollPoint : MonoBehaviour
    {
    }

    public class DynamicScrollPoint : ScrollPoint
    {
    }

    /// <summary>
    /// Moves a horizontal scroll content so that the chosen point is in focus: the content's x
    /// becomes minus the point's index times one step (item width plus the layout's spacing).
    /// A drag across the scroll view (a tenth of the screen or more) moves the focus to the next
    /// point the other way, as the view snaps after a drag.
    /// </summary>
    public class ScrollFocusController : UIBehaviour
    {
        public List<ScrollPoint> focusPoints = new List<ScrollPoint>();
        public ScrollPoint first;
        private int current;
        private float dragStartX;

        void Start()
        {
            if (first != null)
            {
                MoveTo(first);
            }
        }

        void Update()
        {
            if (Input.touchCount == 0 || focusPoints.Count == 0)
            {
                return;
            }
            Touch touch = Input.GetTouch(0);
            float dragX = touch.position.x - dragStartX;
            if (touch.phase == TouchPhase.Began)
            {
                dragStartX = touch.position.x;
            }
            else if (touch.phase == TouchPhase.Ended && Mathf.Abs(dragX) >= Screen.width * 0.1f)
            {
                // A finger drawn to the left brings the next point in.
                MoveTo(focusPoints[Mathf.Clamp(current + (dragX < 0 ? 1 : -1), 0, focusPoints.Count - 1)]);
            }
        }

        public void MoveTo(ScrollPoint point)
        {
            int index = current = focusPoints.IndexOf(point);
            RectTransform item = point.GetComponent<RectTransform>();
            RectTransform content = point.transform.parent.GetComponent<RectTransform>();
            HorizontalLayoutGroup layout = content.GetComponent<HorizontalLayoutGroup>();
            float step = item.rect.width + (layout != null ? layout.spacing : 0f);
            content.anchoredPosition = new Vector2(-index * step, content.anchoredPosition.y);
        }
    }
}

namespace SimpleUI.ThreeD
{
    /// <summary>
    /// Shows 3D renderers inside a canvas; ScaleRenderer sets their scale.
    /// </summary>
    public class CanvasMeshElement : MonoBehaviour
    {
        public Renderer[] rendererToScale;

        public void ScaleRenderer(float scale)
        {
            foreach (Renderer renderer in rendererToScale)
            {
                renderer.transform.localScale = Vector3.one * scale;
            }
        }
    }
}
