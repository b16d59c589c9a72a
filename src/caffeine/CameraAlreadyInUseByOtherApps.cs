/*
 * Keeps one process-wide boolean saying whether the camera is in use, reached through a lazily
 * created single instance that raises PropertyChanged whenever the value really changes, so that
 * listeners or data bindings can react.
 */
using System;
using System.ComponentModel;
using System.Runtime.CompilerServices;

namespace caffeine
{
    public sealed class CameraAlreadyInUseByOtherApps : INotifyPropertyChanged
    {
        private static CameraAlreadyInUseByOtherApps _instance = null;
        private bool _isCameraInUse;

        /// <summary>
        /// Private so that Instance is the only way to get an object.
        /// </summary>
        private CameraAlreadyInUseByOtherApps()
        {
        }

        public static CameraAlreadyInUseByOtherApps Instance
        {
            get
            {
                if (_instance == null)
                {
                    _instance = new CameraAlreadyInUseByOtherApps();
                }
                return _instance;
            }
        }

        public bool IsCameraInUse
        {
            get
            {
                return _isCameraInUse;
            }
            set
            {
                // Assigning the current value again raises no event, so listeners see only real
                // transitions such as false to true.
                if (value != _isCameraInUse)
                {
                    _isCameraInUse = value;
                    NotifyPropertyChanged();
                }
            }
        }

        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// CallerMemberName supplies "IsCameraInUse" when this is called from that setter.
        /// </summary>
        private void NotifyPropertyChanged([CallerMemberName] String propertyName = null)
        {
            if (PropertyChanged != null)
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
        }

    }
}
