/*
 * Translates localized resource names for model, maker and artist into fixed metadata ID strings
 * and back. It also maps CtsMetaDataId enum values to the same ID strings. Unmatched input yields
 * an empty string.
 */
namespace Days.JalveRio
{
	public class LrdStringConvert
	{
		public static string GetMetaDataIDString(string name)
		{
			if (name == global::JalveRio.Properties.Resources.RES_strModel)
			{
				name = "CtsMetaDataId_324";
			}
			else if (name == global::JalveRio.Properties.Resources.RES_strMaker)
			{
				name = "CtsMetaDataId_323";
			}
			else if (name == global::JalveRio.Properties.Resources.RES_v02_strArtist)
			{
				name = "CtsMetaDataId_308";
			}
			else if (name != "GPX")
			{
				name = "";
			}

			return name;
		}

		public static string GetMetaDataIDToString(string name)
		{
			if (name == "CtsMetaDataId_324")
			{
				name = global::JalveRio.Properties.Resources.RES_strModel;
			}
			else if (name == "CtsMetaDataId_323" )
			{
				name = global::JalveRio.Properties.Resources.RES_strMaker;
			}
			else if (name == "CtsMetaDataId_308")
			{
				name = global::JalveRio.Properties.Resources.RES_v02_strArtist;
			}
			else
			{
				// "GPX" is not special in this direction and also becomes empty.
				name = "";
			}

			return name;
		}

		public static string GetMetaDataIDString(CtsMetaDataId id)
		{
			string strRet = string.Empty;

			// Enum members other than these three return string.Empty.
			switch (id)
			{
				case CtsMetaDataId.CtsMetaDataId_DeviceMakerName:
					{
						strRet = "CtsMetaDataId_323";
					}
					break;
				case CtsMetaDataId.CtsMetaDataId_DeviceModelName:
					{
						strRet = "CtsMetaDataId_324";
					}
					break;
				case CtsMetaDataId.CtsMetaDataId_Creator:
					{
						strRet = "CtsMetaDataId_308";
					}
					break;
			}

			return strRet;
		}
	}
}
