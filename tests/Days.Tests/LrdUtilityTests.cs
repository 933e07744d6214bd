using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using Days.Tools;
using Microsoft.CSharp.RuntimeBinder;
using Xunit;

public class LrdUtilityTests
{
    // The Vimeo plug-in's settings round trip: written with CreateJson, read back with Parse.
    [Fact]
    public void JsonSettingsRoundTrip()
    {
        var dic = new Dictionary<string, string> { { "privates", "2" }, { "downloadable", "True" }, { "ID", "preset1" } };
        string text = Json.CreateJson(dic).ToString();

        dynamic o = Json.Parse(text);
        Assert.True(o.IsDefined("privates"));
        Assert.False(o.IsDefined("password"));
        string privates = o.privates;
        Assert.Equal("2", privates);
        Assert.Throws<RuntimeBinderException>(() => { string p = o.password; });

        // The host drops the ID before it stores the rest.
        o.Delete("ID");
        dynamic stored = Json.Parse(o.ToString());
        Assert.False(stored.IsDefined("ID"));
        Assert.True(stored.IsDefined("downloadable"));
    }

    // Callers cancel the queued work and settle their task count with what Cancel returns; the
    // running task goes on.
    [Fact]
    public void CancelTakesOnlyTheQueuedTasks()
    {
        var ts = new LimitedConcurrencyLevelTaskScheduler(1);
        var factory = new TaskFactory(ts);
        var release = new ManualResetEventSlim(false);
        var started = new ManualResetEventSlim(false);
        Task first = factory.StartNew(() => { started.Set(); release.Wait(); });
        Task second = factory.StartNew(() => { });
        Task third = factory.StartNew(() => { });
        Assert.True(started.Wait(5000));

        Assert.Same(first, ts.CurrentTask);
        Assert.Equal(1, ts.GetProcessingCount());
        Assert.Equal(2, ts.GetRestCount());
        Assert.Equal(2, ts.Cancel());

        release.Set();
        Assert.True(first.Wait(5000));
        Assert.Equal(0, ts.GetRestCount());
        Assert.Equal(TaskStatus.WaitingToRun, second.Status);
        Assert.Equal(TaskStatus.WaitingToRun, third.Status);
    }
}
