/*
 * Shows the profiles held in GameData as ProfileElement entries under grid, with current holding
 * the index of the selected one. Init stores the data and builds the list. Choosing, adding and
 * deleting change GameData, update or rebuild the list, and save through Settings.SaveManager. The
 * add button is disabled at five profiles and the delete button at one, and OnEnable, Init, AddNew
 * and Delete repeat these checks so the buttons match the count. AddProfilePanel collects a new
 * name and calls back into AddNew and OnEndEditInput.
 */
using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;

namespace UI
{
    public class ProfilePanel : MonoBehaviour
    {

        [SerializeField] private GameObject panel;
        [SerializeField] private Transform grid;
        [SerializeField] private GameObject profileObj;
        [SerializeField] private AddProfilePanel addProfile;
        [SerializeField] private ButtonState add, delete;
        Game.GameData gameData;
        private List<ProfileElement> elements = new List<ProfileElement>();

        /// <summary>
        /// An index into both elements and gameData.Profiles, which ShowGrid builds in the same
        /// order.
        /// </summary>
        [SerializeField]
        private int current = 0;

        private void OnEnable()
        {
            // gameData is null until Init, so an enable before then leaves the buttons unchanged.
            if (gameData != null && gameData.Profiles.Count == 1)
            {
                delete.Disabled();
            }

            if (gameData != null && gameData.Profiles.Count == 5)
            {
                add.Disabled();
            }
            else if (gameData != null)
            {
                add.Enabled();
            }
        }

        public void Init(Game.GameData gameData)
        {
            this.gameData = gameData;
            ShowGrid();
            panel.SetActive(true);
            addProfile.Init(this.AddNew, this.OnEndEditInput);

            if (gameData != null && gameData.Profiles.Count == 1)
            {
                delete.Disabled();
            }

            if (gameData != null && gameData.Profiles.Count == 5)
            {
                add.Disabled();
            }
            else if (gameData != null)
            {
                add.Enabled();
            }
        }

        private void ShowGrid()
        {
            // ResetGrid destroys the old entries and sets current to 0 before the rebuild.
            ResetGrid();
            if (gameData != null && gameData.Profiles != null)
            {
                for (int i = 0; i < gameData.Profiles.Count; i++)
                {
                    var profileElement = CreateProfile(i, gameData.Profiles[i].Name);
                    elements.Add(profileElement);
                    // Any entry whose name differs from the current profile is shown unselected.
                    if (gameData.CurrentProfile != null && !gameData.CurrentProfile.Name.Equals(gameData.Profiles[i].Name))
                    {
                        profileElement.NotChoose();
                    }
                    else
                    {
                        // Reached for the entry matching the current profile, or when no profile
                        // is current, in which case the first one is made current.
                        if (gameData.CurrentProfile == null && gameData.Profiles.Count > 0)
                        {
                            if (i == 0)
                            {
                                // Through SetProfile, so the first profile's own settings are applied.
                                gameData.SetProfile(gameData.Profiles[0].Name);
                                current = 0;
                            }
                        }
                        else if (gameData.CurrentProfile != null && gameData.CurrentProfile.Name.Equals(gameData.Profiles[i].Name))
                        {
                            current = i;
                        }
                    }
                }
            }
        }

        private ProfileElement CreateProfile(int id, string name)
        {
            var profileObject = Instantiate(profileObj, grid);
            var profile = profileObject.GetComponent<ProfileElement>();
            profile.Init(name, id, Choose);
            return profile;
        }

        private void OnEndEditInput()
        {
            // A typed name is in one of three states: taken, new or empty; only the empty state
            // disables the add button here.
            if (addProfile.ProfileInput.Length > 0 &&
                gameData.HaveProfile(addProfile.ProfileInput))
            {
                addProfile.NameExist();
            }
            else if (addProfile.ProfileInput.Length > 0)
            {
                addProfile.NameNotExist();
            }
            else if (addProfile.ProfileInput.Length <= 0)
            {
                addProfile.DisableAddButton();
            }
        }

        private void ResetGrid()
        {
            var all = elements.ToArray();
            for (int i = 0; i < all.Length; i++)
            {
                elements.Remove(all[i]);
                Destroy(all[i].gameObject);
            }

            elements.Clear();
            current = 0;
        }

        private void Choose(int id)
        {
            // Nothing happens when the index is already selected or when current lies past the
            // list.
            if (current == id)
                return;

            if (elements.Count - 1 < current)
                return;

            // Only the old entry is unselected; the list is not rebuilt.
            elements[current].NotChoose();
            gameData.SetProfile(elements[id].Name);
            current = id;
            Settings.SaveManager.Save(gameData);
        }

        public void AddNew()
        {
            // When AddProfile returns false, nothing is rebuilt or saved, but the buttons are
            // still refreshed below.
            if (addProfile.ProfileInput.Length > 0 && gameData.AddProfile(addProfile.ProfileInput))
            {
                addProfile.gameObject.SetActive(false);
                if (elements.Count > current)
                    elements[current].NotChoose();
                ShowGrid();
                Settings.SaveManager.Save(gameData);
            }

            if (gameData != null && gameData.Profiles.Count > 1)
            {
                delete.Enabled();
            }


            if (gameData != null && gameData.Profiles.Count == 5)
            {
                add.Disabled();
            }
            else if (gameData != null)
            {
                add.Enabled();
            }
        }

        public void Delete()
        {
            if (elements.Count - 1 >= current && gameData.RemoveProfile(elements[current].Name))
            {
                // The profile's saved art folder under persistentDataPath/Arts, named after the
                // profile, is removed with all its contents.
                var path = Application.persistentDataPath + "/Arts/" + elements[current].Name;
                if (Directory.Exists(path))
                {
                    Directory.Delete(path, true);
                }
                // Clearing the current profile makes ShowGrid select the first remaining profile.
                gameData.CurrentProfile = null;
                ShowGrid();
                Settings.SaveManager.Save(gameData);
            }


            if (gameData != null && gameData.Profiles.Count == 1)
            {
                delete.Disabled();
            }


            if (gameData != null && gameData.Profiles.Count == 5)
            {
                add.Disabled();
            }
            else if (gameData != null)
            {
                add.Enabled();
            }
        }

        public void Ok()
        {
            // The panel stays open until a profile is selected.
            if (gameData.CurrentProfile != null && gameData.Profiles.Count > 0)
            {
                panel.SetActive(false);
            }
        }

        public void EnableAddProfileWindow(bool value)
        {
            addProfile.gameObject.SetActive(value);
            if (value)
            {
                // Runs the name check on opening, so the add button matches any text already in
                // the field.
                OnEndEditInput();
            }
        }
    }
}
