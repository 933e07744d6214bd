/// <summary>
/// Where a device command comes from.
/// </summary>
public enum LrdMediaDeviceCommandSource {
  kLrdMediaDeviceCommandSource_UI,
  kLrdMediaDeviceCommandSource_Sidebar,
  kLrdMediaDeviceCommandSource_Playlist,
  kLrdMediaDeviceCommandSource_Internal,
  kLrdMediaDeviceCommandSource_LocalDirectly,
  kLrdMediaDeviceCommandSource_RemoteDirectly
}
