/*
 * A five-star rating control. Clicking a star image passes that image's Tag string to
 * SetFavoriteLevel. SetFavoriteLevel stores the level, shows the filled star on f1 up to that
 * level and the empty star on the rest, then raises ChangeEvent. The int overload lets other code
 * set a level, and GetFavLevel reads it back.
 */
using GalsaVia;
using System;
using System.Globalization;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Imaging;

namespace Days.ClientApplication
{
    public partial class LrdSearchFavorite : UserControl
    {
        /// <summary>
        /// Both bitmaps are static, so they are created once and shared by every instance of the
        /// control.
        /// </summary>
        static BitmapFrame nonfav = BitmapFrame.Create(new Uri(GarsavelIconResources.GarsavelNoFavoriteStarImage));
        static BitmapFrame fav = BitmapFrame.Create(new Uri(GarsavelIconResources.GarsavelFavoriteStarImage));

        public delegate void ChangeEventHandler();

        public ChangeEventHandler ChangeEvent;

        /// <summary>
        /// Stays 0 until a level from "1" to "5" is set.
        /// </summary>
        private int faiv_level;

        public LrdSearchFavorite()
        {
            this.InitializeComponent();
        }
        private void FavoriteClick(object sender, RoutedEventArgs e)
        {
            Image image = sender as Image;
            if (image == null)
            {
                return ;
            }
            // The Tag is read as a string such as "3", so it goes through the same switch as the
            // int overload.
            String level = (String)image.Tag;
            SetFavoriteLevel(level);
            // Marking the event handled keeps the click from bubbling on to parent elements.
            e.Handled = true;
        }
        internal void SetFavoriteLevel(int id)
        {
            this.SetFavoriteLevel(id.ToString(CultureInfo.InvariantCulture));
        }
        private void SetFavoriteLevel(String id)
        {
            // Any other id, such as "0" or "6", matches no case: the level and images stay
            // unchanged, but ChangeEvent below still fires.
            switch (id)
            {
                case "1":
                    this.faiv_level = 1;
                    f1.Source = fav;
                    f2.Source = nonfav;
                    f3.Source = nonfav;
                    f4.Source = nonfav;
                    f5.Source = nonfav;
                    break;
                case "2":
                    this.faiv_level = 2;
                    f1.Source = fav;
                    f2.Source = fav;
                    f3.Source = nonfav;
                    f4.Source = nonfav;
                    f5.Source = nonfav;
                    break;
                case "3":
                    this.faiv_level = 3;
                    f1.Source = fav;
                    f2.Source = fav;
                    f3.Source = fav;
                    f4.Source = nonfav;
                    f5.Source = nonfav;
                    break;
                case "4":
                    this.faiv_level = 4;
                    f1.Source = fav;
                    f2.Source = fav;
                    f3.Source = fav;
                    f4.Source = fav;
                    f5.Source = nonfav;
                    break;
                case "5":
                    this.faiv_level = 5;
                    f1.Source = fav;
                    f2.Source = fav;
                    f3.Source = fav;
                    f4.Source = fav;
                    f5.Source = fav;
                    break;
            }

            // Raised after every call, even when the level did not change.
            if (this.ChangeEvent != null)
            {
                this.ChangeEvent();
            }
        }

        internal int GetFavLevel()
        {
            return this.faiv_level;
        }
    }
}
