/*
 * Counts the cells still to paint for one number and reports through a callback when the count
 * falls to zero or below.
 */
using UnityEngine;

namespace Game {
    [System.Serializable]
    public class NumbersCount {
        [SerializeField]
        private int number;
        [SerializeField]
        private int count;

        public NumbersCount(int number, NumbersEmpty isEmpty) {
            this.number = number;
            this.isEmpty = isEmpty;
            // Starts at 1 because an entry is created for the first cell registered with its
            // number.
            this.count = 1;
        }
        /// <summary>
        /// Событие в котоом следит за каунтом, если он равен 0 то вызываерт ивент
        /// </summary>
        private event NumbersEmpty isEmpty;

        public int Number {
            get {
                return this.number;
            }
        }
        /// <summary>
        /// Количество объектов с таким номером 
        /// </summary>
        public int Count {
            get {
                return this.count;
            }
            set {
                this.count = value;
                // Fires on every assignment at or below zero, not only when the count first
                // crosses, so the listener must tolerate repeats.
                if (this.count <= 0)
                {
                    if (this.isEmpty != null)
                    {
                        this.isEmpty(this.number,this);
                    }
                }
            }
        }

        public delegate void NumbersEmpty(int number,NumbersCount instance);
    }
}
