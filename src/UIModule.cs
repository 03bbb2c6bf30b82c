using UnityEngine;

namespace common
{
    /// <summary>
    /// The UI's size in UI units and its scale to screen pixels (screen pixels = UI units * scale).
    /// The UI is laid out 1024 wide and scaled to match the screen's width, so actualWidth is
    /// always 1024 and actualHeight follows the screen's aspect.
    /// </summary>
    public class UIModule
    {
        public static readonly UIModule instance = new UIModule();

        public float scale
        {
            get { return Screen.width / 1024f; }
        }

        public float actualHeight
        {
            get { return Screen.height / scale; }
        }

        public float actualWidth
        {
            get { return 1024; }
        }
    }
}
