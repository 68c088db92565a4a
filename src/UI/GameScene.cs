/*
 * Builds and runs one paint-by-number picture. ShowLevel reads the source PNG from the project's
 * Resources/Art folder and any saved progress PNG from the player's persistent folder. It then
 * walks the pixels to number the distinct colours, creates one Number object per opaque pixel, and
 * registers colour buttons and counts with Gameplay and ColorNumbers. Each Number's Destroy is
 * added to the private destroyAll event, which Replay and Next fire before they rebuild. Update
 * advances the art's timer and, while isOn is true, handles wheel zoom and right-button panning;
 * GameOver records the best time, saves and opens the score panel, whose Replay and Next callbacks
 * were handed over in ShowLevel.
 */
using System;
using System.Collections.Generic;
using Game;
using UnityEngine;
using UnityEngine.UI;


namespace UI
{
    public class GameScene : MonoBehaviour
    {

        public static GameScene instance;
        /// <summary>
        /// Holds every Number built by the current ShowLevel call; it is cleared at the start of
        /// each build, while the objects themselves are destroyed through destroyAll.
        /// </summary>
        private List<Number> numbers = new List<Number>();
        public bool IsOn { get => isOn; set => isOn = value; }
        [SerializeField] GameData gameData;
        [SerializeField] GameObject numberObject;
        [SerializeField] Transform numbersParent;
        [SerializeField] Transform gameplay;
        [SerializeField] ColorNumbers colorNumbers;
        [SerializeField] Camera mainCamera;
        [SerializeField] ColorPicker colorPicker;
        [SerializeField] ScorePanel scorePanel;
        [SerializeField] OptionsPanel optionsPanel;
        [SerializeField] GameObject tutorialPrefab;

        /// <summary>
        /// When false, wheel zoom and right-button panning in Update are ignored; it is turned off
        /// for the tutorial and on GameOver, and turned on again by Replay and Next.
        /// </summary>
        [SerializeField] private bool isOn = true;
        private delegate void DestroyAll();
        /// <summary>
        /// Collects each created Number's Destroy; Replay and Next invoke it and then set it to
        /// null, so the next build starts with an empty list.
        /// </summary>
        private event DestroyAll destroyAll;


        /// <summary>
        /// Offset from the cursor's world point to the board, taken when the right button goes
        /// down, so dragging keeps the grabbed point under the cursor.
        /// </summary>
        public Vector2 offsetMouseClickPosition = Vector2.zero;
        private bool tutorial = false;
        /// <summary>
        /// Scale chosen by SetStartScale for the current picture; Recover returns the board to it.
        /// </summary>
        private float currentScale;

        public Color bgColor
        {
            set
            {
                // Any exception thrown while reaching the current art is swallowed, so the
                // assignment then simply has no effect.
                try
                {
                    gameData.CurrentProfile.CurrentArt.BgColor = value;
                }
                catch (Exception)
                {

                }

            }
        }

        /// <summary>
        /// The first GameScene to wake becomes instance; a later one leaves it unchanged.
        /// </summary>
        void Awake()
        {
            if (instance == null)
            {
                instance = this;
            }
        }
        void Start()
        {
            // Replaces the serialized reference with the shared data held by MainController, so
            // every read below goes to the live profile.
            gameData = MainController.instance.Data;
            MainController.instance.PlayMusic(MainController.Music.Gameplay_1);
            MainController.instance.PlayEffect(MainController.Music.EnterLevel);
            if (gameData.CurrentProfile != null)
            {
                // The tutorial is shown only for the first art of the first category.
                if (gameData.CurrentProfile.Categories[0] == gameData.CurrentProfile.CurrentCategory && gameData.CurrentProfile.CurrentArt == gameData.CurrentProfile.Arts[0])
                {
                    tutorial = true;
                }
                ShowLevel(gameData.CurrentProfile.CurrentCategory, gameData.CurrentProfile.CurrentArt.Name);
                colorPicker.CurrentColor = gameData.CurrentProfile.CurrentArt.BgColor;
            }
            optionsPanel.Init(gameData);

            // The tutorial blocks zoom and pan by turning IsOn off; the flag is then cleared.
            if (tutorial)
            {
                tutorialPrefab.SetActive(true);
                IsOn = false;
                tutorial = false;
            }
        }
        public void SaveProfile()
        {
            Settings.SaveManager.Save(gameData);
        }
        public void ShowLevel(string category, string name)
        {
            // A finished picture that is opened again restarts its timer from zero.
            if (gameData.CurrentProfile.CurrentArt.State.Equals(ArtState.Done))
            {
                gameData.CurrentProfile.CurrentArt.CurrentTime = 0;
            }

            numbers.Clear();
            // The board stays hidden while its cells are built and is shown again at the end.
            numbersParent.gameObject.SetActive(false);
            string path = $"{Application.dataPath}/Resources/Art/{category}/{name}.png";

            Texture2D art = new Texture2D(100, 100);
            Texture2D currentArt;


            // Without a source PNG nothing is built and the method returns, leaving the board
            // hidden and the numbers list empty.
            if (System.IO.File.Exists(path))
            {
                byte[] bytes = System.IO.File.ReadAllBytes(path);
                art.LoadImage(bytes);
            }
            else
            {
                Destroy(art);
                return;
            }

            currentArt = new Texture2D(art.width, art.height);

            string pathToCurrentArt = Application.persistentDataPath + $"/Arts/{gameData.CurrentProfile.Name}/{category}/{name}.png";
            Color[] currentColors = null;


            // Saved progress is a PNG whose pixels are compared one by one with the source below;
            // without it currentArt becomes null, which marks a fresh start for the stack.
            if (System.IO.File.Exists(pathToCurrentArt))
            {
                byte[] bytes = System.IO.File.ReadAllBytes(pathToCurrentArt);
                currentArt.LoadImage(bytes);
                currentColors = currentArt.GetPixels();
            }
            else
            {
                Destroy(currentArt);
                currentArt = null;
            }

            // The stack receives the saved texture or null, the picture size, the save folder and
            // file name, and the current art.
            Stack stack = new Stack(currentArt, art.width, art.height, $"{Application.persistentDataPath}/Arts/{gameData.CurrentProfile.Name}/{category}/", name + ".png", gameData.CurrentProfile.CurrentArt, 4);

            Gameplay.instance.GameStack = stack;

            var colors = art.GetPixels();
            var colorsList = new List<Color>();

            // The board's rect is five units per pixel; for example, a 40×30 image gives 200×150.
            numbersParent.GetComponent<RectTransform>().sizeDelta = new Vector2(5 * art.width, 5 * art.height);

            // Replay and Next are given to the score panel as its button callbacks.
            scorePanel.Init(Replay, Next, new Vector2(art.width, art.height));
            // Walks the pixels from last to first. GetPixels returns rows from the bottom up, left
            // to right, so index i maps to row i / width and column i - row * width; for example,
            // width 20 and i 45 give row 2, column 5.
            for (int i = colors.Length - 1; i >= 0; i--)
            {
                // Fully transparent pixels get no cell and no colour number.
                if (colors[i].a != 0)
                {
                    int colorNumber = 0;
                    int verticalNumber = Mathf.CeilToInt(i / art.width);
                    int horizontalNumber = ((verticalNumber * art.width - i) * -1);

                    // Colour numbers are 1-based positions in colorsList, in the order colours are
                    // first met during this reverse scan. A repeated colour gets a number, and
                    // counts toward it, only if the saved pixel is not already correct; otherwise
                    // colorNumber stays 0.
                    if (colorsList.Contains(colors[i]))
                    {
                        if (currentColors == null || !currentColors[i].Equals(colors[i]))
                        {
                            colorNumber = colorsList.IndexOf(colors[i]) + 1;
                            Gameplay.instance.AddNumberCount(colorNumber);
                            colorNumbers.ResetNumber(colorNumber);
                        }
                    }
                    else
                    {
                        colorsList.Add(colors[i]);
                        colorNumber = colorsList.Count;
                        // A new colour's button is created as done or not done from this first
                        // pixel alone; later pixels of that colour add counts and call
                        // ResetNumber.
                        if (currentColors != null && currentColors[i].Equals(colors[i]))
                        {
                            CreateNumbersButtons(colorNumber, colors[i], false);
                        }
                        else
                        {
                            Gameplay.instance.AddNumberCount(colorNumber);
                            CreateNumbersButtons(colorNumber, colors[i], true);
                        }

                        // Each distinct colour is passed to the stack once, in number order.
                        stack.AddColor(colors[i]);
                    }

                    // A saved wrong-colour pixel keeps the wrong colour and its number, and a
                    // correct one is drawn in its colour with number -1. Any other pixel starts
                    // white with its number.
                    if (currentColors != null && currentColors[i].Equals(Gameplay.instance.WrongColor))
                    {
                        CreateNumber(horizontalNumber, verticalNumber, Gameplay.instance.WrongColor, colorNumber, i);
                    }
                    else if (currentColors != null && currentColors[i].Equals(colors[i]))
                    {
                        CreateNumber(horizontalNumber, verticalNumber, colors[i], -1, i);
                    }
                    else
                    {
                        CreateNumber(horizontalNumber, verticalNumber, Color.white, colorNumber, i);
                    }
                    // Cell-to-number ids go to the stack only on a fresh start, and SetColorArray
                    // follows the loop in that same case.
                    if (currentArt == null)
                    {
                        stack.AddID(colorNumber, i);
                    }
                }
            }
            if (currentArt == null)
            {
                stack.SetColorArray();
            }
            numbersParent.gameObject.SetActive(true);

            // Buttons are initialised after all of them have been added, then the next number
            // reported by ColorNumbers, if any, is selected.
            colorNumbers.Init(PickColor);

            if (colorNumbers.NextNumber != null)
            {
                PickColor(colorNumbers.NextNumber.NumberID, colorNumbers.NextNumber.Color);
            }

            SetStartScale(art.height);
            // The source image is read; the stack keeps only its own texture.
            Destroy(art);
        }
        private Number CreateNumber(int x, int y, Color32 color, int number, int colorId)
        {
            Number num = Instantiate(numberObject, numbersParent).GetComponent<Number>();
            // Registered so that Replay and Next can destroy every cell at once.
            destroyAll += num.Destroy;
            // Init receives the row before the column.
            num.Init(y, x, number, color, colorId);
            // Finished cells (number -1) get no select or delete handler and no chosen-number
            // listener.
            if (number != -1)
            {
                num.SetEvents(Gameplay.instance.SelectNumber, Gameplay.instance.DeleteNumber);
                Gameplay.instance.AddSetNumberListener(num.SetChosen);
            }

            numbers.Add(num);
            return num;
        }
        private void CreateNumbersButtons(int id, Color color, bool value)
        {
            colorNumbers.AddNumber(id, color, value);
        }
        /// <summary>
        /// Heights from 10 to 100 fall into four bands; each band's start scale is its value at the
        /// band's top, and each unit of height below that adds step. Smaller pictures therefore get
        /// larger scales, and the bands meet at 50, 30 and 20. Example: height 40 gives (50 - 40) *
        /// 0.1 + 2.5 = 3.5, and height 30 gives 4.5 from either band.
        /// </summary>
        private void SetStartScale(int value)
        {
            float startScale = 0;
            int maxValue = 0;
            float step = 0;
            float currentScale = 0;
            if (value <= 100 && value >= 50)
            {
                startScale = 1.25f;
                maxValue = 100;
                step = 0.025f;
            }
            else if (value < 50 && value >= 30)
            {
                startScale = 2.5f;
                maxValue = 50;
                step = 0.1f;
            }
            else if (value < 30 && value >= 20)
            {
                startScale = 4.5f;
                maxValue = 30;
                step = 0.25f;
            }
            else if (value < 20 && value >= 10)
            {
                startScale = 7f;
                maxValue = 20;
                step = 0.3f;
            }
            currentScale = (maxValue - value) * step + startScale;
            this.currentScale = currentScale;
            numbersParent.transform.localScale = new Vector3(currentScale, currentScale, currentScale);
        }
        public void Exit()
        {
            // Finished pictures skip writing the stack; the profile is saved after the scene
            // change is requested.
            if (!gameData.CurrentProfile.CurrentArt.State.Equals(ArtState.Done))
            {
                Gameplay.instance.GameStack.SaveAll();
            }
            ScenesManager.LevelsScene();
            SaveProfile();


        }
        public void Recover()
        {
            MainController.instance.PlayEffect(MainController.Music.SizeButton);
            // Moves the board back to 120 units left of its anchor and restores the start scale.
            numbersParent.GetComponent<RectTransform>().anchoredPosition = Vector3.right * -120;
            numbersParent.transform.localScale = new Vector3(currentScale, currentScale, currentScale);
        }
        public void Back()
        {
            Gameplay.instance.BackStep();
        }
        public void Zoom()
        {
            MainController.instance.PlayEffect(MainController.Music.SizeButton);

            float scale = numbersParent.transform.localScale.x;
            // Doubles the scale, capped at 10: 3.5 goes to 7, then to 10.
            if (scale * 2 >= 10)
            {
                numbersParent.transform.localScale = new Vector3(10, 10, 10);
                return;
            }
            numbersParent.transform.localScale = new Vector3(scale * 2, scale * 2, scale * 2);
        }
        public void ZoomOut()
        {
            MainController.instance.PlayEffect(MainController.Music.SizeButton);
            // Halves the scale with a floor of 1: 3.5 goes to 1.75, then to 1.
            if (numbersParent.transform.localScale.x / 2 <= 1)
            {
                numbersParent.transform.localScale = Vector3.one;
                return;
            }
            float scale = numbersParent.transform.localScale.x;

            numbersParent.transform.localScale = new Vector3(scale / 2, scale / 2, scale / 2);
        }
        /// <summary>
        /// Called by the colour buttons and by ShowLevel; it tells Gameplay which number and colour
        /// the next cells are painted with.
        /// </summary>
        public void PickColor(int id, Color color)
        {
            MainController.instance.PlayEffect(MainController.Music.ColorChose);
            colorNumbers.Choose(id);
            Gameplay.instance.CurrentNumber = id;
            Gameplay.instance.CurrentColor = color;
        }
        public void NumberIsDone(int number)
        {
            colorNumbers.NumberDone(number);
        }
        public void CheckNumber(int number)
        {
            colorNumbers.NumberNotDone(number);

        }
        public void ColorPickerOnOff()
        {
            // Toggles the colour picker: hides it if it is visible, shows it otherwise.
            if (colorPicker.gameObject.activeInHierarchy)
            {
                colorPicker.gameObject.SetActive(false);
                return;
            }
            colorPicker.gameObject.SetActive(true);

        }
        public void GameOver()
        {
            MainController.instance.PlayEffect(MainController.Music.LevelDone);
            isOn = false;
            gameData.CurrentProfile.CurrentDone();
            // A BestTime of 0 counts as unset; otherwise the lower time wins, so a best of 30 with
            // a current time of 42.5 keeps 30.
            if (gameData.CurrentProfile.CurrentArt.BestTime == 0 || gameData.CurrentProfile.CurrentArt.BestTime > gameData.CurrentProfile.CurrentArt.CurrentTime)
            {
                gameData.CurrentProfile.CurrentArt.BestTime = gameData.CurrentProfile.CurrentArt.CurrentTime;
            }
            // Saved once the next picture is unlocked and the best time kept.
            SaveProfile();
            scorePanel.SetTime(numbersParent.GetComponent<RectTransform>(), gameData.CurrentProfile.CurrentArt.CurrentTime, gameData.CurrentProfile.CurrentArt.BestTime);

            scorePanel.transform.parent.gameObject.SetActive(true);
        }
        public void Replay()
        {
            // Deleting the saved progress PNG makes ShowLevel rebuild from a blank picture.
            string path = Application.persistentDataPath + $"/Arts/{gameData.CurrentProfile.Name}/{gameData.CurrentProfile.CurrentCategory}/{gameData.CurrentProfile.CurrentArt.Name}.png";

            if (System.IO.File.Exists(path))
            {
                System.IO.File.Delete(path);
            }
            // Old cells are destroyed and the event cleared before ShowLevel creates and
            // subscribes new ones.
            destroyAll();
            destroyAll = null;
            Gameplay.instance.Reset();
            colorNumbers.RemoveData();
            ShowLevel(gameData.CurrentProfile.CurrentCategory, gameData.CurrentProfile.CurrentArt.Name);
            scorePanel.transform.parent.gameObject.SetActive(false);

            isOn = true;

            // The board is moved back under gameplay if it was reparented, then centred on its
            // anchor.
            if (!numbersParent.parent.Equals(gameplay))
            {
                numbersParent.SetParent(gameplay);
            }
            numbersParent.GetComponent<RectTransform>().anchoredPosition = Vector3.zero;
        }
        private void Next()
        {
            // With no next art, the game leaves to the levels scene instead.
            if (gameData.CurrentProfile.CurrentArt.NextArt != null)
            {
                destroyAll();
                destroyAll = null;
                Gameplay.instance.Reset();
                gameData.CurrentProfile.CurrentArt = gameData.CurrentProfile.CurrentArt.NextArt;
                colorNumbers.RemoveData();
                if (!numbersParent.parent.Equals(gameplay))
                {
                    numbersParent.SetParent(gameplay);
                }
                // Recover runs before ShowLevel, so the position is reset here and the scale is
                // then replaced by the new picture's start scale.
                Recover();
                ShowLevel(gameData.CurrentProfile.CurrentCategory, gameData.CurrentProfile.CurrentArt.Name);
                colorPicker.CurrentColor = gameData.CurrentProfile.CurrentArt.BgColor;
                scorePanel.transform.parent.gameObject.SetActive(false);
                isOn = true;
            }
            else
            {
                Exit();
            }
        }
        public void Update()
        {
            // The current art's time grows by each frame's duration.
            gameData.CurrentProfile.CurrentArt.CurrentTime += Time.deltaTime;
            if (Input.GetKeyDown(KeyCode.Keypad0))
            {
                if (System.IO.File.Exists(Application.dataPath + "/../Cheats.txt"))
                {
                    for (int i = 0; i < numbers.Count; i++)
                    {
                        numbers[i].Pass();
                    }

                }
            }


            // The wheel adds its axis value straight to the scale; a result at or below 1 snaps to
            // 1, and one above 10 leaves the scale unchanged.
            if (Input.GetAxis("Mouse ScrollWheel") != 0 && isOn)
            {
                if (numbersParent.transform.localScale.x + Input.GetAxis("Mouse ScrollWheel") <= 1)
                {
                    numbersParent.transform.localScale = Vector3.one;
                }
                else if (numbersParent.transform.localScale.x + Input.GetAxis("Mouse ScrollWheel") <= 10)
                {
                    numbersParent.transform.localScale += Vector3.one * Input.GetAxis("Mouse ScrollWheel");
                }
            }
            if (Input.GetMouseButtonDown(1) && isOn)
            {
                // Taken only on the frame the right button goes down; the drag below reuses it.
                offsetMouseClickPosition = numbersParent.position - Camera.main.ScreenToWorldPoint(Input.mousePosition);
            }
            if (Input.GetMouseButton(1) && isOn)
            {

                Vector2 endPos = new Vector2(Input.mousePosition.x, Input.mousePosition.y);
                Vector2 worldPoint = Camera.main.ScreenToWorldPoint(endPos);

                numbersParent.transform.position = worldPoint + offsetMouseClickPosition;
                // After the board is moved in world space, its local z is reset to 0.
                numbersParent.transform.localPosition = new Vector3(numbersParent.transform.localPosition.x, numbersParent.transform.localPosition.y, 0);
            }
        }
        /// <summary>
        /// Clamps the board's local position to half the screen size on each axis, keeping its
        /// sign; on a 1920-wide screen, x 1200 becomes 960 and -1500 becomes -960.
        /// </summary>
        public void NormolizaPosition()
        {
            if (Mathf.Abs(numbersParent.localPosition.x) > Screen.width / 2)
            {
                numbersParent.localPosition = new Vector3(Screen.width / 2 * ((numbersParent.localPosition.x > 0) ? 1 : -1), numbersParent.localPosition.y, 0);
            }
            if (Mathf.Abs(numbersParent.localPosition.y) > Screen.height / 2)
            {
                numbersParent.localPosition = new Vector3(numbersParent.localPosition.x, Screen.height / 2 * ((numbersParent.localPosition.y > 0) ? 1 : -1), 0);
            }
        }
    }
}
