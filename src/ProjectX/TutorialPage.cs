/*
 * Shows the steps of one tutorial page one at a time: only the step at CurrentStep is active, and
 * moving past the last step deactivates the page.
 */
using ProjectX;
using System;
using System.Collections.Generic;
using UnityEngine;

namespace ProjectX
{
    public class TutorialPage : MonoBehaviour
    {
        [SerializeField] private int id;
        [Space]
        [SerializeField] private List<TutorialStep> pageSteps;

        [Space]
        [HideInInspector] private int currentStep = 0;

        public int Id { get { return id; } set { id = value; } }
        public List<TutorialStep> PageSteps { get { return pageSteps; } set { pageSteps = value; } }
        public int CurrentStep { get { return currentStep; } set { currentStep = value; } }

        private void Start()
        {
            ActivateStep();
        }

        public void NextStep()
        {
            CurrentStep++;
            ActivateStep();
        }

        private void ActivateStep()
        {
            // Everything is hidden first, so at most one step stays active.
            for (int i = 0; i < PageSteps.Count; i++)
                PageSteps[i].gameObject.SetActive(false);

            if (CurrentStep < PageSteps.Count)
                PageSteps[CurrentStep].gameObject.SetActive(true);
            else
                gameObject.SetActive(false);
        }

        /// <summary>
        /// Only the first step is activated; a page already deactivated by finishing stays hidden
        /// until something reactivates its object.
        /// </summary>
        public void Reset()
        {
            CurrentStep = 0;
            ActivateStep();
        }
    }
}
