using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Serialization;
using UnityEngine;
using UnityEngine.UI;
using Game;
using System.Runtime;
using TMPro;
using static UI.AddProfilePanel;
using Task = System.Threading.Tasks.Task;

namespace UI
{
    public class FirstScene : MonoBehaviour
    {
        [SerializeField] private ProfilePanel profiles;
        [SerializeField] private OptionsPanel options;
        [SerializeField] private ExitPanel exitPanel;
        [SerializeField] private Transform numbers;
        [SerializeField] private GameObject number;
        [SerializeField] private AddProfilePanel addProfile;
        [SerializeField] private TMP_Text copyrightText;

        private List<NumberData> numbersData = new List<NumberData>();

        private Game.GameData gameData;

        private Coroutine titleCoroutine;

        Texture2D texture;



        private void Start()
        {
            switch (MainController.instance.Platform)
            {
                case "windows_mpc_premium":
                    copyrightText.text = Localizator.GetText("copyrights_mpc_txt");
                    break;
                case "windows_fgp_premium":
                    copyrightText.text = Localizator.GetText("copyrights_fgp_txt");
                    break;
                case "windows_mrg_premium":
                    copyrightText.text = Localizator.GetText("copyrights_mrg_txt");
                    break;
                default:
                    copyrightText.text = string.Empty;
                    break;
            }

            gameData = MainController.instance.Data;
            MainController.instance.PlayMusic(MainController.Music.Title);

            ShowNumbers();

            // With no saved profile, the add-profile panel opens with its close button disabled,
            // so a profile has to be created before going on.
            if (gameData.Profiles.Count == 0)
            {
                addProfile.gameObject.SetActive(true);
                addProfile.Init(AddDefaultProfile, OnEndEditInput);

                addProfile.CloseButton.Disabled();
            }
        }

        /// <summary>
        /// Saves and closes the panel only when the name is non-empty and gameData.AddProfile
        /// accepts it; otherwise the panel stays open.
        /// </summary>
        public void AddDefaultProfile()
        {
            if (addProfile.ProfileInput.Length > 0 && gameData.AddProfile(addProfile.ProfileInput))
            {
                Settings.SaveManager.Save(gameData);
                addProfile.gameObject.SetActive(false);
            }
        }

        /// <summary>
        /// Runs on every text change. A non-empty name that already exists shows the error and
        /// disables adding. A new non-empty name enables adding and hides the error. An empty name
        /// only disables adding.
        /// </summary>
        public void OnEndEditInput()
        {
            if (addProfile.ProfileInput.Length > 0 && gameData.HaveProfile(addProfile.ProfileInput))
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

        /// <summary>
        /// Create Image
        /// </summary>
        #region

        #region NumberJob

        private class NumberData
        {
            /// <summary>
            /// Represents one color group of the mosaic. number is its 1-based position in the
            /// order colors were found, color is its final color, and numbers holds the tiles not
            /// yet colored.
            /// </summary>
            private int number;
            private Color color;
            private List<NumberFirstScene> numbers = new List<NumberFirstScene>();
            /// <summary>
            /// Holds the IDs of tiles colored since the last seed, in coloring order; Colorize
            /// grows the region outward from them.
            /// </summary>
            private List<ID> ids = new List<ID>();

            /// <summary>
            /// Every uncolored tile's ChangeColor is subscribed here, so GrayColor repaints only
            /// tiles still waiting. A tile is unsubscribed once it gets its real color.
            /// </summary>
            private event ChangeToGray changeColor;
            private event NumbersEmpty isEmpty;


            public Color Color { get => color; }
            public int Number { get => number; }
            public int Count { get => numbers.Count; }

            public NumberData(int number, Color color, NumbersEmpty isEmpty)
            {
                this.number = number;
                this.color = color;
                this.isEmpty = isEmpty;
            }

            /// <summary>
            /// Add image to empty for coloring
            /// </summary>
            public void AddNumber(NumberFirstScene number)
            {
                // A tile already in the group is not added or subscribed twice.
                if (!numbers.Contains(number))
                {
                    numbers.Add(number);
                    changeColor += number.ChangeColor;
                }
            }

            /// <summary>
            /// Change color of empty to gray
            /// </summary>
            public void GrayColor(Color color)
            {
                if (changeColor != null)
                {
                    changeColor(color, number);
                }
            }

            /// <summary>
            /// Change color
            /// </summary>
            public void Colorize()
            {
                // Colors one tile per call. The first call, or the first after the region ran out
                // of neighbors, seeds at a random tile. Later calls take the first uncolored
                // neighbor of the earliest colored tile that still has one, so color spreads
                // outward like a flood fill. An empty group only reports itself through isEmpty.
                if (numbers.Count == 0)
                {
                    isEmpty(number, this);

                    return;
                }

                NumberFirstScene next = null;

                if (ids.Count == 0)
                {
                    next = numbers[UnityEngine.Random.Range(0, numbers.Count)];
                    ids.Add(next.ID);
                }
                else
                {
                    for (int i = 0; i < ids.Count; i++)
                    {
                        NumberFirstScene number = GetNextNumber(ids[i]);

                        if (number != null)
                        {
                            next = number;
                            ids.Add(next.ID);
                            break;
                        }
                    }
                }

                if (next != null)
                {
                    next.ChangeColor(color, this.number);

                    numbers.Remove(next);

                    changeColor -= next.ChangeColor;

                    // Coloring the last tile reports the group empty at once, which lets
                    // FirstScene drop the group and, if it was the last one, rebuild the image.
                    if (numbers.Count == 0)
                    {
                        isEmpty(number, this);
                    }
                }
                else
                {
                    // No touching tile is left, for example when the group's pixels form separate
                    // islands. This call colors nothing, and clearing ids makes the next call seed
                    // at a random tile.
                    ids.Clear();
                }
            }

            /// <summary>
            /// Get next image for coloring
            /// </summary>
            private NumberFirstScene GetNextNumber(ID id)
            {
                // Scans the 3x3 block around id row by row, skipping the center. For (5,5) it
                // tries (4,4), (4,5), (4,6), (5,4), (5,6), (6,4), (6,5), (6,6) and returns the
                // first uncolored tile of this group, diagonals included.
                for (int k = id.I - 1; k <= id.I + 1; k++)
                {
                    for (int f = id.J - 1; f <= id.J + 1; f++)
                    {
                        if (!(k == id.I && f == id.J))
                        {
                            NumberFirstScene number = numbers.Find(item => item.ID.I == k && item.ID.J == f);

                            if (number != null)
                            {
                                return number;
                            }
                        }
                    }
                }

                return null;
            }

            private delegate void ChangeToGray(Color color, int number);

            public delegate void NumbersEmpty(int number, NumberData numberData);
        }

        public class ID
        {
            private int i;
            private int j;

            public int I { get => i; }
            public int J { get => j; }

            public ID(int i, int j)
            {
                this.i = i;
                this.j = j;
            }
        }
        #endregion

        #region Update_and_delete

        private delegate void Delete();

        /// <summary>
        /// Collects every tile's Delete so ResetImage can destroy the whole mosaic at once.
        /// </summary>
        private event Delete delete;

        /// <summary>
        /// Stops the coloring, destroys all tiles, and builds a mosaic from another random texture.
        /// ShowNumbers starts a fresh titleCoroutine, and the final block stops it again. When this
        /// runs inside Colorize, the chain is carried on by Colorize's own StartCoroutine, and
        /// since the old group is empty, that next step picks a random group of the new image.
        /// </summary>
        private void ResetImage()
        {
            StopAllCoroutines();

            delete?.Invoke();

            // Clearing the event keeps already destroyed tiles out of the next reset.
            delete = null;

            numbersData = new List<NumberData>();

            ShowNumbers();

            if (titleCoroutine != null)
            {
                StopCoroutine(titleCoroutine);
                titleCoroutine = null;
            }
        }
        #endregion

        private void ShowNumbers()
        {
            texture = null;

            List<NumberFirstScene> numberFirstScenes = new List<NumberFirstScene>();

            // GetTexture can return null, so up to 100 random draws are tried before giving up.
            for (int l = 0; l < 100; l++)
            {
                texture = GetTexture();

                if(texture != null)
                {
                    break;
                }
            }

            if(texture == null)
            {
                Debug.Log("We don't have texture");

                return;
            }

            Color[] allColors = texture.GetPixels();

            List<Color> colors = new List<Color>();

            // Sets the tile size that makes the mosaic 769 units tall, for example 769 / 100 =
            // 7.69 for a 100-pixel-high texture; tiles are square.
            float height = 769f / texture.height;

            float width = height;

            // GetPixels is row-major from the bottom-left, so walking backwards starts at the
            // top-right pixel, and colors are numbered in the order they first appear from there.
            // Fully transparent pixels get no tile.
            for (int i = allColors.Length - 1; i >= 0; i--)
            {
                if (allColors[i].a != 0)
                {
                    // i / texture.width is integer division, so y is the pixel row from the
                    // bottom, and x is the column shifted left by (width - height) / 2. For a
                    // square texture 4 pixels wide, i = 9 gives y = 2 and x = 1.
                    int y = Mathf.CeilToInt(i / texture.width);

                    int x = (y * texture.width - i) * -1 - (texture.width - texture.height) / 2;

                    // A color seen before joins its existing group; a new color becomes group
                    // number colors.Count.
                    if (colors.Contains(allColors[i]))
                    {
                        numberFirstScenes.Add(CreateNumber(GetNumber(allColors[i]), height, width, x, y));

                        continue;
                    }

                    colors.Add(allColors[i]);

                    int number = colors.Count;

                    var numberData = AddNumberData(number, allColors[i]);

                    numberFirstScenes.Add(CreateNumber(numberData, height, width, x, y));
                }
            }

            // With at most 32 colors, each group starts in its own gray, rising from 90 in steps
            // of 130 / count rounded down by integer division. For example, 8 colors give a step
            // of 16 and shades 90, 106, … 202. With more colors no gray pass runs.
            if(colors.Count <= 32)
            {
                byte step = (byte)Mathf.CeilToInt(130 / colors.Count);

                Color32 color32 = new Color32(90, 90, 90, 255);

                for (int k = 0; k < numbersData.Count; k++)
                {
                    numbersData[k].GrayColor(color32);

                    byte shade = (byte)(color32.r + step);

                    color32 = new Color32(shade, shade, shade, 255);
                }
            }

            if (numbersData.Count > 0)
            {
                titleCoroutine = StartCoroutine(Waiting(numbersData[UnityEngine.Random.Range(0, numbersData.Count)]));
            }

            // Sizes the container to 769 minus two tiles wide and 769 units tall.
            numbers.GetComponent<RectTransform>().sizeDelta = new Vector2(769f - height * 2, height * texture.height);
        }

        #region Create

        /// <summary>
        /// Waits 0.025 seconds, then colors one tile. Colorize starts a new Waiting each time, so
        /// these chained coroutines pace the animation.
        /// </summary>
        private IEnumerator Waiting(NumberData numberData)
        {
            yield return new WaitForSeconds(0.025f);

            Colorize(numberData);
        }

        /// <summary>
        /// Ends the chain once no groups remain. If the given group still has tiles, it colors the
        /// next one; otherwise it switches to a random remaining group, and the next step continues
        /// with whichever group was used.
        /// </summary>
        private void Colorize(NumberData numberData)
        {
            if (numbersData.Count == 0)
            {
                if (titleCoroutine != null)
                {
                    StopCoroutine(titleCoroutine);
                    titleCoroutine = null;
                }

                return;
            }

            if (numberData.Count > 0)
            {
                numberData.Colorize();
            }
            else
            {
                if (numbersData.Count > 0)
                {
                    numberData = numbersData[UnityEngine.Random.Range(0, numbersData.Count)];
                    numberData.Colorize();
                }
            }

            titleCoroutine = StartCoroutine(Waiting(numberData));
        }

        /// <summary>
        /// Matches with Color.Equals, the same exact comparison colors.Contains used when the color
        /// was first seen, and returns null when no group has that color.
        /// </summary>
        private NumberData GetNumber(Color color)
        {
            for (int k = 0; k < numbersData.Count; k++)
            {
                if (numbersData[k].Color.Equals(color))
                {
                    return numbersData[k];
                }
            }

            return null;
        }


        /// <summary>
        /// The column x goes to NumberFirstScene.Init as its y, and the row y as its x.
        /// </summary>
        private NumberFirstScene CreateNumber(NumberData numberData, float height, float width, int x, int y)
        {
            // The tile is parented to the numbers container, added to its group's uncolored list,
            // and registered for deletion on reset.
            NumberFirstScene num = Instantiate(number, numbers).GetComponent<NumberFirstScene>();

            num.Init(numberData.Number, x, y, height, width);

            numberData.AddNumber(num);

            delete += num.Delete;

            return num;
        }

        private NumberData AddNumberData(int number, Color color)
        {
            // Every group reports to NumberIsEmpty when it runs out of tiles.
            var numberData = new NumberData(number, color, NumberIsEmpty);

            numbersData.Add(numberData);

            return numberData;
        }

        /// <summary>
        /// Drops the emptied group and, when none are left, rebuilds the mosaic from a new texture.
        /// </summary>
        private void NumberIsEmpty(int number, NumberData numberData)
        {
            if (numberData.Count == 0 && numbersData.Contains(numberData))
            {
                numbersData.Remove(numberData);
            }

            if (numbersData.Count == 0)
            {
                ResetImage();
            }
        }
        #endregion

        #region Load_and_parse
        /// <summary>
        /// Get random texture from list
        /// </summary>
        private Texture2D GetTexture()
        {
            // Returns null when the category list or the Art/Title list is missing or empty, or
            // when Resources has no texture of the chosen name; ShowNumbers retries in those
            // cases.
            List<string> categories = Loader.Parser.GetCategories();

            if (categories != null && categories.Count > 0)
            {
                string randomCategory = categories[UnityEngine.Random.Range(0, categories.Count)];

                List<string> arts = Loader.Parser.GetLevels("Art/Title");

                if (arts != null && arts.Count > 0)
                {
                    string random = arts[UnityEngine.Random.Range(0, arts.Count)];

                    return Resources.Load<Texture2D>("Art/Title/" + random);
                }
            }

            return null;
        }
        #endregion
        #endregion

        #region Buttons
        /// <summary>
        /// Errors from setting up the profile panel are logged, not thrown, so the title screen
        /// keeps running.
        /// </summary>
        public void Profiles()
        {
            try
            {
                profiles.Init(gameData);
            }
            catch (Exception e)
            {
                Debug.Log(e.Message);
            }

        }

        public void Options()
        {
            options.gameObject.SetActive(true);
            options.Init(gameData);
        }

        /// <summary>
        /// While MainController.instance.Tutorial is false, this sets up or updates the current
        /// profile from Loader.Parser and saves it. It then points the profile at its first
        /// category and first art and opens the game scene. Tutorial is then set true, so later
        /// Play calls open the levels scene instead. This path needs a current profile with at
        /// least one category and one art.
        /// </summary>
        public void Play()
        {
            if (!MainController.instance.Tutorial)
            {
                if (!gameData.CurrentProfile.Initiated)
                {
                    Loader.Parser.SetProfile(gameData.CurrentProfile);
                    Settings.SaveManager.Save(gameData);
                }
                else
                {
                    Loader.Parser.CheckAndUpdate(gameData.CurrentProfile);
                    Settings.SaveManager.Save(gameData);
                }

                GetCategories();

                gameData.CurrentProfile.CurrentCategory = gameData.CurrentProfile.Categories[0];
                gameData.CurrentProfile.CurrentArt = gameData.CurrentProfile.Arts[0];

                ScenesManager.GameScene();
                MainController.instance.Tutorial = true;
            }
            else
            {
                ScenesManager.LevelsScene();
            }
        }

        public void Exit()
        {
            exitPanel.gameObject.SetActive(true);
        }
        #endregion

        /// <summary>
        /// Copies the parser's category names into the current profile and selects the first one,
        /// so the list must not be empty.
        /// </summary>
        private void GetCategories()
        {
            List<string> categories = Loader.Parser.GetCategories();

            if (gameData.CurrentProfile != null)
            {
                gameData.CurrentProfile.Categories = categories.ToArray();
            }

            gameData.CurrentProfile.CurrentCategory = categories[0];
        }


    }

    /// <summary>
    /// Represents one mosaic tile: a square Image placed on the numbers grid, recolored only by
    /// calls carrying its own group number, and destroyed through Delete.
    /// </summary>
    public class NumberFirstScene : MonoBehaviour
    {
        private Image image;
        private int number;
        private FirstScene.ID id;

        public FirstScene.ID ID { get => id; }
        /// <summary>
        /// The tile lands at (x * width, -y * height), where x is the pixel row and y the column
        /// offset as CreateNumber passes them. For row 2, column 1 that is (2 * width, -1 *
        /// height).
        /// </summary>
        public void Init(int number, int y, int x, float height, float width)
        {
            image = this.GetComponent<Image>();

            this.number = number;

            RectTransform rectTransform = this.GetComponent<RectTransform>();

            rectTransform.sizeDelta = new Vector2(width, height);
            rectTransform.anchoredPosition = new Vector2(x * width, y * -height);

            id = new FirstScene.ID(x, y);
        }

        public void ChangeColor(Color color, int number)
        {
            // Ignores colors meant for another group number.
            if (this.number == number)
            {
                image.color = color;
            }
        }

        public void Delete()
        {
            try
            {
                Destroy(gameObject);
            }
            catch (Exception e)
            {
                Debug.Log(e.Message);
            }
        }
    }
}
