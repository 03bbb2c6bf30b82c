using UnityEngine;

namespace common
{
    /// <summary>
    /// The UI's size in UI units and its scale to screen pixels (screen pixels = UI units * scale).
    /// The UI is laid out for 1920x1080 and scaled to match the screen's height, so actualHeight is
    /// always 1080 and actualWidth follows the screen's aspect.
    /// </summary>
    public class UIModule
    {
        public static readonly UIModule instance = new UIModule();

        public float scale
        {
            get { return Screen.height / 1080f; }
        }

        public float actualHeight
        {
            get { return 1080; }
        }

        public float actualWidth
        {
            get { return Screen.width / scale; }
        }
    }
}
