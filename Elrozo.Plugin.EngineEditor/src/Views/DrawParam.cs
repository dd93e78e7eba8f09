/*
 * Holds drawing settings for an editor view and tells listeners about changes through
 * INotifyPropertyChanged. Width, ToloranceScale, IsAutoTrack, IsAutoStep and DLBM raise
 * PropertyChanged in their setters, while DrawMode, SetWidth, IsAutoClose and OutType are stored
 * silently.
 */
using System;
using System.ComponentModel;

namespace Elrozo.Plugin.EngineEditor.Views
{
    public class DrawParam : INotifyPropertyChanged
    {
        private double _Width;
        /// <summary>
        /// Backs SetWidth, which stores the value unrounded and raises no notification, unlike
        /// Width.
        /// </summary>
        private double _setWdth;
        public DrawMode DrawMode { get; set; }
        private double _ToloranceScale;

        private bool _IsAutoStep;

        private string _DLBM;

        public double Width
        {
            get
            {
                return _Width;
            }
            set
            {
                // Rounds to two decimals with midpoints going away from zero, so 0.125 becomes
                // 0.13 and -0.125 becomes -0.13, where banker's rounding would give 0.12.
                this._Width = Math.Round(value, 2, MidpointRounding.AwayFromZero);
                // The event fires after the store, so handlers reading Width see the rounded
                // value; the null check skips raising when nobody subscribed.
                if (PropertyChanged!=null)
                {
                    PropertyChanged(this, new PropertyChangedEventArgs("Width"));
                }
            }
        }

        public double SetWidth
        {
            get
            {
                return _setWdth;
            }

            set
            {
                _setWdth = value;
            }
        }

        public bool IsAutoClose { get; set; }

        public string OutType { get; set; }

        public double ToloranceScale
        {
            get
            {
                return _ToloranceScale;
            }

            set
            {
                _ToloranceScale = value;
                if (PropertyChanged != null)
                {
                    PropertyChanged(this, new PropertyChangedEventArgs("ToloranceScale"));
                }
            }
        }

        /// <summary>
        /// Private auto-property used as the backing store for IsAutoTrack.
        /// </summary>
        private bool _IsAutoTrack { get; set; }

        public bool IsAutoTrack
        {
            get
            {
                return _IsAutoTrack;
            }

            set
            {
                _IsAutoTrack = value;
                if (PropertyChanged != null)
                {
                    PropertyChanged(this, new PropertyChangedEventArgs("IsAutoTrack"));
                }
            }
        }

        public bool IsAutoStep
        {
            get
            {
                return _IsAutoStep;
            }

            set
            {
                _IsAutoStep = value;
                if (PropertyChanged != null)
                {
                    PropertyChanged(this, new PropertyChangedEventArgs("IsAutoStep"));
                }
            }
        }

        public string DLBM
        {
            get
            {
                return _DLBM;
            }

            set
            {
                _DLBM = value;
                if (PropertyChanged != null)
                {
                    PropertyChanged(this, new PropertyChangedEventArgs("DLBM"));
                }
            }
        }

        /// <summary>
        /// Each notifying setter raises this on every assignment, even when the new value equals
        /// the old one.
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged;
    }
}
