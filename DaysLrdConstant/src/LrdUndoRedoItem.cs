/*
 * Implicit keys 0 to 6 naming the parts of an undo or redo entry.
 */
namespace Days.LrdConstant
{
  public enum LrdUndoRedoItem
  {
    OperationString,
    ReOperationString,
    UndoOperation,
    RedoOperation,
    SelectedItems,
    DatebaseOperation,
    Argument
  }
}
