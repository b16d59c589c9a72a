/*
 * Shows one digital item: setting Item loads its image through a process-wide cache keyed by the
 * item's image path, then fills the count and credit texts.
 */
using System.Collections.Generic;

namespace caffeine
{
    using System;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Media;
    using System.Windows.Media.Animation;
    using System.Windows.Media.Imaging;

    public partial class DigitalItemView : UserControl
    {
        private DigitalItem _item;
        /// <summary>
        /// Static, so every view shares it; an image requested once is reused for later views with
        /// the same path.
        /// </summary>
        private static Dictionary<string, BitmapImage> _imageCache = new Dictionary<string, BitmapImage>();

        public DigitalItemView()
        {
            InitializeComponent();
        }

        public void LightenText()
        {
            CountTimes.Foreground = Brushes.White;
        }

        public DigitalItem Item
        {
            get { return _item; }
            set
            {
                _item = value;
                if (_item != null)
                {
                    BitmapImage bitmapImage;
                    string key = _item.ImagePath;
                    // On a miss, the image URI is built from the asset base resource plus the path
                    // and adjusted by HttpUtilities before loading.
                    if (!_imageCache.TryGetValue(key, out bitmapImage))
                    {
                        try
                        {
                            bitmapImage = new BitmapImage(new Uri(HttpUtilities.AdjustEndpoint(Properties.Resources.w3_asset_url_base + key)));
                            _imageCache[key] = bitmapImage;
                        }
                        catch (Exception ex)
                        {
                            Log.Error("Downloading digital_item image failed: " + ex.Message);
                            // Caching null after a failure means later views with this path skip
                            // the load and show no image.
                            _imageCache[key] = null;
                            
                        }
                    }

                    ItemImage.Source = bitmapImage;
                    CountText.Text = string.Format("{0}", _item.Count);
                    CreditText.Text = string.Format("{0}", _item.TotalCredits);
                }
            }
        }
    }
}
