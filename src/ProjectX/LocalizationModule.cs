/*
 * Fills a TextMeshPro text with the localized string for a key when the object starts, optionally
 * uppercased; LocalizeText can be called again to refresh it.
 */
using UnityEngine;
using UnityEngine.UI;
using Settings;
using ProjectX;
using TMPro;

namespace ProjectX
{
    [System.Serializable]
    public class LocalizationModule : MonoBehaviour
    {
        [SerializeField] private string key;
        [SerializeField] private TMP_Text localizableText;
        [SerializeField] private bool toLower;

        #region Properties
        public string Key { get { return key; } set { key = value; } }
        public TMP_Text LocalizableText { get { return localizableText; } set { localizableText = value; } }
        public bool ToUpper { get { return toLower; } set { toLower = value; } }

        #endregion

        private void Start()
        {
            LocalizeText();
        }

        public void LocalizeText()
        {
            string text = Localizator.GetText(Key);

            // The serialized field keeps the name toLower, but this uppercases the text.
            if (ToUpper)
                text = text.ToUpper();

            // The lookup and case change still run when no text target is set; only the write is
            // skipped.
            if (LocalizableText != null)
                LocalizableText.SetText(text);
        }
    }
}
