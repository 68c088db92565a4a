/*
 * Closes the application when its Yes method is called.
 */
using UnityEngine;

namespace UI
{
    public class ExitPanel : MonoBehaviour
    {
        public void Yes()
        {
            Application.Quit();
        }
    }
}
