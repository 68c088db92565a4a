/*
 * Drives one level tile: it shows a picture fitted into a 100-unit box, marks finished levels and
 * reports its current name through the callback given to Init.
 */
using UnityEngine;
using UnityEngine.UI;

namespace UI
{
    public class Level : MonoBehaviour
    {
        [SerializeField] Image done;
        [SerializeField] SpriteRenderer sprite;
        private Button levelButton;


        string name = "";

        public delegate void ChooseLevel(string name);
        public void Init(ChooseLevel chooseLevel)
        {
            levelButton = GetComponent<Button>();
            // The lambda reads name when the tile is clicked, so the name set by a later ShowImage
            // is the one passed.
            levelButton.onClick.AddListener(() => chooseLevel(name));

        }

        public void ShowImage(Sprite sprite, string name, bool done)
        {
            // Point filtering is set on the sprite's texture so its pixels are not blended when
            // scaled.
            sprite.texture.filterMode = FilterMode.Point;
            this.name = name;
            Vector2 size = sprite.textureRect.size;

            Vector2 newSize = Vector2.zero;

            if (newSize.x > 100 || newSize.y > 100)
            {
                if (size.y >= size.x)
                {
                    newSize.y = 100;
                    newSize.x = size.x / (size.y / 100f);
                }
                else if (size.x > size.y)
                {
                    newSize.x = 100;
                    newSize.y = size.y / (size.x / 100f);
                }
            }
            else
            {
                // The longer side becomes 100 and the other keeps the ratio: 40×20 gives 100×50,
                // and 20×40 gives 50×100.
                if (size.y >= size.x)
                {
                    newSize.y = 100;
                    newSize.x = (100f / size.y) * size.x;
                }
                else if (size.x > size.y)
                {
                    newSize.x = 100;
                    newSize.y = (100f / size.x) * size.y;
                }
            }

            this.sprite.sprite = sprite;
            this.sprite.size = newSize;
            // ShowImage always re-enables the button, so NotAvailable must be called after it.
            levelButton.enabled = true;
            if (done)
            {
                this.done.gameObject.SetActive(true);
            }
            else
            {
                this.done.gameObject.SetActive(false);
            }

        }
        public void NotAvailable()
        {
            levelButton.enabled = false;
        }


    }
}
