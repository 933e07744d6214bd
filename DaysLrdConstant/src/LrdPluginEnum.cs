/*
 * Positional keys 0 to 10 for plug-in attributes, DllName first and Capabilities last.
 */
using System;
namespace Days.LrdConstant
{
  public enum LrdPluginEnum
  {
    DllName,
    Match,
    Type,
    Name,
    PlugInType,
    Descript,
    Icon,
    Vender,
    Version,
    IsDownLoad,
    Capabilities
  }
}
