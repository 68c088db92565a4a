/*
 * Drives the tutorial controller, its pages and steps, and the colour preset lists directly in
 * this process. Pages and steps are plain GameObjects whose activeSelf flags the assertions read.
 * Steps that need time advance through Engine.Frame. The colour preset lists are shared by id
 * across calls, so state set in one call is seen by the next.
 */
using System.Collections.Generic;
using Assets.HSVPicker;
using ProjectX;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Game.Tests
{
    /// <summary>The tutorial's controller, pages and steps, and the colour presets, in this process.</summary>
    [Collection("in process")]
    public class TutorialTests
    {
        /// <summary>
        /// Makes a page as a child of the parent, with the given number of child steps listed in
        /// order in PageSteps.
        /// </summary>
        static TutorialPage Page(int id, GameObject parent, int steps)
        {
            var page = new GameObject("Page " + id).AddComponent<TutorialPage>();
            page.transform.SetParent(parent.transform);
            page.Id = id;
            page.PageSteps = new List<TutorialStep>();
            for (int i = 0; i < steps; i++)
            {
                var step = new GameObject("Step").AddComponent<TutorialStep>();
                step.transform.SetParent(page.transform);
                page.PageSteps.Add(step);
            }
            return page;
        }

        [Fact]
        public void EnablePageShowsOnlyThatPageAndTutorialIsActiveFollowsItsSteps()
        {
            var tutorial = new GameObject("Tutorial");
            var controller = tutorial.AddComponent<TutorialController>();
            controller.Pages = new List<TutorialPage> { Page(0, tutorial, 2), Page(1, tutorial, 1) };
            Assert.False(controller.TutorialIsActive());

            // Enabling page 1 deactivates page 0, and a page being shown makes the tutorial
            // active.
            controller.EnablePage(1);
            Assert.Same(controller.Pages[1], controller.CurrentPage);
            Assert.False(controller.Pages[0].gameObject.activeSelf);
            Assert.True(controller.TutorialIsActive());

            // An id with no page leaves CurrentPage on page 1 but deactivates it.
            controller.EnablePage(7);
            Assert.Same(controller.Pages[1], controller.CurrentPage);
            Assert.False(controller.Pages[1].gameObject.activeSelf);

            controller.EnablePage(0);
            // Page 0 has two steps: the first NextStep hides step 0 and shows step 1, and the
            // second moves past the last step, which hides the page and ends the tutorial.
            controller.CurrentPage.NextStep();
            Assert.False(controller.CurrentPage.PageSteps[0].gameObject.activeSelf);
            Assert.True(controller.CurrentPage.PageSteps[1].gameObject.activeSelf);
            controller.CurrentPage.NextStep();
            Assert.False(controller.TutorialIsActive());
            Assert.False(controller.CurrentPage.gameObject.activeSelf);

            // The page is reactivated before Reset, which sets the step back to 0 and reactivates
            // that step.
            controller.CurrentPage.gameObject.SetActive(true);
            controller.Reset();
            Assert.Equal(0, controller.CurrentPage.CurrentStep);
            Assert.True(controller.CurrentPage.PageSteps[0].gameObject.activeSelf);
            Assert.True(controller.TutorialIsActive());

            controller.Skip();
            Assert.False(controller.TutorialIsActive());
        }

        [Fact]
        public void AStepFiresItsIdleEventAfterItsTimeAndItsButtonEventOnAClick()
        {
            var step = new GameObject("Step").AddComponent<TutorialStep>();
            var next = new GameObject("Next").AddComponent<Button>();
            step.Objects = new List<Button> { next };
            step.MaxNoActionTime = 0.1f;
            int idle = 0, clicked = 0;
            step.NoActionEvent.AddListener(() => idle++);
            step.ButtonEvent.AddListener(() => clicked++);
            // Turning the step off and on again, after its button and time limit are set, re-runs
            // Unity's enable callbacks with them in place.
            step.gameObject.SetActive(false);
            step.gameObject.SetActive(true);
            // Five frames are not enough for the 0.1 s limit; the idle event fires once, on the
            // sixth frame.
            for (int frame = 0; frame < 5; frame++) Engine.Frame();
            Assert.Equal(0, idle);
            Engine.Frame();
            Assert.Equal(1, idle);

            next.onClick.Invoke();
            Assert.Equal(1, clicked);
            // Once the step is inactive, clicks on its button are no longer counted.
            step.gameObject.SetActive(false);
            next.onClick.Invoke();
            Assert.Equal(1, clicked);
            // Unity destroys objects at the end of a frame, so one more frame finishes the
            // clean-up.
            Object.Destroy(step.gameObject);
            Object.Destroy(next.gameObject);
            Engine.Frame();
        }

        [Fact]
        public void ColorPresetListsAreSharedByIdAndTellTheirListenersOfChanges()
        {
            var list = ColorPresetManager.Get("tests");
            // The same id returns the same list, and the call with no id returns a different list.
            Assert.Same(list, ColorPresetManager.Get("tests"));
            Assert.NotSame(list, ColorPresetManager.Get());
            var told = new List<int>();
            // Records the colour count at each notice: AddColor on the empty "tests" list gives 1,
            // and the three-colour UpdateList gives 3.
            list.OnColorsUpdated += colors => told.Add(colors.Count);
            list.AddColor(Color.white);
            list.UpdateList(new[] { Color.grey, Color.white, Color.grey });
            Assert.Equal(new[] { 1, 3 }, told);
            // The list keeps the order passed to UpdateList, so index 2 is grey.
            Assert.Equal(Color.grey, ColorPresetManager.Get("tests").Colors[2]);
        }
    }
}
