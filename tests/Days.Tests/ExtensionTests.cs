/*
 * Tests the cancellable ForEach extension. The token is checked only after an item has run, so
 * cancelling stops the loop after the current item, and a token that is already cancelled still
 * lets the first item run.
 */
using System.Collections.Generic;
using System.Threading;
using Days.ClientApplication;
using Xunit;

namespace Days.Tests
{
    public class ExtensionTests
    {
        [Fact]
        public void ForEachStopsAfterTheItemDuringWhichCancelWasRequested()
        {
            var cts = new CancellationTokenSource();
            var done = new List<int>();
            new[] { 1, 2, 3, 4 }.ForEach(i => { done.Add(i); if (i == 2) cts.Cancel(); }, cts.Token);
            Assert.Equal(new[] { 1, 2 }, done);
        }

        [Fact]
        public void ForEachRunsOneItemWhenAlreadyCancelled()
        {
            var done = new List<int>();
            new[] { 1, 2 }.ForEach(i => done.Add(i), new CancellationToken(true));
            Assert.Equal(new[] { 1 }, done);
        }
    }
}
