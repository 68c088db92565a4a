/*
 * Swaps in sprites from the GameUI folder named after imageName when the object wakes: into the
 * button states when one is set, otherwise into the image. Missing files leave the current sprite
 * in place.
 */
using UnityEngine;
using UnityEngine.UI;

namespace UILoader
{
    public class UILoaderModule : MonoBehaviour
    {
        [SerializeField] private Image image;
        [SerializeField] private ButtonState buttonState;
        [SerializeField] private string imageName;
        /// <summary>
        /// Set once either loader runs, so a load made before Awake, as on an inactive object, is
        /// not repeated.
        /// </summary>
        private bool isUsed = false;

        public void LoadImage()
        {
            //Load image
            if (imageName.Length > 0)
            {
                Sprite loadingImage = Loader.Load(imageName);

                if (loadingImage != null)
                    image.sprite = loadingImage;
            }

            isUsed = true;
        }

        public void LoadButtonStates()
        {
            //Load button states
            if (imageName.Length > 0)
            {
                // Suffixes _0 to _3 give normal, hover, pressed and disable, so play looks for
                // play_0 to play_3.
                Sprite normal = Loader.Load(imageName + "_0");

                if (normal != null)
                    buttonState.Normal = normal;

                Sprite hover = Loader.Load(imageName + "_1");

                if (hover != null)
                    buttonState.Hover = hover;

                Sprite pressed = Loader.Load(imageName + "_2");

                if (pressed != null)
                    buttonState.Pressed = pressed;

                Sprite disable = Loader.Load(imageName + "_3");

                if (disable != null)
                    buttonState.Disable = disable;
            }

            // Runs even when imageName is empty, so the button state is applied either way.
            buttonState.Enabled();

            isUsed = true;
        }

        private void Awake()
        {
            if (isUsed)
                return;

            if (buttonState != null)
                LoadButtonStates();
            else
                LoadImage();
        }
    }
}
