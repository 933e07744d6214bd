/*
 * Implicit codes from 0 for balloon notices, mostly start, cancel and finish groups for import,
 * copy, register and upload; inserting a member renumbers every later one.
 */
namespace Days.LrdConstant
{
  public enum LrdBallonMessage
  {
    StartImport,
    CancelImport,
    FinishImport,
    StartCopy,
    CancelCopy,
    FinichCopy,
    StartRegister,
    CancelRegister,
    FinishRegister,
    StartUpload,
    CancelUpload,
    FinishUpload,
    FailUpload,
    Notexist,
    AlreadyExistRegister,
    FinishUploadMulti,
    BulkImport,
    CancelBulkImport,
    CannotRegister,
  }
}
