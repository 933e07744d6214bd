using System.Collections.ObjectModel;

namespace Days.LrdImageItem
{
    /// <summary>
    /// An entry of a smart-search list: a tag, an album or a fixed choice (media type, frame
    /// rate …) with its name and its ID or flag value.
    /// </summary>
    public class TagClass
    {
        public string TagName { get; private set; }
        public ulong TagID { get; private set; }

        public TagClass(string name, ulong id)
        {
            TagName = name;
            TagID = id;
        }

        public override string ToString()
        {
            return TagName;
        }
    }

    public class TagClassList : ObservableCollection<TagClass>
    {
    }
}
