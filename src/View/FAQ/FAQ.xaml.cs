/*
 * Fills twenty-one labels with text from AppResources and runs an accordion of twenty-one
 * collapsible stacks, each paired with an indicator image. The constructor loads the XAML-defined
 * controls, then copies the resource text into them once. Each tap handler toggles its own stack
 * and hides every other stack. After any handler runs, at most one stack is open, and the open one
 * shows the "minus" image while the rest show "plus_white". The class keeps no fields of its own
 * between taps. The only shared state is the IsVisible and Source values on the named controls,
 * which every handler reads or writes.
 */
using System;
using Xamarin.Forms;

namespace HRMS.View.FAQ
{
	public partial class FAQ : ContentPage
	{
		/// <summary>
		/// Runs once per page instance. No section is opened here, so each stack and image starts
		/// with whatever visibility and source the markup gives it until the first tap.
		/// </summary>
		public FAQ ()
		{
			// Must come before AnswerStack. Named controls such as FAQlbl and FAQStack are fields
			// that InitializeComponent fills in, so reaching them earlier would hit null
			// references.
			InitializeComponent ();

            // Text is assigned once at construction. Each label keeps the string AppResources
            // returned at that moment, and the page does not read the resources again after it is
            // built.
            AnswerStack();
        }

        /// <summary>
        /// Maps each label to the AppResources property with the same name, one to one. FAQlbl
        /// takes AppResources.FAQlbl, FAQlbl7 takes AppResources.FAQlbl7, and so on through
        /// FAQlbl20, for 21 assignments. To add a section, add a label in the markup, a matching
        /// resource property and a line here. Without the line here, the new label keeps its markup
        /// text.
        /// </summary>
        private void AnswerStack()
        {
            // The unnumbered label pairs with the unnumbered resource entry. Numbering on both
            // sides starts at 1 after this line.
            FAQlbl.Text = AppResources.FAQlbl;
            FAQlbl1.Text = AppResources.FAQlbl1;
            FAQlbl2.Text = AppResources.FAQlbl2;
            FAQlbl3.Text = AppResources.FAQlbl3;
            FAQlbl4.Text = AppResources.FAQlbl4;
            FAQlbl5.Text = AppResources.FAQlbl5;
            FAQlbl6.Text = AppResources.FAQlbl6;
            FAQlbl7.Text = AppResources.FAQlbl7;
            FAQlbl8.Text = AppResources.FAQlbl8;
            FAQlbl9.Text = AppResources.FAQlbl9;
            FAQlbl10.Text = AppResources.FAQlbl10;
            FAQlbl11.Text = AppResources.FAQlbl11;
            FAQlbl12.Text = AppResources.FAQlbl12;
            FAQlbl13.Text = AppResources.FAQlbl13;
            FAQlbl14.Text = AppResources.FAQlbl14;
            FAQlbl15.Text = AppResources.FAQlbl15;
            FAQlbl16.Text = AppResources.FAQlbl16;
            FAQlbl17.Text = AppResources.FAQlbl17;
            FAQlbl18.Text = AppResources.FAQlbl18;
            FAQlbl19.Text = AppResources.FAQlbl19;
            // This is the last mapping. Both sides are compiled member names, so a misspelled
            // control or resource name fails the build rather than failing at run time.
            FAQlbl20.Text = AppResources.FAQlbl20;
           
        }

        #region Expander Function

        /// <summary>
        /// Closes every section at once. All twenty-one stacks are hidden and all twenty-one
        /// indicators are reset to "plus_white", which leaves no answer shown. No step reads a
        /// control, so calling it again gives the same result.
        /// </summary>
        private void CollapseStack()
        {
            // Visibility is reset first and images second. No assignment depends on another
            // control's current value, so the order of the two groups does not change the outcome.
            FAQStack.IsVisible = false;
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
            FAQStack20.IsVisible = false;
            // Xamarin.Forms converts a string assigned to Source into a file-based ImageSource.
            // "plus_white" and "minus" therefore have to name images that each platform project
            // can resolve.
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
            Expnd_FAQImg20.Source = "plus_white";
        }

        /// <summary>
        /// Toggle handler for the unnumbered section. Both arguments are ignored, so the result
        /// depends only on the current IsVisible of FAQStack. Example: with FAQStack4 open, a tap
        /// here finds FAQStack hidden and takes the else branch. That branch shows FAQStack with
        /// "minus" and resets every other indicator, including Expnd_FAQImg4. The trailing block
        /// then hides FAQStack4.
        /// </summary>
        private void FAQ_StackTap_Tapped(object sender, EventArgs e)
        {
            // The current visibility is the only record of whether this section is open. Anything
            // else that changes FAQStack.IsVisible also changes what the next tap does.
            if (FAQStack.IsVisible)
            {
                // Closing branch. Only this section's own indicator is reset here. The others are
                // left alone because, while at most one section is open, they already show
                // "plus_white".
                Expnd_FAQImg.Source = "plus_white";
                FAQStack.IsVisible = false;
            }
            else
            {
                // Opening branch. The icon switches to "minus" and the stack is shown before the
                // other stacks are hidden below. FAQStack is not in that trailing list, so hiding
                // the others does not undo this opening.
                Expnd_FAQImg.Source = "minus";
                FAQStack.IsVisible = true;
                // Every other indicator, 1 through 20, is reset so that whichever section was open
                // before loses its "minus" icon. Without these lines, the old section would be
                // hidden below but its header would still show "minus".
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
                Expnd_FAQImg20.Source = "plus_white";          
            }
            // Runs on both branches and hides every stack except this handler's own. After the
            // tap, at most one stack is visible. On the closing branch these assignments change
            // nothing when the one-open rule already held. Stacks 13 to 20 are included, so this
            // tap closes them however they were opened.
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
            FAQStack20.IsVisible = false;
        }

        /// <summary>
        /// Same toggle as FAQ_StackTap_Tapped, keyed to FAQStack1 and Expnd_FAQImg1. Its reset
        /// lists name the unnumbered controls in place of the index-1 ones. Each handler's lists
        /// therefore hold exactly the twenty controls other than its own.
        /// </summary>
        private void FAQ_StackTap1_Tapped(object sender, EventArgs e)
        {
            // Example: if FAQStack1 is already open, the tap takes this branch, resets
            // Expnd_FAQImg1 and hides FAQStack1. The trailing block then hides the other stacks,
            // which were hidden already, so no section is left open.
            if (FAQStack1.IsVisible)
            {
                Expnd_FAQImg1.Source = "plus_white";
                FAQStack1.IsVisible = false;
            }
            else
            {
                // Section 1 opens here. Expnd_FAQImg1 is left out of the reset list that follows,
                // so its "minus" survives the resets.
                Expnd_FAQImg1.Source = "minus";
                FAQStack1.IsVisible = true;
                // The unnumbered indicator takes the place of index 1 in this reset list. The list
                // skips only this handler's own index.
                Expnd_FAQImg.Source = "plus_white";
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
                Expnd_FAQImg20.Source = "plus_white"; 
            }
            // Trailing close for section 1. A new section's stack has to be added here and in
            // every sibling handler, or that section could stay open next to this one.
            FAQStack.IsVisible = false;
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
            FAQStack20.IsVisible = false;
        }

        /// <summary>
        /// Toggle for section 2, using FAQStack2 and Expnd_FAQImg2. Example: with all sections
        /// closed, a tap here shows FAQStack2 with "minus", sets every other icon to "plus_white"
        /// and hides every other stack. A second tap hides FAQStack2 and sets its icon back to
        /// "plus_white", and the other sections stay closed.
        /// </summary>
        private void FAQ_StackTap2_Tapped(object sender, EventArgs e)
        {
            if (FAQStack2.IsVisible)
            {
                Expnd_FAQImg2.Source = "plus_white";
                FAQStack2.IsVisible = false;
            }
            else
            {
                // FAQStack2 is shown only in this branch. Every other handler hides it in its
                // trailing block, so opening any other section closes this one.
                Expnd_FAQImg2.Source = "minus";
                FAQStack2.IsVisible = true;
                // The reset list skips only Expnd_FAQImg2. Checked entry by entry, it covers the
                // unnumbered image and indices 1 and 3 through 20.
                Expnd_FAQImg.Source = "plus_white";
                Expnd_FAQImg1.Source = "plus_white";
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
                Expnd_FAQImg20.Source = "plus_white";
            }
            // FAQStack1 is listed before the unnumbered stack here. Only membership matters, so
            // each of the other twenty stacks appears exactly once and FAQStack2 is absent.
            FAQStack1.IsVisible = false;
            FAQStack.IsVisible = false;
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
            FAQStack20.IsVisible = false;
        }

        /// <summary>
        /// Toggle for section 3, paired with Expnd_FAQImg3. Example: opening section 3 while
        /// section 12 is open sets Expnd_FAQImg12 to "plus_white" in this branch. The trailing
        /// block then hides FAQStack12, so both controls of section 12 change in the same tap.
        /// </summary>
        private void FAQ_StackTap3_Tapped(object sender, EventArgs e)
        {
            if (FAQStack3.IsVisible)
            {
                Expnd_FAQImg3.Source = "plus_white";
                FAQStack3.IsVisible = false;
            }
            else
            {
                // The stack and its "minus" icon are set together in this branch. No other code
                // keeps an indicator matched to its stack, so they must not be split across
                // branches.
                Expnd_FAQImg3.Source = "minus";
                FAQStack3.IsVisible = true;
                Expnd_FAQImg.Source = "plus_white";
                Expnd_FAQImg1.Source = "plus_white";
                Expnd_FAQImg2.Source = "plus_white";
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
                Expnd_FAQImg20.Source = "plus_white";
            }
            // The unnumbered stack sits where index 3 would be. Moving it elsewhere in the list
            // would not change the result, because no assignment here reads another control.
            FAQStack1.IsVisible = false;
            FAQStack2.IsVisible = false;
            FAQStack.IsVisible = false;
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
            FAQStack20.IsVisible = false;
        }

        /// <summary>
        /// Toggle for section 4. Two quick taps on its header open it and then close it. Each tap
        /// reads IsVisible afresh, so the second tap sees the value the first one wrote.
        /// </summary>
        private void FAQ_StackTap4_Tapped(object sender, EventArgs e)
        {
            if (FAQStack4.IsVisible)
            {
                Expnd_FAQImg4.Source = "plus_white";
                FAQStack4.IsVisible = false;
            }
            else
            {
                // The opening side flips the icon and shows the stack before the resets. Nothing
                // after this point touches Expnd_FAQImg4 or FAQStack4, so the section stays open.
                Expnd_FAQImg4.Source = "minus";
                FAQStack4.IsVisible = true;
                Expnd_FAQImg.Source = "plus_white";
                Expnd_FAQImg1.Source = "plus_white";
                Expnd_FAQImg2.Source = "plus_white";
                Expnd_FAQImg3.Source = "plus_white";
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
                Expnd_FAQImg20.Source = "plus_white";
            }
            // Hides the twenty stacks other than FAQStack4. If the else branch ran, this is what
            // turns the open section of the previous tap into a closed one.
            FAQStack1.IsVisible = false;
            FAQStack2.IsVisible = false;
            FAQStack3.IsVisible = false;
            FAQStack.IsVisible = false;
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
            FAQStack20.IsVisible = false;
        }

        /// <summary>
        /// Toggle for section 5. Example: with the unnumbered section open, a tap here takes the
        /// else branch, sets Expnd_FAQImg to "plus_white", shows FAQStack5 with "minus", and the
        /// trailing block hides FAQStack.
        /// </summary>
        private void FAQ_StackTap5_Tapped(object sender, EventArgs e)
        {
            if (FAQStack5.IsVisible)
            {
                Expnd_FAQImg5.Source = "plus_white";
                FAQStack5.IsVisible = false;
            }
            else
            {
                // FAQStack5 being hidden is what selects this branch. A stack hidden by another
                // handler's trailing block therefore opens again on its next tap.
                Expnd_FAQImg5.Source = "minus";
                FAQStack5.IsVisible = true;
                Expnd_FAQImg.Source = "plus_white";
                Expnd_FAQImg1.Source = "plus_white";
                Expnd_FAQImg2.Source = "plus_white";
                Expnd_FAQImg3.Source = "plus_white";
                Expnd_FAQImg4.Source = "plus_white";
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
                Expnd_FAQImg20.Source = "plus_white";
            }
            // The trailing block runs after the if/else on both paths. It does not depend on which
            // branch was taken, which keeps the one-open rule in both cases.
            FAQStack1.IsVisible = false;
            FAQStack2.IsVisible = false;
            FAQStack3.IsVisible = false;
            FAQStack4.IsVisible = false;
            FAQStack.IsVisible = false;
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
            FAQStack20.IsVisible = false;
        }

        /// <summary>
        /// Toggle for section 6. Sections 13 to 20 appear in this handler only as targets to reset.
        /// If one of them is open when this header is tapped, it is closed here and its icon
        /// returns to "plus_white".
        /// </summary>
        private void FAQ_StackTap6_Tapped(object sender, EventArgs e)
        {
            if (FAQStack6.IsVisible)
            {
                Expnd_FAQImg6.Source = "plus_white";
                FAQStack6.IsVisible = false;
            }
            else
            {
                // Opening section 6. The next twenty lines leave only Expnd_FAQImg6 showing
                // "minus".
                Expnd_FAQImg6.Source = "minus";
                FAQStack6.IsVisible = true;
                Expnd_FAQImg.Source = "plus_white";
                Expnd_FAQImg1.Source = "plus_white";
                Expnd_FAQImg2.Source = "plus_white";
                Expnd_FAQImg3.Source = "plus_white";
                Expnd_FAQImg4.Source = "plus_white";
                Expnd_FAQImg5.Source = "plus_white";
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
                Expnd_FAQImg20.Source = "plus_white";
            }
            // Closes the twenty stacks other than FAQStack6. The unnumbered stack is placed sixth
            // in the list, where index 6 would have been.
            FAQStack1.IsVisible = false;
            FAQStack2.IsVisible = false;
            FAQStack3.IsVisible = false;
            FAQStack4.IsVisible = false;
            FAQStack5.IsVisible = false;
            FAQStack.IsVisible = false;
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
            FAQStack20.IsVisible = false;
        }

        /// <summary>
        /// Toggle for section 7, using the same read-then-write pattern on FAQStack7.IsVisible as
        /// every sibling handler. After the tap, the visible section count is either zero or one.
        /// </summary>
        private void FAQ_StackTap7_Tapped(object sender, EventArgs e)
        {
            if (FAQStack7.IsVisible)
            {
                Expnd_FAQImg7.Source = "plus_white";
                FAQStack7.IsVisible = false;
            }
            else
            {
                // The else branch is the only place in this class where FAQStack7 is made visible.
                Expnd_FAQImg7.Source = "minus";
                FAQStack7.IsVisible = true;
                Expnd_FAQImg.Source = "plus_white";
                Expnd_FAQImg1.Source = "plus_white";
                Expnd_FAQImg2.Source = "plus_white";
                Expnd_FAQImg3.Source = "plus_white";
                Expnd_FAQImg4.Source = "plus_white";
                Expnd_FAQImg5.Source = "plus_white";
                Expnd_FAQImg6.Source = "plus_white";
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
                Expnd_FAQImg20.Source = "plus_white";
            }
            // Trailing close for section 7. The list covers the unnumbered stack and indices 1 to
            // 6 and 8 to 20.
            FAQStack1.IsVisible = false;
            FAQStack2.IsVisible = false;
            FAQStack3.IsVisible = false;
            FAQStack4.IsVisible = false;
            FAQStack5.IsVisible = false;
            FAQStack6.IsVisible = false;
            FAQStack.IsVisible = false;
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
            FAQStack20.IsVisible = false;
        }

        /// <summary>
        /// Toggle for section 8, paired with Expnd_FAQImg8. Example: with section 7 open, a tap
        /// here resets Expnd_FAQImg7 and shows FAQStack8. The trailing block then hides FAQStack7,
        /// leaving only section 8 open.
        /// </summary>
        private void FAQ_StackTap8_Tapped(object sender, EventArgs e)
        {
            if (FAQStack8.IsVisible)
            {
                Expnd_FAQImg8.Source = "plus_white";
                FAQStack8.IsVisible = false;
            }
            else
            {
                // Section 8 opens here. Its index is the one skipped in the reset list that
                // follows.
                Expnd_FAQImg8.Source = "minus";
                FAQStack8.IsVisible = true;
                Expnd_FAQImg.Source = "plus_white";
                Expnd_FAQImg1.Source = "plus_white";
                Expnd_FAQImg2.Source = "plus_white";
                Expnd_FAQImg3.Source = "plus_white";
                Expnd_FAQImg4.Source = "plus_white";
                Expnd_FAQImg5.Source = "plus_white";
                Expnd_FAQImg6.Source = "plus_white";
                Expnd_FAQImg7.Source = "plus_white";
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
                Expnd_FAQImg20.Source = "plus_white";
            }
            // The unnumbered stack is placed where index 8 would be. Each of the twenty other
            // stacks is still named once.
            FAQStack1.IsVisible = false;
            FAQStack2.IsVisible = false;
            FAQStack3.IsVisible = false;
            FAQStack4.IsVisible = false;
            FAQStack5.IsVisible = false;
            FAQStack6.IsVisible = false;
            FAQStack7.IsVisible = false;
            FAQStack.IsVisible = false;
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
            FAQStack20.IsVisible = false;
        }

        /// <summary>
        /// Toggle for section 9. Tapping it while it is open hides it, and the trailing block
        /// confirms the rest are hidden, so the page ends with no answer open.
        /// </summary>
        private void FAQ_StackTap9_Tapped(object sender, EventArgs e)
        {
            if (FAQStack9.IsVisible)
            {
                Expnd_FAQImg9.Source = "plus_white";
                FAQStack9.IsVisible = false;
            }
            else
            {
                // Opening section 9. The reset list then runs from the unnumbered image through
                // index 20, skipping 9.
                Expnd_FAQImg9.Source = "minus";
                FAQStack9.IsVisible = true;
                Expnd_FAQImg.Source = "plus_white";
                Expnd_FAQImg1.Source = "plus_white";
                Expnd_FAQImg2.Source = "plus_white";
                Expnd_FAQImg3.Source = "plus_white";
                Expnd_FAQImg4.Source = "plus_white";
                Expnd_FAQImg5.Source = "plus_white";
                Expnd_FAQImg6.Source = "plus_white";
                Expnd_FAQImg7.Source = "plus_white";
                Expnd_FAQImg8.Source = "plus_white";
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
                Expnd_FAQImg20.Source = "plus_white";
            }
            // Hides all stacks but FAQStack9. This keeps the one-open rule no matter which section
            // was open before the tap.
            FAQStack1.IsVisible = false;
            FAQStack2.IsVisible = false;
            FAQStack3.IsVisible = false;
            FAQStack4.IsVisible = false;
            FAQStack5.IsVisible = false;
            FAQStack6.IsVisible = false;
            FAQStack7.IsVisible = false;
            FAQStack8.IsVisible = false;
            FAQStack.IsVisible = false;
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
            FAQStack20.IsVisible = false;
        }

        /// <summary>
        /// Toggle for section 10. The reset list jumps from Expnd_FAQImg9 to Expnd_FAQImg11, which
        /// is how each handler excludes its own indicator.
        /// </summary>
        private void FAQ_StackTap10_Tapped(object sender, EventArgs e)
        {
            if (FAQStack10.IsVisible)
            {
                Expnd_FAQImg10.Source = "plus_white";
                FAQStack10.IsVisible = false;
            }
            else
            {
                // Opening section 10 shows FAQStack10 and marks it "minus". The lines that follow
                // set every other indicator to "plus_white".
                Expnd_FAQImg10.Source = "minus";
                FAQStack10.IsVisible = true;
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
                Expnd_FAQImg11.Source = "plus_white";
                Expnd_FAQImg12.Source = "plus_white";
                Expnd_FAQImg13.Source = "plus_white";
                Expnd_FAQImg14.Source = "plus_white";
                Expnd_FAQImg15.Source = "plus_white";
                Expnd_FAQImg16.Source = "plus_white";
                Expnd_FAQImg17.Source = "plus_white";
                Expnd_FAQImg18.Source = "plus_white";
                Expnd_FAQImg19.Source = "plus_white";
                Expnd_FAQImg20.Source = "plus_white";
            }
            // The unnumbered stack takes the tenth slot in this list. The other twenty stacks are
            // hidden whichever branch ran.
            FAQStack1.IsVisible = false;
            FAQStack2.IsVisible = false;
            FAQStack3.IsVisible = false;
            FAQStack4.IsVisible = false;
            FAQStack5.IsVisible = false;
            FAQStack6.IsVisible = false;
            FAQStack7.IsVisible = false;
            FAQStack8.IsVisible = false;
            FAQStack9.IsVisible = false;
            FAQStack.IsVisible = false;
            FAQStack11.IsVisible = false;
            FAQStack12.IsVisible = false;
            FAQStack13.IsVisible = false;
            FAQStack14.IsVisible = false;
            FAQStack15.IsVisible = false;
            FAQStack16.IsVisible = false;
            FAQStack17.IsVisible = false;
            FAQStack18.IsVisible = false;
            FAQStack19.IsVisible = false;
            FAQStack20.IsVisible = false;
        }

        /// <summary>
        /// Toggle for section 11, paired with FAQStack11 and Expnd_FAQImg11. It behaves exactly
        /// like the sibling handlers, with index 11 swapped in.
        /// </summary>
        private void FAQ_StackTap11_Tapped(object sender, EventArgs e)
        {
            if (FAQStack11.IsVisible)
            {
                Expnd_FAQImg11.Source = "plus_white";
                FAQStack11.IsVisible = false;
            }
            else
            {
                // Section 11 opens here. Because FAQStack11 is missing from the trailing list, the
                // hiding below does not close it again.
                Expnd_FAQImg11.Source = "minus";
                FAQStack11.IsVisible = true;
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
                Expnd_FAQImg12.Source = "plus_white";
                Expnd_FAQImg13.Source = "plus_white";
                Expnd_FAQImg14.Source = "plus_white";
                Expnd_FAQImg15.Source = "plus_white";
                Expnd_FAQImg16.Source = "plus_white";
                Expnd_FAQImg17.Source = "plus_white";
                Expnd_FAQImg18.Source = "plus_white";
                Expnd_FAQImg19.Source = "plus_white";
                Expnd_FAQImg20.Source = "plus_white";
            }
            // Trailing close for section 11. The list includes stacks 12 to 20 as well as the
            // lower indices.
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
            FAQStack.IsVisible = false;
            FAQStack12.IsVisible = false;
            FAQStack13.IsVisible = false;
            FAQStack14.IsVisible = false;
            FAQStack15.IsVisible = false;
            FAQStack16.IsVisible = false;
            FAQStack17.IsVisible = false;
            FAQStack18.IsVisible = false;
            FAQStack19.IsVisible = false;
            FAQStack20.IsVisible = false;
        }

        /// <summary>
        /// Toggle for section 12, the last handler in this region. Example: with section 12 open, a
        /// tap takes the if branch and hides it. With section 0 open instead, the else branch shows
        /// FAQStack12, resets Expnd_FAQImg, and the trailing block hides FAQStack.
        /// </summary>
        private void FAQ_StackTap12_Tapped(object sender, EventArgs e)
        {
            if (FAQStack12.IsVisible)
            {
                Expnd_FAQImg12.Source = "plus_white";
                FAQStack12.IsVisible = false;
            }
            else
            {
                // Opening section 12. The reset list then covers indices 0 to 11 and 13 to 20.
                Expnd_FAQImg12.Source = "minus";
                FAQStack12.IsVisible = true;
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
                Expnd_FAQImg13.Source = "plus_white";
                Expnd_FAQImg14.Source = "plus_white";
                Expnd_FAQImg15.Source = "plus_white";
                Expnd_FAQImg16.Source = "plus_white";
                Expnd_FAQImg17.Source = "plus_white";
                Expnd_FAQImg18.Source = "plus_white";
                Expnd_FAQImg19.Source = "plus_white";
                Expnd_FAQImg20.Source = "plus_white";
            }
            // Hides every stack except FAQStack12. This gives the same at-most-one-open result as
            // all the sibling handlers.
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
            FAQStack.IsVisible = false;
            FAQStack13.IsVisible = false;
            FAQStack14.IsVisible = false;
            FAQStack15.IsVisible = false;
            FAQStack16.IsVisible = false;
            FAQStack17.IsVisible = false;
            FAQStack18.IsVisible = false;
            FAQStack19.IsVisible = false;
            FAQStack20.IsVisible = false;
        }
        #endregion

	}
}
