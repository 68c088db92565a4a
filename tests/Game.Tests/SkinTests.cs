/*
 * Checks the skin pictures, button states, pulsing, localised labels and the exit dialog. Some
 * tests run the Player through Start and split what it prints at each "scene " so each `show` gets
 * one piece; the others build components on bare GameObjects in this process. Pictures are written
 * as letter rows, and a dump reports a picture as [width x height]. Being in the "in process"
 * collection keeps these tests from running in parallel with the other tests in that collection.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using ProjectX;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Game.Tests
{
    /// <summary>Localisation, skins, button states and exit.</summary>
    [Collection("in process")]
    public class SkinTests
    {
        [Fact]
        public void SkinsFromGameUIReplaceTheButtonStatesTheBackgroundAndTheCursor()
        {
            using var game = new Start(ownData: true);
            // Each picture is one row of state + 5 letters, so play_0 is [5x1], play_1 [6x1],
            // play_2 [7x1] and play_3 [8x1]; the assertions below read play_0 as the normal
            // picture and play_1 as the hover picture.
            for (int state = 0; state < 4; state++) game.Picture($"GameUI/play_{state}.png", new string('a', state + 5));
            // Two letters wide and three rows tall, so the cursor is reported as [2x3].
            game.Picture("GameUI/cursor.png", "ab", "ba", "ab");
            // Seven rows of 24 letters, reported as [24x7].
            game.Picture("GameUI/background.png", Enumerable.Repeat(new string('a', 24), 7).ToArray());
            // The creation commands print no scene, so shown[0] holds whatever came before the
            // first dump and shown[1] to shown[5] hold the five `show` outputs in order.
            string[] shown = Regex.Split(game.Run(Start.FirstProfile.Concat(new[] { "show Title/Play", "hover Title/Play", "show Title/Play",
                "leave Title/Play", "show Title/Play", "show Title/Exit", "show Title/Background" }).ToArray()), "(?=scene )");
            Assert.StartsWith("scene FirstScene | music Title playing 0.50 | effect ButtonOrTogglePush 0.50 | cursor [2x3]", shown[1]);
            Assert.Contains("Play image [5x1]", shown[1]);
            // While hovered, the dump shows play_1, the six-letter picture.
            Assert.Contains("Play image [6x1]", shown[2]);
            Assert.Contains("Play image [5x1]", shown[3]);
            // Exit has no GameUI picture, so it keeps its shipped sprite, printed with its name
            // and 4x4 size.
            Assert.Contains("Exit image normal[4x4]", shown[4]);
            Assert.Contains("Background image [24x7]", shown[5]);
        }

        /// <summary>
        /// Builds a button with four distinct 1x1 sprites, so that Assert.Same can tell which state
        /// sprite the Image holds.
        /// </summary>
        static ButtonState Button()
        {
            var go = new GameObject("Button");
            go.AddComponent<Image>();
            go.AddComponent<Button>();
            var state = go.AddComponent<ButtonState>();
            state.Normal = Sprite.Create(new Texture2D(1, 1), new Rect(0, 0, 1, 1), Vector2.zero, 1);
            state.Hover = Sprite.Create(new Texture2D(1, 1) { name = "hover" }, new Rect(0, 0, 1, 1), Vector2.zero, 1);
            state.Pressed = Sprite.Create(new Texture2D(1, 1), new Rect(0, 0, 1, 1), Vector2.zero, 1);
            state.Disable = Sprite.Create(new Texture2D(1, 1), new Rect(0, 0, 1, 1), Vector2.zero, 1);
            return state;
        }

        [Fact]
        public void AButtonStateFollowsThePointerUntilItIsDisabled()
        {
            var state = Button();
            Sprite Shown() => state.ButtonImage.sprite;
            state.OnPointerEnter(null);
            Assert.Same(state.Hover, Shown());
            state.OnPointerDown(null);
            Assert.Same(state.Pressed, Shown());
            // Leaving and re-entering while held keeps the pressed sprite; only releasing brings
            // hover back.
            state.OnPointerExit(null);
            state.OnPointerEnter(null);
            Assert.Same(state.Pressed, Shown());
            state.OnPointerUp(null);
            Assert.Same(state.Hover, Shown());
            // A press and release made after the pointer has left end on the normal sprite, not
            // the hover sprite.
            state.OnPointerExit(null);
            state.OnPointerDown(null);
            state.OnPointerUp(null);
            Assert.Same(state.Normal, Shown());

            // Once disabled, pointer events no longer change the sprite, which stays on Disable.
            state.Disabled();
            Assert.False(state.CurrentButton.interactable);
            state.OnPointerEnter(null);
            state.OnPointerDown(null);
            Assert.Same(state.Disable, Shown());
            // Enabling returns to Normal even though the last event was a pointer enter.
            state.Enabled();
            Assert.True(state.CurrentButton.interactable);
            Assert.Same(state.Normal, Shown());
        }

        [Fact]
        public void PulsateSwingsTheScaleBetweenOneAndOnePointOne()
        {
            var state = Button();
            // The coroutine is stepped by hand, one MoveNext per simulated frame, and the x scale
            // is read after each step.
            var pulse = state.Pulsate();
            var scales = new List<float>();
            for (int frame = 0; frame < 40; frame++)
            {
                pulse.MoveNext();
                scales.Add(state.transform.localScale.x);
            }
            // IndexOf finds the first peak; the smallest scale after it must come back to 1, to
            // four decimal places.
            int top = scales.IndexOf(scales.Max());
            Assert.Equal(1.1f, scales[top], 4);
            Assert.Equal(1f, scales.Skip(top).Min(), 4);
            // The scale is already above 1 after the first step and still above 1 after the 40th.
            Assert.True(scales[39] > 1f && scales[0] > 1f);
        }

        [Fact]
        public void LabelsShowTheLocalisedTextUpperCasedOnRequestAndUnknownKeysShowThemselves()
        {
            // The static Texts dictionary is replaced outright, so every label in this process
            // reads from these two entries.
            Localizator.Texts = new Dictionary<string, string> { ["play"] = "Play", ["score"] = "Score: #. Best: #" };
            var label = new GameObject("Label").AddComponent<TextMeshProUGUI>();
            var module = label.gameObject.AddComponent<LocalizationModule>();
            module.LocalizableText = label;
            module.Key = "play";
            module.LocalizeText();
            Assert.Equal("Play", label.text);
            module.ToUpper = true;
            module.LocalizeText();
            Assert.Equal("PLAY", label.text);
            // An unknown key shows the key itself; ToUpper is still set, so it comes out as
            // MISSING_KEY.
            module.Key = "missing_key";
            module.LocalizeText();
            Assert.Equal("MISSING_KEY", label.text);
            // Each "#" becomes "3", and the expected text drops the full stop that followed the
            // first "#".
            Assert.Equal("Score: 3 Best: 3", Localizator.GetRegexText("score", "#", "3"));
        }

        [Fact]
        public void ExitAsksFirstAndYesQuits()
        {
            using var game = new Start();
            // After Yes the Player quits, so the last `show` prints nothing.
            string[] shown = Regex.Split(game.Run(Start.FirstProfile.Concat(new[] { "click Title/Exit", "show Exit Panel", "click Exit Panel/No", "show",
                "click Title/Exit", "click Exit Panel/Yes", "show" }).ToArray()), "(?=scene )");
            Assert.Contains("0 Exit Panel", shown[1]);
            Assert.DoesNotContain("Exit Panel", shown[2]);
            // shown[0] plus the two dumps make three pieces, which proves that no dump followed
            // the Yes.
            Assert.Equal(3, shown.Length);
        }
    }
}
