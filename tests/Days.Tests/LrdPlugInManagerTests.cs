using System;
using System.IO;
using System.Linq;
using Days.LrdConstant;
using Days.LrdPlugIn;
using Xunit;

// The build copies LrdForVimeo.dll and its Vimeo client into this test's Plugin folder, which the
// manager reads once, when it is first used.
public class LrdPlugInManagerTests
{
    static readonly string PluginDir = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Plugin");

    [Fact]
    public void LoadsTheVimeoPlugInAsUploader()
    {
        var plugins = LrdPlugInManager.GetInstance().GetPlugIns(LrdPlugInType.UpLoader).ToList();

        var vimeo = Assert.Single(plugins);
        Assert.Equal(Path.Combine(PluginDir, "LrdForVimeo.dll"), vimeo[LrdPluginEnum.DllName]);
        Assert.Equal("Vimeo", vimeo[LrdPluginEnum.Name]);
        Assert.Equal("Vimeo", vimeo[LrdPluginEnum.Match]);
        Assert.Equal("LrdForVimeoAPI.LrdVimeoPlugIn", ((Type)vimeo[LrdPluginEnum.Type]).FullName);
        long caps = (long)vimeo[LrdPluginEnum.Capabilities];
        Assert.NotEqual(0, caps & (long)LrdPluginFileFolderType.SupportWmvMpgReady);
        Assert.Equal(0, caps & (long)LrdPluginFileFolderType.SupportFolderStructure);
        // The host looks an uploader up again by the name it stored.
        Assert.Same(vimeo, LrdPlugInManager.GetInstance().GetPlugIn("Vimeo"));
    }

    // Vimeo.dll lies beside the plug-in but has no Vimeo.Vimeo entry type: it is skipped.
    [Fact]
    public void SkipsADllWithoutEntryType()
    {
        Assert.True(File.Exists(Path.Combine(PluginDir, "Vimeo.dll")));
        var listed = LrdPlugInManager.GetInstance().GetPlugIns(LrdPlugInType.UpLoader)
            .Concat(LrdPlugInManager.GetInstance().GetPlugIns(LrdPlugInType.DownLoader));
        Assert.All(listed, p => Assert.Equal("LrdForVimeo.dll", Path.GetFileName((string)p[LrdPluginEnum.DllName])));
    }
}
