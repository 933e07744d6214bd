namespace Days.LrdImageItem
{
    /// <summary>
    /// A favourite level (number of stars) handed to a copy or import as its Favorite parameter.
    /// </summary>
    public class FavoriteItem
    {
        public int count { get; private set; }

        public FavoriteItem(int count)
        {
            this.count = count;
        }
    }
}
