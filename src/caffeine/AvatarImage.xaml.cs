/*
 * Shows a user's avatar. It starts with the application's "logo" drawing as a fallback and swaps
 * in the downloaded image if the fetch succeeds. The constructor first binds an AvatarSource that
 * holds the fallback. FetchAvatar then downloads synchronously and replaces the DataContext with a
 * new AvatarSource whose ValueIsFallback is false. Any exception leaves the fallback in place.
 * AvatarSource raises PropertyChanged so bindings to Value and ValueIsFallback refresh.
 */
using System;
using System.ComponentModel;
using caffeine.Properties;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Media.Imaging;

namespace caffeine
{
    /// <summary>
    /// Interaction logic for AvatarImage.xaml
    /// </summary>
    public partial class AvatarImage : UserControl
    {
        static AvatarImage()
        {
            // Looked up once per process. Application.Current must be able to resolve a "logo"
            // DrawingImage before the first avatar is built; otherwise FindResource throws and the
            // type cannot initialise.
            defaultImage = (DrawingImage)Application.Current.FindResource("logo");
        }

        /// <summary>
        /// Passes a null Uri. The download then throws inside FetchAvatar, which is caught, so this
        /// form shows the default image.
        /// </summary>
        public AvatarImage() : this(null) {}

        public AvatarImage(Uri avatarUrl)
        {
            InitializeComponent();
            // Set before the download so the fallback stays bound if FetchAvatar throws or times
            // out.
            this.DataContext = new AvatarImage.AvatarSource(defaultImage, true);
            FetchAvatar(avatarUrl);
        }

        void FetchAvatar(Uri avatarUrl)
        {
            try
            {
                using (var client = new HttpClient())
                {
                    // Waiting on .Result blocks the calling thread for up to 4 seconds. A response
                    // larger than 8,192,000 bytes makes the request fail, and the fallback
                    // remains.
                    client.Timeout = TimeSpan.FromSeconds(4.0);
                    client.MaxResponseContentBufferSize = 8192000;
                    using (var stream = new MemoryStream(client.GetByteArrayAsync(avatarUrl).Result))
                    {
                        // OnLoad reads all the pixels before the stream is disposed. Only the
                        // first frame is kept, so a multi-frame image shows its first frame.
                        var frame = BitmapDecoder.Create(stream, BitmapCreateOptions.None, BitmapCacheOption.OnLoad).Frames.First();
                        this.DataContext = new AvatarSource(frame, false);
                    }
                }
            }
            catch (Exception)
            {
                // We don't care if this fails - the default icon will do.
            }
        }

        private static DrawingImage defaultImage;

        private class AvatarSource : INotifyPropertyChanged
        {
            public ImageSource Value
            {
                get
                {
                    return this.valueValue;
                }
                set
                {
                    this.valueValue = value;
                    this.NotifyPropertyChanged("Value");
                }
            }

            public bool ValueIsFallback
            {
                get
                {
                    return this.valueIsFallbackValue;
                }
                set
                {
                    // Notifies only when the value actually changes, whereas Value notifies on
                    // every set.
                    bool flag = value != this.valueIsFallbackValue;
                    if (flag)
                    {
                        this.valueIsFallbackValue = value;
                        this.NotifyPropertyChanged("ValueIsFallback");
                    }
                }
            }

            public AvatarSource(ImageSource value, bool valueIsFallback)
            {
                this.Value = value;
                this.ValueIsFallback = valueIsFallback;
            }
            
            public event PropertyChangedEventHandler PropertyChanged;

            private void NotifyPropertyChanged(string propertyName)
            {
                var pc = this.PropertyChanged;
                if (pc != null)
                {
                    pc(this, new PropertyChangedEventArgs(propertyName));
                }
            }

            private ImageSource valueValue;
            private bool valueIsFallbackValue;
        }
    }
}
