/*
 * Declares a parameterless callback type that returns nothing.
 */
namespace Days.JalveRio
{
    public delegate void IsOpenHandler();
}
