  /// <summary>
  /// Encodes a metadata value's type in one int. The low 12 bits hold a base type from 0x0001 to
  /// 0x0018, and bits 12 to 15 hold attributes, with Array (0x1000) the only attribute flag
  /// declared. Each array type is its base type ORed with Array.
  /// </summary>
  public enum CtsMetaDataType
  {          
    /// <summary>
    /// Base types run from 0x0001 to 0x000b, then jump to 0x0010 through 0x0018; 0x000c to 0x000f
    /// have no member.
    /// </summary>
    CtsMetaDataType_Binary      = 0x0001,
    CtsMetaDataType_String      = 0x0002,
    CtsMetaDataType_Int8        = 0x0003,
    CtsMetaDataType_Int16       = 0x0004,
    CtsMetaDataType_Int32       = 0x0005,
    CtsMetaDataType_Int64       = 0x0006,
    CtsMetaDataType_UInt8       = 0x0007,
    CtsMetaDataType_UInt16      = 0x0008,
    CtsMetaDataType_UInt32      = 0x0009,
    CtsMetaDataType_UInt64      = 0x000a,
    CtsMetaDataType_Double      = 0x000b,
    CtsMetaDataType_TimeCode    = 0x0010,
    CtsMetaDataType_Frame       = 0x0011,
    CtsMetaDataType_Sample      = 0x0012,
    CtsMetaDataType_Field       = 0x0013,
    CtsMetaDataType_Fraction    = 0x0014,
    CtsMetaDataType_UFraction   = 0x0015,
    CtsMetaDataType_DateTime    = 0x0016,
    CtsMetaDataType_SIZE        = 0x0017,
    CtsMetaDataType_Section     = 0x0018,
    
    /// <summary>
    /// ANDing with BaseTypeMask drops the attribute bits, e.g. ArrayInt32 0x1005 &amp; 0x0fff =
    /// 0x0005, which is Int32.
    /// </summary>
    CtsMetaDataType_BaseTypeMask        = 0x0fff,
    /// <summary>
    /// AttributeMask covers bits 12 to 15 (0xF000), exactly the bits BaseTypeMask leaves out, so
    /// the two masks split every type value between them.
    /// </summary>
    CtsMetaDataType_AttributeMask       = (unchecked((int)0xF000)),
    CtsMetaDataType_Array               = 0x1000,

    /// <summary>
    /// Worked example: ArrayString = 0x1000 | 0x0002 = 0x1002, and (0x1002 &amp; Array) != 0 marks
    /// it as an array.
    /// </summary>
    CtsMetaDataType_ArrayString         = CtsMetaDataType_Array | CtsMetaDataType_String,
    CtsMetaDataType_ArrayInt8           = CtsMetaDataType_Array | CtsMetaDataType_Int8,
    CtsMetaDataType_ArrayInt16          = CtsMetaDataType_Array | CtsMetaDataType_Int16,
    CtsMetaDataType_ArrayInt32          = CtsMetaDataType_Array | CtsMetaDataType_Int32,
    CtsMetaDataType_ArrayInt64          = CtsMetaDataType_Array | CtsMetaDataType_Int64,
    CtsMetaDataType_ArrayUInt8          = CtsMetaDataType_Array | CtsMetaDataType_UInt8,
    CtsMetaDataType_ArrayUInt16         = CtsMetaDataType_Array | CtsMetaDataType_UInt16,
    CtsMetaDataType_ArrayUInt32         = CtsMetaDataType_Array | CtsMetaDataType_UInt32,
    CtsMetaDataType_ArrayUInt64         = CtsMetaDataType_Array | CtsMetaDataType_UInt64,
    CtsMetaDataType_ArrayDouble         = CtsMetaDataType_Array | CtsMetaDataType_Double,
    CtsMetaDataType_ArrayTimeCode       = CtsMetaDataType_Array | CtsMetaDataType_TimeCode,
    CtsMetaDataType_ArrayFrame          = CtsMetaDataType_Array | CtsMetaDataType_Frame,
    CtsMetaDataType_ArraySample         = CtsMetaDataType_Array | CtsMetaDataType_Sample,
    CtsMetaDataType_ArrayFraction       = CtsMetaDataType_Array | CtsMetaDataType_Fraction,
    CtsMetaDataType_ArrayUFraction      = CtsMetaDataType_Array | CtsMetaDataType_UFraction,
    CtsMetaDataType_ArrayDateTime       = CtsMetaDataType_Array | CtsMetaDataType_DateTime,
    CtsMetaDataType_ArraySIZE           = CtsMetaDataType_Array | CtsMetaDataType_SIZE,
    CtsMetaDataType_ArraySection        = CtsMetaDataType_Array | CtsMetaDataType_Section,
  }
