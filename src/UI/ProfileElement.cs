/*
 * Shows one toggle in a profile list and reports its id through isChosen when the toggle is
 * switched on.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;


namespace UI
{
    public class ProfileElement : MonoBehaviour
    {
        [SerializeField] private Toggle toggle;
        [SerializeField] private TextMeshProUGUI text;
        private bool isOn = true;

        public string Name { get; set; }
        private int id;

        public void Init(string name, int id, IsChosen isChosen)
        {
            this.isChosen = isChosen;

            toggle.onValueChanged.AddListener((bool a) => { Choose(); });
            text.text = name;

            Name = name;
            

            this.id = id;
        }

        private event IsChosen isChosen;

        /// <summary>
        /// A user cannot switch a chosen element off: the toggle is forced back on, which raises
        /// onValueChanged again and reports the id once more. Only NotChoose can turn it off.
        /// </summary>
        private void Choose()
        {

            if (toggle.isOn)
            {
                isChosen(id);
                isOn = true;
            }
            else
            {
                if (isOn)
                {
                    toggle.isOn = true;
                }
            }
        }

        /// <summary>
        /// isOn is cleared before the toggle changes, so the Choose call this triggers does not
        /// turn the toggle back on.
        /// </summary>
        public void NotChoose()
        {
            isOn = false;
            toggle.isOn = false;
        }

        public delegate void IsChosen(int id);
    }
}
