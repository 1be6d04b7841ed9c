using System;
using LanreLio.QuaraFen.Common;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace LanreLio.QuaraFen
{
    /// <summary>
    /// TutorialPage is the page when you use the App the first time. 
    /// It explains some Views, like the Menu, Camera, Image preview, Article and Favorites
    /// </summary>
    public partial class TutorialPage : ContentPage
    {
        /// <summary>
        /// Index of the active Tutorial page
        /// </summary>
        int currentIndex = 0;

        /// <summary>
        /// Dot that represent the current Tutorial page 
        /// </summary>
        ImageSource activeDot;

        /// <summary>
        /// Dot that represent a none current Tutorial page 
        /// </summary>
        ImageSource inactiveDot;

        /// <summary>
        /// Defines the TutorialPage with all the Views 
        /// </summary>
        public TutorialPage()
        {
            InitializeComponent();
            // The XAML's first dot starts as the active image and the second as an inactive one,
            // so both images are read from the markup rather than loaded here; this needs at least
            // two Image children in positionStack.
            activeDot = (positionStack.Children[0] as Image).Source;
            inactiveDot = (positionStack.Children[1] as Image).Source;
        }


        /// <summary>
        /// Called when the app state change (mostly rotation) 
        /// </summary>
        /// <param name="width"></param>
        /// <param name="height"></param>
        protected override void OnSizeAllocated(double width, double height)
        {
            // The base call must run first so the page keeps its normal layout pass; the grid
            // edits below only move children between existing rows and columns.
            base.OnSizeAllocated(width, height);

            // landscape view
            if (width > height)
            {
                // In landscape both columns share the width equally, so the image moves beside the
                // text instead of below it.
                T1C0.Width = new GridLength(1, GridUnitType.Star);
                T1C1.Width = new GridLength(1, GridUnitType.Star);

                Grid.SetRow(T1I1, 0);
                Grid.SetColumn(T1I1, 1);

                Grid.SetColumnSpan(T2L1, 2);
                Grid.SetColumnSpan(T2L2, 1);
                Grid.SetColumnSpan(T2L3, 1);
                Grid.SetColumnSpan(T2L4, 1);
                Grid.SetColumnSpan(T2I1, 1);

                // In landscape this label is hidden and the rows below shift up by one, so T2L3 to
                // T2I1 take rows 1 to 3 instead of 2 to 4.
                T2L2.IsVisible = false;

                Grid.SetRow(T2L3, 1);
                Grid.SetRow(T2L4, 2);
                Grid.SetRow(T2I1, 3);

                Grid.SetColumn(T2L5, 1);
                Grid.SetRow(T2L5, 1);

                Grid.SetColumn(T2I2, 1);
                Grid.SetRow(T2I2, 2);
                // Spanning rows 2 and 3 keeps T2I2 level with T2L4 and T2I1 in the right column.
                Grid.SetRowSpan(T2I2, 2);

                T3C0.Height = new GridLength(1, GridUnitType.Star);
                Grid.SetColumnSpan(T3L1, 1);
                Grid.SetColumnSpan(T3I1, 1);
                Grid.SetColumn(T3I1, 1);
                Grid.SetRow(T3I1, 0);

                Grid.SetColumnSpan(T4L1, 1);
                Grid.SetColumnSpan(T4I1, 1);
                Grid.SetColumn(T4I1, 1);
                Grid.SetRow(T4I1, 0);

            }
            // portrait view
            else
            {
                T1C0.Width = new GridLength(1, GridUnitType.Star);
                // A zero absolute width collapses the second column, so T1I1 has to move to row 1
                // of column 0 to stay visible.
                T1C1.Width = new GridLength(0, GridUnitType.Absolute);

                Grid.SetRow(T1I1, 1);
                Grid.SetColumn(T1I1, 0);

                Grid.SetColumnSpan(T2L1, 2);
                Grid.SetColumnSpan(T2L2, 2);
                Grid.SetColumnSpan(T2L3, 2);
                Grid.SetColumnSpan(T2L4, 2);
                Grid.SetColumnSpan(T2I1, 2);

                // Every property changed in landscape is set back here, so the layout comes out
                // the same however many times the device rotates.
                T2L2.IsVisible = true;

                Grid.SetRow(T2L2, 1);
                Grid.SetRow(T2L3, 2);
                Grid.SetRow(T2L4, 3);
                Grid.SetRow(T2I1, 4);
                Grid.SetColumn(T2L5, 1);
                Grid.SetRow(T2L5, 5);

                Grid.SetColumn(T2I2, 0);
                Grid.SetRow(T2I2, 5);
                Grid.SetRowSpan(T2I2, 1);

                // Auto lets the text row take only the height it needs in portrait, leaving the
                // rest to the image in the next row.
                T3C0.Height = new GridLength(1, GridUnitType.Auto);
                Grid.SetColumnSpan(T3L1, 2);
                Grid.SetColumnSpan(T3I1, 2);
                Grid.SetColumn(T3I1, 0);
                Grid.SetRow(T3I1, 1);

                Grid.SetColumnSpan(T4L1, 2);
                Grid.SetColumnSpan(T4I1, 2);
                Grid.SetColumn(T4I1, 0);
                Grid.SetRow(T4I1, 1);


            }
        }

        /// <summary>
        /// Tapped event handler for the next button of the Tutorial view 
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Next_Tapped(object sender, EventArgs e)
        {
            // Index 3 is the last of the four pages, so tapping Next here finishes the tutorial
            // instead of moving on.
            if (currentIndex == 3)
            {
                // The flag is saved before the page is replaced, so the tutorial is marked done
                // even if the new page fails to build.
                Settings.Current.TutorialDone = true;
                // All Tutorial pages are finished so show next Page: LoginPage
                App.Current.MainPage = new LoginPage();
                // Returning here keeps the index from moving past 3, where the loop below would
                // find no matching page.
                return;
            }

            currentIndex++;

            // change nextLabel text if we could finish the Tutorial
            if(currentIndex == 3)
            {
                lblNext.Text = TranslationService.Current.GetLocalizedString("TutorialFinish");
            }
            else
            {
                lblNext.Text = TranslationService.Current.GetLocalizedString("TutorialNext");
            }

            // show backToLogin text
            if (currentIndex != 0)
            {
                lblBack.IsVisible = true;
            }

            // show next Tutorial Page
            for (int i = 0; i < 4; i++)
            {
                // The loop assumes viewContainer and positionStack each hold exactly four children
                // in the same order as the pages.
                viewContainer.Children[i].IsVisible = (i == currentIndex);
                (positionStack.Children[i] as Image).Source = (i == currentIndex) ? activeDot : inactiveDot;
            }
        }

        /// <summary>
        /// Tapped event handler for the Back button of the Tutorial view 
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Back_Tapped(object sender, EventArgs e)
        {
            // Back is expected only while lblBack is visible, that is while the index is above 0;
            // a tap at index 0 would give -1 and leave every page hidden.
            currentIndex--;

            // hide backToLogin text  
            if (currentIndex == 0)
            {
                lblBack.IsVisible = false;
            }

            // change nextLabel text if we could finish the Tutorial
            if (currentIndex == 3)
            {
                lblNext.Text = TranslationService.Current.GetLocalizedString("TutorialFinish");
            }
            else
            {
                lblNext.Text = TranslationService.Current.GetLocalizedString("TutorialNext");
            }

            // show previous Tutorial Page
            for (int i = 0; i < 4; i++)
            {
                viewContainer.Children[i].IsVisible = (i == currentIndex);
                (positionStack.Children[i] as Image).Source = (i == currentIndex) ? activeDot : inactiveDot;
            }
        }
    }
}
