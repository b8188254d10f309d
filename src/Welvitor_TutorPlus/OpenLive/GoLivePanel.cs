/*
 * A right-aligned side panel that hosts a WebBrowser for a live session and stays hidden until
 * Start navigates to a join URL. Minimize only hides it and raises Minimized. End session blanks
 * the page, clears IsLive, hides the panel and raises Ended. ShowBBBPanel and Enlarge do nothing
 * while no session is live.
 */
using System;
using System.Windows;
using System.Windows.Controls;

namespace TELVAREN.NUI.ScratchPad.OpenLive
{
    public class GoLivePanel : UserControl
    {
        /// <summary>
        /// Width used in the docked state and restored by Enlarge.
        /// </summary>
        private const double PanelWidth = 480;
        private readonly WebBrowser _browser = new WebBrowser();

        public event EventHandler Minimized;
        public event EventHandler Ended;

        public GoLivePanel()
        {
            Width = PanelWidth;
            HorizontalAlignment = HorizontalAlignment.Right;
            Visibility = Visibility.Collapsed;
            var minimizeBtn = new Button { Content = "Minimize" };
            minimizeBtn.Click += (sender, e) =>
            {
                Visibility = Visibility.Collapsed;
                Minimized?.Invoke(this, EventArgs.Empty);
            };
            var endBtn = new Button { Content = "End session" };
            endBtn.Click += (sender, e) =>
            {
                // Navigating to a blank page unloads the session page instead of leaving it
                // running hidden.
                _browser.Navigate("about:blank");
                IsLive = false;
                Visibility = Visibility.Collapsed;
                Ended?.Invoke(this, EventArgs.Empty);
            };
            var bar = new StackPanel { Orientation = Orientation.Horizontal, Children = { minimizeBtn, endBtn } };
            DockPanel.SetDock(bar, Dock.Top);
            Content = new DockPanel { Children = { bar, _browser } };
        }

        public bool IsLive { get; private set; }

        public void Start(string joinUrl)
        {
            _browser.Navigate(joinUrl);
            IsLive = true;
            ShowBBBPanel();
        }

        public void ShowBBBPanel()
        {
            if (IsLive)
            {
                Visibility = Visibility.Visible;
            }
        }

        public void Enlarge()
        {
            if (IsLive)
            {
                ShowBBBPanel();
                // Toggles between the fixed width and NaN, which lets layout size the panel. For
                // example, 480 becomes NaN and the next call sets 480 again.
                Width = double.IsNaN(Width) ? PanelWidth : double.NaN;
            }
        }
    }
}
