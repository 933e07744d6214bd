/*
 * Distinct bits from 1 to 32; OR-ing Download and Upload gives 48.
 */
namespace Days.LrdConstant
{
  public enum LrdPlugInFunction
  {
    Open = 1,
    Close = 2,
    Thread = 4,
    ChangeProperty = 8,
    Download = 16,
    Upload = 32
  }
}
