/*
 * Runs one coloring round. It counts how many cells remain for each number, broadcasts the
 * selected number to registered cells, and records every selection on a Stack so it can be undone.
 * Cells register through AddNumberCount and AddSetNumberListener, and SelectNumber lowers a count.
 * When a count reaches zero, the NumbersCount callback NumberIsEmpty moves the selection on, drops
 * the entry and ends the round once no entries remain. BackStep replays the stack backwards to
 * restore cells and counts.
 */
using UI;
using UnityEngine;
using System.Collections.Generic;

namespace Game {
    public class Gameplay : MonoBehaviour {
        /// <summary>
        /// Set by the first Awake only; a later instance leaves it unchanged.
        /// </summary>
        public static Gameplay instance;

        private Stack gameStack;

        [SerializeField]
        private Color32 wrongColor;
        [SerializeField]
        private List<NumbersCount> numbersCount = new List<NumbersCount>();
        [SerializeField]
        private int currentNumber;
        [SerializeField]
        private Color currentColor;

        private event SetNumber setNumber;

        public void AddSetNumberListener(SetNumber setNumber) {
            this.setNumber += setNumber;
        }
        public void RemoveSetNumberListener(SetNumber setNumber) {
            this.setNumber -= setNumber;
        }

        public Stack GameStack {
            get {
                return this.gameStack;
            }
            set {
                this.gameStack = value;
            }
        }

        /// <summary>
        /// A new entry starts at count 1 and is wired to NumberIsEmpty, so the first call for a
        /// number already counts one cell.
        /// </summary>
        public void AddNumberCount(int number) {
            NumbersCount numbers = this.numbersCount.Find(item => item.Number.Equals(number));
            if (numbers != null)
            {
                numbers.Count = numbers.Count + 1;
            }
            else
            {
                numbers = new NumbersCount(number,NumberIsEmpty);
                this.numbersCount.Add(numbers);
            }
        }
        private void RemoveNumber(int number) {
            NumbersCount numbers = this.numbersCount.Find(item => item.Number.Equals(number));    
            if (numbers != null)
            {
                numbers.Count = numbers.Count - 1;
            }
        }
        /// <summary>
        /// Runs from the NumbersCount setter, which fires on every assignment at or below zero. The
        /// Contains check skips an entry already removed. CheckNumberCount runs either way and ends
        /// the round when the list is empty.
        /// </summary>
        private void NumberIsEmpty(int number,NumbersCount numbersCount) {
            if (numbersCount.Count<=0 && this.numbersCount.Contains(numbersCount))
            {
                if (this.numbersCount.Count>0)
                {
                    // The next number is picked before the entry is removed, while the index still
                    // points at it.
                    this.FindNextNumber(this.numbersCount.IndexOf(numbersCount));
                }
                this.numbersCount.Remove(numbersCount);
                GameScene.instance.NumberIsDone(number);
                MainController.instance.PlayEffect(MainController.Music.ColorDone);
            }
            this.CheckNumberCount();
        }
        /// <summary>
        /// Scans forward from the emptied index without wrapping; only when the emptied entry was
        /// last does it scan from the start, skipping it. Example: counts [3,0,2] with id 1 select
        /// the third number, and counts [3,2,0] with id 2 select the first.
        /// </summary>
        private void FindNextNumber(int id) {
            if (this.numbersCount.Count - 1 > id)
            {
                for (int i = id; i < this.numbersCount.Count; i++)
                {
                    if (this.numbersCount[i].Count > 0)
                    {
                        this.CurrentNumber = this.numbersCount[i].Number;
                        return;
                    }
                }
            }
            else
            {
                if (id > 0)
                {
                    for (int i = 0; i < this.numbersCount.Count; i++)
                    {
                        if (id != i && this.numbersCount[i].Count > 0)
                        {
                            this.CurrentNumber = this.numbersCount[i].Number;
                            return;
                        }
                    }
                }
            }
        }
        private void CheckNumberCount() {
            if (this.numbersCount.Count == 0)
            {
                // Round over: the stack saves and is told the game ended, the scene is notified,
                // then all listeners and counts are dropped so a new round starts empty.
                this.gameStack.SaveAll();
                this.gameStack.GameOver();
                GameScene.instance.GameOver();
                this.setNumber = null;
                this.numbersCount = new List<NumbersCount>();
            }
        }

        public void Reset() {
            this.setNumber = null;
            this.numbersCount = new List<NumbersCount>();
        }

        public Color32 WrongColor {
            get {
                return this.wrongColor;
            }
        }
        /// <summary>
        /// Вызывает метод передачи номера всем закрепленным за ней рабочим объектам
        /// </summary>
        public int CurrentNumber {
            get {
                return this.currentNumber;
            }
            set {
                this.currentNumber = value;
                if (this.setNumber != null)
                {
                    this.setNumber(this.currentNumber);
                }
            }
        }
        public Color CurrentColor {
            get {
                return this.currentColor;
            }
            set {
                this.currentColor = value;
            }
        }

        void Awake() {
            if (Gameplay.instance == null)
            {
                Gameplay.instance = this;
            }
        }

        public void DeleteNumber(Number number) {
            this.RemoveSetNumberListener(number.SetChosen);
        }
        /// <summary>
        /// Step is raised on the first selection and cleared by Update when the left mouse button
        /// is released. A state of true means the cell took its number, so its count drops; the
        /// entry is pushed either way so BackStep can undo it.
        /// </summary>
        public void SelectNumber(Number instance, int number,bool state) {
            if(!this.gameStack.Step)
            {
                this.gameStack.Step = true;
            }
            if (state)
            {
                this.RemoveNumber(number);
            }
            this.gameStack.Push = new Stack.StackState(instance, state, number);
        }

        void Update() {
            if (Input.GetKeyUp(KeyCode.Mouse0)&& this.gameStack.Step)
            {
                this.gameStack.Step = false;
            }
        }

        /// <summary>
        /// Pops until the stack reports zero entries. A cell that took its number is re-subscribed,
        /// gets back its sprite from Resources "numbers/&lt;n&gt;" and a white color, and has its
        /// count restored. Any other cell just returns to white; both kinds become active again.
        /// </summary>
        public void BackStep() {
            while(this.gameStack.Count>0)
            {
                Stack.StackState stack = this.gameStack.Pop;
                if(stack!=null)
                {
                    if (stack.State)
                    {
                        this.AddSetNumberListener(stack.Instance.SetChosen);
                        Sprite number = Resources.Load<Sprite>("numbers/" + stack.Number);
                        stack.Instance.InitImage(number);
                        stack.Instance.ChangeColor(Color.white);
                        this.AddNumberCount(stack.Number);
                        GameScene.instance.CheckNumber(stack.Number);
                        stack.Instance.IsOn = true;
                    }
                    else
                    {
                        stack.Instance.ChangeColor(Color.white);
                        stack.Instance.IsOn = true;
                    }
                }
            }
        }

        public delegate void SetNumber(int number);
    }
}
