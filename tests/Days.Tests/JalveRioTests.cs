using Days.JalveRio;
using Xunit;

public class JalveRioTests
{
    // Editing several items' properties: a loaded value is no change, an edit is, and an edit back
    // to the loaded value is none again; while the box has the focus the change mark waits.
    [Fact]
    public void PropertyEditMarksChanges()
    {
        var maker = new Prop<string>();
        maker.InitValue = "Canon";
        maker.Value = "Canon";
        Assert.False(maker.IsChangedValue);

        maker.Value = "Nikon";
        Assert.True(maker.IsChangedValue);
        maker.Value = "Canon";
        Assert.False(maker.IsChangedValue);

        // Differing values load as null; an empty text is then no change.
        var model = new Prop<string>();
        model.Value = "";
        Assert.False(model.IsChangedValue);

        maker.IsChangedValueNotify = false;
        maker.Value = "Sony";
        Assert.False(maker.IsChangedValue);
        maker.IsChangedValueNotify = true;
        Assert.True(maker.IsChangedValue);
    }

    // Tags by metadata: the label a user picks and the core's id give the same tag name, and back.
    [Fact]
    public void MetaDataLabelsAndIds()
    {
        Assert.Equal("CtsMetaDataId_323", LrdStringConvert.GetMetaDataIDString(CtsMetaDataId.CtsMetaDataId_DeviceMakerName));
        Assert.Equal("CtsMetaDataId_324", LrdStringConvert.GetMetaDataIDString(CtsMetaDataId.CtsMetaDataId_DeviceModelName));
        Assert.Equal("CtsMetaDataId_308", LrdStringConvert.GetMetaDataIDString(CtsMetaDataId.CtsMetaDataId_Creator));
        Assert.Equal(string.Empty, LrdStringConvert.GetMetaDataIDString(CtsMetaDataId.CtsMetaDataId_Comment));

        foreach (string id in new[] { "CtsMetaDataId_323", "CtsMetaDataId_324", "CtsMetaDataId_308" })
            Assert.Equal(id, LrdStringConvert.GetMetaDataIDString(LrdStringConvert.GetMetaDataIDToString(id)));
        Assert.Equal("GPX", LrdStringConvert.GetMetaDataIDString("GPX"));
        Assert.Equal(string.Empty, LrdStringConvert.GetMetaDataIDToString("GPX"));
    }
}
