// Left out of the build (Days.csproj builds no *.other.cs): members moved unchanged from MainWindow.DragStart.cs.
namespace Days.ClientApplication
{
    public partial class MainWindow
    {
        // GetDragIDList: the build keeps MainWindow.ListSelection.cs's copy.
        // C#ぽくないんでほんとはやりたくなかったんですが…。
        System.Collections.Generic.IEnumerable<ulong> GetDragIDList(System.Collections.IList list)
        {
            // Lazy sequence: IDs are produced only when enumerated, and items without a Guid are
            // skipped.
            foreach (var item in list) {
                var p = item as LrdImageItem.ImageFile;
                if (p.Guid == null) continue;
                yield return p.Guid.id;
            }
        }
    }
}
