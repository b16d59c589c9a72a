/*
 * Turns raw camera frames into frozen WPF bitmaps: the pointer overload copies unmanaged bytes
 * into an array and hands them to the array overload, which decodes MJPG data or wraps BGRA32
 * pixels. Failures in either are funneled into one counter that logs and reports at intervals, and
 * MinimumJpegSize measures a blank frame's JPEG once and caches the length.
 */
namespace caffeine
{
    using System;
    using System.IO;
    using System.Runtime.InteropServices;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Media;
    using System.Windows.Media.Imaging;

    internal class ImageUtilities
    {
        /// <summary>
        /// JpegBitmapEncoder quality on its 1 to 100 scale.
        /// </summary>
        public const int kDefaultJpegQuality = 80;

        private const double kDpi = 96.0;
        private const int kBpp = 4;

        /// <summary>
        /// Zero means not yet measured; MinimumJpegSize fills it on the first call.
        /// </summary>
        private static long _minimumJpegSize;

        public static long MinimumJpegSize()
        {
            // returns the minimum size of a 1280x720 JPEG

            if (_minimumJpegSize == 0)
            {
                const int width = 1280;
                const int height = 720;
                const int bpp = 4;

                var bitmap = new WriteableBitmap(width, height, kDpi, kDpi, PixelFormats.Bgra32, null);
                // The buffer is 1280 * 720 * 4 = 3,686,400 zeroed bytes, so the encoded image is a
                // uniform blank frame, with stride 1280 * 4 = 5120.
                var data = new byte[width * height * bpp];
                // ReSharper disable once AssignNullToNotNullAttribute
                bitmap.WritePixels(new Int32Rect(0, 0, width, height), data, width * bpp, 0);

                var encoder = new JpegBitmapEncoder();
                encoder.QualityLevel = kDefaultJpegQuality;
                encoder.Frames.Add(BitmapFrame.Create(bitmap));

                using (var ms = new MemoryStream())
                {
                    encoder.Save(ms);
                    _minimumJpegSize = ms.Length;
                }
            }
            return _minimumJpegSize;
        }


        public static BitmapSource CreateBitmapSource(IntPtr data, int byteCount, int width, int height, CaffeineVideoFormat format)
        {
            // convert to byte[]
            try
            {
                var bytes = new byte[byteCount];
                // Copies exactly byteCount bytes, so the data pointer must cover that many; any
                // exception here is counted like a decode failure and yields null.
                Marshal.Copy(data, bytes, 0, byteCount);
                return CreateBitmapSource(bytes, byteCount, width, height, format);
            }
            catch (Exception ex)
            {
                CreateBitmapSource_OnException(ex);
            }

            return null;
        }
        public static BitmapSource CreateBitmapSource(byte[] bytes, int byteCount, int width, int height, CaffeineVideoFormat format)
        {
            WriteableBitmap bitmap = null;

            try
            {
                if (format == CaffeineVideoFormat.VideoFormat_MJPG)
                {
                    using (var ms = new MemoryStream(bytes))
                    {
                        BitmapDecoder decoder = BitmapDecoder.Create(ms, BitmapCreateOptions.None, BitmapCacheOption.Default);
                        // Only the first decoded frame is used; with none, the error is logged and
                        // null is returned.
                        if (decoder.Frames.Count > 0)
                        {
                            BitmapFrame frame = decoder.Frames[0];

                            var background = new ImageBrush();
                            bitmap = new WriteableBitmap(frame);
                            
                        }
                        else
                        {
                            Log.Error("JPEG could not be decoded");
                        }
                    }
                }
                else
                {
                    var rect = new Int32Rect(0, 0, width, height);
                    // Non-MJPG input is treated as tightly packed BGRA32 with stride width * 4, so
                    // a 640x480 frame needs 1,228,800 bytes.
                    bitmap = new WriteableBitmap(rect.Width, rect.Height, kDpi, kDpi, PixelFormats.Bgra32, null);

                    bitmap.WritePixels(rect, bytes, rect.Width * kBpp, 0);
                }
            }
            catch (Exception ex)
            {
                CreateBitmapSource_OnException(ex);
            }

            if (bitmap != null)
            {
                // Freezing makes the bitmap read-only so it can be used from threads other than
                // the one that created it.
                bitmap.Freeze();
                return bitmap;
            }
            else
            {
                return null;
            }

        }

        private static void CreateBitmapSource_OnException(Exception ex)
        {
            // Post-increment: reports holds the count before this failure, so failures 1, 1001,
            // 2001 and so on match reports 0, 1000, 2000.
            ulong reports = _cameraPreviewFailure++;

            // Log the first failure and send one report to Megaman for every thousand failures
            if (reports % 1000 == 0)
            {
                Log.Error("Camera preview failed, selected camera is failing to generate MJPG [" + ex.Message + "]");
                Megaman.CameraPreviewImageCreationFailed(AudioVisualDevices.SelectedCameraName, ex.Message);
            }


        }

        private static ulong _cameraPreviewFailure = 0;

    }
}
