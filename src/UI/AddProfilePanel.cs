/*
 * Drives a panel for typing a new profile name. It pre-fills the localized default name, keeps
 * keyboard focus in the input, and forwards add-button clicks and text changes to callbacks given
 * through Init. The owner checks the name and answers with NameExist, NameNotExist,
 * EnableAddButton or DisableAddButton, which enable or disable the add button and show or hide the
 * error text.
 */
using UnityEngine;
using UnityEngine.UI;
using Game;
using TMPro;

namespace UI
{
    public class AddProfilePanel : MonoBehaviour
    {
        [SerializeField] private ButtonState addButton;
        [SerializeField] private ButtonState closeButton;
        [SerializeField] private TMP_InputField profileInput;
        [SerializeField] private string defaultProfileKey;
        [SerializeField] private TextMeshProUGUI errorText;

        private bool firstCheck;

        public ButtonState AddButton { get => addButton; }
        public ButtonState CloseButton { get => closeButton; }

        /// <summary>
        /// Returns null when no input field is assigned, so callers reading Length need the field
        /// set.
        /// </summary>
        public string ProfileInput { get { if (profileInput != null) { return profileInput.text; } else { return null; } } }

        private void OnEnable()
        {
            if (profileInput != null)
            {
                SetDefaultName();

                // Focus is requested only when the field is active in the hierarchy.
                if (profileInput.gameObject.activeInHierarchy)
                {
                    profileInput.ActivateInputField();
                    profileInput.Select();
                }
            }
        }

        private void Start()
        {
            profileInput.Select();
            profileInput.ActivateInputField();
        }

        /// <summary>
        /// onEndEdit is bound to onValueChanged, so it runs after every change to the text, not
        /// only when editing ends. Each Init call adds listeners without removing earlier ones, so
        /// a second call runs the callbacks twice.
        /// </summary>
        public void Init(Triggered addButton, Triggered onEndEdit)
        {
            this.addButton.GetComponent<Button>().onClick.AddListener(()=> { addButton(); });
            profileInput.onValueChanged.AddListener((string a) => { onEndEdit(); });
            firstCheck = true;
        }

        /// <summary>
        /// Disables the close button, so the panel can be left only through the add callback.
        /// </summary>
        public void Init(Triggered addButton)
        {
            this.addButton.GetComponent<Button>().onClick.AddListener(() => { addButton(); });
            closeButton.Disabled();
            profileInput.Select();
            firstCheck = true;
        }
        /// <summary>
        /// Set default names from localization
        /// </summary>
        private void SetDefaultName()
        {
            profileInput.text = Localizator.GetText(defaultProfileKey);
            profileInput.ActivateInputField();
        }

        public delegate void Triggered();

        public void NameExist()
        {
            addButton.Disabled();

            errorText.gameObject.SetActive(true);
        }

        public void NameNotExist()
        {
            addButton.Enabled();

            errorText.gameObject.SetActive(false);
        }

        public void EnableAddButton()
        {
            addButton.Enabled();
        }

        public void DisableAddButton()
        {
            addButton.Disabled();
        }

        /// <summary>
        /// After Init, focus is forced back into the input every frame while both the input and the
        /// add button are active, so clicking elsewhere cannot take it away.
        /// </summary>
        private void Update()
        {
            if (profileInput.gameObject.activeInHierarchy && addButton.gameObject.activeInHierarchy && firstCheck)
            {
                profileInput.Select();
                profileInput.ActivateInputField();
            }
        }
    }
}
