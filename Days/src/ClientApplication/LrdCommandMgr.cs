/*
 * Keeps bounded undo and redo lists of commands, and every access to them takes one shared lock.
 * Invoke runs a command and records it only when it reports success. Undo and Redo move the most
 * recent command from one list to the other after calling its undo or redo. Invoke, Undo and Redo
 * return true in every case, so callers learn whether anything is available only from CanUndo and
 * CanRedo.
 */
using System.Collections.Generic;
using System.Linq;

namespace Days.ClientApplication
{
    public class LrdCommandMgr
    {
        public bool Invoke(IUnRedoCommand cmd)
        {
            lock (lk)
            {
                if (cmd.invoke())
                {
                    // With the cap at 100, a full list drops its oldest entry at index 0, so the
                    // undo list never holds more than 100 commands.
                    if (UndoBuffer.Count >= MaxList)
                    {
                        UndoBuffer.RemoveAt(0);
                    }
                    UndoBuffer.Add(cmd);
                    // A newly invoked command ends the redo history, so pending redo entries are
                    // disposed and cleared; a failed invoke leaves both lists as they were.
                    RedoBuffer.ForEach(p => p.dispose());
                    RedoBuffer.Clear();
                }
            }
            return true;
        }
        public bool Undo()
        {
            lock (lk)
            {
                if (UndoBuffer.Count == 0)
                {
                    return true;
                }
                IUnRedoCommand cmd = UndoBuffer.ElementAt<IUnRedoCommand>(UndoBuffer.Count - 1);
                // undo runs before removal, so if it throws, the command stays on the undo list.
                cmd.undo();
                UndoBuffer.RemoveAt(UndoBuffer.Count - 1);
                RedoBuffer.Add(cmd);
            }

            return true;
        }
        public bool Redo()
        {
            lock (lk)
            {
                if (RedoBuffer.Count == 0)
                {
                    return true;
                }
                IUnRedoCommand cmd = RedoBuffer.ElementAt<IUnRedoCommand>(RedoBuffer.Count - 1);
                cmd.redo();
                RedoBuffer.RemoveAt(RedoBuffer.Count - 1);
                UndoBuffer.Add(cmd);
            }

            return true;
        }
        public bool CanUndo()
        {
            lock (lk)
            {
                if (UndoBuffer.Count > 0)
                {
                    return true;
                }
                return false;
            }
        }
        public bool CanRedo()
        {
            lock (lk)
            {
                if (RedoBuffer.Count > 0)
                {
                    return true;
                }
                return false;
            }
        }
        private int MaxList = 100;
        private object lk = new object();
        private List<IUnRedoCommand> UndoBuffer = new List<IUnRedoCommand>();
        private List<IUnRedoCommand> RedoBuffer = new List<IUnRedoCommand>();
    }
}
