/*
 * Derives the video and mini-map sizes from two states, picture-in-picture mode and aspect ratio,
 * and notifies all four size properties whenever either state changes.
 */
using System;
using TELVAREN.WPF.Controls.Composition;

namespace TELVAREN.WPF.Controls.ViewModels
{
    public enum eAspectRatio
    {
        FourToThree,
        SixteenToNine
    }

    public class EyeSIGHTViewModel : ViewModelBase
    {
        private const double FullWidth = 800;
        private const double PipWidth = 320;
        private const double MiniMapScale = 0.2;
        private eAspectRatio _aspectRatio = eAspectRatio.SixteenToNine;
        private bool _isPip;

        public event EventHandler<bool> HdEnabledEvt;

        public bool IsHDState { get; set; }

        public double VideoWidth
        {
            get { return _isPip ? PipWidth : FullWidth; }
        }

        public double VideoHeight
        {
            // Height follows width and ratio: 800 at 16:9 gives 450, and 320 at 4:3 gives 240.
            get { return VideoWidth * (_aspectRatio == eAspectRatio.FourToThree ? 3.0 / 4 : 9.0 / 16); }
        }

        public double MiniMapWidth
        {
            // The mini-map is a fifth of the video, so 800x450 gives 160x90.
            get { return VideoWidth * MiniMapScale; }
        }

        public double MiniMapHeight
        {
            get { return VideoHeight * MiniMapScale; }
        }

        public void ChangeAspectRatio(eAspectRatio aspectRatio)
        {
            _aspectRatio = aspectRatio;
            OnSizeChanged();
        }

        public void HandlePipEvent(bool pipChecked)
        {
            _isPip = pipChecked;
            OnSizeChanged();
        }

        private void OnSizeChanged()
        {
            // All four are raised because each depends on width, height or both; bound views would
            // otherwise keep showing stale sizes.
            OnPropertyChanged("VideoWidth");
            OnPropertyChanged("VideoHeight");
            OnPropertyChanged("MiniMapWidth");
            OnPropertyChanged("MiniMapHeight");
        }
    }
}
