/*
 * Message codes numbered from 0, with Null first and CALL_IMAGE_AT_SELECTEDTHUM at 22; because
 * codes are positional, inserting a member shifts every later code.
 */
namespace Days.LrdConstant
{
  public enum LrdMessage
  {
    Null,
    UpdateDB,
    DeleteAssets,
    procEnd,
    changeSettings,
    ImportProgress,
    ImportCopy1Finished,
    ImportProgressEnd,
    ImportCancel,
    ImportTag,
    InsertNewDeviceSelect,
    AlreadyResigtered,
    BOOTfromEDIUS,
    BOOTfromService,
    TestAlive,
    CopyCommandFromPD,
    CopyCommandFromID,
    EndDeskTopApp,
    UpData,
    RegisterFiles,
    CopyCommand,
    StartBrowser,
    CALL_IMAGE_AT_SELECTEDTHUM
  }
}
