/*
 * Drives the level-select screen. Choosing a category stores it in Manager, rebuilds the page
 * toggles and shows the first page of its levels, twelve per page. levelPage holds the page shown;
 * NextPage, PreviousPage and Page move it, swap which Page toggle is marked and refill the tiles
 * through Levels.Show. Picking a tile forwards its name to Manager.GetArt.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using Game;
namespace UI
{
    public class LevelsScene : MonoBehaviour
    {
        [SerializeField] Categories categories;
        [SerializeField] Levels levels;

        [SerializeField] GameObject pageObject;
        [SerializeField] Transform pagesParent;
        [SerializeField] Transform nextPage;
        [SerializeField] Transform previousPage;
        [SerializeField] List<Page> pages = new List<Page>();

        [SerializeField] GameData gameData;

        public static LevelsScene instance;
        [SerializeField] int levelPage;
        [SerializeField] int maxPages;
        void Awake()
        {
            if (instance == null)
            {
                instance = this;
            }

            gameData = MainController.instance.Data;
        }
        public void ShowCategories(string[] names)
        {
            // Levels is given the current profile before the first category is shown, because Show
            // reads it.
            levels.Init(ChooseLevel, gameData.CurrentProfile);
            categories.gameObject.SetActive(true);
            categories.Init(names, ChooseCategory);
            ChooseCategory(Manager.instance.Category);
        }
        public void ShowLevels()
        {
            List<string> allLevels = Loader.Parser.GetLevels("Art/" + Manager.instance.Category);
            string[] levels = new string[12];
            if (allLevels != null)
            {
                // Slices the category's list to the twelve entries of levelPage. For 30 levels on
                // page 2 the start is 24 and the count 6, so slots 0-5 are filled and slots 6-11
                // stay null and hidden. If the page start is past the list, the start falls back
                // to 0, the check below fails and all slots stay empty.
                int firstElementPosition = allLevels.Count > (levelPage * 12) ? levelPage * 12 : 0;
                int countElements = allLevels.Count > (levelPage * 12) + 12 ? 12 : allLevels.Count - (levelPage * 12);
                if ((levelPage * 12) == firstElementPosition)
                {
                    allLevels.CopyTo(firstElementPosition, levels, 0, countElements);
                }
                this.levels.Show(levels, Manager.instance.Category);
            }
            this.levels.gameObject.SetActive(true);
        }
        public void ChooseCategory(string category)
        {
            Manager.instance.Category = category;

            List<string> levels = Loader.Parser.GetLevels($"Art/{Manager.instance.Category}");
            if (levels != null)
            {
                // Only a non-empty category rebuilds the toggles, which also resets levelPage to
                // 0.
                if (levels.Count > 0)
                {
                    ShowPages(levels.Count);
                }
            }
            ShowLevels();
            Categories.Instance.SelectCategoriesWithName(category);
        }
        void DeletePages()
        {
            // Works on a copy so the list can be emptied while looping.
            Page[] pagesDelete = pages.ToArray();
            for (int i = 0; i < pagesDelete.Length; i++)
            {
                pages.Remove(pagesDelete[i]);
                Destroy(pagesDelete[i].gameObject);
            }
            pages.Clear();
            levelPage = 0;
        }
        public void ChooseLevel(string name)
        {
            Manager.instance.GetArt(name);
        }
        public void Back()
        {
            ScenesManager.FirstScene();
        }
        void ShowPages(int amount)
        {
            DeletePages();
            // Twelve or fewer levels need no toggles; more give ceil(amount / 12), so 13 gives 2
            // and 30 gives 3.
            maxPages = amount <= 12 ? 0 : Mathf.CeilToInt(amount / 12f);
            if (maxPages > 0)
            {
                for (int i = 0; i < maxPages; i++)
                {

                    Page page = Instantiate(pageObject, pagesParent).GetComponent<Page>();
                    page.Init(i, Page);
                    pages.Add(page);
                }
                previousPage.gameObject.SetActive(true);
                nextPage.gameObject.SetActive(true);
            }
            else
            {
                previousPage.gameObject.SetActive(false);
                nextPage.gameObject.SetActive(false);
            }

        }
        public void NextPage()
        {
            // Does nothing on the last page or when no toggles exist, since pages.Count - 1 is
            // then -1.
            if (levelPage < pages.Count - 1)
            {
                if (levelPage >= 0)
                {
                    pages[levelPage].NotChoosePage();
                }
                levelPage++;
                // ChoosePage turns the toggle on, which calls back into Page with the index
                // already stored, so that call returns at once.
                pages[levelPage].ChoosePage();
                ShowLevels();
            }
        }
        public void PreviousPage()
        {
            if (levelPage > 0)
            {
                if (pages.Count - 1 >= levelPage)
                {
                    pages[levelPage].NotChoosePage();
                }
                levelPage--;
                pages[levelPage].ChoosePage();
                ShowLevels();
            }
        }

        /// <summary>
        /// Called by the Page toggles; choosing the page already shown does nothing.
        /// </summary>
        public void Page(int page)
        {
            if (levelPage == page)
            {
                return;
            }
            if (pages.Count - 1 >= levelPage)
            {
                pages[levelPage].NotChoosePage();
            }
            levelPage = page;
            pages[levelPage].ChoosePage();
            ShowLevels();
        }
    }
}
