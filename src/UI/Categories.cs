/*
 * Keeps the category buttons under this object in step. Init labels each child Category by index
 * and wires its click to one callback, and the Select methods tint one button and clear the rest.
 * Awake stores this object in the static Instance, so the last one awakened is the one reachable
 * there.
 */
using UnityEngine;
using UnityEngine.UI;
using Game;

namespace UI
{
    public class Categories : MonoBehaviour
    {
        private static Categories instance;

        private Category[] categories;

        public static Categories Instance { get => instance; set => instance = value; }

        private void Awake()
        {
            Instance = this;
        }

        /// <summary>
        /// Includes inactive children and switches them on. The names array needs at least one
        /// entry per child Category, in child order.
        /// </summary>
        public void Init(string[] categories, Category.Choose choose)
        {
            this.categories = GetComponentsInChildren<Category>(true);

            for(int i = 0; i < this.categories.Length; i++) 
            {
                this.categories[i].gameObject.SetActive(true);

                this.categories[i].Init(categories[i], choose);
            }
        }

        /// <summary>
        /// Compares names exactly: every button with a matching name is tinted, and none is tinted
        /// if nothing matches.
        /// </summary>
        public void SelectCategoriesWithName(string name)
        {
            for(int i = 0; i < categories.Length; i++)
            {
                if (categories[i].CategoryName == name)
                {
                    categories[i].Select();
                }
                else
                {
                    categories[i].Deselect();
                }
            }
        }

        public void SelectCategories(Category category)
        {
            for (int i = 0; i < categories.Length; i++)
            {
                categories[i].Deselect();
            }

            category.Select();
        }
    }
}
