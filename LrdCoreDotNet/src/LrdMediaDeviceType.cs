/// <summary>
/// The kind of a device.
/// </summary>
public enum LrdMediaDeviceType {
  /// <summary>
  /// Unknown is 0 and each member after it is one higher, up to Plugin at 10, so reordering shifts
  /// every later value.
  /// </summary>
  kLrdMediaDeviceType_Unknown,
  kLrdMediaDeviceType_InternalHDD,
  kLrdMediaDeviceType_Removable,
  kLrdMediaDeviceType_CD,
  kLrdMediaDeviceType_Network,
  kLrdMediaDeviceType_Lrd,
  kLrdMediaDeviceType_MTP,
  kLrdMediaDeviceType_PTP,
  kLrdMediaDeviceType_MTPCamera,
  kLrdMediaDeviceType_CameraPhoto,
  kLrdMediaDeviceType_Plugin
}
