/*
 * One palette swatch: Init gives it a number and colour and wires its button to report both
 * through the ChooseNumber callback. Chosen and NotChosen toggle a highlight, while Done and
 * NotDone switch between a finished mark and a clickable, labelled button.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Game;

namespace UI
{
    public class ColorNumber : MonoBehaviour
    {
        [SerializeField] private Image done;
        [SerializeField] private Image chousen;
        [SerializeField] private Image front;

        public delegate void ChooseNumber(int number, Color color);

        /// <summary>
        /// Set by Init, but also fetched lazily in Done and NotDone, because those can run on a
        /// swatch that Init has not reached yet.
        /// </summary>
        Button button;
        private int numberID;
        private Color color;

        TextMeshPro text;

        public int NumberID
        {
            get => numberID;
        }

        /// <summary>
        /// Init runs again each time the palette page is shown, so the earlier click listener is
        /// removed first and one click fires ChooseNumber once.
        /// </summary>
        public void Init(int numberID, Color color, ChooseNumber chooseNumber)
        {
            this.numberID = numberID;
            this.color = color;
            front.color = this.color;
            button = GetComponent<Button>();
            button.onClick.RemoveAllListeners();
            // The lambda reads the fields when the click happens, so a later Init with other
            // values changes what is reported.
            button.onClick.AddListener(() => chooseNumber(this.numberID, this.color));
            text = GetComponentInChildren<TextMeshPro>();
            text.text = numberID.ToString();
        }

        public void Chosen()
        {
            // The highlight image is optional; without it, choosing has no visible effect.
            if (chousen != null)
                chousen.gameObject.SetActive(true);
        }

        public void NotChosen()
        {
            if (chousen != null)
                chousen.gameObject.SetActive(false);
        }

        public void Done()
        {
            done.gameObject.SetActive(true);
            if (button == null)
                button = GetComponent<Button>();
            // Disabling the Button component blocks clicks on a finished number until NotDone
            // turns it back on.
            button.enabled = false;
            // The label is only found by Init, so before Init it is left alone.
            if (text != null)
                text.gameObject.SetActive(false);
        }

        public void NotDone()
        {
            done.gameObject.SetActive(false);
            if (button == null)
                button = GetComponent<Button>();
            button.enabled = true;
            if (text != null)
                text.gameObject.SetActive(true);
        }
    }
}
