/// <summary>
/// The commands DaysCore.CreateMediaCommand makes.
/// </summary>
public enum LrdMediaCommandID {
  kLrdMediaImportLogVerifyCommandID,
  kLrdMediaImportLogDeleteCommandID
}
