/*
 * Drives one page toggle that reports its index through the callback and keeps itself on while it
 * is the chosen page.
 */
using UnityEngine;
using UnityEngine.UI;
namespace UI
{
    public class Page : MonoBehaviour
    {
        [SerializeField] Toggle toggle;
        [SerializeField] int page;

        private bool isOn;

        public delegate void GoPage(int page);
        private event GoPage goPage;

        public void Init(int page, GoPage goPage)
        {
            this.page = page;
            // Page 0 starts on; this is set before the listener is added, so no callback fires for
            // it.
            if (page == 0)
            {
                toggle.isOn = true;
                isOn = true;
            }
            else
            {
                toggle.isOn = false;
            }
            this.goPage = goPage;
            toggle.onValueChanged.AddListener((a) => Select());
        }

        void Select()
        {
            if (toggle.isOn)
            {
                goPage(page);
                isOn = true;
            }
            else
            {
                // A click on the chosen page would turn it off, so it is switched back on.
                if (isOn)
                {
                    toggle.isOn = true;
                }
            }
        }

        public void ChoosePage()
        {
            toggle.isOn = true;
            isOn = true;
        }
        public void NotChoosePage()
        {
            // isOn is cleared before the toggle, so Select, which runs on the change, does not
            // switch it back on.
            isOn = false;
            toggle.isOn = false;
        }
    }
}
