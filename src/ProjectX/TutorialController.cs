/*
 * Gives scene-wide access to the tutorial pages: EnablePage shows the page with a given id and
 * hides the others, and Reset, Skip and TutorialIsActive act on that current page.
 */
using ProjectX;
using System.Collections.Generic;
using UnityEngine;

namespace ProjectX
{
    public class TutorialController : MonoBehaviour
    {
        /// <summary>
        /// Set in Awake, so the last controller to wake is the one Instance returns.
        /// </summary>
        private static TutorialController instance;
        [SerializeField] private List<TutorialPage> pages;
        [SerializeField] private TutorialPage currentPage;

        public static TutorialController Instance { get { return instance; } set { instance = value; } }
        public List<TutorialPage> Pages { get { return pages; } set { pages = value; } }
        public TutorialPage CurrentPage { get { return currentPage; } set { currentPage = value; } }

        private void Awake()
        {
            Instance = this;
        }

        public void Reset()
        {
            if(CurrentPage != null)
                CurrentPage.Reset();
        }

        public bool TutorialIsActive()
        {
            try
            {
                // Any exception, such as no current page, counts as inactive.
                return CurrentPage.CurrentStep < CurrentPage.PageSteps.Count;
            }
            catch{ return false; }
        }

        public void Skip()
        {
            // The step is set to the count and NextStep then pushes it one past the end, so the
            // page hides every step and deactivates itself; with 3 steps it ends at 4.
            CurrentPage.CurrentStep = CurrentPage.PageSteps.Count;
            CurrentPage.NextStep();
        }

        public void EnablePage(int id)
        {
            for (int i = 0; i < Pages.Count; i++)
            {
                // Pages sharing an id are all shown, and the last becomes current; an unknown id
                // hides every page and leaves CurrentPage as it was.
                if(Pages[i].Id == id)
                {
                    Pages[i].gameObject.SetActive(true);
                    CurrentPage = Pages[i];
                }
                else
                    Pages[i].gameObject.SetActive(false);
            }
        }
    }
}
