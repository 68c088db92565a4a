/*
 * Keeps the full list of paint numbers, each with a colour and a done flag, and shows them six at
 * a time in the child ColorNumber slots. AddNumber fills the list; Init then collects the slots
 * and shows the first page that holds an unfinished number. RemoveData empties everything, so Init
 * must run again after new numbers are added. The callback given to Init is passed on to each
 * shown slot and fires when it is clicked. Choose, NumberDone and NumberNotDone keep the data and
 * any visible slot in step, using currentChosen and currentPage as shared state.
 */
using System.Collections.Generic;
using UnityEngine;

namespace UI
{
    public class ColorNumbers : MonoBehaviour
    {
        /// <summary>
        /// Per-number state; only IsDone changes after construction.
        /// </summary>
        public class NumberData
        {
            private int numberID;
            private Color color;
            private bool isDone;

            public int NumberID
            {
                get => numberID;
            }

            public Color Color
            {
                get => color;
            }

            public bool IsDone
            {
                get => isDone;
                set => isDone = value;
            }

            public NumberData(int numberID, Color color)
            {
                this.numberID = numberID;
                this.color = color;
            }
        }

        ColorNumber.ChooseNumber chooseNumber;

        /// <summary>
        /// Its order is the order of the AddNumber calls, and it defines paging: entry i sits on
        /// page i / 6, in slot i % 6.
        /// </summary>
        List<NumberData> allNumbers = new List<NumberData>();
        ColorNumber[] currentNumbers = new ColorNumber[6];
        /// <summary>
        /// -1 means nothing is chosen.
        /// </summary>
        [SerializeField]
        private int currentChosen = -1;
        [SerializeField]
        private int currentPage = 0;

        public NumberData NextNumber
        {
            get
            {
                // Prefers the chosen number while it is unfinished, otherwise the first unfinished
                // one in list order, and returns null once every number is done.
                if (currentChosen != -1)
                {
                    var current = allNumbers.Find(item => item.NumberID.Equals(currentChosen));

                    if (current != null && !current.IsDone)
                    {
                        return current;
                    }
                }

                for (int i = 0; i < allNumbers.Count; i++)
                {
                    if (!allNumbers[i].IsDone)
                    {
                        return allNumbers[i];
                    }
                }

                return null;
            }
        }

        public int CurrentNumber { get => currentChosen; set => currentChosen = value; }

        public void Init(ColorNumber.ChooseNumber chooseNumber)
        {
            this.chooseNumber = chooseNumber;
            currentNumbers = GetComponentsInChildren<ColorNumber>(true);
            ShowNumbers(GetFirstPage());
            // The page shown is the current one, so paging moves on from it.
            currentPage = GetFirstPage();
        }

        private int GetFirstPage()
        {
            for (int i = 0; i < allNumbers.Count; i++)
            {

                if (!allNumbers[i].IsDone)
                {
                    // i / 6 is integer division, so the value is already whole: index 7 gives page
                    // 1 and index 5 gives page 0.
                    return Mathf.CeilToInt(i / 6);
                }
            }

            return 0;
        }

        public void RemoveData()
        {
            allNumbers.Clear();
            CurrentNumber = -1;
            currentNumbers = null;
            currentPage = 0;
        }

        public void AddNumber(int numberID, Color color, bool value)
        {
            var number = new NumberData(numberID, color);
            allNumbers.Add(number);
            // A false value means the number is already finished.
            if (!value)
                number.IsDone = true;
        }

        public void Choose(int number)
        {
            // Only a slot on the visible page can lose its highlight; a chosen number on another
            // page has none shown.
            if (currentChosen != -1)
            {
                for (int i = 0; i < currentNumbers.Length; i++)
                {
                    if (currentNumbers[i].gameObject.activeInHierarchy && currentNumbers[i].NumberID == currentChosen)
                    {
                        currentNumbers[i].NotChosen();
                    }
                }
            }
            var current = allNumbers.Find(item => item.NumberID.Equals(number));
            // A finished or unknown number is never chosen, and currentChosen changes only when
            // the number is on the visible page; choosing one elsewhere keeps the old value.
            if (current != null && !current.IsDone)
            {
                for (int i = 0; i < currentNumbers.Length; i++)
                {
                    if (currentNumbers[i].gameObject.activeInHierarchy && currentNumbers[i].NumberID == number)
                    {
                        currentNumbers[i].Chosen();
                        currentChosen = number;
                    }
                }
            }
        }

        public void ResetNumber(int number)
        {
            var current = allNumbers.Find(item => item.NumberID.Equals(number));
            // Only the flag changes here; unlike NumberNotDone, a visible slot is not redrawn.
            if (current != null && current.IsDone)
            {
                current.IsDone = false;
            }
        }

        public void NumberDone(int number)
        {
            var current = allNumbers.Find(item => item.NumberID.Equals(number));
            if (current != null && !current.IsDone)
            {
                current.IsDone = true;
                for (int i = 0; i < currentNumbers.Length; i++)
                {
                    if (currentNumbers[i].gameObject.activeInHierarchy && currentNumbers[i].NumberID == number)
                    {
                        currentNumbers[i].Done();
                    }
                }
                // After a number is finished, the chosen number is taken from
                // Game.Gameplay.instance, and the page moves to where it sits.
                Choose(Game.Gameplay.instance.CurrentNumber);
                currentChosen = Game.Gameplay.instance.CurrentNumber;

                // If that number is not in the list, IndexOf returns -1, and -1 / 6 is 0 in C#, so
                // page 0 is shown.
                int numberIndex = allNumbers.IndexOf(allNumbers.Find(item => item.NumberID.Equals(currentChosen)));
                currentPage = Mathf.FloorToInt(numberIndex / 6);
                ShowNumbers(currentPage);
            }
        }

        public void NumberNotDone(int number)
        {
            var current = allNumbers.Find(item => item.NumberID.Equals(number));
            if (current != null && current.IsDone)
            {
                current.IsDone = false;
                for (int i = 0; i < currentNumbers.Length; i++)
                {
                    if (currentNumbers[i].gameObject.activeInHierarchy && currentNumbers[i].NumberID == number)
                    {
                        currentNumbers[i].NotDone();
                    }
                }
            }
        }
        public void ShowNumbers(int page)
        {
            // Hiding first means slots beyond a shorter page stay hidden, and reused slots carry
            // no done or chosen state.
            Hide();
            int activator = 0;
            for (int i = page * 6; i < allNumbers.Count; i++)
            {
                // Caps a page at six slots, indexes 0 to 5.
                if (activator > 5)
                    break;

                // Shown first: Init looks up the number label among active children.
                currentNumbers[activator].gameObject.SetActive(true);
                currentNumbers[activator].Init(this.allNumbers[i].NumberID, this.allNumbers[i].Color, this.chooseNumber);
                if (this.allNumbers[i].IsDone)
                {
                    currentNumbers[activator].Done();
                }

                if (this.allNumbers[i].NumberID.Equals(CurrentNumber))
                {
                    currentNumbers[activator].Chosen();
                }
                activator++;
            }
        }

        private void Hide()
        {
            for (int i = 0; i < currentNumbers.Length; i++)
            {
                currentNumbers[i].NotDone();
                currentNumbers[i].NotChosen();
                currentNumbers[i].gameObject.SetActive(false);
            }
        }
        public void NumbersUP()
        {
            if (currentPage > 0)
            {
                currentPage--;
                ShowNumbers(currentPage);
            }
        }

        public void NumbersDown()
        {
            // Moves on only if the next page has at least one entry: with 7 numbers page 0
            // advances (7 <= 7), with 6 it stays.
            if ((currentPage + 1) * 6 + 1 <= allNumbers.Count)
            {
                currentPage++;
                ShowNumbers(currentPage);
            }
        }
    }
}
