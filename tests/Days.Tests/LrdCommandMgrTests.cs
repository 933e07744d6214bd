using System.Collections.Generic;
using System.Linq;
using Days.ClientApplication;
using Xunit;

namespace Days.Tests
{
    // The undo manager's history rules.
    public class LrdCommandMgrTests
    {
        class Step : IUnRedoCommand
        {
            public readonly int n;
            public readonly List<string> log;
            public bool done = true;
            public Step(int n, List<string> log) { this.n = n; this.log = log; }
            public bool invoke() { return done; }
            public bool undo() { log.Add("undo " + n); return true; }
            public bool redo() { log.Add("redo " + n); return true; }
            public void dispose() { log.Add("dispose " + n); }
        }

        // At most 100 actions are kept: the 101st pushes the first out, and undo runs newest first.
        [Fact]
        public void HistoryKeepsTheLast100Actions()
        {
            var log = new List<string>();
            var mgr = new LrdCommandMgr();
            for (int i = 1; i <= 101; i++) mgr.Invoke(new Step(i, log));

            while (mgr.CanUndo()) mgr.Undo();

            Assert.Equal(Enumerable.Range(2, 100).Reverse().Select(i => "undo " + i), log);
            mgr.Redo();
            Assert.Equal("redo 2", log.Last());
        }

        // A new action drops (and disposes) what could be redone; an action that did nothing is not recorded.
        [Fact]
        public void ANewActionDropsTheRedoHistory()
        {
            var log = new List<string>();
            var mgr = new LrdCommandMgr();
            mgr.Invoke(new Step(1, log));
            mgr.Undo();
            Assert.True(mgr.CanRedo());

            mgr.Invoke(new Step(2, log) { done = false });
            Assert.True(mgr.CanRedo());
            Assert.False(mgr.CanUndo());

            mgr.Invoke(new Step(3, log));
            Assert.False(mgr.CanRedo());
            Assert.Equal(new[] { "undo 1", "dispose 1" }, log);
        }
    }
}
