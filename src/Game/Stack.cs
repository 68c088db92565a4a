/*
 * Records painted-cell actions for an artwork, writes them into a pixel array in batches, and
 * saves that array as a PNG while moving the art's state along. Push adds an entry, and a correct
 * entry removes its palette color from the cell instance. Setting Step to true marks the current
 * count; setting it false writes that many of the oldest entries into the pixels, and every ten
 * written entries trigger Save. SaveAll writes all remaining entries and saves once; GameOver
 * deletes the file and marks the art Done. Palette colors must be registered with AddColor before
 * pushing, because an entry's Number is a 1-based index into them.
 */
using UI;
using System;
using System.IO;
using System.Collections.Generic;
using UnityEngine;

namespace Game
{
    /// <summary>
    /// Holds painted-cell entries in order. Oldest takes the oldest entry and Pop the newest.
    /// Entries are written into the pixel array and saved as a PNG at path + name, so path must
    /// end with a separator.
    /// </summary>
    public class Stack
    {
        /// <summary>
        /// One action: Instance is the cell, State is whether it was painted correctly, and Number
        /// is the 1-based palette number.
        /// </summary>
        public class StackState
        {
            private Number instance;
            private bool state;
            private int number;

            public Number Instance { get => instance; }
            public bool State { get => state; }
            public int Number { get => number; }

            public StackState(Number instance, bool state, int number)
            {
                this.instance = instance;
                this.state = state;
                this.number = number;
            }
        }
        /// <summary>
        /// Groups pixel indexes under one number; Add ignores an index that is already present.
        /// </summary>
        public class ColorsID
        {
            private int number;
            private List<int> ids;
            public int Number { get => number; }
            public List<int> IDs { get => ids; }
            public void Add(int id) { if (!ids.Contains(id)) ids.Add(id); }
            public ColorsID(int number)
            {
                this.number = number;
                ids = new List<int>();
            }
        }
        /// <summary>
        /// Number of live entries in states; slots at or past count are unused.
        /// </summary>
        private int count;
        private StackState[] states;
        private Color[] colors;
        private Texture2D texture;
        private string path;
        private string name;
        private Art art;
        private int changedAmount;
        private bool step;
        private int lastStepCount;

        private List<Color> colorNumbers = new List<Color>();
        private List<ColorsID> ids = new List<ColorsID>();
        public int Count
        {
            get
            {
                return count;
            }
        }
        private int Capacity
        {
            get
            {
                return states.Length;
            }
            // Never shrinks below count; on a real change it reallocates and copies the first
            // count entries, e.g. count 4 and capacity 4 grow to 8.
            set
            {
                if (value < count)
                {
                    value = count;
                }

                if (value != states.Length)
                {
                    StackState[] destinationStates = new StackState[value];
                    Array.Copy(states, 0, destinationStates, 0, count);
                    states = destinationStates;
                }
            }
        }
        /// <summary>
        /// Removes and returns the entry at index 0, or null when empty.
        /// </summary>
        private StackState Oldest
        {
            get
            {
                if (count > 0)
                {
                    StackState result = states[0];
                    Remove();
                    return result;
                }
                return null;
            }
        }

        /// <summary>
        /// Write-only: assigning an entry pushes it.
        /// </summary>
        public StackState Push { set => Add(value); }

        public StackState Pop
        {
            get
            {
                if (count > 0)
                {
                    StackState result = states[count - 1];
                    RemoveLast();
                    return result;
                }
                return null;
            }
        }

        private void Add(StackState state)
        {
            // StackState does not override Equals, so this skips only the very same entry object
            // pushed twice.
            if (InStack(state)) return;
            if (count == Capacity)
            {
                // Doubles the capacity when full.
                Capacity = count * 2;
            }
            states[count] = state;
            // A correct entry removes the color at Number - 1 from the cell at push time, not when
            // it is written to pixels.
            if (state.State) state.Instance.Remove(colorNumbers[state.Number - 1]);
            count++;
        }
        private bool InStack(StackState state)
        {
            if (count == 0) return false;
            for (int i = 0; i < count; i++)
            {
                if(states[i].Equals(state))
                {
                    return true;
                }
            }
            return false;
        }
        /// <summary>
        /// Rebuilds the array without the first entry, keeping capacity: with count 3, states[1]
        /// and states[2] move to slots 0 and 1 and count becomes 2.
        /// </summary>
        private void Remove()
        {
            List<StackState> newStates = new List<StackState>();
            for (int i = count, j = 1; j < i; j++)
            {
                newStates.Add(states[j]);
            }
            count--;
            states = new StackState[Capacity];
            newStates.CopyTo(0, states, 0, count);
        }
        /// <summary>
        /// Rebuilds the array with every entry but the last, keeping capacity.
        /// </summary>
        private void RemoveLast()
        {
            List<StackState> newStates = new List<StackState>();
            for (int i = count, j = 0; j < i - 1; j++)
            {
                newStates.Add(states[j]);
            }
            count--;
            states = new StackState[Capacity];
            newStates.CopyTo(0, states, 0, count);
        }
        private int ChangedAmount
        {
            get => changedAmount;
            // Each tenth change saves and resets the counter: going from 9 to 10 calls Save and
            // sets the counter back to 0.
            set
            {
                changedAmount = value;
                if (changedAmount >= 10)
                {
                    Save();
                    changedAmount = 0;
                }
            }
        }

        public void AddID(int number, int id)
        {
            ColorsID tempID = ids.Find(item => item.Number.Equals(number));
            if (tempID != null)
            {
                tempID.Add(id);
                return;
            }
            tempID = new ColorsID(number);
            tempID.Add(id);
            ids.Add(tempID);
        }
        /// <summary>
        /// Paints each group's pixel indexes one gray, for 1 to 32 groups only. Groups start at 90
        /// and step by 130 / groups, using integer division, at alpha 150: 4 groups give step 32
        /// and grays 90, 122, 154, 186. With 32 groups the step is 4, so the last gray is 214,
        /// which still fits in a byte.
        /// </summary>
        public void SetColorArray()
        {
            if (ids.Count <= 32 && ids.Count > 0)
            {
                byte v = (byte)Mathf.CeilToInt(130 / ids.Count);
                Color32 c = new Color32(90, 90, 90, 150);
                for (int i = 0; i < ids.Count; i++)
                {
                    for (int j = 0; j < ids[i].IDs.Count; j++)
                    {
                        colors[ids[i].IDs[j]] = c;
                    }
                    byte next = (byte)(c.r + v);
                    c = new Color32(next, next, next, 150);
                }
            }
        }

        /// <summary>
        /// Without a texture, a blank width by height texture and a default color array are made;
        /// with one, its pixels become the working array.
        /// </summary>
        public Stack(Texture2D texture, int width, int height, string path, string name, Art art, int capacity = 4)
        {
            states = new StackState[capacity];
            if (texture == null)
            {
                this.texture = new Texture2D(width, height);
                colors = new Color[width * height];
            }
            else
            {
                this.texture = texture;
                colors = this.texture.GetPixels();
            }
            this.path = path;
            this.name = name;
            this.art = art;

            // No saved file yet: a not-started piece becomes in progress and a finished one
            // becomes restarted, and the profile is saved so the change persists.
            if (!File.Exists(path + name))
            {
                if (art.State.Equals(ArtState.NotStarted))
                {
                    art.State = ArtState.InProgress;
                }
                else if (art.State.Equals(ArtState.Done))
                {
                    art.State = ArtState.Restart;
                }
                GameScene.instance.SaveProfile();
            }
        }
        public void AddColor(Color color) { if (!colorNumbers.Contains(color)) colorNumbers.Add(color); }
        public bool Step
        {
            get => step;
            // True records the current count; false writes out that many oldest entries, but only
            // if entries were added since and the mark was above zero. For example, true at count
            // 5 and three pushes reaching 8, then false, writes the 5 oldest.
            set
            {
                step = value;
                if (step) lastStepCount = count;
                if (!step && lastStepCount < count && lastStepCount > 0) SaveStep();
            }
        }
        private void SaveStep()
        {
            for (int i = 0; i < lastStepCount; i++)
            {
                StackState state = Oldest;
                if (state == null) break;
                if (state.State)
                {
                    // An index error from a bad Number or ColorID is logged and that entry is
                    // skipped; it still counts as a change below.
                    try
                    {
                        colors[state.Instance.ColorID] = colorNumbers[state.Number - 1];
                    }
                    catch (Exception e)
                    {
                        Debug.Log(e.Message + " - " + state.Instance.ColorID + " - " + (state.Number - 1));
                    }
                }
                else
                {
                    // A wrong entry paints its pixel with the gameplay wrong color.
                    colors[state.Instance.ColorID] = Gameplay.instance.WrongColor;
                }
                ChangedAmount++;
            }
        }
        private void Save()
        {
            // Pushes the working pixels into the texture before encoding, so the PNG matches the
            // latest changes.
            texture.SetPixels(colors);
            texture.Apply();
            byte[] data = texture.EncodeToPNG();
            if (!Directory.Exists(path))
            {
                Directory.CreateDirectory(path);
            }
            // Same state move as in the constructor, done before the first write of the file.
            if (!File.Exists(path + name))
            {
                if (art.State.Equals(ArtState.NotStarted))
                {
                    art.State = ArtState.InProgress;
                }
                else if (art.State.Equals(ArtState.Done))
                {
                    art.State = ArtState.Restart;
                    Debug.Log(art.State);
                }
                GameScene.instance.SaveProfile();
            }
            File.WriteAllBytes(path + name, data);
        }
        /// <summary>
        /// Empties the whole stack without going through ChangedAmount, then saves exactly once.
        /// </summary>
        public void SaveAll()
        {
            while (count > 0)
            {
                StackState state = Oldest;
                if (state == null) break;
                if (state.State)
                {
                    try
                    {
                        colors[state.Instance.ColorID] = colorNumbers[state.Number - 1];
                    }
                    catch (Exception e)
                    {
                        Debug.Log(e.Message + " - " + state.Instance.ColorID + " - " + (state.Number - 1));
                    }
                }
                else
                {
                    colors[state.Instance.ColorID] = Gameplay.instance.WrongColor;
                }
            }
            Save();
        }
        public void GameOver()
        {
            // Only an existing save marks the art Done and deletes the file, so a later Stack for
            // this art finds no file and sets Done to Restart.
            if (File.Exists(path + name))
            {
                art.State = ArtState.Done;
                File.Delete(path + name);
            }
        }
    }
}
