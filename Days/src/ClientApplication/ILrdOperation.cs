namespace Days
{
    /// <summary>
    /// A job that LrdOperationTask queues and runs: import, register, copy, sequence, upload. It is
    /// found by the path it works on, named for the task list, and cancelled from the UI.
    /// </summary>
    public interface ILrdOperation
    {
        void Do(object arg);
        void Cancel();
        bool IsCancel();
        string GetOperationPath();
        string GetOperationName();
        void SetOperaionName(string name);
        void SetObject(object obj);
    }
}
