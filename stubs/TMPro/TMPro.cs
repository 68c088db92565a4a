// Stand-in for TextMeshPro's text and input field components. Not TextMeshPro: only what the
// game's scripts and the start call; text is kept, not drawn.
using UnityEngine;
using UnityEngine.Events;

namespace TMPro
{
    public class TMP_Text : MonoBehaviour
    {
        public string text { get; set; } = "";

        public void SetText(string sourceText) => text = sourceText;
    }

    public class TextMeshPro : TMP_Text { }

    public class TextMeshProUGUI : TMP_Text { }

    public class TMP_InputField : MonoBehaviour
    {
        string current = "";

        public OnChangeEvent onValueChanged { get; private set; } = new OnChangeEvent();

        public string text
        {
            get => current;
            set
            {
                if (current == value) return;
                current = value ?? "";
                onValueChanged.Invoke(current);
            }
        }

        public void ActivateInputField() { }
        public void Select() { }

        public class OnChangeEvent : UnityEvent<string> { }
    }
}
