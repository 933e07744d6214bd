/*
 * Holds the outcome of linking one image to GPX data: the image asset, latitude, longitude, GPX
 * time, name and check state are WPF dependency properties, and the file path and tag ID are plain
 * fields. Because a DependencyObject is tied to the thread that created it, getObject reads a
 * property by running GetValue as a task on a scheduler the caller supplies. The constructor sets
 * every value to a fixed default.
 */
using System;
using System.Collections.Concurrent;
using System.Threading.Tasks;



using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;

using System.Windows.Threading;

using System.Runtime.Serialization.Json;
using System.Security.Cryptography;
using System.Web;
using Days.LrdImageItem;


namespace Days.ClientApplication
{
    /// <summary>
    /// A class to hold the results of a GPX Linker
    /// </summary>
    public class GpxLinkResult : DependencyObject
    {
        /// <summary>
        /// Plain field rather than a dependency property, so changing it raises no property-change
        /// notification for bindings.
        /// </summary>
        public string filePath;


        internal static readonly DependencyProperty imageAssetProperty =
            DependencyProperty.Register("imageAsset", typeof(ImageFile), typeof(GpxLinkResult));

        public ImageFile imageAsset
        {
            get { return (ImageFile)GetValue(imageAssetProperty); }
            set { SetValue(imageAssetProperty, value); }
        }
        internal static readonly DependencyProperty latitudeProperty =
            DependencyProperty.Register("latitude", typeof(double), typeof(GpxLinkResult));

        public double latitude
        {
            get { return (double)GetValue(latitudeProperty); }
            set { SetValue(latitudeProperty, value); }
        }
        internal static readonly DependencyProperty longitudeProperty =
             DependencyProperty.Register("longitude", typeof(double), typeof(GpxLinkResult));

        public double longitude
        {
            get { return (double)GetValue(longitudeProperty); }
            set { SetValue(longitudeProperty, value); }
        }
        /// <summary>
        /// Registered as private, so code outside this class cannot pass this key to getObject.
        /// </summary>
        private static readonly DependencyProperty gpxDateProperty =
            DependencyProperty.Register("gpxDate", typeof(DateTime), typeof(GpxLinkResult));

        public DateTime gpxDate
        {
            get { return (DateTime)GetValue(gpxDateProperty); }
            set { SetValue(gpxDateProperty, value); }
        }

        /// <summary>
        /// 檔名
        /// </summary>
        private static readonly DependencyProperty nameProperty =
            DependencyProperty.Register("name", typeof(string), typeof(GpxLinkResult));

        public string name
        {
            get { return (string)GetValue(nameProperty); }
            set { SetValue(nameProperty, value); }
        }

        internal static readonly DependencyProperty IsCheckBoxProperty =
       DependencyProperty.Register("IsCheckBox", typeof(bool), typeof(GpxLinkResult));
        public bool IsCheckBox
        {
            get { return (bool)GetValue(IsCheckBoxProperty); }
            set { SetValue(IsCheckBoxProperty, value); }
        }



        /// <summary>
        /// Passes prop as the task's state, so GetPropertyValue runs on whatever thread ts
        /// schedules onto; the fresh CancellationToken means the read cannot be cancelled.
        /// </summary>
        public async Task<object> getObject(DependencyProperty prop, System.Threading.Tasks.TaskScheduler ts)
        {
            return await System.Threading.Tasks.Task<object>.Factory.StartNew(GetPropertyValue, prop, new System.Threading.CancellationToken(), System.Threading.Tasks.TaskCreationOptions.None, ts);
        }
        private object GetPropertyValue(object arg)
        {
            return GetValue(arg as DependencyProperty);
        }
        /// <summary>
        /// The registrations give no default metadata, so these assignments store local values; new
        /// DateTime() is DateTime.MinValue.
        /// </summary>
        public GpxLinkResult()
        {
            latitude = 0.0;
            longitude = 0.0;
            gpxDate = new DateTime();
            name = string.Empty;
            IsCheckBox = false;
            filePath = string.Empty;
            newTagID = null;
        }


        /// <summary>
        /// Plain field that stays null until another part of the program assigns it.
        /// </summary>
        public LrdTagID newTagID;
    }
}
