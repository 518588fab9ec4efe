/*
 * Dims a page with a translucent black layer and shows an indeterminate progress bar with a
 * caption above the page's own content. Setting TargetPage wraps the page's Content in a new Grid
 * together with this overlay, and Dispose puts the original Content back. Show and Hide fade the
 * overlay's opacity over 0.4 seconds. The Opening_ flag records whether it is open, and while it
 * is open the page's bottom app bar is disabled.
 */
using Windows.ApplicationModel;
using Windows.UI.Xaml;
using Windows.UI.Xaml.Controls;
using Windows.UI.Xaml.Media;
using Windows.UI.Xaml.Media.Animation;
using Windows.UI.Xaml.Media.Imaging;
using Windows.UI.Xaml.Shapes;
using System;

namespace MKey.Controls
{
    sealed class PageAttachableProgressControl : Grid, IDisposable
    {
        private Page TargetPage_ = null;
        /// <summary>
        /// True when the page's bottom app bar existed and was enabled at attach time; SetOpening
        /// re-enables the bar only in that case.
        /// </summary>
        private bool ApplicationBarVisible_;
        private TextBlock Title_;
        private Image ImageCenter_;
        private Image ImageBorder_;
        private RotateTransform Rotate_;
        

        private const int IMAGE_SIZE = 130;



        public PageAttachableProgressControl()
        {
            this.InitializeComponents();
            this.InitAnimations();
            Opening_ = false;
        }

        private Storyboard ShowAnimation_;
        private Storyboard HideAnimation_;
        /// <summary>
        /// Neither animation sets a From value, so each fade starts from the current opacity, for
        /// example from 0 after a completed hide.
        /// </summary>
        private void InitAnimations()
        {
            ShowAnimation_ = new Storyboard();
            {
                DoubleAnimation animation = new DoubleAnimation();
                animation.To = 1;
                animation.Duration = TimeSpan.FromSeconds(0.4d);
                Storyboard.SetTarget(animation, this);
                Storyboard.SetTargetProperty(animation, "Opacity");

                ShowAnimation_.Children.Add(animation);
            }

            HideAnimation_ = new Storyboard();
            {
                DoubleAnimation animation = new DoubleAnimation();
                animation.To = 0;
                animation.Duration = TimeSpan.FromSeconds(0.4d);
                Storyboard.SetTarget(animation, this);
                Storyboard.SetTargetProperty(animation, "Opacity");

                HideAnimation_.Children.Add(animation);
                // Collapses only after the fade-out ends, so the overlay stays visible while
                // fading, and not when Show has opened it again meanwhile.
                HideAnimation_.Completed += (sender, evt) =>
                {
                    if (Opening_ == false)
                        base.Visibility = Visibility.Collapsed;
                };
            }
        }
        

        /// <summary>
        /// Grid draws later children on top, so the dimming layer is added first and the centred
        /// progress bar and title go above it.
        /// </summary>
        private void InitializeComponents()
        {
            var StackPanelMain = new StackPanel();

            var Grid = new Grid();
            Grid.Background = new SolidColorBrush(Windows.UI.Colors.Black);
            Grid.VerticalAlignment = VerticalAlignment.Stretch;
            Grid.HorizontalAlignment = HorizontalAlignment.Stretch;

            this.Title_ = new TextBlock();
            // Keeps the 20-point title size when the system text scale changes.
            this.Title_.IsTextScaleFactorEnabled = false;
            this.Title_.FontSize = 20;
            this.Title_.Foreground = new SolidColorBrush(Windows.UI.Colors.White);
            this.Title_.HorizontalAlignment = HorizontalAlignment.Center;

            var GridBar = new Grid();
            GridBar.HorizontalAlignment = HorizontalAlignment.Center;
            GridBar.VerticalAlignment = VerticalAlignment.Center;
            var progress = new ProgressBar();
            progress.IsIndeterminate = true;
            progress.Width = 370;
            GridBar.Children.Add(progress);


            StackPanelMain.Children.Add(GridBar);
            StackPanelMain.Children.Add(this.Title_);
            StackPanelMain.HorizontalAlignment = HorizontalAlignment.Center;
            StackPanelMain.VerticalAlignment = VerticalAlignment.Center;

            this.Children.Add(Grid);
            this.Children.Add(StackPanelMain);

            // Only the background layer is translucent, so the page shows through at 60% darkness
            // while the progress bar and title stay fully opaque.
            Grid.Opacity = 0.6d;
            StackPanelMain.Opacity = 1;
            // Starts collapsed; no page is attached yet, so no app bar is touched.
            this.SetOpening(false);
        }

        /// <summary>
        /// The setter can only attach: null or a second page while one is attached is ignored, and
        /// detaching happens only through Dispose.
        /// </summary>
        public Page TargetPage
        {
            get
            {
                return TargetPage_;
            }
            set
            {
                this.AttachTargetPage(value);
            }
        }

        public string Title
        {
            get
            {
                return this.Title_.Text;
            }
            set
            {
                this.Title_.Text = value;
            }
        }


        /// <summary>
        /// Expects the page's Content to still be the wrapper grid made by AttachTargetPage, with
        /// the original content at index 0.
        /// </summary>
        private void DetachTargetPage()
        {
            if (this.TargetPage == null)
                return;

            this.Hide();

            var grid = this.TargetPage_.Content as Grid;
            var control = grid.Children[0];

            // The grid is cleared before the content is reassigned because a XAML element can have
            // only one parent.
            grid.Children.Clear();
            this.TargetPage_.Content = control;
            this.TargetPage_ = null;
        }

        private void AttachTargetPage(Page page)
        {
            if (page == null)
                return;

            if (TargetPage_ != null)
                return;

            if (page == this.TargetPage_)
                return;

            TargetPage_ = page;

            // Saved before the overlay can ever open, so SetOpening can restore the bar's original
            // enabled state.
            ApplicationBarVisible_ = (page.BottomAppBar != null && page.BottomAppBar.IsEnabled == true);
            if (page.BottomAppBar != null)
                page.BottomAppBar.Focus(FocusState.Programmatic);

            var control = this.TargetPage_.Content;
            // Content is released from the page first so it can become a child of the new grid.
            this.TargetPage_.Content = null;

            var grid = new Grid();
            grid.Children.Add(control);
            // Added after the original content so the overlay is drawn above it.
            grid.Children.Add(this);

            this.TargetPage_.Content = grid;

            this.Height = RendaRa.Common.BU.PhoneSettings.Resolution_Code.Height;
            this.Width = RendaRa.Common.BU.PhoneSettings.Resolution_Code.Width;
        }

        /// <summary>
        /// Does nothing when already open; otherwise it becomes visible and the app bar is disabled
        /// before the fade-in starts.
        /// </summary>
        public void Show()
        {
            if (Opening_)
                return;

            SetOpening(true);
            ShowAnimation_.Begin();
        }

        public void Hide()
        {
            if (Opening_ == false)
                return;

            SetOpening(false);
            // SetOpening collapsed it; it stays visible for the fade-out.
            base.Visibility = Visibility.Visible;
            HideAnimation_.Begin();
        }

        public void Dispose()
        {
            DetachTargetPage();
        }

        /// <summary>
        /// Set by Show and cleared by Hide; the fade-out handler checks it so a Show during the
        /// fade keeps the overlay visible.
        /// </summary>
        private bool Opening_;
        /// <summary>
        /// Bar enabled state is (not opening) and ApplicationBarVisible_: an enabled bar is off
        /// while open and back on when closed, while a bar disabled at attach stays off either way.
        /// </summary>
        private void SetOpening(bool opening)
        {
            Opening_ = opening;
            this.Visibility = (opening ? Visibility.Visible : Visibility.Collapsed);

            // - close application bar -
            if (this.TargetPage != null && this.TargetPage.BottomAppBar != null)
                this.TargetPage.BottomAppBar.IsEnabled = (opening == false && ApplicationBarVisible_ == true);
        }

        private void HideAnimation_Completed(object sender, object evt)
        {
            base.Visibility = Visibility.Collapsed;
        }
    }
}
