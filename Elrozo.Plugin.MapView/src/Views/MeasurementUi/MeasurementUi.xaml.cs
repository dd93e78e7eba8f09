/*
 * Window with three mode buttons for measurement. Each button highlights itself in gray, resets
 * the other two to white and reports a mode code through ActionsUpda. Closing the window reports
 * 3.
 */
using KGIS.Framework.Utils;
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Media;

namespace Elrozo.Plugin.MapView.Views.MeasurementUi
{
    /// <summary>
    /// MeasurementUi.xaml çš„äº¤äº’é€»è¾‘
    /// </summary>
    public partial class MeasurementUi : KGIS.Framework.Utils.BaseWindow
    {
        /// <summary>
        /// Receives 0 for length, 1 for area, 2 for the button named ComputationalGeo and 3 on
        /// close. It is invoked with no null check, so it must be assigned before the user clicks a
        /// button or closes the window.
        /// </summary>
        public Action<int> ActionsUpda;
        public MeasurementUi()
        {
           
            InitializeComponent();
        }

        private void Btn_length_Click(object sender, RoutedEventArgs e)
        {
            this.Btn_length.Background = new SolidColorBrush(Colors.Gray);
            this.Btn_Area.Background = new SolidColorBrush(Colors.White);
            this.btn_ComputationalGeo.Background = new SolidColorBrush(Colors.White);

            // The area grid is hidden rather than collapsed, so it keeps its layout space. A grid
            // that is already collapsed is left collapsed.
            if (this.Grid_Area.Visibility != Visibility.Collapsed)
            {
                this.Grid_Area.Visibility = Visibility.Hidden;
            }
            if (this.Grid_Length.Visibility != Visibility.Visible)
            {
                this.Grid_Length.Visibility = Visibility.Visible;
            }
            this.ActionsUpda(0);
           
        }

        private void Btn_Area_Click(object sender, RoutedEventArgs e)
        {
            this.Btn_Area.Background = new SolidColorBrush(Colors.Gray);
            this.Btn_length.Background = new SolidColorBrush(Colors.White);
            this.btn_ComputationalGeo.Background = new SolidColorBrush(Colors.White);

            this.Grid_Area.Visibility = Visibility.Visible;
            this.Grid_Length.Visibility = Visibility.Hidden;
            this.ActionsUpda(1);
         
        }

        /// <summary>
        /// Changes neither grid's visibility, so whichever grid was shown stays visible.
        /// </summary>
        private void btn_ComputationalGeo_Click(object sender, RoutedEventArgs e)
        {
            this.btn_ComputationalGeo.Background = new SolidColorBrush(Colors.Gray);
            this.Btn_Area.Background = new SolidColorBrush(Colors.White);
            this.Btn_length.Background = new SolidColorBrush(Colors.White);
            this.ActionsUpda(2);
            
        }

        private void BaseWindow_Closed(object sender, EventArgs e)
        {
            // The closed mode is reported before Close is called, so the receiver can end its
            // measuring while the window object is still reachable.
            this.ActionsUpda(3);
            this.Close();
       
        }
    }
}
