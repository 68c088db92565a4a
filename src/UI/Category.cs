/*
 * Represents one category button. Init puts the name on its first TextMeshPro label and makes a
 * click report that name to the choose callback. Select and Deselect switch the background between
 * the configured tint and white.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using Game;

namespace UI
{
    public class Category : MonoBehaviour
    {
        private string categoryName;
        private Button button;
        [SerializeField] private Image buttonBackgroundImage;

        [Space]
        [SerializeField] private Color selectedButtonBackgroundImageColor;

        public string CategoryName { get => categoryName; set => categoryName = value; }

        public void Init(string category, Choose choose)
        {
            GetComponentInChildren<TMP_Text>().text = category;

            categoryName = category;

            button = GetComponent<Button>();

            // Each Init adds another listener, so re-initializing the same button reports a click
            // more than once.
            button.onClick.AddListener((delegate { choose(category); }));
        }

        public void Select()
        {
            buttonBackgroundImage.color = selectedButtonBackgroundImageColor;
        }

        public void Deselect()
        {
            buttonBackgroundImage.color = Color.white;
        }

        public delegate void Choose(string category);
    }
}
