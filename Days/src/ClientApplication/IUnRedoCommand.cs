namespace Days.ClientApplication
{
    /// <summary>
    /// A user action that LrdCommandMgr records: invoke does it (true when there is something to undo),
    /// undo and redo take it back and do it again, dispose lets go of what it holds.
    /// </summary>
    public interface IUnRedoCommand
    {
        bool invoke();
        bool undo();
        bool redo();
        void dispose();
    }
}
