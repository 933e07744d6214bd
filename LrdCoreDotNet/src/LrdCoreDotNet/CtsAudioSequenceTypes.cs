/*
 * Names two audio sequence types; DVCAM is 0 and so is the default.
 */
namespace LrdCoreDotNet
{
  public enum CtsAudioSequenceTypes
  {
    CtsAudioSequenceType_DVCAM  = 0,
    CtsAudioSequenceType_SDI    = 1,
  }
}
