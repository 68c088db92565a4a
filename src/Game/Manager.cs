/*
 * Drives the levels screen. On start it takes the shared GameData, prepares the current profile's
 * picture list through Parser, and hands the category list to LevelsScene. A profile whose
 * Tutorial flag is still false is sent straight into the first picture of the first category.
 */
using Game;
using Loader;
using Settings;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;

namespace Game
{
    /// <summary>
    /// Отвечает за отображение визуальной части программы
    /// </summary>
    public class Manager : MonoBehaviour
    {
        /// <summary>
        /// Set by the first Awake only.
        /// </summary>
        public static Manager instance;

        private GameData gameData;

        private string category;

        /// <summary>
        /// Reads and writes through the current profile. With no profile selected it uses the
        /// category field, which GetCategories sets to the first category.
        /// </summary>
        public string Category
        {
            get
            {
                return this.gameData.CurrentProfile != null ? this.gameData.CurrentProfile.CurrentCategory : this.category;
            }
            set
            {
                if (this.gameData.CurrentProfile != null)
                    this.gameData.CurrentProfile.CurrentCategory = value;
                else
                    this.category = value;
            }
        }

        void Awake()
        {
            if (Manager.instance == null)
            {
                Manager.instance = this;
            }
        }
        void Start() 
        {
            this.gameData = MainController.instance.Data;
            MainController.instance.PlayMusic(MainController.Music.Title);
            if (gameData.CurrentProfile != null)
            {           
                // A profile never initiated gets its pictures from Parser.SetProfile; otherwise
                // CheckAndUpdate runs against its existing list. Either way the result is saved.
                if (!this.gameData.CurrentProfile.Initiated)
                {
                    Parser.SetProfile(this.gameData.CurrentProfile);
                    SaveManager.Save(this.gameData);
                }
                else
                {
                    Parser.CheckAndUpdate(this.gameData.CurrentProfile);
                    SaveManager.Save(this.gameData);
                }

                this.GetCategories();
            }
            else
            {
                this.GetCategories();
            }
            // Setting Tutorial to true saves the profile, so this jump into the first picture
            // happens once per profile. It needs at least one category and one picture.
            if(this.gameData.CurrentProfile != null && !MainController.instance.Tutorial)
            {
                this.gameData.CurrentProfile.CurrentCategory = gameData.CurrentProfile.Categories[0];
                this.gameData.CurrentProfile.CurrentArt = this.gameData.CurrentProfile.Arts[0];
                ScenesManager.GameScene();
                MainController.instance.Tutorial = true;
            }      
        }

        public void GetArt(string name) {
            // Looks the art up in the current category. When nothing matches, CurrentArt becomes
            // null and the scene does not change.
            this.gameData.CurrentProfile.CurrentArt = this.gameData.CurrentProfile.ReturnArt(name,this.Category);
            if(this.gameData.CurrentProfile.CurrentArt==null)
            {
                Debug.Log("Art is null");
                return;
            }
            ScenesManager.GameScene();
        }

        void GetCategories() {
            List<string> categories = Parser.GetCategories();
            if(this.gameData.CurrentProfile!=null)
            {
                this.gameData.CurrentProfile.Categories = categories.ToArray();
            }
            // Assumes Parser returns at least one category. The field always gets the first
            // category, while the profile keeps its stored choice unless it has none.
            this.category = categories[0];
            if (this.gameData.CurrentProfile != null && this.gameData.CurrentProfile.CurrentCategory == null)
            {
                this.gameData.CurrentProfile.CurrentCategory = categories[0];
            }
            UI.LevelsScene.instance.ShowCategories(categories.ToArray());
            // Category reads the profile's choice when one is selected, so the UI reopens the last
            // category used.
            UI.LevelsScene.instance.ChooseCategory(this.Category); 
        }
    }
}
