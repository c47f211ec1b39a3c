// Replacement for the UI extension's paging scroll view: the pages are the children of its first
// child; a page change arrives after a short slide (at once for an immediate one) and then raises
// OnSelectionPageChangedEvent; a horizontal swipe moves one page, as dragging does.
using UnityEngine.Events;

namespace UnityEngine.UI.Extensions
{
    public class HorizontalScrollSnap : MonoBehaviour
    {
        public int _screens;
        public UnityEvent<int> OnSelectionPageChangedEvent = new UnityEvent<int>();
        int current;
        int arrived = -1;
        float arrival;
        Vector2 pressed;

        void Awake()
        {
            _screens = transform.GetChild(0).childCount;
        }

        public int CurrentScreen() => current;

        public void go_to_screen_immediate(int screen) => Move(screen, 0);

        public void go_to_screen(int screen) => Move(screen, 0.3f);

        void Move(int screen, float slide)
        {
            current = (int)Mathf.Clamp(screen, 0, _screens - 1);
            arrived = -1;
            arrival = Time.time + slide;
        }

        void Update()
        {
            foreach (Touch t in Input.touches)
            {
                if (t.phase == TouchPhase.Began) pressed = t.position;
                float dx = t.position.x - pressed.x, dy = t.position.y - pressed.y;
                if (t.phase == TouchPhase.Ended && dx * dx > dy * dy && dx * dx > 2500) go_to_screen(current + (dx < 0 ? 1 : -1));
            }
            if (arrived != current && Time.time >= arrival)
            {
                arrived = current;
                OnSelectionPageChangedEvent.Invoke(current);
            }
        }
    }
}
