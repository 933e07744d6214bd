namespace Days.ClientApplication
{
    /// <summary>
    /// A score and the index of the item it belongs to.
    /// </summary>
    internal class IndexedDifference<T1, T2>
    {
        public T1 dif;
        public T2 index;

        public IndexedDifference(T1 dif, T2 index)
        {
            this.dif = dif;
            this.index = index;
        }
    }
}
