/*
 * Names resampling filters numbered 1 to 7; Invalid is 0, so default(CtsPixResamplingMethod) is
 * Invalid rather than any filter.
 */
namespace LrdCoreDotNet
{
  public enum CtsPixResamplingMethod
  {
    CtsPixResamplingMethodInvalid          = 0, 
    CtsPixResamplingMethodBilinear         = 1,
    CtsPixResamplingMethodAreaAverage      = 2,
    CtsPixResamplingMethodBicubic          = 3,
    CtsPixResamplingMethodLanczos2         = 4,
    CtsPixResamplingMethodLanczos3         = 5,
    CtsPixResamplingMethodLanczos3Smoother = 6,
    CtsPixResamplingMethodLanczos3Sharper  = 7
  }
}
