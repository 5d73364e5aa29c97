using System;
using System.Collections;

/// <summary>
/// The cloud save that LoginParseSaveDataInterface downloaded; the next SaveDataInterface.Load
/// takes it in place of the local save.
/// </summary>
public class SaveDataInterfaceParse
{
	public static SaveDataInterfaceParse instance = new SaveDataInterfaceParse();

	public Hashtable loadedData;
	public DateTime loadtimeTime;
	public bool parsedNetworkTimestamp;
}
