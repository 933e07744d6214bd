/*
 * Application exception that also stores a native HRESULT, returned by GetHRESULT.
 */
using System;

[Serializable]
public class ILrdCoreException : System.ApplicationException
{
	public ILrdCoreException(int hr, String errorMessage) : base(errorMessage)
	{
		HResult = hr;
	}
	
	public int GetHRESULT()
	{
		return HResult;
	}
}
