/*
 * Runs a guided tour of tooltips attached to views. A single shared instance means every page adds
 * to and advances the same ordered step list. Pages register views with AddNewStep or AddNewSteps,
 * and AskForDemo asks the user and, in its dialog callback, stores the answer and calls
 * NextTooltip. DismissTooltip hides the current view's tooltip and triggers the step that follows
 * it in list order. Settings.ShouldShowWalkthrough and LastTooltipHasBeenShown gate showing and
 * dismissing, while EmptySteps and RestoreLastTooltipWasShown reset the tour.
 */
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using QuasaNex.Mobile.Effects;
using QuasaNex.Mobile.Helpers;
using QuasaNex.Mobile.Models.Dtos.Walthrough;
using Xamarin.Forms;
using Xamarin.Forms.Internals;

namespace QuasaNex.Mobile.Services
{
    public sealed class WalkthroughService
    {
        /// <summary>
        /// Steps are kept in insertion order; TriggerNext walks this order, while NextTooltip sorts
        /// by each step's Index.
        /// </summary>
        private List<TooltipDto> tooltipCollection;
        private TranslateExtension translateService;

        DialogService dialogService;

        /// <summary>
        /// Eagerly created, and the constructor is private, so all callers share one step list and
        /// one set of flags.
        /// </summary>
        private static readonly WalkthroughService _instance = new WalkthroughService();
        public static WalkthroughService Instance
        {
            get
            {
                return _instance;
            }
        }

        /// <summary>
        /// Once true, DismissTooltip and NextTooltip return immediately until
        /// RestoreLastTooltipWasShown clears it.
        /// </summary>
        public bool LastTooltipHasBeenShown { get; private set; }

        #region Constructors       
        private WalkthroughService()
        {
            tooltipCollection = new List<TooltipDto>();
            translateService = new TranslateExtension();
            dialogService = new DialogService();
        }
        #endregion
        /// <summary>
        /// Determines whether this instance has steps.
        /// </summary>
        /// <returns>
        ///   <c>true</c> if this instance has steps; otherwise, <c>false</c>.
        /// </returns>
        public bool HasSteps => tooltipCollection.Any();
        /// <summary>
        /// Restores the last tooltip was shown.
        /// </summary>
        public void RestoreLastTooltipWasShown()
        {
            LastTooltipHasBeenShown = false;
        }
        /// <summary>
        /// Empties the steps.
        /// </summary>
        public void EmptySteps()
        {
            // Turning HasTooltip off and then back on cycles each view's tooltip and leaves the
            // flag true.
            tooltipCollection.ForEach(c =>
            {
                TooltipEffect.SetHasTooltip(c.Element, false);
                TooltipEffect.SetHasTooltip(c.Element, true);

            });
            // Clearing happens after the cycling, so every registered view is reset before it
            // leaves the tour.
            tooltipCollection.Clear();
        }
        /// <summary>
        /// Adds the new step.
        /// </summary>
        /// <param name="element">The element.</param>
        public void AddNewStep(View element)
        {

            // Returns early when any existing step's Equals accepts the view.
            if (tooltipCollection.Any(t => t.Equals(element)))
            {
                return;
            }
            // The Index is the count plus one, so three views added in turn get indices 1, 2 and
            // 3.
            tooltipCollection.Add(new TooltipDto(tooltipCollection.Count + 1, element));

        }
        /// <summary>
        /// Adds the new steps.
        /// </summary>
        /// <param name="elements">The elements.</param>
        public void AddNewSteps(params View[] elements)
        {
            // Views are added in argument order, which fixes their tour order.
            elements.ForEach(e => AddNewStep(e));
        }
        /// <summary>
        /// Dissmisses all.
        /// </summary>
        public void DissmissAll()
        {
            // Same cycling as EmptySteps, but the steps stay registered.
            tooltipCollection.ForEach(c =>
            {
                TooltipEffect.SetHasTooltip(c.Element, false);
                TooltipEffect.SetHasTooltip(c.Element, true);

            });
        }
        /// <summary>
        /// Dismisses the tooltip.
        /// </summary>
        /// <param name="currentElement">The current element.</param>
        /// <param name="triggerNextElement">if set to <c>true</c> [trigger next element].</param>
        /// <param name="isLastTooltip">if set to <c>true</c> [is last tooltip].</param>
        /// <param name="needDissmisAll">if set to <c>true</c> every shown tooltip is dismissed first.</param>
        /// <param name="removeStep">if set to <c>true</c> the element's step leaves the tour.</param>
        public void DismissTooltip(View currentElement, bool triggerNextElement = true, bool isLastTooltip = false, bool needDissmisAll = false, bool removeStep = false)
        {
            if (!Settings.ShouldShowWalkthrough || LastTooltipHasBeenShown)
            {
                return;
            }
            if (needDissmisAll)
            {
                DissmissAll();
            }
            // A view that was never registered leaves the tour untouched.
            var current = tooltipCollection.FirstOrDefault(e => e.Element.Equals(currentElement));
            if (current == null)
            {
                return;
            }
            // Set before the dismissal so that later calls are blocked once the last tooltip is
            // passed.
            LastTooltipHasBeenShown = isLastTooltip;
            // Only views whose tooltip is enabled get cycled.
            if (TooltipEffect.GetHasTooltip(current.Element))
            {
                TooltipEffect.SetHasTooltip(current.Element, false);
                TooltipEffect.SetHasTooltip(current.Element, true);

            }
            // The list is non-empty here because current was found, so Last() has an element. When
            // current is the last entry, nothing follows it.
            if (triggerNextElement && !tooltipCollection.Last().Equals(current))
            {
                TriggerNext(current);
            }
            if (removeStep)
            {
                // Removal comes after TriggerNext, so IndexOf still finds current there.
                tooltipCollection.Remove(current);
            }
        }

        private void TriggerNext(TooltipDto current)
        {
            var index = tooltipCollection.IndexOf(current);
            index = index + 1;
            // In range because the caller already checked that current is not the last entry.
            TooltipDto next = tooltipCollection[index];
            if (next != null)
            {
                // Only an unshown step whose view has HasTooltip set is triggered and then marked
                // shown.
                if (!next.HasBeenShown)
                {
                    if(TooltipEffect.GetHasTooltip(next.Element))
                    {
                        TooltipEffect.SetShouldTriggerTooltip(next.Element, true);
                        next.HasBeenShown = true;
                    }
                }
            }
        }
        /// <summary>
        /// Nexts the tooltip.
        /// </summary>
        public void NextTooltip()
        {
            if (!Settings.ShouldShowWalkthrough || LastTooltipHasBeenShown)
            {
                return;
            }
            // Picks the unshown step with the lowest Index; for example, with step 1 shown and
            // steps 2 and 3 not, it picks 2. If that view's HasTooltip is false, the step stays
            // unshown and is picked again on the next call.
            var current = tooltipCollection.Where(c => !c.HasBeenShown).OrderBy(c => c.Index).FirstOrDefault();
            if (current != null)
            {
                if(TooltipEffect.GetHasTooltip(current.Element))
                {
                    TooltipEffect.SetShouldTriggerTooltip(current.Element, true);
                    current.HasBeenShown = true;
                }
                
            }
        }

        /// <summary>
        /// Asks for demo.
        /// </summary>
        /// <returns></returns>
        public async Task AskForDemo()
        {
            if (!Settings.ShouldAskForDemo)
            {
                return;
            }
            // No prompt is shown when the tour is finished or has no steps.
            if (LastTooltipHasBeenShown || !HasSteps)
            {
                return;
            }
            // The callback copies the dialog answer into ShouldShowWalkthrough and then calls
            // NextTooltip, which does nothing when that answer is false.
            bool result = await dialogService.ShowMessage(translateService.ProvideValue("DemoRequest").ToString()
                , translateService.ProvideValue("Welcome").ToString()
                , translateService.ProvideValue("Sure").ToString(), translateService.ProvideValue("DontShowThisMessageAgain").ToString(), (response) =>
                 {
                     Settings.ShouldShowWalkthrough = response;
                     NextTooltip();
                 });

            // A false result stops future prompts and shows a tip message instead.
            if (!result)
            {
                Settings.ShouldAskForDemo = false;
                await dialogService.ShowMessageBox(translateService.ProvideValue("TooltipRememberMessage").ToString(), translateService.ProvideValue("Tip").ToString());
            }
        }
    }
}
