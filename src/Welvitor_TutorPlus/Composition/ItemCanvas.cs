/*
 * A canvas that keeps its background picture as a string in ImageData and rebuilds an ImageBrush
 * from it on initialization. Before serialization the brush's image size goes into
 * BackgroundImageSize and the brush is dropped. After loading, FinishPreparation decodes the
 * string again at that recorded size.
 */
using TELVAREN.NUI.ScratchPad.IO;
using TELVAREN.Utils.IO;
using TELVAREN.WPF.Controls.Images;
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using log4net;

namespace TELVAREN.NUI.ScratchPad.Composition
{
    public class ItemCanvas : Canvas, IPersistent
    {
        public string ImageData { get; set; }
        public Size BackgroundImageSize { get; set; }

        /// <summary>
        /// Decodes ImageData at BackgroundImageSize on each read, because nothing is cached in this
        /// class.
        /// </summary>
        public BitmapImage ImageSource
        {
            get { 
                return NImageHelper.GetBitmapImageFromString(ImageData, new Size(BackgroundImageSize.Width, BackgroundImageSize.Height));
            }
        }

        public KBackgroundTypes BackgroundType { get; set; }
        
        public void Init()
        {
            // A canvas with no image string keeps whatever Background it already has.
            if(ImageData == null)
            {
                return;
            }
            // A non-image background, such as a solid colour brush, is left alone. Only an empty
            // or image background is replaced.
            if(this.Background == null || this.Background is ImageBrush)
            {
                this.Background = new ImageBrush(ImageSource);
            }
        }

        protected override void OnInitialized(EventArgs e)
        {
            base.OnInitialized(e);

            Init();
        }

        public void PrepareForSerialization()
        {
            if(this.Background is ImageBrush)
            {
                ImageBrush imageBrush = this.Background as ImageBrush;
                BackgroundImageSize = new Size(imageBrush.ImageSource.Width, imageBrush.ImageSource.Height);
                // The brush is cleared here and rebuilt by FinishPreparation from ImageData and
                // the size just recorded.
                this.Background = null;
            }            
        }

        public void InitAfterDeserialization()
        {
        }

        public void FinishPreparation()
        {
            Init();
        }


        public string ToJson()
        {
            // Returns fixed text, not the canvas contents.
            return "{Item Canvas}";
        }
    }
}
