/*
 * Plays the button sound on each Click except the first after enabling.
 */
using UnityEngine;
using UnityEngine.UI;
using Game;

namespace UI
{
    public class ToggleMusic : MonoBehaviour
    {
        [HideInInspector] private bool canPlayEffect = false;
        public bool CanPlayEffect { get { return canPlayEffect; } set { canPlayEffect = value; } }

        private void OnEnable()
        {
            // The flag is cleared and Click only re-arms it, so enabling makes no sound.
            canPlayEffect = false;
            Click();
        }

        public void Click()
        {
            if (canPlayEffect)
                MainController.instance.PlayEffect(MainController.Music.ButtonOrTogglePush);
            else
                canPlayEffect = true;
        }
    }
}
