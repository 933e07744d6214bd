/// <summary>
/// The commands a device node offers.
/// </summary>
public enum LrdMediaDeviceCommandID {
  kLrdMediaDeviceCommand_Register,
  kLrdMediaDeviceCommand_BulkImport,
  kLrdMediaDeviceCommand_OpenPlayer,
  kLrdMediaDeviceCommand_RefreshEntireSubtree,
  kLrdMediaDeviceCommand_Eject,
  kLrdMediaDeviceCommand_ContainsDirTag
}
