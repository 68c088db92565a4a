/*
 * Hands out shared, named preset color lists, creating each on first request and keeping it in a
 * static dictionary, so every caller asking for the same id gets the same list object. A list
 * raises OnColorsUpdated with its live Colors list after each add or full replacement, so
 * listeners can redraw from it.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;

namespace Assets.HSVPicker
{
    public static class ColorPresetManager
    {
        private static Dictionary<string, ColorPresetList> _presets = new Dictionary<string, ColorPresetList>();

        /// <summary>
        /// Looks up the id, and on a miss creates an empty list and stores it before returning, so
        /// later calls reuse it.
        /// </summary>
        public static ColorPresetList Get(string listId = "default")
        {
            ColorPresetList list;
            if (!_presets.TryGetValue(listId, out list))
            {
                list = new ColorPresetList(listId);
                _presets.Add(listId, list);
            }
            return list;
        }
    }


    public class ColorPresetList
    {
        public string ListId { get; private set; }
        public List<Color> Colors { get; private set; }

        public event UnityAction<List<Color>> OnColorsUpdated;

        /// <summary>
        /// A passed list is kept as is rather than copied; null gives a new empty list.
        /// </summary>
        public ColorPresetList(string listId, List<Color> colors = null)
        {
            if (colors == null)
                colors = new List<Color>();

            Colors = colors;
            ListId = listId;
        }

        public void AddColor(Color color)
        {
            Colors.Add(color);
            if (OnColorsUpdated != null)
                OnColorsUpdated(Colors);
        }

        /// <summary>
        /// Replaces the contents in place, keeping the same list object that listeners already
        /// hold.
        /// </summary>
        public void UpdateList(IEnumerable<Color> colors)
        {
            Colors.Clear();
            Colors.AddRange(colors);

            if (OnColorsUpdated != null)
                OnColorsUpdated(Colors);
        }
    }
}
