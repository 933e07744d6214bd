/// <summary>
/// The phase a device command reports progress for.
/// </summary>
public enum LrdMediaDeviceCommandProgressType {
  kLrdMediaDeviceCommandProgress_Transfer,
  kLrdMediaDeviceCommandProgress_Verify,
  kLrdMediaDeviceCommandProgress_Register
}
