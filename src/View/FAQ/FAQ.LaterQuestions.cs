/*
 * Handles taps on FAQ entries 13 through 20 so that each entry's answer panel opens or closes like
 * an accordion. Every handler uses its own panel's IsVisible as the only record of whether the
 * entry is open. It then switches that entry's header icon between the "minus" and "plus_white"
 * image names, which Xamarin.Forms converts from string to image source. On opening, the handler
 * also sets the icons of the other twenty entries (the unnumbered one plus 1 to 20 minus itself)
 * back to "plus_white". After either branch a shared block hides every other panel, so at most one
 * of these twenty-one panels is visible when a handler returns.
 */
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace HRMS.View.FAQ
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class FAQ : ContentPage
    {


        /// <summary>
        /// Toggles entry 13. Example: with entry 15 open, a tap here finds FAQStack13 hidden and
        /// takes the else branch. That branch shows FAQStack13, sets Expnd_FAQImg13 to "minus" and
        /// sets Expnd_FAQImg15 back to "plus_white", and the block after the if then hides
        /// FAQStack15. A second tap takes the first branch, so every panel ends up hidden.
        /// </summary>
        private void FAQ_StackTap13_Tapped(object sender, EventArgs e)
        {
            // The panel's visibility is the entry's open or closed state, and each branch sets the
            // icon to match the state it leaves behind.
            if (FAQStack13.IsVisible)
            {
                Expnd_FAQImg13.Source = "plus_white";
                FAQStack13.IsVisible = false;
            }
            else
            {
                // Opening path: this entry switches to "minus" and becomes visible first, then
                // every other icon is reset. That way no other entry keeps a "minus" beside a
                // panel the block below is about to hide.
                Expnd_FAQImg13.Source = "minus";
                FAQStack13.IsVisible = true;
                // Expnd_FAQImg is the unnumbered icon and pairs with FAQStack, which the block
                // below hides along with the numbered panels.
                Expnd_FAQImg.Source = "plus_white";
                Expnd_FAQImg1.Source = "plus_white";
                Expnd_FAQImg2.Source = "plus_white";
                Expnd_FAQImg3.Source = "plus_white";
                Expnd_FAQImg4.Source = "plus_white";
                Expnd_FAQImg5.Source = "plus_white";
                Expnd_FAQImg6.Source = "plus_white";
                Expnd_FAQImg7.Source = "plus_white";
                Expnd_FAQImg8.Source = "plus_white";
                Expnd_FAQImg9.Source = "plus_white";
                Expnd_FAQImg10.Source = "plus_white";
                Expnd_FAQImg11.Source = "plus_white";
                Expnd_FAQImg12.Source = "plus_white";
                Expnd_FAQImg14.Source = "plus_white";
                Expnd_FAQImg15.Source = "plus_white";
                Expnd_FAQImg16.Source = "plus_white";
                Expnd_FAQImg17.Source = "plus_white";
                Expnd_FAQImg18.Source = "plus_white";
                Expnd_FAQImg19.Source = "plus_white";
                Expnd_FAQImg20.Source = "plus_white";
            }

            // This block runs on both branches. It covers FAQStack and FAQStack1 to FAQStack20
            // except FAQStack13, which is what keeps the panel just opened visible; putting
            // FAQStack13 here would close it again in the same tap. On the closing branch the
            // other icons are left as they were, and only their panels are hidden.
            FAQStack1.IsVisible = false;
            FAQStack2.IsVisible = false;
            FAQStack3.IsVisible = false;
            FAQStack4.IsVisible = false;
            FAQStack5.IsVisible = false;
            FAQStack6.IsVisible = false;
            FAQStack7.IsVisible = false;
            FAQStack8.IsVisible = false;
            FAQStack9.IsVisible = false;
            FAQStack10.IsVisible = false;
            FAQStack11.IsVisible = false;
            FAQStack12.IsVisible = false;
            // FAQStack sits in the slot where FAQStack13 would fall in this sequence.
            FAQStack.IsVisible = false;
            FAQStack14.IsVisible = false;
            FAQStack15.IsVisible = false;
            FAQStack16.IsVisible = false;
            FAQStack17.IsVisible = false;
            FAQStack18.IsVisible = false;
            FAQStack19.IsVisible = false;
            FAQStack20.IsVisible = false;
        }

        /// <summary>
        /// Same toggle for entry 14, with Expnd_FAQImg14 and FAQStack14 as its own icon and panel.
        /// From handler to handler, only the names left out of the icon list and the hide list
        /// change.
        /// </summary>
        private void FAQ_StackTap14_Tapped(object sender, EventArgs e)
        {
            // If FAQStack14 is already open, the tap collapses it and restores the plus icon, and
            // nothing else in this branch changes any icon.
            if (FAQStack14.IsVisible)
            {
                Expnd_FAQImg14.Source = "plus_white";
                FAQStack14.IsVisible = false;
            }
            else
            {
                Expnd_FAQImg14.Source = "minus";
                FAQStack14.IsVisible = true;
                // Resets the twenty icons other than Expnd_FAQImg14, Expnd_FAQImg13 included.
                // Moving straight from entry 13 to entry 14 therefore leaves only entry 14 marked
                // open.
                Expnd_FAQImg.Source = "plus_white";
                Expnd_FAQImg1.Source = "plus_white";
                Expnd_FAQImg2.Source = "plus_white";
                Expnd_FAQImg3.Source = "plus_white";
                Expnd_FAQImg4.Source = "plus_white";
                Expnd_FAQImg5.Source = "plus_white";
                Expnd_FAQImg6.Source = "plus_white";
                Expnd_FAQImg7.Source = "plus_white";
                Expnd_FAQImg8.Source = "plus_white";
                Expnd_FAQImg9.Source = "plus_white";
                Expnd_FAQImg10.Source = "plus_white";
                Expnd_FAQImg11.Source = "plus_white";
                Expnd_FAQImg12.Source = "plus_white";
                Expnd_FAQImg13.Source = "plus_white";
                Expnd_FAQImg15.Source = "plus_white";
                Expnd_FAQImg16.Source = "plus_white";
                Expnd_FAQImg17.Source = "plus_white";
                Expnd_FAQImg18.Source = "plus_white";
                Expnd_FAQImg19.Source = "plus_white";
                Expnd_FAQImg20.Source = "plus_white";
            }

            // Hides every panel except FAQStack14, with FAQStack in the fourteenth position of
            // this run. The entry just opened above stays open because its name is absent here.
            FAQStack1.IsVisible = false;
            FAQStack2.IsVisible = false;
            FAQStack3.IsVisible = false;
            FAQStack4.IsVisible = false;
            FAQStack5.IsVisible = false;
            FAQStack6.IsVisible = false;
            FAQStack7.IsVisible = false;
            FAQStack8.IsVisible = false;
            FAQStack9.IsVisible = false;
            FAQStack10.IsVisible = false;
            FAQStack11.IsVisible = false;
            FAQStack12.IsVisible = false;
            FAQStack13.IsVisible = false;
            FAQStack.IsVisible = false;
            FAQStack15.IsVisible = false;
            FAQStack16.IsVisible = false;
            FAQStack17.IsVisible = false;
            FAQStack18.IsVisible = false;
            FAQStack19.IsVisible = false;
            FAQStack20.IsVisible = false;
        }

        /// <summary>
        /// Toggles entry 15. Example: with all panels closed, a tap here finds FAQStack15 hidden,
        /// so the else branch shows it and sets its icon to "minus". The block below then hides the
        /// other twenty panels, which are already hidden, so the only visible change is entry 15
        /// opening.
        /// </summary>
        private void FAQ_StackTap15_Tapped(object sender, EventArgs e)
        {
            // Tapping the open entry 15 takes this branch and closes it.
            if (FAQStack15.IsVisible)
            {
                Expnd_FAQImg15.Source = "plus_white";
                FAQStack15.IsVisible = false;
            }
            else
            {
                // Showing FAQStack15 before the shared hide block works because that block never
                // names FAQStack15.
                Expnd_FAQImg15.Source = "minus";
                FAQStack15.IsVisible = true;
                Expnd_FAQImg.Source = "plus_white";
                Expnd_FAQImg1.Source = "plus_white";
                Expnd_FAQImg2.Source = "plus_white";
                Expnd_FAQImg3.Source = "plus_white";
                Expnd_FAQImg4.Source = "plus_white";
                Expnd_FAQImg5.Source = "plus_white";
                Expnd_FAQImg6.Source = "plus_white";
                Expnd_FAQImg7.Source = "plus_white";
                Expnd_FAQImg8.Source = "plus_white";
                Expnd_FAQImg9.Source = "plus_white";
                Expnd_FAQImg10.Source = "plus_white";
                Expnd_FAQImg11.Source = "plus_white";
                Expnd_FAQImg12.Source = "plus_white";
                Expnd_FAQImg13.Source = "plus_white";
                Expnd_FAQImg14.Source = "plus_white";
                Expnd_FAQImg16.Source = "plus_white";
                Expnd_FAQImg17.Source = "plus_white";
                Expnd_FAQImg18.Source = "plus_white";
                Expnd_FAQImg19.Source = "plus_white";
                Expnd_FAQImg20.Source = "plus_white";
            }

            // Shared hide step for entry 15: every panel but FAQStack15, so any entry that was
            // open before this tap is closed.
            FAQStack1.IsVisible = false;
            FAQStack2.IsVisible = false;
            FAQStack3.IsVisible = false;
            FAQStack4.IsVisible = false;
            FAQStack5.IsVisible = false;
            FAQStack6.IsVisible = false;
            FAQStack7.IsVisible = false;
            FAQStack8.IsVisible = false;
            FAQStack9.IsVisible = false;
            FAQStack10.IsVisible = false;
            FAQStack11.IsVisible = false;
            FAQStack12.IsVisible = false;
            FAQStack13.IsVisible = false;
            FAQStack14.IsVisible = false;
            // FAQStack is hidden here where FAQStack15 would fall in the numbered run.
            FAQStack.IsVisible = false;
            FAQStack16.IsVisible = false;
            FAQStack17.IsVisible = false;
            FAQStack18.IsVisible = false;
            FAQStack19.IsVisible = false;
            FAQStack20.IsVisible = false;
        }

        /// <summary>
        /// Toggles entry 16 in the same two-branch pattern: its own panel decides the branch, and
        /// the other panels are always hidden afterwards.
        /// </summary>
        private void FAQ_StackTap16_Tapped(object sender, EventArgs e)
        {
            // Collapse branch: tapping the open entry 16 closes it, and the block after the if
            // still runs and hides the other panels again.
            if (FAQStack16.IsVisible)
            {
                Expnd_FAQImg16.Source = "plus_white";
                FAQStack16.IsVisible = false;
            }
            else
            {
                // Expands entry 16 and resets every other header icon, including those of its
                // neighbours Expnd_FAQImg15 and Expnd_FAQImg17.
                Expnd_FAQImg16.Source = "minus";
                FAQStack16.IsVisible = true;
                Expnd_FAQImg.Source = "plus_white";
                Expnd_FAQImg1.Source = "plus_white";
                Expnd_FAQImg2.Source = "plus_white";
                Expnd_FAQImg3.Source = "plus_white";
                Expnd_FAQImg4.Source = "plus_white";
                Expnd_FAQImg5.Source = "plus_white";
                Expnd_FAQImg6.Source = "plus_white";
                Expnd_FAQImg7.Source = "plus_white";
                Expnd_FAQImg8.Source = "plus_white";
                Expnd_FAQImg9.Source = "plus_white";
                Expnd_FAQImg10.Source = "plus_white";
                Expnd_FAQImg11.Source = "plus_white";
                Expnd_FAQImg12.Source = "plus_white";
                Expnd_FAQImg13.Source = "plus_white";
                Expnd_FAQImg14.Source = "plus_white";
                Expnd_FAQImg15.Source = "plus_white";
                Expnd_FAQImg17.Source = "plus_white";
                Expnd_FAQImg18.Source = "plus_white";
                Expnd_FAQImg19.Source = "plus_white";
                Expnd_FAQImg20.Source = "plus_white";
            }


            // The hide list here runs FAQStack1 to FAQStack15, then FAQStack, then FAQStack17 to
            // FAQStack20, skipping FAQStack16 so the entry just opened stays open.
            FAQStack1.IsVisible = false;
            FAQStack2.IsVisible = false;
            FAQStack3.IsVisible = false;
            FAQStack4.IsVisible = false;
            FAQStack5.IsVisible = false;
            FAQStack6.IsVisible = false;
            FAQStack7.IsVisible = false;
            FAQStack8.IsVisible = false;
            FAQStack9.IsVisible = false;
            FAQStack10.IsVisible = false;
            FAQStack11.IsVisible = false;
            FAQStack12.IsVisible = false;
            FAQStack13.IsVisible = false;
            FAQStack14.IsVisible = false;
            FAQStack15.IsVisible = false;
            FAQStack.IsVisible = false;
            FAQStack17.IsVisible = false;
            FAQStack18.IsVisible = false;
            FAQStack19.IsVisible = false;
            FAQStack20.IsVisible = false;

        }

        /// <summary>
        /// Toggles entry 17. A tap while it is open closes it. A tap while it is closed opens it
        /// and closes whichever other entry was open.
        /// </summary>
        private void FAQ_StackTap17_Tapped(object sender, EventArgs e)
        {
            // FAQStack17's current visibility picks the branch; no other field records which entry
            // is open.
            if (FAQStack17.IsVisible)
            {
                Expnd_FAQImg17.Source = "plus_white";
                FAQStack17.IsVisible = false;
            }
            else
            {
                // Opening entry 17: its icon becomes "minus" and the twenty other icons return to
                // "plus_white".
                Expnd_FAQImg17.Source = "minus";
                FAQStack17.IsVisible = true;
                Expnd_FAQImg.Source = "plus_white";
                Expnd_FAQImg1.Source = "plus_white";
                Expnd_FAQImg2.Source = "plus_white";
                Expnd_FAQImg3.Source = "plus_white";
                Expnd_FAQImg4.Source = "plus_white";
                Expnd_FAQImg5.Source = "plus_white";
                Expnd_FAQImg6.Source = "plus_white";
                Expnd_FAQImg7.Source = "plus_white";
                Expnd_FAQImg8.Source = "plus_white";
                Expnd_FAQImg9.Source = "plus_white";
                Expnd_FAQImg10.Source = "plus_white";
                Expnd_FAQImg11.Source = "plus_white";
                Expnd_FAQImg12.Source = "plus_white";
                Expnd_FAQImg13.Source = "plus_white";
                Expnd_FAQImg14.Source = "plus_white";
                Expnd_FAQImg15.Source = "plus_white";
                Expnd_FAQImg16.Source = "plus_white";
                Expnd_FAQImg18.Source = "plus_white";
                Expnd_FAQImg19.Source = "plus_white";
                Expnd_FAQImg20.Source = "plus_white";
            }


            // Hides all panels except FAQStack17. A new entry added to the page needs its panel in
            // this list and in the matching list of every other handler; otherwise it can stay
            // open beside entry 17.
            FAQStack1.IsVisible = false;
            FAQStack2.IsVisible = false;
            FAQStack3.IsVisible = false;
            FAQStack4.IsVisible = false;
            FAQStack5.IsVisible = false;
            FAQStack6.IsVisible = false;
            FAQStack7.IsVisible = false;
            FAQStack8.IsVisible = false;
            FAQStack9.IsVisible = false;
            FAQStack10.IsVisible = false;
            FAQStack11.IsVisible = false;
            FAQStack12.IsVisible = false;
            FAQStack13.IsVisible = false;
            FAQStack14.IsVisible = false;
            FAQStack15.IsVisible = false;
            FAQStack16.IsVisible = false;
            FAQStack.IsVisible = false;
            FAQStack18.IsVisible = false;
            FAQStack19.IsVisible = false;
            FAQStack20.IsVisible = false;

        }

        /// <summary>
        /// Toggles entry 18, pairing Expnd_FAQImg18 with FAQStack18 in both branches.
        /// </summary>
        private void FAQ_StackTap18_Tapped(object sender, EventArgs e)
        {
            // Tapping the already open entry 18 lands here and closes it.
            if (FAQStack18.IsVisible)
            {
                Expnd_FAQImg18.Source = "plus_white";
                FAQStack18.IsVisible = false;
            }
            else
            {
                // Example: with entry 3 open, tapping entry 18 sets Expnd_FAQImg18 to "minus" and
                // shows FAQStack18. The following lines set Expnd_FAQImg3 back to "plus_white",
                // and the block after the if hides FAQStack3.
                Expnd_FAQImg18.Source = "minus";
                FAQStack18.IsVisible = true;
                Expnd_FAQImg.Source = "plus_white";
                Expnd_FAQImg1.Source = "plus_white";
                Expnd_FAQImg2.Source = "plus_white";
                Expnd_FAQImg3.Source = "plus_white";
                Expnd_FAQImg4.Source = "plus_white";
                Expnd_FAQImg5.Source = "plus_white";
                Expnd_FAQImg6.Source = "plus_white";
                Expnd_FAQImg7.Source = "plus_white";
                Expnd_FAQImg8.Source = "plus_white";
                Expnd_FAQImg9.Source = "plus_white";
                Expnd_FAQImg10.Source = "plus_white";
                Expnd_FAQImg11.Source = "plus_white";
                Expnd_FAQImg12.Source = "plus_white";
                Expnd_FAQImg13.Source = "plus_white";
                Expnd_FAQImg14.Source = "plus_white";
                Expnd_FAQImg15.Source = "plus_white";
                Expnd_FAQImg16.Source = "plus_white";
                Expnd_FAQImg17.Source = "plus_white";
                Expnd_FAQImg19.Source = "plus_white";
                Expnd_FAQImg20.Source = "plus_white";
            }
           


            // Runs after either branch and hides twenty panels, leaving out only FAQStack18;
            // FAQStack takes the eighteenth position.
            FAQStack1.IsVisible = false;
            FAQStack2.IsVisible = false;
            FAQStack3.IsVisible = false;
            FAQStack4.IsVisible = false;
            FAQStack5.IsVisible = false;
            FAQStack6.IsVisible = false;
            FAQStack7.IsVisible = false;
            FAQStack8.IsVisible = false;
            FAQStack9.IsVisible = false;
            FAQStack10.IsVisible = false;
            FAQStack11.IsVisible = false;
            FAQStack12.IsVisible = false;
            FAQStack13.IsVisible = false;
            FAQStack14.IsVisible = false;
            FAQStack15.IsVisible = false;
            FAQStack16.IsVisible = false;
            FAQStack17.IsVisible = false;
            FAQStack.IsVisible = false;
            FAQStack19.IsVisible = false;
            FAQStack20.IsVisible = false;
        }

        /// <summary>
        /// Toggles entry 19 with the same open and close logic, so only entry 19 can remain visible
        /// after a tap here.
        /// </summary>
        private void FAQ_StackTap19_Tapped(object sender, EventArgs e)
        {
            // Closing branch: hides FAQStack19 and shows the plus icon again.
            if (FAQStack19.IsVisible)
            {
                Expnd_FAQImg19.Source = "plus_white";
                FAQStack19.IsVisible = false;  
            }
            else
            {
                // Opening branch: switches entry 19 to "minus", makes its panel visible, and
                // resets the icons of all other entries, Expnd_FAQImg20 included.
                Expnd_FAQImg19.Source = "minus";
                FAQStack19.IsVisible = true;
                Expnd_FAQImg.Source = "plus_white";
                Expnd_FAQImg1.Source = "plus_white";
                Expnd_FAQImg2.Source = "plus_white";
                Expnd_FAQImg3.Source = "plus_white";
                Expnd_FAQImg4.Source = "plus_white";
                Expnd_FAQImg5.Source = "plus_white";
                Expnd_FAQImg6.Source = "plus_white";
                Expnd_FAQImg7.Source = "plus_white";
                Expnd_FAQImg8.Source = "plus_white";
                Expnd_FAQImg9.Source = "plus_white";
                Expnd_FAQImg10.Source = "plus_white";
                Expnd_FAQImg11.Source = "plus_white";
                Expnd_FAQImg12.Source = "plus_white";
                Expnd_FAQImg13.Source = "plus_white";
                Expnd_FAQImg14.Source = "plus_white";
                Expnd_FAQImg15.Source = "plus_white";
                Expnd_FAQImg16.Source = "plus_white";
                Expnd_FAQImg17.Source = "plus_white";
                Expnd_FAQImg18.Source = "plus_white";
                Expnd_FAQImg20.Source = "plus_white";
            }

            // Hides FAQStack and FAQStack1 to FAQStack20 apart from FAQStack19, so a panel opened
            // by an earlier tap on any entry is closed.
            FAQStack1.IsVisible = false;
            FAQStack2.IsVisible = false;
            FAQStack3.IsVisible = false;
            FAQStack4.IsVisible = false;
            FAQStack5.IsVisible = false;
            FAQStack6.IsVisible = false;
            FAQStack7.IsVisible = false;
            FAQStack8.IsVisible = false;
            FAQStack9.IsVisible = false;
            FAQStack10.IsVisible = false;
            FAQStack11.IsVisible = false;
            FAQStack12.IsVisible = false;
            FAQStack13.IsVisible = false;
            FAQStack14.IsVisible = false;
            FAQStack15.IsVisible = false;
            FAQStack16.IsVisible = false;
            FAQStack17.IsVisible = false;
            FAQStack18.IsVisible = false;
            FAQStack.IsVisible = false;
            FAQStack20.IsVisible = false;
        }

        /// <summary>
        /// Toggles entry 20, the highest-numbered entry. It follows the same pattern as the
        /// handlers above.
        /// </summary>
        private void FAQ_StackTap20_Tapped(object sender, EventArgs e)
        {
            // If FAQStack20 is visible, the tap only closes it and resets its icon; the block
            // after the if still hides the rest.
            if (FAQStack20.IsVisible)
            {
                Expnd_FAQImg20.Source = "plus_white";
                FAQStack20.IsVisible = false;
            }
            else
            {
                // Opening entry 20 resets every lower-numbered icon and the unnumbered
                // Expnd_FAQImg to "plus_white".
                Expnd_FAQImg20.Source = "minus";
                FAQStack20.IsVisible = true;
                Expnd_FAQImg.Source = "plus_white";
                Expnd_FAQImg1.Source = "plus_white";
                Expnd_FAQImg2.Source = "plus_white";
                Expnd_FAQImg3.Source = "plus_white";
                Expnd_FAQImg4.Source = "plus_white";
                Expnd_FAQImg5.Source = "plus_white";
                Expnd_FAQImg6.Source = "plus_white";
                Expnd_FAQImg7.Source = "plus_white";
                Expnd_FAQImg8.Source = "plus_white";
                Expnd_FAQImg9.Source = "plus_white";
                Expnd_FAQImg10.Source = "plus_white";
                Expnd_FAQImg11.Source = "plus_white";
                Expnd_FAQImg12.Source = "plus_white";
                Expnd_FAQImg13.Source = "plus_white";
                Expnd_FAQImg14.Source = "plus_white";
                Expnd_FAQImg15.Source = "plus_white";
                Expnd_FAQImg16.Source = "plus_white";
                Expnd_FAQImg17.Source = "plus_white";
                Expnd_FAQImg18.Source = "plus_white";
                Expnd_FAQImg19.Source = "plus_white";
            }
            // Unlike the other handlers, this one hides the unnumbered FAQStack last, in the place
            // FAQStack20 would take at the end of the list. FAQStack20 itself is left out so it
            // stays as the branch above left it.
            FAQStack1.IsVisible = false;
            FAQStack2.IsVisible = false;
            FAQStack3.IsVisible = false;
            FAQStack4.IsVisible = false;
            FAQStack5.IsVisible = false;
            FAQStack6.IsVisible = false;
            FAQStack7.IsVisible = false;
            FAQStack8.IsVisible = false;
            FAQStack9.IsVisible = false;
            FAQStack10.IsVisible = false;
            FAQStack11.IsVisible = false;
            FAQStack12.IsVisible = false;
            FAQStack13.IsVisible = false;
            FAQStack14.IsVisible = false;
            FAQStack15.IsVisible = false;
            FAQStack16.IsVisible = false;
            FAQStack17.IsVisible = false;
            FAQStack18.IsVisible = false;
            FAQStack19.IsVisible = false;
            FAQStack.IsVisible = false;
        }
    }
}
