/*
 * Permission levels ascend as 0, 0x8000 (32768), 0xC000 (49152) and 0xFFFF (65535), so comparing
 * them as numbers orders them.
 */
namespace LrdCoreDotNet
{
  public enum CtsPropPagePermission
  {
    CtsPropPagePermissionLowest          = (0x0 << 12),
    CtsPropPagePermissionUser            = (0x8 << 12),
    CtsPropPagePermissionAdministrator   = (0xC << 12),
    CtsPropPagePermissionHighest         = (0xFFFF),
  }
}
