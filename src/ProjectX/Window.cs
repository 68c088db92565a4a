/*
 * Gives a UI event a way to destroy the game object this component sits on.
 */
using UnityEngine;

namespace ProjectX
{
    public class Window : MonoBehaviour
    {
        private void OnEnable()
        {

        }

        private void OnDisable()
        {

        }

        private void FixedUpdate()
        {

        }

        public void Destroy()
        {
            Destroy(gameObject);
        }
    }
}
